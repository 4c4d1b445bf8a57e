/*
 * Turns on an assigned object, with its children, whenever anything enters this trigger.
 */
using UnityEngine;

public class ActivateScript : MonoBehaviour {
	public GameObject objectToActivate;  
	void OnTriggerEnter() {
		if (objectToActivate) {
			objectToActivate.SetActiveRecursively(true);
		} else {
			Debug.LogWarning("No object to be activated");
		}
	}
}
