// Stand-in for the native platform layer (ads, billing, analytics, store rating, device). Each call
// leaves a line on stdout. The rewarded video plays at once and, as a native layer answers the engine,
// sends its reward back to the GameObject named DeadUI. Billing answers unpaid.
using System;
using UnityEngine;

public static class Platform
{
    public static string[] coinSkus = { "no_ads" };

    /// <summary>What the rewarded video is for; 0 is a revive.</summary>
    public static int VideoAdsType;

    static bool Say(string line, bool answer)
    {
        Console.WriteLine(line);
        return answer;
    }

    public static void FlurryLogEventMap(string eventName, string key, string value)
    {
        Say("event: " + eventName + " " + key + "=" + value, true);
    }

    public static void ShowAdsBanner() { Say("ad: banner shown", true); }

    public static void HideAdsBanner() { Say("ad: banner hidden", true); }

    public static bool IsBannerAdsReady() { return Say("ad: banner ready", true); }

    public static bool IsInterstitialAdReady() { return Say("ad: interstitial ready", true); }

    public static void ShowAdsInterstitial() { Say("ad: interstitial shown", true); }

    public static bool IsVideoAdsReady() { return Say("ad: rewarded video ready", true); }

    public static void ShowVideoAds()
    {
        Say("ad: rewarded video played", true);
        GameObject deadUI = GameObject.Find("DeadUI");
        if (VideoAdsType == 0 && deadUI != null)
            deadUI.SendMessage("ReviveAction");
    }

    public static bool IsAdsFree() { return Say("store: ads free no", false); }

    public static void Billing(string sku) { Say("store: billing " + sku + " not bought", false); }

    public static void Rating() { Say("store: rating page not opened", true); }

    public static void Vibrate(int milliseconds) { Say("device: vibrate " + milliseconds + " ms", true); }

    public static string GetPhoneModel()
    {
        Say("device: model Desktop", true);
        return "Desktop";
    }

    public static bool CheckNetworkAccess() { return Say("device: network online", true); }

    public static bool GetIsTypeA() { return Say("device: group A", true); }

    public static void HideFakeLoading() { Say("device: loading screen hidden", true); }
}
