/*
 * Loads the configured level-selection scene when the play button is pressed.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
	public string selectLevelScene;

	public void OnBtnPlay()
	{
		Application.LoadLevel(selectLevelScene);
	}


	void Update()
	{
	}
}
