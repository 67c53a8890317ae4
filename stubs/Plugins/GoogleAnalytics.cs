// A stand-in for the Google Analytics v4 plugin: the tracker's LogEvent and the hit-builder base class.
// Nothing is sent anywhere: logged events are kept in a public list and written to the console.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4
{
	/// <summary>
	/// One logged event.
	/// </summary>
	public class LoggedEvent
	{
		public string Category;
		public string Action;
		public string Label;
		public long Value;
	}

	public static GoogleAnalyticsV4 instance = new GoogleAnalyticsV4();

	/// <summary>
	/// Every event logged so far, oldest first.
	/// </summary>
	public readonly List<LoggedEvent> Events = new List<LoggedEvent>();

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Events.Add(new LoggedEvent { Category = eventCategory, Action = eventAction, Label = eventLabel, Value = value });
		Debug.Log("[GoogleAnalyticsV4] LogEvent(" + eventCategory + ", " + eventAction + ", " + eventLabel + ", " + value + ")");
	}
}

public abstract class HitBuilder<T>
{
	public abstract T GetThis();

	public abstract T Validate();
}
