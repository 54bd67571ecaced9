/*
 * Runs the garage scene. It lets the player cycle through car models, select an unlocked car, buy
 * a locked one, and change the controls and shadow settings, all saved in PlayerPrefs. Each time a
 * car is shown, ShowCar hides every model, then CheckCarLock decides between the locked view
 * (price and sale banner) and the unlocked view (select or selected). The sale price, half the
 * full price rounded up minus 100, is worked out in three places and must stay the same in all of
 * them.
 */
using UnityEngine;

public class GarageController : MonoBehaviour
{
	public GameObject[] cars;
	public string selectLevel;

	public string bundleIdentifier;
	public string vkLink;
	public string fbLink;

	int curCarIndex;
	int selCarIndex;

	int shadowsInt;
	bool shadows;

	GarageGuiController guiCtrl;
	PlayerMoney money;
	public int freeCoinsReward = 1000;

	Sale sale;

	void Awake()
	{	
		guiCtrl = GetComponent<GarageGuiController>();
		money = GetComponent<PlayerMoney>();
		sale = FindObjectOfType<Sale>();

		// guiCtrl is assigned just above, before the shadows toggle is set.
		LoadShadowsSettings();
	}

	void Start()
	{
		// Shared with the game scene, which loads the car with this index.
		selCarIndex = PlayerPrefs.GetInt("SelectedCarNum", 0);
		curCarIndex = selCarIndex;

		ShowCar(curCarIndex);

		// reset time
		Time.timeScale = 1;
	}

	void Update()
	{
		// android back button
		if (Input.GetKeyDown(KeyCode.Escape)) {
			guiCtrl.dialogExitGame.SetActive(true);
		}
	}

	public void OnBtnNext()
	{
		curCarIndex += 1;
		// Wraps around: with four cars, index 3 goes to 0, and OnBtnPrev takes 0 back to 3.
		if (curCarIndex == cars.Length) {
			curCarIndex = 0;
		}
		ShowCar(curCarIndex);
	}

	public void OnBtnPrev()
	{
		curCarIndex -= 1;
		if (curCarIndex == -1) {
			curCarIndex = cars.Length-1;
		}
		ShowCar(curCarIndex);
	}

	void ShowCar(int index)
	{
		curCarIndex = index;
		// Disables all car models.
		foreach (GameObject car in cars) {
			car.SetActive(false);
		}
		// Show current selected car.
		cars[index].SetActive(true);
		
		CheckCarLock();
	}
	
	public void OnBtnSelect()
	{
		selCarIndex = curCarIndex;
		PlayerPrefs.SetInt("SelectedCarNum", selCarIndex);
		ShowCar(curCarIndex);
	}

	public void OnBtnBuy()
	{		
		int playerMoney = money.GetMoney();


		int price = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		// Example: a price of 1000 becomes 500 - 100 = 400, and 999 becomes ceil(499.5) - 100 =
		// 400.
		if (sale != null && sale.randomCarNum == curCarIndex) {
			// Current car sale value in 50% from full price.
			// And now sale price more in 100 units. (-100)
			price = Mathf.CeilToInt(price * 0.5f) - 100;
		}

		// Neither branch spends money; the deduction happens in PlayerBuyCar, which repeats this
		// price calculation.
		if (playerMoney >= price) {
			guiCtrl.dialogBuying.SetActive(true);
		} else {
			guiCtrl.dialogNoMoney.SetActive(true);
		}
	}

	public void FreeCoinsReward()
	{
		money.AddMoney(freeCoinsReward, false);
	}
	
	public void OnBtnFreeCoins()
	{
		guiCtrl.dialogFreeCoins.SetActive(true);
	}

	public void OnBtnShowRewardedVideo()
	{
		if (AdsManager.Instance) {
			if (!AdsManager.Instance.ShowAdsReward()) {
				guiCtrl.dialogNoVideo.SetActive(true);
			}
		}
	}
	
	void CheckCarLock()
	{
		CarLocked control = cars[curCarIndex].GetComponent<CarLocked>();
		// Only a car still flagged locked is checked against PlayerPrefs. Once cleared, the flag
		// stays cleared for the rest of the scene.
		if (control.carLocked) {
			control.carLocked = IsCarLocked();
		}
		
		if (control.carLocked) {
			guiCtrl.CarLocked(true);
			// The full price is shown here; the sale price goes to the sale banner instead.
			guiCtrl.SetPrice(control.carPrice);

			if (sale != null) {
				if (sale.randomCarNum == curCarIndex) {
					sale.salePrice = Mathf.CeilToInt(control.carPrice * 0.5f) - 100;
					sale.ShowSaleGui(true);
				} else {
					sale.ShowSaleGui(false);
				}
			}
			
		} else {
			guiCtrl.CarLocked(false);
			CheckCarSelect();

			if (sale != null) {
				sale.ShowSaleGui(false);
			}
		}
	}

