/*
 * Spins this object about rotationAxis at speed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateFanScript : MonoBehaviour {

	public Vector3 rotationAxis;
	public float speed;

	// Use this for initialization
	void Start () {
	} // Start
	
	// Update is called once per frame
	void Update () {
		transform.Rotate( rotationAxis, speed * Time.deltaTime );
	} // Update
} // RotateFanScript
