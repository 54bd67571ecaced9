/*
 * Builds a run's score and timers from per-step calls made by the player car and shows them on the
 * HUD. At the end of a run it shows the totals, pays out coins and unlocks levels from an overall
 * score kept in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Stats : MonoBehaviour {
	public GameObject opposingLaneGui;
	public GameObject highSpeedGui;
	public GameObject highScoreLbL;

	[Space(5)]
	public Text scoreTxt;
	public Text opposingLaneTxt;
	public Text highSpeedTxt;
	public Text speedTxt;
	public Text distanceTxt;

	[Space(5)]
	public Text scoreSumTxt;
	public Text opposingLaneSumTxt;
	public Text highSpeedSumTxt;
	public Text distanceSumTxt;
	public Text moneyTxt;


	float score = 0;
	GameDirection gameDirection;
	float curOpposingLane = 0;
	float sumOpposingLane = 0;
	float curHighSpeed = 0;
	float sumHighSpeed = 0;
	bool trackReversed = false;
	float overallScore = 0;

	void Awake(){
		trackReversed = GameObject.FindGameObjectWithTag ("MAIN").GetComponent<GameController> ().trackReversed;
		overallScore = PlayerPrefs.GetFloat("OverallScore", 0);
	}

	public GameDirection GameDirection {
		set { gameDirection = value; }
	}

	/// <summary>
	/// Above 85 km/h, score grows at speed*0.12*tier per second and the streak timer runs; 100 km/h
	/// at tier 1 adds 12 per second. From 60 to 85 the rate halves and the streak resets, but its
	/// panel stays shown. At 60 or below the panel hides.
	/// </summary>
	public void CalcHighSpeed(float carSpeed, float tier){
		if(carSpeed > 85){
			curHighSpeed += Time.deltaTime;
			sumHighSpeed += Time.deltaTime;
			score += Time.deltaTime * carSpeed * 0.12f * tier;
			highSpeedGui.SetActive(true);
			highSpeedTxt.text = curHighSpeed.ToString("0.0") + "  s";
		} else if(carSpeed > 60){
			curHighSpeed = 0;
			score += Time.deltaTime * carSpeed * 0.06f * tier;
			highSpeedTxt.text = curHighSpeed.ToString("0.0") + "  s";
		} else {
			curHighSpeed = 0;
			highSpeedGui.SetActive(false);
		}
	}

	/// <summary>
	/// Counts only above 60 km/h. With RR any x counts; RF counts only x &lt; 0 and FR only x &gt;
	/// 0, each mirrored on a reversed track.
	/// </summary>
	public void CalcOpposingLane(float carSpeed, float posX){
		if(carSpeed > 60){
			if(gameDirection == GameDirection.RF){
				if((posX < 0 && !trackReversed) || (posX > 0 && trackReversed)){
					ShowOpposingLane();
				} else {
					HideOpposingLane();
				}
			} else if(gameDirection == GameDirection.RR){
				ShowOpposingLane();
		 	} else if(gameDirection == GameDirection.FR){
		 		if((posX > 0 && !trackReversed) || (posX < 0 && trackReversed)){
		 			ShowOpposingLane();
		 		} else {
		 			HideOpposingLane();
		 		}
		 	}
		} else {
			HideOpposingLane();
		}
	}

	void ShowOpposingLane(){
		// Ten points per second, whatever the tier; the label shows the streak before this step's
		// time is added.
		score += Time.deltaTime * 10;
		opposingLaneGui.SetActive(true);
		opposingLaneTxt.text = curOpposingLane.ToString("0.0") + "  s";
		curOpposingLane += Time.deltaTime;
		sumOpposingLane += Time.deltaTime;
	}

	void HideOpposingLane(){
		curOpposingLane = 0;
		opposingLaneGui.SetActive(false);
	}

	public void CalcScores(float carSpeed, float tier){
		if(carSpeed > 40){
			// Above 40 km/h adds 10*tier per second. At 100 km/h, tier 1, in the opposing lane,
			// the three calls together add 32 per second.
			score += Time.deltaTime * 10 * tier;
		}
		scoreTxt.text = score.ToString("0.");
	}

	public void ShowSumStats(){
		if(HighScore()){
			highScoreLbL.SetActive(true);
		}

		scoreSumTxt.text = score.ToString("0.");
		opposingLaneSumTxt.text = sumOpposingLane.ToString("0.00") + "  s";
		highSpeedSumTxt.text = sumHighSpeed.ToString("0.00") + "  s";
		distanceSumTxt.text = distanceTxt.text;
		// Coins are three quarters of the score, floored, so 1000 points pays 750. Each call pays
		// out and adds to OverallScore again.
		int money = Mathf.FloorToInt(score * 0.75f);
		moneyTxt.text = money.ToString("0.");

		GameObject.FindGameObjectWithTag ("MAIN").GetComponent<PlayerMoney>().AddMoney(money, false);

		overallScore += score;
		PlayerPrefs.SetFloat("OverallScore", overallScore);

		// The thresholds are checked separately, so passing 15000 also sets the Forest and Desert
		// flags.
		if(overallScore > 15000){
			PlayerPrefs.SetInt(GameLevel.Snow + "_Open", 1);
		}
		if(overallScore > 7000){
			PlayerPrefs.SetInt(GameLevel.Forest + "_Open", 1);
		}
		if (overallScore > 2100){
			PlayerPrefs.SetInt(GameLevel.Desert + "_Open", 1);
		}

	}

	bool HighScore(){
		var level = GameObject.FindGameObjectWithTag ("MAIN").GetComponent<GameController>().CurGameLevel;
		var highScore = PlayerPrefs.GetFloat(level + "_Score", 0);

		// Saves the new best as a side effect, under the level_Score key the level-select screen
		// reads.
		if(score > highScore){
			PlayerPrefs.SetFloat(level + "_Score", score);
			return true;
		} else return false;
	}
}
