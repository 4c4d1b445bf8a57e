/*
 * Hides a collectable and disables its collider when a layer-20 collider touches it, and reports
 * its m_iD through the player's EventProxy. Reset and the SetCollectableAs methods toggle it back
 * to visible or forward to collected. Start finds the object named PlayerCharacter and subscribes
 * to the level start and level reset events, which only clear the flag. OnDestroy removes those
 * subscriptions.
 */
using UnityEngine;

public class Collectable : MonoBehaviour 
{
	public int m_iD;
	public bool IsCollected { get; private set; }
	
	//Cached references
	Renderer m_renderer;
	EventProxy m_playerEventProxy;
	
	// Use this for initialization
	void Start () {
		GameObject playerCharacter = GameObject.Find("PlayerCharacter");
		if(playerCharacter)
		{
			m_playerEventProxy = playerCharacter.GetComponent<EventProxy>();
		}
		else
		{
			// Without the player, nothing is subscribed and m_renderer stays unset, so the methods
			// that touch the renderer depend on Start having got past this point.
			return;
		}
		
		if(!m_playerEventProxy)
		{
			Debug.Log("Morgan");
			return;
		}
		
		IsCollected = false;
		m_renderer = this.GetComponentInChildren<Renderer>();
		m_playerEventProxy.OnLevelStart += OnLevelStarted;
		m_playerEventProxy.OnLevelReset += OnReset;
	}
	
	void OnLevelStarted()
	{
		IsCollected = false;
	}
	
	void OnReset()
	{
		IsCollected = false;
	}
	
	public void Reset()
	{
		IsCollected = false;
		collider.enabled = true;
		m_renderer.enabled = true;
	}
	
	void OnTriggerEnter (Collider other) 
	{
		if (other.gameObject.layer == 20 && !IsCollected) {
			//Tell the player that this soul is collected
			IsCollected = true;
			m_playerEventProxy.TriggerCollectedSoul(m_iD);
			collider.enabled = false; //Ensure we don't collide with it again
			m_renderer.enabled = false;
		}
	}
	
	void OnDestroy(){
		if (!m_playerEventProxy)
		{
			return;
		}
		m_playerEventProxy.OnLevelStart -= OnLevelStarted;
		m_playerEventProxy.OnLevelReset -= OnReset;
	}
	
	public void SetCollectableAsCollected()
	{
		IsCollected = true;
		m_renderer.enabled = false;
		collider.enabled = false;
	}
	
	public void SetCollectableAsUncollected()
	{
		IsCollected = false;
		m_renderer.enabled = true;
		collider.enabled = true;
	}
}