	bool IsCarLocked()
	{
		// Reads the key for curCarIndex, not for a parameter; a missing key or 0 means locked.
		int openValue = PlayerPrefs.GetInt("Car" + curCarIndex + "Open", 0);
		if (openValue == 0) {
			return true;
		}
		return false;
	}
	
	void CheckCarSelect()
	{
		// Hides the price, buy and lock items left over from a locked car before showing the
		// select state.
		guiCtrl.DisabledAll();
		if (curCarIndex == selCarIndex) {
			guiCtrl.CarSelected(true);
		} else {
			guiCtrl.CarSelected(false);
		}
	}

	public void PlayerBuyCar()
	{
		int price = cars[curCarIndex].GetComponent<CarLocked>().carPrice;
		if (sale != null && sale.randomCarNum == curCarIndex) {
			// Current car sale value in 50% from full price.
			// And now sale price more in 100 units. (-100)
			price = Mathf.CeilToInt(price * 0.5f) - 100;
		}

		// A negative amount removes the price. The car is then unlocked both in PlayerPrefs and in
		// its component, so the ShowCar refresh that follows shows it as owned.
		money.AddMoney(-price, false); // remove car price from money

		PlayerPrefs.SetInt("Car" + curCarIndex + "Open", 1);
		cars[curCarIndex].GetComponent<CarLocked>().carLocked = false;

		ShowCar(curCarIndex);

		if (sale != null && sale.randomCarNum == curCarIndex) {
			sale.StopSaling();
		}
	}

	public void OnBtnMoreGames() 
	{
		if (AdsManager.Instance) {
			AdsManager.Instance.ShowMoreGames();
		}
	}

	public void OnBtnRate()
	{
		if (bundleIdentifier != string.Empty && !bundleIdentifier.Equals(string.Empty)) {
			Application.OpenURL("https://play.google.com/store/apps/details?id=" + bundleIdentifier);
		} else {
			Debug.Log("Google Play Game Link not defined");
		}
	}
	
	public void OnBtnVk()
	{
		if (vkLink != string.Empty && !vkLink.Equals(string.Empty)) {
			Application.OpenURL(vkLink);
		} else {
			Debug.Log("VK Link not defined");
		}
	}
	
	public void OnBtnFb()
	{
		if (fbLink != string.Empty && !fbLink.Equals(string.Empty)) {
			Application.OpenURL(fbLink);
		} else {
			Debug.Log("FB Link not defined");
		}
	}

	public void OnBtnPlay()
	{
		Application.LoadLevel(selectLevel);
	}

	public void OnBtnYesExit()
	{
		Application.Quit();
	}

	public void OnBtnTryExit()
	{
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio");
		Application.Quit();
	}

	public void OnBtnConfig()
	{
		guiCtrl.dialogSelectControls.SetActive(true);
		ControlType type = (ControlType)PlayerPrefs.GetInt("ControlType", (int)ControlType.Accelerometer);
		// An out-of-range stored value shows as Accelerometer here, but unlike InputController it
		// is not written back.
		if (type > ControlType.Buttons) {
			type = ControlType.Accelerometer;
		}
		if (type == ControlType.Accelerometer) {
			guiCtrl.selectedAccelerometer.enabled = true;
			guiCtrl.selectedButtons.enabled = false;
		} else if (type == ControlType.Buttons) {
			guiCtrl.selectedAccelerometer.enabled = false;
			guiCtrl.selectedButtons.enabled = true;
		}
	}

	public void SelectControlType(int type)
	{
		// Stored as given, with no range check; readers fall back to Accelerometer for values past
		// Buttons.
		PlayerPrefs.SetInt("ControlType", type);
	}

	void LoadShadowsSettings()
	{
		shadowsInt = PlayerPrefs.GetInt("Shadows", 1);
		shadows = shadowsInt == 1;
		
		guiCtrl.toggleShadows.isOn = shadows;
	}

	public bool Shadows 
	{
		set {
			shadows = value;
			shadowsInt = shadows ? 1 : 0;
			// Saved only; the game scene applies it to its light when it loads.
			PlayerPrefs.SetInt("Shadows", shadowsInt);
		}
	}

	public void OnBtnBuyCoins()
	{
		GetComponent<CompleteProject.Purchaser>().BuyConsumable();
	}

	public void OnBtnAddMoney()
	{
		guiCtrl.dialogAddMoney.SetActive(true);
	}
}
