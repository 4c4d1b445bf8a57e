/*
 * Plays the startup logo sequence on this object's Animation and reports progress through its
 * EventProxy. Start plays Spawn backwards. When the visor is in place, AnimateLogo replays Spawn,
 * Loading and Logo at triple speed, waiting each clip's scaled length and updating the status
 * text. It then fires logo-finished, blinks the text for a second, plays End and fires
 * logo-dismissed.
 */
using UnityEngine;
using System.Collections;

[RequireComponent (typeof (Animation))]
[RequireComponent (typeof (EventProxy))]

// Menu Animation Script
// Controls the animation for the loading screen that plays when the game is first started

public class MenuAnimation : MonoBehaviour {

	private EventProxy m_eventProxy;	// Event proxy used to hook onto the logo events

	public SpriteText m_logoText;
	public float m_textBlinkRate;

	// Use this for initialization
	void Start () {

		// Setup the automatic wrap modes on the animations
		m_eventProxy = (EventProxy) GetComponent(typeof(EventProxy));

		// Once stops each clip at its end, so the waits below cover a single play.
		animation["Loading"].wrapMode = WrapMode.Once;
		animation["Logo"].wrapMode = WrapMode.Once;
		animation["End"].wrapMode = WrapMode.Once;
		animation["Spawn"].wrapMode = WrapMode.Once;

		animation["Spawn"].speed = -1;
		animation.Play("Spawn");

		// Hookup to the events
		m_eventProxy.OnVisorInPlace += new EventProxy.EventHandler(VisorInPlace);
	}
	
	// Once the visor has come into place for the loading screen, start slow animation playing
	void VisorInPlace()
	{
		StartCoroutine("AnimateLogo");
	}

	IEnumerator AnimateLogo()
	{
		yield return new WaitForSeconds (1.00f);

		// Speed up the logo
		animation["Spawn"].speed = 3.0f;
		animation["Loading"].speed = 3.0f;
		animation["Logo"].speed = 3.0f;

		animation.Play("Spawn");

		// The wait is clip length over speed: a 1.5 s clip at speed 3 waits 0.5 s.
		yield return new WaitForSeconds(animation["Spawn"].length / animation["Spawn"].speed);

		//Show the Logo Text
		m_logoText.Hide(false);
		animation.Play("Loading");
		m_logoText.Text = "Booting...";

		yield return new WaitForSeconds(animation["Loading"].length / animation["Loading"].speed + 0.2f);

		animation.Play("Logo");
		m_logoText.Text = "Initialising...";

		yield return new WaitForSeconds(animation["Logo"].length / animation["Logo"].speed);

		// Blink the "System Online" piece of text
		m_logoText.Text = "System Online.";
		// Started by name so StopCoroutine can end the blinking below.
		StartCoroutine("BlinkText");
		m_eventProxy.TriggerLogoFinished();
		

		yield return new WaitForSeconds(1.00f);

		// Stop blinking
		StopCoroutine("BlinkText");
		m_logoText.Text = string.Empty;

		// End the animation
		animation.Play("End");
		yield return new WaitForSeconds(animation["End"].length / animation["End"].speed);

		// Notify the menu split to roll open
		m_eventProxy.TriggerLogoDismissed();
	}

	// Constantly changes the alpha of the m_logoText in order to make it flash
	IEnumerator BlinkText()
	{
		while (true)
		{
			// Each toggle flips visibility, so a 0.25 s rate gives two blinks per second.
			m_logoText.Hide (!m_logoText.IsHidden());
			yield return new WaitForSeconds(m_textBlinkRate);
		}
	}

	// Update is called once per frame
	void Update () 
	{	
	}
}
