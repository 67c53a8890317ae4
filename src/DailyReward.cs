/*
 * Holds one day's soft and hard reward amounts, looked up by reward id on construction.
 */
using UnityEngine;

public class DailyReward {
	public int soft;
	public int hard;

	public DailyReward(int dailyRewardId){
		soft = DailyQuestesRewardData.GetSoftReward(dailyRewardId);
		hard = DailyQuestesRewardData.GetHardReward(dailyRewardId);
	}

}
