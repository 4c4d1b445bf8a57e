/*
 * Grows the pause button when play starts, resets, respawns or resumes, and shrinks it on pause or
 * level completion, using the player's event proxy. Update keeps searching for the player until a
 * proxy is found, then subscribes once. Growing scales width then height from zero; shrinking
 * scales height then width from full size.
 */
using UnityEngine;
using System.Collections;

public class PauseButtonVisibilityControl : MonoBehaviour 
{
	private EventProxy m_playerEventProxy;	// Event proxy for the player object

	public float m_panelWidthSpeed;			// Speed at which the panel expands horizontally
	public float m_panelHeightSpeed;		// Speed at which the panel expands vertically

	void Start () 
	{
	}

	void Update () 
	{
		// Load the event proxy
		if (!m_playerEventProxy) 
		{
			GameObject player = GameObject.Find("PlayerCharacter");
		
			if (player)
			{
				m_playerEventProxy = player.GetComponent<EventProxy>();
				if (m_playerEventProxy)
				{
					m_playerEventProxy.OnLevelStart += new EventProxy.EventHandler(Show);
					m_playerEventProxy.OnLevelReset += new EventProxy.EventHandler(Show);
					m_playerEventProxy.OnLevelComplete += new EventProxy.EventHandler(Hide);
					m_playerEventProxy.OnPause += new EventProxy.EventHandler(Hide);
					m_playerEventProxy.OnRespawn += new EventProxy.EventHandler(Show);
					m_playerEventProxy.OnResume += new EventProxy.EventHandler(Show);
				}
			}
		}
	}
	
	// The player's proxy may outlive this button, so its handlers are removed here
	void OnDestroy()
	{
		if (m_playerEventProxy)
		{
			m_playerEventProxy.OnLevelStart -= Show;
			m_playerEventProxy.OnLevelReset -= Show;
			m_playerEventProxy.OnLevelComplete -= Hide;
			m_playerEventProxy.OnPause -= Hide;
			m_playerEventProxy.OnRespawn -= Show;
			m_playerEventProxy.OnResume -= Show;
		}
	}
	
	// Show the pause button
	void Show()
	{
		StartCoroutine (ActivateButton ());
	}

	// Hide the pause button
	void Hide()
	{
		StartCoroutine (DeactivateButton ());
	}

	// Slowly expand the collider on the pause button
	IEnumerator ActivateButton()
	{
		// Always starts from zero, so a repeated Show collapses the button and grows it again.
		Vector3 buttonScale =  Vector3.zero;
		
		// Expand horizontally first
		while (buttonScale.x < 1.0f)
		{
			// Speeds are scale units per second: a width speed of 4 opens the width in 0.25 s,
			// before height starts.
			buttonScale.x += m_panelWidthSpeed * Time.deltaTime;
			
			// Keep scale under 1
			if (buttonScale.x > 1.0f)
			{
				buttonScale.x = 1.0f;
			}
			
			transform.localScale = buttonScale;
			
			yield return null;
		}
		
		// Once the horizontal scaling is complete, start scaling vertically
		while (buttonScale.y < 1.0f)
		{
			buttonScale.y += m_panelHeightSpeed * Time.deltaTime;
			
			// Keep scale under 1
			if (buttonScale.y > 1.0f)
			{
				buttonScale.y = 1.0f;
			}
			
			transform.localScale = buttonScale;

			yield return null;
		}
	}
	
	// Slowly shrink the collider on the pause button
	IEnumerator DeactivateButton()
	{
		// Always starts from full size, whatever the current scale.
		Vector3 buttonScale =  Vector3.one;
		
		// Shrink vertically first
		while (buttonScale.y > 0.0f)
		{
			buttonScale.y -= m_panelHeightSpeed * Time.deltaTime;
			
			// Keep scale above 0
			if (buttonScale.y < 0.0f)
			{
				buttonScale.y = 0.0f;
			}
			
			transform.localScale = buttonScale;
			
			yield return null;
		}		
		
		// Once the vertical scaling is complete, start shrinking horizontally
		while (buttonScale.x > 0.0f)
		{
			buttonScale.x -= m_panelWidthSpeed * Time.deltaTime;
			
			// Keep scale above 0
			if (buttonScale.x < 0.0f)
			{
				buttonScale.x = 0.0f;
			}
			
			transform.localScale = buttonScale;
			
			yield return null;
		}
	}
}
