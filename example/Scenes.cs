// The game's scenes and prefabs, built in code as the engine would load them from its asset files.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>
	/// Index i is the car's tier: RegisterPrefabs builds "Cars/" plus the name, Garage puts one
	/// stand object per name, and Game receives this same array as carPrefabName.
	/// </summary>
	public static readonly string[] Cars = { "Hatchback", "Sedan", "Coupe", "Muscle" };
	/// <summary>
	/// Lines up with Cars by index; car 0 costs 0 and is the only one Garage leaves unlocked.
	/// </summary>
	static readonly int[] Prices = { 0, 1500, 4000, 9000 };
	/// <summary>
	/// Prefabs are registered under "Traffic/"; a car's index sets its speed, from 10 for Van to 15
	/// for Compact.
	/// </summary>
	static readonly string[] Traffic = { "Van", "Taxi", "Truck", "Bus", "Pickup", "Compact" };
	/// <summary>
	/// Lane x positions; Game puts one traffic spawn point at each of the four.
	/// </summary>
	static readonly float[] Lanes = { -3f, -1.3f, 1.3f, 3f };

	public static void Register()
	{
		// Prefabs come first and are registered as assets, so they leave the scene; the scene
		// builders registered after them run only later, when LoadScene calls them.
		RegisterPrefabs();
		Engine.RegisterScene("Init", Init);
		Engine.RegisterScene("Logo", Logo);
		Engine.RegisterScene("MainMenu", MainMenu);
		Engine.RegisterScene("SelectLevel", SelectLevel);
		Engine.RegisterScene("Loading", Loading);
		Engine.RegisterScene("Garage", Garage);
		Engine.RegisterScene("Game", Game);
	}

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		// SetParent with false keeps local values, so the position set next is relative to the
		// parent, or is the world position for a root.
		g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static T Add<T>(this GameObject g, Action<T> set = null) where T : Component, new()
	{
		var c = g.AddComponent<T>();
		// The setter runs before the component is returned, so a caller can create and configure
		// it in one expression.
		set?.Invoke(c);
		return c;
	}

	static GameObject Panel(string name, Transform parent, bool active)
	{
		var g = Obj(name, parent);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent, string text = "") => Obj(name, parent).Add<Text>(t => t.text = text);
	static Image Img(string name, Transform parent) => Obj(name, parent).Add<Image>();
	/// <summary>
	/// The center is lifted by half the height so the box stands on the object's origin: a height
	/// of 1.2 spans y 0 to 1.2.
	/// </summary>
	static Collider Box(GameObject g, float width, float height, float length, bool trigger = false) =>
		g.Add<Collider>(c => { c.size = new Vector3(width, height, length); c.center = new Vector3(0, height / 2, 0); c.isTrigger = trigger; });

	static Button Btn(string name, Transform parent, params Action[] onClick)
	{
		var b = Obj(name, parent).Add<Button>();
		foreach (var a in onClick) {
			b.onClick.AddListener(a);
		}
		return b;
	}

	static void Pedal(string name, Transform parent, Action<bool> set)
	{
		var t = Obj(name, parent).Add<EventTrigger>();
		// Host's press raises pointerDown and release raises pointerUp, so a pedal stays held
		// between the two commands.
		t.pointerDown.AddListener(() => set(true));
		t.pointerUp.AddListener(() => set(false));
	}

	/// <summary>A hidden dialog; each of its buttons closes it, then calls its handler.</summary>
	static GameObject Dialog(string name, Transform parent, string message, string close, params (string, Action)[] buttons)
	{
		var d = Panel(name, parent, false);
		Label("Message", d.transform, message);
		foreach (var (button, click) in buttons) {
			// The close listener is added before the handler, so a handler that shows this or
			// another dialog is not hidden again by the same click.
			Btn(button, d.transform, () => d.SetActive(false), click);
		}
		Btn(close, d.transform, () => d.SetActive(false));
		return d;
	}

	static void RegisterPrefabs()
	{
		// For a level named X this makes "Levels/X" with a CityBuilder naming blocks X1 to X4,
		// each 100 long, and registers each block as "Levels/X1" and so on.
		foreach (var level in Enum.GetNames(typeof(GameLevel))) {
			var names = Enumerable.Range(1, 4).Select(i => level + i).ToArray();
			Resources.Register("Levels/" + level, Obj(level).Add<CityBuilder>(c => { c.cityBlockName = names; c.cityBlockLength = 100; }).gameObject);
			foreach (var name in names) {
				var block = Obj(name);
				// Each block holds a BrokenLamp at x -5, z 50 with two light objects 5 up, and a
				// Prop at x 6, z 20 with a Translate of speed 2.
				var lamp = Obj("BrokenLamp", block.transform, -5, 0, 50);
				lamp.Add<BrokenLamp>();
				Obj("LampLight1", lamp.transform, 0, 5);
				Obj("LampLight2", lamp.transform, 0, 5, 1);
				Obj("Prop", block.transform, 6, 0, 20).Add<Translate>(t => t.speed = 2);
				// The block is registered only after its children are attached, because Register
				// marks as assets just the children present at that moment.
				Resources.Register("Levels/" + name, block);
			}
		}

		for (int i = 0; i < Cars.Length; i++) {
			var car = Obj(Cars[i]);
			car.tag = "Player";
			// A solid 1.2 by 1.2 by 4 box; unlike traffic, the player car also gets a Rigidbody.
			Box(car, 1.2f, 1.2f, 4);
			car.Add<Rigidbody>();
			var chassis = Obj("Chassis", car.transform);
			var wheels = Obj("Wheels", car.transform);
			// Wheels sit 0.6 to each side, 0.3 up and 1.3 ahead or behind; only the front two are
			// handed to PlayerCar.
			var frontLeft = Obj("FL_Wheel", wheels.transform, -0.6f, 0.3f, 1.3f);
			var frontRight = Obj("FR_Wheel", wheels.transform, 0.6f, 0.3f, 1.3f);
			Obj("RL_Wheel", wheels.transform, -0.6f, 0.3f, -1.3f);
			Obj("RR_Wheel", wheels.transform, 0.6f, 0.3f, -1.3f);
			var steering = Obj("SteeringWheel", chassis.transform, -0.35f, 0.9f, 0.5f);
			var driver = Obj("DriverPos", car.transform, -0.35f, 1.1f, 0.1f);
			int tier = i;
			car.Add<PlayerCar>(p => {
				// Values grow with the index: tier 1, 1.5, 2 and 2.5, speedUp 6 to 9, and maxSpeed
				// 30, 33, 36 and 39, from Hatchback to Muscle.
				p.tier = 1 + tier * 0.5f;
				p.carSpeedHor = 3;
				p.maxPos = 3;
				p.speedUp = 6 + tier;
				p.carBraking = 15;
				p.veryLowSpeed = 5;
				p.maxSpeed = 30 + 3 * tier;
				p.wheelsTransform = wheels.transform;
				p.FL_Wheel = frontLeft.transform;
				p.FR_Wheel = frontRight.transform;
				p.steeringWheel = steering.transform;
				p.driverPos = driver.transform;
				p.chassis = chassis.transform;
			});
			Resources.Register("Cars/" + Cars[i], car);
		}

		for (int i = 0; i < Traffic.Length; i++) {
			var car = Obj(Traffic[i]);
			car.tag = "TrafficCar";
			Box(car, 1.2f, 1.2f, 4);
			var body = Obj("Body", car.transform);
			body.Add<Renderer>();
			body.Add<DisableCar>();
			// The Safety trigger begins 4.5 behind the car and is 5 long, so it covers z -7 to -2
			// and ends at the rear face of the car's box, which spans -2 to 2; Physics.Step skips
			// pairs within one hierarchy, so the two never touch each other.
			var safety = Obj("Safety", car.transform, 0, 0, -4.5f);
			Box(safety, 1, 1, 5, true);
			safety.Add<SafetyDistance>();
			float speed = 10 + i;
			car.Add<TrafficCar>(t => {
				t.speed = speed;
				t.color = new[] { new Color(1, 0, 0), new Color(0, 0, 1), new Color(1, 1, 1), new Color(1, 1, 0) };
				t.colorableParts = new[] { body.transform };
			});
			Resources.Register("Traffic/" + Traffic[i], car);
		}

		// Free ride needs no objects, so its prefab is an empty object; Arcade holds the barrel
		// prefab and a time of 30.
		Resources.Register("Modes/FreeRide", Obj("FreeRide"));
		var barrel = Obj("Barrel");
		// A 1 by 1 by 1 trigger, so touching it sends OnTriggerEnter instead of a collision
		// message.
		Box(barrel, 1, 1, 1, true);
		barrel.Add<Barrel>(b => b.rotateSpeed = 90);
		Resources.Register("Modes/Barrel", barrel);
		Resources.Register("Modes/Arcade", Obj("Arcade").Add<ArcadeMode>(a => { a.barrelPrefab = barrel; a.time = 30; }).gameObject);
		Resources.Register("coin_bay", new AudioClip("coin_bay"));
	}

	/// <summary>
	/// Boot loads Init by name; the chain on to Logo, MainMenu and the rest is driven by scene
	/// names set in fields (levelName, nextLevelName, selectLevelScene) rather than by calls here.
	/// </summary>
	static void Init()
	{
		Obj("AdsManager").Add<AdsManager>(a => {
			a.market = Market.GooglePlay;
			a.bundleVersion = "1.0";
			a.adcolonyAppId_GP = "app-gp";
			a.adcolonyZone_GP = "video-gp";
			a.adcolonyZoneV4VC_GP = "v4vc-gp";
			a.unityadsZone = "video";
			a.unityadsZoneV4VC = "rewardedVideo";
			// A single chained assignment turns all six ad placements on.
			a.adsInMainMenu = a.adsInGarage = a.adsInLoading = a.adsAtPause = a.adsAtMissionEnd = a.adsInGame = true;
			a.delayBetweenAds = 30;
			a.autoLoadNextScene = true;
			a.levelName = "Logo";
		});
	}

	static void Logo()
	{
		var logo = Obj("Logo");
		logo.Add<Image>();
		logo.Add<ScreenFader>(f => f.nextLevelName = "MainMenu");
	}

	static void MainMenu()
	{
		var menu = Obj("MainMenu");
		var controller = menu.Add<MainMenuController>(c => c.selectLevelScene = "SelectLevel");
		menu.Add<AdsRunAtStart>(a => a.loc = Location.MainMenu);
		Btn("Play", menu.transform, controller.OnBtnPlay);
	}

	static void SelectLevel()
	{
		var root = Obj("SelectLevel");
		var s = root.Add<SelectLevelController>(c => { c.menuScene = "Garage"; c.loadingScene = "Loading"; });
		s.panelModes = Obj("Modes", root.transform);
		s.panelLevels = Obj("Levels", root.transform);
		s.panelDirection = Obj("Directions", root.transform);
		s.loadingGui = Label("LoadingText", root.transform, "Loading...").gameObject;
		// The foreach variable is new on each pass, so every mode's button passes its own value as
		// an int.
		foreach (GameMode mode in Enum.GetValues(typeof(GameMode))) {
			Btn(mode.ToString(), s.panelModes.transform, () => s.OnBtnMode((int)mode));
		}
		var levels = Enum.GetNames(typeof(GameLevel));
		// ToArray runs the lazy Select once, now; lvlsBtn, lvlsLock and highScore then share the
		// GameLevel name order, so index i in each array belongs to the same level.
		s.lvlsBtn = levels.Select((name, i) => Btn(name, s.panelLevels.transform, () => s.OnBtnLevel(i))).ToArray();
		s.lvlsLock = levels.Select(name => Img(name + "Lock", s.panelLevels.transform)).ToArray();
		s.highScore = levels.Select(name => Label(name + "HighScore", s.panelLevels.transform)).ToArray();
		foreach (GameDirection direction in Enum.GetValues(typeof(GameDirection))) {
			Btn(direction.ToString(), s.panelDirection.transform, () => s.OnBtnDirection((int)direction));
		}
		Btn("BackModes", s.panelModes.transform, s.OnBtnBackModes);
		Btn("BackLevels", s.panelLevels.transform, s.OnBtnBackLevels);
		Btn("BackDirection", s.panelDirection.transform, s.OnBtnBackDirection);
	}

	static void Loading()
	{
		var loading = Obj("Loading");
		loading.Add<LoadLevel>(l => { l.delay = 3; l.gameLevelScene = "Game"; });
		loading.Add<AdsRunAtStart>(a => a.loc = Location.Loading);
		Label("LoadingText", loading.transform, "Loading...");
	}

	static void Garage()
	{
		var garage = Obj("Garage");
		var gui = garage.Add<GarageGuiController>();
		var gc = garage.Add<GarageController>(c => {
			c.selectLevel = "SelectLevel";
			c.bundleIdentifier = "com.example.trafficracer";
			c.vkLink = "https://vk.com/example";
			c.fbLink = "https://www.facebook.com/example";
		});
		garage.Add<PlayerMoney>(m => { m.preface = "$ "; m.withSound = true; });
		garage.Add<CompleteProject.Purchaser>();
		garage.Add<AdsRunAtStart>(a => a.loc = Location.Garage);

		var stand = Obj("CarStand");
		// One stand object per car, in Cars order: Coupe, at index 2, is locked and priced 4000;
		// ToArray builds the objects now.
		gc.cars = Cars.Select((name, i) => Obj(name, stand.transform).Add<CarLocked>(c => {
			c.carLocked = i > 0;
			c.carPrice = Prices[i];
			c.carIndex = i;
		}).gameObject).ToArray();
		// The camera starts at (0, 1, -1.5) and orbits the stand, with touch input and a pinch
		// speed of 0.1.
		var cam = Obj("GarageCamera", null, 0, 1, -1.5f);
		cam.Add<Camera>();
		cam.Add<MouseOrbitImproved>(o => { o.useTouch = true; o.target = stand.transform; o.pinchSpeed = 0.1f; });

		var ui = Obj("GarageGui").transform;
		gui.moneyTxt = Label("Money", ui);
		gui.selectBtn = Btn("Select", ui, gc.OnBtnSelect).gameObject;
		gui.selectLbl = Label("Selected", ui, "Selected").gameObject;
		gui.priceLbl = Label("Price", ui).gameObject;
		gui.buyBtn = Btn("Buy", ui, gc.OnBtnBuy).gameObject;
		gui.lockIcon = Img("Lock", ui).gameObject;
		Btn("Prev", ui, gc.OnBtnPrev);
		Btn("Next", ui, gc.OnBtnNext);
		Btn("Play", ui, gc.OnBtnPlay);
		Btn("FreeCoins", ui, gc.OnBtnFreeCoins);
		Btn("AddMoney", ui, gc.OnBtnAddMoney);
		Btn("Config", ui, gc.OnBtnConfig);
		Btn("MoreGames", ui, gc.OnBtnMoreGames);
		Btn("Rate", ui, gc.OnBtnRate);
		Btn("Vk", ui, gc.OnBtnVk);
		Btn("Fb", ui, gc.OnBtnFb);
		gui.toggleShadows = Obj("Shadows", ui).Add<Toggle>();
		gui.toggleShadows.onValueChanged.AddListener(on => gc.Shadows = on);

		// Every dialog starts hidden; PlayerBuyCar first hides DialogBuying and then calls
		// gc.PlayerBuyCar, while Close only hides it.
		gui.dialogBuying = Dialog("DialogBuying", ui, "Buy this car?", "Close", ("PlayerBuyCar", gc.PlayerBuyCar));
		gui.dialogNoMoney = Dialog("DialogNoMoney", ui, "Not enough money", "Close");
		gui.dialogNoVideo = Dialog("DialogNoVideo", ui, "No video available", "Close");
		gui.dialogFreeCoins = Dialog("DialogFreeCoins", ui, "Watch a video for free coins?", "Close", ("ShowRewardedVideo", gc.OnBtnShowRewardedVideo));
		gui.dialogExitGame = Dialog("DialogExitGame", ui, "Exit the game?", "No", ("YesExit", gc.OnBtnYesExit), ("TryExit", gc.OnBtnTryExit));
		gui.dialogAddMoney = Dialog("DialogAddMoney", ui, "Buy 50000 coins?", "Close", ("BuyCoins", gc.OnBtnBuyCoins));
		// Either choice sets the control type, 0 for accelerometer and 1 for buttons, then calls
		// OnBtnConfig, as the Config button does, once the dialog has closed.
		gui.dialogSelectControls = Dialog("DialogSelectControls", ui, "Control type", "Close",
			("Accelerometer", () => { gc.SelectControlType(0); gc.OnBtnConfig(); }),
			("Buttons", () => { gc.SelectControlType(1); gc.OnBtnConfig(); }));
		gui.selectedAccelerometer = Img("AccelerometerMark", gui.dialogSelectControls.transform);
		gui.selectedButtons = Img("ButtonsMark", gui.dialogSelectControls.transform);

		var sale = Obj("Sale").Add<Sale>(s => s.randomCarNum = -1);
		sale.promoElements = new[] { Label("SaleBanner", ui, "Sale: half price!").gameObject };
		sale.newPrice = Label("SalePrice", ui);
		sale.saleTime = Label("SaleTime", ui);
	}

	static void Game()
	{
		// The game, GUI, input and money components share the Main object, tagged MAIN.
		var main = Obj("Main");
		main.tag = "MAIN";
		var game = main.Add<GameController>();
		var gui = main.Add<GUIController>();
		var input = main.Add<InputController>();
		main.Add<PlayerMoney>(m => m.preface = "$ ");

		game.testing = new Testing();
		game.menuScene = "Garage";
		game.loadingScene = "Loading";
		game.gameModeName = Enum.GetNames(typeof(GameMode));
		game.gameLevelName = Enum.GetNames(typeof(GameLevel));
		game.carPrefabName = Cars;
		game.startPoint = Obj("StartPoint").transform;
		game.SpawnDistanceMin = 20;
		game.SpawnDistanceMax = 40;
		game.mainLight = Obj("Light");
		game.mainLight.Add<Light>(l => l.shadows = LightShadows.Soft);

		var spawner = Obj("TrafficSpawner");
		spawner.Add<TrafficSpawner>(t => {
			t.offsetZ = 120;
			// The spawn points are children of the spawner, at the four lane x values, named
			// SpawnPoint0 to SpawnPoint3.
			t.spawnPoint = Lanes.Select((x, i) => Obj("SpawnPoint" + i, spawner.transform, x).transform).ToArray();
		});
		Obj("TrafficCars").Add<TrafficCars>(t => t.trafficCarPrefabName = Traffic);
		var cam = Obj("Camera");
		cam.tag = "MainCamera";
		// Renderer.CheckVisibility finds this camera by its MainCamera tag, so a renderer that was
		// in view and then falls behind it or more than 300 ahead gets OnBecameInvisible.
		cam.Add<Camera>(c => c.farClipPlane = 300);
		// Neither target nor fixed position is set here.
		cam.Add<EVP.VehicleCameraController>();
		Obj("InGameAds").Add<AdsPeriodically>(a => { a.loc = Location.InGame; a.timeToShowAds = 60; });

		var hud = Obj("Hud").transform;
		var stats = Obj("Stats").Add<Stats>();
		stats.speedTxt = Label("Speed", hud);
		stats.distanceTxt = Label("Distance", hud);
		stats.scoreTxt = Label("Score", hud);
		gui.moneyTxt = Label("Money", hud);
		stats.highSpeedGui = Panel("HighSpeed", hud, false);
		stats.highSpeedTxt = Label("HighSpeedTime", stats.highSpeedGui.transform);
		stats.opposingLaneGui = Panel("OpposingLane", hud, false);
		stats.opposingLaneTxt = Label("OpposingLaneTime", stats.opposingLaneGui.transform);

		var arcade = Obj("ArcadeGui", hud).Add<ArcadeGui>();
		arcade.enabled = false;
		arcade.frame = Panel("FuelFrame", arcade.transform, false);
		arcade.indicator = Img("Fuel", arcade.frame.transform).gameObject;

		gui.pauseBtn = Btn("Pause", hud, game.OnBtnPause).gameObject;
		gui.pauseGui = Panel("PauseGui", hud, false);
		// The panel is hidden, and LoadScene's Wake skips inactive objects, so this ad component
		// is not awoken when the scene loads.
		gui.pauseGui.Add<AdsRunAtStart>(a => a.loc = Location.Pause);
		Btn("Continue", gui.pauseGui.transform, game.OnBtnContinue);
		Btn("Restart", gui.pauseGui.transform, game.OnBtnRestart);
		Btn("Menu", gui.pauseGui.transform, game.OnBtnMenu);

		gui.playerLoseGui = Panel("LoseGui", hud, false);
		var lose = gui.playerLoseGui.transform;
		gui.playerLoseMsg = Label("LoseMessage", lose);
		// The lose panel collects the run's totals; stats.moneyTxt here is a separate label from
		// the HUD's gui.moneyTxt.
		stats.scoreSumTxt = Label("ScoreSum", lose);
		stats.distanceSumTxt = Label("DistanceSum", lose);
		stats.highSpeedSumTxt = Label("HighSpeedSum", lose);
		stats.opposingLaneSumTxt = Label("OpposingLaneSum", lose);
		stats.moneyTxt = Label("MoneySum", lose);
		stats.highScoreLbL = Panel("NewHighScore", lose, false);
		Label("NewHighScoreText", stats.highScoreLbL.transform, "New high score!");
		// Restart and Menu repeat names from the pause panel; tap takes the first live one, which
		// is the pause panel's when both panels are shown.
		Btn("Restart", lose, game.OnBtnRestart);
		Btn("Menu", lose, game.OnBtnMenu);

		gui.controlTypeAccelGui = Panel("AccelerometerControls", hud, false);
		gui.controlTypeBtnsGui = Panel("ButtonControls", hud, false);
		// Both control panels get Gas and Brake; Host's Find takes the first live object of a name
		// and hidden panels are not live, so "press Gas" reaches the panel on screen.
		foreach (var controls in new[] { gui.controlTypeAccelGui.transform, gui.controlTypeBtnsGui.transform }) {
			Pedal("Gas", controls, on => input.Accelerate = on);
			Pedal("Brake", controls, on => input.Brake = on);
		}
		Pedal("Left", gui.controlTypeBtnsGui.transform, on => input.LeftSteer = on);
		Pedal("Right", gui.controlTypeBtnsGui.transform, on => input.RightSteer = on);
	}
}
