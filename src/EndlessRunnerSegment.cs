/*
 * Places a track segment at the current end of the path and passes the path end on to it. Init
 * stores the rating and picks a yaw from the generator's shared orientation. SpawnSegment turns
 * the segment, lines its start connection up with EndlessLevelGenerator.CurrentPathEndConnection
 * and moves that shared end to its own end connection. Placement is either instant or a drop from
 * above that keeps re-aiming at the connection. Remove waits m_unspawnTime seconds of unpaused
 * time, parks the segment far away, resets its scenery and hands it back to the generator.
 */
using UnityEngine;
using System.Collections;

public class EndlessRunnerSegment : MonoBehaviour {
	
	/// <summary>
	/// Looked up in Start or Init, whichever runs first; UnspawnSegment reads its pause flag and
	/// gives the segment back to it.
	/// </summary>
	private EndlessLevelGenerator m_generator;
	/// <summary>
	/// Static, so every segment shares one lookup of the "Platforms" object, which SpawnSegment
	/// makes the parent.
	/// </summary>
	private static GameObject PlatformParent;
	
	public float m_moveSpeed = 20f;
	public float m_unspawnTime = 3f;
	
	
	private int m_rating = 0;
	public Transform m_startConnection;
	public Transform m_endConnection;
	
	private Transform m_target;
	private Vector3 m_targetPosition;
	protected Vector3 m_targetOrientation;
	
	
	
	/// <summary>
	/// Set in Start to the world distance from screen centre to 10% past the right edge;
	/// GetRandomOffscreenPosition replaces it with 20.
	/// </summary>
	private float m_offscreenRadius;
	
	/// <summary>
	/// World offset from the pivot to the start connection; subtracting it from a connection point
	/// gives the pivot position that puts the start connection on that point.
	/// </summary>
	private Vector3 m_offsetFromStartConnection;
	
	public EndlessScenerySegment[] m_sceneryPieces;
	
	
	// Use this for initialization
	void Start () {
		if(!m_generator) {
			m_generator = (EndlessLevelGenerator)FindObjectOfType(typeof(EndlessLevelGenerator));
			if(!m_generator)
				Debug.LogWarning("No EndlessLevelGenerator in the scene");
		}
		if (!PlatformParent) {
			PlatformParent = GameObject.Find("Platforms");
			if(!PlatformParent)
				Debug.LogWarning("No Platform Parent object in the scene");
		}
		
		m_offsetFromStartConnection = m_startConnection.transform.position - transform.position;
		
		if (Camera.mainCamera) {
			Vector3 screenMiddle = Camera.mainCamera.ViewportToWorldPoint(new Vector3(.5f,.5f,0));
			
			Vector3 viewportRight = Camera.mainCamera.ViewportToWorldPoint(new Vector3(1.1f, .5f, 0));
			
			
			m_offscreenRadius = viewportRight.x - screenMiddle.x;
		}
	}
	
	
	public void Reset () {
		StopAllCoroutines();
		transform.position = new Vector3(1000f, 1000f, 1000f);
	}
	
	
	public int GetRating() {
		return m_rating;
	}
	
	public virtual void Init (int rating) {
		m_rating = rating;
		
		if(!m_generator) {
			m_generator = (EndlessLevelGenerator)FindObjectOfType(typeof(EndlessLevelGenerator));
			if(!m_generator)
				Debug.LogWarning("No EndlessLevelGenerator in the scene");
		}
		if (!PlatformParent) {
			PlatformParent = GameObject.Find("Platforms");
			if(!PlatformParent)
				Debug.LogWarning("No Platform Parent object in the scene");
		}
		
		
		
		// Without a generator the yaw keeps its previous value; FORWARD is 0, LEFT 270, BACK 180
		// and RIGHT 90 degrees about Y.
		if(m_generator) {
			switch(EndlessLevelGenerator.CurrentOrientation) {
				case EndlessLevelGenerator.Orientation.FORWARD:
					m_targetOrientation = Vector3.zero; //orientation would be the standard 0,0,0
					break;
				case EndlessLevelGenerator.Orientation.LEFT:
					m_targetOrientation = new Vector3(0f, 270f, 0f);
					break;
				case EndlessLevelGenerator.Orientation.BACK:
					m_targetOrientation = new Vector3(0f, 180f, 0f);
					break;
				case EndlessLevelGenerator.Orientation.RIGHT:
					m_targetOrientation = new Vector3(0f, 90f, 0f);
					break;
			}
		}
		
	}
	
	
	
