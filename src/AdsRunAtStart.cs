using UnityEngine;

/// <summary>
/// Run ads at start.
/// </summary>

public class AdsRunAtStart : MonoBehaviour
{
    // Where are we?
    public Location loc;

    // Use this for initialization
    void Start()
    {
        // Does nothing when the scene runs without an AdsManager.
        if (AdsManager.Instance)
        {
            AdsManager.Instance.ShowAds(loc);
        }
    }
}
