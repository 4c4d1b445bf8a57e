/*
 * Grows this panel from nothing to full size when the Logo object's event proxy reports the visor
 * in place, and shrinks it away when the logo is dismissed. Growing scales width then height, and
 * shrinking scales height then width. Each axis moves at its speed per second and is clamped to
 * its end value, which is what ends each loop.
 */
using UnityEngine;
using System.Collections;

public class LoadingPanel : MonoBehaviour {
	
	private EventProxy m_eventProxy;				// handle on the event proxy attached to the logo

	/// <summary>
	/// Both speeds are scale units per second and must be positive for the loops to finish; a width
	/// speed of 2 opens the width in half a second.
	/// </summary>
	public float m_widthSpeed;						// Speed at which the panel expands horizontally
	public float m_heightSpeed;						// Speed at which the panel expands vertically
	
	// Use this for initialization
	void Start () {
		// Hook up to the event proxy
		GameObject logo = GameObject.Find("Logo");
		if (logo != null)
		{
			m_eventProxy = logo.GetComponent<EventProxy>();
		}
		
		// Without a Logo proxy neither coroutine is ever started and the panel stays at zero
		// scale.
		if (m_eventProxy != null)
		{
			m_eventProxy.OnVisorInPlace += new EventProxy.EventHandler(VisorInPlace);
			m_eventProxy.OnLogoDismissed += new EventProxy.EventHandler(LogoDismissed);
		}
		
		// Start off with a scale of 0
		transform.localScale = Vector3.zero;
	}

	// Once the visor has come into place for the loading screen, start spawning in the panels coroutine
	void VisorInPlace()
	{
		StartCoroutine("BringInPanel");
	}

	// Once the logo has been dismissed, start dismissing the panels coroutine
	void LogoDismissed()
	{
		StartCoroutine("DismissPanel");
	}

	IEnumerator BringInPanel()
	{
		// Starts from zero, not from the current scale, and y stays 0 until the width is done.
		Vector3 scale = Vector3.zero;

		// Expand horizontally first
		while (transform.localScale.x < 1.0f)
		{
			scale.x += m_widthSpeed * Time.deltaTime;
			
			// Keep scale under 1
			if (scale.x > 1.0f)
			{
				scale.x = 1.0f;
			}
			
			transform.localScale = scale;

			yield return null;
		}
		
		// Once the horizontal scaling is complete, start scaling vertically
		while (transform.localScale.y < 1.0f)
		{
			scale.y += m_heightSpeed * Time.deltaTime;
			
			// Keep scale under 1
			if (scale.y > 1.0f)
			{
				scale.y = 1.0f;
			}
			
			transform.localScale = scale;
			
			yield return null;
		}		
	}

	IEnumerator DismissPanel()
	{
		Vector3 scale = Vector3.one;
		
		// Shrink vertically first
		while (transform.localScale.y > 0.0f)
		{
			scale.y -= m_heightSpeed * Time.deltaTime;
			
			// Keep scale above 0
			if (scale.y < 0.0f)
			{
				scale.y = 0.0f;
			}
			
			transform.localScale = scale;
			
			yield return null;
		}		
		
		// Once the vertical scaling is complete, start shrinking horizontally
		while (transform.localScale.x > 0.0f)
		{
			scale.x -= m_widthSpeed * Time.deltaTime;
			
			// Keep scale above 0
			if (scale.x < 0.0f)
			{
				scale.x = 0.0f;
			}
			
			transform.localScale = scale;
			
			yield return null;
		}
	}
	
	// Update is called once per frame
	void Update () {	
	}
}
