/*
 * Picks a focus mode for the AR camera. It tries continuous autofocus, then triggered autofocus,
 * then normal focus, and keeps the first mode the device accepts. It retries every frame until one
 * is accepted, and starts over when the app resumes or regains focus.
 */
using UnityEngine;
using Vuforia;

public class ARCamera : MonoBehaviour
{

	public static ARCamera instance;


	bool successSet = false;

	/// <summary>
	/// Latched once any focus call succeeds; OnApplicationPause and OnApplicationFocus clear it so
	/// the mode is applied again.
	/// </summary>
	bool isSet = false;

	void Awake ()
	{
		instance = this;
	}

	void Update ()
	{
		// If all three modes are refused, nothing is latched and the whole sequence runs again
		// next frame.
		if (!isSet) {
			successSet = CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
			if (successSet) {
				isSet = true;
				return;
			}
			successSet = CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_TRIGGERAUTO);
			if (successSet) {
				isSet = true;
				return;
			}
			successSet = CameraDevice.Instance.SetFocusMode (CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
			if (successSet) {
				isSet = true;
				return;
			}
		}
	}

	void OnApplicationPause (bool paused)
	{
		if (!paused) {
			isSet = false;
			successSet = false;
		}
	}
	void OnApplicationFocus (bool hasFocus)
	{
		if (hasFocus) {
			isSet = false;
			successSet = false;
		}
	}
}
