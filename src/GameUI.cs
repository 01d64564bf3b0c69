/*
 * Runs the in-game HUD: score, level progress bar, mode switch, sound, no-ads and ball buttons,
 * combo tips and the song name. Init registers the message listeners and Hide removes them. Pass
 * adds points per cleared platform, Fail saves the best score and keeps the current one for a
 * revive, and ReviveInit restores it. The isPassUI flag, set before Init, decides whether the
 * screen resets the score or continues after a level pass. The menu buttons show on a fresh start
 * and are hidden by SetInitUI(false), which runs on the first cylinder turn, on a revive or after
 * a pass.
 */
using UnityEngine;
using System.Collections;
using UIFrame;

/// <summary>
/// 游戏UI.
/// </summary>
public class GameUI : BaseUI
{
    //测试类型
    public UILabel testTypeAorB;
    
    public GameObject levelDataObj;
    //进度
    public UISprite processSlider;
    public UISprite processSlider00;
    public Transform processIcon;

    //当前关卡
    public UILabel currLevelLabel;

    //下一关卡
    public UILabel nextLevelLabel;

    //最好成绩UI
    public GameObject bestScoreTittle;

    //当前成绩
    public GameObject currScoreTittle;

    //声音按钮
    public GameObject soundHoldBtn;

    //去广告按钮
    public GameObject noAdsBtn;

    public GameObject ballBtn;

    public Transform topUITrans;

    public GameObject changeTypeBtn;

    private int currScore;
    /// <summary>
    /// The setter refreshes the display only while the best-score title is hidden. Writing the
    /// field currScore directly, as Init does, never updates the display.
    /// </summary>
    public int CurrScore
    {
        get
        {
            return currScore;
        }
        set
        {
            currScore = value;
            if (!bestScoreTittle.activeSelf)
            {
                scoreCon.ShowScore(currScore);
            }
        }
    }

    //是否点击游戏UI，用于是否进行画线操作
    //防止与菜单ui的点击产生冲突
    static bool isPressGameUIBtn;
    /// <summary>
    /// Set by ClickGameUIBtn and cleared by ReleaseGameUIBtn. TurnCylinder ignores turns while it
    /// is true.
    /// </summary>
    public static bool IsPressGameUIBtn
    {
        get
        {
            return isPressGameUIBtn;
        }
    }
    
    public ScoreCon scoreCon;

    public enum MotivateTipType
    {
        Double = 2,
        Triple = 3,
        Wonderful = 4,
        Unbelievable = 5,
        Rampage = 6,
        Unstoppable = 7,
        Stunned = 8,
        GodLike = 9,
        HolyShit = 10,
    }

    /// <summary>
    /// Filled by Fail and put back by ReviveInit, which then zeroes it.
    /// </summary>
    private int scoreBeforeDead;
    private bool isPassUI = false;
    /// <summary>
    /// This is write-only. Init reads the flag and then clears it, so it has to be set again before
    /// each Init that follows a level pass.
    /// </summary>
    public bool IsPassUI
    {
        set
        {
            isPassUI = value;
        }
    }
    
    public UISprite soundBtn;

    public ComboTipCon comboTipCon;

    public GameObject slideGuide;
    private bool isDisplaySliderGuide;

    public GameObject normalTip;
    public GameObject endlessTip;

    /// <summary>
    /// Becomes true once the new-best toast has fired in a run. It starts true when the stored best
    /// is 0, so a first-ever run never announces a record.
    /// </summary>
    private bool isShowNewBestTip = false;
    private int bestScore;
    /// <summary>
    /// Survives a pass-screen Init, because only the fresh-start branch resets it, so an earned
    /// best tip is shown again.
    /// </summary>
    private bool isShowBestEffect = false;

    public UILabel songNameUILabel;

