/*
 * Keeps a persistent countdown to the weekly leaderboard reset and writes it into a TextMesh.
 * UpdateResetTime starts a coroutine that loads the stored date offset and schedules or clears the
 * reset notification. That coroutine then starts a loop which recomputes the time left once a
 * second until the text object is gone. TimeToReset exposes the last computed values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TimeManager : MonoBehaviour
{
	public static TimeManager instance;

	private int _Hours;
	private int _Days = 7;
	private int _Minutes;
	private int _Seconds;

	private TimeSpan _DateOffset;
	public TimeSpan DateOffset
	{
		get
		{
			return _DateOffset;
		}
	}

	private enum DAYS_OF_WEEK
	{
		Mon = 1,
		Tue = 2,
		Wed = 3,
		Thu = 4,
		Fri = 5,
		Sat = 6,
		Sun = 7,
	}

	void Awake()
	{
		if (instance == null)
			instance = this;

		DontDestroyOnLoad(gameObject);
	}

	public TimeSpan TimeToReset
	{
		get
		{
			return new TimeSpan(_Days, _Hours, _Minutes, _Seconds);
		}
	}

	public void UpdateResetTime(TextMesh timeText)
	{
		StartCoroutine(GetTimeToReset(timeText));
	}

	IEnumerator GetTimeToReset(TextMesh timeText)
	{
		yield return null;
		//Retrieve date offset
		_DateOffset = TimeSpan.Parse(PlayerPrefs.GetString("timeOffset", TimeSpan.Zero.ToString()));

		var oldResetTimeStr = PlayerPrefs.GetString("RESET_TIME", string.Empty);

		if (string.IsNullOrEmpty(oldResetTimeStr))
		{
			// The DateTime returned for the next Sunday at 9 is stored as its ToBinary value, so
			// it can be read back with FromBinary.
			var resetTimeStr = Notifications.instance.CreateNotificationNextWeekday(DayOfWeek.Sunday, 9, _DateOffset, Translations.Get("notification_leaderboard"), 0).ToBinary().ToString();
			PlayerPrefs.SetString("RESET_TIME", resetTimeStr);
			PlayerPrefs.Save();
		}
		else
		{
			var oldResetTimeBinary = Convert.ToInt64(oldResetTimeStr);
			var oldResetTime = DateTime.FromBinary(oldResetTimeBinary);

			// True once the current time is less than 59 minutes before the stored reset, or past
			// it. The notification and key are then removed, so the next call schedules a new one.
			if ((int)DateTime.Now.Subtract(oldResetTime).TotalMinutes > -59)
			{
				Notifications.instance.RemoveNotification(0);
				PlayerPrefs.DeleteKey("RESET_TIME");
				PlayerPrefs.Save();
			}
		}

		StartCoroutine(Countdown(timeText));
		yield break;
	}

	IEnumerator Countdown(TextMesh timeText)
	{
		while (timeText != null)
		{
			var currentDateTime = (DateTime.Now - _DateOffset);
			// Counts down to the end of Saturday 23:59:59, with Sunday as 0. Example: Wednesday
			// 10:30:15 gives 3 days, 13 hours, 29 minutes and 44 seconds.
			_Days = (6 - (int)currentDateTime.DayOfWeek + 7)%7;
			_Hours = (23 - currentDateTime.Hour + 24)%24;
			_Minutes = (59 - currentDateTime.Minute + 60)%60;
			_Seconds = (59 - currentDateTime.Second + 60)%60;

			var message = Translations.Get("button_leaderboardResetMin");
			// The short reset message is used only when days, hours and minutes are all zero,
			// which is the final minute.
			if (_Minutes != 0 || _Hours != 0 || _Days != 0)
				message = string.Format(Translations.Get("button_leaderboardReset"), _Days.ToString(), _Hours.ToString("D2"), _Minutes.ToString("D2"));

			yield return new WaitForEndOfFrame();
			timeText.text = message;
			yield return new WaitForSeconds(1);
		}
		yield break;
	}

#region Debugging

	void Update()
	{
		if (LocalizationManager.langPrefs == null)
			return;

		LocalizationManager.langPrefs = null;
	}

#endregion
}
