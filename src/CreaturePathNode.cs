/*
 * Holds waypoint data that a path follower adopts on reaching this node: the next target, speed,
 * turn and acceleration durations, and animation.
 */
using UnityEngine;

[RequireComponent (typeof (SphereCollider))]
public class CreaturePathNode : MonoBehaviour{

	public Transform nextNode;

	public float nextSpeed = 40.0f;
	public float rotateDuration = 1.0f;
	public float accelerationDuration = 2.0f;
	public string animName;
	public bool waitForPreviousAnimation;


	void OnDrawGizmos() {

		Gizmos.DrawIcon(transform.position, "Source Images/pathgizmo.png", false);
	}
}
