using UnityEngine;

public class GiantTrigger : MonoBehaviour {

	public GameObject giant;

	public GiantTrigger ()
	{
	}
	
	public void Start () {
		giant.SetActiveRecursively (false);
	}
	
	void OnTriggerEnter (Collider other) {
		
		Debug.Log ("Enable Giant");

		// Layer 20 is checked as the player's layer; other colliders only log.
		if(other.gameObject.layer == 20){		// Enable the giant when the player triggers the events
			giant.SetActiveRecursively(true);
		}
	}
}