	public void SpawnSegment (bool immediately) {
		ActivateRandomScenerySegment(immediately);
		transform.localEulerAngles = m_targetOrientation;
		
		m_target = EndlessLevelGenerator.CurrentPathEndConnection;
		
		// Measured again after the rotation above, because turning the segment moves its start
		// connection relative to the pivot.
		m_offsetFromStartConnection = m_startConnection.transform.position - transform.position;
		
		// E.g. path end at (0,0,50) with the start connection 5 units behind the pivot, so an
		// offset of (0,0,-5), gives a target of (0,0,55).
		m_targetPosition = m_target.position - m_offsetFromStartConnection;
		
		if(immediately) {
			GoToPositionImmediately();
		}
		else {
			// Starts 20 units straight above the current path end so the segment drops into place.
			Vector3 startPosition = GetRandomOffscreenPosition();
			
			transform.position = startPosition;
			
			StartCoroutine(TransitionToPosition());
		}
		
		// Moved on at once, even while the drop runs, so the next segment aims at this segment's
		// end connection, which still moves with it.
		EndlessLevelGenerator.CurrentPathEndConnection = m_endConnection;
		
		transform.parent = PlatformParent.transform;
	
		
	}
	
	private Vector3 GetRandomOffscreenPosition () {
		// spawns above the end of the path so it drops into place
		
		m_offscreenRadius = 20f;
		
		Vector3 targetPosition = EndlessLevelGenerator.CurrentPathEndConnection.position;
		targetPosition.y += m_offscreenRadius;
		
		return targetPosition;
	}
	
	private void GoToPositionImmediately () {
		transform.position = m_targetPosition;
	}
	
	
	/// <summary>
	/// Moves in a straight line at m_moveSpeed until within about 0.45 units (squared distance
	/// 0.2), then snaps onto the target.
	/// </summary>
	IEnumerator TransitionToPosition () {
		Vector3 direction = m_targetPosition - transform.position;
		
		float currentSqrDistance = (m_targetPosition - transform.position).sqrMagnitude;
		float previousSqrDistance = currentSqrDistance;
		
		while(currentSqrDistance > 0.2f) {
			previousSqrDistance = currentSqrDistance;
			
			// The target connection may itself still be moving, for example on a segment that is
			// still dropping, so the goal is recomputed every frame.
			if(m_target.position - m_offsetFromStartConnection != m_targetPosition) {
				m_targetPosition = m_target.position - m_offsetFromStartConnection;
					
				direction = m_targetPosition - transform.position;
			}
				
			transform.Translate(direction.normalized * Time.deltaTime * m_moveSpeed, Space.World);
			
			currentSqrDistance = (m_targetPosition - transform.position).sqrMagnitude;
			// it's actually moving away, so re-aim, because that means we've overshot the target
			
			
			if(currentSqrDistance > previousSqrDistance) {
				m_targetPosition = m_target.position - m_offsetFromStartConnection;
				
				direction = m_targetPosition - transform.position;
			}
			
			yield return null;
			
		}
		// Snapping removes the small leftover gap, so the start connection sits exactly on the
		// previous end.
		transform.position = m_targetPosition;
	}
	
	public virtual void Remove () {
		StopAllCoroutines();
		
		StartCoroutine(UnspawnSegment());
	}
	
	
	/// <summary>
	/// Time only counts while the generator is not paused, so a pause delays removal.
	/// </summary>
	IEnumerator UnspawnSegment () {
		
		float time = 0f;
		
		while(time < m_unspawnTime) {
			if(!m_generator.m_isPaused) {
				time += Time.deltaTime;
			}
			yield return null;
		}
		
		
		
		
		transform.position = new Vector3(10000f, 10000f, 10000f);
		
		
		foreach(EndlessScenerySegment scenery in m_sceneryPieces) {
			scenery.Reset();
		}
		
		m_generator.RemoveSegment(this);
		
	}
	
	
	/// <summary>
	/// Shows exactly one randomly chosen scenery piece and hides the rest; an empty array does
	/// nothing.
	/// </summary>
	private void ActivateRandomScenerySegment(bool immediately) {
		if(m_sceneryPieces.Length == 0) {
			return;
		}
		
		int randomIndex = Random.Range(0, m_sceneryPieces.Length);
		
		for(int ii = 0; ii < m_sceneryPieces.Length; ii++) {
			if(ii == randomIndex) {
				m_sceneryPieces[ii].SpawnSegment(immediately);
			}
			else {
				m_sceneryPieces[ii].Hide();
			}
		}
	}
	
}
