// Stand-in for the Tapjoy SDK's TJPlacement: a content request succeeds with no content available, as Tapjoy answers
// when it has nothing to offer.
using System;
using UnityEngine;

namespace TapjoyUnity
{
	public class TJPlacement
	{
		public static event Action<TJPlacement> OnRequestSuccess;
		public static event Action<TJPlacement, string> OnRequestFailure;
		public static event Action<TJPlacement> OnContentReady;
		public static event Action<TJPlacement> OnContentShow;
		public static event Action<TJPlacement> OnContentDismiss;
		public static event Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
		public static event Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

		readonly string _name;

		TJPlacement(string name)
		{
			_name = name;
		}

		public static TJPlacement CreatePlacement(string name)
		{
			return new TJPlacement(name);
		}

		/// <summary>
		/// No network call is made: success always comes on the next frame, even offline, where
		/// Tapjoy raises OnRequestFailure.
		/// </summary>
		public void RequestContent()
		{
			Debug.Log("TJPlacement.RequestContent: " + _name + " (no content)");
			NativeMessageQueue.Post(() => {
				if (OnRequestSuccess != null) {
					OnRequestSuccess(this);
				}
			});
		}

		public bool IsContentAvailable()
		{
			return false;
		}

		public bool IsContentReady()
		{
			return false;
		}

		public void ShowContent()
		{
			Debug.Log("TJPlacement.ShowContent: " + _name + " (no content)");
		}
	}
}
