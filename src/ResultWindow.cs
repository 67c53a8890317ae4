/*
 * Runs the end-of-race result screen. Each time it is enabled it records run statistics and
 * reports scores and achievements to the game services manager. It then works out the cash earned
 * from distance, near misses, time above 100, one-wheel driving and wrong-way driving, and outside
 * story mode credits that cash to the shop balance. Update animates each cash row from zero to its
 * target in a fixed order, then the total, while a separate frame-based adder animates extra cash
 * from a purchase or a rewarded video. Button handlers go through InvokeAfterCounting, so any
 * running count is snapped to its final values before the screen restarts, leaves or opens a
 * purchase or ad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using MIVEFEN.Ads;

public class ResultWindow : MonoBehaviour {
    public TextMesh moneyText;
	public TextMesh premiumText;
    public TextMesh scoreText;
    public TextMesh overallDistance;
    public TextMesh overallDistanceMoney;
    public TextMesh overtakes;
    public TextMesh overtakesMoney;
    public TextMesh over100;
    public TextMesh over100Money;
    public TextMesh wrongWay;
    public TextMesh wrongWayMoney;
	public TextMesh oneWheelMoney;
    public TextMesh endMoney;
    public TextMesh doubleMoney;
    public TextMesh twitReward;
	public TextMesh videoText;
	public TextMesh twitterText;
	public TextMesh purchaseText;
	public TextMesh priceText;
	public TextMesh doubleVideoText;
	public TextMesh oneWheel;
    
    public GameObject highScore;
    public GameObject videoButton;
	public GameObject reviveButton;
	public GameObject reviveNotActive;
    public GameObject purchaseButton;
    public GameObject twitterPopup;
    public GameObject wrongWayPanel;

    /// <summary>
    /// Shown instead of nextStageButton unless a story stage was just won; OnEnable keeps exactly
    /// one of the two visible.
    /// </summary>
    [SerializeField]
    private GameObject restartButton;

    [SerializeField]
    private GameObject nextStageButton;

    [SerializeField]
    private GameObject shopButton;

    [SerializeField]
    private TextMesh iapText;

    /// <summary>
    /// Template row that ShowMissions clones; each clone is placed under the template's own parent.
    /// </summary>
    [SerializeField]
    private MissionUI _Mission;

    /// <summary>
    /// Supplies missionSprites, indexed by the integer value of a mission's MissionType.
    /// </summary>
    [SerializeField]
    private StageMissions stageMissions;
    
	public GameObject[] doubleAdActive;
	public GameObject[] doubleAdNoActive;
	public GameObject[] doubleWatchActive;
	public GameObject[] doubleWatchNoActive;

	public CoinController coinTop;
	public CoinController coinMiddle;
	public CoinController coinBottom;

	/// <summary>
	/// Values currently shown in each cash row; Update raises them each frame toward the matching
	/// *MoneyCount target and clamps them when they reach it.
	/// </summary>
	private float overallDistanceCurr;
	private float overtakesCurr;
	private float over100Curr;
	private float oneWheelCurr;
	private float wrongWayCurr;
	private float totalMoneyCurr;

	/// <summary>
	/// Cumulative cash targets per row, rebuilt in OnEnable from the race totals; the old value is
	/// read first to form the session delta, so these fields are never reset between enables.
	/// </summary>
	private int overallDistanceMoneyCount;
	private int overtakesMoneyCount;
	private int over100MoneyCount;
	private int oneWheelMoneyCount;
	private int wrongWayMoneyCount;
	private int totalMoneyCount;
    
    //Money count for shop
    private int additionalMoney;
    /// <summary>
    /// Cash added since the previous OnEnable for each row: new cumulative target minus old one,
    /// equal to the full target on the first enable.
    /// </summary>
    private int sessionDistanceMoney;
    private int sessionOvertakesMoney;
    private int sessionOver100Money;
    private int sessionOneWheelMoney;
    private int sessionWrongWayMoney;
    private int sessionTotalMoney;
    private int sessionAdditionalMoney;
	/// <summary>
	/// Set once a rewarded video pays out, so finishing or breaking the count also runs the
	/// total-money animation, as a double-money purchase does.
	/// </summary>
	private bool doubleCash = false;
	private bool doubleCashBought = false;

    /// <summary>
    /// Product offered by the purchase button, chosen by IAPSwitcher from the purchases already
    /// recorded in PlayerPrefs.
    /// </summary>
    private ShopManager.PurchaseType purchaseType;

    /// <summary>
    /// Update moves through overallDistance, overtakes, over100, oneWheel, wrongWay and totalMoney,
    /// then stops at none; breakCounting writes every final value in a single frame and also ends
    /// at none.
    /// </summary>
    private enum ScorePhase { overallDistance = 0, overtakes, over100, oneWheel, wrongWay, totalMoney, afterCounting, breakCounting, none };

    private ScorePhase scorePhase = ScorePhase.none;
	/// <summary>
	/// Units per second for the phase now counting; each phase change recomputes it from the next
	/// target so that every row takes about the same time.
	/// </summary>
	private float speed = 250.0f;
	/// <summary>
	/// Divided by four to give each cash row's duration: 1.116 / 4 = 0.279 s, so a target of 558
	/// gives a speed of 558 / 0.279 = 2000 per second.
	/// </summary>
	private float time = 1.116f;

	/// <summary>
	/// State of the frame-based adder started by AddTotalMoney; it spreads moneyCount over
	/// addingFrameCount frames.
	/// </summary>
	private bool addingMoney = false;
	/// <summary>
	/// When true, the adder credits moneyCount to the shop balance once it finishes; when false,
	/// the adder only animates and refreshes the labels.
	/// </summary>
	private bool creditMoneyBalance = false;
    private bool additionalMoneyCounting = false;
    private int addingFrameCount = 0;
    private int currentFrame = 0;
	private int moneyCount = 0;
    /// <summary>
    /// Soft balance captured in Awake, which runs before OnEnable, so it is the balance before this
    /// screen credits anything; endMoney shows the growth since then.
    /// </summary>
    private int startMoneyBalance = 0;
	private float addedMoney = 0;

    /// <summary>
    /// Static flag that other code can read to see that a rewarded video paid out on this screen;
    /// Awake clears it again.
    /// </summary>
    public static bool s_IsAfterVideo = false;
    
    public void Show()
    {
        // Activation triggers OnEnable, which recomputes all values and restarts the count.
        gameObject.SetActive(true);
    }

    void Awake() {
        // Read here rather than in OnEnable, because OnEnable credits the race cash right away.
        startMoneyBalance = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        s_IsAfterVideo = false;
    }

	void Start()
    {
		// Start runs once, after the first OnEnable, so overallDistanceMoneyCount is already
		// filled when StartCounting derives the first speed from it.
		doubleCash = false;
		doubleWatchActivated = false;
        StartCounting();
	}

    private void IAPSwitcher()
    {
        // Offers whichever product is still missing: double money owned but no-ads not owned gives
        // NoAds, the reverse gives DoubleMoney, and neither or both owned falls back to the
        // combined product.
        if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 && PlayerPrefs.GetInt("noAds", 0) == 0)
        {
            purchaseType = ShopManager.PurchaseType.NoAds;
        }
        else if (PlayerPrefs.GetInt("doubleMoney", 0) == 0 && PlayerPrefs.GetInt("noAds", 0) == 1)
        {
            purchaseType = ShopManager.PurchaseType.DoubleMoney;
        }
        else
        {
            purchaseType = ShopManager.PurchaseType.DoubleMoneyNoAds;
        }
    }

    /// <summary>
    /// Updates local high scores and online leaderboards, then unlocks achievements for the run's
    /// top speed, overtakes, score and overtakes at high speed. Each tier chain is tested from the
    /// top down, and a reached tier also unlocks every lower tier in its chain.
    /// </summary>
    private void CheckAchivementsAndLeaderboards()
    {
        // Per-mode high scores apply only outside story mode, and each mode keeps its own
        // PlayerPrefs key and leaderboard.
        if (!Global.isStoryMode)
        {
            if (Global.playModeType == Global.PlayModeType.one_line)
            {
                // The score is submitted to the leaderboard whenever the player is logged in, not
                // only on a new local best; highScore is shown only on a new best.
                if (GameController.instance.score > PlayerPrefs.GetInt("scoreOneWay", 0))
                {
                    PlayerPrefs.SetInt("scoreOneWay", (int)GameController.instance.score);
                    highScore.SetActive(true);
                }

                if (GPSManager.instance.IsLoggedIn()) {
                    GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.OneWay, (int)GameController.instance.score);
                }
            }
            else if (Global.playModeType == Global.PlayModeType.two_line)
            {
                if (GameController.instance.score > PlayerPrefs.GetInt("scoreTwoWay", 0))
                {
                    PlayerPrefs.SetInt("scoreTwoWay", (int)GameController.instance.score);
                    highScore.SetActive(true);
                }
                if (GPSManager.instance.IsLoggedIn()) {
                    GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.TwoWay, (int)GameController.instance.score);
                }
            }
            else if (Global.playModeType == Global.PlayModeType.time_challenge)
            {
                if (GameController.instance.score > PlayerPrefs.GetInt("scoreTime", 0))
                {
                    PlayerPrefs.SetInt("scoreTime", (int)GameController.instance.score);
                    highScore.SetActive(true);
                }
                if (GPSManager.instance.IsLoggedIn()) {
                    GPSManager.instance.SetLeaderboard(GPSManager.LeaderboardType.Time, (int)GameController.instance.score);
                }
            }
        }

        // Any exception from the story leaderboard submission is swallowed, so the achievement
        // checks below still run.
        try
        {
            // Only won story stages with a race time above 25 are submitted, keyed by the
            // one-based stage number, the selected car and the local power value.
            if (GPSManager.instance.IsLoggedIn() && GameController.instance.StageWon && Global.isStoryMode
                && GameController.instance.raceTime > 25)
            {
                GPSManager.instance.SetLeaderboardMultiplayer(StageController.s_currentStageID + 1, GameController.instance.raceTime, GarageController.selectedCarIndex, Multiplayer.local.power.Value);
            }
        }
        catch
        {
            //Ignore the exception
        }

        // Free mode and daily races never unlock achievements.
        if (GPSManager.instance.IsLoggedIn() && Global.playModeType != Global.PlayModeType.free_mode && Global.playModeType != Global.PlayModeType.daily_race)
        {
            // Example: a top speed of 170 fails the 205 and 185 tests and unlocks Speed166,
            // Speed120 and Speed101.
            if (GameController.instance.playerObj.maxSpeedInGame >= 205)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed205);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 185)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed185);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 166)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed166);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 120)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed120);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }
            else if (GameController.instance.playerObj.maxSpeedInGame >= 101)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Speed101);
            }

            if (GameController.instance.playerObj.overTaked >= 60)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes60);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 40)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes40);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 20)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes20);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }
            else if (GameController.instance.playerObj.overTaked >= 5)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5);
            }

            // Thresholds are raw score values, so Points10 needs 10000 and Points1000 needs
            // 1000000; a score of 60000 unlocks Points55, Points25 and Points10.
            if (GameController.instance.score >= 1000000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points1000);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 500000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points500);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 250000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points250);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 150000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points150);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 80000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points80);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 55000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points55);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 25000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points25);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }
            else if (GameController.instance.score >= 10000)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Points10);
            }

            // Each overtake-at-speed chain has only two tiers, and the higher tier also unlocks
            // the lower one.
            if (GameController.instance.playerObj.overTakedOver130 >= 35)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes35Speed130);
            }
            else if (GameController.instance.playerObj.overTakedOver130 >= 15)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes15Speed130);
            }

            if (GameController.instance.playerObj.overTakedOver170 >= 25)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes25Speed170);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
            }
            else if (GameController.instance.playerObj.overTakedOver170 >= 10)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes10Speed170);
            }

            if (GameController.instance.playerObj.overTakedOver205 >= 30)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes30Speed205);
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
            }
            else if (GameController.instance.playerObj.overTakedOver205 >= 5)
            {
                GPSManager.instance.SetAchevment(GPSManager.AchievmentType.Overtakes5Speed205);
            }
        }
    }

    /// <summary>
    /// Runs every time the result window is shown. It picks the buttons, records stats, computes
    /// and credits cash, then sets scorePhase so that Update starts counting from the first row.
    /// </summary>
    void OnEnable() {
        IAPSwitcher();



        // Story stages advance only up to stage index 58; after index 59 is won, Restart is shown
        // instead of Next Stage.
        if (Global.isStoryMode && GameController.instance.StageWon 
            && StageController.s_currentStageID < 59)
        {
            nextStageButton.SetActive(true);
            restartButton.SetActive(false);
        }
        else
        {
            // These two references are null-checked here but used without a check in the branch
            // above.
            if (nextStageButton)
            {
                nextStageButton.SetActive(false);
            }
            
            if (restartButton)
            {
                restartButton.SetActive(true);
            }
        }

        // While the menu tutorial is at step 1, Next Stage stays hidden whatever the branch above
        // chose.
        if (PlayerPrefs.GetInt("MenuTutorialProgress") == 1)
        {
            nextStageButton.SetActive(false);
        }

        if (priceText)
        {
            priceText.text = ShopManager.instance.GetPrice(purchaseType);
        }

        // Extra cash is counted per showing, so it starts from zero on each enable.
        additionalMoney = 0;

        //Add to score for achievments
        Global.AddToScore("distanceTravelled", GameController.instance.distanceTravelled / 1000.0f);
        Global.AddToScore("nearMisses", GameController.instance.playerObj.overTaked);
        Global.AddToScore("crashesTotal", GameController.instance.crashes);
        Global.UpdateScore("maxSpeed", GameController.instance.playerObj.maxSpeedInGame);

        CheckAchivementsAndLeaderboards();

        // Raw race stats are shown as text right away; only the cash rows below are animated.
        scoreText.text = "" + (int)GameController.instance.score;
        overallDistance.text = "" + GameController.instance.distanceTravelled + " m";
        over100.text = "" + GameInterface.ChangeFloat(GameController.instance.over100Time, 2) + " s";
        overtakes.text = "" + GameController.instance.playerObj.overTaked;
        wrongWay.text = "" + GameInterface.ChangeFloat(GameController.instance.oppositeDirectionTime, 2) + " s";
	    oneWheel.text = "" + OneWheelDrivingButton.s_DistanceTravelled.ToString("F0") + " m";
        // In story mode, stat rows duplicated by a stage mission are hidden. parentPos starts at
        // the overtakes row and moves 40 units down for each row kept, so in two-lane mode the
        // wrong-way row lands just below the rows still shown; with neither overtake nor one-wheel
        // missions it sits 80 units lower.
        if (Global.isStoryMode)
        {
	        var parentPos = overtakes.transform.parent.position;
	        var offset = new Vector3(0f, -40f, 0f);

            bool hasOvertakeMission = false;
            bool hasOneWheelMission = false;
            bool hasWrongWayMission = false;
            foreach (var mission in StageController.Current.AvailableMissions)
            {
                if (mission.Type == MissionType.OVERTAKE)
                {
                    hasOvertakeMission = true;
                }
                else if (mission.Type == MissionType.ONE_WHEEL)
                {
                    hasOneWheelMission = true;
                }
                else if (mission.Type == MissionType.WRONG_WAY)
                {
                    hasWrongWayMission = true;
                }
            }

            if (hasOvertakeMission)
            {
                overtakes.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                parentPos += offset;
            }

            if (hasOneWheelMission)
            {
                oneWheel.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                parentPos += offset;
            }

            if (Global.playModeType == Global.PlayModeType.two_line)
            {
                if (hasWrongWayMission)
                {
                    wrongWay.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    wrongWay.transform.parent.gameObject.SetActive(true);
                    wrongWay.transform.parent.position = parentPos;
                    parentPos += offset;
                } 
            }
            
            int i = 0;
            print("1212");

            foreach (var mission in StageController.Current.AvailableMissions)
            {
                parentPos += offset;
                i++;
            }
        }

        int gameCash = (int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
        moneyText.text = "" + gameCash;
		if (premiumText != null)
		{
			premiumText.text = "" + ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
		}

        //Calculate session prices
	    sessionDistanceMoney = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance
                                  .CashDistance(StageController.s_currentStageID)) - overallDistanceMoneyCount;
        // Distance cash leaves out the meters driven on one wheel, which pay through
        // OneWheelDrivingButton.TotalMoney. Example: 5000 m travelled with 1000 m on one wheel and
        // a cash distance of 10 gives 400. The line above reads the previous cumulative value
        // before it is overwritten here.
        overallDistanceMoneyCount = (int)((GameController.instance.distanceTravelled - OneWheelDrivingButton.s_DistanceTravelled) / InGameTSVManager.instance
                                       .CashDistance(StageController.s_currentStageID));

        // Stage rate plus car bonus minus one, so a bonus of 1 leaves the stage rate unchanged.
        // Example: rate 3 and bonus 1.5 give 3.5, and 12 near misses earn (int)(12 * 3.5) = 42.
        float multiplier = InGameTSVManager.instance.CashNearMiss(StageController.s_currentStageID)
                           + GarageController.CurrentCarInfo.nearMissBonus - 1;
        sessionOvertakesMoney = (int)(GameController.instance.playerObj.overTaked * multiplier) - overtakesMoneyCount;
        overtakesMoneyCount = (int)(GameController.instance.playerObj.overTaked * multiplier);
        
        // Time above 100 uses the same stage rate plus car bonus minus one scheme, applied to
        // seconds, and the result is truncated to int.
        multiplier = InGameTSVManager.instance.CashFast(StageController.s_currentStageID) + GarageController.CurrentCarInfo.speedingBonus - 1;
        sessionOver100Money = (int)(GameController.instance.over100Time * multiplier) - over100MoneyCount;
        over100MoneyCount = (int)(GameController.instance.over100Time * multiplier);

        {
            // One-wheel cash comes pre-computed as a static total, so only its delta and
            // cumulative value are taken here.
            sessionOneWheelMoney = OneWheelDrivingButton.TotalMoney - oneWheelMoneyCount;
            oneWheelMoneyCount = OneWheelDrivingButton.TotalMoney;
        }

        // Wrong-way time is paid per second with the stage rate and the car's wrong-way bonus.
        multiplier = InGameTSVManager.instance.CashWrongWay(StageController.s_currentStageID)
                    + GarageController.CurrentCarInfo.wrongWayBonus - 1;
        sessionWrongWayMoney = (int)(GameController.instance.oppositeDirectionTime * multiplier) - wrongWayMoneyCount;
        wrongWayMoneyCount = (int)(GameController.instance.oppositeDirectionTime * multiplier);

        
        // The session total is the sum of the deltas, while totalMoneyCount is the sum of the
        // cumulative targets that the total row counts up to.
        sessionTotalMoney = sessionDistanceMoney + sessionOvertakesMoney + sessionOver100Money + sessionOneWheelMoney + sessionWrongWayMoney;
        totalMoneyCount = overallDistanceMoneyCount + overtakesMoneyCount + over100MoneyCount + oneWheelMoneyCount + wrongWayMoneyCount;

        // Only non-story modes credit the balance here; in story mode AddTotalMoney hands doubling
        // to StageSummary instead.
        if (!Global.isStoryMode)
        {
            int tempPrice = sessionTotalMoney;

            // An owned double-money product doubles both what is credited and the totals that are
            // displayed, so the animated total matches the balance change.
            if ((PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1))
            {
                tempPrice *= 2;
                totalMoneyCount *= 2;
                sessionTotalMoney *= 2;
            }

            // The credit happens at once, before any animation, which is why moneyText read above
            // still shows the old balance.
            ShopManager.instance.CreditBalance(tempPrice);

            
        }
        UpdateDoubleMoney();

        if (!Global.isStoryMode)
        {
            // The wrong-way row is relevant only in two-lane play.
            wrongWayPanel.SetActive(Global.playModeType == Global.PlayModeType.two_line);
        }

        // Restarts counting on every enable; Update picks it up on the next frame.
        scorePhase = ScorePhase.overallDistance;

        // Polls connectivity every 5 seconds until checkInetStuff finds a cached rewarded video
        // and cancels itself.
        InvokeRepeating("checkInetStuff", 0.1f, 5.0f);
        LogToFile();
    }

    /// <summary>
    /// Clones the mission template once per available mission. The vertical offset is -70 * (count
    /// - i - 1), so with three missions the rows sit at -140, -70 and 0, and the last mission is at
    /// the top.
    /// </summary>
    private void ShowMissions()
    {
        int availableMissions = StageController.Current.AvailableMissions.Length;
        int i = 0;
        foreach (var mission in StageController.Current.AvailableMissions)
        {
            var missionUi = Instantiate(_Mission);
            missionUi.transform.SetParent(_Mission.transform.parent);
            missionUi.transform.localPosition = new Vector3(0f, -70 * (availableMissions - i - 1), 0f);
            // Line breaks in mission names become spaces, so each name fits on one uppercase line.
            missionUi.Set(mission.MissionName.Replace(Environment.NewLine, " ").ToUpper(),
            mission.Condition, mission.Progress,
            stageMissions.missionSprites[(int) mission.Type]);
            missionUi.gameObject.SetActive(true);

            i++;
        }
    }

    /// <summary>
    /// Appends one block per race to the Logger. Distance has two decimals, score and near misses
    /// use group separators, and the session cash shown is after any doubling.
    /// </summary>
    private void LogToFile()
    {
        string sessionData =
            string.Format(
                "Car ID = {0}\nDistance = {1}\nDifficulty = {2}\nTime = {3}\nCash = {4}\nPoints = {5}\nNear Misses = {6}\n----------------------\n",
                PlayerCarControl.carID, GameController.instance.distanceTravelled.ToString("F2"),
                InGameTSVManager.Difficulty.CurrentDifficulty, Logger.Instance.RaceDuration,
                sessionTotalMoney, GameController.instance.score.ToString("N0"), GameController.instance.playerObj.overTaked.ToString("N0"));
        Logger.Instance.Log(sessionData);
    }

    void UpdateDoubleMoney()
    {
    }

    /// <summary>
    /// In story mode the doubling is delegated to the scene's StageSummary and money is ignored.
    /// Otherwise the Update adder spreads money over 16 frames; for example 320 adds 20 per frame
    /// and finishes on the 16th.
    /// </summary>
    void AddTotalMoney(int money, bool additional = false)
    {
        if (Global.isStoryMode)
        {
            FindObjectOfType<StageSummary>().DoubleMoney();
        }
        else
        {
            addingMoney = true;
            addingFrameCount = 16;
            moneyCount = money;
            addedMoney = 0;
            // When additional is true, the finished amount is also added to additionalMoney.
            additionalMoneyCounting = additional;
        }
    }

    /// <summary>
    /// Set as ShopManager's success callback by Buy. It arranges for totalMoneyCount to be credited
    /// when the 16-frame adder finishes, which pays the counted race cash a second time.
    /// </summary>
    void OnPurchaseSuccesed() {
        creditMoneyBalance = true;
        AddTotalMoney(totalMoneyCount);
        UpdateDoubleMoney();
        coinTop.StartAnimation();
        SoundManager.instance.PlayCoin2Sound();
    }

    /// <summary>
    /// Resets every animated row to zero and sets the first phase's speed. It does not reset the
    /// adder or the cumulative targets.
    /// </summary>
    public void StartCounting() {
        scorePhase = ScorePhase.overallDistance;
        overallDistanceCurr = 0;
        overtakesCurr = 0;
        over100Curr = 0;
        oneWheelCurr = 0;
        wrongWayCurr = 0;
        totalMoneyCurr = 0;

        // A target of zero gives a speed of zero, but 0 >= 0 still ends that phase on its first
        // frame.
        speed = overallDistanceMoneyCount / (time / 4.0f);
    }

    /// <summary>
    /// Shows the localized no-internet text on the purchase label while offline. Once online with a
    /// rewarded video cached, it stops its repeating invoke.
    /// </summary>
    private void checkInetStuff() {
        if (Application.internetReachability == NetworkReachability.NotReachable) {
            if (iapText) {
                iapText.text = LocalizationManager.GetText("no_internet");
            }
            return;
        }

        if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            CancelInvoke("checkInetStuff");
        }
    }

    /// <summary>
    /// Handles the back key, advances the frame-based money adder, and then steps the cash rows
    /// through at most one phase per frame.
    /// </summary>
    void Update() {
        // Back goes to the garage only after counting has ended and while the loading window is
        // hidden.
        if ((scorePhase == ScorePhase.none) && (Input.GetKeyDown(KeyCode.Escape))
            && !GameInterface.instance.loadingWindow.activeSelf) {
            Garage();
        }

        if (addingMoney) {
            // The step is moneyCount / addingFrameCount, so the adder reaches moneyCount in about
            // addingFrameCount frames, allowing for float rounding.
            addedMoney += moneyCount / (float)addingFrameCount;
            if (addedMoney >= moneyCount) {
                addedMoney = moneyCount;
                addingMoney = false;

                if (additionalMoneyCounting)
                {
                    additionalMoney += moneyCount;
                }

                // Credits the balance only for payouts flagged by a purchase or video, and clears
                // the flag so the credit happens once.
                if (creditMoneyBalance) {
                    ShopManager.instance.CreditBalance(moneyCount);
                    creditMoneyBalance = false;
                }
                
                moneyText.text = "" + ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
				if (premiumText != null)
				{
					premiumText.text = "" + ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
				}
                // Resets the shown amount so a later AddTotalMoney starts from zero.
                addedMoney = 0;
            }
            // Updated every frame while adding, as the current soft balance minus the balance
            // captured in Awake.
            endMoney.text = "" + ((int)ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft) - startMoneyBalance);
        }

        // Each phase adds speed * deltaTime, clamps to its target, then sets the next phase's
        // speed from that phase's own target and the same quarter of time.
        if (scorePhase == ScorePhase.overallDistance) {
            overallDistanceCurr += Time.deltaTime * speed;
            if (overallDistanceCurr >= overallDistanceMoneyCount) {
                overallDistanceCurr = overallDistanceMoneyCount;
                scorePhase = ScorePhase.overtakes;
                speed = overtakesMoneyCount / (time / 4.0f);
            }
            overallDistanceMoney.text = "" + (int)overallDistanceCurr;
        }

        else if (scorePhase == ScorePhase.overtakes) {
            overtakesCurr += Time.deltaTime * speed;
            if (overtakesCurr >= overtakesMoneyCount) {
                overtakesCurr = overtakesMoneyCount;
                scorePhase = ScorePhase.over100;
                speed = over100MoneyCount / (time / 4.0f);
            }
            overtakesMoney.text = "" + (int)overtakesCurr;
        }

        else if (scorePhase == ScorePhase.over100) {
            over100Curr += Time.deltaTime * speed;
            if (over100Curr >= over100MoneyCount) {
                over100Curr = over100MoneyCount;
                scorePhase = ScorePhase.oneWheel;
                speed = oneWheelMoneyCount / (time / 4.0f);
            }
            over100Money.text = "" + (int)over100Curr;
        }

        else if (scorePhase == ScorePhase.oneWheel)
        {
            oneWheelCurr += Time.deltaTime * speed;
            if (oneWheelCurr >= oneWheelMoneyCount)
            {
                oneWheelCurr = oneWheelMoneyCount;
                scorePhase = ScorePhase.wrongWay;
                speed = wrongWayMoneyCount / (time / 4.0f);
            }
            oneWheelMoney.text = "" + (int)oneWheelCurr;
        }

        else if (scorePhase == ScorePhase.wrongWay) {
            wrongWayCurr += Time.deltaTime * speed;
            if (wrongWayCurr >= wrongWayMoneyCount) {
                wrongWayCurr = wrongWayMoneyCount;
                scorePhase = ScorePhase.totalMoney;
                // The total row is paced to the coin sound: totalMoneyCount / sound length, so the
                // count ends as the sound finishes.
                speed = totalMoneyCount / SoundManager.instance.GetCoinSoundLength();
                SoundManager.instance.PlayCoinSound();
            }
            wrongWayMoney.text = "" + (int)wrongWayCurr;
        }

        else if (scorePhase == ScorePhase.totalMoney) {
            // The total row has no running label; endMoney is set only once the count completes.
            totalMoneyCurr += Time.deltaTime * speed;
            if (totalMoneyCurr >= totalMoneyCount) {
                totalMoneyCurr = totalMoneyCount;
                moneyText.text = "" + ShopManager.instance.GetMoney(ShopManager.CurrencyType.soft);
				if (premiumText != null)
				{
					premiumText.text = "" + ShopManager.instance.GetMoney(ShopManager.CurrencyType.hard);
				}
                scorePhase = ScorePhase.none;
                endMoney.text = "" + totalMoneyCount;

                // With doubling owned or a video watched, the coin animation and adder replay
                // sessionTotalMoney. creditMoneyBalance is not set here, so this only animates and
                // refreshes the labels.
                if (PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || PlayerPrefs.GetInt("doubleMoney", 0) == 1 || doubleCash)
                {
                    AddTotalMoney(sessionTotalMoney, false);
                    coinTop.StartAnimation();
                    SoundManager.instance.PlayCoin2Sound();
                }
            }
        }
        else if (scorePhase == ScorePhase.breakCounting) {
            // Skipped counting writes every row's final value at once; the total row and endMoney
            // are not touched here.
            overallDistanceMoney.text = "" + (overallDistanceMoneyCount);
            overtakesMoney.text = "" + overtakesMoneyCount;
            over100Money.text = "" + over100MoneyCount;
            wrongWayMoney.text = "" + wrongWayMoneyCount;
            oneWheelMoney.text = "" + oneWheelMoneyCount;
            scorePhase = ScorePhase.none;
            if (PlayerPrefs.GetInt("doubleMoney", 0) == 1 || PlayerPrefs.GetInt("doubleMoneyNoAds", 0) == 1 || doubleCash)
            {
                // This branch animates totalMoneyCount, while the normal end of counting above
                // animates sessionTotalMoney.
                AddTotalMoney(totalMoneyCount, false);

                coinTop.StartAnimation();
                SoundManager.instance.PlayCoin2Sound();
            }
        }
    }

    /// <summary>
    /// Snaps an unfinished count to its final values, lets the rater try to appear, and then runs
    /// FirstMenu. When the rater is shown, in-game ads are turned off for the next session.
    /// </summary>
    public void GoToMenu(System.Action FirstMenu)
    {
        if (scorePhase != ScorePhase.none)
        {
            scorePhase = ScorePhase.breakCounting;
        }

        // The rater is blocked while the menu tutorial is at step 1.
        if (PlayerPrefs.GetInt("MenuTutorialProgress", 0) == 1)
        {
            Global.canShowRater = false;
        }
        else
        {
            Global.canShowRater = true;
        }

        Global.showInGameAd = !RaterManager.instance.TryShowing();
        FirstMenu();
		
		MultiplayerStage.RefreshUI();
    }

    /// <summary>
    /// Returns to the menu with stage select first. A won story stage below index 59 creates its
    /// next stage, and multiplayer selection is reset to story with no online session.
    /// </summary>
    public void StageSelect()
    {
        // AdManager.blockUI is set while a rewarded video plays, so this and the other button
        // handlers ignore input until afterWatch clears it.
        if (AdManager.blockUI)
        {
            return;
        }

        Global.StageSelectFirst = true;

        if (GameController.instance.StageWon && Global.isStoryMode 
            && StageController.s_currentStageID < 59)
        {
            StageController.CreateNextStageFromCurrent();
        }
        
        Multiplayer.online = null;
        MultiplayerStage.SelectedTier = -1;
        Multiplayer.isStoryMode = true;

        GoToMenu(GarageEnd);
    }

    /// <summary>
    /// Also bound to the back key in Update. It clears the selected tier, advances a won story
    /// stage, starts the menu load, and finally selects the tier after the current stage.
    /// </summary>
    public void Garage()
    {
        if (AdManager.blockUI)
        {
            return;
        }

        MultiplayerStage.SelectedTier = -1;

        if (GameController.instance.StageWon && Global.isStoryMode
            && StageController.s_currentStageID < 59)
        {
            StageController.CreateNextStageFromCurrent();
        }

        GoToMenu(GarageEnd);

        // Set after GoToMenu, so MultiplayerStage.RefreshUI inside GoToMenu still sees -1.
        MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
    }

    /// <summary>
    /// Clears the game services cache and loads the loader scene asynchronously; Global.sceneToLoad
    /// tells it to continue to MainMenu.
    /// </summary>
    private void GarageEnd()
    {
		GPSManager.instance.ResetCache();
        Global.sceneToLoad = "MainMenu";
        Global.loadingOperation = SceneManager.LoadSceneAsync("loader_scene");
    }

    /// <summary>
    /// Invokes a method of this component by name. If counting is still running, it first switches
    /// to breakCounting, which finishes next frame, and waits 0.5 s so the final values are visible
    /// first.
    /// </summary>
    private void InvokeAfterCounting(string action) {
        float delay = 0f;
        if (scorePhase != ScorePhase.none) {

            scorePhase = ScorePhase.breakCounting;
            delay = 0.5f;
        }
        Invoke(action, delay);
    }

    void Restart() 
	{
        InvokeAfterCounting("RestartGame");
    }

    void RestartGame()
    {
        GameInterface.instance.Restart();
    }

    void OpenNextStage()
    {
        InvokeAfterCounting("NextStage");
    }

    /// <summary>
    /// Creates the next stage, then goes through Restart; counting is already finished by then, so
    /// the restart is invoked with no delay.
    /// </summary>
    void NextStage()
    {
        StageController.CreateNextStageFromCurrent();

        Restart();
    }

    /// <summary>
    /// Ignored while an ad blocks the UI, and ignored when doubleCashBought is set.
    /// </summary>
    void BuyDoubleMoney()
    {
        if (AdManager.blockUI)
        {
            return;
        }

        if (doubleCashBought)
        {
            return;
        }

        InvokeAfterCounting("Buy");
    }

    void Buy()
    {
        // The success callback must be set before Buy is called, so that ShopManager can run
        // OnPurchaseSuccesed when the purchase completes.
        ShopManager.instance.succesAction = OnPurchaseSuccesed;
        ShopManager.instance.Buy(purchaseType);
    }

    void WatchDoubleMoney()
    {
        if (AdManager.blockUI)
        {
            return;
        }

        InvokeAfterCounting("Watch");
    }


    void ShareScore()
    {
        InvokeAfterCounting("Share");
    }

    void Share()
    {
        GameServices.Share();
    }


    void GoToGarage()
    {
        GameInterface.instance.OpenGarage();
    }

    void OpenShop()
    {
        if (AdManager.blockUI)
        {
            return;
        }

        InvokeAfterCounting("GoToShop");
    }

    void GoToShop()
    {
        GameInterface.instance.OpenShop();
    }

    private bool doubleWatchActivated;

    /// <summary>
    /// Plays a rewarded video only when one is cached and the internet is reachable; otherwise
    /// nothing happens.
    /// </summary>
    void Watch() {
		if (AdManager.Instance.IsRewardedVideoCached() && Connectivity.IsInternetConnected())
        {
            // Pauses game time and blocks the UI for the length of the video; afterWatch undoes
            // both whatever the result.
            Time.timeScale = 0;
            AdManager.blockUI = true;
            AdManager.RewardedVideoClosedEvent += afterWatch;
            AdManager.Instance.TryShowRewardedVideo();
        }
    }

    /// <summary>
    /// Handles the video-closed event. It always unpauses and unsubscribes; when the video paid
    /// out, it credits totalMoneyCount again through the adder and swaps the watch buttons to their
    /// used state.
    /// </summary>
    void afterWatch(bool result)
    {
        AdManager.blockUI = false;
        
        Time.timeScale = 1;
        // Unsubscribing here means the handler runs once per Watch call, even if the event fires
        // again later.
        AdManager.RewardedVideoClosedEvent -= afterWatch;

        // A video closed without reward leaves cash and buttons unchanged.
        if (!result)
        {
            return;
        }
            
        // Once the game counter has reached the ad threshold, a rewarded view lowers it by the
        // configured IngameMoveForward amount.
        if (AdManager.Instance.gameCounter >= AdManager.Instance.gameCounterToShowAd)
        {
            AdManager.Instance.gameCounter -= InGameTSVManager.instance.IngameMoveForward;
        }

        // Must be set before AddTotalMoney, so that the adder credits the balance when it
        // finishes.
        creditMoneyBalance = true;

        s_IsAfterVideo = true;

        AddTotalMoney(totalMoneyCount);
        doubleCash = true;

        // Watch buttons are hidden and their used versions shown, so the doubling is offered once
        // per showing.
        for (int i = 0; i < doubleWatchActive.Length; i++)
        {
            doubleWatchActive[i].SetActive(false);
        }

        for (int i = 0; i < doubleWatchNoActive.Length; i++)
        {
            doubleWatchNoActive[i].SetActive(true);
        }

        doubleWatchActivated = true;
        // Polling restarts because the video has just been used, and it stops again once another
        // video is cached.
        InvokeRepeating("checkInetStuff", 0.1f, 5.0f);
        coinMiddle.StartAnimation();
        SoundManager.instance.PlayCoin2Sound();
    }
}
