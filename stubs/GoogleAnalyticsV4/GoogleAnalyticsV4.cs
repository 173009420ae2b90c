// Stand-in for the Google Analytics V4 Unity plug-in (GoogleAnalyticsV4, EventHitBuilder): plain replacement that records its hits.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	// Hits logged, as "screen <name>" or "event <category>/<action>/<label>".
	public static readonly List<string> Hits = new List<string>();

	public string bundleVersion = "19";

	public void LogScreen(string title)
	{
		Hits.Add("screen " + title);
	}

	public void LogEvent(EventHitBuilder builder)
	{
		Hits.Add("event " + builder.category + "/" + builder.action + "/" + builder.label);
	}
}

public class EventHitBuilder
{
	public string category;
	public string action;
	public string label;

	public EventHitBuilder SetEventCategory(string eventCategory)
	{
		category = eventCategory;
		return this;
	}

	public EventHitBuilder SetEventAction(string eventAction)
	{
		action = eventAction;
		return this;
	}

	public EventHitBuilder SetEventLabel(string eventLabel)
	{
		label = eventLabel;
		return this;
	}
}
