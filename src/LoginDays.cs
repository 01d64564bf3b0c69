/*
 * Detects the start of a new calendar day while the game runs and reports it once per day. Every 5
 * seconds it compares the local date with the last date stored through PlayerPrefsManger. When the
 * date has moved forward, it broadcasts a LoginDay skin condition of 1 and stores today's date.
 * DateTimeData is the plain year/month/day holder used for that stored date.
 */
using UnityEngine;

public class LoginDays : MonoBehaviour {

	// Use this for initialization
	void Awake () {

		// Polling starts 0.1 s after Awake and repeats every 5 s, so a day change during play is
		// picked up within about 5 seconds.
		InvokeRepeating("CheckIsNextDay",0.1f,5f);
	}


	void CheckIsNextDay()
	{
		System.DateTime curDateTime=System.DateTime.Now;

		DateTimeData lastDateTime=PlayerPrefsManger.GetLastDateTime();

		// Compares year, then month, then day. For example, stored 2023-12-31 against today
		// 2024-01-01 passes on the year test. A clock set back to an earlier date never triggers.
		if(curDateTime.Year>lastDateTime.GetYear ||
		   (curDateTime.Year==lastDateTime.GetYear && curDateTime.Month>lastDateTime.GetMonth ) ||
		   (curDateTime.Year==lastDateTime.GetYear && curDateTime.Month==lastDateTime.GetMonth && curDateTime.Day>lastDateTime.GetDay ))
		{
			Messenger.Broadcast<BallSkin.Enum_Condition,int>("Messenger_CheckBallSkin",BallSkin.Enum_Condition.LoginDay,1);
			// Storing today's date right after the broadcast keeps later polls on the same day
			// from broadcasting again.
			PlayerPrefsManger.SetLastDateTime(new DateTimeData(curDateTime.Year,curDateTime.Month,curDateTime.Day));
		}
	}
}

/// <summary>
/// Read-only snapshot of a calendar date. The fields are set only through the constructor.
/// </summary>
public class DateTimeData
{
	private int year;
	private int month;
	private int day;

	public DateTimeData(int _year,int _month,int _day)
	{
		year=_year;
		month=_month;
		day=_day;
	}

	public int GetYear
	{
		get
		{
			return year;
		}
	}

	public int GetMonth
	{
		get
		{
			return month;
		}
	}

	public int GetDay
	{
		get
		{
			return day;
		}
	}
}
