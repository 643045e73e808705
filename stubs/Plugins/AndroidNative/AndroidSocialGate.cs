// Stand-in for the Android Native plug-in's AndroidSocialGate: logs the share it is asked for; no share sheet opens.
using UnityEngine;

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, string packageNamePattern = "")
	{
		Debug.Log("AndroidSocialGate.StartShareIntent " + caption + " [" + packageNamePattern + "]: " + message);
	}
}
