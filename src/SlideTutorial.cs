/*
 * Shows the slide prompt in a loop until the player slides. When the player's OnPlaySlideTutorial
 * event fires, StartTutorial checks the player's sliding state. If the player is not sliding, it
 * hooks OnSlide to CompleteTutorial and fades in the text, arrow and label. It then runs a chain
 * of sprite fade-in, a wait for the animation, a wait for repeatDelay and a fade-out, after which
 * it calls itself again. The loop stops when CancelAnimations cancels the pending waits and fades
 * on this object and on the sprite.
 */
using UnityEngine;
/// <summary>
/// Facts and needed elements needed for the SlideTutorial.
/// It fades the tutorial in and out repeatedly until the player
/// slides.
/// </summary>
public class SlideTutorial : Tutorial
{
	public PackedSprite tutorialSprite; //need both to fade out individually
	public Color white = new Color(1,1,1,1); //current value after fade-in
	public Color transparent = new Color(1,1,1,0); //current value after fade-out
	public float fadeOutDelay = 0.6f; //delay before starting fade-out
	public float fadeInDuration = 0.2f;
	public float fadeOutDuration = 0.2f;
	public float finishedFadeOutDuration = 0.2f; //used when the tutorial is completed or reset
	public float repeatDelay = 0.5f; //delay in seconds before starting a new fade-in timer

    protected override void StartTutorial()
    {
        // The player is looked up by object name on every pass. If it or its PlayerState is
        // missing, only a warning is logged and no prompt appears.
        GameObject Player = GameObject.Find("PlayerCharacter");
        if (Player != null)
        {
        	PlayerState state = Player.GetComponent<PlayerState>();
        	if (state != null)
        	{
        		if(state.m_isSliding == false) 
        		{
        			// Dropped first, so each pass of the loop leaves one completion listener.
        			RemoveCompleteCallback();
        			RegisterCompleteCallback();
        			// Earlier fades and waits are cancelled first, so a fade-out left over from
        			// the previous pass cannot run over the new fade-in.
        			CancelAnimations();
        			if(tutorialSprite) 
        			{
        				tutorialSprite.PlayAnim(0);
        			}
        			if(textSprite) 
        			{
        				FadeSpriteAlpha.Do(textSprite, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), fadeInDuration, 0, null, null);
        			}
					if(m_arrow)
					{
						FadeSpriteAlpha.Do(m_arrow, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), fadeInDuration, 0, null, null);
					}
					if(m_text)
					{
						FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), fadeInDuration, 0, null, null);
					}
        			if(tutorialSprite) 
        			{
	        			// Setting the sprite to transparent makes each pass fade in from alpha 0
	        			// rather than from wherever the last fade stopped.
	        			tutorialSprite.SetColor(transparent);
	        		}
        			if(tutorialSprite) 
        			{
        				// One pass is: fade in, wait one play of the current animation, wait
        				// repeatDelay, wait fadeOutDelay, fade out, then restart. With the
        				// defaults and a 1 s animation, a pass takes 0.2 + 1 + 0.5 + 0.6 + 0.2 =
        				// 2.5 s.
        				FadeSpriteAlpha.Do(tutorialSprite, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), fadeInDuration, 0, null, a => 
        				{
        					// The waits are attached to this gameObject, so Cancel(gameObject) in
        					// CancelAnimations breaks the loop between fades.
        					Wait.Do(this.gameObject, tutorialSprite.GetCurAnim().GetDuration(),null, x => {
						Wait.Do(this.gameObject, repeatDelay, null, w => 
						                     {
													FadeSpriteAlpha.Do(tutorialSprite, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), fadeOutDuration, fadeOutDelay, null, v =>
           				    						{
           											// Each restart goes back through the sliding check,
           											// so a player found sliding at that moment is
           											// resumed instead of getting another pass.
           											StartTutorial();
           										});
						                     });
						});
        				});
        			}
        		}
        		else
        		{
        			// The player is already sliding, so the prompt is skipped and TriggerResume is
        			// called straight away, as CompleteTutorial does.
        			playerEventProxy.TriggerResume();
        		}
        	}
         else
        	{
            Debug.LogWarning("state is null");
            }
        }
        else
        {
            Debug.LogWarning("Player is null");
        }
    }

	/*
	Register event listeners to player
	to play tutorial.
  */
	protected override void RegisterTriggerCallback() 
	{
		// The base Start calls this once the player's EventProxy is found; the event then starts
		// the loop.
		playerEventProxy.OnPlaySlideTutorial += StartTutorial;
	}

	//Register event listeners to player
	//for removing tutorial
	protected override void RegisterCompleteCallback() 
	{
		playerEventProxy.OnSlide += CompleteTutorial;
	}

	/*
    Remove item event listeners on exit
    */
    protected override void RemoveCompleteCallback() 
    {
    	// Called on completion and on reset, so sliding after a reset does not complete the
    	// tutorial again.
    	playerEventProxy.OnSlide -= CompleteTutorial;
    }

	//removes both the trigger and the complete listeners
	protected override void RemoveCallbacks() 
	{
		// The base OnDestroy calls this so a destroyed tutorial stays off the player's events.
		playerEventProxy.OnPlaySlideTutorial -= StartTutorial;
		playerEventProxy.OnSlide -= CompleteTutorial;
	}
	/*
    Hide light and tutorial text
    */
	protected override void HideSprites(bool immediately=false)
	{
		Debug.Log("HideSprites() called on tutorial");
		if(immediately) 
		{
			if(tutorialSprite) 
			{
				tutorialSprite.SetColor(transparent);
			}
			if(textSprite) 
			{
				textSprite.SetColor(transparent);
			}
			if(m_text) 
			{
				m_text.SetColor(transparent);
			}
			if(m_arrow)
			{
				m_arrow.SetColor(transparent);
			}
		} 
		else 
		{
			if(tutorialSprite) 
			{
				// Uses finishedFadeOutDuration rather than fadeOutDuration, because this hide
				// comes from completion or reset, not from a loop pass.
				FadeSpriteAlpha.Do(tutorialSprite, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), finishedFadeOutDuration, 0.0f, null, null);
			}
			if(textSprite) 
			{
				FadeSpriteAlpha.Do(textSprite, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), finishedFadeOutDuration, 0.0f, null, null);
			}
			if(m_text) 
			{
				FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), finishedFadeOutDuration, 0.0f, null, null);
			}
			if(m_arrow)
			{
				FadeSpriteAlpha.Do(m_arrow, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), finishedFadeOutDuration, 0.0f, null, null);
			}
		}
	}

	/*
    Cancel animations
    */
	protected override void CancelAnimations()
	{
		Debug.Log("Cancel animations");
		EZAnimator.instance.Cancel(gameObject);
		EZAnimator.instance.Cancel(tutorialSprite);
		EZAnimator.instance.Cancel(textSprite);
	}
}
