// Stand-in for the iOS Native plug-in's IOSNativePopUpManager: logs the message; no pop-up is shown.
using UnityEngine;

public static class IOSNativePopUpManager
{
	public static void showMessage(string title, string message)
	{
		Debug.Log("IOSNativePopUpManager.showMessage " + title + ": " + message);
	}
}
