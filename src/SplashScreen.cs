/*
 * Shows a splash sprite, waits until fadeDelay seconds after the level loads, then fades its alpha
 * to zero over fadeTime seconds. It then moves the sprite off screen, marks the menu as seen and
 * raises the splash-gone event on the Logo's EventProxy. With no SerialisationManager, or in scene
 * 0 once the menu was seen, the sprite goes off screen at once.
 */
using UnityEngine;
using System.Collections;

public class SplashScreen : MonoBehaviour 
{
	PackedSprite m_sprite;
	SerialisationManager m_serialiser;
	EventProxy m_eventProxy;
	public float fadeDelay = 3;
	public float fadeTime = 1;
	Color tint = new Color(1.0f,1.0f,1.0f,1.0f);

	void Start () 
	{
		m_serialiser = (SerialisationManager)FindObjectOfType(typeof(SerialisationManager));
		
		if(m_serialiser && (!m_serialiser.m_menuHasBeenSeen || Application.loadedLevel != 0))
		{
			m_sprite = GetComponent<PackedSprite>();
			StartCoroutine("FadeOut");
		}
		else
		{
			transform.position = new Vector3(-10000,0,0);
		}
		
		GameObject logo = GameObject.Find("Logo");
		
		if(logo)
		{
			m_eventProxy = logo.GetComponent<EventProxy>();
		}
	}
	
	
	IEnumerator FadeOut()
	{
		while(Time.timeSinceLevelLoad < fadeDelay)
		{
			yield return null;
		}
		
		while(tint.a > 0)
		{
			tint.a -= (1.0f/fadeTime * Time.deltaTime);
			if(tint.a < 0)
			{
				tint.a = 0;
			}
			m_sprite.SetColor(tint);
			yield return null;
		}
		
		transform.position = new Vector3(-10000,0,0);
		if(m_serialiser)
		{
			m_serialiser.m_menuHasBeenSeen = true;
		}
		if(m_eventProxy)
		{
			m_eventProxy.TriggerSplashScreenGone();
		}

	}

}
