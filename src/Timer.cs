/*
 * Counts time in the current level by adding each frame's delta while running. Each frame it looks
 * for the player's EventProxy until found; pause then stops counting, while resume, level reset
 * and level start restart it. Level start first reloads the start value from SerialisationManager.
 */
using UnityEngine;

public class Timer : MonoBehaviour 
{
	private EventProxy m_eventProxy;
	private SerialisationManager m_serialiser;
	
	private bool m_doTime = false;
	
	private float m_currentTime = 0.0f;
	
	// Use this for initialization
	void Start () 
	{
		GameObject serialiserObject = GameObject.Find( "SerialisationManager" );
		if( serialiserObject )
		{
			m_serialiser = serialiserObject.GetComponent<SerialisationManager>();
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Retried every frame, so a player in a later scene is picked up.
		if( m_eventProxy == false )
		{
			FindProxy();	
		}
		
		if( m_doTime )
		{
			m_currentTime += Time.deltaTime;
		}
	}
	
	void FindProxy()
	{
		GameObject player = GameObject.Find( "PlayerCharacter" );
		if( player )
		{
			m_eventProxy = player.GetComponent<EventProxy>();
			if( m_eventProxy )
			{
				m_eventProxy.OnPause += Pause;
				m_eventProxy.OnResume += Resume;
				m_eventProxy.OnLevelStart += StartLevel;
				m_eventProxy.OnLevelReset += Resume;
			}
		}
	}
	
	public float GetTime()
	{
		return m_currentTime;
	}
	
	void Pause()
	{
		m_doTime = false;
	}
	
	void Resume()
	{
		m_doTime = true;
	}
	
	void StartLevel()
	{
		m_currentTime = m_serialiser.GetLevelsCurrentTime( Application.loadedLevel );
		m_doTime = true;
	}
}
