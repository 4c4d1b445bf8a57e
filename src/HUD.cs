/*
 * Runs the in-game HUD. Button callbacks move the UIPanelManager between the HUD, paused, options
 * and end-screen panels, pause or resume play through an EventProxy, restart or leave the level,
 * and toggle audio. The proxy comes from PlayerCharacter or Logo and is sought again each frame
 * until one is found; its level-complete event leads to a half-second delay, a score from souls
 * collected and the end screen. Other code calls ActivateHUDMessage to blink text, while the
 * background and its radar runes fade or swipe in and out.
 */
using UnityEngine;
using System.Collections;

public class HUD : MonoBehaviour {
	
	//class variables for general communication work
	private EventProxy eventProxy;
	private UIPanelManager panelMgr;
	private LevelManager levelMgr;
	
	private SerialisationManager m_serialiser;
	
	//variables for the score at end of level
	public SpriteText m_collectedText;
	
	private GameObject m_playerObject;
	private GameObject m_menuObject;
	
	//reset button for souls 
	public GameObject m_resetButton;
	
	//The variables that store the most recent objects that activated a jump or slide indicator
	private GameObject m_currentJumpIndicatorTarget;
	private GameObject m_currentSlideIndicatorTarget;
	
	//The On screen text component that shows the HUD message and the default blink speed
	private SpriteText m_HUDMessage;
	private float m_HUDMessageBlinkTime = 1.0f; // in seconds
	/// <summary>
	/// Seconds between visibility toggles while a HUD message blinks.
	/// </summary>
	private float m_currentBlinkSpeed = .2f;
	
	//Hud Background and menu background;
	public PackedSprite m_hudBackground;
	/// <summary>
	/// Fraction of the background revealed per second by the swipe coroutines; a rate of 2 gives a
	/// half-second swipe.
	/// </summary>
	public float m_hudBackgroundSwipeRate;
	
	public MenuItemFadeIn m_radarRunesLargeLarge;
	public MenuItemFadeIn m_radarRunesLargeSmall;
	public MenuItemFadeIn m_radarRunesSmall;
	
	
	private GameObject overlay;
	
	public UIStateToggleBtn m_audioToggle;
	
	// Use this for initialization
	void Start () {
		FindProxy();
		
		if(!panelMgr)
		{
			panelMgr = gameObject.GetComponent<UIPanelManager>();
		}
		if(!panelMgr)
		{
			Debug.LogWarning("HUD needs a Panel Manager");
		}
		
		if(!levelMgr){
			levelMgr = FindObjectOfType(typeof(LevelManager)) as LevelManager;
		}
		if(!levelMgr)
		{
			Debug.LogWarning("LevelManager not found in HUD.cs Start()");
		}	
		
		if(!m_serialiser){
			m_serialiser = FindObjectOfType(typeof(SerialisationManager)) as SerialisationManager;
		}
		if(!m_serialiser)
		{
			Debug.LogWarning("SerialisationManager not found in HUD.cs Start()");
		}
		
		if(!m_HUDMessage)
		{
			// Find returns null when no object is named HUDMessage, and the GetComponent call on
			// it then throws.
			m_HUDMessage = GameObject.Find("HUDMessage").GetComponent<SpriteText>();
		}
		
		if(m_serialiser)
		{
			if(m_serialiser.m_menuHasBeenSeen)
			{
				ActivateHUDBackground();
			}
			
			// The left toggle state means audio on; when stored audio is off, the scene's
			// AudioListener is also disabled so the setting applies from the start.
			if(m_serialiser.IsAudioEnabled())
			{	
				m_audioToggle.SetToggleState(UIStateToggleBtn.eBtnStates.LEFT_TOGGLE);
			}
			else
			{
				m_audioToggle.SetToggleState(UIStateToggleBtn.eBtnStates.RIGHT_TOGGLE);	
				
				AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
				if(listener)
				{
					listener.enabled = false;
				}
			}
		}
	}
	
	void Update()
	{	
		// Keeps searching each frame until either the player or the menu logo has been found.
		if(m_menuObject == null && m_playerObject == null)
		{
			FindProxy();
		}
	}
	
	void OnDestroy() {
		// Detaches the level-complete handler so the proxy no longer calls into this destroyed
		// component.
		if(eventProxy) {	
			eventProxy.OnLevelComplete -= OnLevelFinished;	
		}
		eventProxy = null;
		levelMgr = null;
		panelMgr = null;
		
		m_playerObject = null;
		m_menuObject = null;
		m_currentJumpIndicatorTarget = null;
		m_currentSlideIndicatorTarget = null;
	}
	
	void OnLevelFinished() {
		StartCoroutine(DelayLevelFinish());
	}
	
