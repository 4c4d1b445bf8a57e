/*
 * A fade-in variant that first flickers the sprite between transparent and half alpha at random
 * intervals, then fades from zero to the target over the requested time.
 */
using UnityEngine;
using System.Collections;

public class MenuItemFlickerOnOff : MenuItemFadeIn 
{
	public float m_flickerTime;
	public float m_minFlickerSpeed;
	public float m_maxFlickerSpeed;

    // coroutine to do the fade in
    protected override IEnumerator DoFadeIn(float a_time)
    {
    	float currentTime = 0.0f;
    		
    	m_colour = m_sprite.color;
    	
    	while (currentTime < m_flickerTime)
    	{
		    // Each toggle waits a random time, in seconds, between the minimum and maximum speeds.
		    float time = Random.Range(m_minFlickerSpeed, m_maxFlickerSpeed);
		    
		    currentTime += time;
    	
    		yield return new WaitForSeconds(time);

    		// Set the prompt alpha
    		if (m_colour.a == 0) 
    		{
    			m_colour.a = 0.5f;
    		} 
    		else 
    		{
    			m_colour.a = 0;
    		}
    	
    		m_sprite.SetColor(m_colour);
    	}
    	
    	m_colour.a = 0;	
    	
	    float lerpInterval = (m_fadeInTo - m_colour.a) / a_time;
	    while( m_colour.a < m_fadeInTo)
	    {
		      m_colour.a += Time.deltaTime * lerpInterval;
		
		      // Checks to make sure we haven't gone past the target
		      if(m_colour.a > m_fadeInTo)
			       m_colour.a = m_fadeInTo;
		
		      m_sprite.SetColor(m_colour);
		
		      yield return null;
	    }	
    } 
}
