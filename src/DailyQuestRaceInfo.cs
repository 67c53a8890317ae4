/// <summary>
/// Holds one daily quest race's settings as plain fields, all filled by the constructor from
/// DailyQuestRaceData for the given raceId. Each getter call parses its cell again, so building an
/// instance does one lookup per column, and a malformed cell makes the constructor throw.
/// DailyQuestsManager and DailyQuestSummaryController read it through
/// DailyQuestMissionInfo.dailyQuestRaceInfo.
/// </summary>
public class DailyQuestRaceInfo
{
	public int raceId;

	/// <summary>
	/// The constructor overwrites this initializer and those on the fields below, and it is the
	/// only constructor, so these values never survive construction.
	/// </summary>
	public float stageAdditionalTime = 10f;

	public bool videoContinueCondition = true;

	public int premiumContinuationCost = 1;

	public int overtake;

	public int oneWheel;

	public int wrongWay;

	public int idAi;

	public int x1 = 800;

	public int y = 100;

	public int x2 = 600;

	public int x3 = 600;

	public float z1 = 0.16f;

	public float z2 = 0.19f;

	public float z3 = 0.18f;

	public float zMax = 1.5f;

	public bool twoWay;

	public int stageMapId;

	public int weatherId;

	public int timeOfDayId;

	public int finishDistance;

	public float stageStartingTime;

	public int[] carSpawnModif;

	public float[] timeGatesDistances;

	public float[] timeGateBonuses;

	public DailyQuestRaceInfo(int _raceId)
	{
		raceId = _raceId;
		overtake = DailyQuestRaceData.GetOvertakeMission(raceId);
		oneWheel = DailyQuestRaceData.GetOneWheelMission(raceId);
		wrongWay = DailyQuestRaceData.GetWrongWayMission(raceId);
		idAi = DailyQuestRaceData.GetIdAi(raceId);
		// Flags come from integer columns: only the value 1 gives true, so 0, 2 or any other
		// number gives false.
		twoWay = DailyQuestRaceData.GetStageMode(raceId) == 1;
		stageMapId = DailyQuestRaceData.GetStageMapId(raceId);
		weatherId = DailyQuestRaceData.GetWeatherStage(raceId);
		timeOfDayId = DailyQuestRaceData.GetTimeOfDay(raceId);
		finishDistance = DailyQuestRaceData.GetFinishDistance(raceId);
		stageStartingTime = DailyQuestRaceData.GetStageStartingTime(raceId);
		// The int column is widened to float here.
		stageAdditionalTime = DailyQuestRaceData.GetStageAdditionalTime(raceId);
		videoContinueCondition = DailyQuestRaceData.GetVideoContinueCondition(raceId) == 1;
		premiumContinuationCost = DailyQuestRaceData.GetPremiumContinuationCost(raceId);
		timeGatesDistances = DailyQuestRaceData.GetTimepointDistance(raceId);
		timeGateBonuses = DailyQuestRaceData.GetTimepointTime(raceId);
		x1 = DailyQuestRaceData.GetX1(raceId);
		y = DailyQuestRaceData.GetY(raceId);
		x2 = DailyQuestRaceData.GetX2(raceId);
		x3 = DailyQuestRaceData.GetX3(raceId);
		z1 = DailyQuestRaceData.GetZ1(raceId);
		z2 = DailyQuestRaceData.GetZ2(raceId);
		z3 = DailyQuestRaceData.GetZ3(raceId);
		zMax = DailyQuestRaceData.GetZMax(raceId);
		carSpawnModif = DailyQuestRaceData.GetCarSpawnModif(raceId);
	}
}
