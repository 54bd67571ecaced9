// Job 23: ads, with the delay between them, the location flags and the network rotation.
using System.Linq;
using System.Text.RegularExpressions;
using ChartboostSDK;
using UnityEngine;
using Xunit;

public class AdsTests : HostTest
{
	static AdsManager Ads => AdsManager.Instance;
	/// <summary>
	/// Regex.Escape makes the log text match literally, so Count gives its non-overlapping
	/// occurrences in Output; a short text such as "interstitial" counts every network's line that
	/// contains it.
	/// </summary>
	int Count(string text) => Regex.Matches(Output, Regex.Escape(text)).Count;

	[Fact]
	public void InGameAdsComePeriodically()
	{
		ToGame();
		// After 59 seconds no interstitial may appear, and by 61 exactly one must, so the in-game
		// period is pinned between those two marks; another 60 seconds gives the second.
		Host.Wait(59);
		Assert.Equal(0, Count("interstitial"));
		Host.Wait(2);
		Assert.Equal(1, Count("Chartboost: interstitial at Default"));
		Host.Wait(60);
		Assert.Equal(2, Count("Chartboost: interstitial at Default"));
	}

	[Fact]
	public void FirstAdWaitsTwelveSecondsAndLaterOnesTheDelay()
	{
		ToMenu();
		// Subtracting Time.time puts the clock at 11.9 s however long the menu took to load, just
		// before the twelve-second mark.
		Host.Wait(11.9f - Time.time);
		Ads.ShowAds(Location.Garage);
		// The leading space lets this match an ad line from any network, not only Unity Ads.
		Assert.Equal(0, Count(" ad in zone video"));
		Host.Wait(0.3f);
		Ads.ShowAds(Location.Garage);
		Assert.Equal(1, Count("Unity Ads: ad in zone video"));
		// The first ad showed at 12.2 s, so 42.1 s is still inside the delay and 42.3 s is past
		// it, which places the delay at about 30 s counted from that ad.
		Host.Wait(29.9f);
		Ads.ShowAds(Location.Garage);
		Assert.Equal(0, Count("AdColony"));
		Host.Wait(0.2f);
		Ads.ShowAds(Location.Garage);
		Assert.Equal(1, Count("AdColony: video in zone video-gp"));
	}

	[Fact]
	public void EachLocationHasItsFlag()
	{
		ToMenu();
		Host.Wait(7);
		Ads.adsInLoading = false;
		Ads.ShowAds(Location.Loading);
		Assert.Equal(0, Count("interstitial"));
		Ads.ShowAds(Location.Pause);
		Assert.Equal(1, Count("Chartboost: interstitial at Default"));
	}

	[Fact]
	public void MenuAdsRotateWithFallbacksAndMoveOnAfterThreeFailures()
	{
		ToMenu();
		Host.Wait(7);
		// With no delay each call may show an ad, so the rotation is visible call by call.
		Ads.delayBetweenAds = 0;
		var shown = new[] { "Unity Ads: ad in zone video", "AdColony: video in zone video-gp", "Chartboost: interstitial at MainMenu", "Unity Ads: ad in zone video" };
		foreach (var (ad, i) in shown.Select((ad, i) => (ad, i))) {
			Ads.ShowAds(Location.MainMenu);
			// The fourth call comes back to Unity Ads, so its line is then counted twice.
			Assert.Equal(i == 3 ? 2 : 1, Count(ad));
			Host.Frame();
		}

		Ads.market = Market.Amazon;
		Ads.ShowAds(Location.MainMenu);
		Assert.Equal(2, Count("AdColony: video in zone video-gp"));
		Host.Frame();

		// While Chartboost reports no ads, the three calls and the one after them add no
		// Chartboost line and exactly one more AdColony line, taking the count from 2 to 3.
		Chartboost.noAds = true;
		for (int i = 0; i < 3; i++) {
			Ads.ShowAds(Location.MainMenu);
		}
		Chartboost.noAds = false;
		Ads.ShowAds(Location.MainMenu);
		Assert.Equal(1, Count("Chartboost: interstitial at MainMenu"));
		Assert.Equal(3, Count("AdColony: video in zone video-gp"));
	}
}