	protected IEnumerator DelayLevelFinish(){
		yield return new WaitForSeconds(0.5f);
		if(m_serialiser){
			int collected = m_serialiser.GetSoulsCollectedInLevel();
			int total = m_serialiser.GetTotalSoulsInLevel();
			
			// A level with no souls to collect scores nothing rather than dividing by zero.
			float percentage = total > 0 ? ((float)collected / (float)total) * 100.0f : 0.0f;
			
			// The percentage is truncated before scaling: 7 of 10 souls gives 70.0, a score of 700
			// and three stars since 70 is at least 66; 1 of 3 gives 33.33, a score of 330 and two
			// stars.
			int score = (int)percentage * 10;
			
			string stars = string.Empty;
			
			if(percentage < 33.0f)
			{
				stars = "1 star performance";
			}
			else if(percentage >= 33.0f && percentage < 66.0f)
			{
				stars = "2 star performance";
			}
			else
			{
				stars = "3 star performance!";
			}
			
			m_collectedText.Text = "You scored " + (score) + " points. That's a " + stars;
			
			m_serialiser.SubmitScore(score);
			
			// Current and best times are split into minutes and seconds; a best time equal to -1
			// skips the second split.
			int time = (int)m_serialiser.GetLevelsCurrentTime();
			int seconds = 0, minutes = 0;
			ConvertSecondsToTime(time, out minutes, out seconds);
			
			time = (int)m_serialiser.GetLevelsBestTime();
			if(time != -1.0f)
			{
				ConvertSecondsToTime(time, out minutes, out seconds);
			}
		}
		// The end panel comes in even when no SerialisationManager was found, and the collected
		// text then stays unchanged.
		panelMgr.BringIn("EndscreenPanel");	
	}
	
	void ConvertSecondsToTime (int time, out int minutes, out int seconds)
	{
		// Integer division and remainder: 125 seconds gives 2 minutes and 5 seconds.
		minutes = time / 60;
		seconds = time % 60;
	}
	
	
	//Callback from button
	void ContinuePressed() {	
		StartCoroutine("LoadNextLevel");
	}
	protected IEnumerator LoadNextLevel() {
		//do good bye
		panelMgr.Dismiss();
		// Fades the parent's camera to white over one second and waits 1.5 seconds before loading.
		transform.parent.gameObject.GetComponent<CameraFade>().StartFade(Color.white, 1.0f);
		yield return new WaitForSeconds(1.5f);
		
		// dont exceed the bounds of the levels, direct to the main menu if we have found the last
		if(Application.loadedLevelName == "Level10")
		{
			Application.LoadLevel("MainMenu");
		}
		else
		{
			string nextLevel = m_playerObject.GetComponent<PlayerState>().m_nextLevel;
			
			// Levels 6 to 10 load only when the build holds at least 12 scenes; otherwise play
			// returns to the main menu.
			if(nextLevel == "Level6"  ||
				nextLevel == "Level7"  ||
				nextLevel == "Level8"  ||
				nextLevel == "Level9"  ||
				nextLevel == "Level10")
			{
				if(Application.levelCount >= 12)
				{
					Application.LoadLevel(m_playerObject.GetComponent<PlayerState>().m_nextLevel);	
				}
				else
				{
					Application.LoadLevel("MainMenu");	
				}
				
			}
			else
			{
				Application.LoadLevel(m_playerObject.GetComponent<PlayerState>().m_nextLevel);
			}
		}
	}
	
	//Callback from button
	public void BackToPauseMenu(){
		panelMgr.Dismiss();
		panelMgr.BringIn("PausedPanel");
	}
	
	//Callback from button
	void PausePressed() {
		// Pausing is ignored while the paused panel is already current, and without a proxy this
		// throws instead of pausing.
		if(panelMgr.CurrentPanel == null ||	!panelMgr.CurrentPanel.name.Equals("PausedPanel"))
		{
			if(eventProxy) {
				eventProxy.TriggerPause();
				panelMgr.Dismiss();
				panelMgr.BringIn("PausedPanel");
				
				ActivateHUDBackground();
			} else {
				throw new UnityException("Can't find the event proxy");
			}
		}
	}

	//Callback from button
	void RestartPressed() {
		
		panelMgr.Dismiss();
		panelMgr.BringIn("HUDPanel");
		
		// The background fades at rate 4 while the restart waits 0.6 seconds; then the current
		// scene reloads and resume is triggered.
		DeactivateHUDBackground(4.0f);
		StartCoroutine("DelayLevelRestart");
	}
	
	protected IEnumerator DelayLevelRestart() {
		yield return new WaitForSeconds(0.6f);
		
		Application.LoadLevel(Application.loadedLevel);
		if(eventProxy) {
			eventProxy.TriggerResume();
		}
	}
	
