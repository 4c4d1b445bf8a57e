/*
 * Moves a scenery piece, in its parent's local space, to a target lowered by a random amount from
 * m_baseTargetPosition, either at once or by travelling there, and can hide or show it. Start
 * stores the placed local position. Reset returns the piece there and restores the base target, so
 * each spawn lowers from the base and not from the last draw. The owning runner segment calls
 * SpawnSegment on one piece, Hide on the others, and Reset on all of them when it unspawns.
 */
using UnityEngine;
using System.Collections;

public class EndlessScenerySegment : MonoBehaviour {
	
	/// top of the spawning range
	public Vector3 m_baseTargetPosition;
	private Vector3 m_targetPosition;
	
	public float m_moveSpeed = 70f;
	
	public float m_randomVerticalVarianceInTargetPosition = 6f;
	
	private float m_offscreenRadius;
	
	
	private Vector3 m_startPosition;
	
	// Use this for initialization
	void Start () {
		m_startPosition = transform.localPosition;
		m_targetPosition = m_baseTargetPosition;
	}
	
	/// Initialize and move it into position
	public void SpawnSegment (bool immediately) {
		foreach(Renderer renderer in GetComponentsInChildren<Renderer>()) {
			renderer.enabled = true;
		}
		
		// With the default 6 the target drops by 0 to 6 units; e.g. a draw of 2.5 turns a base y
		// of 10 into 7.5.
		float verticalRandom = Random.Range(0f, m_randomVerticalVarianceInTargetPosition);
		
		m_targetPosition.y -= verticalRandom;
		
		if(immediately) {
			GoToPositionImmediately();
		}
		else {
			StartCoroutine(TransitionToPosition());
		}
	}
	
	private Vector3 GetRandomOffscreenPosition () {

		m_offscreenRadius = 50f;
		

		Vector3 targetPosition = EndlessLevelGenerator.CurrentPathEndConnection.position;
		m_targetPosition.y -= m_offscreenRadius;
		
		return targetPosition;
	}
	
	private void GoToPositionImmediately () {
		transform.localPosition = m_targetPosition;
	}
	
	public void Reset () {
		transform.localPosition = m_startPosition;
		m_targetPosition = m_baseTargetPosition;
	}
	
	IEnumerator TransitionToPosition () {
		Vector3 direction = m_targetPosition - transform.localPosition;
		
		float currentSqrDistance = (m_targetPosition - transform.localPosition).sqrMagnitude;
		float previousSqrDistance = currentSqrDistance;
		
		// Travels at m_moveSpeed until within about 1.41 units (squared distance 2), then snaps;
		// the direction only changes when the distance grows.
		while(currentSqrDistance > 2f) {
			previousSqrDistance = currentSqrDistance;
			
			transform.localPosition += direction.normalized * Time.deltaTime * m_moveSpeed;
			
			currentSqrDistance = (m_targetPosition - transform.localPosition).sqrMagnitude;
			// it's actually moving away, so re-aim, because that means we've overshot the target
			
			
			if(currentSqrDistance > previousSqrDistance) {
				direction = m_targetPosition - transform.localPosition;
			}
			
			yield return null;
			
		}
		transform.localPosition = m_targetPosition;
	}
	
	/// <summary>
	/// Only the renderers are switched off; the object stays active.
	/// </summary>
	public void Hide () {
		foreach(Renderer renderer in GetComponentsInChildren<Renderer>()) {
			renderer.enabled = false;
		}
	}
}
