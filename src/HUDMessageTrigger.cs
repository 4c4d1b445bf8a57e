/*
 * Shows m_message as a blinking HUD message for m_time seconds when a Player-tagged collider
 * enters.
 */
using UnityEngine;

public class HUDMessageTrigger : MonoBehaviour {
	
	public string m_message;
	public float m_time = 2.0f;
	
	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player")
		{
			GameObject.Find("HUDPlaceHolder").GetComponent<HUD>().ActivateHUDMessage(m_message, m_time);
		}
	}
}
