#if UNITY_IOS
#endif

using UnityEngine;

namespace SmartBeat{
		/**
		 * Binding Library for iOS.
		 */
	public class SmartBeatIOSBinding{
}
}
