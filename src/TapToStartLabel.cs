/*
 * Hides the tap-to-start label on level start and shows it on endless-run death in scenes 1 to 11,
 * using the PlayerCharacter's EventProxy. Outside scene 0, Update retries the lookup and shows the
 * label while no proxy is held.
 */
using UnityEngine;

public class TapToStartLabel : MonoBehaviour 
{
	private EventProxy m_playerProxy;
	// Use this for initialization
	void Start () 
	{
		FindProxy();
	
		renderer.enabled = false;
	}
	
	void FindProxy()
	{
		GameObject player = GameObject.Find("PlayerCharacter");
		
		if(player)
		{
			m_playerProxy = player.GetComponent<EventProxy>();
			
			if(m_playerProxy)
			{
				m_playerProxy.OnLevelStart += Hide;
				m_playerProxy.OnPlayerEndlessRunDeath += Show;
			}	
		}
	}
	
	void Update()
	{
		if(Application.loadedLevel != 0 && !m_playerProxy)
		{
			FindProxy();
			if(!renderer.enabled)
			{
				renderer.enabled = true;
			}
		}
	}
	
	void Show()
	{
		if(Application.loadedLevel != 0 && Application.loadedLevel <= 11)
		{
		renderer.enabled = true;
		}
	}
	
	void Hide()
	{
		renderer.enabled = false;
	}
}
