/*
 * Attaches an entering Player-tagged object to m_newSpline. With m_removeSpline set, it instead
 * detaches the object only when it is on that same spline, and switches its physics to forward
 * movement. Objects without PlayerSpline are ignored.
 */
using UnityEngine;

public class NewSplineTrigger : MonoBehaviour {
	public Spline m_newSpline;
	public bool m_removeSpline = false;
	
	void OnCollisionEnter(Collision collision) {
		Debug.Log(collision);
	}
	void OnTriggerEnter(Collider other){
		if(other.tag == "Player"){
			PlayerSpline splineScript = other.gameObject.GetComponent<PlayerSpline>();
			PlayerState state = other.gameObject.GetComponent<PlayerState>();
			if(splineScript){
				if(!m_removeSpline){
					state.m_attachedToSpline = true;
					splineScript.spline = m_newSpline;
				} else if(splineScript.spline == m_newSpline){
					PlayerPhysics physics = other.gameObject.GetComponent<PlayerPhysics>();
					state.m_attachedToSpline = false;
					splineScript.spline = null;
					physics.SetMovementForward();
				}
			}
				
		}
	}
	
}
