/*
 * Shows the garage interface for GarageController: the select, price, buy and lock elements for
 * the current car, the dialogs that controller opens, the control-type highlights, the shadows
 * toggle and the money text. CarLocked and CarSelected are used together, with DisabledAll
 * clearing everything first, so only one state's elements show.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GarageGuiController : MonoBehaviour
{
	public GameObject selectBtn;
	public GameObject selectLbl;
	public GameObject priceLbl;
	public GameObject buyBtn;
	public GameObject lockIcon;

	public GameObject dialogBuying;
	public GameObject dialogNoMoney;
	public GameObject dialogNoVideo;
	public GameObject dialogFreeCoins;
	public GameObject dialogExitGame;
	public GameObject dialogAddMoney;
	public GameObject dialogSelectControls;

	public Image selectedAccelerometer;
	public Image selectedButtons;

	public Toggle toggleShadows;

	public Text moneyTxt;
	Color moneyColor;
	int flashes;

	public void CarLocked(bool locked)
	{
		// Locked shows the price, buy button and lock icon. Unlocked shows only the select button,
		// and CarSelected then decides between button and label.
		selectBtn.SetActive(!locked);
		selectLbl.SetActive(false);
		priceLbl.SetActive(locked);
		buyBtn.SetActive(locked);
		lockIcon.SetActive(locked);
	}
	
	public void SetPrice(int price)
	{
		// priceLbl must carry a Text component.
		priceLbl.GetComponent<Text>().text = price.ToString();
	}
	
	public void CarSelected(bool selected)
	{
		selectBtn.SetActive(!selected);
		selectLbl.SetActive(selected);
	}

	public void ShowMoney(string message)
	{
		moneyTxt.text = message;
	}
	
	public void ShowMoney(string message, Color clr)
	{
		moneyTxt.text = message;
		StartCoroutine("ChangeColor", clr);
	}
	
	/// <summary>
	/// Restores the color from before the first of overlapping flashes one second after the last
	/// one starts.
	/// </summary>
	IEnumerator ChangeColor(Color clr)
	{
		// A second flash that starts before the first ends does not overwrite the saved color with
		// the flash color.
		if (flashes++ == 0) {
			moneyColor = moneyTxt.color;
		}
		moneyTxt.color = clr;
		// This wait uses scaled time, which GarageController sets to 1 in Start.
		yield return new WaitForSeconds(1f);
		if (--flashes == 0) {
			moneyTxt.color = moneyColor;
		}
	}

	public void DisabledAll()
	{
		selectBtn.SetActive(false);
		selectLbl.SetActive(false);
		priceLbl.SetActive(false);
		buyBtn.SetActive(false);
		lockIcon.SetActive(false);
	}
}
