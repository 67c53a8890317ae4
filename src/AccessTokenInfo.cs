/*
 * Holds an access token and its expiry time and saves both in PlayerPrefs under two keys, with the
 * expiry stored as a string of ticks. GetFromPrefs rebuilds an instance only when a token is
 * stored and its expiry is still in the future; otherwise it returns null. ClearFromPrefs deletes
 * both keys.
 */
using UnityEngine;
using System;

public class AccessTokenInfo
{
	private const string TokenPrefsKey = "AccessToken";
	private const string TokenExpPrefsKey = "AccessTokenExp";

	public AccessTokenInfo (string token, DateTime expirationDate)
	{
		Token = token;
		ExpirationDate = expirationDate;
	}

	#region Properties

	public string Token { get; private set; }

	public DateTime ExpirationDate { get; private set; }

	public int ExpirationSeconds {
		get {
			// Clamped at zero, so an expired token reports 0 instead of a negative count.
			return Mathf.Max ((int)(ExpirationDate - DateTime.Now).TotalSeconds, 0);
		}
	}

	#endregion Properties

	public void SaveToPrefs ()
	{
		PlayerPrefs.SetString (TokenPrefsKey, Token);
		PlayerPrefs.SetString (TokenExpPrefsKey, ExpirationDate.Ticks.ToString ());
		PlayerPrefs.Save ();
	}

	public static AccessTokenInfo GetFromPrefs ()
	{
		string token = PlayerPrefs.GetString (TokenPrefsKey);
		string expString = PlayerPrefs.GetString (TokenExpPrefsKey);

		if (!string.IsNullOrEmpty (token)) {
			long expDate = long.Parse (expString);
			DateTime expDateTime = new DateTime (expDate);

			// An expiry equal to the current time already counts as expired.
			if (expDateTime <= DateTime.Now) {
				return null;
			}

			return new AccessTokenInfo (token, expDateTime);
		} else {
			return null;
		}
	}

	public static void ClearFromPrefs ()
	{
		PlayerPrefs.DeleteKey (TokenPrefsKey);
		PlayerPrefs.DeleteKey (TokenExpPrefsKey);
	}
}
