/*
 * Shows the current level's name as a fading title when a level starts and hides it on pause.
 * Names come from the text asset, one per line, and the player's event proxy is hooked from Start.
 * Outside scene 0 that hook is retried every frame until it is found. ShowTitle runs a coroutine
 * that fades in, holds and fades out, and HideTitle cancels it.
 */
using UnityEngine;
using System.Collections;


public class LevelTitleController : MonoBehaviour {
	public TextAsset m_levelNamesSource;		// Set in the editor, contains a list of level names
	
	private EventProxy m_playerProxy;			// Event proxy for hooking into the player controller events
	private string[] m_levelNames;				// Holds the list of level names, which are populated from m_levelNamesSource

	public PackedSprite m_sprite;
	public SpriteText m_text;

	private Color m_transparent;
	private Color m_white;
	
	// Use this for initialization
	void Start () {
		FindProxy();
		
		// Populate the list of level names if we have a list source
		if (m_levelNamesSource)
		{
			// "\n"[0] is the newline character, so each line of the asset becomes one name, in
			// scene order.
			m_levelNames = m_levelNamesSource.text.Split("\n"[0]);
		}

		//set colours
		m_transparent = new Color(1f, 1f, 1f, 0f);
		m_white = new Color(1f, 1f, 1f, 1f);
	}

	// Hook into the player controller to show the level title when we start a level
	void FindProxy()
	{
		GameObject player = GameObject.Find("PlayerCharacter");
		
		if (player)
		{
			m_playerProxy = player.GetComponent<EventProxy>();
			if (m_playerProxy)
			{
				m_playerProxy.OnLevelStart += ShowTitle;
				m_playerProxy.OnPause += HideTitle;
			}
		}
	}

	void Update(){
		// No point in keeping trying to find the proxy if this is the main menu level
		if (Application.loadedLevel != 0)
		{
			if (!m_playerProxy)
			{
				FindProxy();
			}
		}
	}

	// Show the current level title
	void ShowTitle()
	{
		// Scenes 1 to 10 map to names 0 to 9, so scene 3 shows the third line; scene 0 and scenes
		// above 10 show nothing.
		if (Application.loadedLevel != 0 && Application.loadedLevel <= 10)
		{
			m_text.Text = m_levelNames[Application.loadedLevel - 1];
			StartCoroutine("DoFadeInOut");
		}
	}

	// Hide the current level title
	void HideTitle()
	{			
		// Stopping by name works only because ShowTitle starts the coroutine by name.
		StopCoroutine("DoFadeInOut");
		m_text.SetColor(m_transparent);
		m_sprite.SetColor(m_transparent);		
	}

	IEnumerator DoFadeInOut()
	{
		//fade in
		FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, m_white, EZAnimation.linear, 1f, 0f, null, null);
		// The five-second wait begins as these one-second fades start, so the title sits at full
		// alpha for about four seconds before fading out.
		FadeSpriteAlpha.Do(m_sprite, EZAnimation.ANIM_MODE.To, m_white, EZAnimation.linear, 1f, 0f, null, null);
		
		//pause
		yield return new WaitForSeconds(5.0f);
		
		//fade out
		FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, m_transparent, EZAnimation.linear, 1f, 0f, null, null);
		FadeSpriteAlpha.Do(m_sprite, EZAnimation.ANIM_MODE.To, m_transparent, EZAnimation.linear, 1f, 0f, null, null);
	}
}
