/*
 * Finds an opponent for a stage-based multiplayer race and keeps the shared state in static
 * fields. The public SearchPlayer resets state, then reuses an opponent for the same tier, starts
 * a new search, or locks the stage. The private overload checks the kill switch, connectivity and
 * login, then runs SearchPlayerIE on Instance. The coroutine builds the local user and pin
 * settings from InGameTSVManager, waits on GPSManager's leaderboard fetch, falls back to a bot
 * from LoadFakePlayer, and reports to the registered MultiplayerStage. Instance (set in Awake) and
 * UI (set by RegisterMultiplayerStage) must exist before a search.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class Multiplayer : MonoBehaviour
{
	public static Multiplayer Instance;
	/// <summary>
	/// Set by RegisterMultiplayerStage; the search paths use it without a null check.
	/// </summary>
	private static MultiplayerStage UI;
	public static float Distance;
	public static float DistanceProcent;
	public static MultiplayerPin PinSettings;
	
	public static MultiplayerUser local;
	public static MultiplayerUser online;
	
	private void Awake()
	{
		Instance = this;
	}
	
	public IEnumerator Search;
	
	/// <summary>
	/// RetrySearchPlayer reads lastTier.Value, so it needs an earlier private SearchPlayer call.
	/// </summary>
	private static int? lastTier;


	public static bool multiplayerAsynchronous = false;
	
	private static void asynchronousOn()
	{
	}
	private static void asynchronousOff()
	{
	}
	
	public static bool pause = false;
	
	public static void RegisterMultiplayerStage(MultiplayerStage ui) 
	{
		UI = ui;
	}
	public static void UnregisterMultiplayerStage() 
	{
		UI = null;
	}
	
	public static string leaderboardMultiplayer;
	public static bool endSearch = false;
	public static bool tutorialOn;
	
	private void OnEnable()
	{
	}

	public static void RetrySearchPlayer()
	{
		// This checks Global.isStoryMode, whereas SearchPlayer checks this class's own isStoryMode
		// field.
		if (!Global.isStoryMode)
			return;
		
		
		SearchPlayer(lastTier.Value);
	}
	
	public static void SearchPlayer()
	{
		// For some cases, the kill switch will be activated.
		if(!KIllSwitch.multiplayerAvailable())
			return;
		
		// A running search is stopped before distances and the leaderboard name are reset.
		StopSearchPlayer();
		Distance = 0;
		DistanceProcent = 0;
		leaderboardMultiplayer = null;
		
		// Outside story mode the stage UI is hidden, the tier is recorded and the search is marked
		// ended without any lookup.
		if (!isStoryMode)
		{
			MultiplayerStage.Instance.Hide();
			MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
			endSearch = true;
			return;
		}
		
		endSearch = false;
		
		// The opponent is reused by simulating a ButtonMultiplayer tap when the last tier equals
		// the current stage + 1 (stage 2 gives tier 3), multiplayer is enabled, the stage is
		// available and an opponent exists.
		if (MultiplayerStage.SelectedTier == StageController.s_currentStageID + 1 &&
		    MultiplayerStage.SelectedTier != null && 
		    MultiplayerStage.EnableMultiplayer && 
		    stageAvailable() &&
		    online != null)
		{
			ButtonMultiplayer.Instance.OnTouchUp();
		}
		else if (stageAvailable())
		{
			MultiplayerStage.RefreshUI();
			
			online = null;
			SearchPlayer(StageController.s_currentStageID + 1);
		}
		else
			MultiplayerStage.Instance.LockStage();

		// The tier is recorded after every story-mode path, for the next call's comparison.
		MultiplayerStage.SelectedTier = StageController.s_currentStageID + 1;
	}
	
	public static bool stageAvailable()
	{
		// A stage counts as available when its "stage" + id key (e.g. "stage2") holds anything but
		// -1.
		return PlayerPrefs.GetInt("stage" + StageController.s_currentStageID, -1) != -1;
	}
	
	private static void SearchPlayer(int StageID)
	{
		// For some cases, the kill switch will be activated.
		if(!KIllSwitch.multiplayerAvailable())
			return;
		
		lastTier = StageID;
		// Both users are cleared: local takes the now-null online.
		online = null;
		local = online;
		
		if (!Connectivity.IsInternetConnected())
		{
			UI.OfflineGame();
			return;
		}
		
		if (!GPSManager.instance.IsLoggedIn())
		{	
			Debug.LogError("[Multiplayer] NoAuthenticated");
			UI.NoAuthorization();
			return;
		}

		// The enumerator is kept so StopSearchPlayer can stop this run.
		Instance.Search = Instance.SearchPlayerIE(StageID);
		Instance.StartCoroutine(Instance.Search);
	}
	
	public static void StopSearchPlayer()
	{
		if (Instance.Search != null)
			Instance.StopCoroutine(Instance.Search);
	}
	
	private void OnDisable()
	{
		StopSearchPlayer();		
	}
	
	private IEnumerator SearchPlayerIE(int StageID)
	{
		// For some cases, the kill switch will be activated.
		if(KIllSwitch.multiplayerAvailable())
		{
			int localPower = InGameTSVManager.instance.GetCarPower(GarageController.selectedCarIndex, GarageController.CurrentCarInfo.speed);
			local = new MultiplayerUser("You", localPower, null, null, null, null, null, new int[0]);
			
			string timeToMove;
			string turnSpeed;
			InGameTSVManager.instance.GetPinMovement(StageID, out timeToMove, out turnSpeed);
			PinSettings = new MultiplayerPin(timeToMove, turnSpeed);
			
			// Waits until the leaderboard coroutine finishes before checking for an opponent.
			yield return StartCoroutine( GPSManager.instance.GetMultiplayerLeaderboards( StageID ) ); 
			
			// If no ready opponent was found, waits 0.5 s and then loads a bot.
			if(online == null || !online.isMultiplayerReady())
			{
				yield return new WaitForSeconds(0.5f);
				
				LoadFakePlayer(StageID);
			}
			
			if(!online.isMultiplayerReady())
				UI.OfflineGame();
			else
			{
				if (Instance != null && online != null)
				{
					// Exceptions from ShowPlayer are caught, so the coroutine still ends normally.
					try
					{
						UI.ShowPlayer(local, online);
					}
					catch {}
				}
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Builds a daily-quest bot, using botId as the row for pin movement and bot data. The local
	/// power uses the quest car at upgrade level 0. Unlike LoadFakePlayer, it leaves endSearch
	/// unchanged.
	/// </summary>
	public void LoadMultiplayerForDaily(int botId)
	{		
		string timeToMove;
		string turnSpeed;
		InGameTSVManager.instance.GetPinMovement(botId, out timeToMove, out turnSpeed);
		PinSettings = new MultiplayerPin(timeToMove, turnSpeed);
		
		local = new MultiplayerUser("You", InGameTSVManager.instance.GetCarPower( DailyQuestsManager.GetDailyQuestMissionInfo().carIndex, 0), null, null, null, null, null, new int[0]);
		
		online = new MultiplayerUser();
		
		string crashTimes, botIdRange, positionRange;
		InGameTSVManager.instance.GetFirstMultiplayer(botId, out online.carID, out online.power, out online.raceTime,
		                                              out online.endRace, out crashTimes, out botIdRange, out positionRange);
		
		// Yields null when botIdRange is null.
		int? pickedBotId = RandomRange(botIdRange);
		string botNameIds, botAvatarIds;
		InGameTSVManager.instance.GetMultiplayerBot(pickedBotId, out botNameIds, out botAvatarIds);
		online.position = RandomRange(positionRange);		
		online.setName(InGameTSVManager.instance.GetMultiplayerName(RandomRange(botNameIds)));        
		online.setAvatar(LoadAvatar(InGameTSVManager.instance.GetAvatarFileName(RandomRange(botAvatarIds))));
		online.crash = crashTimeConvert(crashTimes);
		online.bot = true;
	}
	
	private void LoadFakePlayer(int StageID)
	{		
		MultiplayerUser bot = new MultiplayerUser();
		string crashTimes, botIdRange, positionRange;
		InGameTSVManager.instance.GetFirstMultiplayer(StageID, out bot.carID, out bot.power, out bot.raceTime,
		                                              out bot.endRace, out crashTimes, out botIdRange, out positionRange);
		
		int? pickedBotId = RandomRange(botIdRange);
		string botNameIds, botAvatarIds;
		InGameTSVManager.instance.GetMultiplayerBot(pickedBotId, out botNameIds, out botAvatarIds);
		bot.position = RandomRange(positionRange);		
		bot.setName(InGameTSVManager.instance.GetMultiplayerName(RandomRange(botNameIds)));        
		bot.setAvatar(LoadAvatar(InGameTSVManager.instance.GetAvatarFileName(RandomRange(botAvatarIds))));
		bot.crash = crashTimeConvert(crashTimes);
		bot.bot = true;
		online = bot;
		
		endSearch = true;
	}
	
	
	private Sprite LoadAvatar(string name)
	{			
		// Loads every sprite under Resources/Avatar on each call. SingleOrDefault returns null
		// when no name matches and throws when more than one does.
		Sprite[] avatars = Resources.LoadAll<Sprite>("Avatar");
		return avatars.Where(item => item.name == name).SingleOrDefault();
	}
	
	
	public int[] crashTimeConvert(string crash)
	{			
		// "3;7;12" becomes [3, 7, 12]; int.Parse throws on any empty or non-numeric entry, such as
		// after a trailing ';'.
		string[] allCrash = crash.Split(new string[]{";"}, System.StringSplitOptions.None);
		return Array.ConvertAll(allCrash, int.Parse );
	}
	
	/// <summary>
	/// Turns "min;max" into an int from UnityEngine.Random.Range with max excluded, so "2;5" gives
	/// 2, 3 or 4. A single number such as "7" is returned as is. Unparsable text, including three
	/// parts, gives 0, and null gives null.
	/// </summary>
	public static int? RandomRange(string range)
	{			
		if (range == null)
			return null;
		string[] bounds = range.Split(new string[]{";"}, System.StringSplitOptions.None);
		int value;
		
		if (bounds.Length == 2)
		{
			int min; int max;
			int.TryParse(bounds[0], out min);
			int.TryParse(bounds[1], out max);
			
			return UnityEngine.Random.Range(min, max);
		}
		int.TryParse(range, out value);
		return value;
	}
	
	public static bool isStoryMode = true;
	
	
	private static System.Converter<String, int> parseInt = delegate(String s) {return int.Parse(s);};
}

/// <summary>
/// Holds the pin's time and turn-speed ranges as strings, drawing a fresh whole-number value from
/// each on every get. The z limits are set by setlineWidth: a width of 1.5 gives -3 to 3.
/// </summary>
public class MultiplayerPin
{	
	private string TimeToMove;
	private string turnSpeed;
	
	private float lineWidth;
	public float leftEdge;
	public float rightEdge;
	
	public MultiplayerPin(string time, string speed)
	{		
		TimeToMove = time;
		turnSpeed = speed;
	}
	
	public void setlineWidth(float x)
	{			
		lineWidth = x;
		leftEdge = x * -2;
		rightEdge = x * 2;
	}
	
	public float getTime()
	{
		// RandomRange returns null only for a null string, so TimeToMove must be set.
		return Multiplayer.RandomRange(TimeToMove).Value;
	}
	
	public float getSpeed()
	{
		return Multiplayer.RandomRange(turnSpeed).Value;
	}

	public float getNewZ()
	{
		return UnityEngine.Random.Range(leftEdge, rightEdge);
	}		
}
