using UnityEngine;
using System.Collections.Generic;

public class TrafficCars : MonoBehaviour
{


    //The class that contains all traffic cars and manages to pull cars out of the pool
    [HideInInspector]
    public List<GameObject> unusedCars = new List<GameObject>();

    /// <summary>
    /// Each name is loaded from Resources/Traffic, one instance per name, so the pool never holds
    /// more cars than names.
    /// </summary>
    public string[] trafficCarPrefabName; //имена префабов из папки traffic

    void Awake()
    {

        GameObject _car = null;
        for (int i = 0; i < trafficCarPrefabName.Length; i++)
        {

            try
            {


                // A missing prefab makes Instantiate throw. The error is logged and the other
                // names still load.
                _car = (GameObject)Instantiate(Resources.Load("Traffic/" + trafficCarPrefabName[i]), Vector3.zero, Quaternion.identity);
                _car.transform.SetParent(transform);
                unusedCars.Add(_car);

                // The car is hidden only after its Awake and OnEnable have run.
                _car.SetActive(false);
            }
            catch
            {
                Debug.LogError("Traffic car prefab with name " + trafficCarPrefabName[i] + " not finded in Resource folder");

            }
        }

    }

    //Get Car from Pool
    public GameObject GetCar()
    {

        //if there is an unused car - activate it and return it
        if (unusedCars.Count > 0)
        {
            GameObject _car = unusedCars[Random.Range(0, unusedCars.Count)];
            _car.SetActive(true);

            // Removing it keeps a car in use from being picked again. GetCar returns null once
            // every car is out.
            unusedCars.Remove(_car);


            return _car;
        }
        else
        {

            return null;
        }
    }


}
