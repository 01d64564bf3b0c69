/*
 * Static wrappers over PlayerPrefs for level progress, per-mode best scores, the selected ball ID,
 * per-ball progress records and a last date. The best-score setters write only when the score is
 * higher, then broadcast Messenger_CheckBallSkin with the mode's condition and the new best. Ball
 * data and the date are stored as text fields joined by " : " and read back by splitting on ':'.
 */
using UnityEngine;
using System.Text;

/**
 *  Save/Load Util
 */
public class PlayerPrefsManger : MonoBehaviour
{
	/// <summary>
	/// Splitting "12 : True" on ':' gives "12 " and " True"; int.Parse and bool.Parse both accept
	/// the surrounding whitespace.
	/// </summary>
	private static char[] ballDataSep = new char[1] { ':' };
	
	/** 关卡 */
	public static int CURRLEVEL 
	{
		get 
		{
			return PlayerPrefs.GetInt("PlayerPrefs_CurrLevel", 1);
		}
	}
	
	/** 通关 */
	public static void PassLevel()
	{
		// The level reads as 1 when unset, so the first pass stores 2.
		PlayerPrefs.SetInt("PlayerPrefs_CurrLevel", CURRLEVEL + 1);
	}
	
	/** [story]公开: 获取最佳得分 */
	public static int BESTSCORE_STORY
	{
		get 
		{
			return PlayerPrefs.GetInt("PlayerPrefs_BestScore", 0);
		}
	}
	
	/** [story]公开: 设置最佳得分 */
	public static void SetBestScore_story(int score)
	{
		if (score > BESTSCORE_STORY) {
			PlayerPrefs.SetInt("PlayerPrefs_BestScore", score);
			// The broadcast reads BESTSCORE_STORY after the write, so it carries the new score.
			Messenger.Broadcast("Messenger_CheckBallSkin",
						 BallSkin.Enum_Condition.BestScore_Story, BESTSCORE_STORY);
		}
	}
	
	/** [endless]公开: 获取最佳得分 */
	public static int BESTSCORE_Endless
	{
		get 
		{
			return PlayerPrefs.GetInt("PlayerPrefs_EndlessBestScore", 0);
		}
	}
	
	/** [Endless]公开: 设置最佳得分 */
	public static void SetBestScore_Endless(int score)
	{
		if (score > BESTSCORE_Endless) {
			PlayerPrefs.SetInt("PlayerPrefs_EndlessBestScore", score);
			Messenger.Broadcast("Messenger_CheckBallSkin",
						 BallSkin.Enum_Condition.BestScore_Endless, BESTSCORE_Endless);
		}
	}
	
	/** 公开: 获取当前游戏模式的最高纪录 */
	public static int GetCurrBestScore()
	{
		if (GameController.CurrGameType == GameType.Story)
		{
			return BESTSCORE_STORY;
		}
		else
		{
			return BESTSCORE_Endless;
		}
	}
	
	/** 公开：接收游戏类型 */
	public static GameType GetGameType
	{
		get 
		{
			return GameType.Story;
		}
	}
	
	/** 公开：设置游戏类型 */
	public static void SetGameType(GameType type)
	{
		PlayerPrefs.SetInt("PlayerPrefs_CurrGameType", (int)type);
	}
	
	/** 公开：接收ballID */
	public static int GetBallID
	{
		get 
		{
			return PlayerPrefs.GetInt("PlayerPrefs_CurrBallID", -1);
		}
	}
	
	/** 公开：设置ballID */
	public static void SetBallID(int ballID)
	{
		PlayerPrefs.SetInt("PlayerPrefs_CurrBallID", ballID);
	}
	
	/** 公开: 获取球的弄好数据 */
	public static BallData GetBallData(int ballID)
	{
		string[] splits = PlayerPrefs.GetString(
								"PlayerPrefs_BallData" + ballID, "0 : false")
												.Split(ballDataSep, System.StringSplitOptions.RemoveEmptyEntries);
		// With no stored record, the default "0 : false" gives progress 0 and not completed.
		return new BallData(int.Parse(splits[0]), bool.Parse(splits[1]));
	}
	
	/** 公开: 设置球的弄好数据 */
	public static void SetBallData(int ballID, BallData balldata)
	{
		PlayerPrefs.SetString("PlayerPrefs_BallData" + ballID, 
			balldata.process + " : " + balldata.isCompleted.ToString());
	}
	
	public static DateTimeData GetLastDateTime()
	{
		string dateStr = PlayerPrefs.GetString("PlayerPrefs_LastDateTime", string.Empty);
		// An unset date returns 0, 0, 0 without parsing anything.
		if (dateStr != string.Empty)
		{
			string[] splits = dateStr.Split(ballDataSep, System.StringSplitOptions.RemoveEmptyEntries);
			return new DateTimeData(int.Parse(splits[0]), int.Parse(splits[1]), int.Parse(splits[2]));
		}
		else
		{
			return new DateTimeData(0, 0, 0);
		}
	}
	
	/** 公开: 最后一次的日期 */
	public static void SetLastDateTime(DateTimeData data)
	{
		// Uses the same " : " layout as ball data, which GetLastDateTime parses back in year,
		// month, day order.
		PlayerPrefs.SetString("PlayerPrefs_LastDateTime", 
			data.GetYear + " : " + data.GetMonth + " : " + data.GetDay);
	}
}
