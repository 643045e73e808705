// Stand-in for the Unity engine: Handheld (the device's activity indicator; nothing is shown).
namespace UnityEngine
{
	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public enum AndroidActivityIndicatorStyle
	{
		DontShow = -1,
		Large = 0,
		InversedLarge = 1,
		Small = 2,
		InversedSmall = 3
	}
}
