/*
 * Holds game-wide state in static fields and wraps PlayerPrefs reads and writes under the key
 * strings in PlayerPrefsName. Score helpers either keep the highest value or add to a running
 * total, and counters increment stored integers. Some getters have side effects:
 * KIllSwitchFirstSesion clears its own flag when read, and PlayerAvatarID caches what it loads.
 * Static fields last only for the running process unless a method copies them into PlayerPrefs.
 * KIllSwitchFirstSesion is the only member here that calls PlayerPrefs.Save.
 */
using UnityEngine;

/// <summary>
/// Global static class.
/// </summary>
public static class Global {


	/// <summary>
	/// Reading this property uses it up. The first read ever returns true, because a missing key
	/// defaults to 1. It then writes 0 and saves at once, so every later read returns false, even
	/// within the same session.
	/// </summary>
	public static bool KIllSwitchFirstSesion{
		get{
			bool result = PlayerPrefs.GetInt ("KIllSwitchFirstSesion", 1) == 1;
			PlayerPrefs.SetInt ("KIllSwitchFirstSesion", 0);
			PlayerPrefs.Save ();
			return result;
		}
	}
	/// <summary>
	/// Gets the unity speed.
	/// </summary>
	/// <returns>The unity speed.</returns>
	/// <param name="speed">Speed.</param>
	public static float GetUnitySpeed(float speed){
		// The input is multiplied by meter (1.33) and 0.278. For example, 100 gives 100 * 1.33 *
		// 0.278 = 36.974.
		return speed * meter * 0.278f;
	}
	/// <summary>
	/// Stores the current local time as a string when no timestamp exists, or when now is later
	/// than the stored one. A stored time in the future is left as it is.
	/// </summary>
	public static void SetLastActivity(){



		string date = PlayerPrefs.GetString(PlayerPrefsName.lastActivity,string.Empty);
		if(date != string.Empty){
			System.DateTime result;
			// If parsing fails, result is DateTime.MinValue, so the comparison below is true and
			// the bad string gets overwritten. Both the parse and ToString use the current
			// culture's format.
			System.DateTime.TryParse(date,out result);
			if(System.DateTime.Now > result)
				PlayerPrefs.SetString(PlayerPrefsName.lastActivity,System.DateTime.Now.ToString());
		}else{
			PlayerPrefs.SetString(PlayerPrefsName.lastActivity,System.DateTime.Now.ToString());
			
		}
	}
	public static string FavouriteCarName{
		get{
			int index = PlayerPrefs.GetInt(PlayerPrefsName.favouriteCarIndex,-1);
			// A missing key gives -1 and returns "None". Any other stored value is used directly
			// as an index, so it must lie within CarsData.instance.cars.
			return (index != -1)? CarsData.instance.cars[index].displayName:"None";
		}
	}

	public static void UpdateScore(string key,int score){
		// Keeps the best score. It writes only when the new score is strictly greater than the
		// stored one, with a missing key read as 0. Equal scores, and negative scores against a
		// missing key, change nothing.
		if(PlayerPrefs.GetInt(key,0) < score){
					PlayerPrefs.SetInt(key,score);
		}
	}
	public static void UpdateScore(string key,float score){
		// Same max-keeping rule for float keys. A missing key reads as 0.0f.
		if(PlayerPrefs.GetFloat(key,0.0f) < score){
			PlayerPrefs.SetFloat(key,score);

		}
	}

	public enum PlayModeType{
		one_line,
		two_line,
		time_challenge,
		free_mode,
		daily_race
	}

	public static void AddToScore(string key,int score){
		// Adds to the stored total, with a missing key read as 0. In C#'s default unchecked
		// context, a sum past int.MaxValue wraps to a negative value.
		int current = PlayerPrefs.GetInt(key,0);
		PlayerPrefs.SetInt(key,current + score);
	}
	public static void AddToScore(string key,float score){
		float current = PlayerPrefs.GetFloat(key,0.0f);
		PlayerPrefs.SetFloat(key,current + score);
	}
	public static int RacesPlayed{
		get{
			return PlayerPrefs.GetInt(PlayerPrefsName.racesPlayed,0);
		}
	}
	public static void IncreaseRacesPlayed(){
		// Each call raises the stored race count and ShowResultsOrVideo.s_GameplayCounter
		// together.
		PlayerPrefs.SetInt(PlayerPrefsName.racesPlayed,RacesPlayed + 1);
		ShowResultsOrVideo.s_GameplayCounter++;
	}
	public static int SessionsCount{
		get{
			return PlayerPrefs.GetInt(PlayerPrefsName.sessionsCount,0);
		}
	}
	public static void IncreaseSessionCount(){
		PlayerPrefs.SetInt(PlayerPrefsName.sessionsCount,SessionsCount + 1);
	}
	public static bool CanShowAds{
		get{
			// Ads are allowed only when both flags are 0. The second GetInt has no default
			// argument, so a missing doubleMoneyNoAds key also reads as 0.
			return PlayerPrefs.GetInt(PlayerPrefsName.noAds,0) == 0 && PlayerPrefs.GetInt(PlayerPrefsName.doubleMoneyNoAds) == 0;
		}
	}
	public static bool IsUpdateRewarded{
		get{
			// The flag becomes 1 only through SetRewardsGranted, and no member here sets it back.
			return PlayerPrefs.GetInt("updateRewarded",0) == 1;
		}
	}
	public static void SetRewardsGranted(){
		PlayerPrefs.SetInt("updateRewarded",1);
	}
	public static int PlayerAvatarID{
		get{
			// -1 means "not loaded yet", so the first get reads PlayerPrefs (default 0) and later
			// gets return the cache. Setting the value to -1 makes the next get read PlayerPrefs
			// again.
			if(playerAvatarId == -1){
				playerAvatarId = PlayerPrefs.GetInt("PlayerAvatarID",0);
			}
			return playerAvatarId;
		}
		set{
			// The setter updates both the cache and PlayerPrefs, so they never drift apart through
			// this property.
			playerAvatarId = value;
			PlayerPrefs.SetInt("PlayerAvatarID",value);
		}
	}
	private static int playerAvatarId = -1;
	//daily stuff
	public static int dailyReward = 200;
	public enum SceneType{
		/// <summary>
		/// suburbs is set to 0 explicitly, so desert, snow and night_city are 1, 2 and 3.
		/// </summary>
		suburbs = 0,
		desert,
		snow,
		night_city
	}

