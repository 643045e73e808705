// Stand-in for the Unity engine: Handheld (device activity indicator and vibration; nothing is shown).
namespace UnityEngine
{
	public static class Handheld
	{
		static int _indicatorStyle = -1;
		static bool _indicatorShown;

		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { _indicatorStyle = (int)style; }
		public static int GetActivityIndicatorStyle() { return _indicatorStyle; }
		public static void StartActivityIndicator() { _indicatorShown = true; }
		public static void StopActivityIndicator() { _indicatorShown = false; }
		public static void Vibrate() { }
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
