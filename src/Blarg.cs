using UnityEngine;

/// <summary>
/// Walks forward every frame and switches to attack inside m_radius of the target.
/// </summary>
public class Blarg : MonoBehaviour {

	public GameObject 	m_objectToGoTo;
	public float 		m_radius;
	public float 		m_speed;

	public Blarg ()
	{
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		animation.CrossFade("walk");
		transform.Translate (Vector3.forward * m_speed * Time.deltaTime);
		if (Vector3.Distance(m_objectToGoTo.transform.position, transform.position) < m_radius){
			animation.CrossFade ("attack");
		}
	}
}
