/*
 * Shows the rating prompt as a pop-in scale tween and pauses game time while it is open. Init
 * tweens the background from half size up to FitScale_Windows' factor and sets timeScale to 0.
 * Hide restores time, plays a shrink and a fade, and calls the base Hide 0.35 s later.
 * isPlayHideTween blocks both buttons during that delay.
 */
using UnityEngine;

public class RateUI : UIFrame.BaseUI
{
    public AnimationCurve showAnimaCurve;
    public AnimationCurve hideAnimaCurve;
    public GameObject rateBg;

    private TweenScale ts;

    private bool isPlayHideTween = false;

    public FitScale_Windows fitScale_Windows;

    private TweenAlpha ta;

    public override void Init()
    {
        isPlayHideTween = false;

        base.Init();

        ts = UITweener.Begin<TweenScale>(rateBg, 0.25f, 0);
        ts.animationCurve = showAnimaCurve;
        ts.from = Vector3.one * 0.5f;
        // The target scale uses the same factor as FitScale_Windows, so the popup matches the
        // screen fit.
        ts.to = Vector3.one * fitScale_Windows.GetRatio();

        Time.timeScale = 0;
    }

    public override void Hide()
    {
        isPlayHideTween = true;

        ts = UITweener.Begin<TweenScale>(rateBg, 0.35f, 0);
        ts.animationCurve = hideAnimaCurve;
        ts.from = Vector3.one * fitScale_Windows.GetRatio();
        ts.to = Vector3.one * 0;

        ta = UITweener.Begin<TweenAlpha>(rateBg, 0.2f, 0.05f);
        ta.method = UITweener.Method.Linear;
        ta.from = 1f;
        ta.to = 0;

        // Time is restored before the Invoke, because Invoke runs on scaled time and would never
        // fire at timeScale 0.
        Time.timeScale = 1f;

        Invoke("HideMethod", 0.35f);
    }

    void HideMethod()
    {
        isPlayHideTween = false;

        // The fade is rewound and disabled so the next opening starts fully opaque.
        ta.ResetToBeginning();
        ta.enabled = false;

        base.Hide();
    }

    public void ClickRateBtn()
    {
        if (isPlayHideTween)
        {
            return;
        }

        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        // Both buttons broadcast the same two messages, and only Rate opens the store rating.
        // SuccessUI waits for Messenger_ClickRateBtn to start the next level.
        Messenger.Broadcast("Messenger_HideQueue");
        Platform.Rating();
        Messenger.Broadcast("Messenger_ClickRateBtn");
        
        
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Rate_Sure");
    }

    public void ClickCloseBtn()
    {
        if (isPlayHideTween)
        {
            return;
        }

        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        Messenger.Broadcast("Messenger_HideQueue");
        Messenger.Broadcast("Messenger_ClickRateBtn");
        
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Rate_Close");
    }
}
