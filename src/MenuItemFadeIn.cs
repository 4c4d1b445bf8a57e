/*
 * Fades the sprite, or else the sprite text, on this object between transparent and target alphas,
 * using per-frame coroutines that subclasses override. FadeIn unhides the item, cancels any
 * fade-out and runs DoFadeIn. FadeOut cancels the fade-in and runs DoFadeOut, and GetAlpha lets
 * callers poll progress.
 */
using UnityEngine;
using System.Collections;

public class MenuItemFadeIn : MonoBehaviour {
	protected SpriteBase m_sprite;
	protected SpriteText m_text;
	public float m_fadeInTime = 1.0f;
	public float m_fadeInTo = 1.0f;
	public float m_fadeOutTime;
	public float m_fadeOutTo;
	
	// Use this for initialization
	void Start () 
	{
		m_sprite = GetComponent<SpriteBase>();
	}
	
	/// <summary>
	/// The duration is m_fadeInTime divided by rate; the no-argument FadeIn passes a rate of 1, so
	/// that fade takes m_fadeInTime.
	/// </summary>
	public void FadeIn(float rate)
	{
		// Fetched here as well because FadeIn can be called from another component's Awake, before
		// Start runs; text is used only when no sprite exists.
		if (!m_sprite)
			m_sprite = GetComponent<SpriteBase>();
		if (!m_sprite)
			m_text = GetComponent<SpriteText>();
			
		// Set initial colour
		if (m_sprite && m_sprite.IsHidden())
			m_sprite.Hide(false);
		if (m_text && m_text.IsHidden())
			m_text.Hide(false);
		
		StopCoroutine("DoFadeOut");
		StartCoroutine("DoFadeIn", m_fadeInTime / rate);
	}
	public void FadeIn(){
		FadeIn(1.0f);
	}
	
	protected Color m_colour;
  
	// coroutine to do the fade
	protected virtual IEnumerator DoFadeIn(float time)
	{
		if (m_sprite)
		{
			m_sprite.SetColor(new Color (1f, 1f, 1, 0));
			m_colour = m_sprite.color;
			// Alpha gained per second: fading from 0 to 1 over 0.5 s adds 2 per second, clamped at
			// the target.
			float lerpInterval = (m_fadeInTo - m_colour.a) / time;
			while (m_colour.a < m_fadeInTo)
			{
				m_colour.a += Time.deltaTime * lerpInterval;
			
				// Checks to make sure we haven't gone past the target
				if (m_colour.a > m_fadeInTo)
					m_colour.a = m_fadeInTo;			
				m_sprite.SetColor(m_colour);			
				yield return null;
			}
		}
		else if (m_text)
		{
			m_text.SetColor(new Color (1f, 1f, 1, 0));
			m_colour = m_text.color;
			float lerpInterval = (m_fadeInTo - m_colour.a) / time;
			while (m_colour.a < m_fadeInTo)
			{
				m_colour.a += Time.deltaTime * lerpInterval;
				// Checks to make sure we haven't gone past the target
				if (m_colour.a > m_fadeInTo)
					m_colour.a = m_fadeInTo;			
				m_text.SetColor(m_colour);
				
				yield return null;
			}
		}
		else
		{
			Debug.LogWarning("FadeIn() called on an object that does not have a Sprite or a SpriteText");
		}
	}
	
	//set the alpha to 0 and hide this sprite
	public void Hide(bool doHide)
	{
		// Stops every coroutine on this component, including fades, then zeroes alpha while
		// keeping the last stored RGB.
		StopAllCoroutines();
		m_colour.a = 0;
		if (m_sprite)
		{
			m_sprite.SetColor(m_colour);			
			m_sprite.Hide(doHide);
		}
		else if (m_text)
		{
			m_text.SetColor(m_colour);
			m_text.Hide(doHide);
		}
	}
  
	public void FadeOut(float rate)
	{
		if (m_sprite && m_sprite.IsHidden())
			m_sprite.Hide(false);
		else if (m_text && m_text.IsHidden())
			m_text.Hide(false);
		else
		{
			Debug.LogWarning("FadeOut() called on an object that does not have a Sprite or a SpriteText");
		}
		
		// A zero fade-out time is replaced, permanently, by the fade-in time.
		if(m_fadeOutTime == 0)
			m_fadeOutTime = m_fadeInTime;
		
		StopCoroutine("DoFadeIn");
		StartCoroutine("DoFadeOut", m_fadeOutTime / rate);
	}
	
	public void FadeOut(){
		FadeOut(1.0f);
	}
	 
	protected virtual IEnumerator DoFadeOut(float time)
	{
		m_colour = m_sprite ? m_sprite.color : m_text.color;
		// The step is negative when fading down, so adding it lowers alpha: going from 1 to 0 over
		// 0.5 s is -2 per second.
		float lerpInterval = (m_fadeOutTo - m_colour.a) / time;
		while (m_colour.a > m_fadeOutTo)
		{
			m_colour.a += Time.deltaTime * lerpInterval;
		
			// Checks to make sure we haven't gone past the target
			if (m_colour.a < m_fadeOutTo)
				m_colour.a = m_fadeOutTo;
		
			if (m_sprite)
				m_sprite.SetColor(m_colour);
			else if (m_text)
				m_text.SetColor(m_colour);
			else
			{
				Debug.LogWarning("DoFadeOut() called on an object that does not have a Sprite or a SpriteText");
			}
		
			yield return null;
		}		
	}
	
	public float GetAlpha()
	{
		if (m_sprite)
			return m_sprite.Color.a;
		else if (m_text)
			return m_text.Color.a;
		
		Debug.LogWarning("GetAlpha() called on an object that does not have a Sprite or a SpriteText");
		// Reports fully opaque when neither component is present.
		return 1.0f;
	}
}
