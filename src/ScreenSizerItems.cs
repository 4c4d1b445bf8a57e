/*
 * Stretches this object horizontally by the screen's aspect ratio relative to 1.5, once at start.
 */
using UnityEngine;

// Threshold script to detect the aspect ratios of devices and adjust the scaling of scene items accordingly.

public class ScreenSizerItems : MonoBehaviour {

	private float currentRatio;		// Holds the ratio of the current device screen.
	private float standardRatio = 1.5f;	// Holds the standard ratio that the scene/textures have been set up to use.
	private float aspectDelta;		// Holds the value of that will be the multiplier for adjustment.

	// Use this for initialization
	void Start () {
		
		// Check the ratio of the device display and compare it against the ideal.
		currentRatio = ((float)Screen.width / (float)Screen.height);
		// For 1920x1080, 1.778 / 1.5 gives about 1.185, and a 480x320 screen gives exactly 1. Y
		// and z are set to 1, and later screen changes are not tracked.
		aspectDelta = currentRatio / standardRatio;
		
		//change the local scale of the transform & make these items conform to the actual display size
		transform.localScale = new Vector3(aspectDelta,1f,1f);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
