/*
 * Sends grouped analytics events through Platform.FlurryLogEventMap, with one RecordFlurry
 * overload for each event enum. Each overload logs the enum name as the key and the caller's
 * value. Four of the five overloads build the group name from a prefix plus the current AB type
 * string, while Num uses a fixed group. When isNew is set, each overload first logs a "New"
 * variant through RecordNewFlurry. isNew stays false until CheckOldOrNew runs, so that call has to
 * come before recording.
 */
using UnityEngine;

public class FlurryManager : MonoBehaviour {
	/** level事件 */
	public enum Event_Level{
		Level_Start,			// 进入该关卡
		Level_FirstWin,	// 玩家第一次通关 
		Level_FirstPlay,// 玩家第一次玩 
		Level_Win,		// 玩家通关 
		Level_Fail,		// 玩家失败 
		Level_FirstRestart,// 玩家第一次点击重玩本关按钮
		Level_Restart,		// 玩家点击重玩本关按钮
		Level_FirstContinue,// 玩家第一次点击继续玩游戏
		Level_Continue,// 玩家点击继续玩游戏 
	}
	
	public static void RecordFlurry(Event_Level event_Level, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Level,value);
		}
		// Example: if GetCurrABTypeStr returns "A", the group is "Level_A", and a new user also
		// gets a "Level_ANew" entry from RecordNewFlurry.
		string str = "Level_";
		str += ABTest.GetCurrABTypeStr();
		Platform.FlurryLogEventMap(str, event_Level.ToString(), value);
	}
	
	/** Ads事件 */
	public enum Event_Ads{
		Ads_Interstitial,// 插播广告 
		Ads_Reward,		// 激励广告 
		Ads_Banner	// banner条 
	}
	
	public static void RecordFlurry(Event_Ads event_Ads, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Ads,value);
		}
		string str = "Ads_";
		str += ABTest.GetCurrABTypeStr();
		Platform.FlurryLogEventMap(str, event_Ads.ToString(), value);
	}
	
	/** Endless事件 */
	public enum Event_Endless {
		Endless_FirstRestart,	// 玩家第一次点击重玩本无尽
		Endless_Restart,		// 玩家点击重玩本无尽 
		Endless_FirstContinue,	// 玩家第一次点击继续
		Endless_Continue		// 玩家点击继续 
	}
	
	public static void RecordFlurry(Event_Endless event_Endless, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Endless,value);
		}
		string str = "Endless_";
		str += ABTest.GetCurrABTypeStr();
		Platform.FlurryLogEventMap(str, event_Endless.ToString(), value);
	}
	
	/** UI事件 */
	public enum Event_UI{
		Button_Clicks,	// 玩家通过点击button进入某界面 
		Button_SelectBall	// 玩家通过点击按钮售卖/装备小球
	}
	
	public static void RecordFlurry(Event_UI event_UI, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_UI,value);
		}
		string str = "UI_";
		str += ABTest.GetCurrABTypeStr();
		Platform.FlurryLogEventMap(str, event_UI.ToString(), value);
	}
	
	
	/** 新老Flurry */
	public enum Event_Num {
		login_successful_A,// A测试 
		login_successful_B,		// B测试 
	}
	
	public static void RecordFlurry(Event_Num event_Num, string value)
	{
		if (isNew) {
			RecordNewFlurry(event_Num,value);
		}
		Platform.FlurryLogEventMap("Num", event_Num.ToString(), value);
	}
	
	private static bool isCheck = false;

	private static bool isNew = false;
	
	/// <summary>
	/// Runs once per process, guarded by isCheck. A stored PlayerPrefs flag wins; otherwise the
	/// user counts as new only when the given key is missing. That verdict is saved, so later
	/// launches keep it even after the key has been written.
	/// </summary>
	public static void CheckOldOrNew(string key)
	{
		if (isCheck) 
		{
			return;
		}
		
		isCheck = true;
		
		if (PlayerPrefs.HasKey("PlayerPrefs_Flurry_IsNewUser")) 
		{
			isNew = bool.Parse(PlayerPrefs.GetString("PlayerPrefs_Flurry_IsNewUser"));
			return;
		}
		
		if (!PlayerPrefs.HasKey(key)) 
		{
			isNew = true;
		}

		PlayerPrefs.SetString("PlayerPrefs_Flurry_IsNewUser", isNew.ToString());
	}
	
	// new
	private static void RecordNewFlurry(Event_Level event_Level, string value)
	{
		string str = "Level_";
		str = str + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap(str, event_Level.ToString(), value);
	}
	
	// new
	private static void RecordNewFlurry(Event_Ads event_Ads, string value)
	{
		string str = "Ads_";
		str = str + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap(str, event_Ads.ToString(), value);
	}
	
	// new
	private static void RecordNewFlurry(Event_Endless event_Endless, string value)
	{
		string str = "Endless_";
		str = str + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap(str, event_Endless.ToString(), value);
	}
	
	// new
	private static void RecordNewFlurry(Event_UI event_UI, string value)
	{
		string str = "UI_";
		str = str + ABTest.GetCurrABTypeStr() + "New";
		Platform.FlurryLogEventMap(str, event_UI.ToString(), value);
	}
	
	// new
	private static void RecordNewFlurry(Event_Num event_Num, string value)
	{
		// Unlike the other groups, Num takes no AB suffix, and its new-user variant appends New to
		// the event key instead of the group name.
		Platform.FlurryLogEventMap("Num", event_Num.ToString() + "New", value);
	}
}
