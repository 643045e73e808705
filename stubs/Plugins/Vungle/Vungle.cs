// Stand-in for the Vungle SDK: never has an ad cached; playing logs through onLogEvent that there was no ad to show.
using System;
using UnityEngine;

public static class Vungle
{
	public static event Action onAdStartedEvent;
	public static event Action onAdEndedEvent;
	public static event Action<double, double> onAdViewedEvent;
	public static event Action onCachedAdAvailableEvent;
	public static event Action<string> onLogEvent;

	static bool _soundEnabled = true;

	public static void init(string androidAppId, string iosAppId)
	{
		Debug.Log("Vungle.init");
	}

	public static bool isAdvertAvailable()
	{
		return false;
	}

	public static void clearCache()
	{
		Debug.Log("Vungle.clearCache");
	}

	public static void setSoundEnabled(bool isEnabled)
	{
		_soundEnabled = isEnabled;
	}

	public static void playAd(bool incentivized, string user, int orientation)
	{
		Debug.Log("Vungle.playAd: " + user + " (no ad)");
		NativeMessageQueue.Post(() => {
			if (onLogEvent != null) {
				onLogEvent("no ad available to play");
			}
		});
	}
}
