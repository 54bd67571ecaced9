// Stand-in for the Chartboost SDK, an ad network: interstitials, rewarded videos and more apps.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default"), MainMenu = new CBLocation("MainMenu");
		public override string ToString() => name;
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		/// <summary>The network has no ad to give; only tests set this.</summary>
		internal static bool noAds;
		static readonly HashSet<CBLocation> videos = new HashSet<CBLocation>();

		public static event Action<CBLocation> didDisplayInterstitial, didCloseInterstitial, didClickInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		/// <summary>The player closes the ad at once.</summary>
		public static void showInterstitial(CBLocation location)
		{
			if (noAds) {
				didFailToLoadInterstitial?.Invoke(location, CBImpressionError.NoAdFound);
				return;
			}
			Console.WriteLine("Chartboost: interstitial at " + location);
			didDisplayInterstitial?.Invoke(location);
			didCloseInterstitial?.Invoke(location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			if (!noAds) {
				videos.Add(location);
			}
		}

		public static bool hasRewardedVideo(CBLocation location) => !noAds && videos.Contains(location);

		/// <summary>
		/// Reports completion at once with a reward of 1, even when nothing was cached; the real
		/// SDK first plays a video for the player to watch.
		/// </summary>
		public static void showRewardedVideo(CBLocation location)
		{
			videos.Remove(location);
			Console.WriteLine("Chartboost: rewarded video at " + location);
			didCompleteRewardedVideo?.Invoke(location, 1);
		}

		public static void cacheMoreApps(CBLocation location) => Console.WriteLine("Chartboost: more apps cached at " + location);
		public static void showMoreApps(CBLocation location) => Console.WriteLine("Chartboost: more apps at " + location);
	}
}
