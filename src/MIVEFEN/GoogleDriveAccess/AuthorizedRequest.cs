/*
 * A Request that waits for a valid AuthManager token before running the base request with a Bearer
 * header. GetCoro yields one frame and then runs WaitForAuth. When WaitForAuth completes, it
 * starts the base GetCoro, whose WWW comes from GetWWW.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MIVEFEN.GoogleDriveAccess
{
	public class AuthorizedRequest : Request
	{
		private const float AuthTimeout = 10f;
		private const float AuthCheckInterval = 2f;

		protected override WWW GetWWW(string url)
		{
			string fullUrl = url;
		
			Dictionary<string, string> headers = new Dictionary<string, string>();
			// Reads AccessToken.Token directly, so this must run only after WaitForAuth has seen a
			// valid token.
			headers.Add("Authorization", "Bearer " + MonoSingleton<AuthManager>.Instance.AccessToken.Token);

			return new WWW(fullUrl, null, headers);    
		}

		protected override IEnumerator GetCoro(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange)
		{
			yield return null;

			getCoro = UniversalCoroutine.Start(this, WaitForAuth(OnFailure), () => { ContinueRequesting(url, OnComplete, OnFailure, OnProgressChange); });
		}

		private void ContinueRequesting(string url, Action<string> OnComplete, Action<string> OnFailure, Action<float> OnProgressChange)
		{
			getCoro = UniversalCoroutine.Start(this, base.GetCoro(url, OnComplete, OnFailure, OnProgressChange));
		}

		private IEnumerator WaitForAuth(Action<string> OnFailure)
		{
			float timeSpentAuthing = 0;

			// Starts an auth request only when AuthManager is idle and online, then checks again
			// every two seconds of real time.
			while (!MonoSingleton<AuthManager>.Instance.IsTokenValid())
			{
				if (MonoSingleton<AuthManager>.Instance.IsReadyToRequest())
				{
					MonoSingleton<AuthManager>.Instance.RequestAuth();
				}

				float start = Time.realtimeSinceStartup;
				while (Time.realtimeSinceStartup < start + AuthCheckInterval)
				{
					yield return null;
				}

				timeSpentAuthing += AuthCheckInterval;
				// Time is counted in whole intervals, so the failure comes after the sixth check:
				// the total goes 2, 4, 6, 8, 10, 12, and only 12 exceeds 10.
				if (timeSpentAuthing > AuthTimeout)
				{
					OnFailure("Timed out authing");
					Stop();
				}
			}
		}
	}
}