	//Callback from button
	void ResumePressed() {
		if(eventProxy) {
			DeactivateHUDBackground(4.0f);
			eventProxy.TriggerResume();
		}
		panelMgr.Dismiss();
		panelMgr.BringIn("HUDPanel");
	}
	
	//Callback from button
	void MenuPressed() { 	
		Application.LoadLevel("MainMenu");
		panelMgr.Dismiss();
		
		// Destroying the parent removes the whole HUD hierarchy along with this component.
		Destroy(transform.parent.gameObject);
	}
	
	//Callback from button
	void OptionsPressed() {
		panelMgr.Dismiss();
		panelMgr.BringIn("OptionsPanel");
	}
	
	void ResetLevelPressed() {
		if(m_serialiser) {
			// The reset button and its children are reactivated before the serialiser resets the
			// level.
			m_resetButton.SetActiveRecursively(true);
			m_serialiser.ResetLevel();
		}
	}	
	
	void FindProxy()
	{
		// When both are missing, the player is tried first and then the logo; if both exist, the
		// logo's proxy replaces the player's in eventProxy, and both stay subscribed.
		if(m_menuObject == null && m_playerObject == null)
		{
			if(m_playerObject == null)
			{
				m_playerObject = GameObject.Find("PlayerCharacter");
				if(m_playerObject != null) {
					eventProxy = m_playerObject.GetComponent<EventProxy>();				
					if(eventProxy != null) {
						eventProxy.OnLevelComplete += OnLevelFinished;
						
						eventProxy.OnLevelReset	+= Reset;
						eventProxy.OnLevelReset	+= Reset;	
					}
				}
			}
			
			if(m_menuObject == null)
			{
				m_menuObject = GameObject.Find("Logo");
				if(m_menuObject != null) {
					eventProxy = m_menuObject.GetComponent<EventProxy>();				
					if(eventProxy != null) {
						eventProxy.OnLevelComplete += OnLevelFinished;
						eventProxy.OnVisorInPlace += ActivateHUDBackground;
					}
				}
			}
		}
		else if(m_playerObject == null)
		{
			m_playerObject = GameObject.Find("PlayerCharacter");
			if(m_playerObject != null) {
				eventProxy = m_playerObject.GetComponent<EventProxy>();				
				if(eventProxy != null) {
					eventProxy.OnLevelComplete += OnLevelFinished;
					
					eventProxy.OnLevelReset	+= Reset;
					eventProxy.OnLevelReset	+= Reset;	
				}
			}
		}
		else if(m_menuObject == null)
		{
			m_menuObject = GameObject.Find("Logo");
			if(m_menuObject != null) {
				eventProxy = m_menuObject.GetComponent<EventProxy>();				
				if(eventProxy != null) {
					eventProxy.OnLevelComplete += OnLevelFinished;
					eventProxy.OnLevelReset	+= Reset;
					eventProxy.OnLevelReset	+= Reset;
					eventProxy.OnVisorInPlace += ActivateHUDBackground;
				}
			}
		}
	}
	
	bool CheckForLevelManager(){	
		if(levelMgr == null){
			// Returns true when a LevelManager is already held or the first one found in the scene
			// is non-null.
			levelMgr = FindSceneObjectsOfType(typeof(LevelManager))[0] as LevelManager;
			if(levelMgr) {
				return true;
			}
		} 
		else {	
			return true;
		}
		return false;
	}
	
	public void AssignNewJumpIndicator(GameObject target)
	{
		m_currentJumpIndicatorTarget = target;
	}
	
	public void AssignNewSlideIndicator(GameObject target)
	{
		m_currentSlideIndicatorTarget = target;
	}
	
	
	
	public void ActivateHUDMessage(string message, float time)
	{
		m_HUDMessage.Text = message;
		
		// Started by name so that Reset can stop it with StopCoroutine using the same name.
		StartCoroutine("BlinkHUDMessage", time);
	}
	
	public void ActivateHUDMessage(string message)
	{
		ActivateHUDMessage(message, m_HUDMessageBlinkTime);
	}
	
	IEnumerator BlinkHUDMessage(float time)
	{
		float currentTime = time;
		
		// Toggles visibility every m_currentBlinkSpeed seconds until the duration runs out; one
		// second at 0.2 s steps toggles about five times, so the final visibility depends on the
		// toggle count.
		while(currentTime > 0.0f)
		{
			m_HUDMessage.Hide(!m_HUDMessage.IsHidden());
			
			yield return new WaitForSeconds(m_currentBlinkSpeed);
			
			currentTime -= m_currentBlinkSpeed;
		}
	}
	
	void Reset()
	{
		// Stops any running blink and hides the message, so it does not outlast a level reset.
		StopCoroutine("BlinkHUDMessage");
		m_HUDMessage.Hide(true);
	}
	
