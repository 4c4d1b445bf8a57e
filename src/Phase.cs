/*
 * Shows or hides a phase obstacle by toggling its collider and its laser object. An object whose
 * name contains "Positive" is on while the player is in the positive phase, and any other object
 * is on while the player is not. Reset resyncs from PlayerState at start, on respawn and on level
 * reset. Each phase-change event just flips the current state.
 */
using UnityEngine;

public class Phase : MonoBehaviour {
	public bool phaseOn;
	EventProxy playerEventProxy;
	PlayerState playerState;
	public GameObject m_laser;
	
	// Use this for initialization
	void Start () {
		GameObject player = GameObject.Find("PlayerCharacter");
		if(player != null)
		{
			playerEventProxy = player.GetComponent<EventProxy>();
			if(playerEventProxy != null) {
				playerEventProxy.OnChangePhase += PhaseSwap;
				playerEventProxy.OnRespawn += Reset;
				playerEventProxy.OnLevelReset += Reset;
			}
			playerState = player.GetComponent<PlayerState>();
		}
		Reset();
	}
	void Reset() {
		if(name.Contains("Positive")) {
			phaseOn = playerState.m_onPositivePhase;
		} else {
			phaseOn = !playerState.m_onPositivePhase;
		}
		if(phaseOn) {
			if(collider) {
				collider.enabled = true;
			}
			m_laser.active = true;
		} else {
			if(collider) {
				collider.enabled = false;
			}
			m_laser.active = false;
		}
	}

	void PhaseSwap() {
		// Flipping instead of reading PlayerState relies on the state having stayed in sync since
		// the last Reset.
		phaseOn = !phaseOn;
		if(phaseOn) {
			if(collider) {
				collider.enabled = true;
			}
			m_laser.active = true;
		} else {
			if(collider) {
				collider.enabled = false;
			}
			m_laser.active = false;
		}
	}
	
	void OnDestroy(){
		if(playerEventProxy)
		{
			playerEventProxy.OnChangePhase -= PhaseSwap;
			playerEventProxy.OnRespawn -= Reset;
			playerEventProxy.OnLevelReset -= Reset;
		}
	}
}
