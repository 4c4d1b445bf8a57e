/*
 * Moves the visor down to y 0 and back up to m_upPosition.y at m_dropSpeed units per second, in
 * coroutines started by name, and tells the Logo's EventProxy when the visor is in place or starts
 * rising. The drop starts when the splash-gone event fires, and Awake places the visor at y 0 at
 * once if the menu was already seen. m_visorDown is set only when a move finishes, so BringInVisor
 * and PullVisorUp act on the state from before any move under way.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class VisorController : MonoBehaviour 
{

	EventProxy m_menuProxy;

	public float m_dropSpeed;
	public Vector3 m_upPosition;

	bool m_visorDown = false;
	
	public AudioSource m_visorSound;
	SerialisationManager m_serialiser;
	
	void Awake()
	{
		FindProxy();
		m_serialiser = (SerialisationManager)FindObjectOfType(typeof(SerialisationManager));
		if(m_serialiser && m_serialiser.m_menuHasBeenSeen)
		{
			transform.position = new Vector3(transform.position.x, 0,transform.position.z);
		}
	}

	/// <summary>
	/// Ignored while the visor is down, and a drop under way is restarted rather than doubled, so
	/// repeated splash events do not start a second drop; the sound is not restarted if it is still
	/// playing.
	/// </summary>
	public void BringInVisor()
	{
		if(!m_visorDown)
		{	
			if(m_visorSound && !m_visorSound.isPlaying)
			{ 
				m_visorSound.Play();
			}
			StopCoroutine("VisorDown");
			StartCoroutine("VisorDown");
		}
	}
	
	public void PullVisorUp()
	{
		if(m_visorDown)
		{
			if(m_visorSound && !m_visorSound.isPlaying)
			{
				m_visorSound.Play();
			}
			StartCoroutine("VisorUp");
		}
	}

	IEnumerator VisorUp()
	{	
		if(m_menuProxy == null)
		{
			FindProxy();
		}
		if(m_menuProxy != null)
		{
			m_menuProxy.TriggerVisorUp();
		}
		else
		{
			Debug.LogError("no event proxy registered");
 		}
		while (transform.position.y < m_upPosition.y)
		{	
			transform.Translate(Vector3.up * m_dropSpeed * Time.deltaTime);
			
			// Clamping keeps the last frame from overshooting, so the loop ends exactly at the
			// target: a visor at 9.8 that would move to 10.3 against a target of 10 is set back to
			// 10.
			if(transform.position.y > m_upPosition.y)
			{
				Vector3 pos = transform.position;
				pos.y = m_upPosition.y;
				transform.position = pos;
			}
			
			yield return 0;
		}
		
		m_visorDown = false;
		
	}

	IEnumerator VisorDown()
	{
		while (transform.position.y > 0)
		{	
			transform.Translate(Vector3.down * m_dropSpeed * Time.deltaTime);
			
			if(transform.position.y < 0)
			{
				Vector3 pos = transform.position;
				pos.y = 0;
				transform.position = pos;
			}
			
			yield return 0;
		}
		
		m_visorDown = true;
		
		if(m_menuProxy == null)
		{
			Debug.Log("menu proxy is null, find the proxy");
			FindProxy();
		}
		
		if(m_menuProxy != null)
		{
			Debug.LogWarning("m_menuProxy not null");
			m_menuProxy.TriggerVisorInPlace();
		}
		else
		{
			Debug.LogError("no event proxy registered");
 		}
	}
	
	/// <summary>
	/// Attempts to FindProxy if we don't have a reference to it.
	/// </summary>
	void FindProxy()
	{
		if(!m_menuProxy)
		{
			GameObject logoObject = GameObject.Find("Logo");
			
			if(logoObject)
			{
				m_menuProxy = logoObject.GetComponent<EventProxy>();
				
				if(m_menuProxy)
				{
					// The handler is attached only when a proxy is first found, so later calls
					// while a proxy is held do not subscribe it again.
					m_menuProxy.OnSplashScreenGone += BringInVisor;
				}	
			}
		}
	}
	
	void CheckVisor()
	{
		Debug.Log("Check visor");
		if(!m_visorDown)
		{
			BringInVisor();
		}
	
	}
}
