// Stand-in for the SmartBeat crash-report SDK's native side: logs the calls; nothing is recorded or sent.
using UnityEngine;

namespace SmartBeat
{
	public static class SmartBeat
	{
		public static void init(string appKey, bool enabled)
		{
			Debug.Log("SmartBeat.init enabled:" + enabled);
		}

		public static void onPause(bool pause)
		{
			Debug.Log("SmartBeat.onPause " + pause);
		}
	}
}
