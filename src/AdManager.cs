/*
 * Counts finished games and reports whether the SDK has an interstitial cached, for a manager
 * shared through AdManagerBase. MarkSceneLoaded resets waitedTime, and WaitForInterstitialLoad
 * then adds to it each frame until IsReady returns true.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MIVEFEN.Ads;

public class AdManager : AdManagerBase<AdManager>
{
    public int gameCounter;
    public int gameCounterToShowAd = 2;  
    private float snrTime = 5.0f;
    private float waitedTime;

    private string entryId;
    private string ingameId;
    private string rewardedId;

    public static bool blockUI;
    public void Init()
    {
    }

	public void MarkSceneLoaded ()
	{
		waitedTime = 0f;
	}

	private IEnumerator WaitForInterstitialLoad ()
	{
		while (IsReady () == false) {
			// Adds each frame's duration, so waitedTime holds the seconds spent waiting since the
			// last MarkSceneLoaded.
			waitedTime += Time.deltaTime;
			yield return null;
		}
	}

    public bool IsReady()
    {
        return CytarenSdk.Instance.IsInterstitialCached;
    }

    public void GameFinished ()
	{
		gameCounter++;
	}

	public bool CanShowIngame ()
	{
		return false;
	}

	public bool TryShowIngame ()
	{
		if (CanShowIngame ()) {
			var shown = false;
			if (shown) {
				// The counter restarts only after a shown ad.
				gameCounter = 0;
			}
			return shown;
		} else {
			return false;
		}
	}

	public bool CanShowEntry ()
	{
		return false;
	}

	public bool TryShowEntry ()
	{
		return false;
	}
}
