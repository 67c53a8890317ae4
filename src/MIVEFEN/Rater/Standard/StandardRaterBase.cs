/*
 * Runs the persistent app-rating prompt and wires it into AppRaterController. A subclass
 * implements Init() and calls the protected Init with its session and game counters, a readiness
 * check and a window launcher. The stored state is loaded first, and the controller is then given
 * callbacks that read it. The player's answer arrives through NoAction, LowAction or HighAction.
 * Each one reports to analytics when an action is set, updates the rated flag or the skip count,
 * and writes both to PlayerPrefs.
 */
namespace MIVEFEN.Rater.Standard
{
using MIVEFEN.Rater.Controller;
using MIVEFEN.ProjectPluginParameters;
using UnityEngine;

public abstract class StandardRaterBase<T> : MonoBehaviour where T : StandardRaterBase<T>
{
    protected StandardRaterBase()	
    {
    }

    private const string PrefsKey = "Rater";
    private const string SkippedTimesPrefsKey = "RaterSkips";
    /// <summary>
    /// Sentinel stored in skips once the player has skipped MaxSkips times; HasSkippedTooMuchTimes
    /// checks only for this value.
    /// </summary>
    private const int DisabledBySkipsValue = -1;
    private static T instance;

	private bool rated;
	private int skips;
	private int MaxSkips
	{
		get
		{
			return AppRaterController.maxSkipsToDisable;
		}
	}

	/// <summary>
	/// Set by HighAction so that the next resume in OnApplicationPause reports CameBackAfterHigh
	/// once, then cleared.
	/// </summary>
	private bool ratedHighAndMinimized;

	private string ReviewUrl
	{
		get
		{
			return ParameterManager.Instance.Get("apprater_link");
		}
	}
	
	private RaterResult result;

	public static T Instance
	{
		get
		{
			// Unity's implicit bool check also treats a destroyed component as missing, so a new
			// one is created in that case too.
			if (!instance)
			{
				instance = CreateNew();
			}
			return instance;
		}
	}

	private static T CreateNew()
	{
		// The object survives scene loads, so the skip and rated state in memory persist for the
		// whole session.
		var go = new GameObject("StandardRater");
		DontDestroyOnLoad(go);
		return go.AddComponent<T>();
	}

	protected void Init(System.Func<int> sessionGetter, System.Func<int> gameCounterGetter, System.Func<bool> canLaunchWindowFunc, System.Action launchWindowAction)
	{
		// Load must run before the callbacks below are registered, because HasRatedAlready and
		// HasSkippedTooMuchTimes read the loaded fields.
		Load();
        AppRaterController.Init();

		AppRaterController.SetRaterHasRatedFunc(HasRatedAlready);
		AppRaterController.SetRaterHasSkippedTooMuchTimes(HasSkippedTooMuchTimes);

		AppRaterController.SetCondition("apprater_cond_gamesession", sessionGetter, ConditionOperator.GEqualThan);
		AppRaterController.SetCondition("apprater_cond_game_counter", gameCounterGetter, ConditionOperator.GEqualThan);

		AppRaterController.SetRaterWindowReadinessGetter(canLaunchWindowFunc);
		AppRaterController.SetRaterLaunchAction(launchWindowAction);
    }

	private System.Action<string, string> analyticsAction;
	public void SetAnalyticsAction(System.Action<string, string> analyticsAction)
	{
		this.analyticsAction = analyticsAction;
	}

    protected void SetParent(Transform parent)
    {
        this.transform.parent = parent;
    }
	
	public bool CanShow(string trigger)
	{
		var res = AppRaterController.CanShowRaterForTrigger(trigger);
		return res == RaterShowResult.Success;
	}

	public bool Show(string trigger)
	{
        return AppRaterController.ShowAppRater(trigger);
    }

    public void NoAction()
    {
        ReportToAnalytics(RaterResult.Later);
        // Skips are counted only when MaxSkips is positive. Example with MaxSkips 3: skips goes 1,
        // 2, then 3, which is replaced by -1 and saved.
        if (MaxSkips > 0)
        {
			skips++;
            if (skips >= MaxSkips)
			{
				skips = DisabledBySkipsValue;
			}
            Save();
		}
    }

	public void LowAction()
	{
		rated = true;
        ReportToAnalytics(RaterResult.Low);
        Save();
    }

	public void HighAction()
	{
		rated = true;
        ReportToAnalytics(RaterResult.High);
        ratedHighAndMinimized = true;
		OpenReviewURL();
        Save();
    }

	bool HasRatedAlready()
	{
        return rated;
    }

	bool HasSkippedTooMuchTimes()
	{
		return skips == DisabledBySkipsValue;
	}

	void OpenReviewURL()
	{
		Application.OpenURL(GetReviewUrl());
	}
	
	/// <summary>
	/// Does nothing when no analytics action is set or when the controller returns no event for the
	/// result.
	/// </summary>
	private void ReportToAnalytics(RaterResult result)
	{
        if (analyticsAction != null)
        {
			AppRaterController.AnalyticsEvent analyticsEvent = AppRaterController.GetAnalyticsEventFor(result);
			if (analyticsEvent != null) analyticsAction(analyticsEvent.category, analyticsEvent.action);
		}
	}

	string GetReviewUrl()
	{
		return ReviewUrl;
    }

	void Save()
	{
		PlayerPrefs.SetInt(PrefsKey, rated ? 1 : 0);
		PlayerPrefs.SetInt(SkippedTimesPrefsKey, skips);
		PlayerPrefs.Save();
    }

	void Load()
	{
		// A missing key reads as 0, so a first run counts as not rated and with zero skips.
		rated = PlayerPrefs.GetInt(PrefsKey) == 1;
		skips = PlayerPrefs.GetInt(SkippedTimesPrefsKey, 0);
    }

    public abstract void Init();

    #region Debug commands
    public void SetConfigUrlOverride(string urlOverride)
    {
        AppRaterController.SetConfigUrlOverride(urlOverride);
    }

    public RaterShowResult GetDebugResultForTrigger(string trigger)
    {
        return AppRaterController.CanShowRaterForTrigger(trigger);
    }
	
	public string GetDebugString()
	{
		string debugString = AppRaterController.GetDebugString();
		// Shows "Disabled (n)" once the sentinel is reached, "Not used" when MaxSkips is 0 or
		// less, and otherwise the count, such as "2/3".
		debugString += "\nSkips to disable: " + (HasSkippedTooMuchTimes() ? "Disabled ("+MaxSkips+")" : (MaxSkips <= 0 ? "Not used" : skips+"/"+MaxSkips));

		return debugString;
	}

    private static string GetTag()
    {
        return "[StandardRater] ";
    }
    private void OnApplicationPause(bool paused) {
		// Only a resume (paused false) is handled. The flag is cleared on every resume, so
		// CameBackAfterHigh is sent at most once per HighAction.
		if (!paused) {
			if (ratedHighAndMinimized) {
				ReportToAnalytics(RaterResult.CameBackAfterHigh);
			}
			ratedHighAndMinimized = false;
		}
	}
    #endregion
}

}
