// Stand-in for the Unity engine: AudioSettings (the audio clock follows the frame clock, unscaled).
namespace UnityEngine
{
	public static class AudioSettings
	{
		public static double dspTime { get { return EngineLoop._unscaledTime; } }
	}
}
