/*
 * Static layer over GPSAndroid for sign-in, leaderboards, achievements and sharing. Init must run
 * before use: it subscribes to the GPSCallback sign-in events and initializes GPSAndroid, and a
 * flag turns repeat calls into no-ops. Achievement and leaderboard enums are turned into string
 * IDs through fixed maps. Reports and UI calls are skipped when no player is connected. A
 * successful sign-in is passed on to subscribers of PlayerAuthdEvent.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

public static class GameServices
{
		static bool 				initialized = false;
		/// <summary>
		/// Used by the shorter Share overloads when no message or URL is given.
		/// </summary>
		public static string		defaultShareMessage = "";
		public static string		defaultShareUrl = "";
		/// <summary>
		/// Raised with no arguments when GPSCallback reports a successful sign-in.
		/// </summary>
		public static event 		Action PlayerAuthdEvent;
		
		
		/// <summary>
		/// Maps each achievement enum value to the string ID that ReportAchiev passes to
		/// GPSAndroid.
		/// </summary>
		static readonly Dictionary<AchievID, string> achievIDMap = new Dictionary<AchievID, string> {
				{AchievID.NewFace,				"ACHIEVEMENT_ID_01"},
				{AchievID.ForceOfWill,			"ACHIEVEMENT_ID_02"},
				{AchievID.SkilledTeam,			"ACHIEVEMENT_ID_03"},
				{AchievID.BlackHorse,			"ACHIEVEMENT_ID_04"},
				{AchievID.TWILIGHT,				"ACHIEVEMENT_ID_05"},
				{AchievID.FootballLegent,		"ACHIEVEMENT_ID_06"},
				{AchievID.FirstBonusBall,		"ACHIEVEMENT_ID_07"},
				{AchievID.ThreeBalls,			"ACHIEVEMENT_ID_08"},
				{AchievID.UnusualPrecission,	"ACHIEVEMENT_ID_09"},
				{AchievID.WondrousPrecission,	"ACHIEVEMENT_ID_10"},
				{AchievID.SoccerSniper,			"ACHIEVEMENT_ID_11"},
				{AchievID.FirstBonusClock,		"ACHIEVEMENT_ID_12"},
				{AchievID.ThreeClocks,			"ACHIEVEMENT_ID_13"},
				{AchievID.QuickBoy,				"ACHIEVEMENT_ID_14"},
				{AchievID.GoodReflex,			"ACHIEVEMENT_ID_15"},
				{AchievID.PerfestReflex,		"ACHIEVEMENT_ID_16"},
				{AchievID.QuickAsWind,			"ACHIEVEMENT_ID_17"},
				{AchievID.QuickAsHurricane,		"ACHIEVEMENT_ID_18"},
				{AchievID.DominatorOfClock,		"ACHIEVEMENT_ID_19"},
				{AchievID.ImNew,				"ACHIEVEMENT_ID_20"},
				{AchievID.SoccerBeginner,		"ACHIEVEMENT_ID_21"},
				{AchievID.SoccerTrainee,		"ACHIEVEMENT_ID_22"},
				{AchievID.SoccerExpert,			"ACHIEVEMENT_ID_23"},
				{AchievID.GoodManager,			"ACHIEVEMENT_ID_24"},
				{AchievID.SmartManager,			"ACHIEVEMENT_ID_25"},
				{AchievID.PerfectManager,		"ACHIEVEMENT_ID_26"},
				{AchievID.FacesCollector,		"ACHIEVEMENT_ID_27"},
				{AchievID.OutfitCollector,		"ACHIEVEMENT_ID_28"},
				
				};
		
		/// <summary>
		/// Any LeaderboardID without an entry here makes ReportScore throw KeyNotFoundException
		/// once a player is connected.
		/// </summary>
		static readonly Dictionary<LeaderboardID, string> leaderboardIDMap = new Dictionary<LeaderboardID, string> {
				{LeaderboardID.empty_id,			""},

				};
		
		/// <summary>
		/// Initialize all the Game Services code.  Should only be called once on startup of application.
		/// </summary>
		public static void Init()
		{
				// The flag is set only after subscribing, so calling Init twice never adds
				// duplicate event handlers.
				if (!initialized)
				{
						ListenForEvents();
						GPSAndroid.Init();
						initialized = true;
				}
		}
		
		/// <summary>
		/// Begin authentication process
		/// </summary>
		public static void AuthenticatePlayer()
		{
				GPSAndroid.SignIn();
		}
		
		/// <summary>
		/// Did player sucessfully sign in?  
		/// </summary>
		public static bool IsPlayerAuthenticated()
		{
				return GPSAndroid.IsConnected();
		}
		
		public static string PlayerName()
		{
				return GPSAndroid.PlayerName();
		}
		
		public static void LogOut()
		{
				GPSAndroid.SignOut();
		}
		
		public static bool ShowLeaderboards()
		{
				// Returns false without opening anything when no player is connected, so the
				// caller can react.
				if (!IsPlayerAuthenticated())
						return false;
				GPSAndroid.ShowLeaderboards();
				return true;
		}
		
		public static bool ShowAchievements()
		{
				if (!IsPlayerAuthenticated())
						return false;
				GPSAndroid.ShowAchievs();
				return true;
		}

		public static void ReportAchiev(AchievID achievID)
		{
				// Reports made while no player is connected are dropped, not queued; an AchievID
				// missing from the map throws KeyNotFoundException.
				if(IsPlayerAuthenticated())
						GPSAndroid.ReportAchiev(achievIDMap[achievID]);
		}
		
		
		public static void ReportScore (LeaderboardID leaderboardID, int score)
		{
				if(IsPlayerAuthenticated())
						GPSAndroid.ReportScore(leaderboardIDMap[leaderboardID], ProcessScore(score));
	
		}
		
		/// <summary>
		/// Widens the int score to long and leaves its value unchanged: 1500 stays 1500.
		/// </summary>
		static long ProcessScore(int preScore)
		{
				return preScore;
		}
	
		
		public static void Share()
		{
				// Both shorter overloads fill in the public default message and URL, then delegate
				// to the two-argument version.
				Share(defaultShareMessage, defaultShareUrl);
		}
		
		public static void Share(string initialMessage)
		{
				Share(initialMessage, defaultShareUrl);
		}

		public static void Share(string initialMessage, string url)
		{

				
				GPSAndroid.Share(initialMessage, url);

		}
		
		static void ScoreReported(string message)
		{
				
		}
		
		static void ScoreReportFailed(string reason)
		{
				
		}
		
		static void AchievReported(string message)
		{
				
		}
		
		static void AchievReportFailed(string reason)
		{
				
		}
	
		
		static void PlayerAuthenticated()
		{
				// The null check avoids an exception when nothing is subscribed.
				if (PlayerAuthdEvent != null)
						PlayerAuthdEvent();
		}
		
		static void PlayerAuthFailed(string reason)
		{
				
		}
		
		static void ListenForEvents()
		{
				GPSCallback.SignedInEvent += PlayerAuthenticated;
				GPSCallback.SignInErrorEvent += PlayerAuthFailed;
		}
}
