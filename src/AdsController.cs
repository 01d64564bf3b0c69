/*
 * Limits how often interstitial ads show and tracks when a requested banner becomes ready.
 * ShowBanner polls CheckBannerReady every half second until the platform reports the banner ready
 * or HideBanner stops the polling. It records an event both on the request and on readiness.
 * ShowFullScreenAd allows one interstitial per 30 seconds, or sooner once two requests in a row
 * have been skipped.
 */
using UnityEngine;
using UIFrame;

public class AdsController : MSingleton<AdsController> {
  private const float IntervalBannerTime = 180f;
  private const float IntervalFullScreenTime = 30f;
  private const string Ads_IsFirstEnterGame = "Ads_IsFirstEnterGame";

  private float lastShowBannerTime = -1f;
  private float lastShowFeatureViewTime = -1f;

  private int restartTimes = 0;

  private bool isFirstEnterGame = false;

  private bool isBannerReady = false;

  private bool isCheckBannerNow = false;

  void Awake () {
    base.Awake ();

    // 初始化一个值为-1,因为第一次时间/60>=0
    lastShowBannerTime = -1f;
    lastShowFeatureViewTime = -1f;

    // The key is absent only on the very first launch, and it is written at once so later launches
    // read false.
    isFirstEnterGame = !PlayerPrefs.HasKey (Ads_IsFirstEnterGame);
    // 第一次打开无广告
    if (isFirstEnterGame) {
      PlayerPrefs.SetInt (Ads_IsFirstEnterGame, 0);
    }
  }

  private void Start () {
  }

  public void ShowBanner () {
    Platform.ShowAdsBanner ();
    InvokeRepeating ("CheckBannerReady", 0f, 0.5f);
    isCheckBannerNow = true;
    FlurryManager.RecordFlurry (FlurryManager.Event_Ads.Ads_Banner, "All");
  }

  public void HideBanner () {
    Platform.HideAdsBanner ();
    isCheckBannerNow = false;
    CancelInvoke ("CheckBannerReady");
  }

  private void CheckBannerReady () {
    if (isCheckBannerNow && Platform.IsBannerAdsReady ()) {
      isCheckBannerNow = false;
      CancelInvoke ("CheckBannerReady");
      FlurryManager.RecordFlurry (FlurryManager.Event_Ads.Ads_Banner, "Ready");
    }
  }

  public void ShowFullScreenAd () {
    // On a first launch, a request within 30 s of the last ad returns without counting toward
    // restartTimes. For example, at Time.time 10 the gap is 11 and it returns; at 40 the gap is
    // 41, so the flag clears and the ad shows.
    if (isFirstEnterGame && (Time.time - lastShowFeatureViewTime) < IntervalFullScreenTime) {
      return;
    }
    if (isFirstEnterGame) {
      isFirstEnterGame = false;
    }

    // Example: an ad shows at 100 s, and requests at 105 and 110 raise restartTimes to 1 and 2. A
    // request at 112 then shows an ad because restartTimes is at least 2, and the counter resets.
    if ((Time.time - lastShowFeatureViewTime) >= IntervalFullScreenTime || restartTimes >= 2) {
      FlurryManager.RecordFlurry (FlurryManager.Event_Ads.Ads_Interstitial, "All");
      if (Platform.IsInterstitialAdReady ()) {
        FlurryManager.RecordFlurry (FlurryManager.Event_Ads.Ads_Interstitial, "Ready");
      } else if (!Platform.CheckNetworkAccess ()) {
        FlurryManager.RecordFlurry (FlurryManager.Event_Ads.Ads_Interstitial, "NoNetwork");
      }
      // The show call runs whether or not the ad is ready; the checks above only choose which
      // event gets recorded.
      Platform.ShowAdsInterstitial ();
      lastShowFeatureViewTime = Time.time;
      restartTimes = 0;
    } else {
      restartTimes ++;
    }
  }
}
