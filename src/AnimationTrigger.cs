/*
 * Cross-fades a named animation when anything enters this trigger, either on an assigned object
 * or, in parent mode, on each of its direct children.
 */
using UnityEngine;

public class AnimationTrigger : MonoBehaviour {
	public GameObject objectToTrigger;
	public string animationToTrigger;
	public bool isParentObject;
	
	/// <summary>
	/// An object is skipped silently if it is inactive, has no Animation component, or the clip
	/// name is empty.
	/// </summary>
	void PlayAnimation(GameObject obj) {
		if (obj.active) {
			Animation anim = obj.GetComponent<Animation>();
			if (anim && animationToTrigger != string.Empty) {
				anim.CrossFade(animationToTrigger);
			}
		}
	}
	
	void OnTriggerEnter(Collider other) {
		if (objectToTrigger != null) {
			if (isParentObject) {
				// In parent mode the children of objectToTrigger are animated instead of the
				// object itself.
				foreach (Transform t in objectToTrigger.transform) {
					PlayAnimation(t.gameObject);
				}
			} else {
				PlayAnimation(objectToTrigger);
			}
		} else {
			Debug.LogWarning("Animation trigger does not have an object to trigger");
		}
	}
}
