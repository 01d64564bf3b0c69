/*
 * Holds the global game state as statics: whether play is active, the current game type, and
 * whether a revive has been used on the current level. It updates them in response to the start,
 * revive, fail and success messages. The game itself is started from Start, after every Awake has
 * run. On success it reports the level to the ball-skin unlock check and to FlurryManager.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    private const string GameController_FirstEnterGame = "GameController_FirstEnterGame";

    private static bool isGameActive = false;
    public static bool IsGameActive
    {
        get {
            return isGameActive;
        }
    }

    private static GameType currGameType;
    public static GameType CurrGameType
    {
        get {
            return currGameType;
        }
    }

    /// <summary>
    /// The start message goes out first, so its listeners, StartMessenger included, run before the
    /// background sound starts.
    /// </summary>
    public void StartGame()
    {
        Messenger.Broadcast("Messenger_StartGame");
        isGameActive = true;
        MSingleton<SoundController>.Instance.PlayBg(SoundsType.Bg_Wind);
    }

    public static bool IsFirstEnterGame = false;
    private static bool isHasSurvive = false;
    private static int surviveLevel;

    /// <summary>
    /// Returns true only after a revive on the level that is still current; any other call clears
    /// the flag, so moving to a new level resets it.
    /// </summary>
    public static bool GetIsHasSurvive()
    {
        if (surviveLevel == PlayerPrefsManger.CURRLEVEL && isHasSurvive)
        {
            return true;
        }
        else
        {
            isHasSurvive = false;
            return false;
        }
    }

    void Awake()
    {
        Messenger.AddListener("Messenger_StartGame", StartMessenger);
        Messenger.AddListener("Messenger_Revive", SurviveMessenger);
        Messenger.AddListener("Messenger_GameFail", SetInactive);
        Messenger.AddListener("Messenger_GameSuccess", Success);
        Messenger.AddListener<GameType>("Messenger_ChangeGameType", ChangeGameType);

        InitGameType();
        Application.targetFrameRate = 60;

        IsFirstEnterGame = false;
        FlurryManager.CheckOldOrNew(GameController_FirstEnterGame);
    }

    void Start()
    {
        // The platform path is switched before StartGame broadcasts the start message.
        if (ABTest.IsUseNewPlatformPath())
        {
            ConstantVar.ResourcePath_Platform = "Platforms/_17Platform_Piano_new_new/";
        }

        StartGame();

        Invoke("HideFakeLoading", 0.1f);

        // The key is written only on the first launch, so IsFirstEnterGame stays true for that
        // session and its wins are also recorded as first wins.
        if (!PlayerPrefs.HasKey(GameController_FirstEnterGame))
        {
            IsFirstEnterGame = true;
            PlayerPrefs.SetInt(GameController_FirstEnterGame, 1);

            if (ABTest.GetCurrABTypeStr() == "A")
                FlurryManager.RecordFlurry(FlurryManager.Event_Num.login_successful_A, "times");
            else
                FlurryManager.RecordFlurry(FlurryManager.Event_Num.login_successful_B, "times");
        }
    }

    void HideFakeLoading()
    {
        Platform.HideFakeLoading();
    }

    void StartMessenger()
    {
        isGameActive = true;
        isHasSurvive = false;
    }

    void SurviveMessenger()
    {
        isGameActive = true;
        isHasSurvive = true;
        surviveLevel = PlayerPrefsManger.CURRLEVEL;
    }

    void SetInactive()
    {
        isGameActive = false;
    }

    void Success()
    {
        SetInactive();
        // The current level is read for the unlock check and for analytics before PassLevel is
        // called.
        Messenger.Broadcast<BallSkin.Enum_Condition, int>("Messenger_CheckBallSkin", BallSkin.Enum_Condition.PassLevel, PlayerPrefsManger.CURRLEVEL);

        FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_Win, PlayerPrefsManger.CURRLEVEL.ToString());

        if (IsFirstEnterGame)
        {
            FlurryManager.RecordFlurry(FlurryManager.Event_Level.Level_FirstWin, PlayerPrefsManger.CURRLEVEL.ToString());
        }

        PlayerPrefsManger.PassLevel();
    }

    void InitGameType()
    {
        currGameType = PlayerPrefsManger.GetGameType;
    }

    void ChangeGameType(GameType type)
    {
        currGameType = type;
        PlayerPrefsManger.SetGameType(currGameType);
    }
}
