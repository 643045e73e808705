// Stand-in for the Google Analytics tracker: logs the screen views and events it is given and keeps them in a list;
// nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsTracker
{
	public readonly List<string> hits = new List<string>();
	public bool sessionStarted { get; private set; }

	public void TrackSession(bool start)
	{
		sessionStarted = start;
	}

	public void TrackAppview(string screen)
	{
		Record("appview " + screen);
	}

	public void TrackEvent(string category, string action, string label)
	{
		Record("event " + category + " / " + action + " / " + label);
	}

	void Record(string hit)
	{
		hits.Add(hit);
		Debug.Log("GoogleAnalytics " + hit);
	}
}
