using UnityEngine;

/// <summary>
/// Ads periodically
/// </summary>

public class AdsPeriodically : MonoBehaviour
{
	public bool showImmediate;
	public float timeToShowAds;
	
	public Location loc;
	private float initTimeToShowAds;
	
	// Use this for initialization
	void Start ()
	{
		// Keeps the configured interval. showImmediate only shortens the first wait, to 5 seconds.
		initTimeToShowAds = timeToShowAds;
		if(showImmediate)
		{
			timeToShowAds = 5;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		timeToShowAds -= Time.deltaTime;
		if(timeToShowAds < 0)
		{
			if(AdsManager.Instance)
			{
				AdsManager.Instance.ShowAds(loc);
			}
			// The interval restarts whether or not ShowAds displayed anything.
			timeToShowAds = initTimeToShowAds;
		}
	}
}
