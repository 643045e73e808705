// Stand-in for the AppsFlyer SDK: logs the events it is given; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		List<string> values = new List<string>();
		foreach (KeyValuePair<string, string> pair in eventValues) {
			values.Add(pair.Key + "=" + pair.Value);
		}
		Debug.Log("AppsFlyer.trackRichEvent: " + eventName + " " + string.Join(",", values.ToArray()));
	}
}
