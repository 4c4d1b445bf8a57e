/*
 * Moves an object forward each frame at m_speed times m_direction while looping its fly clip at
 * m_animationSpeed.
 */
using UnityEngine;

public class RandomFlyScript : MonoBehaviour {

	public GameObject	m_flyArea;
	public float 		m_speed;
	public float 		m_animationSpeed;
	public float 		m_direction;		// 1 or -1


	public RandomFlyScript ()
	{
	}
	
	// Use this for initialization
	void Start () {
		animation.CrossFade ("fly");
		animation ["fly"].speed = m_animationSpeed;
	}
	
	// Update is called once per frame
	void Update () {
		// Once the object is farther from the fly area's centre than that area's sphere radius,
		// its forward direction is reversed to send it back.
		if (m_flyArea != null && Vector3.Distance (transform.position, m_flyArea.transform.position) > m_flyArea.GetComponent<SphereCollider> ().radius) {
			transform.forward *= -0.5f;
		}


		transform.position += transform.forward * m_speed * Time.deltaTime * m_direction;
	}
}
