using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class GUIController : MonoBehaviour
{
	public GameObject pauseBtn;
	public GameObject pauseGui;
	public GameObject controlTypeAccelGui;
	public GameObject controlTypeBtnsGui;
	public GameObject playerLoseGui;
	public Text playerLoseMsg;

	[HideInInspector]
	public ControlType typeControl;
	private GameObject curControlGui;

	public Text moneyTxt;
	Color moneyColor;
	int flashes;

	void Start()
	{
		if (typeControl == ControlType.Accelerometer) {
			curControlGui = controlTypeAccelGui;
		} else if (typeControl == ControlType.Buttons) {
			curControlGui = controlTypeBtnsGui;
		}
		// typeControl is written by InputController.Awake, and Awake runs before any Start in the
		// scene.
		curControlGui.SetActive(true);
	}

	public void Pause(bool pause)
	{
		pauseBtn.SetActive(!pause);
		pauseGui.SetActive(pause);
		// The steering controls are hidden while paused, so they cannot be pressed under the pause
		// menu.
		curControlGui.SetActive(!pause);
    }

	public void ShowMoney(string message)
	{
		if (moneyTxt) {
			moneyTxt.text = message;
		}
	}

	public void ShowMoney(string message, Color clr)
	{
		if (moneyTxt) {
			moneyTxt.text = message;
			StartCoroutine("ChangeColor", clr);
		}
	}

	public void ShowPlayerLose(string msg)
	{
		playerLoseMsg.text = msg;
		playerLoseGui.SetActive(true);
	}

	/// <summary>
	/// Restores the color from before the first of overlapping flashes when the last one ends.
	/// WaitForSeconds counts scaled time, so the restore stalls while the game is paused.
	/// </summary>
	IEnumerator ChangeColor(Color clr)
	{
		if (flashes++ == 0) {
			moneyColor = moneyTxt.color;
		}
		moneyTxt.color = clr;
		yield return new WaitForSeconds(1f);
		if (--flashes == 0) {
			moneyTxt.color = moneyColor;
		}
	}
}
