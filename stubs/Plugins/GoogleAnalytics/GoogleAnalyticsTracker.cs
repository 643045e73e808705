// Stand-in for the Google Analytics tracker: logs the sessions, screen views and events it is given; nothing is sent.
using UnityEngine;

public class GoogleAnalyticsTracker
{
	public void TrackSession(bool start)
	{
		Record(start ? "session start" : "session end");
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
		Debug.Log("GoogleAnalytics " + hit);
	}
}
