/*
This portion of test code will need to disable all of the child tutorial sprites,
search for tutorial triggers, if they're enabled, figure out what they are,
set the relevant child sprite to be enabled, and smile
*/

using UnityEngine;
using System;

public class ActiveTutorialSpriteHelper : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		// Every child sprite starts hidden; only sprites matched by an active trigger are turned
		// back on below.
		foreach(Transform child in transform) 
			child.gameObject.active = false;
			
		GameObject triggers = GameObject.Find("Tutorial Triggers");
		
		// Without a Tutorial Triggers object this helper deactivates itself and shows nothing.
		if(!triggers){
			gameObject.active = false;
			print ("Exiting ActiveTutorialSpriteHelperEarly");
			return;
		}
		
		// Names are checked in this order, so a trigger named with both Glide and Jump shows only
		// Glide; several active triggers can enable several sprites.
		foreach (Transform child in triggers.transform){
			if(child.gameObject.active){
				if(child.name.Contains("Glide")){
					SetActive("Glide");
				} else if(child.name.Contains("Jump")){
					SetActive("Jump");
				} else if(child.name.Contains("Phase")){
					SetActive("Phase");
				} else if(child.name.Contains("Run")){
					SetActive("Run");
				} else if(child.name.Contains("Slide")){
					SetActive("Slide");
				}
			}
		}
		
	}
	
	/// <summary>
	/// Enables every child whose name contains the text, so more than one sprite can match.
	/// </summary>
	void SetActive(String name){
		print ("Setting Active " + name);
		foreach(Transform child in transform){
			if(child.name.Contains(name))
				child.gameObject.active = true;
		}
	}
}
