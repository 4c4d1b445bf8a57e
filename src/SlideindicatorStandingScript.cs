/*
 * Whenever any collider enters this trigger, passes nextSlidePosition to the HUD found on the
 * HUDPlaceHolder object at start.
 */
using UnityEngine;

public class SlideindicatorStandingScript : MonoBehaviour {
	
	public GameObject nextSlidePosition;
	private HUD m_HUD;
	
	// Use this for initialization
	void Start () {
		GameObject hudPlaceHolder = GameObject.Find("HUDPlaceHolder");
		if(hudPlaceHolder)
			m_HUD = hudPlaceHolder.GetComponent<HUD>();
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(m_HUD)
			m_HUD.AssignNewSlideIndicator(nextSlidePosition);
	}
}
