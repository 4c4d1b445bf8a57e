/*
 * Keeps one manager and the player alive across scene loads, drives screen fades through the UI
 * camera's CameraFade, and loads levels by scene name. Start finds or creates the UI camera and
 * hooks the player's EventProxy, so pause, resume, death and level completion fade the overlay. It
 * then starts loading the first level. Each load fades to opaque white, loads the scene, waits a
 * frame, finds the scene's LevelScript, caches its platform colliders and raises the level reset
 * event before fading back in. Quitting fades out, destroys the persistent objects, restores the
 * static scene fields and loads scene 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class LevelManager : MonoBehaviour 
{
	/// <summary>
	/// Static, so it outlives this object; LoadLevel writes the scene name, LoadNextLevel reads its
	/// last character, and LoadMenu puts both fields back to their start values.
	/// </summary>
	public static int m_currentSceneNumber = -1;
	public static string m_currentSceneName = string.Empty;
	
	public static int m_startSceneNumber = 2;
	public static string m_startSceneName = "Level1";
	
	public GameObject UICameraPrefab;
	
	private GameObject m_currentLevel;
	/// <summary>
	/// Cached per scene; MakePlatformsColliders builds it only when it is null, and AddNewColliders
	/// appends to it only once it exists.
	/// </summary>
	private Collider[] m_platformColliders;
	
	private GameObject player;
	private EventProxy playerEventProxy;
	/// <summary>
	/// Set when a death starts Respawn and cleared at its end, so further deaths during the
	/// half-second fade start no second respawn.
	/// </summary>
	private bool respawning;
	
	private CameraFade cameraFade;

	/// <summary>
	/// Fade targets: opaque white hides the scene, white at zero alpha reveals it, and black at 0.7
	/// alpha dims it for pause.
	/// </summary>
	private Color white = new Color( 1f, 1f, 1f, 1f );
	private Color transparent = new Color( 1f, 1f, 1f, 0f );
	private Color blackTrans = new Color( 0f, 0f, 0f, 0.7f );
	
	private void Start()
	{
		// Reuses a UI camera that survived an earlier load; a new one is renamed so this Find
		// matches it next time.
		GameObject uiCamera = GameObject.Find("UICamera");
		if(uiCamera == null)
		{
			Debug.Log("UICamera being instantiated in RealmSkyScene");
			uiCamera = Instantiate(UICameraPrefab) as GameObject;
			uiCamera.name = "UICamera";
		}
		
		cameraFade = uiCamera.GetComponent<CameraFade>();
		// Starting fully white lets the first LoadLevel skip its fade-out and only fade in.
		cameraFade.SetScreenOverlayColor( this.white );
		
		// Both this object and the player must survive scene loads, since the handlers below
		// capture them.
		DontDestroyOnLoad(this.gameObject);
		
		player = GameObject.Find("PlayerCharacter");
		DontDestroyOnLoad(player);
		
		playerEventProxy = player.GetComponent<EventProxy>();
		playerEventProxy.OnPause += () => 
		{
			// No dimming while the player is on the end ramp; resume still fades to transparent.
			if( player.GetComponent<PlayerState>().m_onEndRamp == false )
			{
				cameraFade.StartFade( blackTrans, 0.2f );
			}
		};
		playerEventProxy.OnResume += () => 
		{
			cameraFade.StartFade( transparent, 0.2f );
		};
		playerEventProxy.OnPlayerDeath += () => 
		{
			if( respawning == false )
			{ 
				respawning = true; 
				StartCoroutine( Respawn() ); 
			}
		};
		playerEventProxy.OnLevelComplete += () => {	StartCoroutine( FadeToWhite() ); };
		
		StartCoroutine(LoadLevel(m_startSceneName));
	}

	private void Update()
	{
		// GetKey stays true every frame the key is held, so TriggerPause is raised repeatedly
		// while it is down.
		if( Input.GetKey( KeyCode.Escape ) || 
			Input.GetKey( KeyCode.Menu ) )
		{
			this.playerEventProxy.TriggerPause();
		}
	}
	
	public void LoadNextLevel()
	{
		int length = m_currentSceneName.Length;
		// Only the final character is parsed: "Level3" gives 3, so the next scene is "Level4"; a
		// result of 10 goes to the menu instead.
		int num = int.Parse( m_currentSceneName[length - 1].ToString() );
		num++;
		
		if(num < 10)
		{
			string newSceneName = "Level" + num.ToString();
			StartCoroutine( LoadLevel( newSceneName ) );
		}
		else
		{
			//Game is Complete!
			StartCoroutine( LoadMenu() );
		}
	}
	
	IEnumerator FadeToWhite()
	{
		// Skips the fade when the overlay already equals opaque white, so a finished fade is not
		// restarted.
		bool startedAsWhite = this.cameraFade.CurrentColor == this.white;
		
		if( startedAsWhite == false )
		{
			cameraFade.StartFade( white, 1.5f );
			yield return new WaitForSeconds( 1.5f );
		}
	}
	
	IEnumerator Respawn()
	{
		// The screen turns white before the respawn event, so the player's move is hidden; the
		// fade back out is not awaited.
		cameraFade.StartFade( white, 0.5f );
		yield return new WaitForSeconds( 0.5f );
		
		this.playerEventProxy.TriggerOnRespawn();
		cameraFade.StartFade( transparent, 0.5f );
		
		// Cleared right after the fade-in starts, so a new death can trigger during it.
		this.respawning = false;
	}
	
	IEnumerator LoadLevel( string sceneName )
	{
		// The very first load starts white, so it loads at once without the 1.5-second fade.
		bool startedAsWhite = this.cameraFade.CurrentColor == this.white;
		
		if( startedAsWhite == false )
		{
			cameraFade.StartFade( white, 1.5f );
			yield return new WaitForSeconds( 1.5f );
		}
		
		LevelManager.m_currentSceneName = sceneName;
		
        Application.LoadLevel( LevelManager.m_currentSceneName );
		// Waits one frame so the new scene's objects, including its LevelScript, can be found.
		yield return 0;
		
		LevelScript levelScript = FindObjectOfType( typeof ( LevelScript ) ) as LevelScript;
		this.m_currentLevel = levelScript.gameObject;
		// Rebuilt for each scene because the previous array holds the old level's colliders.
		m_platformColliders = GetPlatformColliders();
		PlayerPhysics playerPhysics = player.GetComponent<PlayerPhysics>(); 
		
		SetPhysicsProperties(playerPhysics, levelScript);
		playerEventProxy.TriggerOnLevelReset();
		
		// Reset turns every cached platform collider solid again.
		Reset();
		
		yield return 0;
		
		cameraFade.StartFade( transparent, 1f );
	}
	
	IEnumerator LoadMenu()
	{
		bool startedAsWhite = this.cameraFade.CurrentColor == this.white;
		
		if( startedAsWhite == false )
		{
			cameraFade.StartFade( white, 1.5f );
			yield return new WaitForSeconds( 1.5f );
		}
		
		// Destroys the persistent objects so scene 0 starts without them; the static fields are
		// then restored to their initial values.
		Destroy( this.gameObject );
		Destroy( this.player );
		Destroy( GameObject.Find( "Wind" ) );
		Destroy( this.cameraFade.gameObject );
		
		LevelManager.m_currentSceneNumber = -1;
		LevelManager.m_currentSceneName = string.Empty;

		LevelManager.m_startSceneNumber = 2;
		LevelManager.m_startSceneName = "Level1";
		
        Application.LoadLevel( 0 );
	}	
	
	public void RestartLevel()
	{
		Debug.Log("Restart level called in LevelManager");
		
		// Unlike LoadLevel this keeps the cached colliders and neither reloads the scene nor
		// fades.
		LevelScript levelScript = FindObjectOfType( typeof( LevelScript ) ) as LevelScript;
		PlayerPhysics playerPhysics = player.GetComponent<PlayerPhysics>(); 
		
		SetPhysicsProperties(playerPhysics, levelScript);
		playerEventProxy.TriggerOnLevelReset();
		
		Reset();
	}
	
	public void QuitGame()
	{
		StartCoroutine( this.LoadMenu() );
	}
	
	public void Reset()
	{
		MakePlatformsColliders();
	}
	
	private Collider[] GetPlatformColliders()
	{
		List<Collider> colliders = new List<Collider>();
		
		//The platform types are the children of the level 
		if( m_currentLevel == null )
		{
			LevelScript levelScript = FindObjectOfType( typeof( LevelScript ) ) as LevelScript;
			this.m_currentLevel = levelScript.gameObject;
		}
		
		// Expects a child named Platforms under the LevelScript object; its descendants are
		// searched at any depth.
		Transform platformsParent = m_currentLevel.transform.Find("Platforms");
		GetCollidersRecursively( platformsParent, colliders );
		
		return colliders.ToArray();
	}
	
	private void GetCollidersRecursively( Transform parent, List<Collider> colliders )
	{
		//All platform types are the children of the platform type
		//The platforms themselves are the children of the platform types
		foreach( Transform child in parent )
		{
			GetCollidersRecursively( child, colliders );
			// Depth first: a child's descendants are gathered before the child itself, and an
			// object named LeavingTrigger is skipped while its children are still visited.
			if( child.collider != null && child.name != "LeavingTrigger" )
			{
				colliders.Add( child.collider );
			}
		}
	}
	private void MakePlatformsTriggers()
	{
		if( m_platformColliders == null )
		{
			m_platformColliders = GetPlatformColliders();
		}
		
		foreach( Collider c in m_platformColliders )
		{
			c.isTrigger = true;
		}
	}
	
	private void MakePlatformsColliders()
	{
		if( m_platformColliders == null )
		{
			m_platformColliders = GetPlatformColliders();
		}
		
		foreach( Collider c in m_platformColliders )
		{
			c.isTrigger = false;
		}
	}
	
	private void SetPhysicsProperties(PlayerPhysics playerPhysics, LevelScript levelScript)
	{
		// Only logs which reference is null; the caller carries on either way.
		if( playerPhysics == null )
		{
			Debug.Log("PlayerPhysics is null");
		}
		
		if( levelScript == null )
		{
			Debug.Log("Level script is null");
		}
	}
	
	public void AddNewColliders(GameObject segment)
	{
		// Does nothing until colliders are cached; otherwise the segment's colliders, at any
		// depth, are appended and the next Reset makes them solid.
		if(m_platformColliders != null)
		{
			List<Collider> colliderList = m_platformColliders.ToList();
			GetCollidersRecursively(segment.transform, colliderList);
			m_platformColliders = colliderList.ToArray();
		}
	}
	
	public LevelScript GetCurrentLevel()
	{
		if(m_currentLevel != null)
		{
			return m_currentLevel.GetComponent<LevelScript>();
		}
		else
		{
			return null;
		}
	}
}
