/*
 * Runs the player's car each frame. Steering comes from the gyro or eases back to zero, and the
 * brake and throttle flags are turned into braking or accelerating states. Speed moves along
 * per-gear animation curves with a timed pause at each upshift, and the car is translated forward
 * and turned by turnValue. Alongside movement the code spots close passes of traffic cars for
 * combo scoring and checks the outermost lane lines for barrier crashes. A traffic hit is judged
 * either a soft collision (the car stops, the hit car is removed and RestartCar runs after 3 s) or
 * a crash that costs a life or ends the run. Awake sets the starting speed from gears[0], and
 * Start loads scoring, lives and handling values through GetValuesFromTSV; after a respawn, Blink
 * makes the collider a trigger for about 1.4 s.
 */
using UnityEngine;
using VacuumShaders.CurvedWorld;
using UnityEngine.UI;

public class PlayerCarControl : CarController
{
    private const float speed100kmh = 6.34f;
    private const float maxAcceleration = 0.35f;
    /// <summary>
    /// Dead zone for _AccelerationValue: a magnitude at or below this is sent as 0 to the camera
    /// and the animator, so 0.03 gives 0 while 0.2 passes through.
    /// </summary>
    private const float minAcceleration = 0.05f;

    [SerializeField]
    private WeatherController _weather;

    /// <summary>
    /// Zero-based index into gears; GetCurrentGear reports it plus one.
    /// </summary>
    private int gearIndex;
    /// <summary>
    /// Seconds since braking began, reset by StartBraking and capped at brakeController.timeToMax,
    /// so the brake curve is read from 0 to 1.
    /// </summary>
    private float brakeTime;
    /// <summary>
    /// Countdown of the pause at an upshift; while it is positive, speed is frozen and UpdateRPM
    /// blends between this gear and the next.
    /// </summary>
    private float gearTime;

    /// <summary>
    /// Body-tilt tuning read by RotateCar only when _Animator is null: maxRotFB caps pitch and
    /// maxRotLR caps roll in degrees, and the rotTime values scale how many degrees per second they
    /// change.
    /// </summary>
    public float rotTimeLR = 0.15f;
    public float rotTimeF = 0.25f;
    public float rotTimeB = 0.1f;
    public float maxRotLR = 4f;
    public float maxCarRot = 6f;
    public float maxRotFB = 3f;

    /// <summary>
    /// Passes in the current combo; reset to 0 when the combo timer runs out or speed drops under
    /// 100.
    /// </summary>
    [System.NonSerialized]
    public int overTakedCurrent;
    [System.NonSerialized]
    public int overTaked;
    [System.NonSerialized]
    public bool autoAcceleration = true;
    /// <summary>
    /// Input flags written by other code; Update compares them with braking and accelerating each
    /// frame to start or stop those states.
    /// </summary>
    [System.NonSerialized]
    public bool isThrottleOn;
    [System.NonSerialized]
    public bool isBrakesOn;
    [System.NonSerialized]
    public bool tiltSteering;
    /// <summary>
    /// Used only when tilt steering is off: Update moves turnValue toward 0 at 3 units per second,
    /// then clears this flag.
    /// </summary>
    [System.NonSerialized]
    public bool turnToZero;
    /// <summary>
    /// Set by ShowPoliceSignals; makes Update flash the signal lights and call Horn every moving
    /// frame.
    /// </summary>
    [System.NonSerialized]
    public bool hornLoop;
    [System.NonSerialized]
    public float maxCombo;
    /// <summary>
    /// Highest speed seen, updated only while accelerating.
    /// </summary>
    [System.NonSerialized]
    public float maxSpeedInGame;
    /// <summary>
    /// Cumulative pass counts by speed band; a pass at 210 raises all three, one at 150 only the
    /// 130 counter.
    /// </summary>
    [System.NonSerialized]
    public float overTakedOver130;
    [System.NonSerialized]
    public float overTakedOver170;
    [System.NonSerialized]
    public float overTakedOver205;

    /// <summary>
    /// True while a traffic car alongside is locked as overTakingCar and the player has not yet
    /// cleared its front.
    /// </summary>
    private bool overTaking;
    private TrafficCar overTakingCar;
    /// <summary>
    /// Combo countdown in seconds, set to ComboResetTime after each counted pass.
    /// </summary>
    private float overTakingTime;
    /// <summary>
    /// Largest sideways gap, in multiples of Global.meter, that still counts a car as being passed
    /// closely.
    /// </summary>
    private float overTakingDistance = 1f;

    private GyroControl gyro;

    private float currentRPM = 1000f;
    /// <summary>
    /// Turn dead zone: a smaller |turnValue| is sent to the camera as 0 and leaves the animator's
    /// "Turn" unchanged.
    /// </summary>
    private float _MinTurn = 0.005f;
    private float policeSignalsTime;
    /// <summary>
    /// Raised by CarCollision and BarrierCrash when the player hits something.
    /// </summary>
    public static event System.Action CrashAction;

    private bool accelerating;
    private bool braking;
    private bool sharpTurn;
    /// <summary>
    /// Normalized position from 0 to 1 along the current gear's curve, advanced in GetCurrentSpeed.
    /// </summary>
    private float currentAccelerationTime;

    /// <summary>
    /// Selects this car's values in InGameTSVManager and its decals in CarsData.
    /// </summary>
    public static int carID;

    /// <summary>
    /// Combo scoring defaults, replaced in GetValuesFromTSV except in daily races. A pass scores
    /// Base + ComboStep * (combo - ComboStart); with these defaults a third same-direction pass in
    /// a row gives 150 + 150 * 2 = 450.
    /// </summary>
    private static int NearMissBase = 150;
    private static int NearMissComboStep = 150;
    private static int NearMissComboStart = 1;
    private static int OverTakeBase = 400;
    private static int OverTakeComboStep = 400;
    private static int OverTakeComboStart = 1;
    private static float ComboResetTime  = 5f;
    /// <summary>
    /// Per-car multipliers loaded in GetValuesFromTSV; NearMissScore scales the pass score, and
    /// _RotationMod scales the animator's "Turn" value.
    /// </summary>
    public static float NearMissCash = 1f;
    public static float NearMissScore = 1f;
    public static float WrongWayCash = 1f;
    public static float WrongWayScore = 1f;
    public static float SpeedingCash = 1f;
    public static float SpeedingScore = 1f;
    private static float _RotationMod = 1f;

