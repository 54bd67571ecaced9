/*
 * Trigger that makes this object and its parents SetSpeed just below an entering traffic car's
 * speed.
 */
using UnityEngine;

public class SafetyDistance : MonoBehaviour {
	
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.CompareTag("TrafficCar")){
			float speed = other.gameObject.GetComponent<TrafficCar>().speed - 0.5f;
			SendMessageUpwards("SetSpeed", speed);
		}
	}
}
