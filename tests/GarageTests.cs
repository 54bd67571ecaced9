// Jobs 14 to 22: the garage's cars, sale, coins, settings, links and money.
using System;
using System.Linq;
using System.Threading;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class GarageTests : HostTest
{
	/// <summary>
	/// Reads the PlayerMoney component on the live object named Garage, so it only works after
	/// ToGarage or a Garage scene load has put that object in the scene.
	/// </summary>
	static PlayerMoney Money => Get<PlayerMoney>("Garage");
	/// <summary>
	/// Index of the car model that is active in GarageController.cars, or -1 if none is active; the
	/// garage shows one car at a time.
	/// </summary>
	static int ActiveCar => Find<GarageController>().cars.ToList().FindIndex(c => c.activeSelf);

	/// <summary>
	/// Makes the next garage load see a running sale: Sale is set to 3, the last play time is 13
	/// hours back (NoSaleBeforeTwelveHours shows that 11 hours is too soon), and the sale ends
	/// secondsLeft from now, so the default 600 gives a ten-minute countdown.
	/// </summary>
	static void OnSale(int secondsLeft = 600)
	{
		PlayerPrefs.SetInt("Sale", 3);
		PlayerPrefs.SetString("LastPlayTime", DateTime.Now.AddHours(-13).ToString());
		PlayerPrefs.SetString("SaleEnd", DateTime.Now.AddSeconds(secondsLeft).ToString());
	}

	[Fact]
	public void BrowsingWrapsAndShowsLockedOwnedAndSelectedCars()
	{
		ToGarage();
		Assert.True(Shown("Selected") && !Shown("Select") && !Shown("Buy"));
		// Prev from car 0 wraps to the last car, index 3, which is locked and costs 9000; Next
		// from there wraps back to 0.
		Run("tap Prev");
		Assert.Equal(3, ActiveCar);
		Assert.True(Shown("Buy") && Shown("Lock") && !Shown("Select"));
		Assert.Equal("9000", Text("Price"));
		Run("tap Next");
		Assert.Equal(0, ActiveCar);
		// Car1Open is set between taps, so this test relies on ownership being read each time a
		// car is shown, not only when the scene loads.
		PlayerPrefs.SetInt("Car1Open", 1);
		Run("tap Next");
		Assert.True(Shown("Select") && !Shown("Selected") && !Shown("Buy") && !Shown("Lock"));
	}

	[Fact]
	public void ViewerCameraSpinsTurnsWithADragAndZoomsWithAPinch()
	{
		ToGarage();
		var orbit = Get<MouseOrbitImproved>("GarageCamera");
		var cam = orbit.transform;
		var start = cam.eulerAngles.y;
		// One frame with no input still turns the camera by 0.35 degrees, so every later expected
		// turn includes that amount.
		Host.Frame();
		Assert.Equal(0.35f, cam.eulerAngles.y - start, 2);
		start = cam.eulerAngles.y;
		Run("drag 1 0");
		// A drag of one unit adds 3.5 degrees on top of the frame's own turn.
		Assert.Equal(0.35f + 3.5f, cam.eulerAngles.y - start, 2);
		Run("wait 1");
		Assert.Equal(0.35f + 3.5f, cam.eulerAngles.y - start, 2);
		Run("pinch 40");
		// After a pinch of 40, the test expects the camera to sit 1.5 units from the orbit target.
		Assert.Equal(1.5f, Vector3.Distance(cam.position, orbit.target.position), 3);
		Run("pinch -20");
		// Pinching back by 20 is expected to move the camera 20 * 0.1 / 10 = 0.2 closer, which
		// gives 1.3.
		Assert.Equal(1.5f - 20 * 0.1f / 10, Vector3.Distance(cam.position, orbit.target.position), 3);
	}

	[Fact]
	public void BuyingPaysUnlocksAndSavesTheCarOnlyWithEnoughMoney()
	{
		ToGarage();
		// Car 1 costs 1500 and the player starts with no money, so Buy opens DialogNoMoney instead
		// of the buying dialog.
		Run("tap Next", "tap Buy");
		Assert.True(Shown("DialogNoMoney") && !Shown("DialogBuying"));
		Money.AddMoney(2000, false);
		Run("tap Close", "tap Buy", "tap PlayerBuyCar");
		// 2000 minus the 1500 price leaves 500.
		Assert.Equal(500, Money.GetMoney());
		Assert.Equal(1, PlayerPrefs.GetInt("Car1Open"));
		Assert.True(Shown("Select") && !Shown("Buy"));
		// Reloading the scene shows that the purchase is stored in Car1Open rather than only on
		// screen.
		Engine.LoadScene("Garage");
		Run("tap Next");
		Assert.True(Shown("Select"));
	}

	[Fact]
	public void SelectedCarIsSavedAndDrivenInTheNextGame()
	{
		PlayerPrefs.SetInt("Car2Open", 1);
		ToGarage();
		// Two Prevs go from car 0 to 3 and then to 2, which Car2Open has unlocked.
		Run("tap Prev", "tap Prev", "tap Select");
		Assert.Equal(2, PlayerPrefs.GetInt("SelectedCarNum"));
		Assert.True(Shown("Selected"));
		// The wait of 3.1 seconds covers the loading delay, which MenuTests puts between 2.9 and
		// 3.1 seconds.
		Run("tap Play", "tap FreeRide", "tap Bamboo", "tap FF", "wait 3.1");
		Assert.Equal("Coupe(Clone)", Player.name);
	}

	[Fact]
	public void SaleOffersALockedCarAtHalfPriceLessAHundredUntilItIsBought()
	{
		PlayerPrefs.SetInt("Car1Open", 1);
		OnSale();
		ToGarage();
		int car = ActiveCar;
		// With cars 0 and 1 owned, the sale can only pick locked car 2 or 3, and the garage opens
		// on the car it picked.
		Assert.Contains(car, new[] { 2, 3 });
		Assert.Equal(car, PlayerPrefs.GetInt("SalingCar"));
		// Car 2 gives 4000 / 2 - 100 = 1900 and car 3 gives 9000 / 2 - 100 = 4400.
		int price = new[] { 0, 1500, 4000, 9000 }[car] / 2 - 100;
		Assert.Equal(price.ToString(), Text("SalePrice"));
		Host.Frame();
		// Ten minutes left, with a frame already run, shows as 10 : 00 or 09 : 59 and lower,
		// depending on timing.
		Assert.Matches(@"^(09|10) : \d\d$", Text("SaleTime"));
		Assert.True(Shown("SaleBanner"));
		// Adding exactly the sale price proves the discounted price is what gets charged, since
		// the purchase leaves 0.
		Money.AddMoney(price, false);
		Run("tap Buy", "tap PlayerBuyCar");
		Assert.Equal(0, Money.GetMoney());
		Assert.Equal(1, PlayerPrefs.GetInt("Sale"));
		Assert.False(Shown("SaleBanner") || Shown("SalePrice"));
	}

	[Fact]
	public void SaleEndsWhenTheCountdownRunsOut()
	{
		OnSale(2);
		ToGarage();
		Assert.True(Shown("SaleBanner"));
		// The sale end is a wall-clock time, so real time has to pass; 2100 ms leaves 100 ms past
		// the two-second sale.
		Thread.Sleep(2100);
		Host.Frame();
		Assert.False(Shown("SaleBanner"));
		Assert.Equal(1, PlayerPrefs.GetInt("Sale"));
		Assert.Equal(-1, PlayerPrefs.GetInt("SalingCar"));
	}

	[Fact]
	public void NoSaleBeforeTwelveHours()
	{
		ToGarage();
		// On a first garage visit with fresh preferences, Sale already holds 3.
		Assert.Equal(3, PlayerPrefs.GetInt("Sale"));
		PlayerPrefs.SetString("LastPlayTime", DateTime.Now.AddHours(-11).ToString());
		Engine.LoadScene("Garage");
		Run("tap Next");
		Assert.False(Shown("SaleBanner"));
		Assert.False(PlayerPrefs.HasKey("SalingCar"));
	}

	[Fact]
	public void FreeCoinsComeFromARewardedVideo()
	{
		ToGarage();
		Run("tap FreeCoins", "tap ShowRewardedVideo");
		// Each rewarded video pays 1000 coins, and the log lines show that the two videos come
		// from different ad networks.
		Assert.Equal(1000, Money.GetMoney());
		Assert.Contains("Unity Ads: ad in zone rewardedVideo", Output);
		Run("tap FreeCoins", "tap ShowRewardedVideo");
		Assert.Equal(2000, Money.GetMoney());
		Assert.Contains("AdColony: rewarded video in zone v4vc-gp", Output);
	}

	[Fact]
	public void NoVideoDialogOpensWhenNoNetworkHasAVideo()
	{
		ToGarage();
		// AdColony is given no zones, the market is switched and Chartboost is made to have no
		// ads, so no network can supply a video.
		AdColony.Configure("1.0", "app-gp", new string[0]);
		AdsManager.Instance.market = Market.Amazon;
		Chartboost.noAds = true;
		Run("tap FreeCoins", "tap ShowRewardedVideo");
		Assert.True(Shown("DialogNoVideo"));
		Assert.Equal(0, Money.GetMoney());
	}

	[Fact]
	public void BuyingCoinsThatTheStoreDeclinesLeavesTheMoney()
	{
		ToGarage();
		Run("tap AddMoney", "tap BuyCoins");
		Assert.Contains("PaymentDeclined", Output);
		Assert.Equal(0, Money.GetMoney());
		Assert.Equal("", PlayerPrefs.GetString("SdaStat"));
	}

	[Fact]
	public void PaidCoinsAdd50000AndTurnAdsOffForGood()
	{
		ToGarage();
		// With paid set, the stubbed store completes the purchase instead of declining it.
		UnityPurchasing.paid = true;
		Run("tap AddMoney", "tap BuyCoins");
		Assert.Equal(50000, Money.GetMoney());
		PlayerPrefs.Save();
		// Saving and then rebooting on the same preferences file shows that the ad-free state
		// survives a restart.
		Host.Boot(prefs);
		ToMenu();
		Host.Wait(7);
		// The seven-second wait matches MainMenuAsksForAnAdAndPlayOpensSelectLevel, where a video
		// ad is logged after the same wait.
		AdsManager.Instance.ShowAds(Location.Garage);
		Assert.DoesNotContain(" ad in zone video", Output);
	}

	[Fact]
	public void SettingsSaveTheControlTypeAndShadowsForTheGame()
	{
		ToGarage();
		Run("tap Config");
		// Accelerometer is the default control type.
		Assert.True(Get<Image>("AccelerometerMark").enabled && !Get<Image>("ButtonsMark").enabled);
		Run("tap Buttons");
		Assert.Equal(1, PlayerPrefs.GetInt("ControlType"));
		Assert.True(!Get<Image>("AccelerometerMark").enabled && Get<Image>("ButtonsMark").enabled);
		// Toggling Shadows from its default stores 0, and the Game scene then reads both settings.
		Run("tap Close", "toggle Shadows");
		Assert.Equal(0, PlayerPrefs.GetInt("Shadows"));
		Run("tap Play", "tap FreeRide", "tap Bamboo", "tap FF", "wait 3.1");
		Assert.Equal(LightShadows.None, Get<Light>("Light").shadows);
		Assert.True(Shown("ButtonControls"));
	}

	[Fact]
	public void LinksOpenTheirAddressesAndEscapeOpensTheExitDialog()
	{
		ToGarage();
		Run("tap Rate", "tap Vk", "tap Fb", "tap MoreGames");
		// Each of the four link taps has to log its own https URL.
		Assert.Equal(4, Output.Split('\n').Count(l => l.StartsWith("open URL: https://")));
		Run("key Escape", "tap No");
		Assert.False(Shown("DialogExitGame"));
		Run("key Escape", "tap TryExit");
		// TryExit opens a link, which is the last line logged, and then quits.
		Assert.EndsWith("developer?id=Example+Studio", Output.Trim());
		Assert.True(Engine.quit);
	}

	[Fact]
	public void ExitYesQuits()
	{
		ToGarage();
		Run("key Escape", "tap YesExit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void MoneyIsSavedWithItsCheckAndATamperedValueResets()
	{
		ToGarage();
		Money.AddMoney(500, false);
		Assert.Equal("$ 500", Text("Money"));
		// New money flashes half-transparent red and turns back to white after about a second.
		Assert.Equal(new Color(1, 0, 0, 0.5f), Get<Text>("Money").color);
		Host.Wait(1.1f);
		Assert.Equal(Color.white, Get<Text>("Money").color);
		Engine.LoadScene("Garage");
		Assert.Equal(500, Money.GetMoney());
		// Writing the money key directly, without its matching check value, makes the next load
		// reset the shown money and the stored key to 0.
		PlayerPrefs.SetInt("money", 90000);
		Engine.LoadScene("Garage");
		Assert.Equal("$ 0", Text("Money"));
		Assert.Equal(0, PlayerPrefs.GetInt("money"));
	}
}