    public static int Life_amount;
    /// <summary>
    /// Writing through this property refreshes the heart display; writing Life_amount directly does
    /// not.
    /// </summary>
    public static int LifeAmount
    {
        get { return  Life_amount; }
        set
        {
            // Tells the UI whether this write lost a life, so going from 3 to 2 passes true and a
            // reset from 0 to 3 passes false.
            bool decreasing = Life_amount > value;
            Life_amount = value;
            GameInterface.instance.UpdateLifes(decreasing);
        }
    }

    /// <summary>
    /// When assigned, RotateCar drives the animator instead of tilting carBody by hand, and gear
    /// changes fire its "Shift" trigger.
    /// </summary>
    public Animator _Animator;

    /// <summary>
    /// Acceleration feel from -1 to 1: it rises while accelerating, falls while braking and drifts
    /// toward 0 while coasting, at _AccelerationSpeed per second.
    /// </summary>
    private float _AccelerationValue;

    [SerializeField]
    private float _AccelerationSpeed = 1f;

    /// <summary>
    /// Margin inside the outer lane lines at which a barrier crash starts, loaded per scene type.
    /// </summary>
    private static float _CurbSize;
    public static float deadZone = 0.05f;

    public GameObject carBody;
    public GameObject lightsBack;
    public GameObject singalRed;
    public GameObject signalBlue;
    public GameObject explosive;
    /// <summary>
    /// Front light flare created in Start from the "flareNew" resource and shown at night.
    /// </summary>
    private GameObject lightsFront;
    public Renderer glassRenderer;
    public Renderer[] bodyRenderers;
    public Material nightGlassMaterial;

    public Transform cameraHolder;

    private bool mouseToggle;
    private float _LastMousePos;

    /// <summary>
    /// One gear: its curve maps normalized time 0..1 to a fraction of the minVel..maxVel range,
    /// timeToMax is the seconds the curve takes, and minRPM..maxRPM is the engine sound range
    /// across that speed range.
    /// </summary>
    [System.Serializable]
    public class Gear
    {
        public float acceleration;
        public float minVel;
        public float maxVel;
        public float timeToMax;
        public AnimationCurve curve;
        public float minRPM = 1000;
        public float maxRPM = 5000;

        public Gear()
        {

        }

        /// <summary>
        /// Copies the values into a new Gear; AnimationCurve is a reference type, so both gears
        /// share one curve object.
        /// </summary>
        public Gear Duplicate()
        {
            return new Gear()
            {
                acceleration = acceleration,
                minVel = minVel,
                maxVel = maxVel,
                timeToMax = timeToMax,
                curve = curve,
                minRPM = minRPM,
                maxRPM = maxRPM
            };
        }
    }

    /// <summary>
    /// Brake profile: the curve, read at brakeTime / timeToMax, picks a deceleration between minVel
    /// and maxVel in speed units per second.
    /// </summary>
    [System.Serializable]
    public class BreakController
    {
        public float timeToMax;
        public float minVel;
        public float maxVel;
        public AnimationCurve curve;

        public BreakController Duplicate()
        {
            return new BreakController() { minVel = minVel, maxVel = maxVel, timeToMax = timeToMax, curve = curve };
        }
    }

    private enum BarierCollision
    {
        none = 0,
        left = 1,
        right = 2
    }

    /// <summary>
    /// Ordered from low to high speed; Awake takes maxSpeed from the last entry, and MaxRPM reads
    /// gears[gears.Length - 2], so it needs at least two entries.
    /// </summary>
    public Gear[] gears;
    public BreakController brakeController;

    public int speedUpgrade;
    public int steerUpgrade;
    public int brakeUpgrade;

    public int price;

    /// <summary>
    /// Length in seconds of the upshift pause.
    /// </summary>
    public float changeGearTime;
    public string carName;

    /// <summary>
    /// X offset from the player to the traffic car at a soft collision; with removedCar and the
    /// flag below it lets ResetSpeedAndPosAfterCrash hold the player at that distance.
    /// </summary>
    private float dist;
    private bool removingTrafficCarAfterCrash;
    private TrafficCar removedCar;

    void LateUpdate()
    {
    }

    /// <summary>
    /// One-based gear number for display.
    /// </summary>
    public int GetCurrentGear()
    {
        return gearIndex + 1;
    }

	/// <summary>
	/// Casts a 26.6-unit ray from the collider centre along world +x, the direction the car travels
	/// when yawed 90 degrees, against the player's own layer only. A traffic car hit first is asked
	/// to change track.
	/// </summary>
	public void Horn ()
    {
        Vector3 origin = carCollider.bounds.center;
        Ray ray = new Ray(origin, Vector3.right);
        RaycastHit raycastHit;
        if (Physics.Raycast(ray, out raycastHit, 26.6f, 1 << gameObject.layer))
        {
            if (raycastHit.collider.gameObject.GetComponent<TrafficCar>() != null)
            {
                raycastHit.collider.gameObject.GetComponent<TrafficCar>().TryChangeTrack();
            }
        }
	}

    /// <summary>
    /// Unity calls Awake before this, so gears and settings are already in place when the engine
    /// sound starts at 1000 RPM.
    /// </summary>
    void Start()
    {
        EngineSoundController.instance.StartEngine(1000);
        GameObject tempLightsFront = Instantiate(Resources.Load<GameObject>("flareNew"));
        // The prefab's local pose is saved before SetParent and put back after it, so the flare
        // keeps its prefab offsets relative to carBody.
        Vector3 lightsFrontPos = tempLightsFront.transform.localPosition;
        Quaternion lightsFrontRot = tempLightsFront.transform.localRotation;
        tempLightsFront.transform.SetParent(carBody.transform);
        tempLightsFront.GetComponent<XPosChanger>().xTarget = carCollider.transform.parent;
        tempLightsFront.transform.localPosition = lightsFrontPos;
        tempLightsFront.transform.localRotation = lightsFrontRot;
        lightsFront = tempLightsFront;
        lightsFront.SetActive(false);
        // Front lights turn on for the night city scene or when WeatherController.TimeOfDay()
        // returns 2; Blink uses the same test after a respawn.
        if (Global.sceneType == Global.SceneType.night_city || WeatherController.TimeOfDay() == 2)
        {
            lightsFront.SetActive(true);
        }
        _LastMousePos = Input.mousePosition.x;
        GetValuesFromTSV();
    }

