/*
 * Lazily loads the "starterGift" TSV table once and reads gift values from it. Row 1 holds the
 * video-ad offer and row 0 holds the plain offer.
 */
using System;
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;

public class StarterGiftData
{
	static bool initialized = false;
	static TSVData data;

	public static void Initialize()
	{
		if (!initialized)
		{
			data = TSVManager.Instance.LoadTSV("starterGift");
			initialized = true;
		}
	}

	/// <summary>
	/// Each getter loads the table on first use, so no separate Initialize call is required. A cell
	/// that is not an integer makes Int32.Parse throw.
	/// </summary>
	public static int GetSoftStart(bool videoAd)
	{
		if (!initialized)
		{
			Initialize();
		}
		return Int32.Parse(data[videoAd ? 1 : 0]["soft_start"]);
	}

	public static int GetHardStart(bool videoAd)
	{
		if (!initialized)
		{
			Initialize();
		}
		return Int32.Parse(data[videoAd ? 1 : 0]["hard_start"]);
	}

	public static int GetCarId(bool videoAd)
	{
		if (!initialized)
		{
			Initialize();
		}
		return Int32.Parse(data[videoAd ? 1 : 0]["car_id"]);
	}
}
