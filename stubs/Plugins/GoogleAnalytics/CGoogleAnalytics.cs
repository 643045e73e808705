// Stand-in for the Google Analytics scene object (CGoogleAnalytics) that holds the tracker the screens report to.
using UnityEngine;

public class CGoogleAnalytics : MonoBehaviour
{
	public GoogleAnalyticsTracker analytics = new GoogleAnalyticsTracker();
}
