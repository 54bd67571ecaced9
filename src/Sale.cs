/*
 * Runs a timed garage discount on one still-locked car. Start decides from the stored last play
 * time and the Sale flag whether to begin. Saling picks the car and an end time and saves both,
 * and Update counts down. StopSaling resets the flags so that Start's Sale == 3 check no longer
 * passes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class Sale : MonoBehaviour {
	public int randomCarNum;
	public int salePrice;
	public GameObject[] promoElements;
	public Text newPrice;
	public Text saleTime;
	DateTime saleEnd;
	bool saling;
	string dateKey = "LastPlayTime";

	void Start () {
		ShowSaleGui(false);

		var nowTime = DateTime.Now;
		var lastTime = nowTime;
		saleEnd = nowTime;


		if(PlayerPrefs.HasKey(dateKey)){
			lastTime = DateTime.Parse(PlayerPrefs.GetString(dateKey));
		} else {
			PlayerPrefs.SetInt("Sale", 3);
			PlayerPrefs.SetString(dateKey, nowTime.ToString());
			return;
		}

		if(DateTime.Compare(lastTime, nowTime) <= 0){
			var timeDif = nowTime - lastTime;
			// A sale starts when more than 12 hours have passed since the stored time and the flag
			// is still 3; a stored time in the future skips it.
			if(timeDif.TotalHours > 12 && PlayerPrefs.GetInt("Sale", 0) == 3){
				Saling();
			}
		}
	}

	void Update () {
		if(saling){
			if(DateTime.Compare(saleEnd, DateTime.Now) > 0){
				TimeSpan time = saleEnd - DateTime.Now;
				// Shows minutes and seconds only, which covers the 10 to 13 minute window Saling
				// sets, since Random.Range(int, int) excludes its maximum.
				saleTime.text = time.Minutes.ToString("00 : ") + time.Seconds.ToString("00");
			} else {
				if(PlayerPrefs.GetInt("Sale", 0) == 3){
					StopSaling();
				}
				enabled = false;
			}
		} else {
			enabled = false;
		}
	}

	public void ShowSaleGui(bool state){
		foreach(GameObject obj in promoElements)
			obj.SetActive(state);

		newPrice.gameObject.SetActive(state);
		newPrice.text  = salePrice.ToString();

		saleTime.gameObject.SetActive(state);
	}

	void Saling(){
		saling = true;
		List<GameObject> lockCars = new List<GameObject>();
		var cars = FindObjectOfType<GarageController>().cars;
		for(int i=0; i<cars.Length; i++){
			// The candidates are cars marked locked whose Car{i}Open preference is still 0. With
			// none, saling is already true and saleEnd is still Start's time, so the next Update
			// ends the sale at once.
			if(cars[i].GetComponent<CarLocked>().carLocked && PlayerPrefs.GetInt ("Car" + i + "Open", 0) == 0){
				lockCars.Add(cars[i]);
			}
		}

		//no lock car
		if(lockCars.Count == 0)
			return;


		//randomly select car
		randomCarNum = PlayerPrefs.GetInt( "SalingCar", -1 );
		// A car chosen on an earlier launch is reused, so the offer survives restarts.
		if(randomCarNum < 0) {
			randomCarNum = Array.IndexOf(cars, lockCars[UnityEngine.Random.Range (0, lockCars.Count)]);
			PlayerPrefs.SetInt( "SalingCar", randomCarNum );
		}

		//sale end time
		if(PlayerPrefs.HasKey("SaleEnd")){
			saleEnd = DateTime.Parse(PlayerPrefs.GetString("SaleEnd"));
		} else {
			saleEnd = DateTime.Now.AddMinutes(UnityEngine.Random.Range(10, 14));
			PlayerPrefs.SetString("SaleEnd", saleEnd.ToString());
		}

		FindObjectOfType<GarageController>().SendMessage("ShowCar", randomCarNum);
	}

	public void StopSaling(){
		saling = false;
		PlayerPrefs.SetString(dateKey, DateTime.Now.ToString());
		// Sale 1 makes Start's == 3 check fail, and SalingCar -1 lets a later sale pick a new car.
		PlayerPrefs.SetInt("Sale", 1);

		randomCarNum = -1;
		PlayerPrefs.SetInt( "SalingCar", randomCarNum );

		ShowSaleGui(false);
		
		FindObjectOfType<GarageController>().SendMessage("CheckCarLock");
	}
}
