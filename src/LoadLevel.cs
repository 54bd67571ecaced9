/*
 * Loads the game scene after a delay. WaitAds can cancel that load or load right away, and the
 * game scene loads anyway after 50 seconds.
 */
using UnityEngine;

public class LoadLevel : MonoBehaviour 
{
	public float delay;
	public string gameLevelScene;

	private float emergencyDelay = 50f;

	void Start()
	{
		// Invoke and the 50-second countdown both use scaled time, so time is set back to normal
		// first.
		Time.timeScale = 1;
		Invoke("LoadLev", delay);
	}
	
	private void LoadLev()
	{
		Application.LoadLevel(gameLevelScene);
	}

	public void WaitAds(bool wait)
	{
		if (wait) {
			CancelInvoke("LoadLev");
		} else {
			LoadLev();
		}
	}

	void Update()
	{
		emergencyDelay -= Time.deltaTime;
		if (emergencyDelay < 0) {
			LoadLev();
		}
	}
}
