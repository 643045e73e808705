// Stand-in for the Unity engine: Screen (a fixed 640x1136 portrait phone screen unless set).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
		public static float dpi = 326f;
		public static int sleepTimeout = SleepTimeout.SystemSetting;
		public static bool fullScreen = true;
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
		public static bool autorotateToPortrait = true;
		public static bool autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft;
		public static bool autorotateToLandscapeRight;
		public static bool showCursor = true;
		public static bool lockCursor;

		public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
		public static Resolution[] resolutions { get { return new Resolution[] { currentResolution }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) { SetResolution(width, height, fullscreen); }
	}

	public struct Resolution
	{
		public int width;
		public int height;
		public int refreshRate;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public enum ScreenOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		AutoRotation = 5,
		Landscape = 3
	}

	public enum DeviceOrientation
	{
		Unknown = 0,
		Portrait = 1,
		PortraitUpsideDown = 2,
		LandscapeLeft = 3,
		LandscapeRight = 4,
		FaceUp = 5,
		FaceDown = 6
	}
}
