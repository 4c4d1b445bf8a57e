/*
 * Wraps a nested enum of seven play, stop, fade and loop modes.
 */
using UnityEngine;

public class Enumerations : MonoBehaviour {
	
	public enum Effector 
	{ 
		PLAY, 
		STOP, 
		FADE_IN, 
		FADE_OUT, 
		LOOP_WITH_FADE_IN, 
		LOOP_WITH_FADE_OUT, 
		LOOP 
	}
	
}
