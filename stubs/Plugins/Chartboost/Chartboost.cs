// Stand-in for the Chartboost SDK (ChartboostSDK.Chartboost): never has a rewarded video; a cache or show request
// answers through didFailToLoadRewardedVideo with NoAdFound, as Chartboost does when it has no ad to offer.
using System;
using UnityEngine;

namespace ChartboostSDK
{
	public static class Chartboost
	{
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCacheRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation> willDisplayVideo;

		/// <summary>
		/// These settings are kept but change nothing; in Chartboost, auto-caching fetches the next
		/// ad on its own and the pause setting holds a click action until the game confirms it.
		/// </summary>
		static bool _autoCacheAds;
		static bool _shouldPauseClickForConfirmation;
		static string _customId;

		public static void setAutoCacheAds(bool autoCacheAds)
		{
			_autoCacheAds = autoCacheAds;
		}

		public static void setShouldPauseClickForConfirmation(bool shouldPause)
		{
			_shouldPauseClickForConfirmation = shouldPause;
		}

		public static void setCustomId(string customId)
		{
			_customId = customId;
			Debug.Log("Chartboost.setCustomId: " + customId);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return false;
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost.cacheRewardedVideo: " + location + " (no ad)");
			FailToLoad(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost.showRewardedVideo: " + location + " (no ad)");
			FailToLoad(location);
		}

		static void FailToLoad(CBLocation location)
		{
			NativeMessageQueue.Post(() => {
				if (didFailToLoadRewardedVideo != null) {
					didFailToLoadRewardedVideo(location, CBImpressionError.NoAdFound);
				}
			});
		}
	}
}