	/// <summary>
	/// The string value, not the member name, is the stored key. For example, timeOffest stores
	/// under "timeOffset" and resetTime under "timeToReset". Renaming a member keeps saved data,
	/// but changing a string makes old values unreachable.
	/// </summary>
	public static class PlayerPrefsName{
		
		public const string musicValue = "musicValue";
		public const string soundValue = "soundValue";
		public const string steering = "steering";
		public const string acceleration = "acceleration";
		public const string graphics = "graphics";
		public const string car = "car";
		public const string noAds = "noAds";
		public const string doubleMoney = "doubleMoney";
		public const string doubleMoneyNoAds = "doubleMoneyNoAds";
		public const string tires = "tires";
		public const string horn = "horn";
		public const string lights = "lights";
		
		public const string scoreOneWay = "scoreOneWay";
		public const string scoreTwoWay = "scoreTwoWay";
		public const string scoreTime = "scoreTime";
		public const string scoreFreeRide = "scoreFreeRide";
		public const string distanceTravelled = "distanceTravelled";
		public const string maxSpeed = "maxSpeed";
		public const string nearMisses = "nearMisses";
		public const string crashesTotal = "crashesTotal";
		public const string lockTime = "lockTime";
		public const string traffic = "traffic";
		public const string rated = "rated";
		public const string twitter = "twitter";
		public const string lastActivity = "lastActivity";
		public const string gpsLoginPopupShow = "gpsLogin";
		public const string gpsLoginSuccess = "gpsLoginSuccess";
		public const string deadCount = "deadCount";
		public const string deadHintShowed = "deadHintShowed";
		public const string tutorialPopup = "tutorialPopup";
		
		public const string tutorialNormalTilt = "tutorialNormalTilt";
		public const string tutorialNormalButtons = "tutorialNormalButtons";
		public const string tutorialNormalSwipe = "tutorialNormalSwipe";
		
		public const string tutorialAutoTilt = "tutorialAutoTilt";
		public const string tutorialAutoButtons = "tutorialAutoButtons";
		public const string tutorialAutoSwipe = "tutorialAutoSwipe";
		
		//daily
		public const string dailyComboCount = "dailyComboCount";
		public const string dailyRewardCount = "dailyRewardCount";
		public const string dailyLastDate = "dailyLastDate";
		public const string dailyCar = "dailyCar";
		public const string timeOffest = "timeOffset";
		public const string favouriteCarIndex = "favouriteCarIndex";
		public const string favouriteCar = "favouriteCar";
		public const string currentWeek = "currentWeek";
		public const string lastWeek = "lastWeek";
		public const string scoresUpdateDate = "scoresUpdateDate";
		public const string resetTime = "timeToReset";
		
		public const string sessionsCount = "sessionsCount";
		public const string racesPlayed = "racesPlayed";

		public const string shownPackId = "shownPackId";
		public const string packHideDate = "packHideDate";
		public const string lastPackId = "lastPackId";
		public const string firstINAP = "firstINAP";
		public const string firstPurchaseAfterINAP = "firstPurchaseAfterINAP";
		public const string firstPurchase = "firstPurchase";

		public const string storyProgress = "storyProgress";
		public const string stage = "stage";

		public const string fxEnabled = "fxEnabled";
	}

	//constants
	public const float meter = 1.33f;
	public const float maxSpeed = 250.0f;
	public const float maxSteer = 50.0f;
	public const float maxBrake = 500.0f;



	// loading operation handle
	public static AsyncOperation loadingOperation = null;

	/// <summary>
	/// Until assigned, these hold their enums' first members, one_line and suburbs.
	/// </summary>
	public static PlayModeType playModeType;
	public static SceneType sceneType;
	
	//temp turn
	public static bool tempTurn = false;
// In-game UI things
	public static bool garageFirst = false;
	public static bool shopFirst = false;
	public static bool StageSelectFirst = false;
	public static string sceneToLoad = string.Empty;
	
	// no ads value
	public static bool noAds = false;

	public static bool showInGameAd = false;

	public static bool canShowRater = true;
	public static bool loaderDone = false;

	/// <summary>
	/// This constructor takes hours, minutes and seconds, so the span is twelve hours.
	/// </summary>
	public static System.TimeSpan lockTime = new System.TimeSpan(12,0,0);

	public static bool isStoryMode = false;

	public static bool menuTutorialRunning = false;
}