    public override void Init()
    {
        base.Init();

        Messenger.AddListener<int>("Messenger_PassPlatform", Pass);

        testTypeAorB.text = ABTest.GetCurrABTypeStr();
        
        // The progress, mode button and level labels are refreshed before SetInitUI(true) shows
        // the menu buttons.
        UpdateProcess();
        SetChangeTypeBtn();
        SetLevelUI();
        SetInitUI(true);

        Messenger.AddListener("Messenger_TurnCylinder", TurnCylinder);

        if (!isPassUI)//如果不是过关界面进来的，就重置成绩，最好成绩
        {
            currScore = 0;
            ShowBestScore();

            int currLevel = PlayerPrefsManger.CURRLEVEL;

            // prompt unlock endless
            if (currLevel >= 5 && ABTest.IsEndlessEnable())
            {
                NGUITools.SetActive(changeTypeBtn, true);
                ballBtn.transform.localPosition = new Vector3(-122, -7, 0);
            }
            else
            {
                NGUITools.SetActive(changeTypeBtn, false);
                ballBtn.transform.localPosition = Vector3.up * -7;
            }

            bestScore = GameController.CurrGameType == GameType.Endless
                ? PlayerPrefsManger.BESTSCORE_Endless
                : PlayerPrefsManger.BESTSCORE_STORY;

            isShowNewBestTip = bestScore == 0;
            scoreCon.HideBestScoreTip();
            isShowBestEffect = false;
        }
        else
        {
            // Coming from a pass, the menu stays hidden. A best tip earned earlier is shown and
            // then temporarily hidden.
            SuccessRestartInit();

            if (isShowBestEffect)
            {
                scoreCon.ShowBestScoreTip();
                scoreCon.TempHideBestScoreTip();
            }
        }

        // Cleared so that the next Init counts as a fresh start unless the flag is set again.
        isPassUI = false;

        UpdateSoundIcon();

        Messenger.AddListener("Messenger_GameFail", Fail);
        Messenger.AddListener<int>("Messenger_ShowContinueTip", ShowContinueTip);
        Messenger.AddListener<int>("Messenger_ShowMotivateTip", ShowMotivateTip);

        Messenger.AddListener<string>("Messenger_ChangeMusic", ChangeMusic);
        

        // Only the key's presence matters, so the slide guide appears once ever and Pass hides it.
        if (!PlayerPrefs.HasKey("PlayerPrefs_Guide_IsFirstEnterGame"))
        {
            isDisplaySliderGuide = true;
            NGUITools.SetActive(slideGuide, true);

            PlayerPrefs.SetInt("PlayerPrefs_Guide_IsFirstEnterGame", 0);
        }
        else
        {
            isDisplaySliderGuide = false;
            NGUITools.SetActive(slideGuide, false);
        }

        InitMusic();

        MSingleton<MusicDescEffect>.Instance.ShowEffect();
    }

    public override void Hide()
    {
        base.Hide();

        // Mirrors every listener Init adds; TurnCylinder may already have been removed by
        // ReviveInit or SuccessRestartInit.
        Messenger.RemoveListener<int>("Messenger_PassPlatform", Pass);
        Messenger.RemoveListener("Messenger_GameFail", Fail);
        Messenger.RemoveListener<int>("Messenger_ShowContinueTip", ShowContinueTip);
        Messenger.RemoveListener<int>("Messenger_ShowMotivateTip", ShowMotivateTip);
        Messenger.RemoveListener<string>("Messenger_ChangeMusic", ChangeMusic);
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);

        scoreCon.HideBestScoreTip();

