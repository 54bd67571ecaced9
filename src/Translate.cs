/*
 * Moves its object along world +z at speed units per second.
 */
using UnityEngine;



public class Translate : MonoBehaviour {


    public float speed;

	Transform myTrans;

	void Start()
	{
		myTrans = transform;
	}

	void Update () 
	{
		myTrans.position += Vector3.forward * (speed * Time.deltaTime);
	}
}
