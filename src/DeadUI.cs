/*
 * Shows the game-over screen after a death. Init hides the center panel and the bottom background,
 * leaves the mask almost transparent, and schedules InitMethod 1.5 s later. InitMethod shows the
 * banner, the scores and the story progress, then decides whether to offer an ad-funded continue.
 * A continue is offered when a rewarded video is ready and GetIsHasSurvive() is false: the
 * continue button counts down over continueTime seconds in Update, and restart appears one second
 * later. Otherwise restart shows at once. isAddAdsListener records whether the ad-skip listener is
 * registered, so HideContinueBtn and Hide each remove it only while it is still there.
 */
using UnityEngine;
using UIFrame;

public class DeadUI : BaseUI
{
    //进度
    public UILabel processLabel;
    public UILabel levelLabel;
    public GameObject reviveBtnGmo;

    public float continueTime = 5;
    public TweenPosition adsNotReadyTP;
    
    public UILabel currScoreUILabel;
    public UILabel bestScoreUILabel;
    public UILabel stageUILabel;
    public UISlider stageProcessSlider;
    public GameObject ContinueBtn;
    public UISlider continueTimerSlider;
    
    private bool isShowContinueBtn;
    private float timer;
    public GameObject centerUI;
    public GameObject restartBtn;

    public DeadUILevel deadUILevel;
    public GameObject downBg;

    private bool isAddAdsListener = false;

    //初始化
    public override void Init()
    {
        base.Init();
        // The mask stays nearly invisible during the 1.5 s delay, and InitMethod raises it to 0.5.
        bgMask.GetComponent<UISprite>().alpha = 0.01f;

        // InitMethod is called by name through Invoke, so renaming it silently breaks this delay.
        Invoke("InitMethod", 1.5f);

        NGUITools.SetActive(centerUI, false);
        NGUITools.SetActive(deadUILevel.gameObject, false);
        NGUITools.SetActive(downBg, false);
        

        // In Story mode the progress panel appears at once, and InitMethod sets it again after the
        // delay.
        if (GameController.CurrGameType == GameType.Story)
        {
            deadUILevel.SetProcess(PlayerPrefsManger.CURRLEVEL,
                                   MSingleton<PlatformManager>.Instance.GetProcess);
            NGUITools.SetActive(deadUILevel.gameObject, true);
        }
    }

    void InitMethod()
    {
        MSingleton<AdsController>.Instance.ShowBanner();

        NGUITools.SetActive(downBg, true);
        bgMask.GetComponent<UISprite>().alpha = 0.5f;

        NGUITools.SetActive(centerUI, true);

        
        if (GameController.CurrGameType == GameType.Endless)
        {
            // Best is the larger of the stored best and the current score, so a record-breaking
            // run shows its own score: stored 120 and current 150 give "Best:150".
            bestScoreUILabel.text = "Best:" + Mathf.Max(PlayerPrefsManger.BESTSCORE_Endless,
                                                          MSingleton<UIManager>.Instance.GetCurrScore());

            NGUITools.SetActive(stageUILabel.gameObject, false);
        }
        else
        {
            bestScoreUILabel.text = "Best:" + Mathf.Max(PlayerPrefsManger.BESTSCORE_STORY,
                                                       MSingleton<UIManager>.Instance.GetCurrScore());

            // The stage label is hidden in both modes; Story shows its progress through
            // deadUILevel instead.
            NGUITools.SetActive(stageUILabel.gameObject, false);

            deadUILevel.SetProcess(PlayerPrefsManger.CURRLEVEL,
                                   MSingleton<PlatformManager>.Instance.GetProcess);
            NGUITools.SetActive(deadUILevel.gameObject, true);
        }

        currScoreUILabel.text = string.Empty + MSingleton<UIManager>.Instance.GetCurrScore();

        // Reward-ad analytics are logged only while GetIsHasSurvive() is false. "All" is always
        // recorded, then "Ready" if a video is loaded, or "NoNetwork" when no video is ready and
        // there is no network access.
        if (!GameController.GetIsHasSurvive())
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "All");