        MSingleton<MusicDescEffect>.Instance.HideEffect();
    }

    /// <summary>
    /// Freeze and UnFreeze only toggle the music effect; the listeners stay registered.
    /// </summary>
    public override void Freeze()
    {
        MSingleton<MusicDescEffect>.Instance.HideEffect();
    }

    public override void UnFreeze()
    {
        MSingleton<MusicDescEffect>.Instance.ShowEffect();
    }

    void InitMusic()
    {
        string musicName = string.Empty;

        if (GameController.CurrGameType == GameType.Endless)
        {
            musicName = DataManager.GetMusicNameByID(1);
        }
        else
        {
            // Story music cycles through the story stages for the current AB type. With 10 stages,
            // level 12 gives (11 % 10) + 1 = music 2, while Endless always uses music 1.
            musicName = DataManager.GetMusicNameByID((PlayerPrefsManger.CURRLEVEL - 1) % 
                                                      (ABTest.GetCurrABTypeStr() == "A"
                                                           ? DataManager.GetStageStoryCount()
                                                           : DataManager.GetStageStoryNewCount()) +
                                                      1);
        }

        songNameUILabel.text = musicName;
    }

    void ChangeMusic(string musicName)
    {
        songNameUILabel.text = musicName;
    }

    //复活初始化
    public void ReviveInit()
    {
        // The menu is hidden here directly, so the first-turn listener is no longer needed. The
        // score is restored through CurrScore so that the display updates.
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);

        SetInitUI(false);
        CurrScore = scoreBeforeDead;
        scoreBeforeDead = 0;
    }

    //过关初始化
    public void SuccessRestartInit()
    {
        Messenger.RemoveListener("Messenger_TurnCylinder", TurnCylinder);

        SetInitUI(false);
    }

    //游戏失败
    void Fail()
    {
        // The score is kept before saving so a revive can restore it.
        scoreBeforeDead = currScore;

        if (GameController.CurrGameType == GameType.Endless)
        {
            PlayerPrefsManger.SetBestScore_Endless(CurrScore);
        }
        else
        {
            PlayerPrefsManger.SetBestScore_story(CurrScore);
        }
    }

    //游戏过关
    void Pass(int continuousCount)
    {
        // The first pass ends the slide guide.
        if (isDisplaySliderGuide)
        {
            NGUITools.SetActive(slideGuide, false);
            isDisplaySliderGuide = false;
        }
        
        //如果best分数UI显示中，隐藏best分数UI
        if (bestScoreTittle.gameObject.activeSelf)
        {
            NGUITools.SetActive(bestScoreTittle.gameObject, false);
            scoreCon.ShowGameScore();
        }
        
        //显示流程条
        UpdateProcess();
        
        int passPlatformScore = 0;

        //分数显示，随着关卡，分数往上增量
        if (GameController.CurrGameType == GameType.Endless)
        {
            // Endless gives streak + 1 points. Story multiplies that by the level, so at level 3
            // with continuousCount 2 it gives 3 × 3 = 9.
            passPlatformScore = continuousCount + 1;
        }
        else
        {
            passPlatformScore = PlayerPrefsManger.CURRLEVEL * (continuousCount + 1);
        }
        
        // A pooled floating label is parented to the top UI and shows the points just earned.
        Transform motivateLabel = MSingleton<PoolController>.Instance.SpawnItem("PoolManager/UI/GoalLabel", "Pool_UI");
        motivateLabel.parent = topUITrans;
        motivateLabel.localScale = Vector3.one;
        motivateLabel.localRotation = Quaternion.Euler(Vector3.one);
        motivateLabel.GetComponent<GoalLabel>().Init(passPlatformScore);

        // Goes through the property, so the display updates now that the best title is hidden.
        CurrScore += passPlatformScore;

        // The toast and best tip fire once per run, the first time the score passes the best
        // stored when the run started.
        if (!isShowNewBestTip && CurrScore > bestScore)
        {
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.NewBest);
            scoreCon.ShowBestScoreTip();
            isShowNewBestTip = true;
            isShowBestEffect = true;
        }

        scoreCon.PlayAddScoreEffect();
    }

    void ShowBestScore()
    {
        if (GameController.CurrGameType == GameType.Endless)
        {
            scoreCon.ShowScore(PlayerPrefsManger.BESTSCORE_Endless);
        }
        else
        {
            scoreCon.ShowScore(PlayerPrefsManger.BESTSCORE_STORY);
        }
    }

    void SetLevelUI()
    {
        int currLevel = PlayerPrefsManger.CURRLEVEL;

        currLevelLabel.text = currLevel.ToString();
        nextLevelLabel.text = (currLevel + 1).ToString();
    }

    /// <summary>
    /// The first cylinder turn hides the menu and shows the running score, unless a UI button is
    /// being held.
    /// </summary>
    void TurnCylinder()
    {
        if (isPressGameUIBtn)
        {
            return;
        }

        SetInitUI(false);

        scoreCon.ShowScore(currScore);
    }

    void SetChangeTypeBtn()
    {
        UILabel tempLabel = changeTypeBtn.transform.GetChild(0).GetComponent<UILabel>();
        // The label and all four sprite fields follow the current mode, so the pressed and normal
        // looks match: "button_01" for Story and "button_04" for Endless.
        tempLabel.text = GameController.CurrGameType != GameType.Endless ? "Normal " : "Endless";
        
        changeTypeBtn.GetComponent<UISprite>().spriteName = GameController.CurrGameType != GameType.Endless ? "button_01" : "button_04";
        changeTypeBtn.GetComponent<UIButton>().normalSprite = GameController.CurrGameType != GameType.Endless ? "button_01" : "button_04";
        changeTypeBtn.GetComponent<UIButtonScale>().pressSpriteName = GameController.CurrGameType != GameType.Endless ? "button_01" : "button_04";
        changeTypeBtn.GetComponent<UIButtonScale>().normalSpriteName = GameController.CurrGameType != GameType.Endless ? "button_01" : "button_04";
    }

    /// <summary>
    /// True shows the best title and the menu buttons; false hides them and switches to the game
    /// score. The level data is hidden in Endless but never shown again here.
    /// </summary>
    void SetInitUI(bool isActive)
    {
        NGUITools.SetActive(bestScoreTittle.gameObject, isActive);

        if (isActive)
        {
            scoreCon.ShowBestScore();
        }
        else
        {
            scoreCon.ShowGameScore();
        }

        NGUITools.SetActive(soundHoldBtn, isActive);
        NGUITools.SetActive(noAdsBtn, isActive);
        NGUITools.SetActive(changeTypeBtn, isActive);
        NGUITools.SetActive(ballBtn, isActive);
        
        if (GameController.CurrGameType == GameType.Endless)
        {
            NGUITools.SetActive(levelDataObj.gameObject, false);
        }
    }

    void UpdateProcess()
    {
        // The coroutine is started by name so the StopCoroutine on the line above can stop a
        // running one. The broadcast passes the progress and both level-label positions.
        StopCoroutine("IncreaseProcess");
        StartCoroutine("IncreaseProcess", MSingleton<PlatformManager>.Instance.GetProcess);

        Messenger.Broadcast("Messenger_OnValueChanged", MSingleton<PlatformManager>.Instance.GetProcess,
                            currLevelLabel.transform.position, nextLevelLabel.transform.position);
    }

    IEnumerator IncreaseProcess(float targetProcess)
    {
        // The target is read again from PlatformManager and mapped to 0.02..1, so the bar is never
        // empty: progress 0.5 gives 0.51.
        float targetFillAmount = Mathf.Lerp(0.02f, 1f, MSingleton<PlatformManager>.Instance.GetProcess);

        // The fill only grows, at 0.2 per second. If the target is below the current fill, the
        // loop is skipped and the fill snaps straight to the target.
        while (processSlider00.fillAmount < targetFillAmount)
        {
            processSlider00.fillAmount = Mathf.MoveTowards(processSlider00.fillAmount,
                                                           targetFillAmount,
                                                           0.2f * Time.deltaTime);

            // The icon travels from y 189 to y -190 as the fill goes from 0 to 1.
            processIcon.localPosition = Vector3.Lerp(Vector3.up * 189f, Vector3.up * -190f,
                                                     processSlider00.fillAmount);
            yield return null;
        }

        processSlider00.fillAmount = targetFillAmount;

        processIcon.localPosition = Vector3.Lerp(Vector3.up * 189f, Vector3.up * -190f, processSlider00.fillAmount);
    }

    /// <summary>
    /// 点击改变类型按钮
    /// </summary>
    public void ClickChangeType()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        // The analytics label names the mode being left. ShowBestScore and SetChangeTypeBtn run
        // after the broadcasts and read CurrGameType as those broadcasts leave it.
        if (GameController.CurrGameType == GameType.Endless)
        {
            Messenger.Broadcast("Messenger_ChangeGameType", GameType.Story);
            Messenger.Broadcast("Messenger_StartGame");
            
            NGUITools.SetActive(levelDataObj.gameObject, true);
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.Normal);
            FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Endless");
        }
        else if (GameController.CurrGameType == GameType.Story)
        {
            Messenger.Broadcast("Messenger_ChangeGameType", GameType.Endless);
            Messenger.Broadcast("Messenger_StartGame");
            
            NGUITools.SetActive(levelDataObj.gameObject, false);
            MSingleton<ToastLabel>.Instance.ShowLabel(ToastLabel.ToastType.Endless);
            FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Normal");
        }

        ShowBestScore();
        SetChangeTypeBtn();
    }

    public void ClickGameUIBtn()
    {
        isPressGameUIBtn = true;
    }

    public void ReleaseGameUIBtn()
    {
        isPressGameUIBtn = false;
    }

    public void ClickBallBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);
        // The skins screen is opened by the transition's callback, not directly.
        MSingleton<BlackMaskTransit>.Instance.StartCor(OpenBallSkins);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "Balls");
    }

    private void OpenBallSkins()
    {
        Messenger.Broadcast("Messenger_OpenBallSkins");
    }

    public void SoundHoldBtn()
    {
        Debug.Log("sound hold hold hold");
    }

    /// <summary>
    /// 去广告按钮点击后的回调
    /// </summary>
    public void NoAdsBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        // Billing is skipped when ads are already removed; otherwise the first coin SKU is bought.
        if (Platform.IsAdsFree())
        {
            return;
        }

        Platform.Billing(Platform.coinSkus[0]);
        FlurryManager.RecordFlurry(FlurryManager.Event_UI.Button_Clicks, "NoAds");
    }

    void ShowContinueTip(int continuousCount)
    {
        // The tip shows the streak plus one.
        comboTipCon.ShowComTip(continuousCount + 1);
    }

    void ShowMotivateTip(int continuousCount)
    {
        if (continuousCount < 2)
        {
            return;
        }
    }

    /// <summary>
    /// 声音开关按钮
    /// </summary>
    public void ClickSoundOnOffBtn()
    {
        MSingleton<SoundController>.Instance.PlayEffect(SoundsType.Button);

        MSingleton<SoundController>.Instance.ClickSoundOnOffBtn();

        UpdateSoundIcon();
    }

    void UpdateSoundIcon()
    {
        // The icon follows SoundController's state and is refreshed after every toggle and on
        // Init.
        soundBtn.spriteName = MSingleton<SoundController>.Instance.IsSoundOn() ? "shengYin_01" : "shengYin_02";
    }
}
