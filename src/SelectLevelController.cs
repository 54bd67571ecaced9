/*
 * Leads the player through three panels: mode, then level, then direction. Each choice is saved to
 * PlayerPrefs as GameMode, GameLevel or GameDirection, and the last one loads the loading scene.
 * Back buttons step one panel back; from the modes panel they return to the menu scene.
 */
using UnityEngine;
using UnityEngine.UI;


public class SelectLevelController : MonoBehaviour {
	public string menuScene;
	public string loadingScene;
	public GameObject panelLevels;
	public GameObject panelModes;
	public GameObject panelDirection;
	public GameObject loadingGui;
	public Button[] lvlsBtn;
	public Image[] lvlsLock;
	public Text[] highScore;

	void Start () {
		ShowPanelModes();
		ShowHighScore();
		loadingGui.SetActive(false);
	}

	public void OnBtnBackLevels(){
		ShowPanelModes();
	}
	public void OnBtnBackModes(){
		panelModes.SetActive(false);
		loadingGui.SetActive(true);
		Application.LoadLevel(menuScene);
	}
	public void OnBtnBackDirection(){
		ShowPanelLevels();
	}

	void ShowPanelLevels(){
		panelModes.SetActive(false);
		panelDirection.SetActive(false);
		panelLevels.SetActive(true);
		CheckForLock();
	}

	void ShowPanelModes(){
		panelLevels.SetActive(false);
		panelModes.SetActive(true);
		panelDirection.SetActive(false);
	}

	void ShowPanelDirection(){
		panelLevels.SetActive(false);
		panelModes.SetActive(false);
		panelDirection.SetActive(true);
	}

	public void OnBtnLevel(int level){
		PlayerPrefs.SetInt("GameLevel", level);
		ShowPanelDirection();
	}

	public void OnBtnMode(int mode){
		PlayerPrefs.SetInt("GameMode", mode);
		ShowPanelLevels();
	}

	public void OnBtnDirection(int direction){		
		PlayerPrefs.SetInt("GameDirection", direction);
		Application.LoadLevel(loadingScene);
	}

	/// <summary>
	/// Index i is cast to GameLevel, so highScore must follow the enum's order. The key is the one
	/// Stats.HighScore writes.
	/// </summary>
	void ShowHighScore(){
		for(int i=0; i<highScore.Length; i++){
			GameLevel level = (GameLevel)i;			
			highScore[i].text = PlayerPrefs.GetFloat(level + "_Score", 0).ToString("0.");
		}

	}

	/// <summary>
	/// The first level is always open. The others open once Stats.ShowSumStats has set their _Open
	/// preference to 1, so lvlsBtn and lvlsLock must be index-aligned with GameLevel.
	/// </summary>
	void CheckForLock(){
		lvlsBtn[0].interactable = true;
		lvlsLock[0].enabled	= false;

		for(int i=1; i<lvlsBtn.Length; i++){
			GameLevel level = (GameLevel)i;
			var open = PlayerPrefs.GetInt(level + "_Open", 0);
			if(open == 1){
				lvlsBtn[i].interactable = true;
				lvlsLock[i].enabled	= false;
			} else {
				lvlsBtn[i].interactable = false;
				lvlsLock[i].enabled	= true;
			}
		}
	}

}
