// Stand-in for the Tapjoy SDK's TJActionRequest: the request a placement hands to a purchase or reward callback.
using UnityEngine;

namespace TapjoyUnity
{
	public class TJActionRequest
	{
		public void Completed()
		{
			Debug.Log("TJActionRequest.Completed");
		}
	}
}
