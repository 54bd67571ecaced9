// Jobs 6 to 13: the game scene, driving, the city, traffic, the HUD, crashing, pausing and arcade mode.
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : HostTest
{
	static GameController Game => Find<GameController>();
	static PlayerCar Car => Player.GetComponent<PlayerCar>();
	/// <summary>
	/// World z of the object found by name, used to check where city blocks and props sit.
	/// </summary>
	static float Z(string name) => Obj(name).transform.position.z;

	[Fact]
	public void GameStartFallsBackFromOutOfRangeValuesAndFollowsSettings()
	{
		// Nine is outside every stored range, so after the game starts all four keys must be back
		// at 0 and the first mode, level and car must be spawned.
		foreach (var key in new[] { "GameMode", "GameLevel", "GameDirection", "SelectedCarNum" }) {
			PlayerPrefs.SetInt(key, 9);
		}
		// Shadows 0 must turn the light's shadows off and ControlType 1 must show the pedal
		// buttons; the next test leaves both unset and expects soft shadows and tilt controls.
		PlayerPrefs.SetInt("Shadows", 0);
		PlayerPrefs.SetInt("ControlType", 1);
		ToGame();
		foreach (var key in new[] { "GameMode", "GameLevel", "GameDirection", "SelectedCarNum" }) {
			Assert.Equal(0, PlayerPrefs.GetInt(key, -1));
		}
		Assert.True(Shown("FreeRide(Clone)") && Shown("Bamboo(Clone)") && Shown("Hatchback(Clone)"));
		Assert.Equal(LightShadows.None, Get<Light>("Light").shadows);
		Assert.True(Shown("ButtonControls") && !Shown("AccelerometerControls"));
	}

	[Fact]
	public void GameStartKeepsTheLastModeLevelDirectionAndCar()
	{
		PlayerPrefs.SetInt("GameMode", 1);
		PlayerPrefs.SetInt("GameLevel", 3);
		// Direction 3 must survive the start, so it lies inside the accepted range while 9 does
		// not.
		PlayerPrefs.SetInt("GameDirection", 3);
		PlayerPrefs.SetInt("SelectedCarNum", 3);
		ToGame();
		Assert.True(Shown("Arcade(Clone)") && Shown("Snow(Clone)") && Shown("Muscle(Clone)"));
		Assert.Equal(3, PlayerPrefs.GetInt("GameDirection"));
		Assert.Equal(LightShadows.Soft, Get<Light>("Light").shadows);
		Assert.True(Shown("AccelerometerControls"));
	}

	[Fact]
	public void PedalsAndSteeringDriveTheCarWithinItsBounds()
	{
		PlayerPrefs.SetInt("ControlType", 1);
		ToGame();
		Run("press Gas", "wait 1");
		// Speed is in metres per second, since the HUD multiplies it by 3.6.
		Assert.True(Car.speed > 9);
		Assert.NotEqual(0f, Obj("Chassis").transform.localRotation.x);
		Assert.NotEqual(Quaternion.identity, Obj("FL_Wheel").transform.localRotation);
		Assert.Equal(Obj("DriverPos").transform.position, Obj("Camera").transform.position);
		Run("release Gas", "press Brake", "wait 1");
		// One second of braking is expected to stop at exactly 5, not to go lower.
		Assert.Equal(5f, Car.speed);
		Run("release Brake", "press Right", "wait 2.5");
		// 2.5 s of steering is expected to stop at the lane edge, x = 3.
		Assert.Equal(3f, Player.transform.position.x);
		Run("release Right", "press Left", "wait 0.5");
		// Half a second to the left from 3 gives 3 - 0.5 * 3 * 0.5 = 2.25, compared to one decimal
		// place.
		Assert.Equal(3 - 0.5f * 3 * 0.5f, Player.transform.position.x, 1);
	}

	[Fact]
	public void TiltSteersWithTheAccelerometer()
	{
		ToGame();
		Run("tilt 0.5", "wait 3");
		Assert.Equal(3f, Player.transform.position.x);
		// A tilt this small must leave the car exactly where it was.
		Run("tilt 0.03", "wait 1");
		Assert.Equal(3f, Player.transform.position.x);
	}

	[Fact]
	public void TheCityIsLaidAheadAndItsPropsMove()
	{
		ToGame();
		// Three blocks are laid ahead at z 0, 100 and 200, and a fourth is not yet shown.
		Assert.Equal(new[] { 0f, 100, 200 }, new[] { "Bamboo1(Clone)", "Bamboo2(Clone)", "Bamboo3(Clone)" }.Select(Z));
		Assert.False(Shown("Bamboo4(Clone)"));
		float prop = Z("Prop");
		bool off = false, lit = false;
		Run("press Gas");
		// The flags latch: off becomes true once LampLight1 is hidden, and lit, checked only after
		// that, once the lamp shows again, so the lamp must go off and on while the car passes z
		// 180 within 20 seconds.
		Assert.True(Until(() => (off |= !Shown("LampLight1")) && (lit |= off && Shown("LampLight1")) && Player.transform.position.z > 180, 20));
		Assert.Equal(300f, Z("Bamboo4(Clone)"));
		// Block 1 went from 0 to 400, past block 4 at 300, so passed blocks are laid again ahead.
		Assert.Equal(400f, Z("Bamboo1(Clone)"));
		Assert.True(Z("Prop") > prop);
	}

	[Fact]
	public void CityOnAReversedTrackIsLaidTowardMinusZ()
	{
		ToGame();
		// The flag is set before the level is created, so its CityBuilder lays blocks at 0, -100
		// and -200 after one frame.
		Game.trackReversed = true;
		var level = (GameObject)Object.Instantiate(Resources.Load("Levels/Desert"), Vector3.zero, Quaternion.identity);
		Host.Frame();
		Assert.Equal(new[] { 0f, -100, -200 }, level.GetComponent<CityBuilder>().cityBlock.Take(3).Select(b => b.transform.position.z));
	}

	[Theory]
	[InlineData(GameDirection.FF, 1, 1)]
	[InlineData(GameDirection.RF, -1, 1)]
	[InlineData(GameDirection.RR, -1, -1)]
	[InlineData(GameDirection.FR, 1, -1)]
	public void TrafficTakesLanePointsAndHeadingsByDirection(GameDirection direction, int left, int right)
	{
		PlayerPrefs.SetInt("GameDirection", (int)direction);
		ToGame();
		Host.Wait(0.1f);
		var cars = Engine.Live().Where(g => g.CompareTag("TrafficCar")).ToList();
		// Positions are read 0.1 s after the start and again 0.5 s later; the sign of each car's z
		// change gives its heading, expected as left for x < 0 and right otherwise.
		var before = cars.ToDictionary(c => c, c => c.transform.position.z);
		Host.Wait(0.5f);
		Assert.Equal(2, cars.Count);
		foreach (var car in cars) {
			float x = car.transform.position.x;
			Assert.Contains(x, new[] { -3f, -1.3f, 1.3f, 3f });
			Assert.Equal(x < 0 ? left : right, System.Math.Sign(car.transform.position.z - before[car]));
			var traffic = car.GetComponent<TrafficCar>();
			Assert.Contains(Get<Renderer>("Body").material.GetColor("_MainColor"), traffic.color);
		}
	}

	[Fact]
	public void TrafficSlowsBehindACarAndReturnsToThePool()
	{
		ToGame();
		var pool = Find<TrafficCars>();
		var cars = Enumerable.Range(0, 4).Select(i => pool.GetCar().GetComponent<TrafficCar>()).ToList();
		// All four cars go into the lane at x = -3, at z 30, 35, 60 and 80.
		foreach (var (car, z) in cars.Zip(new[] { 30f, 35, 60, 80 })) {
			car.transform.position = new Vector3(-3, 0, z);
			car.SetRoadLine(RoadLine.Right);
		}
		cars[0].speed = 14;
		cars[1].speed = 9;
		Host.Frame();
		// The car at 14 behind the car at 9 is expected to drop to 8.5 within one frame.
		Assert.Equal(8.5f, cars[0].speed);

		// A car lifted to y = 3 and one moved to z = -20 behind the start must both be taken out
		// of play within 0.1 s.
		cars[2].transform.position = new Vector3(-3, 3, 60);
		cars[3].transform.position = new Vector3(-3, 0, -20);
		Host.Wait(0.1f);
		Assert.False(cars[2].gameObject.activeSelf || cars[3].gameObject.activeSelf);

		// Putting two cars at one spot must remove exactly one of them, and every car must be
		// inactive exactly when it sits in unusedCars.
		cars[1].transform.position = cars[0].transform.position;
		Host.Wait(0.1f);
		Assert.Single(cars.Take(2), c => !c.gameObject.activeSelf);
		Assert.True(cars.All(c => c.gameObject.activeSelf != pool.unusedCars.Contains(c.gameObject)));
	}

	[Fact]
	public void HudShowsSpeedDistanceScoreAndTimers()
	{
		PlayerPrefs.SetInt("GameDirection", (int)GameDirection.FR);
		ToGame();
		Run("tilt 1", "press Gas");
		// Full tilt on the FR direction, with the gas held, must reach the high-speed and
		// opposing-lane indicators within 10 s.
		Assert.True(Until(() => Shown("HighSpeed") && Shown("OpposingLane"), 10));
		// The speed text is km/h, speed * 3.6, allowed to read up to 1 below; distance is z /
		// 1000, in km, to two decimals.
		Assert.InRange(float.Parse(Text("Speed")), Car.speed * 3.6f - 1, Car.speed * 3.6f);
		Assert.Equal(Player.transform.position.z * 0.001f, float.Parse(Text("Distance")), 2);
		Assert.True(float.Parse(Text("Score")) > 0);
		Assert.EndsWith("  s", Text("OpposingLaneTime"));
	}

	[Theory]
	[InlineData(GameDirection.FF, 3f, false)]
	[InlineData(GameDirection.RF, -3f, true)]
	[InlineData(GameDirection.RF, 3f, false)]
	[InlineData(GameDirection.RR, 3f, true)]
	[InlineData(GameDirection.FR, 3f, true)]
	[InlineData(GameDirection.FR, -3f, false)]
	public void OpposingLaneDependsOnDirectionAndSide(GameDirection direction, float x, bool opposing)
	{
		ToGame();
		var stats = Find<Stats>();
		stats.GameDirection = direction;
		// With the first argument at 100 the indicator follows the table; at 50 it must be hidden
		// for every direction and side.
		stats.CalcOpposingLane(100, x);
		Assert.Equal(opposing, Shown("OpposingLane"));
		stats.CalcOpposingLane(50, x);
		Assert.False(Shown("OpposingLane"));
	}

	[Fact]
	public void CrashEndsTheRunWithItsSummaryMoneyAndHighScore()
	{
		PlayerPrefs.SetInt("GameDirection", (int)GameDirection.FR);
		ToGame();
		Host.Wait(3);
		Run("tilt 1", "press Gas");
		Assert.True(Until(() => Shown("LoseGui"), 60));
		Assert.Equal("Crashed", Text("LoseMessage"));
		float score = float.Parse(Text("ScoreSum"));
		// Money is the level's score times 0.75, rounded down, and the stored score must equal the
		// shown sum to zero decimals.
		Assert.Equal(Mathf.FloorToInt(PlayerPrefs.GetFloat("Bamboo_Score") * 0.75f), PlayerPrefs.GetInt("money"));
		Assert.Equal("$ " + PlayerPrefs.GetInt("money"), Text("Money"));
		Assert.Equal(score, PlayerPrefs.GetFloat("Bamboo_Score"), 0);
		Assert.True(Shown("NewHighScore"));
		Assert.Contains("Chartboost: interstitial at Default", Output);
		Assert.True(Time.timeScale < 1e-6f);

		int money = PlayerPrefs.GetInt("money");
		// GetCar may give null when the pool is empty, so an enabled car already on the road is
		// used then; a second crash after the run must not pay again.
		var other = Find<TrafficCars>().GetCar() ?? Engine.Live().First(g => g.CompareTag("TrafficCar") && g.GetComponent<TrafficCar>().enabled);
		other.transform.position = Player.transform.position;
		Host.Frame();
		Assert.Equal(money, PlayerPrefs.GetInt("money"));
	}

	[Theory]
	[InlineData(2200, "Desert", 1)]
	[InlineData(7100, "Forest", 2)]
	[InlineData(15100, "Snow", 3)]
	public void OverallScoreOpensLevels(float overall, string level, int opened)
	{
		ToGame();
		// 2200 must open only Desert, 7100 Desert and Forest, and 15100 all three levels.
		PlayerPrefs.SetFloat("OverallScore", overall);
		Engine.LoadScene("Game");
		Find<Stats>().ShowSumStats();
		Assert.Equal(1, PlayerPrefs.GetInt(level + "_Open"));
		Assert.Equal(opened, new[] { "Desert", "Forest", "Snow" }.Count(l => PlayerPrefs.HasKey(l + "_Open")));
	}

	[Fact]
	public void PauseHidesControlsAndItsButtonsResumeRestartOrLeave()
	{
		ToGame();
		Host.Wait(5);
		Run("key Escape");
		// Pausing hides the controls and the pause button, freezes time and audio, and one frame
		// later shows an interstitial.
		Assert.True(Shown("PauseGui") && !Shown("AccelerometerControls") && !Shown("Pause"));
		Host.Frame();
		Assert.Contains("Chartboost: interstitial at Default", Output);
		Assert.True(Time.timeScale < 1e-6f && AudioListener.pause);
		Run("tap Continue");
		Assert.True(!Shown("PauseGui") && Shown("AccelerometerControls") && Time.timeScale == 1);
		Run("tap Pause", "tap Restart");
		// Restart goes through Loading with time running again and must reach Game within 4 s.
		Assert.Equal("Loading", Scene);
		Assert.Equal(1, Time.timeScale);
		Assert.True(Until(() => Scene == "Game", 4));
		Run("tap Pause", "tap Menu");
		Assert.Equal("Garage", Scene);
	}

	[Fact]
	public void EscapeTogglesPauseButNotAfterGameOver()
	{
		ToGame();
		// Two presses open and close the menu; after PlayerLose neither Escape nor the pause
		// button may open it.
		Run("key Escape", "key Escape");
		Assert.False(Shown("PauseGui"));
		Obj("Main").SendMessage("PlayerLose", "Crashed");
		Run("key Escape", "tap Pause");
		Assert.False(Shown("PauseGui"));
		Assert.True(Shown("LoseGui"));
	}

	[Fact]
	public void ArcadeFuelRunsDownBarrelsRefillAndEmptyFuelEndsTheRun()
	{
		PlayerPrefs.SetInt("GameMode", 1);
		ToGame();
		Host.Frame();
		var fuel = Obj("Fuel").transform;
		var barrel = Obj("Barrel(Clone)").transform;
		Host.Wait(3);
		// Three seconds take the fuel bar from 1 to about 0.9, about a thirtieth a second, which
		// is why an empty tank is awaited for up to 31 s below.
		Assert.Equal(0.9f, fuel.localScale.x, 1);
		float first = barrel.position.z;
		// The first barrel is expected between z 300 and 401.
		Assert.InRange(first, 300, 401);

		Run("press Gas");
		Assert.True(Until(() => barrel.position.z > first, 20));
		// Picking the barrel up lays it again 300 to 400 further on and fills the bar back above
		// 0.99.
		Assert.InRange(barrel.position.z - first, 300, 400);
		Assert.True(fuel.localScale.x > 0.99f);

		var missed = barrel.position;
		// Moving the barrel to x = 10 makes the car miss it; it must still be laid again, 150 to
		// 200 further on.
		barrel.position = new Vector3(10, missed.y, missed.z);
		Assert.True(Until(() => barrel.position.z > missed.z, 20));
		Assert.InRange(barrel.position.z - missed.z, 150, 200);

		// With the barrel gone no refill comes, so the run must end with Fuel Spent.
		barrel.gameObject.SetActive(false);
		Assert.True(Until(() => Shown("LoseGui"), 31));
		Assert.Equal("Fuel Spent", Text("LoseMessage"));
	}
}
