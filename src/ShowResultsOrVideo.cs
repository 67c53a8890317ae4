/*
 * Picks the results window to show after a race, based on the play mode; the two static counters
 * read and write SessionInfo's game counts.
 */
using UnityEngine;


public class ShowResultsOrVideo : MonoBehaviour
{
    public static int s_GameplayCounter {
        get { return SessionInfo.GameCounter; }
        set { SessionInfo.GameCounter = value; }
    }

    public static int s_ShowAdGamplayCount {
        get { return SessionInfo.GameCounterForAd; }
        set { SessionInfo.GameCounterForAd = value; }
    }

    [SerializeField]
    private ResultWindow _ResultWindow;
    [SerializeField]
    private ResultBonusWindow _ResultBonusWindow;
    [SerializeField]
    private StageSummary _StageSummary;

    public GameObject timeText;

    public void Show()
    {
        // CheckRacesCountAndShowVideo returns false, so Show goes straight to the results.
        if (!CheckRacesCountAndShowVideo())
        {
            ShowResults();
        }
    }

    private bool CheckRacesCountAndShowVideo()
    {
        return false;
    }

    private void WatchedVideo()
    {
        // Sets the next ad threshold: with 7 games played and a rotation counter of 3, the ad
        // count becomes 10.
        s_ShowAdGamplayCount = s_GameplayCounter + InGameTSVManager.instance.IngameRotationCounter;
        ShowResults();
    }

    private void ShowResults()
    {
        // A daily race takes precedence over story mode, and only the remaining mode shows an
        // interstitial before its window.
        if (Global.playModeType == Global.PlayModeType.daily_race)
        {
            _ResultBonusWindow.Show();
        }
        else if (Global.isStoryMode)
        {
            timeText.SetActive(false);
            _StageSummary.Show();
        }
        else
        {
            CytarenSdk.Instance.ShowInterstitial();
            _ResultWindow.Show();
        }
    }

}
