/// <summary>
/// What the daily max reward gives; saved as an int in PlayerPrefs ("DailyMaxReward" + id).
/// </summary>
public enum DailyMaxRewardEnum
{
    Soft,
    Hard,
    SoftAndHard,
    Bike
}
