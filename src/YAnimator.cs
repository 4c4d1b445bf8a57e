/*
 * Bobs the object up and down around its start position by yOffset × sin(passedTime). passedTime
 * grows by speed radians per second.
 */
using UnityEngine;

public class YAnimator : MonoBehaviour {

	public float passedTime;
	public float yOffset;
	public float speed;

	Vector3 normalPosition;

	// Use this for initialization
	void Start () 
	{
		normalPosition = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		passedTime += Time.deltaTime * speed;

		this.transform.position = normalPosition + Vector3.up * yOffset * Mathf.Sin(passedTime);
	}
}
