// Stand-in for the Tapjoy SDK's Tapjoy class (TapjoyUnity): logs the user id and keeps the callbacks; no offer wall or video is shown.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnConnectSuccess;
		public static event Action OnConnectFailure;
		public static event Action<int> OnViewWillOpen;
		public static event Action<int> OnViewDidOpen;
		public static event Action<int> OnViewWillClose;
		public static event Action<int> OnViewDidClose;
		public static event Action OnOffersResponse;
		public static event Action<string> OnOffersResponseFailure;
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;

		public static void SetUserID(string userId)
		{
			Debug.Log("Tapjoy.SetUserID: " + userId);
		}
	}
}
