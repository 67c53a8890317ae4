/*
 * Polls each frame until the preloaded operation is done, then unloads unused assets and starts
 * the asynchronous scene load. When the target is MainMenu, it may also try to show an in-game
 * interstitial.
 */
using System;
using MIVEFEN.Ads;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches to Global.sceneToLoad once the preload is done and MultiplayerReadyOrSkipped allows it.
/// onlyOnce keeps the switch from firing twice.
/// </summary>
public class LoaderScene : MonoBehaviour
{

    public GameObject wheelObject;
    private float speed = 200;
    bool onlyOnce = false;
    float time;
    bool block;

    private void OnEnable()
    {
        // Resets the wait timer on every enable, so the six-second fallback counts from that
        // moment.
        time = 0.0f;
        block = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (!onlyOnce && Global.loadingOperation != null && Global.loadingOperation.isDone && MultiplayerReadyOrSkipped())
        {
            Resources.UnloadUnusedAssets();
            SceneManager.LoadSceneAsync(Global.sceneToLoad);
            onlyOnce = true;
            time = 0;

            if (Global.sceneToLoad == "MainMenu" && AdManager.Instance.CanShowIngame())
            {
                // Subscribes first so the close is not missed, and removes the handler again if no
                // ad was shown.
                AdManager.InterstitialClosedEvent += WatchedVideo;
                if (!AdManager.Instance.TryShowIngame())
                    AdManager.InterstitialClosedEvent -= WatchedVideo;
            }

        }
        else
        {
            // Accumulates only while waiting to switch.
            time += Time.deltaTime;
        }
    }

    private bool MultiplayerReadyOrSkipped()
    {
        // Passes as soon as any condition holds. For example, a story-mode level with the player
        // signed in and online, but multiplayer not ready, switches after more than 6 seconds.
        return time > 6 || Global.sceneToLoad.CompareTo("MainMenu") == 0 || !Global.isStoryMode || GPSManager.instance.IsLoggedIn() == false
               || Application.internetReachability == NetworkReachability.NotReachable || KIllSwitch.multiplayerAvailable() == false
               || (Multiplayer.online != null && Multiplayer.online.isMultiplayerReady());
    }
    
    void WatchedVideo()
    {
        AdManager.InterstitialClosedEvent -= WatchedVideo;
        // Resets the ad pacing counter to the current gameplay count plus the in-game rotation
        // counter.
        ShowResultsOrVideo.s_ShowAdGamplayCount = ShowResultsOrVideo.s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
    }
}
