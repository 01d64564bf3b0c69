/*
 * Decides when to ask the player for a rating and keeps its progress in PlayerPrefs across
 * launches. Awake saves the first launch time, restores the saved play time and prompt count, and
 * adds play time every five seconds while a prompt is still possible. When CheckCondition returns
 * true it also counts one prompt. After two prompts, or after the rate button is clicked, it
 * returns false.
 */
using UnityEngine;

public class RateController : MSingleton<RateController> {
  // 下载时长
  private const string Rate_FirstLoadTime = "Rate_FirstLoadTime";
  /// <summary>
  /// 15 hours, in seconds (54000).
  /// </summary>
  private const float DownloadTime = 15 * 60 * 60;
  // 游戏时长
  private const string Rate_PlayTime = "Rate_PlayTime";
  /// <summary>
  /// 5 hours, in seconds (18000).
  /// </summary>
  private const float PlayTime = 5 * 60 * 60;
  // 检测不停+5
  private const float invokeTime = 5f;
  // 弹出次数
  private const string Rate_ShowTimes = "Rate_ShowTimes";
  private const int ShowTimes = 2;
  // 是否点击过
  private const string Rate_IsClickRateBtn = "Rate_IsClickRateBtn";

  private const int scoreCondition = 30000;

  private bool isMeetDownLoadTimeCondition = false;
  private bool isMeetPlayTimeCondition = false;
  private bool isMeetShowTimesCondition = true;
  private bool isClickRateBtn = false;

  private char[] sep = new char[]{':'};

  private float playTime = 0f;
  private int showTimes = 0;
  void Awake () {
    base.Awake ();

    if (!PlayerPrefs.HasKey (Rate_FirstLoadTime)) {
      // The local time is saved as six colon-separated numbers, which CheckLoadTime reads back in
      // the same order.
      PlayerPrefs.SetString (Rate_FirstLoadTime, 
        System.DateTime.Now.Year + ":" +
        System.DateTime.Now.Month + ":" +
        System.DateTime.Now.Day + ":" +
        System.DateTime.Now.Hour + ":" +
        System.DateTime.Now.Minute + ":" +
        System.DateTime.Now.Second);
    } else {
      CheckLoadTime ();
    }

    playTime = PlayerPrefs.GetFloat (Rate_PlayTime, 0f);
    if (playTime >= PlayTime) {
      isMeetPlayTimeCondition = true;
    } else {
      // Play time grows only while this component is alive, by 5 s per tick, so reaching 18000 s
      // takes 3600 ticks across sessions.
      InvokeRepeating ("UpdatePlayTime", invokeTime, invokeTime);
    }

    showTimes = PlayerPrefs.GetInt (Rate_ShowTimes, 0);
    if (showTimes >= ShowTimes) {
      isMeetShowTimesCondition = false;
    }

    isClickRateBtn = PlayerPrefs.GetInt (Rate_IsClickRateBtn, 0) == 1 ? true : false;
    // After a click or two prompts, no play time is counted and the click listener is never added.
    if (isClickRateBtn || !isMeetShowTimesCondition) {
      CancelInvoke ("UpdatePlayTime");
    } else {
      Messenger.AddListener ("Messenger_ClickRateBtn", ClickRate);
    }
  }

  private void CheckLoadTime () {
    if (isMeetDownLoadTimeCondition) {
      return;
    }
    string timeStr = PlayerPrefs.GetString (Rate_FirstLoadTime);
    // Relies on the six-field format written in Awake.
    string[] splitTime = timeStr.Split (sep);
    int year = int.Parse (splitTime[0]);
    int month = int.Parse (splitTime[1]);
    int day = int.Parse (splitTime[2]);
    int hour = int.Parse (splitTime[3]);
    int minute = int.Parse (splitTime[4]);
    int second = int.Parse (splitTime[5]);
    System.DateTime startTime = new System.DateTime (year, month, day, hour, minute, second);
    System.TimeSpan ts = System.DateTime.Now.Subtract (startTime);
    if (ts.TotalSeconds >= DownloadTime) {
      isMeetDownLoadTimeCondition = true;
    }
  }

  private void UpdatePlayTime () {
    if (isMeetPlayTimeCondition) {
      return;
    }

    // Each tick adds the interval and saves the total at once, so closing the app loses at most
    // part of a tick.
    playTime += invokeTime;
    PlayerPrefs.SetFloat (Rate_PlayTime, playTime);
    if (playTime >= PlayTime) {
      isMeetPlayTimeCondition = true;
      CancelInvoke ("UpdatePlayTime");
    }
  }

  private void ClickRate () {
    isClickRateBtn = true;
    CancelInvoke ("UpdatePlayTime");
    PlayerPrefs.SetInt (Rate_IsClickRateBtn, 1);
    Messenger.RemoveListener ("Messenger_ClickRateBtn", ClickRate);
  }

  // 检测
  public bool CheckCondition () {
    // No network means no prompt and no prompt counted.
    if (!Platform.CheckNetworkAccess ()) {
      return false;
    }
    if (isClickRateBtn || !isMeetShowTimesCondition) {
      return false;
    }
    CheckLoadTime ();
    // One condition is enough: past level 5 with 15 hours since first launch, 5 hours of play, a
    // current story score of 30000, or a best story score of 30000.
    if ((PlayerPrefsManger.CURRLEVEL > 5 && isMeetDownLoadTimeCondition) || 
      isMeetPlayTimeCondition || ((GameController.CurrGameType == GameType.Story && 
      UIFrame.UIManager.Instance.GetCurrScore () >= scoreCondition) ||
      PlayerPrefsManger.BESTSCORE_STORY >= scoreCondition)) {
      // The second prompt reaches ShowTimes and turns off all later prompts.
      showTimes ++;
      PlayerPrefs.SetInt (Rate_ShowTimes, showTimes);
      if (showTimes >= ShowTimes) {
        isMeetShowTimesCondition = false;
      }
      return true;
    }
    return false;
  }
}
