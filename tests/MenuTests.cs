// Jobs 1 to 5: boot, logo, main menu, level select and loading.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : HostTest
{
	[Fact]
	public void BootKeepsOneAdsManagerAndOpensLogo()
	{
		var first = AdsManager.Instance;
		Host.Frame();
		Assert.Equal("Logo", Scene);
		Engine.LoadScene("Init");
		Assert.Same(first, AdsManager.Instance);
		// Reloading Init must not create a second AdsManager; the first instance survives and
		// stays the only one.
		Assert.Single(Engine.Live(), g => g.GetComponent<AdsManager>());
	}

	[Fact]
	public void LogoFadesInThenOutThenOpensMainMenu()
	{
		Host.Wait(1.5f);
		// At 1.5 seconds the logo is part-way through its fade, with alpha between 0.5 and 0.9.
		Assert.InRange(Get<Image>("Logo").color.a, 0.5f, 0.9f);
		// At 4.9 seconds in total the logo is still showing, and the main menu follows within
		// three more seconds.
		Host.Wait(3.4f);
		Assert.Equal("Logo", Scene);
		Assert.True(Until(() => Scene == "MainMenu", 3));
	}

	[Fact]
	public void MainMenuAsksForAnAdAndPlayOpensSelectLevel()
	{
		ToMenu();
		// After a seven-second wait, loading MainMenu again is expected to log a video ad request.
		Host.Wait(7);
		Engine.LoadScene("MainMenu");
		Assert.Contains("Unity Ads: ad in zone video", Output);
		Run("tap Play");
		Assert.Equal("SelectLevel", Scene);
	}

	[Fact]
	public void LevelSelectSavesModeLevelAndDirectionWithLocksScoresAndBackButtons()
	{
		ToMenu();
		PlayerPrefs.SetFloat("Bamboo_Score", 123.4f);
		PlayerPrefs.SetInt("Forest_Open", 1);
		Run("tap Play", "tap FreeRide", "tap BackLevels");
		Assert.True(Shown("Modes") && !Shown("Levels"));
		Run("tap Arcade");
		Assert.Equal(1, PlayerPrefs.GetInt("GameMode"));
		// A stored score of 123.4 is shown without its decimals.
		Assert.Equal("123", Text("BambooHighScore"));
		Assert.False(Get<Button>("Desert").interactable);
		Assert.True(Get<Image>("DesertLock").enabled);
		// Desert is locked, so tapping it neither opens a direction choice nor stores a level.
		Run("tap Desert");
		Assert.True(Shown("Levels") && !PlayerPrefs.HasKey("GameLevel"));
		// Forest is unlocked through Forest_Open; BackDirection returns to the levels, and the
		// second tap stores level 2.
		Run("tap Forest", "tap BackDirection", "tap Forest");
		Assert.Equal(2, PlayerPrefs.GetInt("GameLevel"));
		Run("tap RR");
		Assert.Equal(2, PlayerPrefs.GetInt("GameDirection"));
		Assert.Equal("Loading", Scene);
		Engine.LoadScene("SelectLevel");
		Run("tap BackModes");
		Assert.Equal("Garage", Scene);
	}

	[Fact]
	public void LoadingOpensGameAfterTheDelay()
	{
		ToMenu();
		Engine.LoadScene("Loading");
		// Loading still shows at 2.9 seconds and opens Game within the next 0.2 seconds.
		Host.Wait(2.9f);
		Assert.Equal("Loading", Scene);
		Assert.True(Until(() => Scene == "Game", 0.2f));
	}

	[Fact]
	public void AnInterstitialHoldsTheLoadAndClosingItGoesOnAtOnce()
	{
		ToMenu();
		Host.Wait(7);
		Engine.LoadScene("Loading");
		Host.Frame();
		// Once the interstitial is shown and not held, Game opens on the very next frame.
		Assert.Contains("Chartboost: interstitial at Default", Output);
		Assert.Equal("Game", Scene);

		Engine.LoadScene("Loading");
		// While WaitAds is true, Loading stays even ten seconds later; setting it to false lets
		// Game open on the next frame.
		AdsManager.Instance.SendMessage("WaitAds", true);
		Host.Wait(10);
		Assert.Equal("Loading", Scene);
		AdsManager.Instance.SendMessage("WaitAds", false);
		Host.Frame();
		Assert.Equal("Game", Scene);
	}

	[Fact]
	public void LoadingGoesAheadAfterFiftySecondsEvenWhileHeld()
	{
		ToMenu();
		Engine.LoadScene("Loading");
		Find<LoadLevel>().WaitAds(true);
		// Even while held, loading goes ahead between 49.5 and 50.5 seconds.
		Host.Wait(49.5f);
		Assert.Equal("Loading", Scene);
		Assert.True(Until(() => Scene == "Game", 1));
	}
}
