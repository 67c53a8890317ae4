/*
 * Runs one driving session in a Unity scene. Start spawns the chosen player car and parents it to
 * a start car, and Update then plays a scripted launch. Once the launch reaches full speed,
 * StartGame sets up multiplayer or daily-race progress, the countdown and a traffic-spawn loop
 * that re-invokes itself. Each frame after that, Update sets the traffic limit from the player's
 * speed, adds speed, speeding and wrong-way score, counts down gameTime and reports distance to
 * missions and stages. FinishGame and TimeOut set gameOver and hand over to the interface's
 * summary or revive windows. Other scripts reach it through the static instance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
	/// <summary>
	/// Set in Awake; other components and this class's own methods read shared state through it.
	/// </summary>
	public static GameController instance;
	
	public MissionController missionController;

    public TimeGateController timeGateController;

	//Traffic cars spawning
	[Serializable]
	public class Track
	{
		/// <summary>
		/// When true, spawned traffic on this track is flagged backward and spawn probes are cast
		/// toward -x instead of +x.
		/// </summary>
		public bool backward;
		public Transform leftLine;
		public Transform rightLine;
		
		public float GetLeft ()
		{
			return leftLine.position.z;
		}
		
		public float GetRight ()
		{
			return rightLine.position.z;
		}
		
		/// <summary>
		/// Midpoint in z of the two lines, where traffic is placed; for example lines at z 4 and z
		/// 0 give 2.
		/// </summary>
		public float GetCenter ()
		{
			return (leftLine.position.z + rightLine.position.z) / 2;
		}
	}
	
	public Track[] tracks;
	public int trafficCarLimit;
	
	public static float timeToCar = 3.5f;
	
	public CarCamera carCamera;
	
	public PlayerCarControl playerObj;
	public GameObject[] trafficCars;
	public GameObject policeCar;
	public GameObject startCar;
	public AnimationCurve startCurve;
	
	[NonSerialized]
	public bool changeTrack;
	public bool gameReady = true;
	[NonSerialized]
	public bool gameOver;
	[NonSerialized]
	public bool carResetting;
	[NonSerialized]
    public float gameTime = 90f;
	[NonSerialized]
	public float distanceTravelled;
	[NonSerialized]
	public float prevDistanceTravelled;
	[NonSerialized]
	public float over100TimeCurr;
	[NonSerialized]
	public float over100Time;
	[NonSerialized]
	public float oppositeDirectionTimeCurr;
	[NonSerialized]
	public float oppositeDirectionTime;
	[NonSerialized]
	public float wrongWayDistance;
	[NonSerialized]
	public float score;
    [NonSerialized]
    public int crashes;
	public bool isPaused =false;
	bool over100;
	bool oppositeDirection;
	bool oppositeDirectionAvailable;
	float oppositeDirectionZ;
	int carCount;
	[NonSerialized]
	public bool starting = true;
	float startPlayerCarPosition;
    /// <summary>
    /// Player x recorded by SetStartPosition; distanceTravelled is measured from it.
    /// </summary>
    public float StartPlayerCarPosition
    {
        get
        {
            return startPlayerCarPosition;
        }
    }

    public bool blockTurning
    {
        set
        {
            _BlockTurning = value;
        }
        get
        {
            return _BlockTurning;
        }
    }

	public bool GameStarted;

	float[] CarsToSpawn;

	/// <summary>
	/// Score tuning defaults; GetValuesFromTSV overwrites them from table data in every mode except
	/// daily_race, which keeps these values.
	/// </summary>
	int SpeedScoreFactor = 30;
	int SpeedScoreDivisor = 100;
	int SpeedScoreExponent = 3;
	int SpeedingDivisor = 10;
	int SpeedingExponent = 2;
	int WrongWayExponent = 2;
	int WrongWayDivisor = 30;

	/// <summary>
	/// Index of the track used by the last spawned car; -1 until the first spawn, so the first
	/// spawn is never excluded by it.
	/// </summary>
	int lastTrackIndex = -1;
    bool _BlockTurning;
    float startVelocity;

    public MeshRenderer SkyRenderer;

    [SerializeField]
    public GameObject TimeGate;
    public Queue<GameObject> timeGatesPool = new Queue<GameObject>();
    public Queue<GameObject> timeGatesPoolInUse = new Queue<GameObject>();
    /// <summary>
    /// True while time is left, so a stage counts as won only if the countdown had not run out.
    /// </summary>
    public bool StageWon { get { return gameTime > 0f; } }
    public DailyQuestMissionInfo dailyQuestMissionInfo;

    float startTime;
    public float raceTime;

	void OnDestroy()
	{
		if(SoundManager.instance != null)
		{
			SoundManager.instance.StopGamePlayMusic();
		}
	}

    /// <summary>
    /// Setting the static instance here, before any Start runs, lets other scripts' Start methods
    /// use GameController.instance.
    /// </summary>
    void Awake()
    {
        Global.noAds = true;
        instance = this;
    }

    /// <summary>
    /// Moves the accumulated distance into prevDistanceTravelled and rebases on the current x, so
    /// later distance is added on top instead of being lost. Update calls it before StartGame.
    /// </summary>
    public void SetStartPosition()
    {
        prevDistanceTravelled = distanceTravelled;
        startPlayerCarPosition = playerObj.transform.position.x;
    }

	/// <summary>
	/// Called once the launch ends, either from Update or after the tutorial.
	/// </summary>
	public void StartGame()
	{
        AdManager.Instance.gameCounter++;

        Multiplayer.tutorialOn = false;
        // A story race against a ready online opponent gets a progress line, but only if one has
        // not already been spawned.
        if (Global.isStoryMode && KIllSwitch.multiplayerAvailable() && Multiplayer.Instance != null && Multiplayer.online != null && Global.playModeType != Global.PlayModeType.daily_race
            && Multiplayer.online.isMultiplayerReady() && GameObject.Find("MultiplayerLine(Clone)") == null)
		{
			GameObject newLine = Instantiate (Resources.Load<GameObject> ("MultiplayerLine"));
			newLine.transform.position = playerObj.transform.position;
            // Finish point in meters is the start x plus the stage's finish distance, rounded,
            // then scaled by Global.meter before it is passed as the line's maximum.
            float finishDistance = Mathf.RoundToInt(startPlayerCarPosition + (InGameTSVManager.instance.StageFinishDistance(StageController.s_currentStageID))) * Global.meter;
            StageDistanceMultiplayerLine.Instance.SetMaxDistance(finishDistance);
        }
		else if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race && DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
		{
			GameObject newLine = Instantiate (Resources.Load<GameObject> ("MultiplayerLine"));
			newLine.transform.position = playerObj.transform.position;
            int finishDistance = Mathf.RoundToInt((startPlayerCarPosition + DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.finishDistance) * Global.meter);
            StageDistanceMultiplayerLine.Instance.SetMaxDistance(finishDistance);
        }
        else
        {
            // With no opponent line, any pending search stops and the online reference is cleared,
            // so later multiplayer checks in this method fail.
            Multiplayer.StopSearchPlayer();
			Multiplayer.online = null;
        }

		// Daily races take their countdown, finish distance, time-gate positions and bonuses from
		// the daily quest data, and feed them to the progress display and the time-gate
		// controller.
		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
			{
			instance.gameTime = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.stageStartingTime;

			var finishDistance = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.finishDistance;

			var midPoints = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGatesDistances;

			var timeGateBonuses = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.timeGateBonuses;

			GameInterface.instance.statisticsMultiplayer.local.SetMidPoints(finishDistance, midPoints);
			GameInterface.instance.statisticsMultiplayer.SetMidPoints(finishDistance, midPoints);
			GameInterface.instance.statisticsMultiplayer.local.Show(finishDistance);
            timeGateController.Init(finishDistance, midPoints, timeGateBonuses);
		}


        Multiplayer.pause = false;
        Logger.Instance.StartRace();
        // Any exception thrown while starting the opponent simulation is discarded, so the rest of
        // StartGame still runs.
        try
        {
			if(Global.isStoryMode && Multiplayer.Instance != null && Multiplayer.online != null && StageController.s_DistanceMultiplayerController != null && Multiplayer.online.isMultiplayerReady() && Global.playModeType != Global.PlayModeType.daily_race)
			{
				StageController.s_DistanceMultiplayerController.SimulateRace(Multiplayer.online);
			}
            else if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race && DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.idAi > 0)
            {
                StageController.s_DistanceMultiplayerController.SimulateRace(Multiplayer.online);

                GameInterface.instance.statisticsMultiplayer.ShowMultiplayer();
            }
        }
        catch
        {
        }


        GameInterface.instance.timeText.gameObject.SetActive(Global.isStoryMode || 
		   Global.playModeType == Global.PlayModeType.time_challenge ||
			Global.playModeType == Global.PlayModeType.daily_race);
		// The GameStarted check keeps the stage's start hook to the first StartGame call.
		if (Global.isStoryMode && !instance.GameStarted)
		{
			StageController.Current.OnStartGame();
		}

        // Starts the traffic loop; GenerateTrafficCars re-invokes itself from then on.
        GenerateTrafficCars();
		
		GameStarted = true;

		gameReady = true;
		
		CurveWorldManager.Instance.StartCurving();

		SoundManager.instance.PlayHornSound();
	}

    /// <summary>
    /// Order matters here: LoadCarIndex replaces playerObj with a newly spawned car and may set
    /// dailyQuestMissionInfo, and only after that does the camera target the player and the two-way
    /// daily check read that info.
    /// </summary>
    void Start()
    {
        Global.SetLastActivity();
        SoundManager.instance.PlayGamePlayMusic();
        EngineSoundController.instance.SetVolume(PlayerPrefs.GetFloat("soundValue", 0.5f));
        LoadCarIndex();
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
			missionController.Init(DailyQuestsManager.GetMissionBases());
        }

        if (carCamera == null)
        {
            carCamera = Camera.main.GetComponent<CarCamera>();
        }
        // The player starts at x 10. The start car sits 1.1 units ahead in x, and the player is
        // parented to it at local z -1.1 with its own movement off, so the launch in Update drives
        // both together.
        playerObj.transform.position = new Vector3(10f, 0f, 0f);
        carCamera.targetTrans = playerObj.transform;
        carCamera.SetStartValues();
        // Two-line and free modes make the first two tracks run backward, which turns on wrong-way
        // scoring.
        if (Global.playModeType == Global.PlayModeType.two_line || Global.playModeType == Global.PlayModeType.free_mode)
        {
            tracks[0].backward = true;
            tracks[1].backward = true;
            oppositeDirectionAvailable = true;
        }

		if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race && dailyQuestMissionInfo.dailyQuestRaceInfo.twoWay)
		{
			tracks[0].backward = true;
			tracks[1].backward = true;
			oppositeDirectionAvailable = true;
		}

        startCar.transform.position = new Vector3(playerObj.transform.position.x + 1.1f, playerObj.transform.position.y, playerObj.transform.position.z);
        playerObj.transform.SetParent(startCar.transform);

        carCamera.StartCamera();
        playerObj.transform.localPosition = new Vector3(0f, 0f, -1.1f);
        playerObj.isMoving = false;
        SoundManager.instance.PlayWheelSpinSound();
        GetValuesFromTSV();
    }

    /// <summary>
    /// Builds the player's gear and brake settings from CarsData entries, with the values
    /// overridden by table data for this car. Each gear's min and max velocity is scaled by the
    /// car's speed modifier for its saved speed upgrade level.
    /// </summary>
    void LoadPlayerObjStats(int carIndex)
    {
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);
        // The gear count comes from the table, not from CarsData, so CarsData must hold at least
        // that many gears for this car.
        playerObj.gears = new PlayerCarControl.Gear[InGameTSVManager.instance.GetGearsCount(carIndex)];
        for (int gearNum = 0; gearNum < playerObj.gears.Length; gearNum++)
        {
            playerObj.gears[gearNum] = CarsData.instance.cars[carIndex].gears[gearNum].Duplicate();
        }
        playerObj.brakeController = CarsData.instance.cars[carIndex].brakeController.Duplicate();
        playerObj.brakeController.minVel = InGameTSVManager.instance.GetBrakeVelocityMin(carIndex);
        playerObj.brakeController.maxVel = InGameTSVManager.instance.GetBrakeVelocityMax(carIndex);
        playerObj.brakeController.timeToMax = InGameTSVManager.instance.GetBrakeTime(carIndex);

        for (int gearNum = 0; gearNum < playerObj.gears.Length; gearNum++)
        {
            playerObj.gears[gearNum].timeToMax = InGameTSVManager.instance.GetTimeToMax(carIndex, gearNum);
            playerObj.gears[gearNum].minVel = InGameTSVManager.instance.GetVelocityMin(carIndex, gearNum) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
            playerObj.gears[gearNum].maxVel = InGameTSVManager.instance.GetVelocityMax(carIndex, gearNum) * InGameTSVManager.instance.GetCarSpeedMod(carIndex, carInfo.speed);
        }
        // Only the top gear gets a maxRPM that rises with the car index; for example car index 4
        // gives 3000 + 400 = 3400.
        playerObj.gears[playerObj.gears.Length - 1].maxRPM = 3000 + carIndex * 100;
        playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID, playerObj.steerUpgrade);
		playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed (carIndex);
        playerObj.rotTimeLR = CarsData.instance.cars[carIndex].rotTimeLR;
        playerObj.rotTimeF = CarsData.instance.cars[carIndex].rotTimeF;
        playerObj.rotTimeB = CarsData.instance.cars[carIndex].rotTimeB;

        playerObj.maxRotLR = CarsData.instance.cars[carIndex].maxRotLR;
        playerObj.maxCarRot = CarsData.instance.cars[carIndex].maxCarRot;
        playerObj.maxRotFB = CarsData.instance.cars[carIndex].maxRotFB;
    }

    /// <summary>
    /// The saved color index picks both the paint color and the specular color from the same slot
    /// of this car's arrays.
    /// </summary>
    void LoadPlayerObjColorAndDecal(int carIndex)
    {
        CarInfo carInfo = CarInfo.Load(CarsData.instance.cars[carIndex]);
        foreach (Renderer ren in playerObj.bodyRenderers)
        {
            ren.material.SetColor("_Color", CarsData.instance.cars[carIndex].paintColors[carInfo.color]);
            ren.material.SetColor("_SpecColor", CarsData.instance.cars[carIndex].specularColors[carInfo.color]);
        }
        playerObj.ChangeDecal(carInfo.decal, carInfo.decalColor);

    }

    /// <summary>
    /// Keeps the x extent from the collider's current bounds and replaces y and z with the table's
    /// width and height for this car.
    /// </summary>
    void LoadPlayerObjColliderSize(int carIndex)
    {
        Vector3 bikeSize = playerObj.carCollider.bounds.size;
        bikeSize.y = InGameTSVManager.instance.ColliderWidth(carIndex);
        bikeSize.z = InGameTSVManager.instance.ColliderHeight(carIndex);
        ((BoxCollider)playerObj.carCollider).size = bikeSize;
    }

    /// <summary>
    /// Loads the prefab from Resources under "Player/" plus the car name in normal modes. In
    /// daily_race mode it uses the daily quest's car id when dailyUpdate is on, and "Police"
    /// otherwise.
    /// </summary>
    void LoadPlayerBike(int carIndex)
    {
        string assetString = "Player/";
        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            assetString += CarsData.instance.cars[carIndex].name;
        }
        else if (KIllSwitch.dailyUpdate)
        {
            dailyQuestMissionInfo = DailyQuestsManager.GetDailyQuestMissionInfo();
            assetString += dailyQuestMissionInfo.carId;
        }
        else
        {
            assetString += "Police";
        }
        GameObject playerBikeGO = Instantiate(Resources.Load<GameObject>(assetString));
        // From here on playerObj refers to the spawned car, not the one set in the scene.
        playerObj = playerBikeGO.GetComponent<PlayerCarControl>();
    }

    /// <summary>
    /// The saved "car" preference (default 0) picks the car. Daily races instead take their stats
    /// from the quest's carIndex or from the last car in CarsData, and skip paint and collider
    /// setup.
    /// </summary>
    void LoadCarIndex()
    {
        int carIndex = PlayerPrefs.GetInt("car", 0);
        LoadPlayerBike(carIndex);
        PlayerCarControl.carID = carIndex;
        if (Global.playModeType != Global.PlayModeType.daily_race)
        {
            LoadPlayerObjColorAndDecal(carIndex);
            LoadPlayerObjStats(carIndex);
            LoadPlayerObjColliderSize(carIndex);
        }
        else if (KIllSwitch.dailyUpdate)
        {
            LoadPlayerObjStats(dailyQuestMissionInfo.carIndex);
        }
        else
        {
            int dailyRaceCarIndex = CarsData.instance.cars.Length - 1;
            LoadPlayerObjStats(dailyRaceCarIndex);
        }
    }

    /// <summary>
    /// Called at the end of Start, after the player car is loaded.
    /// </summary>
    public void GetValuesFromTSV()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
            return;
        SpeedScoreFactor = InGameTSVManager.instance.SpeedScoreFactor;
        SpeedScoreDivisor = InGameTSVManager.instance.SpeedScoreDivisor;
        SpeedScoreExponent = InGameTSVManager.instance.SpeedScoreExponent;
        SpeedingDivisor = InGameTSVManager.instance.SpeedingDivisor;
        SpeedingExponent = InGameTSVManager.instance.SpeedingExponent;
        WrongWayExponent = InGameTSVManager.instance.WrongWayExponent;
        WrongWayDivisor = InGameTSVManager.instance.WrongWayDivisor;
    }
	 
	public void UpdateTurnSpeed()
	{
		playerObj.turnSpeed = InGameTSVManager.instance.GetTurnSpeed(PlayerCarControl.carID);
	}

	/// <summary>
	/// Counterpart of the carCount increment in GenerateTrafficCars; keeping them balanced is what
	/// lets the trafficCarLimit check work.
	/// </summary>
	public void CarDestroyed()
	{
		carCount --;
	}

	void ResetChangeTrack ()
	{
		changeTrack = true;
	}

	public void AddScore (int points)
	{
		score += points;
	}

	void Update ()
	{	
		// raceTime grows only between the end of the launch and game over; the launch branch below
		// resets it to 0 every frame.
		if (!instance.isPaused && !Multiplayer.pause || Multiplayer.multiplayerAsynchronous)
		{
            if (!starting && !gameOver)
            {
                raceTime += Time.deltaTime;
            }
		}

		if (!gameReady || isPaused)
		{
			return;
		}
		
		// Scripted launch driven by startTime. RPM rises from 1000 to 6000 over the first 0.4 s
		// and falls back over 1.5–2 s; for example at 0.2 s and at 1.75 s it is 3500. Speed is 20
		// times startCurve sampled at startTime/2.
		if (starting)
		{
            raceTime = 0f;
			startTime += Time.deltaTime;
            if (startTime < 0.4f)
            {
                EngineSoundController.instance.SetRPM(1000 + startTime / 0.4f * 5000);
            }
            if (startTime > 1.5f)
            {
                EngineSoundController.instance.SetRPM(6000 - (startTime - 1.5f) / 0.5f * 5000);
            }
            float curveValue = startCurve.Evaluate(startTime / 2);
			startVelocity = curveValue * 20;
			startCar.transform.position = new Vector3(startCar.transform.position.x + Global.GetUnitySpeed(startVelocity) * Time.deltaTime, startCar.transform.position.y, startCar.transform.position.z);
			playerObj.currentSpeed = (int)startVelocity;

            // The launch ends on the first frame the curve reaches 1 (speed 20). Then the player
            // is unparented and set moving, and either the tutorial starts or SetStartPosition and
            // StartGame run.
            if (startVelocity >= 20)
			{
				starting = false;
				playerObj.transform.parent = null;
				playerObj.isMoving = true;
				startCar.SetActive(false);
                
                if (TutorialController.ShowTutorial())
                {
                    GameInterface.instance.tutorialController.gameObject.SetActive(true);
                    GameInterface.instance.tutorialController.StartTutorial();
                }
                else
                {
                    SetStartPosition();

                    StartGame();
                    
                }
			}
			return;
		}
		
		if (!playerObj.isMoving)
		{
			return;
		}


		// Traffic density follows speed in 25-step tiers; for example speed 180 uses table row 1
		// and speed 70 uses row 6. Two-line mode keeps its current limit.
		if (Global.playModeType != Global.PlayModeType.two_line)
		{
			if (playerObj.currentSpeed > 200)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(0);
            }
            else if (playerObj.currentSpeed > 175)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(1);
            }
            else if (playerObj.currentSpeed > 150)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(2);
            }
            else if (playerObj.currentSpeed > 125)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(3);
            }
            else if (playerObj.currentSpeed > 100)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(4);
            }
            else if (playerObj.currentSpeed > 75)
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(5);
            }
            else
            {
                trafficCarLimit = InGameTSVManager.instance.GetCarToSpawnCount(6);
            }
		}
		
		// Above speed 60, score grows each second by (speed /
		// SpeedScoreDivisor)^SpeedScoreExponent × SpeedScoreFactor × a mode modifier. With the
		// default fields, speed 200 gives 2^3 × 30 = 240 times the modifier per second.
		if (playerObj.currentSpeed > 60 && gameReady)
        {
            float scoreToAdd = Mathf.Pow(playerObj.currentSpeed / SpeedScoreDivisor, SpeedScoreExponent) * SpeedScoreFactor * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
            scoreToAdd *= Time.deltaTime;
            score += scoreToAdd;
        }
		
		// The frame that first goes above 100 only sets the flag, and speeding starts counting on
		// the next frame. Dropping to 100 or below resets the current streak.
		if (over100)
		{
			if (!isPaused)
			{
				if (playerObj.currentSpeed > 100 && !isPaused)
                {
                    over100TimeCurr += Time.deltaTime;

                    if (OneWheelDrivingButton.IsOnOneWheel)
                    {
                        OneWheelDrivingButton.s_SpeedingTime += Time.deltaTime;
                    }
					else
					{
						over100Time += Time.deltaTime;
					}

                    // With the default divisor and exponent, speed 120 adds (120/10)^2 = 144 times
                    // the modifier per second.
                    float scoreToAdd = Mathf.Pow(playerObj.currentSpeed / SpeedingDivisor, SpeedingExponent) * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelSpeedingScoreMod : PlayerCarControl.SpeedingScore);
                    scoreToAdd *= Time.deltaTime;
                    score += scoreToAdd;
				}
				else
				{
					over100TimeCurr = 0f;
					over100 = false;
				}
			}
		}
		else if (playerObj.currentSpeed > 100)
		{
			over100 = true;
		}
				
		// Wrong-way streak: it starts once the player's z passes oppositeDirectionZ and continues
		// while speed stays above 60. Each second adds speed^WrongWayExponent / WrongWayDivisor,
		// so speed 120 with the defaults gives 14400/30 = 480 times the modifier.
		if (oppositeDirectionAvailable && !isPaused)
		{
			if (oppositeDirection)
			{
				if (playerObj.transform.position.z > oppositeDirectionZ && playerObj.currentSpeed > 60)
                {
                    oppositeDirectionTimeCurr += Time.deltaTime;

                    if (OneWheelDrivingButton.IsOnOneWheel)
                    {
                        OneWheelDrivingButton.s_WrongWayTime += Time.deltaTime;
                    }
                    else
                    {
                        oppositeDirectionTime += Time.deltaTime;
                        // Distance on the wrong side is speed × time × Global.meter, summed only
                        // while not on one wheel.
                        wrongWayDistance += Time.deltaTime * playerObj.currentSpeed * Global.meter;
                    }

                    float scoreToAdd = Mathf.Pow(playerObj.currentSpeed, WrongWayExponent) / WrongWayDivisor * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelWrongWayScoreMod : PlayerCarControl.WrongWayScore);
                    scoreToAdd *= Time.deltaTime;
                    score += scoreToAdd;
				}
				else
				{
					oppositeDirectionTimeCurr = 0f;
					oppositeDirection = false;
				}
			}
			else
			{
				if (playerObj.transform.position.z > oppositeDirectionZ)
				{
					oppositeDirection = true;
				}
			}
		}

		if (Global.isStoryMode || Global.playModeType == Global.PlayModeType.time_challenge ||
		    Global.playModeType == Global.PlayModeType.daily_race)
		{
			if (!isPaused)
			{
				gameTime -= Time.deltaTime;
				// The !gameOver check makes the timeout fire once. Daily races go to TimeOut,
				// which may offer a continue, and other modes finish at once.
				if (gameTime < 0 && !gameOver)
				{
					if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
                    {
                        TimeOut();
                    }
                    else
                    {
                        FinishGame();
                    }
                }
			}
		}

		if (!gameOver && !instance.gameOver)
		{
			if (gameReady)
			{
				// Distance is the earlier total plus the whole Global.meter units moved in x since
				// the last SetStartPosition. For example, with Global.meter 0.5 and an x gain of
				// 50, 100 is added.
				distanceTravelled = prevDistanceTravelled + Mathf.RoundToInt((playerObj.transform.position.x - startPlayerCarPosition) / Global.meter);


				if (KIllSwitch.dailyUpdate && Global.playModeType == Global.PlayModeType.daily_race)
				{
					GameInterface.instance.statisticsMultiplayer.local.SetProgressDistance(distanceTravelled);
                    timeGateController.OnDistanceTravelled(distanceTravelled);
				}

				if (Global.isStoryMode)
				{
					StageController.Current.OnDistanceTravelled(distanceTravelled);
				}

				if (OneWheelDrivingButton.IsOnOneWheel)
				{
					missionController.OnDistanceTravelled_ONE_WHEEL();
				}

				missionController.OnDistanceTravelled_WRONG_WAY();
            }
		}
		else
		{
			// After game over in modes other than time_challenge and daily_race, broken glass
			// shows if time remains or reviving is not allowed, and the blend overlay shows
			// otherwise.
			if (Global.playModeType != Global.PlayModeType.time_challenge &&
			    Global.playModeType != Global.PlayModeType.daily_race)
			{
				if (instance.gameTime > 0 || !ReviveWindow.CanRevive)
				{
					GameInterface.instance.brokenGlass.SetActive(true);
				}
				else
				{
					GameInterface.instance.blend.SetActive(true);
				}
			}
		}
	}
    public void FinishGame()
    {
        // Setting gameOver first stops the distance updates and the timeout check in Update.
        gameOver = true;

        EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();

        instance.carCamera.speed = playerObj.currentSpeed;

		if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
		{
            (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
            DailyRaceStats stats = new DailyRaceStats();
			stats.nearHits = playerObj.overTaked;
			stats.oneWheelDriving = OneWheelDrivingButton.s_DistanceTravelled;

			stats.wrongWay = (int)wrongWayDistance;
			stats.overallDistance = (int)distanceTravelled;
			// The second argument is true when the player stopped short of the time gates' finish
			// distance.
			GameInterface.instance.dailyQuestSummaryController.Show(stats, distanceTravelled < timeGateController._FinishDistance);
			GameInterface.instance.DisableInterface();
		}
		else
		{
			GameInterface.instance.Invoke("OpenReviveWindow", 0);
        }

        (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
    }

	/// <summary>
	/// Daily-race timeout. It ends the race through FinishGame when no extra time is configured,
	/// when neither a video nor a paid continue is offered, or when ReviveWindow does not allow a
	/// revive. Otherwise it shows the revive window with the cost, video option and extra time.
	/// </summary>
	public void TimeOut()
	{
		gameOver = true;

		EngineSoundController.instance.StopEngine();
        SoundManager.instance.StopHornSound();

        instance.carCamera.speed = playerObj.currentSpeed;
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            int cost = dailyQuestMissionInfo.dailyQuestRaceInfo.premiumContinuationCost;
            bool video = dailyQuestMissionInfo.dailyQuestRaceInfo.videoContinueCondition;
            float time = dailyQuestMissionInfo.dailyQuestRaceInfo.stageAdditionalTime;
            if ((time == 0) || ((!video && cost == 0) || !ReviveWindow.CanRevive) )
            {
                FinishGame();
                return;
            }
            GameInterface.instance.reviveWindow.Show(cost, video, time);
            GameInterface.instance.blend.SetActive(true);
        }
    }

    /// <summary>
    /// Scheduling the next call first keeps the loop going even when this call spawns nothing. The
    /// delay is the difficulty at the current distance times the spawn period for the current
    /// speed.
    /// </summary>
    void GenerateTrafficCars ()
    {
        Invoke("GenerateTrafficCars", InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * InGameTSVManager.instance.GetSpawnPeriod((int)playerObj.currentSpeed));
        if (carCount >= trafficCarLimit || playerObj.currentSpeed < InGameTSVManager.instance.PlayerSpeedSpawn)
        {
            return;
        }
        int playerTrack = GetPlayerTrack();
        int trackToSpawn;
        // If the player has moved to another track since the last spawn, there is an even chance
        // the car goes straight into the player's track. Otherwise the choice is a random track
        // other than both the player's track and the last one.
        if (playerTrack != lastTrackIndex)
        {
            if (playerTrack != -1 && Random.Range(0, 100) < 50)
            {
                trackToSpawn = playerTrack;
            }
            else
            {
                trackToSpawn = Random.Range(0, tracks.Length);
                while (trackToSpawn == playerTrack || trackToSpawn == lastTrackIndex)
                {
                    trackToSpawn = Random.Range(0, tracks.Length);
                }
            }
        }
        else
        {
            // If the player is still on the last spawn track, any other track is chosen.
            trackToSpawn = Random.Range(0, tracks.Length);
            while (trackToSpawn == lastTrackIndex)
            {
                trackToSpawn = Random.Range(0, tracks.Length);
            }
        }
        float chanceValue = Random.Range(0, InGameTSVManager.instance.SpawnListTotalChance);
        int carIDToSpawn = InGameTSVManager.instance.GetCarIDToSpawn(chanceValue);
        // Spawn distance ahead is speed × difficulty × the car type's modifier, at least 150. For
        // example speed 100 with both factors at 1 gives 100, which is raised to 150.
        float spawnDistance = playerObj.currentSpeed * InGameTSVManager.instance.GetDifficulty(Mathf.RoundToInt(distanceTravelled)) * InGameTSVManager.instance.GetSpawnDistanceMod(carIDToSpawn, (int)playerObj.currentSpeed);
        spawnDistance = Mathf.Max(150, spawnDistance);
        // Starting from the chosen track and wrapping round, each track is probed at its left
        // line, center and right line. The probes are rays 26.6 units long in the traffic's
        // direction against the player's layer, and the car spawns on the first track where all
        // three are clear.
        for (int curTrack = 0; curTrack < tracks.Length; curTrack++)
        {
			
            int tryTrack = (trackToSpawn + curTrack) % tracks.Length;
            Vector3 checkPos = new Vector3(playerObj.transform.position.x + Global.meter * spawnDistance, 1f, tracks[tryTrack].GetLeft());
            Ray ray = new Ray(checkPos, (!tracks[tryTrack].backward ? Vector3.right : Vector3.left));
            RaycastHit hit;
            if (!Physics.Raycast(ray, out hit, 26.6f, (1 << playerObj.gameObject.layer)))
            {
                checkPos = new Vector3(playerObj.transform.position.x + Global.meter * spawnDistance, 1f, tracks[tryTrack].GetCenter());
                ray = new Ray(checkPos, (!tracks[tryTrack].backward ? Vector3.right : Vector3.left));
                if (!Physics.Raycast(ray, out hit, 26.6f, (1 << playerObj.gameObject.layer)))
                {
                    checkPos = new Vector3(playerObj.transform.position.x + Global.meter * spawnDistance, 1f, tracks[tryTrack].GetRight());
                    ray = new Ray(checkPos, (!tracks[tryTrack].backward ? Vector3.right : Vector3.left));
                    if (!Physics.Raycast(ray, out hit, 26.6f, (1 << playerObj.gameObject.layer)))
                    {
                        GameObject trafficCarGO = Instantiate(trafficCars[carIDToSpawn]);
                        if (tracks[tryTrack].backward)
                        {
                            trafficCarGO.GetComponent<TrafficCar>().backward = true;
                        }
                        if (Global.sceneType == Global.SceneType.night_city)
                        {
                            trafficCarGO.GetComponent<TrafficCar>().SetNightReflect();
                        }
                        // The car keeps its prefab height, is centered on the track and placed
                        // spawnDistance meters ahead of the player.
                        trafficCarGO.transform.position = new Vector3(playerObj.transform.position.x + Global.meter * spawnDistance, trafficCarGO.transform.position.y, tracks[tryTrack].GetCenter());
                        lastTrackIndex = tryTrack;
                        trafficCarGO.GetComponent<TrafficCar>().trackIndex = tryTrack;
                        carCount++;
                        break;
                    }
                }
            }
        }
	}

	/// <summary>
	/// A track contains the player when z lies between its right line (lower z) and its left line
	/// (higher z), inclusive. The first match wins, and -1 means the player is between or outside
	/// all tracks.
	/// </summary>
	int GetPlayerTrack ()
	{
		for (int i = 0; i < tracks.Length; i ++)
		{
			if (playerObj.transform.position.z <= tracks[i].GetLeft())
			{
				if (playerObj.transform.position.z >= tracks[i].GetRight())
				{
					return i;
				}
			}
		}
		return -1;
	}

	public void OnOverTake ()
	{
		missionController.OnOverTake();
	}

	/// <summary>
	/// Ends the run as a win. In daily races it fills each required goal with its target value and
	/// sets the distance to the finish, and in other modes it leaves 10 seconds so StageWon holds.
	/// </summary>
	void ForceWin ()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0)
			{
				GameInterface.instance.statisticsMultiplayer.percentage = 0;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
			{
				OneWheelDrivingButton.s_DistanceTravelled = dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
			{
				playerObj.overTaked = dailyQuestMissionInfo.dailyQuestRaceInfo.overtake;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
			{
				wrongWayDistance = dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay;
			}
			distanceTravelled = timeGateController._FinishDistance;
		}
		else
		{
			instance.gameTime = 10;
		}
		FinishGame();
	}

	/// <summary>
	/// Ends the run as a loss. In daily races it zeroes each required goal, and in other modes it
	/// sets the countdown to 0 so StageWon is false.
	/// </summary>
	void ForceLose ()
	{
		if (Global.playModeType == Global.PlayModeType.daily_race)
		{
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.idAi > 0)
			{
				GameInterface.instance.statisticsMultiplayer.percentage = 1;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.oneWheel > 0)
			{
				OneWheelDrivingButton.s_DistanceTravelled = 0;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.overtake > 0)
			{
				playerObj.overTaked = 0;
			}
			if (dailyQuestMissionInfo.dailyQuestRaceInfo.wrongWay > 0)
			{
				wrongWayDistance = 0;
			}
		}
		else
		{
			instance.gameTime = 0;
		}
		FinishGame();
	}
	
	public class SpawiningCar
	{
		public int spawnModNum;
		public float spawnChanceMod;
	}
}
