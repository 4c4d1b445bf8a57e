/*
 * Runs the main menu scene: it reads saved progress and audio settings, hooks the Logo's event
 * proxy and loads the chosen scene. Logo events switch on the tap-to-start panel and bring in the
 * main menu after the tap. They also report level buttons, which SetLevelToStart turns into a
 * scene name and a playable flag. StartLevel, StartEndlessRun and the Space key all load through
 * LoadLevel, which fades the camera and the music first. Whenever the main menu comes in on
 * Android, the expansion files are checked, and the download prompt is shown if the main one is
 * missing.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{
	/// <summary>
	/// Not set in this class, so it stays 0 and Update may start the music from the first frame.
	/// </summary>
	private float inputDelay;					// How long to wait before the level can be pressed
	public SplashScreen splashScreen;			// Reference to the splashscreen
	public CameraFade cameraFade;				// Reference to the camera fade class	
	public AudioSource menuMusic;				// Music that plays on the menu
	public GameObject tapToStartPanel;
	public LevelSelectScreen m_levelSelect;
	public HUD m_hud;
	public GameObject obbDownloader;

	private EventProxy m_logoProxy;				// Event proxy for the logo
	private SerialisationManager m_serialiser;  // 'Savegame' for players progress etc
	public UIPanelManager panelMgr;
	public UIStateToggleBtn m_audioToggle;
	public AudioSource m_forwardMenuSound;		// Playing audio at positive forward direction
	public AudioSource m_backMenuSound;	// Playing audio at positive backward direction
	private string m_startSceneName;					// The level to start when a user chooses this as a path.
	/// <summary>
	/// Starts true so StartLevel works before any button is pressed; a locked or out-of-range level
	/// sets it false and blocks StartLevel until a playable one is chosen.
	/// </summary>
	private bool m_levelCanBePlayed = true;

	// Use this for initialization
	void Start ()
	{
		// The download prompt starts hidden and is brought in only when the main expansion file is
		// found missing.
		obbDownloader.GetComponent<BringInPanel>().Dismiss();

		bool debugMode = false;
		HeyzapLib.load (debugMode);

		m_serialiser = (SerialisationManager)FindObjectOfType(typeof(SerialisationManager));

		// If this is the first time the game has been loaded, spawn in the menu elements. If it's loading for the second time, don't animate
		// branch, just show.
		if (m_serialiser) 
		{
			// On a repeat visit the screen snaps to white, clears over one second, and the main
			// menu comes in on a two-second timer.
			if (m_serialiser.m_menuHasBeenSeen) 
			{
				cameraFade.StartFade(Color.white, 0f);
				cameraFade.StartFade(new Color(1, 1, 1, 0), 1f);
				StartCoroutine( DelayBringInMenu(2.0f) );
			} 
			else 
			{
				// The check-in is posted only when the menu has not been seen before.
				HeyzapLib.checkin ("I'm about to jump into another run along the Bifrost Bridge in Valkyrie!");
			}

			// Check the audio serialised info and setup the UI elements
			if (m_serialiser.IsAudioEnabled ()) 
			{
				m_audioToggle.SetToggleState(UIStateToggleBtn.eBtnStates.LEFT_TOGGLE);
			} 
			else 
			{
				m_audioToggle.SetToggleState(UIStateToggleBtn.eBtnStates.RIGHT_TOGGLE);
				
				// Turn audio off
				AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
				if (listener)
				{
					listener.enabled = false;
				}
			}
		}

		// Hook up to the event proxy
		GameObject logo = GameObject.Find("Logo");
		if (logo != null)
		{
			m_logoProxy = logo.GetComponent<EventProxy>();
			
			if (m_logoProxy)
			{
				m_logoProxy.OnLogoDismissed += new EventProxy.EventHandler(ActivateTapToStartObject);
				m_logoProxy.LevelButtonPressed += new EventProxy.CollectedSoulEventHandler(SetLevelToStart);
				m_logoProxy.OnTapToStart += new EventProxy.EventHandler(BringInMenu);
			}
		}
	}

	public void StartEndlessRun()
	{
		m_startSceneName = "EndlessRun";
		StartCoroutine("LoadLevel");
	}

	// Once the logo has finished animating in, we should let the player press the level select buttons
	void ActivateTapToStartObject()
	{
		tapToStartPanel.SetActiveRecursively(true);
	}

	// Called when the player selects a level on the level select screen
	void SetLevelToStart(int level)
	{
		// Button indices are zero-based, so index 0 becomes level 1 ("Level1"); indices below 0
		// are UI buttons and leave the previous choice untouched.
		level++;
		
		// If level is less than 1 that means it is one of the ui buttons, not a level
		if (level < 1) 
		{
			return;
		}

		// If the level is unlocked, we can play it. Remember to take off the menu and credits scenes, which are not playable as levels
		if (m_serialiser.IsLevelUnlocked (level) && Application.levelCount - 2 >= level) 
		{
			m_levelCanBePlayed = true;
			m_startSceneName = "Level" + level;
		} 
		else 
		{
			m_levelCanBePlayed = false;
		}
	}

	//Continue from what the player was last playing
	public void MenuContinuePressed() 
	{
		// Subtracting 1 cancels the increment in SetLevelToStart, so progress 3 starts "Level3";
		// if that level is not playable, StartLevel does nothing.
		SetLevelToStart(m_serialiser.GetCurrentLevelProgress() - 1);
		StartLevel();
	}

	public void BringInMenu()
	{
		// Same expansion check as DelayBringInMenu, without the wait.
		panelMgr.BringIn ("MainMenu");
		//Popup the OBB Downloader if we haven't
		if(GooglePlayDownloader.RunningOnAndroid())
		{
			// get the OBB path and make sure it exists
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			// Without an expansion path the check stops here, leaving the prompt hidden.
			if (expPath == null)
			{
				return;
			}
			
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			// With no main expansion file the player is asked; otherwise assets are loaded from
			// the file found.
			if (mainPath == null)
			{
				obbDownloader.GetComponent<BringInPanel>().BringIn();
			}
			else
			{
				obbDownloader.GetComponent<DownloadObbExample>().LoadAssets();
			}
		}
	}

	public void YesDownloadOBB()
	{
		obbDownloader.GetComponent<DownloadObbExample>().DownloadObb();
		obbDownloader.GetComponent<DownloadObbExample>().LoadAssets();
		obbDownloader.GetComponent<BringInPanel>().Dismiss();
	}
	
	public void NoDownloadOBB()
	{
		obbDownloader.GetComponent<BringInPanel>().Dismiss();
	}

	IEnumerator DelayBringInMenu(float time)
	{
		yield return new WaitForSeconds(time);
		
		panelMgr.BringIn ("MainMenu");
		//Popup the OBB Downloader if we haven't
		if(GooglePlayDownloader.RunningOnAndroid())
		{
			// get the OBB path and make sure it exists
			string expPath = GooglePlayDownloader.GetExpansionFilePath();
			if (expPath == null)
			{
				yield break;
			}
			
			string mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
			if (mainPath == null)
			{
				obbDownloader.GetComponent<BringInPanel>().BringIn();
			}
			else
			{
					obbDownloader.GetComponent<DownloadObbExample>().LoadAssets();
			}
		}
	}

	//These are accessed by screens sliding onto the left hand side.
	public void BringInExtras(){
		panelMgr.BringIn ("ExtrasMenu");
	}
	public void BringInPastGames(){
		panelMgr.BringIn ("OtherGames");
	}
	public void BringInCredits(){
		panelMgr.BringIn ("CreditsPanel");
	}
	public void BringInLevelSelect()
	{
		// Reset first so the level list always opens at its start.
		m_levelSelect.SnapToStart ();
		panelMgr.BringIn ("LevelSelectPanel");
	}
	public void BringInOptions(){
		panelMgr.BringIn ("OptionsPanel");
	}
	public void BringInLeaderboard(){
		HeyzapLib.showLeaderboards();
	}

	// Loads the scene that was chosen by the player. Once the scene has been loaded, the background music will be unloaded from the menu
	// and play the music of the chosen level.
	public void StartLevel() {
		if (m_levelCanBePlayed) 
		{
			panelMgr.Dismiss();
			StartCoroutine("LoadLevel");
		}
	}

	// Loads the Zombie Juice App
	public void GetZombieJuice() 
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.ElteRio.ZombieJuice");
	}
	
	// Loads the Photon App
	public void GetPhoton() 
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.ElteRio.Photon");
	}
	
	// Loads the Hot Tail App
	public void GetHotTail() 
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.TalreNor.HotTail");
	}

	// Handles user input and menu selection
	void Update ()
	{		
		// Once the input delay has expired, we can start playing music, so add a check to
		// see if the music is playing. If it's not, and audio is enabled, start the music.
		if (Time.timeSinceLevelLoad > inputDelay && (!m_serialiser || m_serialiser.IsAudioEnabled ())) 
		{
			// FadeInMenuMusic calls Play before its first yield, so isPlaying is already true on
			// the next frame and only one fade starts; if the clip ends, it restarts with a fresh
			// fade.
			if (!menuMusic.isPlaying)
			{
				StartCoroutine(FadeInMenuMusic());
			}
		}
	
		// Loads the currently chosen saved scene
		if (Input.GetKeyDown (KeyCode.Space)) 
		{
			// Space loads m_startSceneName directly, without the playable check or dismissing the
			// panels.
			StartCoroutine("LoadLevel");
		}
 	}

	// Loads the currently selected sector and starts playing the sector music with a fade in and out
	IEnumerator LoadLevel()
	{
		m_hud.DeactivateHUDBackground();
			
		// Fade the camera
		cameraFade.StartFade(Color.white, 1f);
			
		// Slowly move the theme tune volume down
		while (menuMusic.volume > 0.0f)
		{
			menuMusic.volume -= Time.deltaTime;
			yield return 0;
		}
		
		// Load the level
		Application.LoadLevel (m_startSceneName);
	}

	// Plays the menu music with a simple fade in
	IEnumerator FadeInMenuMusic()
	{
		// Start from nothing
		menuMusic.volume = 0.0f;
		menuMusic.Play ();

		// Rises by 1 per second, reaching full volume in about one second.
		while( menuMusic.volume < 1.0f)
		{
			menuMusic.volume += Time.deltaTime;
			yield return 0;
		}
	}
	
	// Show the level select screen
	void Story_Pressed() 
	{
		GameObject.Find("TapAnywherePanel").SetActiveRecursively(false);
		GameObject levelSelect = GameObject.Find("LevelSelect");
		foreach (Transform child in levelSelect.transform) 
		{
			if (child.gameObject.GetComponent<EZScreenPlacement>())
			{
				child.gameObject.GetComponent<EZScreenPlacement>().enabled = true;
			}
		}

		Debug.Log("Story Pressed");
	}

	// Toggles the players audio preference
	public void ToggleAudioPressed() 
	{
		// The preference is flipped and saved first, so the branch below acts on the new value and
		// passes it on to the logo proxy.
		m_serialiser.SetAudioEnabled (!m_serialiser.IsAudioEnabled ());
		Debug.Log ("Audio is enabled? " + m_serialiser.IsAudioEnabled ());

		if( m_serialiser.IsAudioEnabled()) {
			m_logoProxy.TriggerAudioOn();

			// Turn audio on
			AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
			if (listener)
			{
				listener.enabled = true;
			}
		} else {
			m_logoProxy.TriggerAudioOff();
			
			// Turn audio off
			AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
			if (listener)
			{
				listener.enabled = false;
			}
		}
	}

	// Bring in main menu.
	public void TapToStart()
	{
		tapToStartPanel.SetActiveRecursively(false);
		if (m_logoProxy == null)
		{
			m_logoProxy = GameObject.Find("Logo").GetComponent<EventProxy>();
		}
		// Triggering OnTapToStart reaches BringInMenu through the handler Start added.
		if(m_logoProxy)
			m_logoProxy.TriggerOnTapToStart();
		else
			Debug.Log ("no m_logoProxy");
	}

	IEnumerator FadeOutTapToStartGraphic()
	{
		// Fade the tap to start graphic out
		tapToStartPanel.GetComponentInChildren<MenuItemFadeIn>().FadeOut();
		// Polls each frame until the child's alpha reaches 0, and only then is the panel
		// deactivated.
		while (tapToStartPanel.GetComponentInChildren< MenuItemFadeIn >().GetAlpha() > 0.0f)
		{
			yield return null;
		}
		
		// Remove the tap to start graphics once they are done fading
		tapToStartPanel.SetActiveRecursively(false);
	}
}
