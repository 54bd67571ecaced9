/*
 * Turns player input into throttle, brake and steering values for other code to read. Throttle,
 * brake and the steering buttons arrive through the write-only properties. Steering comes either
 * from the device's tilt or from those buttons, depending on the saved control type, which Awake
 * also passes to GUIController so it shows the matching on-screen controls.
 */
using UnityEngine;

[System.Serializable]
public class Accelerometer
{
	public float response = 100;
	public bool smooth;
	public float smoothTime = 0.5f;
	public bool keepDirection;
}

public class InputController : MonoBehaviour 
{
	public bool Accelerate {
		set { accelerate = value; }
	}
	
	public bool Brake {
		set { brake = value; }
	}
	
	public bool LeftSteer {
		set { leftSteer = value; }
	}
	
	public bool RightSteer {
		set { rightSteer = value; }
	}
	
	public float SteerValue {
		get {
			if (typeControl == ControlType.Accelerometer) {
				// Tilt is doubled and not clamped, with a dead zone: x = 0.03 gives 0.06, which
				// rounds down to 0; x = 0.2 gives 0.4; x = 0.6 gives 1.2.
				steerValue = Input.acceleration.x * 2f;
				if (Mathf.Abs(steerValue) < 0.07f) {
					steerValue = 0;
				}
			} else if (typeControl == ControlType.Buttons) {
				// Left wins when both buttons are held, and buttons steer only half as far as 1.
				if (leftSteer) {
					steerValue = -0.5f;
				} else if (rightSteer) {
					steerValue = 0.5f;
				} else {
					steerValue = 0;
				}
			}
			return steerValue;
		}
	}

	public float BrakeValue {
		get { 
			brakeValue = brake ? -1 : 0;
			brakeValue = Mathf.Clamp(brakeValue, -1f, 0f);
			return brakeValue;
		}
	}

	public float AccelValue {
		get {
			accelValue = accelerate ? 1f : 0;
			accelValue = Mathf.Clamp01(accelValue);
			return accelValue;
		}
	}

	private ControlType typeControl;
	private bool accelerate;
	private bool brake;
	private bool leftSteer;
	private bool rightSteer;
	
	private float brakeValue; // -1, 0
	private float steerValue; // -1, 0, 1
	private float accelValue; // 0, 1

	void Awake()
	{
		// An out-of-range value falls back to Accelerometer and is saved. It is handed over in
		// Awake so GUIController's Start can read it.
		typeControl = (ControlType)PlayerPrefs.GetInt("ControlType", (int)ControlType.Accelerometer);
		if (typeControl > ControlType.Buttons) {
			typeControl = ControlType.Accelerometer;
			PlayerPrefs.SetInt("ControlType", (int)typeControl);
		}

		FindObjectOfType<GUIController>().typeControl = typeControl;
	}
}
