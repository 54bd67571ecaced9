/*
 * Spins the fuel barrel each frame and refills ArcadeMode's fuel when the player touches it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Barrel : MonoBehaviour 
{
	public Vector3 direction = Vector3.right;
	public float rotateSpeed;

	private ArcadeMode arcadeMode;
	private Transform myTransform;

	private bool triggered;

	private void Start ()
	{
		myTransform = transform;
		arcadeMode = FindObjectOfType<ArcadeMode> ();
	}

	private void Update ()
	{
		myTransform.RotateAround (myTransform.position, direction, Time.deltaTime * rotateSpeed);
	}

	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("Player") && !triggered)	
		{
			StartCoroutine("Triggering");
			arcadeMode.GetFuel ();
		}
	}

	/// <summary>
	/// Blocks further pickups from this barrel for 5 seconds, so a contact lasting several frames
	/// refills only once.
	/// </summary>
	private IEnumerator Triggering () 
	{
		triggered = true;
		yield return new WaitForSeconds (5.0f);
		triggered = false;
	}
}
