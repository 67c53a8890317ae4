// A stand-in for the "CytarenSdk" ad network SDK facade. No ad is fetched or drawn: an interstitial is
// cached after a short load (InterstitialLoadSeconds of game time) and shows and closes at once, a video ad reports itself watched, and a rewarded video is cached after a
// short load (RewardedVideoLoadSeconds of game time), then shows and closes as watched.
// Everything that happens is written to Log (and the console).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CytarenSdk
{
	/// <summary>
	/// Seconds a rewarded video takes to load.
	/// </summary>
	public const float RewardedVideoLoadSeconds = 1f;

	/// <summary>
	/// Seconds an interstitial takes to load; the next one starts loading when one is shown.
	/// </summary>
	public const float InterstitialLoadSeconds = 1f;

	private float interstitialLoadStart = Time.time;

	public bool IsInterstitialCached
	{
		get { return Time.time - interstitialLoadStart >= InterstitialLoadSeconds; }
	}

	private static CytarenSdk instance;

	public static CytarenSdk Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new CytarenSdk();
			}
			return instance;
		}
	}

	/// <summary>
	/// What the SDK did so far, oldest first.
	/// </summary>
	public readonly List<string> Log = new List<string>();

	public event Action InterstitialClosed;

	public event Action RewardedVideoLoaded;

	/// <summary>
	/// Raised when a rewarded video closes; the argument tells whether it was watched to the end.
	/// </summary>
	public event Action<bool> RewardedVideoClosed;

	private bool rewardedVideoLoading;

	public bool IsRewardedVideoCached { get; private set; }

	public void ShowInterstitial()
	{
		Write("interstitial shown");
		Write("interstitial closed");
		interstitialLoadStart = Time.time;
		if (InterstitialClosed != null)
		{
			InterstitialClosed();
		}
	}

	public static void ShowVideoAd(Action onRewarded)
	{
		Instance.Write("video ad shown");
		Instance.Write("video ad watched");
		onRewarded();
	}

	/// <summary>
	/// Loads a rewarded video, unless one is cached or loading already. Run it as a coroutine.
	/// </summary>
	public IEnumerator CacheRewardedVideo()
	{
		if (IsRewardedVideoCached || rewardedVideoLoading)
		{
			yield break;
		}
		rewardedVideoLoading = true;
		Write("rewarded video loading");
		yield return new WaitForSeconds(RewardedVideoLoadSeconds);
		rewardedVideoLoading = false;
		IsRewardedVideoCached = true;
		Write("rewarded video cached");
		if (RewardedVideoLoaded != null)
		{
			RewardedVideoLoaded();
		}
	}

	/// <summary>
	/// Shows the cached rewarded video, which closes watched. False when none is cached.
	/// </summary>
	public bool ShowRewardedVideo()
	{
		if (!IsRewardedVideoCached)
		{
			return false;
		}
		IsRewardedVideoCached = false;
		Write("rewarded video shown");
		Write("rewarded video closed, watched");
		if (RewardedVideoClosed != null)
		{
			RewardedVideoClosed(true);
		}
		return true;
	}

	private void Write(string message)
	{
		Log.Add(message);
		Debug.Log("[CytarenSdk] " + message);
	}
}
