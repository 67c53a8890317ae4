/*
 * Loads the game's tab-separated tuning tables (ads, bikes, rewards, shop, steering, traffic,
 * difficulty, stages, multiplayer and more) into lists of TSVData rows and answers typed queries
 * about them. Each table has a Generate method. With an empty url it parses a Resources text asset
 * at once. Otherwise it starts a coroutine that downloads the table through a one-at-a-time queue,
 * and on failure falls back to a cached copy in persistentDataPath and then to Resources. All
 * loaders share the Lines buffer and the single _WWW handle, so each parse must directly follow
 * the fetch of its own text. Some tables also become runtime objects: a difficulty curve, a
 * weighted traffic spawn table and starter pack offers.
 */
using Extensions.Printables;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public class InGameTSVManager : MonoBehaviour
{
    #region [Public Properties]

    /// <summary>
    /// Public flag that LoadRubberBandingData sets to true after the rubber banding table is parsed
    /// again from the download or the cached file.
    /// </summary>
    public bool _ReInitialized = true;

    #endregion

    #region [Private Properties]

    /// <summary>
    /// Ads settings. The ad getters read only the first parsed row by position, so the table needs
    /// at least one row with a numeric ID.
    /// </summary>
    [SerializeField] private List<TSVData> _AdsData;
    /// <summary>
    /// Every table pairs a file name with a GID. The file name without its extension is the
    /// Resources asset name, and the full file name is the cache file name under
    /// persistentDataPath. The GID replaces {0} in the url given to the Generate method.
    /// </summary>
    private readonly string _AdsFileName = "ads_management.tsv";
    private readonly string _AdsGID = "731670058";

    /// <summary>
    /// Becomes true once _AdsData is parsed: inside the completion callback on the Resources path,
    /// or at the end of LoadAdsData after a download or fallback. Check it before reading the ad
    /// counters.
    /// </summary>
    private bool _IsAdManagementReady;
    [SerializeField] private List<TSVData> _BuyOrderData;
    [SerializeField] private List<TSVData> _CameraAnimationData;
    [SerializeField] private List<TSVData> _CarsData = new List<TSVData>();
    [SerializeField] private List<TSVData> _CashData;
    [SerializeField] private List<TSVData> _CurvedWorldData;
    [SerializeField] private List<TSVData> _DailyRewards;
    private bool _IsDailyRewardReady;
    [SerializeField] private List<TSVData> _DifficultyData = new List<TSVData>();
    /// <summary>
    /// Current difficulty curve. It starts with the Difficulty field defaults and is replaced by
    /// CreateDifficultyData. In free mode, and in daily races without the daily update switch, the
    /// previous object is kept.
    /// </summary>
    [SerializeField] private Difficulty DifficultyModder = new Difficulty();
    [SerializeField] private List<TSVData> _FirstMultiplayerData = new List<TSVData>();
    [SerializeField] private List<TSVData> _MapsData;

    /// <summary>
    /// Cache of leaderboard stage ranges built from _MultiplayerData. It is filled on the first
    /// lookup and rebuilt only when LoadMultiplayerDataLeaderboard runs again, so reloading the
    /// multiplayer table by itself leaves the cache as it was.
    /// </summary>
    private List<MultiplayerDataLeaderboard> LeaderboardObject;

    [SerializeField] private List<TSVData> _MultiplayerData = new List<TSVData>();

    [SerializeField] private List<TSVData> _MultiplayerAvatarData = new List<TSVData>();

    [SerializeField] private List<TSVData> _MultiplayerBotData = new List<TSVData>();

    [SerializeField] private List<TSVData> _MultiplayerNameData = new List<TSVData>();

    [SerializeField] private List<TSVData> _MultiplayerPinMovementData = new List<TSVData>();

    [SerializeField] private List<TSVData> _OneWheelData;
    [SerializeField] private List<TSVData> _PopupData;
    [SerializeField] private List<TSVData> _RubberBandingData;
    [SerializeField] public List<TSVData> _SKUData;
    [SerializeField] private List<TSVData> _ScoreData;
    [SerializeField] private List<TSVData> _ShopData;
    [SerializeField] private List<TSVData> _StageDifficultyData;
    [SerializeField] private List<TSVData> _StageMissionsData;
    [SerializeField] private List<TSVData> _StageStarsData;
    /// <summary>
    /// True after GeneratePacksList has turned _StarterPacksData into _StarterPacksList.
    /// LoadStarterPacksData sets it false while its download is pending.
    /// </summary>
    private bool _StarterPacksReady;
    [SerializeField] private List<TSVData> _SteeringData;
    /// <summary>
    /// Steering counterpart of the ready flags: set by the completion callbacks on both load paths,
    /// and cleared by LoadSteeringData before it downloads.
    /// </summary>
    private bool _IsSteeringReady;

    [SerializeField] private List<TSVData> _TrafficData = new List<TSVData>();
    /// <summary>
    /// Runtime spawn table for the current play mode, built by CreateSpawnCarsTable. Its order
    /// defines the positions that GetCarIDToSpawn returns and GetSpawnDistanceMod takes.
    /// </summary>
    private List<SpawningCar> SpawnCarsList = new List<SpawningCar>();
    [SerializeField] private List<TSVData> _StarterPacksData = new List<TSVData>();
    /// <summary>
    /// Packs in the same order as the rows of _StarterPacksData. GetAvailablePack uses positions in
    /// this list as indexes.
    /// </summary>
    [SerializeField] private List<StarterPack> _StarterPacksList = new List<StarterPack>();

    /// <summary>
    /// Shared buffer of the non-empty lines of the table being parsed. Each loader fills it and
    /// then calls LoadFile, which reads it, so nothing may run between filling and parsing.
    /// </summary>
    public string[] Lines;

    /// <summary>
    /// Download queue that LoadURL uses as a lock. A request waits while the list is non-empty, so
    /// only one download at a time runs and owns _WWW.
    /// </summary>
    [SerializeField] private List<string> _URLs = new List<string>();
    public static InGameTSVManager instance;
    /// <summary>
    /// Column count used by the most recent LoadFile call: either the header width or the limit
    /// passed in.
    /// </summary>
    [SerializeField] private int _ValuesCount;
    /// <summary>
    /// Handle of the latest download. Each Load...Data coroutine reads its error and text right
    /// after its own LoadURL finishes.
    /// </summary>
    private WWW _WWW;

    private readonly string _BuyOrderFileName = "buy_order.tsv";
    private readonly string _BuyOrderGID = "1640710258";

    private readonly string _CameraAnimationFileName = "camera_and_animations.tsv";
    private readonly string _CameraAnimationGID = "2078901911";

    private readonly string _CarsFileName = "motorcycles.tsv";
    private readonly string _CarsGID = "906135606";

    private readonly string _CashFileName = "cash_mode.tsv";
    private readonly string _CashGID = "1371734646";

    private readonly string _CurvedWorldFileName = "curved_world.tsv";
    private readonly string _CurvedWorldGID = "472070595";

    private readonly string _DailyRewardsFileName = "daily_rewards.tsv";
    private readonly string _DailyGID = "206131688";

    private readonly string _DifficultyFileName = "difficulty.tsv";
    private readonly string _DifficultyGID = "978802730";

    private readonly string _FirstMultiplayerFileName = "first_multiplayer.tsv";
    private readonly string _FirstMultiplayerGID = "1421614626";

    /// <summary>
    /// Caps the columns read from the downloaded first multiplayer table. LoadFile takes column 0
    /// as the ID and columns 1 to 7 as entries.
    /// </summary>
    private readonly int _LimitColumn = 8;
    private readonly string _MapsFileName = "maps.tsv";
    private readonly string _MapsGID = "1615664675";

    private readonly string _MultiplayerFileName = "multiplayer.tsv";
    private readonly string _MultiplayerGID = "1823888192";

    private readonly string _MultiplayerAvatarFileName = "multiplayer_avatar.tsv";
    private readonly string _MultiplayerAvatarGID = "1343545466";

    private readonly string _MultiplayerBotFileName = "multiplayer_bot.tsv";
    private readonly string _MultiplayerBotGID = "1229895795";

    private readonly string _MultiplayerNameFileName = "multiplayer_name.tsv";
    private readonly string _MultiplayerNameGID = "555964080";

    private readonly string _MultiplayerPinMovementFileName = "multiplayer_pin_movement.tsv";
    private readonly string _MultiplayerPinMovementGID = "450080358";

    private readonly string _OneWheelFileName = "one_wheel_mechanic.tsv";
    private readonly string _OneWheelGID = "1853697278";

    private readonly string _PopupFileName = "starterGiftPopup.tsv";
    private readonly string _PopupGID = "1069194982";
    private readonly string _RubberBandingFileName = "rubber_banding.tsv";
    private readonly string _RubberBandingGID = "880669143";
    private readonly string _SkuFileName = "sku.tsv";
    private readonly string _SKUGID = "1461315715";

    private readonly string _ScoreFileName = "score.tsv";
    private readonly string _ScoreGID = string.Empty;

    private readonly string _ShopFileName = "shop.tsv";
    private readonly string _ShopGID = "0";

    private readonly string _StageDifficultyFileName = "stage_difficulty.tsv";
    private readonly string _StageDifficultyGID = "835176322";

    private readonly string _StageMissionsFileName = "stage_missions.tsv";
    private readonly string _StageMissionsGID = "915847843";

    private readonly string _StageStarsFileName = "stage_stars.tsv";
    private readonly string _StageStarsGID = "863341420";

    private readonly string _StarterPackFileName = "starter_packs.tsv";
    private readonly string _StarterPackGID = "1465329759";

    private readonly string _SteeringFileName = "steering.tsv";
    private readonly string _SteeringGID = "1291081728";
    private readonly string _TrafficFileName = "traffic.tsv";
    private readonly string _TrafficGID = "1983145595";
    /// <summary>
    /// Last text asset loaded from Resources, kept in a serialized field so it can be inspected.
    /// </summary>
    [SerializeField] private TextAsset _TextAsset;
    #endregion

    #region [Events]

    public Action OnLoadFileFinished;

    #endregion

    #region [Public Methods]

    #region Data Management (Entry Point)

    /// <summary>
    /// An empty url parses the bundled table immediately and marks ads ready inside the completion
    /// callback. Any other url starts LoadAdsData, which marks ads ready only after the download or
    /// fallback parse. The other Generate methods follow the same two-branch pattern.
    /// </summary>
    public void GenerateAdsData(string url)
    {
        // Only the exact empty string selects the bundled table. Start and DownloadData both pass
        // it.
        if (url == string.Empty)
        {
            LoadFromResources(_AdsFileName, out _AdsData, () =>
            {
                _IsAdManagementReady = true;
            });
        }
        else
        {
            // The coroutine formats url with the table's GID, so a remote url must contain a {0}
            // placeholder.
            StartCoroutine(nameof(LoadAdsData), url);
        }
    }

    #endregion

    #region Ads Management

    public int EntrySessionCounter
    {
        // All ad counters come from row index 0, not from a row ID. An empty list throws here.
        get { return _AdsData[0].GetInt("entry_session_counter"); }
    }

    public int IngameSessionCounter
    {
        get { return _AdsData[0].GetInt("ingame_session_counter"); }
    }

    public int IngameRotationStart
    {
        get { return _AdsData[0].GetInt("ingame_rotation_start"); }
    }

    public int IngameRotationCounter
    {
        get { return _AdsData[0].GetInt("ingame_rotation_counter"); }
    }

    public int IngameMoveForward
    {
        get { return _AdsData[0].GetInt("ingame_move_forward"); }
    }

    public bool IsAdManagementReady
    {
        get { return _IsAdManagementReady; }
    }

    #endregion

    #region Buy Order Parameter Management

    public void GenerateBuyOrderData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_BuyOrderFileName, out _BuyOrderData);
        }
        else
        {
            StartCoroutine(nameof(LoadBuyOrderData), url);
        }
    }

    public bool FollowsOrder
    {
        // True only when ordered_purchases is exactly 1. A value of 0, a missing column (read as
        // "0") or any other number gives false.
        get { return _BuyOrderData[0].GetInt("ordered_purchases") == 1; }
    }

    #endregion

    #region Camera Animation Management

    public void GenerateCameraAnimationData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_CameraAnimationFileName, out _CameraAnimationData);
        }
        else
        {
            StartCoroutine(nameof(LoadCameraAnimationData), url);
        }
    }
    
    /// <summary>
    /// Camera and animation values come from the row whose ID equals carID, and First throws if no
    /// row matches. Column names must match the table exactly as written, such as colider_height.
    /// </summary>
    public float ColliderHeight(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("colider_height");
    }

    public float ColliderWidth(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("colider_width");
    }

    public float RotationMod(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("x_body_rotation");
    }

    public float BodyMaxRotation(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("body_max_angle");
    }

    public float BodyRotationTime(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("xt_body_time_rotation");
    }

    public float CameraMaxAngle(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("cam_max_angle");
    }

    public float CameraTurnMove(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("camera_turn_move");
    }

    public float CameraAccelerationMove(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("camera_acceleration_move");
    }

    public float CameraBrakingMove(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("camera_breaking_move");
    }

    public float CameraShakeMagnitude(int carID)
    {
        return CameraAnimationDataEntry(carID).GetFloat("camera_shake_magnitude");
    }

    #endregion

    #region Cars Management

    public void GenerateCarsData(string url)
    {
        if (url == string.Empty)
        {
            // The method group binds to CarsData.instance when this line runs, so that instance
            // must exist before the cars table loads. GenerateCarArray runs after _CarsData holds
            // the parsed rows.
            LoadFromResources(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
        }
        else
        {
            StartCoroutine(nameof(LoadCarsData), url);
        }
    }

    /// <summary> order in carselect list </summary>
    public int GetCarOrder(int ID)
    {
        return CarsDataEntry(ID).GetInt("car_order");
    }

    public int GetCarModel(int ID)
    {
        return CarsDataEntry(ID).GetInt("car_model");
    }

    public int GetCarPrice(int ID)
    {
        return CarsDataEntry(ID).GetInt("car_price");
    }

    public int GetCarPremiumPrice(int ID)
    {
        return CarsDataEntry(ID).GetInt("premium_car_price");
    }

    /// <summary> number of hearts (life) </summary>
    public int GetCarLifes(int ID)
    {
        return CarsDataEntry(ID).GetInt("life_amount");
    }

    /// <summary> awrd for doing a near miss </summary>
    public float GetCarNearMissCash(int ID)
    {
        return CarsDataEntry(ID).GetFloat("near_miss_cash");
    }

    /// <summary> points for doing a near miss </summary>
    public float GetCarNearMissScore(int ID)
    {
        return CarsDataEntry(ID).GetFloat("near_miss_score");
    }

    /// <summary> award for doing a wrong way </summary>
    public float GetCarWrongWayCash(int ID)
    {
        return CarsDataEntry(ID).GetFloat("wrong_way_cash");
    }

    /// <summary> points for doing a wrong way </summary>
    public float GetCarWrongWayScore(int ID)
    {
        return CarsDataEntry(ID).GetFloat("wrong_way_score");
    }

    /// <summary> time lost in collision </summary>
    public float GetCarCrashTime(int ID)
    {
        return CarsDataEntry(ID).GetFloat("crash_time");
    }

    public float GetCarSpeedingCash(int ID)
    {
        return CarsDataEntry(ID).GetFloat("speeding_cash");
    }

    public float GetCarSpeedingScore(int ID)
    {
        return CarsDataEntry(ID).GetFloat("speeding_score");
    }

    /// <summary>
    /// speed_mod holds one value per upgrade level, separated by ';'. The level is clamped into the
    /// list, so a level past the end returns the last value.
    /// </summary>
    public float GetCarSpeedMod(int ID, int level)
    {
        return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", level);
    }

    public float GetCarSpeedModMax(int ID)
    {
        // Index 100 is clamped to the last position, so this returns the final speed_mod value.
        // For example, "1;1.1;1.2" gives 1.2. The other getters that pass 100 read the last value
        // the same way.
        return CarsDataEntry(ID).GetFloatFromSplit("speed_mod", 100);
    }

    public int GetSpeedUpgradePrice(int ID, int level)
    {
        // Price of the next upgrade. Position 0 of speed_price belongs to the base state, so level
        // 0 reads position 1. With "0;100;250", level 0 costs 100, level 1 costs 250, and level 2
        // is clamped to 250.
        return CarsDataEntry(ID).GetIntFromSplit("speed_price", level + 1);
    }

    public int GetSpeedUpgradesCount(int carID)
    {
        // Number of purchasable speed upgrades: list length minus the base entry, so "0;100;250"
        // gives 2. A missing column reads "0" and gives 0.
        return CarsDataEntry(carID).GetValuesCount("speed_price") - 1;
    }

    public int GetCarPower(int carID, int level = 0)
    {
        return CarsDataEntry(carID).GetIntFromSplit("power", level);
    }

    public int GetCarMaxPower(int carID)
    {
        return CarsDataEntry(carID).GetIntFromSplit("power", 100);
    }

    public int GetCarSteering(int ID)
    {
        return CarsDataEntry(ID).GetInt("steering");
    }

    public int GetColorPrice(int carID, int colorID)
    {
        return CarsDataEntry(carID).GetIntFromSplit("colours_price", colorID);
    }

    public int GetLivesUpgradesCount(int carID)
    {
        // Unlike the speed and extra-time counts, this counts every premium_life value, and
        // GetLifePrice reads position level with no offset.
        return CarsDataEntry(carID).GetValuesCount("premium_life");
    }

    public int GetLifePrice(int carID, int level)
    {
        return CarsDataEntry(carID).GetIntFromSplit("premium_life", level);
    }

    public int GetLifeAmount(int carID, int level)
    {
        return CarsDataEntry(carID).GetIntFromSplit("premium_life_amount", level);
    }

    public int GetExtraTimeUpgradesCount(int carID)
    {
        // One less than the number of premium_time values, as with the speed upgrade count.
        return CarsDataEntry(carID).GetValuesCount("premium_time") - 1;
    }

    public int GetExtraTimePrice(int carID, int level)
    {
        return CarsDataEntry(carID).GetIntFromSplit("premium_time", level);
    }

    public float GetExtraTimeMod(int carID, int level)
    {
        return CarsDataEntry(carID).GetFloatFromSplit("premium_time_amount", level);
    }

    #endregion

    #region Cash Mode Management

    public void GenerateCashData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_CashFileName, out _CashData);
        }
        else
        {
            StartCoroutine(nameof(LoadCashData), url);
        }
    }

    /// <summary>
    /// Cash mode values are looked up by stage ID. First throws when the stage has no row.
    /// </summary>
    public int CashDistance(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_distance");
    }

    public int CashNearMiss(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_near_miss");
    }

    public int CashFast(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_fast");
    }

    public int CashWrongWay(int stageID)
    {
        return CashDataEntry(stageID).GetInt("cash_wrong_way");
    }

    #endregion

    #region Curved World Management

    public void GenerateCurvedWorldData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_CurvedWorldFileName, out _CurvedWorldData);
        }
        else
        {
            StartCoroutine(nameof(LoadCurvedWorldData), url);
        }
    }

    /// <summary>
    /// Rows are keyed by the id passed in. Each chance is parsed as an invariant-culture float, so
    /// the table must use '.' as the decimal mark.
    /// </summary>
    public float WorldLeftChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("left_chance");
    }

    public float WorldRightChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("right_chance");
    }

    public float WorldStraightChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("straight_chance");
    }

    public float WorldUpChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("up_chance");
    }

    public float WorldDownChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("down_chance");
    }

    public float WorldFlatChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("flat_chance");
    }

    public float WorldHigherFlatChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("higher_flat_chance");
    }

    public float WorldModuleChangeChance(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("module_change_chance");
    }

    /// <summary>
    /// Range columns hold ';'-separated values, and index picks one of them after clamping. For
    /// example, index 1 of "2;5" gives 5, and index 3 also gives 5.
    /// </summary>
    public float WorldNextTimeRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_time_next", index);
    }

    public float WorldUpAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_m_k", index);
    }

    public float WorldDownAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_z_n", index);
    }

    public float WorldRightAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_p_j", index);
    }

    public float WorldLeftAngleRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_l_t", index);
    }

    public float WorldInitTimeRange(int id, int index)
    {
        return CurvedWorldDataEntry(id).GetFloatFromSplit("range_init_time", index);
    }

    public float BendMod(int id)
    {
        return CurvedWorldDataEntry(id).GetFloat("bend_mod");
    }

    #endregion

    #region Daily Rewards Management

    public void GenerateDailyRewards(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_DailyRewardsFileName, out _DailyRewards, () =>
            {
                _IsDailyRewardReady = true;
            });
        }
        else
        {
            StartCoroutine(nameof(LoadDailyRewardsData), url);
        }
    }

    /// <summary>
    /// Daily reward rows are keyed by day number, and First throws for a day with no row.
    /// </summary>
    public int DailyRewardSoft(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_soft");
    }

    public int DailyRewardHard(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_hard");
    }

    public int DailyRewardCarID(int day)
    {
        return DailyRewardEntry(day).GetInt("daily_motor_id");
    }

    /// <summary>
    /// Row ID is combo plus one, so the default combo 0 reads row 1 and combo 2 reads row 3.
    /// </summary>
    public float WeekMultiplier(int combo = 0)
    {
        return DailyRewardEntry(combo + 1).GetFloat("week_multiplier");
    }

    public bool IsDailyRewardDataReady
    {
        get { return _IsDailyRewardReady; }
    }

    #endregion

    #region Difficulty Management

    public void GenerateDifficultyData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_DifficultyFileName, out _DifficultyData);
        }
        else
        {
            StartCoroutine(LoadDifficultyData(url));
        }
    }

    /// <summary>
    /// Rebuilds DifficultyModder for the coming race from the daily quest race info or from a table
    /// row. It then derives the three differences that GetDifficulty interpolates between. In free
    /// mode, and in daily races without KIllSwitch.dailyUpdate, it returns early and leaves
    /// DifficultyModder untouched; Difficulty.GetDifficulty returns a flat 1 in those same modes.
    /// </summary>
    public void CreateDifficultyData()
    {
        if ((Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate) ||
            Global.playModeType == Global.PlayModeType.free_mode)
        {
            return;
        }

        // Daily races with the update switch on take every parameter from DailyQuestsManager, and
        // the mission info is fetched again for each field.
        if (Global.playModeType == Global.PlayModeType.daily_race && KIllSwitch.dailyUpdate)
        {
            DifficultyModder = new Difficulty();
            DifficultyModder.InitDistance =
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x1;
            
            // Random offset in [-y, y], rounded. With y = 100, a roll of -0.37 gives -37, which
            // shortens both the calm opening of the curve and the cycle total.
            DifficultyModder.RandomDistance =
                Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * DailyQuestsManager
                                      .GetDailyQuestMissionInfo().dailyQuestRaceInfo.y);
            DifficultyModder.PeakDistance =
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x2;
            
            DifficultyModder.RelapseDistance =
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.x3;
            
            // Length of one curve cycle. With x1 1000, random -37, x2 200 and x3 200 it is 1363.
            // GetDifficulty repeats the curve every TotalDistance units.
            DifficultyModder.TotalDistance = 
                DifficultyModder.InitDistance + 
                DifficultyModder.RandomDistance + 
                DifficultyModder.PeakDistance +
                DifficultyModder.RelapseDistance;
            
            DifficultyModder.InitDifficulty = 
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z1;
            
            DifficultyModder.PeakDifficulty = 
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z2;
            
            DifficultyModder.EndDifficulty =
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.z3;
            
            DifficultyModder.DifficultyBase = DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.zMax;
            
            DifficultyModder.CarsToSpawn =
                DailyQuestsManager.GetDailyQuestMissionInfo().dailyQuestRaceInfo.carSpawnModif;

            // Derived values used by DiffMod. With z1 0.3, z2 0.5 and z3 0.4: Amplitude is 0.2
            // (rise to the peak), DifficultyStep is 0.1 (added per completed cycle) and
            // RelapseStep is 0.1 (drop from peak to end).
            DifficultyModder.Amplitude =
                DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;

            DifficultyModder.DifficultyStep =
                DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;

            DifficultyModder.RelapseStep =
                DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;


        }
        else
        {
            DifficultyModder = new Difficulty();

            // Story mode uses the stage_difficulty row of the current stage. Other modes use the
            // difficulty row whose ID equals the play mode number. Both tables are read with the
            // same x1..x3, y and z column names.
            var activeDifficultyData =
                Global.isStoryMode ? StageDifficultyEntry(StageController.s_currentStageID) : DifficultyEntry;

            DifficultyModder.InitDistance =
                activeDifficultyData.GetInt("x1");

            DifficultyModder.RandomDistance =
                Mathf.RoundToInt(UnityEngine.Random.Range(-1f, 1f) * activeDifficultyData.GetInt("y"));

            DifficultyModder.PeakDistance =
                activeDifficultyData.GetInt("x2");

            DifficultyModder.RelapseDistance =
                activeDifficultyData.GetInt("x3");

            DifficultyModder.TotalDistance =
                DifficultyModder.InitDistance + DifficultyModder.RandomDistance +
                DifficultyModder.PeakDistance + DifficultyModder.RelapseDistance;

            DifficultyModder.InitDifficulty =
                activeDifficultyData.GetFloat("z1");

            DifficultyModder.PeakDifficulty =
                activeDifficultyData.GetFloat("z2");
            DifficultyModder.EndDifficulty =
                activeDifficultyData.GetFloat("z3");
            
            DifficultyModder.DifficultyBase =
                activeDifficultyData.GetFloat("z_max");


            // car_spawn_modif is a ';' list turned into an int array. GetCarToSpawnCount indexes
            // it directly, so callers must keep indexes within its length.
            DifficultyModder.CarsToSpawn = activeDifficultyData.GetInts("car_spawn_modif");

            DifficultyModder.Amplitude =
                DifficultyModder.PeakDifficulty - DifficultyModder.InitDifficulty;

            DifficultyModder.DifficultyStep =
                DifficultyModder.EndDifficulty - DifficultyModder.InitDifficulty;

            DifficultyModder.RelapseStep =
                DifficultyModder.PeakDifficulty - DifficultyModder.EndDifficulty;
        }
    }

    public float GetDifficulty(int distance)
    {
        return DifficultyModder.GetDifficulty(distance);
    }

    public int GetCarToSpawnCount(int idx)
    {
        return DifficultyModder.CarsToSpawn[idx];
    }

    #endregion

    #region First Multiplayer Management

    public void GenerateFirstMultiplayerData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_FirstMultiplayerFileName, out _FirstMultiplayerData);
        }
        else
        {
            StartCoroutine(nameof(LoadFirstMultiplayerData), url);
        }
    }

    /// <summary>
    /// Picks a random row among those whose ID equals id. When none match, it uses the ID of the
    /// last row, in table order, whose ID is below id: with rows 1, 1, 3, 5, a request for 4 falls
    /// back to ID 3. If no lower row exists, Last throws, and GetFirstMultiplayer catches that.
    /// </summary>
    private TSVData FirstMultiplayerData(int id)
    {
        List<TSVData> Result = _FirstMultiplayerData.Where(md => md.ID == id).ToList();
        if (Result.Count() == 0)
        {
            var newID = _FirstMultiplayerData.Where(md => md.ID < id).ToList().Last().ID;
            Result = _FirstMultiplayerData.Where(md => md.ID == newID).ToList();
                    
            }

        // Integer Random.Range excludes its upper bound, so every matching row can be chosen and
        // the index never reaches Result.Count.
        return Result[UnityEngine.Random.Range(0, Result.Count)];
        }

    /// <summary>
    /// Fills the scripted opponent data for a stage's first multiplayer race. Any failure, from a
    /// missing row to a number that will not parse, sets every out value to null instead of
    /// throwing.
    /// </summary>
    public void GetFirstMultiplayer(int stageID, out int? carID, out int? motoPower, out float? raceTime,
        out int? endTime, out string crashTime, out string botId, out string pos)
    {
        try
        {
            TSVData data = FirstMultiplayerData(stageID);

            carID = data.GetInt("car_id");
            motoPower = data.GetInt("moto_power");
            raceTime = data.GetFloat("stage_race_time");
            endTime = data.GetInt("death_time");
            crashTime = data.GetString("crash_time");
            botId = data.GetString("bot_id");
            pos = data.GetString("leaderboar_pos");
        }
        catch
        {
            carID = motoPower = endTime = default(int?);
            raceTime = default(float?);
            pos = botId = crashTime = default(string);
        }
    }

    #endregion

    #region Maps

    public void GenerateMapsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MapsFileName, out _MapsData);
        }
        else
        {
            StartCoroutine(nameof(LoadMapsData), url);
        }
    }

    public int MapPrice(int id)
    {
        return MapsEntry(id).GetInt("map_price");
    }

    public float LineWidth(int mapID)
    {
        return MapsEntry(mapID).GetFloat("line_width");
    }

    public float Curb(int mapID)
    {
        return MapsEntry(mapID).GetFloat("curb");
    }

    #endregion

    #region Multiplayer Management

    public void GenerateMultiplayerData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MultiplayerFileName, out _MultiplayerData);
        }
        else
        {
            StartCoroutine(nameof(LoadMultiplayerData), url);
        }
    }

    /// <summary>
    /// Rebuilds the leaderboard cache from every multiplayer row, parsing id_stage and opponent_pos
    /// into min/max ranges. It returns the same list it stores.
    /// </summary>
    public List<MultiplayerDataLeaderboard> LoadMultiplayerDataLeaderboard()
    {
        LeaderboardObject = new List<MultiplayerDataLeaderboard>();

        foreach (TSVData e in _MultiplayerData)
        {
            LeaderboardObject.Add(new MultiplayerDataLeaderboard(e.ID, e.GetString("id_stage"), e.GetString("opponent_pos")));
        }

        return LeaderboardObject;
    }

    /// <summary>
    /// Returns the ID of the leaderboard row whose stage range contains id, ends included, or 0 if
    /// none does. For example, ranges "1;5" and "6;10" map stage 6 to the second row.
    /// SingleOrDefault throws if two ranges both contain id.
    /// </summary>
    public int getLeaderboardStage(int id)
    {
        if (LeaderboardObject == null)
        {
            LeaderboardObject = LoadMultiplayerDataLeaderboard();
        }

        MultiplayerDataLeaderboard result =
            LeaderboardObject.Where(
                    x => x.id_stage_min <= id
                         && x.id_stage_max >= id)
                .SingleOrDefault();

        return result != null ? result.id_leaderboard : 0;
    }

    #endregion

    #region Multiplayer Avatar Management

    public void GenerateMultiplayerAvatarData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
        }
        else
        {
            StartCoroutine(nameof(LoadMultiplayerAvatarData), url);
        }
    }

    private TSVData MultiplayerAvatarData(int id)
    {
        // First throws when no avatar row has this ID. The public getter that wraps it catches
        // this, but GetAvatarName does not.
        return _MultiplayerAvatarData.First(md => md.ID == id);
    }

    public string GetAvatarName(int id)
    {
        return MultiplayerAvatarData(id).GetString("avatar_name");
    }

    public string GetAvatarFileName(int? id)
    {
        try
        {
            // A null id makes the int cast throw. That, a missing row, and any other failure are
            // caught and turn into a null result.
            return MultiplayerAvatarData((int)id).GetString("avatar_file");
        }
        catch
        {
            return null;
        }
    }

    #endregion

    #region Multiplayer Bot Management

    public void GenerateMultiplayerBotData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MultiplayerBotFileName, out _MultiplayerBotData);
        }
        else
        {
            StartCoroutine(nameof(LoadMultiplayerBotData), url);
        }
    }

    public void GetMultiplayerBot(int? botId, out string botNameID, out string botAvatarID)
    {
        try
        {
            // Same handling as the avatar lookup: a null botId or a missing row sets both outputs
            // to null.
            TSVData data = MultiplayerBotData((int)botId);
            botNameID = data.GetString("bot_name");
            botAvatarID = data.GetString("id_bot_avatar");
        }
        catch
        {
            botNameID = botAvatarID = default(string);
        }
    }

    #endregion

    #region Multiplayer Name Management

    public void GenerateMultiplayerNameData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MultiplayerNameFileName, out _MultiplayerNameData);
        }
        else
        {
            StartCoroutine(nameof(LoadMultiplayerNameData), url);
        }
    }

    private TSVData MultiplayerNameData(int id)
    {
        return _MultiplayerNameData.First(md => md.ID == id);
    }

    public string GetMultiplayerName(int? id)
    {
        try
        {
            return MultiplayerNameData((int)id).GetString("name_bot");
        }
        catch
        {
            return null;
        }
    }

    #endregion

    #region Multiplayer Pin Movement Management

    public void GenerateMultiplayerPinMovementData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
        }
        else
        {
            StartCoroutine(nameof(LoadMultiplayerPinMovementData), url);
        }
    }

    private TSVData MultiplayerPinMovementData(int id)
    {
        return _MultiplayerPinMovementData.First(md => md.ID == id);
    }

    public void GetPinMovement(int id, out string timeToMove, out string turnSpeed)
    {
        // Unlike the avatar, bot and name lookups, this one has no catch, so a missing id throws
        // to the caller.
        TSVData data = MultiplayerPinMovementData(id);
        timeToMove = data.GetString("time_to_move");
        turnSpeed = data.GetString("turn_speed");
    }

    #endregion

    #region One Wheel

    public void GenerateOneWheelData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_OneWheelFileName, out _OneWheelData);
        }
        else
        {
            StartCoroutine(nameof(LoadOneWheelData), url);
        }
    }

    private TSVData OneWheelDataEntry
    {
        // The one-wheel row is chosen by the current play mode number, so every one-wheel value
        // follows Global.playModeType at the moment it is read.
        get { return _OneWheelData.First(sd => sd.ID == (int) Global.playModeType); }
    }

    public int OneWheelCashDistance
    {
        get { return OneWheelDataEntry.GetInt("one_wheel_cash_distance"); }
    }

    public int OneWheelCashNearMiss
    {
        get { return OneWheelDataEntry.GetInt("one_wheel_cash_near_miss"); }
    }

    public int OneWheelCashFast
    {
        get { return OneWheelDataEntry.GetInt("one_wheel_cash_fast"); }
    }

    public int OneWheelCashWrongWay
    {
        get { return OneWheelDataEntry.GetInt("cash_wrong_way"); }
    }

    public float OneWheelSpeedingScoreMod
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_speeding_score"); }
    }

    public float OneWheelWrongWayScoreMod
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_wrong_way_score"); }
    }

    public float OneWheelNearMissScoreMod
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_near_miss_score"); }
    }

    public float OneWheelCooldown
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_cooldown"); }
    }

    public float OneWheelMinimalSpeed
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_minimal_speed"); }
    }

    public float OneWheelDuration
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_duration"); }
    }

    public float OneWheelBrakingMod
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_braking_modif"); }
    }

    public float OneWheelTurnMod
    {
        get { return OneWheelDataEntry.GetFloat("one_wheel_turn_angle"); }
    }

    #endregion

    #region Popup Management

    public void GeneratePopupData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_PopupFileName, out _PopupData);
        }
        else
        {
            StartCoroutine(nameof(LoadPopupData), url);
        }
    }

    public int PopupLabelID(int popupOrder, int currencyType)
    {
        // Popup rows are keyed by popup order and currency_type together. First throws when that
        // pair has no row.
        return PopupEntry(popupOrder, currencyType).GetInt("label");
    }

    public string PopupIapID(int popupOrder, int currencyType)
    {
        return PopupEntry(popupOrder, currencyType).GetString("iap_id");
    }

    public int PopupPurchaseType(int popupOrder, int currencyType)
    {
        // Maps the popup's iap_id to the ID of the shop row that contains that text in any column,
        // through InapOrder.
        return InapOrder(PopupIapID(popupOrder, currencyType));
    }

    #endregion

    #region RubberBanding Management

    public void GenerateRubberBandingData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_RubberBandingFileName, out _RubberBandingData);
        }
        else
        {
            StartCoroutine(LoadRubberBandingData(url));
        }
    }

    /// <summary>
    /// Finds carID's position in the stage's bike_id list and returns the finish_move value at the
    /// same position, or 0 for bikes not listed. For example, bike_id "2;5;7" with finish_move
    /// "10;20;30" gives 20 for bike 5. If finish_move is shorter, the position is clamped to its
    /// last value.
    /// </summary>
    public int GetFinishOffset(int carID, int stageID)
    {
        int Result = 0;

        int[] carsInvolved = GetCarsChangingFinishOffest(stageID);
        int idx = -1;
        for (int i = 0; i < carsInvolved.Length; i++)
        {
            if (carsInvolved[i] == carID)
            {
                idx = i;
                break;
            }
        }

        if (idx != -1)
        {
            Result = RubberBandingEntry(stageID).GetIntFromSplit("finish_move", idx);
        }

        return Result;
    }

    public int[] GetCarsChangingFinishOffest(int stageID)
    {
        return RubberBandingEntry(stageID).GetInts("bike_id");
    }

    #endregion

    #region Sku Management

    public void GenerateSKUData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_SkuFileName, out _SKUData);
        }
        else
        {
            StartCoroutine(nameof(LoadSKUData), url);
        }
    }

    public float IAPPrice(string iapID)
    {
        // Looks up the SKU row by IAP ID string and reads its price as an invariant-culture float.
        return SKUEntry(iapID).GetFloat("iap_price");
    }

    #endregion

    #region Score Management

    public void GenerateScoreData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_ScoreFileName, out _ScoreData);
        }
        else
        {
            StartCoroutine(nameof(LoadScoreData), url);
        }
    }

    private TSVData ScoreDataEntry
    {
        // Score rows are keyed by the current play mode number, like the one-wheel and difficulty
        // tables.
        get { return _ScoreData.First(sd => sd.ID == (int) Global.playModeType); }
    }

    public int SpeedScoreFactor
    {
        get { return ScoreDataEntry.GetInt("speed_score_x"); }
    }

    public int SpeedScoreDivisor
    {
        get { return ScoreDataEntry.GetInt("speed_score_y"); }
    }

    public int SpeedScoreExponent
    {
        get { return ScoreDataEntry.GetInt("speed_score_z"); }
    }

    public int SpeedingDivisor
    {
        get { return ScoreDataEntry.GetInt("speeding_x"); }
    }

    public int SpeedingExponent
    {
        get { return ScoreDataEntry.GetInt("speeding_e"); }
    }

    public int WrongWayExponent
    {
        get { return ScoreDataEntry.GetInt("wrong_way_r"); }
    }

    public int WrongWayDivisor
    {
        get { return ScoreDataEntry.GetInt("wrong_way_t"); }
    }

    public int NearMissBase
    {
        get { return ScoreDataEntry.GetInt("near_miss_y"); }
    }

    public int NearMissComboStep
    {
        get { return ScoreDataEntry.GetInt("near_miss_u"); }
    }

    public int NearMissComboStart
    {
        get { return ScoreDataEntry.GetInt("near_miss_j"); }
    }

    public int OverTakeBase
    {
        get { return ScoreDataEntry.GetInt("over_take_o"); }
    }

    public int OverTakeComboStep
    {
        get { return ScoreDataEntry.GetInt("over_take_p"); }
    }

    public int OverTakeComboStart
    {
        get { return ScoreDataEntry.GetInt("over_take_a"); }
    }

    public float ComboResetTime
    {
        get { return ScoreDataEntry.GetFloat("reset_t"); }
    }

    #endregion

    #region Shop Management

    public void GenerateShopData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_ShopFileName, out _ShopData);
        }
        else
        {
            StartCoroutine(nameof(LoadShopData), url);
        }
    }

    public int InapOrder(string inap_id)
    {
        // Returns the ID of the first shop row that has any entry whose value equals inap_id
        // exactly, in whatever column. First throws when no row contains it.
        return _ShopData.First(sd => sd.entries.FirstOrDefault(e => e.value == inap_id) != null).ID;
    }

    private TSVData ShopDataEntry(int inapID)
    {
        return _ShopData.First(sd => sd.ID == inapID);
    }

    public int HardAmount(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("hard_amount");
    }

    public int SoftAmount(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("soft_amount");
    }

    public string MoneyCostString(int inapID)
    {
        return ShopDataEntry(inapID).GetString("cost_money");
    }

    public bool IsDoubleCash(int inapID)
    {
        // The three flag checks are exclusive because each needs a specific combination of
        // double_cash and no_ads. A product with both flags set is reported only by
        // IsDoubleCashAndNoAds.
        return ShopDataEntry(inapID).GetInt("double_cash") == 1 && ShopDataEntry(inapID).GetInt("no_ads") == 0;
    }

    public bool IsNoAds(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 0;
    }

    public bool IsDoubleCashAndNoAds(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("no_ads") == 1 && ShopDataEntry(inapID).GetInt("double_cash") == 1;
    }

    public int SKUProduktID(int inapID)
    {
        return ShopDataEntry(inapID).GetInt("sku_product_id");
    }

    public int LabelID(int id)
    {
        return ShopDataEntry(id).GetInt("label");
    }

    private void UpdateCashAmounts()
    {
    }

    #endregion

    #region Stage Difficulty Management

    public void GenerateStageDifficultyData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageDifficultyFileName, out _StageDifficultyData);
        }
        else
        {
            StartCoroutine(LoadStageDifficultyData(url));
        }
    }

    public Global.PlayModeType StagePlayMode(int stageID)
    {
        // The stored number is cast to the enum without a range check, so the table must use the
        // enum's numeric values.
        return (Global.PlayModeType) StageDifficultyEntry(stageID).GetInt("stage_mode");
    }

    public Global.SceneType StageSceneType(int stageID)
    {
        return (Global.SceneType) StageDifficultyEntry(stageID).GetInt("stage_map_id");
    }

    public float StageInitTime(int stageID)
    {
        return StageDifficultyEntry(stageID).GetFloat("stage_starting_time");
    }

    public float StageFinishDistance(int stageID)
    {
        return StageDifficultyEntry(stageID).GetFloat("finish_distance");
    }

    /// <summary> ; is used to split </summary>
    public float[] TimeGatesDistances(int stageID)
    {
        // Returns every ';'-separated value in order. A missing column yields a single 0.
        return StageDifficultyEntry(stageID).GetFloats("timepoint_distance");
    }

    /// <summary> ; is used to split </summary>
    public float[] TimeGateBonus(int stageID)
    {
        return StageDifficultyEntry(stageID).GetFloats("timepoint_time");
    }

    /// <summary> can watch the video </summary>
    public bool CanVideoRevive(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("video_continue_condition") == 1;
    }

    public int ReviveHardCost(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("premium_continuation_cost");
    }

    /// <summary> time the user receives after spending hard currency </summary>
    public int StageReviveTime(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("stage_additional_time");
    }

    /// <summary> power required to win the mode </summary>
    public int StageGearRecommended(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("stage_power");
    }

    public int GetTimeOfDay(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("time_of_day");
    }

    public int GetWeatherID(int stageID)
    {
        return StageDifficultyEntry(stageID).GetInt("weather_stage");
    }

    private TSVData StageDifficultyEntry(int id)
    {
        return _StageDifficultyData.First(md => md.ID == id);
    }

    /// <summary>
    /// Counts rows, not the highest stage ID, so gaps in stage IDs make the two differ.
    /// </summary>
    public int StagesCount
    {
        get { return _StageDifficultyData.Count; }
    }

    #endregion

    #region Stage Missions Management

    public void GenerateStageMissionsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageMissionsFileName, out _StageMissionsData);
        }
        else
        {
            StartCoroutine(nameof(LoadStageMissionsData), url);
        }
    }

    public StageMission MissionOvertake(int stageID)
    {
        // Builds the mission from its target and reward columns. The stage row is looked up once
        // per column.
        return new StageMission(MissionType.OVERTAKE,
            StageMissionsEntry(stageID).GetInt("overtake_mission"),
            StageMissionsEntry(stageID).GetInt("overtake_mission_reward")
        );
    }

    public StageMission MissionOneWheel(int stageID)
    {
        return new StageMission(
            MissionType.ONE_WHEEL,
            StageMissionsEntry(stageID).GetInt("one_wheel_mission"),
            StageMissionsEntry(stageID).GetInt("one_wheel_mission_reward")
        );
    }

    public StageMission MissionWrongWay(int stageID)
    {
        return new StageMission(
            MissionType.WRONG_WAY,
            StageMissionsEntry(stageID).GetFloat("wrong_way_mission"),
            StageMissionsEntry(stageID).GetInt("wrong_way_mission_reward")
        );
    }

    #endregion

    #region Stage Stars Management

    public void GenerateStageStarsData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StageStarsFileName, out _StageStarsData);
        }
        else
        {
            StartCoroutine(nameof(LoadStageStarsData), url);
        }
    }
    
    /// <summary>
    /// Thresholds are compared with strict greater-than, from three stars down. With 30, 20 and 10,
    /// 25 seconds left gives 2 stars and exactly 20 gives 1. The column names must match the table
    /// as written, including three_time_star.
    /// </summary>
    public int GetStars(int stageID, float timeLeft)
    {
        if (timeLeft > StageStarsEntry(stageID).GetFloat("three_time_star"))
        {
            return 3;
        }
        
        if (timeLeft > StageStarsEntry(stageID).GetFloat("two_star_time"))
        {
            return 2;
        }
        
        if (timeLeft > StageStarsEntry(stageID).GetFloat("one_star_time"))
        {
            return 1;
        }
        
        return 0;     
    }

    public int GetReward(int stageID, int starsCount)
    {
        // Star counts other than 1, 2 or 3 give a reward of 0.
        if (starsCount == 3)
        {
            return StageStarsEntry(stageID).GetInt("three_star_reward");
        }
        
        if (starsCount == 2)
        {
            return StageStarsEntry(stageID).GetInt("two_star_reward");
        }
        
        if (starsCount == 1)
        {
            return StageStarsEntry(stageID).GetInt("one_star_reward");
        }

        return 0;
    }

    public int GetRewardForRepeating(int stageID, int starsCount)
    {
        // Same mapping as GetReward but from the repeat_ columns. Counts outside 1..3 give 0.
        if (starsCount == 3)
        {
            return StageStarsEntry(stageID).GetInt("repeat_three_star_reward");
        }
        
        if (starsCount == 2)
        {
            return StageStarsEntry(stageID).GetInt("repeat_two_star_reward");
        }
        
        if (starsCount == 1)
        {
            return StageStarsEntry(stageID).GetInt("repeat_one_star_reward");
        }

        return 0;
    }

    #endregion

    #region Starter Packs

    public void GenerateStarterPacksData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        }
        else
        {
            StartCoroutine(nameof(LoadStarterPacksData), url);
        }
    }

    /// <summary>
    /// Chooses the starter pack to offer now and records it through SetHideDate. It weighs two
    /// candidates: the pack last shown (or the next one whose car is still locked), and the
    /// highest-ID pack that currently qualifies. It keeps whichever has the larger ID, and returns
    /// null when neither exists.
    /// </summary>
    public StarterPack GetAvailablePack()
    {
        if (_StarterPacksList.Count == 0)
        {
            return null;
        }

        // The stored shown-pack ID minus one is used as a list index, which lines up when each
        // pack's ID is its list position plus one. An unset key gives -1, meaning no pack has been
        // shown yet.
        int shownPackId = PlayerPrefs.GetInt("shownPackId", 0) - 1;

        StarterPack candidatePack = null;
        // storyProgress minus one. The filter below adds the one back, so a pack qualifies when
        // its stage is at most storyProgress.
        int progress = PlayerPrefs.GetInt("storyProgress", 0) - 1;
        int lastpackId = PlayerPrefs.GetInt("lastPackId", 0);
        
        // Qualifying offers: the pack's car is not yet available, the session and race minimums
        // are met, the ID is above lastPackId, and the stage is unlocked. Sorting by descending ID
        // puts the newest first.
        var offersList = new List<StarterPack>(_StarterPacksList
            .FindAll(spl => CarInfo.IsAvailable(CarsData.instance.cars[spl.CarOrder]) == false && spl.MinimalSessions <= Global.SessionsCount && spl.MinimalRaces <= Global.RacesPlayed && spl.ID > lastpackId && spl.MinimalStageUnlocked <= progress + 1)
            .OrderByDescending(spl => spl.ID));

        var lastAvailablePack = offersList.FirstOrDefault();

        if (shownPackId < _StarterPacksList.Count)
        {
            candidatePack = shownPackId == -1 ? lastAvailablePack : _StarterPacksList[shownPackId];

            // If the car of the previously shown pack is already available, scan forward from that
            // position for the first pack whose car is still locked. If there is none, drop the
            // candidate.
            if (candidatePack != null && CarInfo.IsAvailable(CarsData.instance.cars[candidatePack.CarOrder]))
            {
                var shouldResetOrder = false;

                for (int i = shownPackId; i < _StarterPacksList.Count; i++)
                {
                    candidatePack = _StarterPacksList[i];

                    if (CarInfo.IsAvailable(CarsData.instance.cars[candidatePack.CarOrder]) == false)
                    {
                        shouldResetOrder = true;
                        break;
                    }
                }

                if (shouldResetOrder == false)
                {
                    candidatePack = null;
                }
            }
        }

        // The newest qualifying pack replaces the candidate when there is no candidate or when it
        // has a higher ID. For example, a still-valid shown pack with ID 2 and a qualifying pack
        // with ID 4 give pack 4.
        if (lastAvailablePack != null && (candidatePack == null || lastAvailablePack.ID > candidatePack.ID))
        {
            candidatePack = lastAvailablePack;
        }


        if (candidatePack != null)
        {
            candidatePack.SetHideDate();
        }

        return candidatePack;
    }

    public StarterPack GetAvailablePack(int id)
    {
        // id is a list position, not a pack ID. Positions at or past the end give null.
        if (_StarterPacksList.Count <= id)
        {
            return null;
        }

        return _StarterPacksList[id];
    }

    #region Implementation

    private IEnumerator LoadStarterPacksData(string url)
    {
        // _StarterPacksReady goes false before the download and returns to true only inside
        // GeneratePacksList, so IsPackListReady stays false while the request is pending.
        _StarterPacksReady = false;
        yield return StartCoroutine(LoadURL(string.Format(url, _StarterPackGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        }
        else
        {
            LoadFromFile(_StarterPackFileName, out _StarterPacksData, GeneratePacksList);
        }
    }

    /// <summary>
    /// Rebuilds the pack list from the parsed rows in table order. IAPPrice reads _SKUData, so the
    /// SKU table must be loaded first. GenerateData loads SKU before starter packs, and on the
    /// Resources path each load finishes before the next one starts.
    /// </summary>
    private void GeneratePacksList()
    {
        _StarterPacksList.Clear();

        foreach (TSVData pd in _StarterPacksData)
        {
            StarterPack newPack = new StarterPack();
            newPack.ID = pd.ID;
            newPack.MinimalSessions = pd.GetInt("min_session");
            newPack.MinimalRaces = pd.GetInt("min_games");
            newPack.MinimalStageUnlocked = pd.GetInt("starter_pack_stage_id");
            newPack.Balance = pd.GetFloat("min_game_balance");
            // pack_duration is in whole hours: 24 gives a one-day TimeSpan.
            newPack.DisplayDuration = new TimeSpan(pd.GetInt("pack_duration"), 0, 0);

            newPack.CarOrder = pd.GetInt("car_model_id");
            newPack.ExtraLife = pd.GetInt("extra_life_amount");
            newPack.DoubleCash = pd.GetInt("double_cash");
            newPack.NoAds = pd.GetInt("no_ads");

            newPack.NearMissBonus = pd.GetFloat("near_miss_bonus_amount");
            newPack.SpeedingBonus = pd.GetFloat("speeding_bonus_amount");
            newPack.WrongWayBonus = pd.GetFloat("wrong_way_amount");

            newPack.CashAmount = pd.GetInt("cash_amount");

            newPack.SKU = pd.GetString("pack_sku");
            newPack.IAPID = pd.GetString("iap_id");
            newPack.Price = IAPPrice(newPack.IAPID);

            newPack.HardAmount = pd.GetInt("premium_amount");

            _StarterPacksList.Add(newPack);
        }

        _StarterPacksReady = true;
    }

    private TSVData StarterPacksEntry(int ID)
    {
        return _StarterPacksData.First(spd => spd.ID == ID);
    }

    public bool IsPackListReady
    {
        get { return _StarterPacksReady; }
    }

    #endregion

    #endregion

    #region Steering Management

    public void GenerateSteeringData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_SteeringFileName, out _SteeringData, () =>
            {
                _IsSteeringReady = true;
            });
        }
        else
        {
            StartCoroutine(nameof(LoadSteeringData), url);
        }
    }

    public int GetGearsCount(int carID)
    {
        // velocity lists gear boundaries, so the gear count is one less than the number of values:
        // "0;60;120;180" gives 3 gears.
        return SteeringDataEntry(carID).GetValuesCount("velocity") - 1;
    }

    public float GetTurnSpeed(int carID)
    {
        return SteeringDataEntry(carID).GetFloat("turn_speed");
    }

    public float GetTurnSpeed(int carID, int level)
    {
        return SteeringDataEntry(carID).GetFloatFromSplit("turn_speed", level);
    }

    public int GetVelocityMin(int carID, int gearID)
    {
        // Gear n runs from boundary n to boundary n+1. With "0;60;120;180", gear 1 spans 60 to
        // 120. gearID is clamped to 0..gear count here, and GetVelocityMax's n+1 is clamped inside
        // GetIntFromSplit, so gear 3 or above gives 180 to 180.
        gearID = Mathf.Clamp(gearID, 0, GetGearsCount(carID));
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID);
    }

    public int GetVelocityMax(int carID, int gearID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", gearID + 1);
    }

    public int GetVelocityCarsMax(int carID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("velocity", 100);
    }

    public float GetTimeToMax(int carID, int gearID)
    {
        return SteeringDataEntry(carID).GetFloatFromSplit("time_to_max", gearID);
    }

    public int GetBrakeVelocityMin(int carID)
    {
        // Brake velocity is read from the first position of brake_vel here, and from the last
        // position in GetBrakeVelocityMax.
        return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 0);
    }

    public int GetBrakeVelocityMax(int carID)
    {
        return SteeringDataEntry(carID).GetIntFromSplit("brake_vel", 100);
    }

    public float GetBrakeTime(int carID)
    {
        return SteeringDataEntry(carID).GetFloat("time_to_brake");
    }

    private TSVData SteeringDataEntry(int carID)
    {
        // Rows are keyed by car ID and steering_type together. The type comes from the PlayerPrefs
        // key steering, which is 0 when unset, so changing that setting switches rows on the next
        // call.
        return _SteeringData.First(sd => sd.ID == carID && sd.GetInt("steering_type") == PlayerPrefs.GetInt("steering"));
    }

    public bool IsSteeringDataReady
    {
        get { return _IsSteeringReady; }
    }

    #endregion

    #region Traffic Management

    public void GenerateTrafficData(string url)
    {
        if (url == string.Empty)
        {
            LoadFromResources(_TrafficFileName, out _TrafficData);
        }
        else
        {
            StartCoroutine(nameof(LoadTrafficData), url);
        }
    }

    public int GetSpawnModNum(int ID = 0)
    {
        return GetTrafficEntry(ID).GetInt("car_spawn_mod_num");
    }

    public float GetSpawnChanceMod(int ID = 0)
    {
        return GetTrafficEntry(ID).GetFloat("car_spawn_chance_mod");
    }

    public float GetSpawnPeriod(int currentSpeed)
    {
        // Only the first spawn table entry sets the period. Speeds up to periodDiffSpeed give
        // spawnTime1, up to periodDiffSpeed2 give spawnTime2, and faster speeds give spawnTime3.
        // With thresholds 100 and 130, speed 120 gives spawnTime2. CreateSpawnCarsTable must have
        // produced at least one entry.
        if (currentSpeed <= SpawnCarsList[0].periodDiffSpeed)
        {
            return SpawnCarsList[0].spawnTime1;
        }
        else if (currentSpeed <= SpawnCarsList[0].periodDiffSpeed2)
        {
            return SpawnCarsList[0].spawnTime2;
        }

        return SpawnCarsList[0].spawnTime3;
    }

    public float GetSpawnChance(int ID = 0)
    {
        // GetTrafficEntry uses FirstOrDefault, so when no row matches both ID and the current race
        // mode this returns 0.
        if (GetTrafficEntry(ID) == null)
        {
            return 0f;
        }

        return GetTrafficEntry(ID).GetFloat("spawn_chance");
    }

    /// <summary>
    /// Rebuilds the spawn table from the traffic rows whose race_mode equals the current play mode,
    /// in table order, with every counter at 0. Call it after the mode changes and before
    /// GetCarIDToSpawn, GetSpawnPeriod or GetSpawnDistanceMod.
    /// </summary>
    public void CreateSpawnCarsTable()
    {
        SpawnCarsList.Clear();

        // Free mode scales periods and distances by 1.5 minus the traffic setting. The default 0.5
        // keeps them at 1.0, traffic 1.0 halves them to 0.5, and 0 stretches them to 1.5. Other
        // modes use 1.0.
        var periodScale = (Global.playModeType != Global.PlayModeType.free_mode) ? 1.0f : (1.5f - PlayerPrefs.GetFloat("traffic", 0.5f));
        var distanceScale = (Global.playModeType != Global.PlayModeType.free_mode) ? 1.0f : (1.5f - PlayerPrefs.GetFloat("traffic", 0.5f));

        foreach (TSVData td in _TrafficData)
        {
            if (td.GetInt("race_mode") == (int) Global.playModeType)
            {
                SpawningCar newCar = new SpawningCar();

                newCar.defaultSpawnChance = td.GetFloat("spawn_chance");
                newCar.spawnModNum = td.GetInt("car_spawn_mod_num");
                newCar.spawnChanceMod = td.GetFloat("car_spawn_chance_mod");
                newCar.counter = 0;

                newCar.distanceDiffSpeed = td.GetInt("car_spawn_mod_speed");
                newCar.spawnDistanceMod1 = distanceScale * td.GetFloat("car_spawn_distance");
                newCar.spawnDistanceMod2 = distanceScale * td.GetFloat("car_spawn_distance2");

                newCar.periodDiffSpeed = td.GetInt("spawn_period_mod_speed");
                newCar.periodDiffSpeed2 = td.GetInt("spawn_period_mod_speed2");

                newCar.spawnTime1 = periodScale * td.GetFloat("spawn_period");
                newCar.spawnTime2 = periodScale * td.GetFloat("spawn_period2");
                newCar.spawnTime3 = periodScale * td.GetFloat("spawn_period3");

                newCar.isTruck = td.GetInt("truck") == 1;
                newCar.truckSpawnBlock = td.GetInt("truck_not_spawn");

                SpawnCarsList.Add(newCar);
            }
        }
    }

    /// <summary>
    /// Weighted pick over the spawn table. randomNumber is compared with a running sum of the
    /// current weights. The first entry with a positive weight whose running sum reaches
    /// randomNumber wins, and its position is returned. A number above the total weight returns 0.
    /// </summary>
    public int GetCarIDToSpawn(float randomNumber)
    {
        if (randomNumber > SpawnListTotalChance)
        {
            return 0;
        }

        float total = 0f;
        int counter = 0;
        int resultID = -1;
        foreach (SpawningCar sc in SpawnCarsList)
        {
            // An entry's weight is spawnChanceMod while its counter is non-zero, and
            // defaultSpawnChance otherwise. Every call then counts each counter down by one,
            // stopping at 0.
            float workNumber = (sc.counter != 0) ? sc.spawnChanceMod : sc.defaultSpawnChance;
            sc.counter = Mathf.Max(0, sc.counter - 1);

            total += workNumber;

            // Example: weights 0.5, 0.3 and 0.2 with randomNumber 0.6 give running sums 0.5, 0.8
            // and 1.0, so position 1 is picked. The winner's counter is set to spawnModNum after
            // its own decrement, so its modified chance lasts that many later calls.
            if (workNumber > 0 && total >= randomNumber && resultID == -1)
            {
                sc.counter = sc.spawnModNum;
                resultID = counter;
            }
            else
            {
                // counter counts the entries passed before the pick, so it equals the winner's
                // position when resultID is set. Increments after that are never read.
                counter++;
            }
        }

        // Picking a truck sets the counter of every truck, the winner included, to the winner's
        // truckSpawnBlock. All trucks then use spawnChanceMod for that many calls.
        if (SpawnCarsList[resultID].isTruck)
        {
            foreach (SpawningCar sc in SpawnCarsList)
            {
                if (sc.isTruck)
                {
                    sc.counter = SpawnCarsList[resultID].truckSpawnBlock;
                }
            }
        }

        return resultID;
    }

    /// <summary>
    /// carID is the spawn table position returned by GetCarIDToSpawn, not a row ID. Speeds up to
    /// distanceDiffSpeed use the first distance modifier.
    /// </summary>
    public float GetSpawnDistanceMod(int carID, int currentSpeed)
    {
        if (currentSpeed <= SpawnCarsList[carID].distanceDiffSpeed)
        {
            return SpawnCarsList[carID].spawnDistanceMod1;
        }

        return SpawnCarsList[carID].spawnDistanceMod2;
    }

    #endregion

    #endregion

    #region [Properties]

    public float SpawnDistanceMod
    {
        // These three properties read traffic row index 0 regardless of play mode, and without the
        // free-mode scaling applied by CreateSpawnCarsTable.
        get { return _TrafficData[0].GetFloat("car_spawn_distance"); }
    }

    public float PlayerSpeedSpawn
    {
        get { return _TrafficData[0].GetFloat("player_speed_spawn"); }
    }

    public float SpawnPeriod
    {
        get { return _TrafficData[0].GetFloat("spawn_period"); }
    }

    public int SpawnListSize
    {
        get { return SpawnCarsList.Count; }
    }

    public float SpawnListTotalChance
    {
        get
        {
            // Sums the same weights GetCarIDToSpawn uses, so a randomNumber drawn from [0, total]
            // always lands on an entry.
            return SpawnCarsList.Sum(
                c => (c.counter != 0) ? c.spawnChanceMod : c.defaultSpawnChance);
        }
    }

    #endregion

    #region [Private Methods]

    #region Generics

    /// <summary>
    /// Keeps the first instance alive across scene loads. Any later copy destroys its own
    /// GameObject, so only one manager ever loads tables.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // The session count is raised before any table loads, which precedes starter pack checks
        // against Global.SessionsCount.
        Global.IncreaseSessionCount();
        GenerateData();
    }

    #endregion

    #region Data Management

    public void DownloadData()
    {
        // Passes an empty url, so every table is parsed again from Resources on the spot rather
        // than downloaded.
        GenerateData(string.Empty);
    }

    /// <summary>
    /// Loads all tables in this order. On the Resources path each load completes before the next
    /// begins, so SKU data is ready for GeneratePacksList. With a url, each table becomes a
    /// coroutine that waits its turn in the download queue.
    /// </summary>
    private void GenerateData(string url = "")
    {
        GenerateAdsData(url);
        GenerateCarsData(url);
        GenerateDailyRewards(url);
        GenerateSKUData(url);
        GenerateShopData(url);
        GeneratePopupData(url);
        GenerateMapsData(url);
        GenerateCashData(url);
        GenerateSteeringData(url);
        GenerateBuyOrderData(url);
        GenerateTrafficData(url);
        GenerateDifficultyData(url);
        GenerateScoreData(url);
        GenerateCameraAnimationData(url);
        GenerateOneWheelData(url);
        GenerateCurvedWorldData(url);
        GenerateStageDifficultyData(url);
        GenerateStageMissionsData(url);
        GenerateStageStarsData(url);
        GenerateStarterPacksData(url);
        GenerateRubberBandingData(url);
        GenerateMultiplayerData(url);
        GenerateFirstMultiplayerData(url);
        GenerateMultiplayerBotData(url);
        GenerateMultiplayerAvatarData(url);
        GenerateMultiplayerNameData(url);
        GenerateMultiplayerPinMovementData(url);
    }

    #endregion

    #region IO Readers

    /// <summary>
    /// Waits one frame at a time until the queue is empty, then claims it, downloads into _WWW and
    /// frees it. The caller must read _WWW before yielding again, because the next queued download
    /// replaces it.
    /// </summary>
    private IEnumerator LoadURL(string url)
    {
        while (_URLs.Count > 0)
        {
            yield return null;
        }

        _URLs.Add(url);
        _WWW = new WWW(_URLs.First());
        yield return _WWW;
        _URLs.RemoveAt(0);
    }

    /// <summary>
    /// An empty download body falls back to the cached file and then to Resources. A non-empty body
    /// overwrites the cache under persistentDataPath and is parsed. The column limit is passed only
    /// on this path, so the fallback reads every column.
    /// </summary>
    private void LoadFromWWW(string fileName, out List<TSVData> data, Action OnFinished = null, int limit = 0)
    {
        if (string.IsNullOrEmpty(_WWW.text))
        {
            LoadFromFile(fileName, out data, OnFinished);
            return;
        }

        // Splitting on CRLF, CR and LF with RemoveEmptyEntries drops blank lines, so the header
        // position in LoadFile counts non-empty lines only.
        Lines = _WWW.text.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries);
        File.WriteAllText
        (Application.persistentDataPath + "/" + fileName, _WWW.text);

        LoadFile(out data, OnFinished, limit);
    }

    private void LoadFromFile(string fileName, out List<TSVData> data, Action OnFinished = null)
    {
        string filePath = Application.persistentDataPath + "/" + fileName;
        // A cached copy from an earlier download or Resources load takes priority. Resources is
        // the last fallback.
        if (File.Exists(filePath))
        {
            Lines = File.ReadAllText(filePath)
                .Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries);

            LoadFile(out data, OnFinished);
        }
        else
        {
            LoadFromResources(fileName, out data, OnFinished);
        }
    }

    /// <summary>
    /// Loads the Resources text asset named after the file without its extension. It writes the
    /// cache file only when none exists, so an earlier downloaded copy is kept.
    /// </summary>
    private void LoadFromResources(string fileName, out List<TSVData> data, Action OnFinished = null)
    {
        _TextAsset = Resources.Load(Path.GetFileNameWithoutExtension(fileName)) as TextAsset;
        Lines = _TextAsset.text.Split(new[] {"\r\n", "\r", "\n"}, StringSplitOptions.RemoveEmptyEntries);
        if (!File.Exists(Application.persistentDataPath + "/" + fileName))
            File.WriteAllText(Application.persistentDataPath + "/" + fileName, _TextAsset.text);
        LoadFile(out data, OnFinished);
    }
    

    /// <summary>
    /// Parses Lines. The third non-empty line holds the column names and data starts on the fourth;
    /// the first two lines are skipped. Column 0 must parse as an int ID or the row is dropped. The
    /// remaining columns become name/value entries.
    /// </summary>
    private void LoadFile(out List<TSVData> data, Action OnFinished = null, int limit = 0)
    {
        // data is an out parameter bound to a field, so the field points at this new list from
        // here on and already holds every row when OnFinished runs.
        data = new List<TSVData>();
        string[] headers = Lines[2].Split('\t');
        // A limit of 0 means all header columns. A positive limit caps how many columns are read.
        _ValuesCount = (limit == 0) ? headers.Length : limit;

        for (int i = 3; i < Lines.Length; i++)
        {
            string[] columns = Lines[i].Split('\t');

            TSVData row = new TSVData();
            if (int.TryParse(columns[0], out row.ID))
            {
                row.entries = new List<Entry>();
                for (int j = 1; j < _ValuesCount; j++)
                {
                    Entry entry = new Entry();
                    // Blank header cells get the name "Name j" and blank cells get the value "0",
                    // so a column left empty reads as zero, not as missing.
                    entry.name = (!string.IsNullOrEmpty(headers[j])) ? headers[j] : string.Format("Name {0}", j);
                    entry.value = (!string.IsNullOrEmpty(columns[j])) ? columns[j] : "0";
                    row.entries.Add(entry);
                }

                data.Add(row);
            }
        }

        if (OnFinished != null)
        {
            OnFinished();
        }
    }

    #endregion

    #region Ads Management

    /// <summary>
    /// Downloads the ads table by putting _AdsGID into url, then parses it or falls back to the
    /// cache on error, and sets the ready flag either way. The other Load...Data coroutines follow
    /// this pattern; only some of them set a flag.
    /// </summary>
    private IEnumerator LoadAdsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _AdsGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_AdsFileName, out _AdsData);
        }
        else
        {
            LoadFromFile(_AdsFileName, out _AdsData);
        }

        _IsAdManagementReady = true;
    }

    #endregion

    #region Buy Order Management

    private IEnumerator LoadBuyOrderData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _BuyOrderGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_BuyOrderFileName, out _BuyOrderData);
        }
        else
        {
            LoadFromFile(_BuyOrderFileName, out _BuyOrderData);
        }
    }

    #endregion

    #region Camera Animation Management

    private IEnumerator LoadCameraAnimationData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CameraAnimationGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CameraAnimationFileName, out _CameraAnimationData);
        }
        else
        {
            LoadFromFile(_CameraAnimationFileName, out _CameraAnimationData);
        }
    }

    private TSVData CameraAnimationDataEntry(int carID)
    {
        // First throws when no camera row has this car ID, so every camera getter needs a row per
        // car.
        return _CameraAnimationData.First(cad => cad.ID == carID);
    }

    #endregion

    #region Cars Management

    private IEnumerator LoadCarsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CarsGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
        }
        else
        {
            LoadFromFile(_CarsFileName, out _CarsData, CarsData.instance.GenerateCarArray);
        }
    }

    private TSVData CarsDataEntry(int carID)
    {
        return _CarsData.First(c => c.ID == carID);
    }

    /// <summary>
    /// Returns a new array on each call, but the TSVData rows in it are the same objects the
    /// manager holds.
    /// </summary>
    public TSVData[] CarsDataTable
    {
        get { return _CarsData.ToArray(); }
    }

    #endregion

    #region Cash Mode Management

    private IEnumerator LoadCashData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CashGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CashFileName, out _CashData);
        }
        else
        {
            LoadFromFile(_CashFileName, out _CashData);
        }
    }

    private TSVData CashDataEntry(int id)
    {
        return _CashData.First(md => md.ID == id);
    }

    #endregion

    #region Curved World Management

    private IEnumerator LoadCurvedWorldData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _CurvedWorldGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_CurvedWorldFileName, out _CurvedWorldData);
        }
        else
        {
            LoadFromFile(_CurvedWorldFileName, out _CurvedWorldData);
        }
    }

    private TSVData CurvedWorldDataEntry(int ID)
    {
        return _CurvedWorldData.First(cad => cad.ID == ID);
    }

    #endregion

    #region Daily Rewards Management

    private IEnumerator LoadDailyRewardsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _DailyGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_DailyRewardsFileName, out _DailyRewards);
        }
        else
        {
            LoadFromFile(_DailyRewardsFileName, out _DailyRewards);
        }

        _IsDailyRewardReady = true;
    }

    private TSVData DailyRewardEntry(int day)
    {
        
        return _DailyRewards.First(dr => dr.ID == day);
    }

    #endregion

    #region Difficulty Management

    /// <summary>
    /// Distance-based difficulty curve. Each cycle of TotalDistance units stays flat for
    /// InitDistance + RandomDistance, rises by Amplitude over PeakDistance, then eases down over
    /// RelapseDistance. Each completed cycle adds DifficultyStep to the base. The field values are
    /// defaults that CreateDifficultyData overwrites.
    /// </summary>
    [Serializable]
    public class Difficulty
    {
        public int InitDistance = 1000;
        public int RandomDistance = 100;
        public int PeakDistance = 200;
        public int RelapseDistance = 200;
        public int TotalDistance = 1400;

        public float InitDifficulty = 0.3f;
        public float PeakDifficulty = 0.5f;
        public float DifficultyBase = 1.5f;
        public float Amplitude = 0.2f;
        public float EndDifficulty = 0.4f;
        public float DifficultyStep = 0.1f;
        public float RelapseStep = 0.1f;

        public int[] CarsToSpawn = {14, 13, 12, 11, 8, 4, 2};

        /// <summary>
        /// Shared by all Difficulty instances and set on every non-flat GetDifficulty call, so it
        /// holds the last computed level. The flat modes leave it unchanged.
        /// </summary>
        private static float _CurrentDifficulty;

        /// <summary>
        /// 0.0 - 1.0
        /// </summary>
        public static float CurrentDifficulty
        {
            get { return _CurrentDifficulty; }
            private set { _CurrentDifficulty = value; }
        }

        /// <summary>
        /// Returns DifficultyBase minus the clamped level. With the defaults and distance 3000: two
        /// full cycles of 1400 leave 200, DiffMod(200) is 0, the level is 2 × 0.1 + 0.3 = 0.5, and
        /// the result is 1.5 − 0.5 = 1.0.
        /// </summary>
        public float GetDifficulty(int distance)
        {
            if (Global.playModeType == Global.PlayModeType.free_mode ||
                (Global.playModeType == Global.PlayModeType.daily_race && !KIllSwitch.dailyUpdate))
            {
                return 1.0f;
            }

            int baseNum = distance / TotalDistance;
            int relativeDistance = distance % TotalDistance;

            // The level is clamped to 0..1, so the result stays between DifficultyBase − 1 and
            // DifficultyBase. Further cycles stop changing it once the level reaches 1.
            _CurrentDifficulty = Mathf.Clamp01((baseNum * DifficultyStep) + InitDifficulty + DiffMod(relativeDistance));
            return DifficultyBase - _CurrentDifficulty;
        }

        /// <summary>
        /// Offset inside one cycle. With the defaults, stepDistance 1200 lies in the rise window
        /// 1100..1300 and gives Lerp(0, 0.2, 0.5) = 0.1. When TotalDistance equals the sum of the
        /// four parts, as CreateDifficultyData sets it, the last part moves from Amplitude down to
        /// RelapseStep.
        /// </summary>
        private float DiffMod(int stepDistance)
        {
            float Result;

            if (stepDistance < InitDistance + RandomDistance)
            {
                Result = 0.0f;
            }
            else if (stepDistance < InitDistance + RandomDistance + PeakDistance)
            {
                Result = Mathf.Lerp(0.0f, Amplitude, (float) (stepDistance - InitDistance - RandomDistance) / PeakDistance);
            }
            else
            {
                Result = Mathf.Lerp(RelapseStep, Amplitude,
                    (float) (TotalDistance - stepDistance) / RelapseDistance);
            }

            return Result;
        }
    }

    private IEnumerator LoadDifficultyData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _DifficultyGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_DifficultyFileName, out _DifficultyData);
        }
        else
        {
            LoadFromFile(_DifficultyFileName, out _DifficultyData);
        }
    }

    private TSVData DifficultyEntry
    {
        // The difficulty row is chosen by the current play mode number. First throws if the mode
        // has no row.
        get { return _DifficultyData.First(dd => dd.ID == (int) Global.playModeType); }
    }

    #endregion

    #region First Multiplayer Management

    private IEnumerator LoadFirstMultiplayerData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _FirstMultiplayerGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            // Only the download path applies the column limit. The cached-file fallback reads
            // every column.
            LoadFromWWW(_FirstMultiplayerFileName, out _FirstMultiplayerData, null, _LimitColumn);
        }
        else
        {
            LoadFromFile(_FirstMultiplayerFileName, out _FirstMultiplayerData);
        }
    }

    #endregion

    #region Maps Management

    private IEnumerator LoadMapsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MapsGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MapsFileName, out _MapsData);
        }
        else
        {
            LoadFromFile(_MapsFileName, out _MapsData);
        }
    }

    private TSVData MapsEntry(int id)
    {
        return _MapsData.First(md => md.ID == id);
    }

    #endregion

    #region Multiplayer Management

    /// <summary>
    /// One leaderboard row: its ID plus inclusive stage and opponent position ranges, parsed from
    /// ';'-separated text.
    /// </summary>
    public class MultiplayerDataLeaderboard
    {
        public int id_leaderboard;
        public int id_stage_max;
        public int id_stage_min;
        public int opponent_pos_max;
        public int opponent_pos_min;

        public MultiplayerDataLeaderboard(int id_leaderboard, string id_stage, string opponent_pos)
        {
            this.id_leaderboard = id_leaderboard;
            range(id_stage, out id_stage_min, out id_stage_max);
            range(opponent_pos, out opponent_pos_min, out opponent_pos_max);
        }

        /// <summary>
        /// Parses "a;b" into a and b, and a single value into both. A string with three or more
        /// parts uses only its first part for both. Parts that fail to parse become 0, because
        /// TryParse sets its output to 0 on failure.
        /// </summary>
        public void range(string str, out int val1, out int val2)
        {
            string[] strings = str.Split(new string[] {";"}, StringSplitOptions.None);

            if (strings.Length == 2)
            {
                int.TryParse(strings[0], out val1);
                int.TryParse(strings[1], out val2);
            }
            else
            {
                int.TryParse(strings[0], out val1);
                val2 = val1;
            }
        }
    }

    private IEnumerator LoadMultiplayerData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MultiplayerFileName, out _MultiplayerData);
        }
        else
        {
            LoadFromFile(_MultiplayerFileName, out _MultiplayerData);
        }
    }

    #endregion

    #region Multiplayer Avatar Management

    private IEnumerator LoadMultiplayerAvatarData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerAvatarGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
        }
        else
        {
            LoadFromFile(_MultiplayerAvatarFileName, out _MultiplayerAvatarData);
        }
    }

    #endregion

    #region Multiplayer Bot Management

    private IEnumerator LoadMultiplayerBotData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerBotGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MultiplayerBotFileName, out _MultiplayerBotData);
        }
        else
        {
            LoadFromFile(_MultiplayerBotFileName, out _MultiplayerBotData);
        }
    }

    private TSVData MultiplayerBotData(int id)
    {
        return _MultiplayerBotData.First(md => md.ID == id);
    }

    #endregion

    #region Multiplayer Name Management

    private IEnumerator LoadMultiplayerNameData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerNameGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MultiplayerNameFileName, out _MultiplayerNameData);
        }
        else
        {
            LoadFromFile(_MultiplayerNameFileName, out _MultiplayerNameData);
        }
    }

    #endregion

    #region Multiplayer Pin Movement Management

    private IEnumerator LoadMultiplayerPinMovementData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _MultiplayerPinMovementGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
        }
        else
        {
            LoadFromFile(_MultiplayerPinMovementFileName, out _MultiplayerPinMovementData);
        }
    }

    #endregion

    #region One Wheel Management

    private IEnumerator LoadOneWheelData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _OneWheelGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_OneWheelFileName, out _OneWheelData);
        }
        else
        {
            LoadFromFile(_OneWheelFileName, out _OneWheelData);
        }
    }

    #endregion

    #region Popup Management

    private IEnumerator LoadPopupData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _PopupGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_PopupFileName, out _PopupData);
        }
        else
        {
            LoadFromFile(_PopupFileName, out _PopupData);
        }
    }

    private TSVData PopupEntry(int popupOrder, int currencyType)
    {
        // Rows match on popup order and currency_type together. First throws when no row has that
        // pair.
        return _PopupData.First(pd => pd.ID == popupOrder && pd.GetInt("currency_type") == currencyType);
    }

    #endregion

    #region RubberBanding Management

    private IEnumerator LoadRubberBandingData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _RubberBandingGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_RubberBandingFileName, out _RubberBandingData);
        }
        else
        {
            LoadFromFile(_RubberBandingFileName, out _RubberBandingData);
        }

        _ReInitialized = true;
    }

    private TSVData RubberBandingEntry(int id)
    {
        return _RubberBandingData.First(md => md.ID == id);
    }

    #endregion

    #region Sku Management

    private IEnumerator LoadSKUData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _SKUGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_SkuFileName, out _SKUData);
        }
        else
        {
            LoadFromFile(_SkuFileName, out _SKUData);
        }
    }

    private TSVData SKUEntry(int id)
    {
        return _SKUData.First(md => md.ID == id);
    }

    /// <summary>
    /// Lowercases only the requested ID, so a row matches only if its stored iap_id is already
    /// lower case. GetString folds the case of column names, not of values.
    /// </summary>
    private TSVData SKUEntry(string iapID)
    {
        return _SKUData.First(skud => skud.GetString("iap_id").Equals(iapID.ToLower()));
    }

    #endregion

    #region Score Management

    private IEnumerator LoadScoreData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _ScoreGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_ScoreFileName, out _ScoreData);
        }
        else
        {
            LoadFromFile(_ScoreFileName, out _ScoreData);
        }
    }

    #endregion

    #region Shop Management

    private IEnumerator LoadShopData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _ShopGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_ShopFileName, out _ShopData);
        }
        else
        {
            LoadFromFile(_ShopFileName, out _ShopData);
        }
    }

    #endregion

    #region Stage Difficulty Management

    private IEnumerator LoadStageDifficultyData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _StageDifficultyGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageDifficultyFileName, out _StageDifficultyData);
        }
        else
        {
            LoadFromFile(_StageDifficultyFileName, out _StageDifficultyData);
        }
    }

    #endregion

    #region Stage Missions Management

    private IEnumerator LoadStageMissionsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _StageMissionsGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageMissionsFileName, out _StageMissionsData);
        }
        else
        {
            LoadFromFile(_StageMissionsFileName, out _StageMissionsData);
        }
    }

    private TSVData StageMissionsEntry(int id)
    {
        return _StageMissionsData.First(md => md.ID == id);
    }

    #endregion

    #region Stage Stars Management

    private IEnumerator LoadStageStarsData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _StageStarsGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_StageStarsFileName, out _StageStarsData);
        }
        else
        {
            LoadFromFile(_StageStarsFileName, out _StageStarsData);
        }
    }

    private TSVData StageStarsEntry(int id)
    {
        return _StageStarsData.First(md => md.ID == id);
    }

    #endregion

    #region Steering Management

    private IEnumerator LoadSteeringData(string url)
    {
        _IsSteeringReady = false;
        yield return StartCoroutine(LoadURL(string.Format(url, _SteeringGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_SteeringFileName, out _SteeringData, () => { _IsSteeringReady = true; });
        }
        else
        {
            LoadFromFile(_SteeringFileName, out _SteeringData, () => { _IsSteeringReady = true; });
        }
    }

    #endregion

    #region Traffic Management

    private IEnumerator LoadTrafficData(string url)
    {
        yield return StartCoroutine(LoadURL(string.Format(url, _TrafficGID)));
        if (string.IsNullOrEmpty(_WWW.error))
        {
            LoadFromWWW(_TrafficFileName, out _TrafficData);
        }
        else
        {
            LoadFromFile(_TrafficFileName, out _TrafficData);
        }
    }

    private TSVData GetTrafficEntry(int ID = 0)
    {
        // Returns null instead of throwing when no row matches both the ID and the current race
        // mode.
        return _TrafficData.FirstOrDefault(e => e.ID == ID && e.GetInt("race_mode") == (int) Global.playModeType);
    }

    /// <summary>
    /// One entry of the runtime spawn table. counter is the number of calls left that use
    /// spawnChanceMod instead of defaultSpawnChance. The speed thresholds choose between the two
    /// distance modifiers and among the three spawn periods.
    /// </summary>
    [Serializable]
    public class SpawningCar
    {
        public int spawnModNum;
        public float spawnChanceMod;
        public int counter;
        public float defaultSpawnChance;

        public bool isTruck;
        public int truckSpawnBlock;

        public int distanceDiffSpeed = 100;
        public float spawnDistanceMod1 = 0.6f;
        public float spawnDistanceMod2 = 0.75f;

        public int periodDiffSpeed = 100;
        public int periodDiffSpeed2 = 130;

        public float spawnTime1 = 0.5f;
        public float spawnTime2 = 0.3f;
        public float spawnTime3 = 0.25f;
    }

    [Serializable]
    public class StarterPack
    {
        public int ID;
        public int MinimalSessions;
        public int MinimalRaces;
        public float Balance;
        public TimeSpan DisplayDuration;
        public int CarOrder;
        public int ExtraLife;
        public float NearMissBonus;
        public float WrongWayBonus;
        public float SpeedingBonus;
        public int DoubleCash;
        public int NoAds;
        public int CashAmount;
        public int HardAmount;
        public string SKU;
        public string IAPID;
        public float Price;
        public int MinimalStageUnlocked;

        /// <summary>
        /// One hide date shared by all packs, mirrored in the PlayerPrefs key packHideDate.
        /// </summary>
        private static DateTime _HideDate;

        /// <summary>
        /// Reads packHideDate lazily, and reads it again on each access while the value is still
        /// DateTime.MinValue. Both the stored text and the parse use the current culture's date
        /// format.
        /// </summary>
        public static DateTime HideDate
        {
            get
            {
                if (_HideDate == DateTime.MinValue)
                {
                    _HideDate = DateTime.Parse(PlayerPrefs.GetString("packHideDate", DateTime.MinValue.ToString()));
                }

                return _HideDate;
            }
        }

        /// <summary>
        /// Records this pack as shown and schedules its end. A pending shouldIncreaseHideDate flag
        /// first moves the hide date to one hour from now and clears the flag. If this pack is
        /// already the shown one, nothing else changes. Otherwise its ID is stored, the hide date
        /// becomes now plus DisplayDuration, and a notification is planned for one hour earlier.
        /// </summary>
        public void SetHideDate()
        {
            _HideDate = HideDate;

            if (PlayerPrefs.GetString("shouldIncreaseHideDate").Equals("1"))
            {
                _HideDate = DateTime.Now.AddHours(1);

                PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
                PlayerPrefs.DeleteKey("shouldIncreaseHideDate");
                PlayerPrefs.Save();
            }

            if (PlayerPrefs.GetInt("shownPackId", 0) == ID)
            {
                return;
            }

            PlayerPrefs.SetInt("shownPackId", ID);

            _HideDate = DateTime.Now.Add(DisplayDuration);

            PlayerPrefs.SetString("packHideDate", _HideDate.ToString());
            PlayerPrefs.Save();

            DateTime notificationDate = _HideDate.Subtract(TimeSpan.FromHours(1));

            // Notifications that would fall before 09:00 or from 21:00 on are not scheduled.
            // Instead the flag makes the next call set the hide date to one hour after that call.
            // For example, a 24-hour pack shown at 22:30 would notify at 21:30, so the flag is
            // set.
            if (notificationDate.Hour < 9 || notificationDate.Hour >= 21)
            {
                PlayerPrefs.SetString("shouldIncreaseHideDate", "1");
                PlayerPrefs.Save();
            }
            else
            {
                Notifications.instance.CreateNotification(notificationDate, Translations.Get("notification_pack"), 1);
            }
        }
    }

    #endregion

    #region Data Utility

    /// <summary>
    /// One cell of a row: name comes from the header line and value from the cell text, with blanks
    /// already replaced.
    /// </summary>
    [Serializable]
    public class Entry
    {
        public string name;
        public string value;
    }

    /// <summary>
    /// One parsed table row: ID from column 0 and the other columns as entries. The getters below
    /// convert values on each call.
    /// </summary>
    [Serializable]
    public class TSVData
    {
        public int ID;
        public List<Entry> entries;

        public string GetString(string entryName)
        {
            // Column names are matched ignoring case, and the first match wins when headers
            // repeat. A missing column returns "0", so numeric getters read it as zero.
            Entry entry = entries.FirstOrDefault(e => e.name.ToLower().Equals(entryName.ToLower()));
            if (entry == null)
            {
                return "0";
            }

            return entry.value;
        }

        public float GetFloat(string entryName)
        {
            // Parses with the invariant culture, so "1.5" works on every device locale.
            return Convert.ToSingle(GetString(entryName), CultureInfo.InvariantCulture);
        }

        public float GetFloatFromSplit(string entryName, int index, char splitChar = ';')
        {
            // The index is clamped to the list. With "10;20;30", index 100 reads 30 and a negative
            // index reads 10.
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
            return Convert.ToSingle(GetString(entryName).Split(splitChar)[index], CultureInfo.InvariantCulture);
        }

        public float[] GetFloats(string entryName, char splitChar = ';')
        {
            List<float> tempList = new List<float>();
            foreach (string s in GetString(entryName).Split(splitChar))
            {
                tempList.Add(Convert.ToSingle(s, CultureInfo.InvariantCulture));
            }

            return tempList.ToArray();
        }

        public int GetInt(string entryName)
        {
            // Converts with the default conversion, so a decimal such as "1.5" throws a
            // FormatException.
            return Convert.ToInt32(GetString(entryName));
        }

        public int GetIntFromSplit(string entryName, int index, char splitChar = ';')
        {
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName) - 1);
            return Convert.ToInt32(GetString(entryName).Split(splitChar)[index]);
        }

        /// <summary>
        /// Converts every ';' part to an int: "2;5;7" gives [2, 5, 7], and a missing column gives
        /// [0].
        /// </summary>
        public int[] GetInts(string entryName, char splitChar = ';')
        {
            List<int> tempList = new List<int>();
            foreach (string s in GetString(entryName).Split(splitChar))
            {
                tempList.Add(Convert.ToInt32(s));
            }

            return tempList.ToArray();
        }

        public int GetValuesCount(string entryName, char splitChar = ';')
        {
            // Counts the ';'-separated parts. A missing column gives 1 because it reads "0", and a
            // trailing ';' adds an empty part.
            return GetString(entryName).Split(splitChar).Length;
        }


        public string GetStringFromSplit(string entryName, int index, char splitChar = ';')
        {
            index = Mathf.Clamp(index, 0, GetValuesCount(entryName, splitChar) - 1);
            return GetString(entryName).Split(splitChar)[index];
        }

        public int GetContenetVersion(int ID = 0)
        {
            return GetInt("content_ver");
        }

        public override string ToString()
        {
            // Formats the ID and each entry as "name => value" through ToPrintableString, for
            // logging.
            return string.Format("Id: {0}, Entries: {1}", ID, entries.ToPrintableString(e => $"{e.name} => {e.value}", PrintDir.Vertical));
        }
    }

    #endregion

    #endregion
}
