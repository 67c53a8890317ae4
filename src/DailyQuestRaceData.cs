/*
 * Reads per-race settings for daily quest races from a table named "dailyQuestRace", which
 * TSVManager loads once and this class keeps in the static data field. Each public getter first
 * calls Initialize if the table is not loaded yet. It then looks up the row for raceId and the
 * column named in the getter, and parses the cell text. Callers such as DailyQuestRaceInfo and
 * DailyQuestSummaryController need no setup call, because loading happens on first use.
 */
using System;
using System.Globalization;
using MIVEFEN.GoogleDriveAccess;
using UnityEngine;

public class DailyQuestRaceData : MonoBehaviour
{
	/// <summary>
	/// Set only after data is assigned, so Initialize loads the table at most once per run. Nothing
	/// in this class resets it, so the table is never reloaded.
	/// </summary>
	private static bool Init;

	private static TSVData data;

	private static void Initialize()
	{
		if (!Init)
		{
			data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyQuestRace");
			Init = true;
		}
	}

	public static int GetRaceCount()
	{
		if (!Init)
		{
			Initialize();
		}
		// Row count of the loaded table, as reported by TSVData.Count.
		return data.Count;
	}

	public static int GetOvertakeMission(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		// int.Parse uses the current culture and has no fallback, so an empty or non-numeric cell
		// throws FormatException; every int getter below behaves the same way.
		return int.Parse(data[raceId]["overtake_mission"]);
	}

	public static int GetOneWheelMission(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["one_wheel_mission"]);
	}

	public static int GetWrongWayMission(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["wrong_way_mission"]);
	}

	public static int GetIdAi(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["id_ai"]);
	}

	public static int GetStageMode(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["stage_mode"]);
	}

	public static int GetStageMapId(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["stage_map_id"]);
	}

	public static int GetWeatherStage(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["weather_stage"]);
	}

	public static int GetTimeOfDay(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["time_of_day"]);
	}

	public static int GetFinishDistance(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["finish_distance"]);
	}

	public static float GetStageStartingTime(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		// Float columns are parsed with InvariantCulture, so a cell such as "2.5" reads as 2.5
		// even where the device locale uses a comma as decimal separator.
		return float.Parse(data[raceId]["stage_starting_time"], CultureInfo.InvariantCulture);
	}

	public static int GetStageAdditionalTime(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["stage_additional_time"]);
	}

	public static int GetVideoContinueCondition(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["video_continue_condition"]);
	}

	public static int GetPremiumContinuationCost(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["premium_continuation_cost"]);
	}

	public static int GetStageTimepoint(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["stage_timepoint"]);
	}

	public static float[] GetTimepointDistance(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		// The cell holds a ';'-separated list. RemoveEmptyEntries drops blanks, so "100;250;"
		// gives [100, 250] and an empty cell gives an empty array rather than a parse error.
		string[] parts = data[raceId]["timepoint_distance"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	public static float[] GetTimepointTime(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		// DailyQuestRaceInfo reads this alongside GetTimepointDistance. The two lists are separate
		// columns, and nothing here checks that they have the same length.
		string[] parts = data[raceId]["timepoint_time"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		float[] values = new float[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			values[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return values;
	}

	public static int GetX1(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["x1"]);
	}

	public static int GetY(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["y"]);
	}

	public static int GetX2(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["x2"]);
	}

	public static int GetX3(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[raceId]["x3"]);
	}

	public static float GetZ1(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return float.Parse(data[raceId]["z1"], CultureInfo.InvariantCulture);
	}

	public static float GetZ2(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return float.Parse(data[raceId]["z2"], CultureInfo.InvariantCulture);
	}

	public static float GetZ3(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return float.Parse(data[raceId]["z3"], CultureInfo.InvariantCulture);
	}

	public static float GetZMax(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		return float.Parse(data[raceId]["z_max"], CultureInfo.InvariantCulture);
	}

	public static int[] GetCarSpawnModif(int raceId)
	{
		if (!Init)
		{
			Initialize();
		}
		string[] parts = data[raceId]["car_spawn_modif"].Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++)
		{
			// Same list format as the timepoint columns, but each item is parsed as an int with
			// the current culture.
			values[i] = int.Parse(parts[i]);
		}
		return values;
	}
}
