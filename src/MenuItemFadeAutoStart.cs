/*
 * Starts the required MenuItemFadeIn fading in as soon as this object wakes.
 */
using UnityEngine;

[RequireComponent (typeof(MenuItemFadeIn))]
public class MenuItemFadeAutoStart : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		GetComponent<MenuItemFadeIn>().FadeIn();
	}
}
