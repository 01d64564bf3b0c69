/*
 * Shows the level-complete screen with the current and best scores. Init hides the chat panel and,
 * after 0.01 s, calls CheckIsChat, which goes straight to AfterChat. AfterChat plays the
 * pass-label tweens, hides the chat and NPC, and schedules NextLevel 3.5 s later. NextLevel either
 * opens the rating prompt and waits for its button message before starting the game and
 * full-screen ad, or starts at once. ClickNext steps currChatIndex through the stage's chat02 and
 * chat03 texts and ends the chat when a text is empty.
 */
using UnityEngine;
using UIFrame;

/// <summary>
/// 胜利UI.
/// </summary>
public class SuccessUI : BaseUI
{
    //成功label背景
    public UIWidget sucessLabelBg;

    //通关label
    public UILabel passLabel;
    public TweenAlpha passLabelTweenAlpha;
    public TweenPosition passLabelTweenPosition;
    public TweenScale passLabelTweenScale;

    public GameObject npcBall;
    public GameObject chatPanel;
    public UILabel chatText;
    private int currChatIndex;

    //分数
    public UILabel currScore;
    public UILabel bestScore;

    public UILabel passLevelLabel01;
    public UILabel passLevelLabel02;

    private UITweener[] passLevelLabel01Tweeners;
    private UITweener[] passLevelLabel02Tweeners;

    public UITweener levelPassTween;

    public override void Init()
    {
        base.Init();
        
        NGUITools.SetActive(chatPanel, false);
        sucessLabelBg.alpha = 0;

        // A short Invoke defers the chat check until after Init has finished.
        Invoke("CheckIsChat", 0.01f);

        currScore.text = MSingleton<UIManager>.Instance.GetCurrScore().ToString();
        bestScore.text = "Best : " + PlayerPrefsManger.GetCurrBestScore();
    }

    void NextLevel()
    {
        if (MSingleton<RateController>.Instance.CheckCondition())
        {
            // The listener is added before the prompt opens so its button message is caught.
            // StartGame removes it again, so it runs once.
            Messenger.AddListener("Messenger_ClickRateBtn", StartGame);
            Messenger.Broadcast("Messenger_OpenRateUI");
        }
        else
        {
            Messenger.Broadcast("Messenger_StartGame");
            MSingleton<AdsController>.Instance.ShowFullScreenAd();
        }
    }

    void StartGame()
    {
        Messenger.Broadcast("Messenger_StartGame");
        Messenger.RemoveListener("Messenger_ClickRateBtn", StartGame);
        MSingleton<AdsController>.Instance.ShowFullScreenAd();
    }

    //UI Play一次性动画，展示通关label
    void ShowPassLabel()
    {
        // Shows CURRLEVEL - 1, so CURRLEVEL 5 gives "LEVEL 4 PASS". ClickNext reads stage data
        // with the same ID.
        passLevelLabel01.text = "LEVEL " + (PlayerPrefsManger.CURRLEVEL - 1) + " PASS";
        passLevelLabel02.text = "LEVEL " + (PlayerPrefsManger.CURRLEVEL - 1) + " PASS";

        // The tweeners are fetched once and then reset on every call so the animation replays.
        if (passLevelLabel02Tweeners == null || passLevelLabel02Tweeners.Length == 0)
        {
            passLevelLabel02Tweeners = passLevelLabel02.GetComponents<UITweener>();
        }
        
        for (int i = 0; i < passLevelLabel02Tweeners.Length; i++)
        {
            passLevelLabel02Tweeners[i].enabled = true;
            passLevelLabel02Tweeners[i].ResetToBeginning();
        }

        levelPassTween.enabled = true;
        levelPassTween.ResetToBeginning();
    }

    void CheckIsChat()
    {
        AfterChat();
    }

    void ClickNext()
    {
        // Index 1 shows chat02, index 2 shows chat03, and any other index ends the chat.
        if (currChatIndex == 1)
        {
            string currText = DataManager.GetStageStoryByID(PlayerPrefsManger.CURRLEVEL - 1).chat02;
            chatText.text = currText;
            currChatIndex++;

            // Null, "" or the literal "NULL" count as no text, which ends the chat immediately and
            // stops listening for mask clicks.
            if (currText == null || currText == string.Empty || currText == "NULL")
            {
                AfterChat();
                Messenger.RemoveListener("Messenger_ClickUIMask", ClickNext);
            }
        }
        else if (currChatIndex == 2)
        {
            string currText = DataManager.GetStageStoryByID(PlayerPrefsManger.CURRLEVEL - 1).chat03;
            chatText.text = currText;
            currChatIndex++;

            if (currText == null || currText == string.Empty || currText == "NULL")
            {
                AfterChat();
                Messenger.RemoveListener("Messenger_ClickUIMask", ClickNext);
            }
        }
        else
        {
            AfterChat();
            Messenger.RemoveListener("Messenger_ClickUIMask", ClickNext);
        }
    }

    void AfterChat()
    {
        ShowPassLabel();
        // The 3.5 s delay lets the pass animation play before NextLevel, which is called by name.
        Invoke("NextLevel", 3.5f);
        NGUITools.SetActive(chatPanel, false);
        NGUITools.SetActive(npcBall, false);
    }
}
