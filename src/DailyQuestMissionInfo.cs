/*
 * Describes one daily-quest mission: the car, the race, and the reward. The first constructor
 * picks a random car and race from the lists for a daily id. It swaps an AI race for an offline
 * one when multiplayer is off or there is no connection, then selects the reward by today's win
 * count. The second constructor builds only the race and car for a given pair.
 */
using UnityEngine;
using MIVEFEN.GoogleDriveAccess;
using System.Collections.Generic;


public class DailyQuestMissionInfo {
	
	
	public int dailyId;
	public int dayInRow;

	public string carId;
	public int carIndex;

	public int raceId;
	public DailyQuestRaceInfo dailyQuestRaceInfo;

	public DailyReward dailyReward;

	public DailyQuestMissionInfo(int _dailyId)
	{
		dailyId = _dailyId;

		string[] availableCars = DailyQuestsData.GetCarId(dailyId);

		// `Random.Range` with integers excludes the upper bound, so any list element can be
		// chosen.
		carId = availableCars[Random.Range(0,availableCars.Length)];

		carIndex = GetCarIndex (carId);

		int[] availableRaces = DailyQuestsData.GetRaceId(dailyId);

		raceId = availableRaces[Random.Range(0,availableRaces.Length)];

		dailyQuestRaceInfo = new DailyQuestRaceInfo(raceId);

		if (!KIllSwitch.multiplayer || !Connectivity.IsInternetConnected())
		{
			if (dailyQuestRaceInfo.idAi > 0)
			{
				dailyQuestRaceInfo = null;

				// There is no break, so the last AI-free race in the list wins; if none exists,
				// race 0 is used.
				for (int i = 0; i < availableRaces.Length; i++){
					if (new DailyQuestRaceInfo(availableRaces[i]).idAi == 0){
						dailyQuestRaceInfo = new DailyQuestRaceInfo(availableRaces[i]);
					}
				}

				if (dailyQuestRaceInfo == null){
					dailyQuestRaceInfo = new DailyQuestRaceInfo(0);
				}
			}
		}

		// The reward list is indexed by today's win count, so the second win reads element 1.
		dailyReward = new DailyReward(DailyQuestsData.GetRewardDailyId(dailyId)[DailyQuestsManager.GetDailyRacersWinInDay()]);
	}
	/// <summary>
	/// `dailyId` and `dailyReward` are left unset here.
	/// </summary>
	public DailyQuestMissionInfo(int _raceId, string _carId)
	{
		carId = _carId;
		carIndex = GetCarIndex (carId);
		
		raceId = _raceId;
		dailyQuestRaceInfo = new DailyQuestRaceInfo(raceId);
	}

	int GetCarIndex (string carId)
	{
		
		switch (carId) {
		case "Car1":
			return 0;
		case "Car2":
			return 1;
		case "Car3":
			return 2;
		case "Car4":
			return 3;
		case "Car5":
			return 4;
		case "Car6":
			return 5;
		case "Car7":
			return 6;
		case "Car8":
			return 7;
		case "Car9":
			return 8;
		case "Car10":
			return 9;
		case "Car11":
			return 10;
		case "Car12":
			return 11;
		case "Car13":
			return 12;
		case "Car14":
			return 13;
		case "Car15":
			return 14;
		case "Police":
			return 15;
		}

		// Any unknown name maps to 15, the same as "Police".
		return 15;
	}
}
