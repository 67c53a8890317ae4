using UnityEngine;
using System;

/// <summary>
/// This script should be placed on the game object specified
/// in the GPSAndroid.SetCallbackName function. "GPSCallback" is
/// the game object name used by default unless specified otherwise.
/// </summary>
public class GPSCallback : MonoBehaviour {
	
	/// <summary>
	/// Static, so it lasts for the whole session. ShowPlusOne reads it to keep the button after the
	/// saved click state is set.
	/// </summary>
	public static bool plusClickedOnThisSession = false;
	
	// these events are triggered when the player signs in and out
	public static event System.Action SignedInEvent;
	public static event Action<string> SignInErrorEvent;
	public static event System.Action SignedOutEvent;
	
	private bool loggingEnabled = true;
	
	/// <summary>
	/// Static method to create a GPSCallback GameObject, necessary for callbacks
	/// Ensures that the GameObject is not destroyed on load
	/// </summary>
	/// <returns>
	/// The created GPSCallback object.
	/// </returns>
	public static GPSCallback Create()
	{
		// The name must match the one given to GPSAndroid.SetCallbackName; "GPSCallback" is the
		// default.
		GameObject obj = new GameObject("GPSCallback");
		// Keeps the receiver alive across scene loads so callbacks still arrive after a scene
		// change.
		DontDestroyOnLoad(obj);
		
		return obj.AddComponent<GPSCallback>();
	}
	
	// called when a general error has occurred
	private void GPSGeneralError(string reason) {
	}
	
	// called when the player signs in
	private void GPSSignedIn() {
		
		// trigger the signed in event
		if (SignedInEvent != null)
			SignedInEvent();
	}
	
	// called when the player tries to signs in and the request failed
	private void GPSSignInError(string reason) {
		
		// trigger the sign in error event
		if (SignInErrorEvent != null)
			SignInErrorEvent(reason);
	}
	
	// called when the player signs out
	private void GPSSignedOut() {
		
		// trigger the sign out event
		if (SignedOutEvent != null)
			SignedOutEvent();
	}
	
	// called when the player clicked in the +1 button
	private void PlusOneClicked() {
					
		// Persisted, so later sessions stop showing the +1 button.
		PlayerPrefs.SetInt("plusOneState",1);
		plusClickedOnThisSession = true;
	}
	
	// Outputs the player data, the players name and the leaderboard data to the console for debugging.
	private void LoadingLeaderboardDataFinished() {

		// Either array may be null. Each entry is logged on its own line.
		string[] playerData = GPSAndroid.GetPlayerData();
		if(playerData != null)
			foreach(string s in playerData)
				Debug.Log(s);
		Debug.Log("Loading LeaderboardData Finished [" + GPSAndroid.PlayerName()+"]");
		string[] playersData = GPSAndroid.GetLeaderboardData();
		if(playersData != null)
			foreach(string s in playersData)
				Debug.Log(s);
	}
}
