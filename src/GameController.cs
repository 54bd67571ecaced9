/*
 * Builds the play scene from the choices stored in PlayerPrefs: a mode prefab, a level prefab with
 * its CityBuilder, a direction handed to TrafficSpawner and Stats, and the selected car at
 * startPoint. Once that is set up, each write to Distance checks whether another city block or
 * traffic car is due. Pausing and losing both scale time down almost to zero and pause audio.
 * Restart and menu restore normal time before loading a scene.
 */
using UnityEngine;

[System.Serializable]
public class Testing
{
	public bool isTest;
	[Space(5)]
	public int mode;
	public int level;
	public int direction;
	public int car;
}

public class GameController : MonoBehaviour
{
	public bool trackReversed;
	public Testing testing;
	public string menuScene;
	public string loadingScene;
	public string[] gameModeName;
	public string[] gameLevelName;
	public string[] carPrefabName;
	public Transform startPoint;
	public float SpawnDistanceMin;
	public float SpawnDistanceMax;
	public float cityBlockLength;
	public GameObject mainLight;

	private GameMode curGameMode;
	private GameLevel curGameLevel;
	private GameDirection curGameDirection;
	private GameObject curCar;

	private float distance;
	private float nextSpawnDistanceLeft;
	private float nextSpawnDistanceRight;
	private float nextBuildDistance;
	private bool isPause;
	private bool isGameOver;

	private GUIController guiCtrl;
	private CityBuilder cityBuilder;
	private TrafficSpawner trafficSpawner;

	int shadowsInt;
	bool shadows;

	public GameLevel CurGameLevel {
		get {
			return curGameLevel;
		}
	}

	/// <summary>
	/// Order matters here: InitLevel sets cityBlockLength from the level's CityBuilder before the
	/// first build threshold is computed below. InitShadows needs mainLight assigned.
	/// </summary>
	void Awake()
	{
		guiCtrl = GetComponent<GUIController>();

		InitShadows();
		InitMode();
		InitLevel();
		InitDirection();
		InitPlayer();

		// The first block is built a quarter block early; with a length of 100, builds happen past
		// distances 75, 175, 275 and so on.
		nextBuildDistance = cityBlockLength*0.75f;
	}

	void Start()
	{
		UnpauseTime();
	}


	void InitMode()
	{
		testing.isTest = false;
		// Get game mode
		curGameMode = (GameMode)(!testing.isTest ? PlayerPrefs.GetInt("GameMode", (int)GameMode.FreeRide) : testing.mode);

		// Check on out of the index overflow.
		if (curGameMode > GameMode.Arcade) {
			// A stored mode past the last one falls back to FreeRide and is saved, so the next load
			// agrees.
			curGameMode = GameMode.FreeRide;
			PlayerPrefs.SetInt("GameMode", (int)curGameMode);
		}

		// If the prefab is not found, Instantiate throws. The catch only logs a warning, and the
		// game runs without a mode object.
		if (gameModeName.Length > 0) {
			try {
				// Create game mode prefab.
				GameObject go = (GameObject) Instantiate(
					Resources.Load("Modes/" + gameModeName[(int) curGameMode]), Vector3.zero, Quaternion.identity);
				go.SetActive(true);
			} catch {
				Debug.LogWarning("Mode prefab with name " + gameModeName[(int)curGameMode] + " not finded in Resource folder");
			}
		} 
	}

	void InitLevel()
	{
		// Get game level.
		curGameLevel = (GameLevel)(!testing.isTest ? PlayerPrefs.GetInt("GameLevel", (int)GameLevel.Bamboo) : testing.level);

		// Check on out of the index overflow.
		if (curGameLevel > GameLevel.Snow) {
			// A level past the last one falls back to Bamboo, as the mode above falls back to
			// FreeRide.
			curGameLevel = GameLevel.Bamboo;
			PlayerPrefs.SetInt("GameLevel", (int)curGameLevel);
		}

		if (gameLevelName.Length > 0) {
			try {
				// Create game level prefab.
				GameObject go = (GameObject) Instantiate(
					Resources.Load("Levels/" + gameLevelName[(int) curGameLevel]), Vector3.zero, Quaternion.identity);

				// These two assignments feed the Distance setter; when loading fails they are
				// skipped and an error is logged.
				cityBuilder = go.GetComponent<CityBuilder>();
				cityBlockLength = cityBuilder.CityBlockLength;

				go.SetActive(true);
			} catch {
				Debug.LogError("Level prefab with name " + gameLevelName[(int)curGameLevel] + " not finded in Resource folder");
			}
		} 
	}


