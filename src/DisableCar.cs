/*
 * Sends a DisableCar message up the hierarchy once no camera sees this renderer.
 */
using UnityEngine;

public class DisableCar : MonoBehaviour {
	private void OnBecameInvisible()
	{
        SendMessageUpwards("DisableCar", SendMessageOptions.DontRequireReceiver);
	}
}
