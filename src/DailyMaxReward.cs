/*
 * Holds one row of the streak-reward table. It decides which kind of reward to show, turning a
 * bike the player already owns into a soft-and-hard payout.
 */
using UnityEngine;


[System.Serializable]
public class DailyMaxReward {

	public int id;
	public int soft;
	public int hard;
	public int bikeId;
	
	public DailyMaxReward(int i)
	{
		id = i;
		bikeId = DailyMaxRewardData.GetCarId(i);
		// A positive bike id switches to the bike-specific amounts, which act as the fallback when
		// the bike is already owned.
		if (bikeId > 0)
		{
			soft = DailyMaxRewardData.GetSoftAmountBike(i);
			hard = DailyMaxRewardData.GetHardAmountBike(i);
		}
		else
		{
			soft = DailyMaxRewardData.GetMaxSoftReward(i);
			hard = DailyMaxRewardData.GetMaxHardReward(i);
		}

	}

	public DailyMaxRewardEnum GetDailyMaxRewardEnum(){

		if (bikeId > 0)
		{
			// With no car info loaded, this reports soft-and-hard instead of the bike.
			if (CarsData.carsInfo != null && !CarsData.carsInfo[bikeId].available)
			{
				return DailyMaxRewardEnum.Bike;
			}
			return DailyMaxRewardEnum.SoftAndHard;
		}

		if (soft > 0)
		{
			return DailyMaxRewardEnum.Soft;
		}

		if (hard > 0)
		{
			return DailyMaxRewardEnum.Hard;
		}

		//for error!
		return DailyMaxRewardEnum.Soft ;
	}
}
