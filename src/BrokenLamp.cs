/*
 * Flickers all child objects forever: two quick off-on blinks with random gaps of up to 0.2
 * seconds, then they stay on for 1 to 5 seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BrokenLamp : MonoBehaviour 
{
	private void Start ()
	{
		StartCoroutine("Blinking");	// Blink Blink
	}

	private void Update () 
	{

	}

	private IEnumerator Blinking () 
	{
		while (true)
		{
			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (false);
			}

			yield return new WaitForSeconds (Random.Range (0.0f, 0.2f));

			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (true);
			}

			yield return new WaitForSeconds (Random.Range (0.0f, 0.2f));

			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (false);
			}

			yield return new WaitForSeconds(Random.Range (0.0f, 0.2f));

			foreach (Transform child in transform)
			{
				child.gameObject.SetActive (true);
			}

			yield return new WaitForSeconds (Random.Range (1.0f, 5.0f));
		}
	}
}
