// Stand-in for the Unity engine: SystemInfo (fixed answers for a headless device).
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string deviceName { get { return "headless"; } }
		public static string deviceUniqueIdentifier { get { return "00000000000000000000000000000000"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static string graphicsDeviceName { get { return "Headless"; } }
		public static string graphicsDeviceVendor { get { return "Headless"; } }
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
		public static int graphicsShaderLevel { get { return 30; } }
		public static int processorCount { get { return 4; } }
		public static string processorType { get { return "ARMv7"; } }
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
		public static bool supportsVibration { get { return false; } }
		public static bool supportsLocationService { get { return false; } }
		public static bool supportsRenderTextures { get { return true; } }
		public static bool supportsImageEffects { get { return true; } }
		public static int maxTextureSize { get { return 4096; } }
		public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return true; }
	}

	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		Depth = 1,
		ARGBHalf = 2,
		Default = 7
	}
}