	private void InitDirection()
	{
		// Get game direction.
		curGameDirection = (GameDirection)(!testing.isTest ? PlayerPrefs.GetInt("GameDirection", (int)GameDirection.FF) : testing.direction);

		// Check on out of the index overflow.
		if (curGameDirection > GameDirection.FR) {
			// An out-of-range direction falls back to FF and is saved.
			curGameDirection = GameDirection.FF;
			PlayerPrefs.SetInt("GameDirection", (int)curGameDirection);
		}

		// A TrafficSpawner and a Stats object must already be in the scene, or these lines throw.
		trafficSpawner = FindObjectOfType<TrafficSpawner>();
		trafficSpawner.GameDirection = curGameDirection;
		
		FindObjectOfType<Stats>().GameDirection = curGameDirection;
	}

	void InitPlayer()
	{
		// Calc selected car from MainMeny.
		int selectedCarNum = !testing.isTest ? PlayerPrefs.GetInt("SelectedCarNum", 0) : testing.car;
		// A stored index past the end of the car list resets to 0 and is saved; for example, a
		// saved 5 with three car names gives car 0.
		if (selectedCarNum >= carPrefabName.Length) {
			selectedCarNum = 0;
			PlayerPrefs.SetInt("SelectedCarNum", selectedCarNum);
		}

		if (carPrefabName.Length > 0) {
			try {
				curCar = (GameObject) Instantiate(
					Resources.Load("Cars/" + carPrefabName[selectedCarNum]), startPoint.position, startPoint.rotation);
				curCar.SetActive(true);
			} catch {
				Debug.LogError("Car prefab with name " + carPrefabName[selectedCarNum] + " not finded in Resource folder");
			}
		} 
	}

	void Update()
	{
		// Escape toggles pause, but not after the game is over.
		if (Input.GetKeyDown(KeyCode.Escape) && !isGameOver) {
			SetPause();
		}
	}

	void SetPause()
	{
		isPause = !isPause;
		guiCtrl.Pause(isPause);
		if (isPause) {
			PauseTime();
		} else {
			UnpauseTime();
		}
	}

	void PauseTime()
	{
		// Time is slowed to about a billionth of its normal rate, which all but freezes scaled
		// timers and physics.
		Time.timeScale = 0.000000001f;
		AudioListener.pause = true;
	}
	
	void UnpauseTime()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
	}

	public void OnBtnPause()
	{
		if (!isGameOver) {
			SetPause();
		}
    }

	/// <summary>
	/// Unlike the pause button and Escape, this has no game-over check.
	/// </summary>
	public void OnBtnContinue()
	{
		SetPause();
	}
	
	/// <summary>
	/// Time.timeScale and AudioListener.pause are global and survive scene loads, so both are reset
	/// before leaving.
	/// </summary>
	public void OnBtnRestart() 
	{
		UnpauseTime();
		Application.LoadLevel(loadingScene);
	}
	
	public void OnBtnMenu() 
	{
		UnpauseTime();
		Application.LoadLevel(menuScene);
	}


	public float Distance 
	{
		// Each write triggers at most one block build and one spawn per lane, then moves that
		// threshold forward.
		set {
			distance = value;

			// Build City
			if (distance > nextBuildDistance) {
				cityBuilder.Build();
				nextBuildDistance += cityBlockLength;
			}

			// Spawn new traffic
			if (distance > nextSpawnDistanceLeft) {
				// Both spawn thresholds start at 0, so the first positive distance spawns a car in
				// each lane.
				trafficSpawner.Spawn(RoadLine.Left);
				nextSpawnDistanceLeft += Random.Range(SpawnDistanceMin, SpawnDistanceMax);
			}

			if (distance > nextSpawnDistanceRight) {
				trafficSpawner.Spawn(RoadLine.Right);
				// The right lane uses double gaps; with a range of 10 to 20, its next spawn is 20
				// to 40 further on.
				nextSpawnDistanceRight += Random.Range(SpawnDistanceMin*2, SpawnDistanceMax*2);
			}
		}
	}

	private void PlayerLose(string why) 
	{
		// Set first, so Escape and the pause button do nothing once the loss screen is up.
		isGameOver = true;
		FindObjectOfType<Stats>().ShowSumStats();

		if (AdsManager.Instance) {
			AdsManager.Instance.ShowAds(Location.MissionEnd);
		}

		guiCtrl.ShowPlayerLose(why);

		PauseTime();
	}

	private void InitShadows()
	{
		// A missing key counts as shadows on, and any stored value other than 1 turns them off.
		// The same key is written by the garage.
		shadowsInt = PlayerPrefs.GetInt("Shadows", 1);
		shadows = shadowsInt == 1;
		mainLight.GetComponent<Light>().shadows = shadows?LightShadows.Soft:LightShadows.None;
	}
}
