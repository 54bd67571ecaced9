/*
 * Fades the Image toward opaque until showLogoDelay seconds pass, then back toward transparent.
 * Once alpha falls to 0.01 it loads nextLevelName, if a name is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenFader : MonoBehaviour {
	public string nextLevelName;
	Image image;
	public float fadeSpeed = 1.5f;

	public float showLogoDelay = 5f;

	Color32 colorTransparent = new Color32(0xff, 0xff, 0xff, 0);
	Color32 colorOpaque = new Color32(0xff, 0xff, 0xff, 0xff);

	bool up = true;



	void Awake(){
		image = GetComponent<Image>();
		image.color = colorTransparent;

		Invoke("ShowLogo", showLogoDelay);
	}

	void ShowLogo(){
		up = false;
	}

	void Update () {
		if(up){
			// Lerping from the current colour by fadeSpeed*dt each frame nears the target ever
			// more slowly rather than linearly.
			image.color = Color32.Lerp(image.color, colorOpaque, fadeSpeed * Time.deltaTime);
		} else {
			image.color = Color32.Lerp(image.color, colorTransparent, fadeSpeed * Time.deltaTime);
			if(image.color.a <= 0.01f && nextLevelName != null && !nextLevelName.Equals(string.Empty)){
				Application.LoadLevel(nextLevelName);
			}
		}
	}
}
