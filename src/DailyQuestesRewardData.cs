/*
 * Loads the "dailyQuestsReward" table once, on first use, and returns a reward row's soft and hard
 * amounts as ints; a non-numeric cell throws FormatException.
 */
using MIVEFEN.GoogleDriveAccess;

public class DailyQuestesRewardData
{
	private static bool Init;

	private static TSVData data;

	public static void Initialize()
	{
		if (!Init)
		{
			data = MonoSingleton<TSVManager>.Instance.LoadTSV("dailyQuestsReward");
			Init = true;
		}
	}

	public static int GetSoftReward(int rewardDailyId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[rewardDailyId]["soft_reward"]);
	}

	public static int GetHardReward(int rewardDailyId)
	{
		if (!Init)
		{
			Initialize();
		}
		return int.Parse(data[rewardDailyId]["hard_reward"]);
	}
}
