/*
 * Reads the "dailyQuests" table, loaded once on first use. Each row describes one day of the win
 * streak: its race ids, reward ids, car ids and loss cooldown. DailyQuestsManager picks the row by
 * its streak index.
 */
using System;
using MIVEFEN.GoogleDriveAccess;

public class DailyQuestsData
{
	private static bool Init = false;

	private static TSVData data;

	private static void Initialize()
	{
		if (!Init)
		{
			data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyQuests");
			Init = true;
		}
	}

	public static int GetDaysInRow()
	{
		if (!Init)
		{
			Initialize();
		}
		// The row count is the streak length; DailyQuestsManager resets the streak once that many
		// days have passed.
		return data.Count;
	}

	public static int GetRowDays(int idDaily)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[idDaily]["row_days"]);
	}

	public static string[] GetCarId(int idDaily)
	{
		if (!Init)
		{
			Initialize();
		}
		// Car ids are returned as strings, split on ';' with blanks dropped.
		return data[idDaily]["car_id"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
	}

	public static int[] GetRaceId(int idDaily)
	{
		if (!Init)
		{
			Initialize();
		}
		string[] parts = data[idDaily]["race_id"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public static int[] GetRewardDailyId(int idDaily)
	{
		if (!Init)
		{
			Initialize();
		}
		string[] parts = data[idDaily]["reward_daily_id"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}

	public static int GetDailyCooldown(int idDaily)
	{
		if (!Init)
		{
			Initialize();
		}
		// DailyQuestsManager adds this value, in minutes, to the current time after a loss.
		return int.Parse(data[idDaily]["daily_cooldown"]);
	}
}