    /// <summary>
    /// Static so it can reload values without a car instance. In daily races it only stores the
    /// stage's cash per pass in Global.dailyReward and returns, so the scoring values and
    /// multipliers keep what they held before.
    /// </summary>
    public static void GetValuesFromTSV()
    {
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            Global.dailyReward = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID);
            return;
        }
        NearMissBase = InGameTSVManager.instance.NearMissBase;
        NearMissComboStep = InGameTSVManager.instance.NearMissComboStep;
        NearMissComboStart = InGameTSVManager.instance.NearMissComboStart;
        OverTakeBase = InGameTSVManager.instance.OverTakeBase;
        OverTakeComboStep = InGameTSVManager.instance.OverTakeComboStep;
        OverTakeComboStart = InGameTSVManager.instance.OverTakeComboStart;
        ComboResetTime = InGameTSVManager.instance.ComboResetTime;
        // Lives and the heart display apply only to free_mode and two_line outside story mode;
        // other modes hide the hearts.
        if (!Global.isStoryMode && (Global.playModeType == Global.PlayModeType.free_mode || Global.playModeType == Global.PlayModeType.two_line))
        {
            // Goes through the setter, so the heart UI updates at once.
            LifeAmount = GarageController.CurrentCarInfo.totalLives;
            GameInterface.instance.heartBits.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            GameInterface.instance.heartBits.transform.parent.gameObject.SetActive(false);
        }
        NearMissCash = InGameTSVManager.instance.GetCarNearMissCash(carID);
        NearMissScore = GarageController.CurrentCarInfo.nearMissBonus;
        WrongWayCash = InGameTSVManager.instance.GetCarWrongWayCash(carID);
        WrongWayScore = GarageController.CurrentCarInfo.wrongWayBonus;
        SpeedingCash = InGameTSVManager.instance.GetCarSpeedingCash(carID);
        SpeedingScore = GarageController.CurrentCarInfo.speedingBonus;
        _RotationMod = InGameTSVManager.instance.RotationMod(carID);
        _CurbSize = InGameTSVManager.instance.Curb((int)Global.sceneType);
    }

    /// <summary>
    /// Resumes the gear's curve at the point matching the current speed, so after braking or
    /// coasting speed continues from where it is instead of jumping to the gear's minVel.
    /// </summary>
    private void StartAcceleration()
    {
        accelerating = true;
        currentAccelerationTime = GetAccelerationTimeForSpeed();
    }

    /// <summary>
    /// Searches from the current gear downward and takes the first, highest, gear whose range holds
    /// currentSpeed; if none matches, the gear is unchanged.
    /// </summary>
    private void UpdateGear()
    {
        for(int i = gearIndex; i >= 0; i--)
        {
            if(currentSpeed >= gears[i].minVel && currentSpeed <= gears[i].maxVel)
            {
                GearIndex = i;
                currentAccelerationTime = GetAccelerationTimeForSpeed();
                break;
            }
        }
    }

    /// <summary>
    /// Normal driving maps speed linearly into the gear's RPM range: with minVel 0, maxVel 100 and
    /// RPM 1000..5000, speed 50 gives ratio 0.5 and 3000 RPM. The ratio is capped at 1 but not
    /// floored at 0.
    /// </summary>
    private void UpdateRPM()
    {
        if (gearTime <= 0f)
        {
            float ratio = ((currentSpeed - gears[gearIndex].minVel) / (gears[gearIndex].maxVel - gears[gearIndex].minVel));
            if (ratio > 1f) ratio = 1f;
            currentRPM = (gears[gearIndex].maxRPM - gears[gearIndex].minRPM) * ratio + gears[gearIndex].minRPM;
            EngineSoundController.instance.SetRPM(currentRPM);
        }
        else
        {
            // During a shift the RPM falls from this gear's maxRPM (gearTime = changeGearTime) to
            // the next gear's minRPM as gearTime nears 0. gearTime is only set below the top gear,
            // so gearIndex + 1 is in range.
            currentRPM = gears[gearIndex + 1].minRPM + (gears[gearIndex].maxRPM - gears[gearIndex + 1].minRPM) * (gearTime / changeGearTime);
            EngineSoundController.instance.SetRPM(currentRPM);
        }
    }

    private void StopAcceleration()
    {
        accelerating = false;
    }

    /// <summary>
    /// Resetting brakeTime restarts the brake curve from its start on each press.
    /// </summary>
    private void StartBraking()
    {
        braking = true;
        brakeTime = 0;
        lightsBack.SetActive(true);
        SoundManager.instance.PlayBrakeSound();
    }

    /// <summary>
    /// Picks a gear that fits the lowered speed and recomputes the curve position before
    /// acceleration can restart.
    /// </summary>
    private void StopBraking()
    {
        UpdateGear();
        braking = false;
        lightsBack.SetActive(false);
    }

    /// <summary>
    /// Inverts the gear curve by sampling it in steps of 0.001 and returning the first time whose
    /// speed reaches currentSpeed; on a linear curve over 50..150, speed 100 returns about 0.5. If
    /// no sample reaches it, 0 is returned. One call can take up to about 1000 Evaluate calls.
    /// </summary>
    private float GetAccelerationTimeForSpeed()
    {
        for(float val = 0; val <= 1; val += 0.001f)
        {
            if(gears[gearIndex].curve.Evaluate(val)  * ( gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel >= currentSpeed)
            {
                return val;
            }
        }
        return 0;
    }

    /// <summary>
    /// Returns the next speed for one of three states and does not change currentSpeed itself.
    /// </summary>
    private float GetCurrentSpeed()
    {
        if (braking)
        {
            // Deceleration with brakeController minVel 20 and maxVel 80 at curve value 1 is 80
            // units per second, about 1.33 per frame at 60 fps; on one wheel it is scaled by
            // s_BrakeMod.
            float val = brakeController.curve.Evaluate(brakeTime / brakeController.timeToMax) * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_BrakeMod : 1f);
            float velMod = val * (brakeController.maxVel - brakeController.minVel) + brakeController.minVel;
            return currentSpeed - velMod * Time.deltaTime;
        }
        else if (accelerating)
        {
            // Acceleration returns an absolute speed read from the curve, not an increment, so
            // currentAccelerationTime must match the speed when accelerating starts.
            currentAccelerationTime += Time.deltaTime / gears[gearIndex].timeToMax;
            float currentVal = gears[gearIndex].curve.Evaluate(currentAccelerationTime);
            return currentVal * (gears[gearIndex].maxVel - gears[gearIndex].minVel) + gears[gearIndex].minVel;
        }
        else
        {
            // Coasting loses one speed unit per second.
            return currentSpeed - Time.deltaTime;
        }
    }

    /// <summary>
    /// Counts close passes of traffic cars and builds combos. Under speed 100 all passing state is
    /// cleared.
    /// </summary>
    private void CheckCloseOverTake()
    {
        if (currentSpeed < 100)
        {
            overTaking = false;
            overTakingTime = 0f;
            overTakedCurrent = 0;
            return;
        }
        // When the combo timer crosses zero, the combo is compared with maxCombo and cleared.
        if (overTakingTime > 0)
        {
            overTakingTime -= Time.deltaTime;
            if (overTakingTime < 0)
            {
                if (overTakedCurrent > maxCombo)
                {
                    maxCombo = overTakedCurrent;
                }
                overTakedCurrent = 0;
                GameInterface.instance.SetComboCount(overTakedCurrent);
            }
        }
        if (!overTaking)
        {
            // A car counts as alongside when the player's front (bounds.max.x) lies within the
            // traffic car's x extent and the nearer z gap between their sides is under
            // overTakingDistance meters. If several match in one scan, the last one found is
            // locked.
            GameObject[] cars = GameObject.FindGameObjectsWithTag("TrafficCar");
            for (int i = 0; i < cars.Length; i++)
            {
                TrafficCar car = cars[i].GetComponent<TrafficCar>();
                if (car != null)
                {
                    if (carCollider.bounds.max.x > car.carCollider.bounds.min.x)
                    {
                        if (carCollider.bounds.max.x < car.carCollider.bounds.max.x)
                        {
                            float distLeft = Mathf.Abs(carCollider.bounds.min.z - car.carCollider.bounds.max.z);
                            float distRight = Mathf.Abs(carCollider.bounds.max.z - car.carCollider.bounds.min.z);
                            if ((distLeft < distRight ? distLeft : distRight) < Global.meter * overTakingDistance)
                            {
                                overTakingCar = car;
                                overTaking = true;
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (overTakingCar != null)
            {
                // The pass counts once the player's rear is past the traffic car's front.
                if (carCollider.bounds.min.x > overTakingCar.carCollider.bounds.max.x)
                {
                    ++overTakedCurrent;
                    // The combo counter is shown only from the second pass in a row.
                    if (overTakedCurrent > 1)
                    {
                        GameInterface.instance.SetComboCount(overTakedCurrent);
                    }
                    if (OneWheelDrivingButton.IsOnOneWheel)
                        OneWheelDrivingButton.s_NearMisses++;
                    overTaked++;
                    if (Global.isStoryMode)
                    {
                        StageController.Current.OnOverTake();
                    }
                    GameController.instance.OnOverTake();
                    if (currentSpeed >= 205f)
                    {
                        ++overTakedOver205;
                        ++overTakedOver170;
                        ++overTakedOver130;
                    }
                    else if(currentSpeed >= 170f)
                    {
                        ++overTakedOver170;
                        ++overTakedOver130;
                    }
                    else if(currentSpeed >= 130f)
                    {
                        ++overTakedOver130;
                    }
                    SoundManager.instance.PlayOvertakeSound();
                    if (Global.playModeType != Global.PlayModeType.daily_race)
                    {
                        int scoreBonus;
                        // Oncoming (backward) cars use the overtake values and same-direction cars
                        // the near-miss values. With defaults, a first oncoming pass gives 400 +
                        // 400 * 0 = 400, and a second same-direction pass gives 150 + 150 * 1 =
                        // 300, which becomes 450 with NearMissScore 1.5.
                        if (overTakingCar.backward)
                        {
                            scoreBonus = OverTakeBase + OverTakeComboStep * (overTakedCurrent - OverTakeComboStart);
                        }
                        else
                        {
                            scoreBonus = NearMissBase + NearMissComboStep * (overTakedCurrent - NearMissComboStart);
                        }
                        scoreBonus = Mathf.RoundToInt(scoreBonus * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_OneWheelNearMissScoreMod : NearMissScore));
                        if (OneWheelDrivingButton.IsOnOneWheel)
                        {
                            // On one wheel the score is collected by OneWheelDrivingButton instead
                            // of shown as floating text, and it is still added to the game score
                            // below.
                            OneWheelDrivingButton.s_NearMissScore += scoreBonus;
                        }
                        else
                        {
                            GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), scoreBonus, true);
                        }
                        GameController.instance.AddScore(scoreBonus);
                    }
                    else
                    {
                        // Daily races show the stage cash per pass, doubled when either
                        // doubleMoney PlayerPrefs flag is 1, and add no score here.
                        int cash = Global.dailyReward;
                        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1)
                            cash *= 2;
                        GameInterface.instance.ShowFloatingText(GameController.instance.carCamera.GetComponent<Camera>().WorldToViewportPoint(transform.position), cash, false);
                    }
                    overTaking = false;
                    // Unlocks for the next car and starts the combo window.
                    overTakingTime = ComboResetTime;
                }
            }
            // A destroyed TrafficCar compares equal to null in Unity, so a removed car releases
            // the lock and scanning resumes.
            if (overTakingCar == null)
            {
                overTaking = false;
            }
        }
    }

    private void Awake()
    {
        currentSpeed = gears[0].minVel;
        // A PlayerPrefs value of 0, the default, turns on auto-acceleration and tilt steering.
        autoAcceleration = (PlayerPrefs.GetInt("acceleration", 0) == 0) ? true : false;
        tiltSteering = (PlayerPrefs.GetInt("steering", 0) == 0) ? true : false;
        maxSpeed = gears[gears.Length - 1].maxVel;
        gyro = GyroControl.Instance;
    }
    
    /// <summary>
    /// Soft collision: the player stops, the hit car is removed, and RestartCar is scheduled in 3
    /// s. The x offset to that car is saved so ResetSpeedAndPosAfterCrash can hold the player at
    /// that distance.
    /// </summary>
    private void CarCollision(TrafficCar trafficCar)
    {
        if (trafficCar == null)
            return;
        // Dropping the lock keeps the car just hit from being counted as a pass.
        if (overTakingCar == trafficCar)
        {
            overTakingCar = null;
        }
        isMoving = false;
        removingTrafficCarAfterCrash = true;
        if (CrashAction != null)
        CrashAction();
        dist = trafficCar.transform.position.x - transform.position.x;
        removedCar = trafficCar;
        Invoke("RestartCar", 3);
        trafficCar.RemoveCar(true);
        EngineSoundController.instance.StopEngine();
    }

    /// <summary>
    /// Heavy crash; ignored while not moving, so one crash is not handled twice.
    /// </summary>
    private void CarCrash(TrafficCar trafficCar)
    {
        if (!isMoving)
        {
            return;
        }
        GameController.instance.crashes++;
        (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
        // Story, time challenge and daily race keep the run going whatever LifeAmount becomes;
        // free and two-line modes continue only while more than one life remains.
        if( Global.isStoryMode || Global.playModeType == Global.PlayModeType.time_challenge || Global.playModeType == Global.PlayModeType.daily_race || LifeAmount > 1)
        {
            --LifeAmount;
            // The camera crash goes right when turnValue is 0 or less, left when it is positive.
            GameController.instance.carCamera.Crash(turnValue <= 0 ? CarCamera.CrashDirection.Crash_Right : CarCamera.CrashDirection.Crash_Left);
            CarCollision(trafficCar);
            if (Global.isStoryMode)
            {
                StageController.Current.OnCrash(false);
            }
        }
        else
        {
            if (overTakingCar == trafficCar)
            {
                overTakingCar = null;
            }
            GameController.instance.gameOver = true;
            SoundManager.instance.StopHornSound();
            PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
            GameObject expl = Instantiate(explosive);
            Vector3 pos = gameObject.transform.position;
            // Explosions sit at 75% of each collider's top height and 40% of its length back along
            // x; the second is parented to the traffic car so it moves with it.
            pos.y = carCollider.bounds.max.y * 0.75f;
            pos.x -= carCollider.bounds.size.x * 0.4f;
            expl.transform.position = pos;
            expl = Instantiate(explosive);
            pos = trafficCar.gameObject.transform.position;
            pos.y = trafficCar.carCollider.bounds.max.y * 0.75f;
            pos.x -= trafficCar.carCollider.bounds.size.x * 0.4f;
            expl.transform.position = pos;
            expl.transform.parent = trafficCar.transform;
            trafficCar.BlackOut();
            trafficCar.Jump(3f);
            GameController.instance.carCamera.Crash(turnValue <= 0 ? CarCamera.CrashDirection.Crash_Right : CarCamera.CrashDirection.Crash_Left);
            Shake shake = GameController.instance.carCamera.gameObject.AddComponent<Shake>();
            shake.StartShake(0.013f, 0, 0);
            GameController.instance.carCamera.speed = 30;
            // The run ends here and the revive window opens after 1 s.
            GameInterface.instance.Invoke("OpenReviveWindow", 1f);
            turnValue = 0;
            currentSpeed = 0;

        }

    }

    /// <summary>
    /// Barrier hit; ignored while not moving or during the tutorial.
    /// </summary>
    private void BarrierCrash(CarCamera.CrashDirection direction)
    {
        if (!isMoving) return;
        if (TutorialController.tutorialOn) return;
        if (CrashAction != null)
            CrashAction();
        GameInterface.instance.whiteScreen.Show(0.5f, 0.1f);
        GameController.instance.crashes++;
        (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
        // With lives to spare, a life is lost and carResetting halts Update until RestartCar runs
        // 3 s later; the camera keeps the speed from before the crash.
        if (LifeAmount > 1)
        {
            LifeAmount--;
            GameController.instance.carResetting = true;
            Invoke("RestartCar", 3f);
            GameController.instance.carCamera.speed = currentSpeed;
            isMoving = false;
            GameController.instance.carCamera.Crash(direction);
            
        }
        else
        {
            // On the last life only free_mode and two_line outside story mode end the run; other
            // modes restart without losing a life.
            if (Global.isStoryMode || (Global.playModeType != Global.PlayModeType.free_mode && Global.playModeType != Global.PlayModeType.two_line))
            {
                GameController.instance.carCamera.Crash(direction);
                isMoving = false;
                GameController.instance.carResetting = true;
                Invoke("RestartCar", 3f);
                GameController.instance.carCamera.speed = currentSpeed;
                if (Global.isStoryMode)
                {
                    StageController.Current.OnCrash(false);
                }
            }
            else
            {
                GameController.instance.gameOver = true;
                SoundManager.instance.StopHornSound();
                PlayerPrefs.SetInt("deadCount", PlayerPrefs.GetInt("deadCount", 0) + 1);
                GameController.instance.carCamera.Crash(direction);
                GameInterface.instance.Invoke("OpenReviveWindow", 1f);
            }
        }
        // These run on every branch, after the camera has taken the old speed.
        turnValue = 0;
        currentSpeed = 0;

    }

    private void ResetTime()
    {
        Time.timeScale = 1f;
    }
    
    /// <summary>
    /// Any collider whose tag contains "TrafficCar" flashes the screen, even when no TrafficCar
    /// component is found.
    /// </summary>
    private void OnCollisionEnter(Collision incomingCollision)
    {
        string incomingTag = incomingCollision.collider.tag;
        if (incomingTag.Contains("TrafficCar"))
        {
            GameInterface.instance.whiteScreen.Show(0.5f, 0.1f);
            TrafficCar tempTrafficCar = incomingCollision.gameObject.GetComponent<TrafficCar>();
            if (tempTrafficCar == null)
                return;
            // Hitting a different car than the one being followed ends the follow-after-crash
            // state.
            if (tempTrafficCar != removedCar)
            {
                removingTrafficCarAfterCrash = false;
            }
            // Oncoming cars or one-wheel driving always crash. Otherwise under 60 is a soft
            // collision and 80 or more a crash. Between them, a hit without throttle, or with
            // auto-acceleration while braking, is soft; with throttle, 70 at turnValue 0.3 crashes
            // and 70 at 0.1 is soft.
            if (tempTrafficCar.backward || OneWheelDrivingButton.IsOnOneWheel)
            {
                CarCrash(tempTrafficCar);
            }
            else
            {
                if (currentSpeed < 60f)
                {
                    CarCollision(tempTrafficCar);
                    if (Global.isStoryMode)
                    {
                        StageController.Current.OnCrash(true);
                    }
                }
                else if (currentSpeed < 80f)
                {
                    if (!isThrottleOn || (autoAcceleration && isBrakesOn))
                    {
                        CarCollision(tempTrafficCar);
                        if (Global.isStoryMode)
                        {
                            StageController.Current.OnCrash(true);
                        }
                    }
                    else
                    {
                        if (turnValue < -0.25f || turnValue > 0.25f)
                        {
                            CarCrash(tempTrafficCar);
                        }
                        else
                        {
                            CarCollision(tempTrafficCar);
                            if (Global.isStoryMode)
                            {
                                StageController.Current.OnCrash(true);
                            } 
                        }
                    }
                }
                else
                {
                    CarCrash(tempTrafficCar);
                }

            }
        }
    }

     private void SharpTurn()
    {
        sharpTurn = true;
        SoundManager.instance.PlaySharpTurnSound();
    }


    /// <summary>
    /// Order matters: input, then state changes, then passing checks, speed, movement, barrier
    /// check and visuals, so each step uses this frame's speed and position.
    /// </summary>
    private void Update()
    {
        // Nothing, input included, is processed while the game is over, the car is resetting or
        // the game is paused.
        if (GameController.instance.gameOver || GameController.instance.carResetting || GameController.instance.isPaused)
            return;

        if (tiltSteering)
        {
            turnValue = gyro.currentInput;
        }
        else if (turnToZero)
        {
            bool signIsPos = turnValue > 0;
            if (signIsPos)
            {
                turnValue -= Time.deltaTime * 3f;
                if (turnValue <= 0)
                {
                    turnValue = 0;
                    turnToZero = false;
                }
            }
            else
            {
                turnValue += Time.deltaTime * 3f;
                if (turnValue >= 0)
                {
                    turnValue = 0;
                    turnToZero = false;
                }
            }
        }

        // Brake state follows isBrakesOn on each change.
        if (!(braking) && isBrakesOn)
        {
            StartBraking();
        }
        else if (braking && !isBrakesOn)
        {
            StopBraking();
        }

        // Acceleration starts with throttle or with auto-acceleration outside the tutorial, and
        // stops when manual throttle is released or the brake is held with auto-acceleration.
        if (!(braking))
        {
            if (!(accelerating) && (isThrottleOn || (autoAcceleration && !TutorialController.tutorialOn)))
            {
                StartAcceleration();
            }
            else if (accelerating && (!autoAcceleration && !isThrottleOn || (autoAcceleration && isBrakesOn)))
            {
                StopAcceleration();
            }
        }
        else if (accelerating)
        {
            StopAcceleration();
        }

        // Input states above still update while stopped; movement and scoring stop here.
        if (!isMoving)
        {
            return;
        }

        if (hornLoop)
        {
            if (policeSignalsTime <= 0)
            {
                TogglePoliceSignals();
                // Adding 0.25 instead of setting it keeps the flash period steady when a frame
                // overshoots.
                policeSignalsTime += 0.25f;
            }
            else
            {
                policeSignalsTime -= Time.deltaTime;
            }
            Horn();
        }

        // Without an active combo timer the combo stays at 0 and the UI is sent 0 every frame.
        if (overTakingTime <= 0)
        {
            if (overTakedCurrent > maxCombo)
            {
                maxCombo = overTakedCurrent;
            }
            overTakedCurrent = 0;
            GameInterface.instance.SetComboCount(overTakedCurrent);
        }

        CheckCloseOverTake();

        if (braking)
        {
            brakeTime += Time.deltaTime;
            if (brakeTime > brakeController.timeToMax)
            {
                brakeTime = brakeController.timeToMax;
            }
            currentSpeed = GetCurrentSpeed();
            // Braking drops one gear per frame while under the gear's minVel; in gear 0, speed is
            // held at gears[0].minVel, so braking never goes below it.
            if (currentSpeed < gears[gearIndex].minVel)
            {
                if (gearIndex > 0)
                {
                    GearIndex--;
                }
                else
                {
                    currentSpeed = gears[gearIndex].minVel;
                }
            }
            _AccelerationValue -= Time.deltaTime * _AccelerationSpeed;
        }
        else if (accelerating)
        {
            // During the shift pause speed is frozen; the upshift happens only if speed is still
            // at maxVel when the pause ends, and the new gear's curve starts from 0.
            if(gearTime > 0)
            {
                gearTime -= Time.deltaTime;
                if (gearTime <= 0 && currentSpeed >= gears[gearIndex].maxVel)
                {
                    GearIndex++;
                    currentAccelerationTime = 0;
                }
            }
            else
            {
                currentSpeed = GetCurrentSpeed();
                if(currentSpeed >= gears[gearIndex].maxVel)
                {
                    currentSpeed = gears[gearIndex].maxVel;
                    // In the top gear speed is capped at its maxVel with no shift pause.
                    if(gearIndex < gears.Length - 1)
                    {
                        gearTime = changeGearTime;
                    }
                }
            }
            if (currentSpeed > maxSpeedInGame)
            {
                maxSpeedInGame = currentSpeed;
            }
            _AccelerationValue += Time.deltaTime * _AccelerationSpeed;
        }else
        {
            currentSpeed = GetCurrentSpeed();
            if(currentSpeed < gears[gearIndex].minVel)
            {
                if(gearIndex > 0)
                {
                    GearIndex--;
                } else
                {
                    currentSpeed = gears[gearIndex].minVel;
                }
            }

            // Moves the value toward 0; at exactly 0 it steps up one frame's amount and comes back
            // next frame, a wobble that minAcceleration hides.
            float sign = _AccelerationValue <= 0f ? 1f : -1f;
            _AccelerationValue += sign * Time.deltaTime * _AccelerationSpeed;
        }
        _AccelerationValue = Mathf.Clamp(_AccelerationValue, -1f, 1f);
        GameController.instance.carCamera.Accelerate(Mathf.Abs(_AccelerationValue) >= minAcceleration ? _AccelerationValue : 0f);
        SetAccelerationAnim();

        ResetSpeedAndPosAfterCrash();
        SetSharpTurn();

        // The car yaws 90 degrees, or 270 when backward, plus turnValue * turnSpeed, so local z
        // forward is the travel direction and world z is the sideways axis.
        gameObject.transform.Translate(new Vector3(0f, 0f,  Global.GetUnitySpeed(currentSpeed) * Time.deltaTime));
        if (GameController.instance.blockTurning)
        {
            turnValue = 0;
        }
        // While RestartCar is pending, yaw is left alone.
        if (!IsInvoking("RestartCar"))
        {
            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.eulerAngles.x, turnValue * turnSpeed + (backward ? 270 : 90), gameObject.transform.eulerAngles.z);
        }

        CheckBarrierCrashAndAnim();

        RotateWheels();
        UpdateRPM();

        RotateCar();
    }

    private void SetAccelerationAnim()
    {
        if (_Animator != null)
        {
            bool enoughAcceleration = Mathf.Abs(_AccelerationValue) > minAcceleration;
            _Animator.SetFloat("Accelerate", !enoughAcceleration ? 0f : _AccelerationValue);
            if (_AccelerationValue < -minAcceleration)
                (GameInterface.instance.hornButton as OneWheelDrivingButton).Deactivate();
        }
    }

    private void ResetSpeedAndPosAfterCrash()
    {
        if (removingTrafficCarAfterCrash)
        {
            if (removedCar != null)
            {
                currentSpeed = removedCar.currentSpeed;
                transform.position = new Vector3(removedCar.transform.position.x - dist, transform.position.y, transform.position.z);
            }else
            {
                removingTrafficCarAfterCrash = false;
            }
        }
    }

    /// <summary>
    /// Hysteresis for the sharp-turn sound: above speed 100 it fires once |turnValue| passes 0.8,
    /// and fires again only after steering returns to 0.2 or less or speed drops to 100 or less.
    /// </summary>
    private void SetSharpTurn()
    {
        if (currentSpeed > 100)
        {
            if (!sharpTurn)
            {
                if (Mathf.Abs(turnValue) > 0.8f)
                {
                    SharpTurn();
                }
            }else
            {
                if (Mathf.Abs(turnValue) <= 0.2f)
                {
                    sharpTurn = false;
                }
            }
        }else
        {
            sharpTurn = false;
        }       
    }

    /// <summary>
    /// wheelRotate picks the spin axis, x when false and z when true; wheelSpeed is in degrees per
    /// second, and null entries are skipped.
    /// </summary>
    private void RotateWheels()
    {
        foreach (Transform wheel in wheelObjs)
        {
            if (wheel == null)
                continue;

            if (!wheelRotate)
            {
                wheel.Rotate(wheelSpeed * Time.deltaTime, 0, 0);
            }
            else
            {
                wheel.Rotate(0, 0, wheelSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// World z is the sideways axis; the player's half-width is taken as 10% of the collider's x
    /// size. With the left line at z 5, _CurbSize 0.5 and a collider 4 long, the left crash starts
    /// at z 5.1. No crash is raised while BayController.s_InBay is set.
    /// </summary>
    private void CheckBarrierCrashAndAnim()
    {
        float sizeFactor = 0.1f;
        if (transform.position.z + carCollider.bounds.size.x * sizeFactor >= GameController.instance.tracks[0].leftLine.transform.position.z + _CurbSize)
        {
            if (!BayController.s_InBay)
                BarrierCrash(CarCamera.CrashDirection.Crash_Left);
        }
        else if (transform.position.z - carCollider.bounds.size.x * sizeFactor <= GameController.instance.tracks[GameController.instance.tracks.Length - 1].rightLine.transform.position.z - _CurbSize)
        {
            if (!BayController.s_InBay)
                BarrierCrash(CarCamera.CrashDirection.Crash_Right);
        }
    }

    /// <summary>
    /// Turns red on and arms the loop; TogglePoliceSignals flips both lights, so they alternate
    /// while they start in opposite states, as they do after HidePoliceSignals.
    /// </summary>
    public void ShowPoliceSignals()
    {
        hornLoop = true;
        singalRed.SetActive(true);
        policeSignalsTime = 0.25f;
    }

    public void HidePoliceSignals()
    {
        hornLoop = false;
        singalRed.SetActive(false);
        signalBlue.SetActive(false);
    }

    private void TogglePoliceSignals()
    {
        singalRed.SetActive(!singalRed.activeSelf);
        signalBlue.SetActive(!signalBlue.activeSelf);
    }


    /// <summary>
    /// With an Animator, only its layer 1 weight and "Turn" are set and manual tilt is skipped.
    /// Without one, carBody's local pitch and roll are moved each frame.
    /// </summary>
    private void RotateCar()
    {
        bool rot = Mathf.Abs(turnValue) > _MinTurn;
        GameController.instance.carCamera.Turn(!rot ? 0f : turnValue);
        if (_Animator != null)
        {
            _Animator.SetLayerWeight(1, 0f);
            if (rot)
                _Animator.SetFloat("Turn", turnValue * (OneWheelDrivingButton.IsOnOneWheel ? OneWheelDrivingButton.s_TurnMod : _RotationMod));
            return;
        }

        if (isBrakesOn)
        {
            Vector3 tempEulerAngles = carBody.transform.localEulerAngles;
            // Unity reports local Euler angles from 0 to 360, so values above 180 are turned
            // negative before comparing with the limits.
            if (tempEulerAngles.x > 180f) tempEulerAngles.x -= 360f;
            // Braking pitches at maxRotFB / rotTimeB degrees per second, 30 with the defaults, up
            // to maxRotFB; throttle pitches the other way at maxRotFB * rotTimeF, 0.75.
            tempEulerAngles.x += Time.deltaTime * maxRotFB / rotTimeB;
            if (tempEulerAngles.x > maxRotFB) tempEulerAngles.x = maxRotFB;
            carBody.transform.localEulerAngles = tempEulerAngles;
        }
        else
        {
            if (isThrottleOn || autoAcceleration)
            {
                if (gearTime <= 0)
                {
                    Vector3 tempEulerAngles = carBody.transform.localEulerAngles;
                    if (tempEulerAngles.x > 180f) tempEulerAngles.x -= 360f;
                    tempEulerAngles.x -= Time.deltaTime * maxRotFB * rotTimeF;
                    if (tempEulerAngles.x < -maxRotFB) tempEulerAngles.x = -maxRotFB;
                    carBody.transform.localEulerAngles = tempEulerAngles;
                }
                else
                {
                    // During a shift pause, and while coasting below, pitch eases back to 0 at 70%
                    // of the throttle or brake rate without passing 0.
                    Vector3 tempEulerAngles = carBody.transform.localEulerAngles;
                    if (tempEulerAngles.x > 180f) tempEulerAngles.x -= 360f;
                    if (tempEulerAngles.x < 0f)
                    {
                        tempEulerAngles.x += Time.deltaTime * maxRotFB * rotTimeF * 0.7f;
                        if (tempEulerAngles.x > 0f) tempEulerAngles.x = 0f;
                    }
                    else if (tempEulerAngles.x > 0f)
                    {
                        tempEulerAngles.x -= Time.deltaTime * maxRotFB * rotTimeB * 0.7f;
                        if (tempEulerAngles.x < 0f) tempEulerAngles.x = 0f;
                    }
                    carBody.transform.localEulerAngles = tempEulerAngles;
                }
            }
            else
            {
                Vector3 tempEulerAngles = carBody.transform.localEulerAngles;
                if (tempEulerAngles.x > 180f) tempEulerAngles.x -= 360f;
                if (tempEulerAngles.x < 0f)
                {
                    tempEulerAngles.x += Time.deltaTime * maxRotFB * rotTimeF * 0.7f;
                    if (tempEulerAngles.x > 0f) tempEulerAngles.x = 0f;
                }
                else if (tempEulerAngles.x > 0f)
                {
                    tempEulerAngles.x -= Time.deltaTime * maxRotFB * rotTimeB * 0.7f;
                    if (tempEulerAngles.x < 0f) tempEulerAngles.x = 0f;
                }
                carBody.transform.localEulerAngles = tempEulerAngles;
            }
        }

        if (Mathf.Abs(turnValue) > 0.1f)
        {
            // Roll is limited by speed up to 100: at speed 50 and maxRotLR 4 it stops at 2
            // degrees.
            float ratio = currentSpeed / 100f;
            if (ratio > 1f) ratio = 1f;
            Vector3 tempEulerAngles = carBody.transform.localEulerAngles;
            if (tempEulerAngles.z > 180f) tempEulerAngles.z -= 360f;
            if (turnValue > 0)
            {
                tempEulerAngles.z -= Time.deltaTime * turnValue * maxRotLR * rotTimeLR;
                if (tempEulerAngles.z < -maxRotLR * ratio) tempEulerAngles.z = -maxRotLR * ratio;
            }
            else if (turnValue < 0)
            {
                tempEulerAngles.z -= Time.deltaTime * turnValue * maxRotLR * rotTimeLR;
                if (tempEulerAngles.z > maxRotLR * ratio) tempEulerAngles.z = maxRotLR * ratio;
            }
            carBody.transform.localEulerAngles = tempEulerAngles;
        }
        else
        {
            Vector3 tempEulerAngles2 = carBody.transform.localEulerAngles;
            if (tempEulerAngles2.z > 180f) tempEulerAngles2.z -= 360f;
            if (tempEulerAngles2.z < 0f)
            {
                tempEulerAngles2.z += Time.deltaTime * maxRotLR * rotTimeLR * 0.7f;
                if (tempEulerAngles2.z > 0f) tempEulerAngles2.z = 0f;
            }
            else if (tempEulerAngles2.z > 0f)
            {
                tempEulerAngles2.z -= Time.deltaTime * maxRotLR * rotTimeLR * 0.7f;
                if (tempEulerAngles2.z < 0f) tempEulerAngles2.z = 0f;
            }
            carBody.transform.localEulerAngles = tempEulerAngles2;
        }
    }

    /// <summary>
    /// Respawns behind the camera at its x minus cameraDelta.x with y and z set to 0, back in gear
    /// 0 at gears[0].minVel. gearIndex is written directly, so the animator's "Shift" trigger does
    /// not fire.
    /// </summary>
    private void RestartCar()
    {
        gameObject.transform.position = new Vector3(GameController.instance.carCamera.transform.position.x - GameController.instance.carCamera.cameraDelta.x,
                        0, 
                        0);
        currentSpeed = gears[0].minVel;
        gearIndex = 0;
        currentAccelerationTime = 0;
        blinkCount = 0;
        // Blinking makes the collider a trigger for its length, so traffic cars do not cause
        // another collision right after the respawn.
        StartBlinking();
        GameController.instance.carCamera.StopAnimation();
        GameController.instance.carCamera.StartCamera();
        removingTrafficCarAfterCrash = false;
        isMoving = true;
        GameController.instance.playerObj.carCollider.enabled = true;
        GameController.instance.carResetting = false;
        EngineSoundController.instance.StartEngine(1000);
        SoundManager.instance.PlayHornSound();
        BayController.s_InBay = false;
    }

    private void StartCar()
    {
        gameObject.SetActive(true);
    }

    private bool show = true;

    public void StartBlinking()
    {
        show = true;
        blinkCount = 0;
        Blink();
    }

    private int blinkCount = 0;

    /// <summary>
    /// Each call flips the visibility of carBody's children and the front lights and, while fewer
    /// than eight calls have run, schedules the next in 0.2 s, about 1.4 s in all. The last call
    /// shows everything again, makes the collider solid and sets the lights for the time of day.
    /// </summary>
    private void Blink()
    {
        show = !show;
        if (++blinkCount < 8)
        {
            for(int i = 0; i < carBody.transform.childCount; i++)
            {
                carBody.transform.GetChild(i).gameObject.SetActive(show);
            }
            lightsFront.SetActive(show);
            carCollider.isTrigger = true;
            Invoke("Blink", 0.2f);
        }else
        {
            carCollider.isTrigger = false;
            for (int i = 0; i < carBody.transform.childCount; i++)
            {
                carBody.transform.GetChild(i).gameObject.SetActive(true);
            }
            lightsBack.SetActive(false);
            lightsFront.SetActive(Global.sceneType == Global.SceneType.night_city || WeatherController.TimeOfDay() == 2);
        }
    }

    public void ChangeDecal(int decalIndex, int decalColorIndex)
    {
        // Renderer.material gives this renderer its own material instance, so the decal does not
        // change other objects that share the asset.
        bodyRenderers[0].material.SetTexture("_Decal", CarsData.instance.cars[carID].decals[decalIndex].DecalTexture);
        bodyRenderers[0].material.SetColor("_DecalColor", CarsData.instance.cars[carID].decalsColors[decalColorIndex]);
    }

    public float CurrentRPM
    {
        get { return currentRPM; }
    }

    public float MaxRPM
    {
        // Reads the second-to-last gear, not the last.
        get { return gears[gears.Length-2].maxRPM; }
    }

    public float MaxSpeed
    {
        get { return gears[gears.Length - 1].maxVel; }
    }

    public float SpeedRatio
    {
        // Fraction of top speed: 150 against a top gear maxVel of 300 gives 0.5.
        get { return currentSpeed / MaxSpeed; }
    }


    public int GearIndex
    {
        get
        {
            return gearIndex;
        }

        // Fires "Shift" only when the gear really changes.
        private set
        {
            if (gearIndex == value)
                return;
            gearIndex = value;
            if (_Animator != null)
                _Animator.SetTrigger("Shift");
        }
    }


    public void PlayAnimation(bool isPlaying)
    {
        // Setting animator speed to 0 freezes its animations in place.
        _Animator.speed = !isPlaying ? 0f : 1f;
    }

    [Range(0f, 0.01f)]
    [SerializeField]
    private float _MouseSensitivity = 0.002f;

    /// <summary>
    /// Opens the pause screen when the app is sent to the background; nothing is done on resume.
    /// </summary>
    private void OnApplicationPause(bool paused)
    {
        if (paused)
        {
            GameInterface.instance.Pause();
        }
    }
}
