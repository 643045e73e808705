using UnityEngine;

namespace DD
{
	/// <summary>
	/// The arena battle screen. Only its playback speed is here: 1 is normal, larger plays the
	/// arena's waits and tweens faster.
	/// </summary>
	public class ArenaScreen : MonoBehaviour
	{
		public static float _EffectSpeed = 1f;
	}
}
