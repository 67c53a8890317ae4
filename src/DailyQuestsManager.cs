/*
 * Tracks daily quest progress in static fields backed by PlayerPrefs: today's race wins, the
 * current streak day, the streak start date, and a cooldown that blocks play after a loss. Init
 * must run first, because it fills the reward arrays and counts that WaitForDaily, WinDaily and
 * GetDateTimeToWait read. Building mission info marks a race as started, and WinDaily or LoseDaily
 * clears that mark, so the next Init counts a race that never reported a result as a loss. Dates
 * are stored with DateTime.ToString and read back with DateTime.Parse.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
public class DailyQuestsManager : MonoBehaviour
{
	/// <summary>
	/// Streak day index, which also selects the row in the dailyQuests table and the max reward
	/// array.
	/// </summary>
	private static int winDayInRow;

	private static int[] dailyRacesIds;

	private static string dailyProgress = "dailyProgress";

	private static string WinDayInRowProgress = "WinDayInRowProgress";

	/// <summary>
	/// Races won today. Its PlayerPrefs key includes today's date, so a new day reads 0.
	/// </summary>
	private static int winDailyAmount;

	private static bool dailyStarted
	{
		get
		{
			return PlayerPrefs.GetInt("dailyStarted", 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt("dailyStarted", (!value) ? 0 : 1);
			PlayerPrefs.Save();
		}
	}

	private static DailyReward[] _dailyRewards { get; set; }

	private static DailyMaxReward[] _allDailyMaxRewards { get; set; }

	private static DailyQuestMissionInfo currentDailyQuestMissionInfo { get; set; }

	public static void Init()
	{
		// Runs before the streak index is loaded, because it may reset the stored streak to 0,
		// which the next line then reads.
		GetDayInRow();
		winDayInRow = GetWinDayInRow();
		dailyRacesIds = DailyQuestsData.GetRaceId(winDayInRow);
		winDailyAmount = GetWinDailyAmount();
		string coolDownText = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
		// An expired cooldown is removed; a future one stays and keeps WaitForDaily returning
		// true.
		if (coolDownText != string.Empty)
		{
			DateTime dateTime = DateTime.Parse(coolDownText);
			if (DateTime.Now.Ticks > dateTime.Ticks)
			{
				PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
			}
		}
		int maxRewardAmount = DailyMaxRewardData.GetMaxRewardAmount();
		_allDailyMaxRewards = new DailyMaxReward[maxRewardAmount];
		for (int i = 0; i < maxRewardAmount; i++)
		{
			_allDailyMaxRewards[i] = new DailyMaxReward(i);
		}
		int[] rewardDailyId = DailyQuestsData.GetRewardDailyId(winDayInRow);
		_dailyRewards = new DailyReward[rewardDailyId.Length];
		for (int j = 0; j < rewardDailyId.Length; j++)
		{
			_dailyRewards[j] = new DailyReward(rewardDailyId[j]);
		}
		// The flag is still set from a race that never reported a result, so that race is treated
		// as a loss and starts the cooldown.
		if (dailyStarted)
		{
			LoseDaily();
		}
	}

	/// <summary>
	/// Hides the inherited ToString with a static version that reports the streak index.
	/// </summary>
	public new static string ToString()
	{
		return " winDayInRow=" + winDayInRow;
	}

	/// <summary>
	/// The first call stores today as the streak start and returns 0. After that, the streak holds
	/// while fewer whole days than table rows have passed and the index is below the row count.
	/// With 7 rows, 3 days elapsed and index 2, it returns 2; at 7 days it resets the index to 0
	/// and restarts the streak today.
	/// </summary>
	public static int GetDayInRow()
	{
		string rowStartDate = PlayerPrefs.GetString("rowStartDateInString", string.Empty);
		if (rowStartDate == string.Empty)
		{
			PlayerPrefs.SetString("rowStartDateInString", DateTime.Now.Date.ToString());
			return 0;
		}
		DateTime dateTime = DateTime.Parse(rowStartDate);
		int totalDays = (int)DateTime.Now.Subtract(dateTime).TotalDays;
		if (totalDays < DailyQuestsData.GetDaysInRow() && winDayInRow < DailyQuestsData.GetDaysInRow())
		{
			return winDayInRow;
		}
		SetWinDayInRow(0);
		PlayerPrefs.SetString("rowStartDateInString", DateTime.Now.Date.ToString());
		return 0;
	}

	public static int GetDailyRacersInDay()
	{
		return _dailyRewards.Length;
	}

	public static int GetDailyRacersWinInDay()
	{
		return winDailyAmount;
	}

	public static DailyReward[] GetDailyRewards()
	{
		return _dailyRewards;
	}

	public static DailyMaxReward[] GetMaxDailyRewards()
	{
		return _allDailyMaxRewards;
	}

	public static DailyMaxReward GetDailyMaxReward()
	{
		return _allDailyMaxRewards[winDayInRow];
	}

	public static bool WaitForDaily()
	{
		// If every race of the day is won, the player waits regardless of any cooldown.
		if (winDailyAmount >= _dailyRewards.Length)
		{
			return true;
		}
		string coolDownText = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
		if (coolDownText != string.Empty)
		{
			DateTime dateTime = DateTime.Parse(coolDownText);
			if (dateTime.Ticks > DateTime.Now.Ticks)
			{
				return true;
			}
			PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
			return false;
		}
		return false;
	}

	/// <summary>
	/// Unlike WaitForDaily, this ignores whether today's races are all won and checks only the
	/// cooldown.
	/// </summary>
	public static bool WaitForDailyWithAd()
	{
		string coolDownText = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
		if (coolDownText != string.Empty)
		{
			DateTime dateTime = DateTime.Parse(coolDownText);
			if (dateTime.Ticks > DateTime.Now.Ticks)
			{
				return true;
			}
			PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
			return false;
		}
		return false;
	}

	public static void WinDaily()
	{
		// Extra wins after the day is complete change nothing.
		if (winDailyAmount < _dailyRewards.Length)
		{
			dailyStarted = false;
			winDailyAmount++;
			SetWinDailyAmount(winDailyAmount);
			// The day's last win advances the streak. It resets to 0 when one more day would reach
			// the row count, or when the index passes the rows: with 7 rows and a start 6 days
			// ago, 6 + 1 >= 7 resets it. The next Init builds the new day's reward and race
			// arrays.
			if (winDailyAmount >= _dailyRewards.Length)
			{
				winDayInRow++;
				string rowStartDate = PlayerPrefs.GetString("rowStartDateInString", string.Empty);
				DateTime dateTime = DateTime.Parse(rowStartDate);
				int totalDays = (int)DateTime.Now.Subtract(dateTime).TotalDays;
				if (totalDays + 1 >= DailyQuestsData.GetDaysInRow() || winDayInRow >= DailyQuestsData.GetDaysInRow())
				{
					SetWinDayInRow(0);
				}
				else
				{
					SetWinDayInRow(winDayInRow);
				}
			}
		}
	}

	public static void LoseDaily()
	{
		dailyStarted = false;
		// The cooldown length comes from the current streak row's daily_cooldown, in minutes.
		PlayerPrefs.SetString("dateTimeCoolDownInString", DateTime.Now.AddMinutes(DailyQuestsData.GetDailyCooldown(winDayInRow)).ToString());
	}

	public static void SkipTimeByRewardedVideo()
	{
		PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
	}

	public static DateTime GetDateTimeToWait()
	{
		if (winDailyAmount >= _dailyRewards.Length)
		{
			// With all of today's races won, the wait ends at the next midnight, which is today at
			// 00:00 plus 24 hours.
			return new DateTime(DateTime.Today.Year, DateTime.Today.Month, DateTime.Today.Day, 0, 0, 0).Add(new TimeSpan(24, 0, 0));
		}
		string coolDownText = PlayerPrefs.GetString("dateTimeCoolDownInString", string.Empty);
		if (coolDownText == string.Empty)
		{
			// No cooldown means no wait, so the current time is returned.
			return DateTime.Now;
		}
		DateTime dateTime = DateTime.Parse(coolDownText);
		if (dateTime.Ticks > DateTime.Now.Ticks)
		{
			return dateTime;
		}
		PlayerPrefs.SetString("dateTimeCoolDownInString", string.Empty);
		return DateTime.Now;
	}

	private static int GetWinDailyAmount()
	{
		// The key is "dailyProgress" followed by today's date text, so each day's count is stored
		// separately.
		return PlayerPrefs.GetInt(dailyProgress + DateTime.Now.Date, 0);
	}

	public static void SetWinDailyAmount(int progress)
	{
		PlayerPrefs.SetInt(dailyProgress + DateTime.Now.Date, progress);
	}

	private static int GetWinDayInRow()
	{
		return PlayerPrefs.GetInt(WinDayInRowProgress, 0);
	}

	private static void SetWinDayInRow(int progress)
	{
		winDayInRow = progress;
		PlayerPrefs.SetInt(WinDayInRowProgress, progress);
	}

	public static DailyQuestMissionInfo GetNewDailyQuestMissionInfo()
	{
		// Set before the mission is built, so the next Init sees an interrupted race as a loss.
		dailyStarted = true;
		currentDailyQuestMissionInfo = new DailyQuestMissionInfo(GetDayInRow());
		return currentDailyQuestMissionInfo;
	}

	public static DailyQuestMissionInfo GetNewDailyQuestMissionInfoTests(int _raceId, string _carId)
	{
		// Unlike GetNewDailyQuestMissionInfo, this does not set the started flag, so quitting
		// mid-race starts no cooldown.
		currentDailyQuestMissionInfo = new DailyQuestMissionInfo(_raceId, _carId);
		return currentDailyQuestMissionInfo;
	}

	public static DailyQuestMissionInfo GetDailyQuestMissionInfo()
	{
		return currentDailyQuestMissionInfo;
	}

	/// <summary>
	/// Builds one entry per non-zero requirement, in the order one wheel, wrong way, overtake, then
	/// AI; the AI entry's condition is fixed at 1.
	/// </summary>
	public static MissionBase[] GetMissionBases()
	{
		List<MissionBase> list = new List<MissionBase>();
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
		{
			list.Add(new MissionBase
			{
				missionType = MissionType.ONE_WHEEL,
				condition = currentDailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel
			});
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
		{
			list.Add(new MissionBase
			{
				missionType = MissionType.WRONG_WAY,
				condition = currentDailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay
			});
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
		{
			list.Add(new MissionBase
			{
				missionType = MissionType.OVERTAKE,
				condition = currentDailyQuestMissionInfo.dailyQuestRaceInfo.overtake
			});
		}
		if (currentDailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0)
		{
			list.Add(new MissionBase
			{
				missionType = MissionType.AI,
				condition = 1
			});
		}
		return list.ToArray();
	}
}
