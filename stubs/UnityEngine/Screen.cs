// Stand-in for the Unity engine: Screen (a fixed 640x1136 portrait phone screen unless set).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
