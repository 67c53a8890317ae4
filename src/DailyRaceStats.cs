/// <summary>
/// Per-race counters that DailyQuestSummaryController.Show compares with the race's requirements.
/// </summary>
public class DailyRaceStats
{
	public int overallDistance;

	public int nearHits;

	public float oneWheelDriving;

	public int wrongWay;
}
