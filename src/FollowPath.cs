/*
 * Flies an object along a chain of sphere-collider waypoints using its rigidbody. Entering the
 * current target node's trigger copies that node's settings and restarts two coroutines. One turns
 * toward a random point on the next node's sphere over the rotate duration. The other ramps speed
 * linearly to the target over the acceleration duration. Both rewrite velocity along the current
 * forward direction. Player events drive checkpoint snapshots, death and level resets, and pause,
 * during which both coroutines freeze their clocks. Without a path, the object flies straight with
 * its collider off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FollowPath : MonoBehaviour {


	public float startSpeed = 20.0f;
	public float startRotateDuration = 0.5f;
	public string startAnim = "fly";
	public float startAccelerationDuration = 2.0f;
	public bool isAnimTimeRandom = true;
	
	private Vector3 startPosition;
	private Transform startNode;
	public Transform pathParent;
	private Transform targetNode;
	private float currentSpeed;
	private float currentRotateDuration;
	private float currentAccelerationDuration;
	private float targetSpeed;
	private string currentAnim;
	
	/// <summary>
	/// Instance ID of the last checkpoint handled, so repeated hits on the same checkpoint are
	/// ignored.
	/// </summary>
	private int lastCheckpointID;
	
	/// <summary>
	/// Snapshot taken at activation and at each new checkpoint; Reset restores from it after a
	/// player death.
	/// </summary>
	private Transform savedTargetNode;
	private float savedTargetSpeed;
	private string savedCurrentAnim;
	private Vector3 savedPosition;
	
	/// <summary>
	/// False until a checkpoint has been hit since the last level restart. A player death before
	/// then deactivates the object instead of restoring it.
	/// </summary>
	private bool hasPassedCheckpoint = false;
	
	/// <summary>
	/// Speed held across a pause and restored on resume.
	/// </summary>
	private float savedSpeed;
	private bool isPaused = false;

	/// <summary>
	/// An assigned pathParent wins; otherwise a child named "Path" is used. The first child of
	/// either becomes the start node.
	/// </summary>
	void Awake () {
		
		animation[startAnim].wrapMode = WrapMode.Loop;
		
		startPosition = transform.position;
		
		GameObject player = GameObject.Find ("PlayerCharacter");
		EventProxy eventProxy = null;
		
		if(player) {
			eventProxy = player.GetComponent <EventProxy>();
			
		
			if(!eventProxy) {
				Debug.Log ("FollowPath script could not find EventProxy");
			}  else {
				
				eventProxy.OnLevelReset += RestartLevel;
				eventProxy.OnPlayerDeath += Reset;
				eventProxy.OnPlayerEndlessRunDeath += Reset;
				eventProxy.OnCheckpointHit += OnCheckPoint;
				eventProxy.OnPause += PausedCallback;
				eventProxy.OnResume += ResumeCallback;
			}
		}
		
		if(!pathParent) {
			pathParent = transform.FindChild ("Path");
			
			if(!pathParent) {
				Debug.Log ("FollowPath object can't find it's path. Going pathless");
				// Pathless fallback: a constant velocity of startSpeed along the current facing,
				// with the collider disabled so no node triggers fire.
				rigidbody.velocity = transform.forward * startSpeed;
				PlayAnim (startAnim);
				collider.enabled = false;
			} else {
				startNode = pathParent.GetChild (0);
			}
		} else {
			startNode = pathParent.GetChild (0);
		}
	}
	
	void OnEnable () {
		Activate ();
	}
	
	/// <summary>
	/// Runs on every enable, so each reactivation after a restart or death starts again from the
	/// first child node; a pathless object keeps the flight Awake gave it.
	/// </summary>
	void Activate () {
		
		if(!pathParent)
			return;
		
		targetNode = pathParent.GetChild (0);
		
		savedTargetNode = targetNode;
		savedCurrentAnim = startAnim;
		savedTargetSpeed = startSpeed;
		savedPosition = transform.position;
		
		targetSpeed = startSpeed;
		// currentSpeed comes from the actual velocity rather than from startSpeed, so the
		// acceleration coroutine ramps from whatever speed the object already has.
		currentSpeed = rigidbody.velocity.magnitude;
		currentRotateDuration = startRotateDuration;
		currentAccelerationDuration = startAccelerationDuration;
		currentAnim = startAnim;
		PlayAnim (currentAnim);
		
		if(isAnimTimeRandom)
			animation[currentAnim].normalizedTime = Random.Range (0.0f, 1.0f);
		
		StartCoroutine (RotateToTargetDirection());
		StartCoroutine (AccelerateToTargetSpeed());
	}
	
	/// <summary>
	/// After a player death, jumps back to the checkpoint snapshot, faces the saved node and flies
	/// at the saved target speed at once, with no ramp. Before any checkpoint the object is instead
	/// deactivated, and its next OnEnable starts it again from the first node.
	/// </summary>
	void Reset () {
		
		transform.position = savedPosition;
		transform.LookAt (savedTargetNode);
		targetNode = savedTargetNode;		
		PlayAnim (savedCurrentAnim);
		rigidbody.velocity = transform.forward * savedTargetSpeed;
		
		if(!hasPassedCheckpoint) {
			gameObject.SetActiveRecursively(false);
		}
	}
	
	void RestartLevel() {
		
		transform.position = startPosition;
		
		if(startNode) {
			transform.LookAt(startNode);
			targetNode = startNode;
		}	
		
		PlayAnim (startAnim);
		rigidbody.velocity = transform.forward * startSpeed;
		
		hasPassedCheckpoint = false;
		
		// A level restart always switches the object off. The snapshot fields are then rewound to
		// the start values, so a death before the next checkpoint restores the level-start state.
		gameObject.SetActiveRecursively(false);
		
		//Save as last position in case we pass a checkpoint
		savedPosition = startPosition;
		savedTargetSpeed = savedSpeed = targetSpeed = startSpeed;
		savedTargetNode = startNode;
		savedCurrentAnim = startAnim;
	}
	
	void OnCheckPoint(Checkpoint checkpoint) {
		
		// Compares Unity instance IDs, so two distinct checkpoint components never match even when
		// they share a name.
		int ID = checkpoint.GetInstanceID();
		
		//Ignore several collisions with the same checkpoints
		if(lastCheckpointID == ID)
			return;
		
		lastCheckpointID = ID;
		
		//Save path node and stats for when player dies
		savedPosition = transform.position;
		savedTargetSpeed = targetSpeed;
		savedTargetNode = targetNode;
		savedCurrentAnim = currentAnim;

		//Used when player dies. If false, the object is disabled
		hasPassedCheckpoint = true;
	}
	
	
	void OnTriggerEnter (Collider other) {
		
		// Only the current target counts, so passing through other nodes, or any node after the
		// path has ended, changes nothing.
		if(targetNode && other.transform.GetInstanceID() == targetNode.GetInstanceID()) {
			
			CreaturePathNode node = targetNode.GetComponent <CreaturePathNode>();
			
			// nextNode may be null at the end of the path. Speed still ramps to nextSpeed, but no
			// turn starts, and the target check above matches nothing from then on.
			targetNode = node.nextNode;
			targetSpeed = node.nextSpeed;
			currentRotateDuration = node.rotateDuration;
			currentAccelerationDuration = node.accelerationDuration;
			
			// A clip that is already playing is not restarted, which keeps its current phase.
			if(!animation.IsPlaying (node.animName))
				PlayAnim(node.animName, node.waitForPreviousAnimation);
			
			// Stopping all coroutines cancels any unfinished turn or ramp toward the previous node
			// before new ones start with the new values.
			StopAllCoroutines();
			StartCoroutine(AccelerateToTargetSpeed());
			
			if(targetNode) {
				StartCoroutine(RotateToTargetDirection());
			}
		}
	}
	
	/// <summary>
	/// Cross-fades to the clip over 0.5 seconds, or queues it after the current one when
	/// waitforPreviousAnim is set, and always loops it. A clip missing on the Animation logs an
	/// error and leaves currentAnim unchanged.
	/// </summary>
	void PlayAnim(string animName, bool waitforPreviousAnim = false) {
		
		if(animation) {
			if(animation[animName]) {
				animation.enabled = true;
				
				if(isAnimTimeRandom) {
					animation[animName].normalizedTime = Random.Range (0.0f,1.0f);
				} else {
					animation[animName].normalizedTime = 0.0f;
				}
				
				if(waitforPreviousAnim) {
					animation.CrossFadeQueued (animName, 0.5f);
				} else {
					animation.CrossFade (animName, 0.5f);
				}
				
				animation[animName].wrapMode = WrapMode.Loop;
				currentAnim = animName;
			} else {
				Debug.LogError ("No valid animation on PathNode");
			}
		}
	}
	
	IEnumerator RotateToTargetDirection() {
		
		float timeSpent = 0.0f;
		
		Quaternion startRot = transform.rotation;
		
		// A unit vector times the node's sphere radius picks a random point on that sphere's
		// surface, so followers heading for one node spread apart.
		Vector3 randomPositionInsideTargetNode = Random.onUnitSphere * targetNode.gameObject.GetComponent <SphereCollider>().radius;
		
		Vector3 targetPosition = targetNode.position + randomPositionInsideTargetNode;
		
		Quaternion targetRot = Quaternion.LookRotation(targetPosition-transform.position, Vector3.up);
		
		while(timeSpent < currentRotateDuration) {
			
			if(!isPaused) {
				
				timeSpent += Time.deltaTime;
				
				if(timeSpent > currentRotateDuration)
					timeSpent = currentRotateDuration;
				
				// Example: with a 0.5 second duration, after 0.25 seconds the rotation is halfway
				// between start and target. The clamp above makes the last frame land exactly on
				// the target.
				transform.rotation = Quaternion.Lerp (startRot, targetRot, timeSpent * (1/currentRotateDuration));
				
				//Maintain veloctiy
				rigidbody.velocity = transform.forward * currentSpeed;
			}
			
			yield return null;
		}
		
		// The final snap faces the node's centre, not the random point used during the turn.
		transform.rotation = Quaternion.LookRotation(targetNode.position-transform.position, Vector3.up);
	}
	
	IEnumerator AccelerateToTargetSpeed () {
		
		float difference = targetSpeed - currentSpeed;
		
		if(difference == 0)
			yield break;
		
		// +1 when speeding up, -1 when slowing down.
		float direction = Mathf.Abs(difference) / difference;
		
		float timeSpent = 0.0f;
		
		while(timeSpent < currentAccelerationDuration) {
			
			if(!isPaused) {
				
				timeSpent += Time.deltaTime;
				// Example: going from 20 to 40 over 2 seconds adds 20 * deltaTime / 2, or 10 per
				// second. The last frame can overshoot slightly, which the assignment after the
				// loop corrects.
				currentSpeed += direction * Mathf.Abs(difference) * (Time.deltaTime / currentAccelerationDuration);
				rigidbody.velocity = transform.forward * currentSpeed;
				
			}
			
			yield return null;
		}
		
		currentSpeed = targetSpeed;
		rigidbody.velocity = transform.forward * currentSpeed;
		
		
	}
	
	/// <summary>
	/// Zeroes speed and velocity and disables the Animation, keeping the speed in savedSpeed for
	/// ResumeCallback.
	/// </summary>
	void PausedCallback() {
		
		isPaused = true;
		savedSpeed = currentSpeed;
		currentSpeed = 0;
		rigidbody.velocity = Vector3.zero;
		animation.enabled = false;
		
	}
	
	/// <summary>
	/// Velocity resumes along the current forward direction at the speed held when paused.
	/// </summary>
	void ResumeCallback() {
		isPaused = false;
		currentSpeed = savedSpeed;
		rigidbody.velocity = transform.forward * currentSpeed;
		animation.enabled = true;
	}
	
	/// <summary>
	/// Unsubscribes from the proxy after finding the player again by name; if the player is already
	/// gone, nothing is removed.
	/// </summary>
	void OnDestroy () {
		
		GameObject player = GameObject.Find ("PlayerCharacter");
		EventProxy eventProxy = null;
		
		if(player)
			eventProxy = player.GetComponent <EventProxy>();
		
		if(eventProxy) {
			eventProxy.OnLevelReset -= RestartLevel;
			eventProxy.OnPlayerDeath -= Reset;
			eventProxy.OnPlayerEndlessRunDeath -= Reset;
			eventProxy.OnCheckpointHit -= OnCheckPoint;
			eventProxy.OnPause -= PausedCallback;
			eventProxy.OnResume -= ResumeCallback;
		}
	}
}
