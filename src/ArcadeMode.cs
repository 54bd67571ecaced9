/*
 * Runs a fuel mode in which one barrel instance is kept ahead of the player in the track's
 * direction of travel. A countdown drains fuel and shrinks the indicator's x scale. Barrel pickups
 * call GetFuel to refill it, and when fuel runs out the MAIN object receives PlayerLose once.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ArcadeMode : MonoBehaviour 
{
	public GameObject barrelPrefab;
	public float time;

	private ArcadeGui arcadeGui;
	private Transform barrelTransform;
	private Transform playerTransform;
	
	private Transform indicatorTransform;
	private float curTime;

	private int direction;
	private bool gameOver;
	
	private void Awake ()
	{
		GameObject barrel = (GameObject)Instantiate (barrelPrefab, Vector3.zero, Quaternion.identity);
		barrelTransform = barrel.transform;
	}

	private void Start ()
	{
		arcadeGui = FindObjectOfType<ArcadeGui> ();
		arcadeGui.enabled = true;
		indicatorTransform = arcadeGui.indicator.transform;
		curTime = time;
		bool reversed = GameObject.FindGameObjectWithTag ("MAIN").GetComponent<GameController> ().trackReversed;
		// A reversed track moves toward negative z, so every forward offset below is multiplied by
		// this sign.
		direction = reversed ? -1 : 1;
		SetupBarrel ();
	}

	private void SetupBarrel () 
	{
		GameObject player = GameObject.FindGameObjectWithTag ("Player");
		playerTransform = player.transform;

		Vector3 pos = playerTransform.position;
		pos.z += direction * Random.Range (300f, 400f);
		pos.x = 0;
		pos.y += 0.5f;
		barrelTransform.position = pos;
		barrelTransform.Rotate (new Vector3 (290, 270, 90));
	}

	private void Update ()
	{
		CheckBarrelAtBack ();
		FuelSpend ();
	}

	private void CheckBarrelAtBack ()
	{
		// Example: direction 1, barrel at z 100 and player at z 106 gives 105 < 106, so the passed
		// barrel jumps 150 to 200 ahead.
		if (Mathf.Abs (barrelTransform.position.z + direction * 5) < Mathf.Abs (playerTransform.position.z))
		{
			TranslateBarrelForward (true);
		}
	}

	private void FuelSpend ()
	{
		if (curTime > 0) 
		{
			curTime -= Time.deltaTime;
			Vector3 scale = indicatorTransform.localScale;
			// With time 20 and curTime 5 the indicator is scaled to 0.25 of its width.
			scale.x = curTime / time;
			indicatorTransform.localScale = scale;
		} 
		else if (!gameOver) 
		{
			// The flag ensures PlayerLose is sent only once after fuel reaches zero.
			gameOver = true;
			GameObject.FindGameObjectWithTag ("MAIN").SendMessage ("PlayerLose", "Fuel Spent");
		}
	}

	public void GetFuel () 
	{
		Debug.Log ("GetFuel");
		curTime = time;
		TranslateBarrelForward (false);
	}

	private void TranslateBarrelForward (bool faster) 
	{
		Vector3 pos = barrelTransform.position;
		
		if (faster) 
		{
			pos.z += direction * Random.Range (150f, 200f);
		} 
		else 
		{
			pos.z += direction * Random.Range (300f, 400f);
		}
			
		// The integer overload excludes the upper bound, giving one of three lanes, 0 to 2.
		int rngLane = Random.Range (0, 3);
		
		switch (rngLane) 
		{
			case 0:
				pos.x = -1.8f;
				break;
				
			case 1:
				pos.x = 0;
				break;
				
			case 2:
				pos.x = 2.05f;
				break;
		}

		barrelTransform.position = pos;
	}
}
