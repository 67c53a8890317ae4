using System;
using UnityEngine;

/// <summary>
/// This is class is used to access functions and features of the native Android G+ plugin specific to
/// the android platform. For cross platform functions and features, use G.Play
/// </summary>
public static class GPSAndroid
{

	private const string PluginClassPath = MIVEFEN.Notifications.Internal.Common.ProjectPackageName + ".gps.GPSPlugin";

	/// <summary>
	/// Handle to the native Java class. Every call below is a static call on it by method name, so
	/// these strings must match the Java side.
	/// </summary>
	private static AndroidJavaClass pluginClass = new AndroidJavaClass(PluginClassPath);

	
	/// <summary>
	/// Initializes the plugin.
	/// This MUST be called before using any other feature or function from this plugin
	/// </summary>
	public static void Init()
	{
		//nothing to do
	}
	
	
	/// <summary>
	/// Sets the callback name.
	/// </summary>
	/// <param name='name'>
	/// Callback GameObject name.
	/// </param>
	public static void SetCallbackName(string name)
	{
		// This must name the GameObject carrying GPSCallback, or the plugin's callbacks will not
		// reach its handler methods.
		pluginClass.CallStatic("_setCallbackGameObjectName", name);
	}

	
	/// <summary>
	/// Determines if user is signed in.
	/// </summary>
	/// <returns>
	/// <c>true</c> if user is signed in; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsSignedIn()
	{
		return pluginClass.CallStatic<bool>("_isSignedIn");
	}

	
	/// <summary>
	/// Determines if client is connected
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
	/// </returns>
	public static bool IsConnected()
	{
		return pluginClass.CallStatic<bool>("_isConnected");
	}

	
	/// <summary>
	/// Signs the user in
	/// </summary>
	public static void SignIn()
	{
		pluginClass.CallStatic("_signIn");
	}
	
	
	/// <summary>
	/// Signs the user out
	/// </summary>
	public static void SignOut()
	{
		pluginClass.CallStatic("_signOut");
	}
	
	
	/// <summary>
	/// Displays the achievements.
	/// </summary>
	public static void ShowAchievs()
	{
		pluginClass.CallStatic("_showAchievs");
	}
	
	
	/// <summary>
	/// Displays the leaderboards.
	/// </summary>
	public static void ShowLeaderboards()
	{
		pluginClass.CallStatic("_showLeaderboards");
	}
	
	
	/// <summary>
	/// Returns the display name of the user.
	/// </summary>
	public static string PlayerName()
	{
		return pluginClass.CallStatic<string>("_getPlayerName");
	}

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <returns>The player data.</returns>
	/// <para0>Player DisplayName</para0>
	public static string[] GetPlayerData()
	{
		// Unlike the unguarded calls, this returns null instead of calling through when no plugin
		// class is set.
		if(pluginClass!=null)
			return pluginClass.CallStatic<string[]>("_getPlayerData");
		return null;
	}
	
	
	/// <summary>
	/// Reports the score to a leaderboard.
	/// </summary>
	/// <param name="leaderboardID">
	/// Leaderboard ID.
	/// </param>
	/// <param name="score">
	/// The score.
	/// </param>
	public static void ReportScore(string leaderboardID, long score)
	{
		pluginClass.CallStatic("_reportScore", leaderboardID, score);
	}
	
	
	/// <summary>
	/// Reports an achievement.
	/// </summary>
	/// <param name="achievID">
	/// Achievement ID.
	/// </param>
	public static void ReportAchiev(string achievID)
	{
		pluginClass.CallStatic("_reportAchiev", achievID);
	}
		
	
	/// <summary>
	/// Shows the Google+1 button.
	/// </summary>
	public static void ShowPlusOne()
	{
		if(pluginClass!=null)
		{
			// A stored value of 1 means the player has already clicked +1 in some session (written
			// by GPSCallback.PlusOneClicked).
			int plusOneState = PlayerPrefs.GetInt("plusOneState",0);
			// The button shows until the first click. During the session of that click it stays
			// available.
			if(plusOneState==0 || GPSCallback.plusClickedOnThisSession)
				pluginClass.CallStatic("_showPlusOne");
		}
	}
	
	
	/// <summary>
	/// Hides the Google+1 button.
	/// </summary>
	public static void HidePlusOne()
	{
		if(pluginClass!=null)
		{
			pluginClass.CallStatic("_hidePlusOne");
		}
	}
	
	
	/// <summary>
	/// Sends a Google+ share with attached message and URL.
	/// </summary>
	/// <param name="initialMessage">
	/// Initial message.
	/// </param>
	/// <param name="url">
	/// URL.
	/// </param>
	public static void Share(string initialMessage, string url)
	{
		pluginClass.CallStatic("_share", initialMessage, url);
	}
	
	
	/// <summary>
	/// Loads the leaderboard data. Use GetLeaderboardData to get the data
	/// from the server.
	/// </summary>
	/// <param name="leaderboardId">
	/// Leaderboard I.
	/// </param>
	/// <param name="positionsToGet">
	/// Positions to get.
	/// </param>
	/// <param name="getTop">
	/// Gets top positions
	/// </param>
	public static void LoadLeaderboardData (String leaderboardId, int positionsToGet, bool getTop) {
		// This only starts the request. GPSCallback.LoadingLeaderboardDataFinished later reads the
		// result through GetLeaderboardData.
		pluginClass.CallStatic("_getData", leaderboardId, positionsToGet, getTop);
	}


	/// <summary>
	/// Gets the leaderboard data.
	/// </summary>
	/// <returns>
	/// The leaderboard data.
	/// </returns>
	/// <para0>Player DisplayName</para0>
	/// <para1>Player Rank</para1>
	/// <para2>Player Score</para2>
	/// <para3..n>Other players DisplayName Rank Score</para3..n> repeat this <para3..n> expression as many times as positionsToGet from LoadLeaderboardData
	public static string[] GetLeaderboardData () {
		// A flat array with three entries per player: name, rank, score. The current player comes
		// first. For example, positionsToGet 2 gives 3 + 3*2 = 9 entries.
		if(pluginClass!=null)
			return pluginClass.CallStatic<string[]>("_getLeaderboardDataUnity");
		return null;
	}

}
