/*
 * Connects the shared rater logic to this game: it supplies the session and race counters, the
 * rater window check and display, and an analytics hook.
 */
using UnityEngine;
using MIVEFEN.Rater.Standard;

public class StandardRater : StandardRaterBase<StandardRater>
{
	public override void Init()
	{
		// The counters are passed as lambdas, so the base class reads their current values each
		// time it checks them.
		Init(() => Global.SessionsCount, () => Global.RacesPlayed, CanShowRaterWindow, ShowRaterWindow);
		SetAnalyticsAction(ReportToAnalytics);
	}

	/// <summary>
	/// The window can be shown only when a RaterManager exists and has a rater window assigned.
	/// </summary>
	private bool CanShowRaterWindow()
	{
		return RaterManager.instance != null && RaterManager.instance.raterWindow;
	}

	private void ShowRaterWindow()
	{
		RaterManager.instance.raterWindow.SetActive(true);
	}

	private void ReportToAnalytics(string category, string action)
	{
		GoogleAnalyticsV4.instance.LogEvent(category, action, "none", 0);
	}

}
