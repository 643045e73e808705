// Stand-in for the Unity engine: Time, the frame clock advanced by EngineLoop (fixed step 1 / Application.targetFrameRate, 30 when unset);
// realtimeSinceStartup is the real time since the start (or EngineLoop.Reset), as on a device.
namespace UnityEngine
{
	public static class Time
	{
		static float _timeScale = 1f;

		public static float time { get { return (float)EngineLoop._time; } }
		public static float deltaTime { get { return EngineLoop._deltaTime; } }
		public static float unscaledTime { get { return (float)EngineLoop._unscaledTime; } }
		public static float unscaledDeltaTime { get { return EngineLoop._unscaledDeltaTime; } }
		public static float realtimeSinceStartup { get { return (float)EngineLoop._realtime.Elapsed.TotalSeconds; } }
		public static int frameCount { get { return EngineLoop._frameCount; } }
		public static float fixedDeltaTime = 0.02f;

		public static float timeScale
		{
			get { return _timeScale; }
			set { _timeScale = value < 0f ? 0f : value; }
		}
	}
}
