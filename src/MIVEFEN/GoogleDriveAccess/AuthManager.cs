/*
 * Obtains and keeps an OAuth access token for a service account. RequestAuth loads signing
 * parameters from Resources, builds and signs a JWT, and starts a coroutine that posts the JWT as
 * a JWT-bearer grant. A returned access_token becomes AccessToken, is saved to prefs, and starts a
 * timer coroutine that later marks the token expired. Status moves to Authing, then to Authd or
 * AuthFailed, and from Authd to AuthExpired when the timer ends. Init restores a saved token and
 * restarts its timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using MIVEFEN.LitJson;
using Type = System.Type;

namespace MIVEFEN.GoogleDriveAccess
{
	public class AuthManager : MonoSingleton<AuthManager>
	{
		/// <summary>
		/// Raised after a new token is stored and Status is Authd, before the token is saved to
		/// prefs.
		/// </summary>
		public static event Action AccessTokenRefreshedEvent;

		private const string JWTParamsPath = "AuthParams/jwtParams";

		public enum LogLevel
		{
			None,
			ErrorsOnly,
			/// <summary>
			/// The values are ordered so LogLevelAtLeast can compare them; All includes the other
			/// two.
			/// </summary>
			All
		}

		public enum AuthStatus
		{
			NotAuthd,
			Authing,
			Authd,
			AuthFailed,
			AuthExpired
		}

		public AccessTokenInfo AccessToken;

		/// <summary>
		/// Local time at which the current auth request started; the token's expiry is counted from
		/// this time.
		/// </summary>
		private DateTime requestDate = new DateTime();

		private UniversalCoroutine authCoroutine;
		private UniversalCoroutine invalidatorCoroutine;

		private JWTParams jwtParams;

		private LogLevel logLevel = LogLevel.All;

		/// <summary>
		/// Folder under the project's Application.dataPath that holds the editor copies of the auth
		/// files.
		/// </summary>
		private string EditorAuthParamsPath
		{
			get { return Application.dataPath + "/MIVEFEN/GoogleDriveAccess/AuthParams/"; }
		}

		private string EditorJWTParamsPath
		{
			get { return EditorAuthParamsPath + "jwtParams.json"; }
		}

		private string EditorKeyPath
		{
			get { return EditorAuthParamsPath + "key.bytes"; }
		}

		public AuthStatus Status { get; private set; }

		public string AuthFailureReason { get; private set; }

		protected override void Init()
		{
			Status = AuthStatus.NotAuthd;
			Load();
		}

		/// <summary>
		/// Returns whole seconds since the Unix epoch in UTC, truncated; for example, 100.7 s past
		/// midnight on 1970-01-01 gives 100. The JWT uses this as its issue time.
		/// </summary>
		private long GetIssueTime()
		{
			DateTime epoch =
				new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			TimeSpan diff = (DateTime.UtcNow - epoch);

			return (long) diff.TotalSeconds;
		}

		public bool IsReadyToRequest()
		{
			// False while a request is in flight, so callers that poll this method do not start a
			// second request.
			return Status != AuthStatus.Authing && Application.internetReachability != NetworkReachability.NotReachable;
		}

		public void RequestAuth()
		{
			// The parameters are read again on every request, so edits to the resource take effect
			// on the next call.
			LoadJWTParams();

			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Status = AuthStatus.AuthFailed;
				AuthFailureReason = "No net";
				return;
			}
			if (jwtParams == null)
			{
				Status = AuthStatus.AuthFailed;
				AuthFailureReason = "No JWT params";
				return;
			}

			// The old token is cleared from memory and from prefs before signing, so a failed
			// request leaves no stale token behind.
			ClearToken();

			JWT jwt = new JWT(jwtParams);

			jwt.issueSeconds = GetIssueTime();
			jwt.SetCertData(GetCertData());
			string jsonJwt = jwt.Get();

			// Both coroutines are stopped first, so at most one request and one timer run at a
			// time.
			StopTokenInvalidation();

			StopAuth();
			
			StartAuth(jsonJwt);
		}

		private void StartAuth(string packedJWT)
		{
			Status = AuthStatus.Authing;
			authCoroutine = UniversalCoroutine.Start(this, GetAccessCoroutine(packedJWT));
			// Recorded after the request starts; GetAccessCoroutine reads it only once the
			// response has arrived.
			requestDate = DateTime.Now;
		}

		private void StopAuth()
		{
			if (authCoroutine != null)
			{
				authCoroutine.Stop();
				authCoroutine = null;
			}
		}

		private IEnumerator GetAccessCoroutine(string packedJWT)
		{
			WWWForm form = new WWWForm();
			form.AddField("grant_type", "urn:ietf:params:oauth:grant-type:jwt-bearer");
			form.AddField("assertion", packedJWT);

			WWW www = new WWW("", form);

			// Polls once per frame until the request finishes; there is no timeout here.
			while (!www.isDone)
			{
				yield return null;
			}

			if (!string.IsNullOrEmpty(www.error))
			{
				Status = AuthStatus.AuthFailed;
				AuthFailureReason = "WWW error:\n" + www.error; 
			}
			else
			{
				// Only the access_token entry is read; a JSON body without it goes to the failure
				// branch, with the raw text as the reason.
				Dictionary<string, object> dict = JsonMapper.ToObject<Dictionary<string, object>>(www.text);
				if (dict.ContainsKey("access_token"))
				{
					// The lifetime is a fixed 3600 seconds from requestDate; any expiry value in
					// the response is not read.
					AccessToken = new AccessTokenInfo(dict["access_token"] as string, requestDate.AddSeconds(3600));
					Status = AuthStatus.Authd;
					AuthFailureReason = string.Empty;
					StartTokenInvalidation();
					if (AccessTokenRefreshedEvent != null)
					{
						AccessTokenRefreshedEvent();
					}
					Save();
				}
				else
				{
					Status = AuthStatus.AuthFailed;
					AuthFailureReason = "No token returned:\n" + www.text;
				}
			}
		}

		private void StartTokenInvalidation()
		{
			invalidatorCoroutine = UniversalCoroutine.Start(this, TokenInvalidatorCoro());
		}

		private void StopTokenInvalidation()
		{
			if (invalidatorCoroutine != null)
			{
				invalidatorCoroutine.Stop();
				invalidatorCoroutine = null;
			}
		}

		/// <summary>
		/// Waits for the token's ExpirationSeconds in real time, unaffected by Time.timeScale, then
		/// marks the token expired and clears it from prefs.
		/// </summary>
		private IEnumerator TokenInvalidatorCoro()
		{
			float time = AccessToken.ExpirationSeconds;
			float start = Time.realtimeSinceStartup;

			while (Time.realtimeSinceStartup < start + time)
			{
				yield return null;
			}

			Status = AuthStatus.AuthExpired;

			ClearToken();
		}

		public bool IsTokenValid()
		{
			// Requires both Authd status and a token, so a token restored by Load counts as valid
			// while an AuthExpired one does not.
			return Status == AuthStatus.Authd && AccessToken != null;
		}

		private void ClearToken()
		{
			AccessToken = null;
			// Saving a null token removes the stored one, so a restart does not restore it.
			Save();
		}

		private void Save()
		{
			if (AccessToken != null)
			{
				AccessToken.SaveToPrefs();
			}
			else
			{
				AccessTokenInfo.ClearFromPrefs();
			}
		}

		private void Load()
		{
			// A token found in prefs is treated as authorised at once, and its expiry timer is
			// restarted.
			AccessToken = AccessTokenInfo.GetFromPrefs();
			if (AccessToken != null)
			{
				StartTokenInvalidation();
				Status = AuthStatus.Authd;
			}
		}

		private byte[] GetCertData()
		{
			// keyPath is a Resources path; a missing asset gives null certificate data.
			TextAsset keyFile = Resources.Load<TextAsset>(jwtParams.keyPath);
			return keyFile ? keyFile.bytes : null;
		}

		private void LoadJWTParams()
		{
			jwtParams = null;

			// A Unity object converts to false when missing, so an absent file gives null text.
			TextAsset file = Resources.Load<TextAsset>(JWTParamsPath);
			string text = file ? file.text : null;

			if (!string.IsNullOrEmpty(text))
			{
		        try
				{
		            jwtParams = JsonMapper.ToObject<JWTParams>(text);
		        }
				catch (Exception)
				{
					// A malformed file leaves jwtParams null, which RequestAuth reports as missing
					// parameters.
					jwtParams = null;
				}

		        return;
			}
			jwtParams = null;
		}

		private bool LogLevelAtLeast(LogLevel level)
		{
			// With the default level of All, every level passes; with None, only None passes.
			return logLevel >= level;
		}

		private static IEnumerator WaitForRealSeconds(float time)
		{
			// Uses real time, so the wait is unaffected by Time.timeScale.
			float start = Time.realtimeSinceStartup;
			while (Time.realtimeSinceStartup < start + time)
			{
				yield return null;
			}
		}
	}
}
