/*
 * Child of a runner segment: when the object named PlayerCharacter enters, it tells the player's
 * EventProxy and removes the parent segment.
 */
using UnityEngine;

public class EndlessSegmentLeaveTrigger : MonoBehaviour {

	EndlessRunnerSegment m_parentSegment;
	
	// Use this for initialization
	void Start () {
	
		m_parentSegment = transform.parent.GetComponent<EndlessRunnerSegment>();
	}
	
	void OnTriggerEnter (Collider other) {
		if(other.name == "PlayerCharacter") {
			other.gameObject.GetComponent<EventProxy>().TriggerLeftSegment();
			m_parentSegment.Remove();
		}
	}
}
