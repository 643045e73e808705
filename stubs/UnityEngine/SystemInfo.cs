// Stand-in for the Unity engine: SystemInfo (fixed answers for a headless device).
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static string deviceModel { get { return "Headless"; } }
		public static string operatingSystem { get { return "Android OS 4.4.2 / API-19"; } }
		public static int systemMemorySize { get { return 2048; } }
		public static int graphicsMemorySize { get { return 512; } }
		public static bool supportsGyroscope { get { return false; } }
	}
}
