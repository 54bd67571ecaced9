/*
 * Shows the arcade frame at start and exposes the fuel indicator that ArcadeMode scales.
 */
using UnityEngine;

public class ArcadeGui : MonoBehaviour 
{
	public GameObject frame;
	public GameObject indicator;

	private void Start ()
	{
		frame.SetActive (true);
	}
}