	public void ActivateHUDBackground()
	{
		m_hudBackground.gameObject.GetComponent<ButtonVisibilityController>().Show();
		m_hudBackground.gameObject.GetComponent<MenuItemFadeIn>().FadeIn();
		
		// The runes fade in one second after the background starts its fade.
		StartCoroutine("FadeInMenuArtifacts", 1.0f);
	}
	
	IEnumerator FadeInMenuArtifacts(float time)
	{
		yield return new WaitForSeconds(time);
		
		if(m_radarRunesLargeLarge)
		{
			m_radarRunesLargeLarge.FadeIn();
		}
		if(m_radarRunesLargeSmall)
		{
			m_radarRunesLargeSmall.FadeIn();
		}
		if(m_radarRunesSmall)
		{
			m_radarRunesSmall.FadeIn();
		}
	}
	
	IEnumerator FadeOutMenuArtifacts(float time)
	{
		yield return new WaitForSeconds(time);
		
		if(m_radarRunesLargeLarge)
		{
			m_radarRunesLargeLarge.FadeOut();
		}
		if(m_radarRunesLargeSmall)
		{
			m_radarRunesLargeSmall.FadeOut();
		}
		if(m_radarRunesSmall)
		{
			m_radarRunesSmall.FadeOut();
		}
	}
	
	void HideMenuArtifacts()
	{
		if(m_radarRunesSmall)
		{
			m_radarRunesSmall.Hide(true);
		}
		if(m_radarRunesLargeLarge)
		{
			m_radarRunesLargeLarge.Hide(true);
		}
		if(m_radarRunesLargeSmall)
		{
			m_radarRunesLargeSmall.Hide(true);
		}
	}
	
	IEnumerator SwipeOnHUDBackground() 
	{
		float currentTruncation = 0.0f;
		
		while(currentTruncation < 1.0f)
		{
			// The reveal grows by deltaTime times the swipe rate each frame and is clamped at 1,
			// so the last step shows the whole background before the runes fade in.
			currentTruncation += Time.deltaTime * m_hudBackgroundSwipeRate;
			
			if(currentTruncation > 1.0f)
			{
				currentTruncation = 1.0f;
			}
			
			m_hudBackground.TruncateRight(currentTruncation);
	
			yield return null;
		}
		
		if(m_radarRunesLargeLarge)
		{
			m_radarRunesLargeLarge.FadeIn();
		}
		if(m_radarRunesLargeSmall)
		{
			m_radarRunesLargeSmall.FadeIn();
		}
		if(m_radarRunesSmall)
		{
			m_radarRunesSmall.FadeIn();
		}
	}
	
	public void DeactivateHUDBackground(float rate)
	{
		m_hudBackground.gameObject.GetComponent<MenuItemFadeIn>().FadeOut(rate);
		// The runes are hidden at once rather than faded, while the background fades at the given
		// rate.
		HideMenuArtifacts();
	}
	
	public void DeactivateHUDBackground()
	{
		m_hudBackground.gameObject.GetComponent<MenuItemFadeIn>().FadeOut();
		HideMenuArtifacts();
	}
	
	IEnumerator SwipeOffHUDBackground() 
	{
		float currentTruncation = 1.0f;
		
		// The runes disappear before the background starts shrinking back to zero.
		if(m_radarRunesLargeLarge)
		{
			m_radarRunesLargeLarge.Hide(true);
		}
		if(m_radarRunesLargeSmall)
		{
			m_radarRunesLargeSmall.Hide(true);
		}
		if(m_radarRunesSmall)
		{
			m_radarRunesSmall.Hide(true);
		}
		
		while(currentTruncation > 0.0f)
		{
			currentTruncation -= Time.deltaTime * m_hudBackgroundSwipeRate;
			
			if(currentTruncation < 0.0f)
			{
				currentTruncation = 0.0f;
			}
			
			m_hudBackground.TruncateRight(currentTruncation);
	
			yield return null;
		}
	}
	
	
	public void ToggleAudioPressed()
	{
		// Flips the stored setting and reads it back, then fires the matching proxy event and
		// enables or disables the scene's AudioListener; this needs both the serialiser and the
		// proxy.
		m_serialiser.SetAudioEnabled(!m_serialiser.IsAudioEnabled());
		
		if(m_serialiser.IsAudioEnabled())
		{
			eventProxy.TriggerAudioOn();
			
			AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
			if(listener)
			{
				listener.enabled = true;
			}
		}
		else
		{
			eventProxy.TriggerAudioOff();
			
			AudioListener listener = (AudioListener)FindObjectOfType(typeof(AudioListener));
			if(listener)
			{
				listener.enabled = false;
			}
		}
	}
}