            if (Platform.IsVideoAdsReady())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "Ready");
            }
            else if (!Platform.CheckNetworkAccess())
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Ads.Ads_Reward, "NoNetwork");
            }
        }

        
        // focus continue, cancel restart
        if (Platform.IsVideoAdsReady() && !GameController.GetIsHasSurvive())
        {
            NGUITools.SetActive(ContinueBtn, true);
            isShowContinueBtn = true;
            
            // Update then sets the slider to timer / continueTime. With continueTime 5, after 2 s
            // the slider reads 3 / 5 = 0.6.
            continueTimerSlider.value = 0;
            timer = continueTime;

            NGUITools.SetActive(restartBtn, false);
            // Any pending call is cancelled first, so only one delayed ShowRestartBtn is queued.
            CancelInvoke("ShowRestartBtn");
            Invoke("ShowRestartBtn", 1f);
            
            // The flag is set together with AddListener so that both removal paths know a listener
            // exists.
            isAddAdsListener = true;
            Messenger.AddListener("Messenger_AdsSkip", HideContinueBtn);
        }
        else
        {
            NGUITools.SetActive(ContinueBtn, false);
            isShowContinueBtn = false;
            
            ShowRestartBtn();
            
            isAddAdsListener = false;
        }
    }

    /// <summary>
    /// Runs on Messenger_AdsSkip. It hides the button but leaves isShowContinueBtn set, so Update
    /// keeps running the countdown until the timer reaches zero.
    /// </summary>
    void HideContinueBtn()
    {
        NGUITools.SetActive(ContinueBtn, false);
        
        if (isAddAdsListener)
        {
            isAddAdsListener = false;
            Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
        }
    }

    void ShowRestartBtn()
    {
        NGUITools.SetActive(restartBtn, true);
    }

    void Update()
    {
        // The countdown runs only while the continue button is offered. At zero the button hides
        // and the flag stops further updates.
        if (isShowContinueBtn)
        {
            timer -= Time.deltaTime;
            continueTimerSlider.value = timer / continueTime;

            if (timer <= 0)
            {
                isShowContinueBtn = false;
                NGUITools.SetActive(ContinueBtn, false);
            }
        }
    }

    public override void Hide()
    {
        MSingleton<AdsController>.Instance.HideBanner();

        // The not-ready tween is disabled and moved back to its from position, so the next show
        // starts from rest.
        if (adsNotReadyTP != null)
        {
            adsNotReadyTP.enabled = false;
            adsNotReadyTP.transform.localPosition = adsNotReadyTP.from;
        }

        base.Hide();
        
        // Removes the ad-skip listener only if HideContinueBtn has not already removed it.
        if (isAddAdsListener)
        {
            isAddAdsListener = false;
            Messenger.RemoveListener("Messenger_AdsSkip", HideContinueBtn);
        }
    }

    public void ClickReviveBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        // This call only starts the rewarded video with VideoAdsType 0. Reviving happens
        // separately through ReviveAction, which broadcasts Messenger_Revive.
        Platform.VideoAdsType = 0;
        Platform.ShowVideoAds();

        // Story continues are logged per level number, and Endless continues under a fixed "times"
        // label. A second "first" event is added when IsFirstEnterGame is true.
        if (GameController.CurrGameType == GameType.Story)
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Continue, PlayerPrefsManger.CURRLEVEL.ToString());

            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstContinue,
                                           PlayerPrefsManger.CURRLEVEL.ToString());
            }
        }
        else
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Continue, "times");

            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstContinue, "times");
            }
        }

        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Continue");
    }

    //点击复活按钮的回调
    public void ReviveAction()
    {
        //复活
        Messenger.Broadcast("Messenger_Revive");
    }

    //点击重来按钮的回调
    public void ClickRestartBtn()
    {
        // The game restart is broadcast before the click sound and the full-screen ad. The
        // analytics then follow the same Story/Endless split as the continue button.
        Messenger.Broadcast("Messenger_StartGame");
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        //全屏广告
        MSingleton<AdsController>.Instance.ShowFullScreenAd();

        if (GameController.CurrGameType == GameType.Story)
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Restart, PlayerPrefsManger.CURRLEVEL.ToString());

            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstRestart,
                                           PlayerPrefsManger.CURRLEVEL.ToString());
            }
        }
        else
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_Restart, "times");

            if (GameController.IsFirstEnterGame)
            {
                FlurryManager.RecordFlurry(FlurryManager.Event_Endless.Endless_FirstRestart, "times");
            }
        }

        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "ReStart");
    }
}
