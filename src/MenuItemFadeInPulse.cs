/*
 * Fades a sprite in like MenuItemFadeIn, then pulses its alpha between the minimum and maximum
 * until a fade-out stops the pulse. isFadingIn holds the pulse direction across frames.
 */
using UnityEngine;
using System.Collections;

// MenuItemFadeIn Script
// Controls the fading in of the PackedSprite surface for the prompts (new character and valhalla reports)

public class MenuItemFadeInPulse : MenuItemFadeIn
{
	/// <summary>
	/// Starts false, so the first swing after the fade-in goes down.
	/// </summary>
	bool isFadingIn = false;
	public float m_pulseTime = 1.0f;
	public float m_maxPulseAlpha = 1.0f;
	public float m_minPulseAlpha;

    // coroutine to do the fade in
    protected override IEnumerator DoFadeIn(float time)
    {
	     // A pulse left from an earlier fade-in is stopped, so only one runs after this one.
	     StopCoroutine("Pulse");
	     m_colour = m_sprite.color;
	     float lerpInterval = (m_fadeInTo - m_colour.a) / time;
	     while( m_colour.a < m_fadeInTo)
	     {
		      m_colour.a += Time.deltaTime * lerpInterval;
		
		      // Checks to make sure we haven't gone past the target
		      if(m_colour.a > m_fadeInTo)
			       m_colour.a = m_fadeInTo;
		
		      m_sprite.SetColor(m_colour);
		
		      yield return null;
	     }	
	
	     // Once we're done fading in, we want to start pulsing the prompt graphic
	     StartCoroutine("Pulse");
    }  
  
    // coroutine to do the fade out
    protected override IEnumerator DoFadeOut(float time)
    {
    	// The pulse is stopped first so it no longer writes colour, then alpha restarts from the
    	// fade-in target wherever the pulse left it.
    	StopCoroutine("Pulse");
    	m_colour.a = m_fadeInTo;
    	m_sprite.SetColor(m_colour);
        m_colour = m_sprite.color;
        float lerpInterval = (m_fadeOutTo - m_colour.a) / time;
        while (m_colour.a > m_fadeOutTo)
        {
            m_colour.a += Time.deltaTime * lerpInterval;
        
            // Checks to make sure we haven't gone past the target
            if (m_colour.a < m_fadeOutTo)
                m_colour.a = m_fadeOutTo;
        
            m_sprite.SetColor(m_colour);
        
            yield return null;
        }
    }
	
	IEnumerator Pulse()
	{		
		// The step per second spans the range in m_pulseTime: min 0.2, max 1 and time 0.8 give 1
		// per second, with each half-swing taking 0.8 s.
		float lerpInterval = (m_maxPulseAlpha - m_minPulseAlpha) / m_pulseTime;
		while (true)
		{
			if (isFadingIn)
			{
				m_colour.a += Time.deltaTime * lerpInterval;
				
				// Checks to make sure we haven't gone past the target
				if (m_colour.a > m_maxPulseAlpha)
				{
					// Reaching a bound clamps alpha there and reverses direction.
					m_colour.a = m_maxPulseAlpha;
					isFadingIn = false;
				}
			} 
			else 
			{
				m_colour.a -= Time.deltaTime * lerpInterval;
				
				// Checks to make sure we haven't gone past the target
				if (m_colour.a < m_minPulseAlpha)
				{
					m_colour.a = m_minPulseAlpha;
					isFadingIn = true;
				}
			}
			
			m_sprite.SetColor(m_colour);
			
			yield return null;
		}
	}
}
