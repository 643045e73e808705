// Stand-in for the Tapjoy SDK's TJActionRequest: the request a placement hands to a purchase or reward callback.
using UnityEngine;

namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public bool IsCompleted { get; private set; }

		public void Completed()
		{
			IsCompleted = true;
			Debug.Log("TJActionRequest.Completed");
		}
	}
}
