/*
 * Fades a prompt's sprites and label to opaque when started and back to transparent when hidden,
 * each fade taking alphaFadeDuration seconds. StartTutorial cancels running animations before it
 * starts new fades. HideSprites either sets the colours at once or fades them. The callback
 * overrides are empty, so this class adds no player listeners of its own. The base class still
 * routes level reset and respawn to CancelAnimations and HideSprites.
 */
using UnityEngine;
/// <summary>
/// Facts and needed elements needed for the RunTutorial.
/// It fades in the tutorial sprites when started and fades
/// them out when hidden.
/// </summary>
public class RunTutorial : Tutorial
{
	public PackedSprite tutorialSprite; //need both to fade out individually
	/// <summary>
	/// Fades target this colour, so the tint stays white and only alpha moves between this and
	/// transparent.
	/// </summary>
	public Color white = new Color(1,1,1,1); //current value after fade-in
	public Color transparent = new Color(1,1,1,0); //current value after fade-out
	public float repeatDelay = 0.5f;
	public float alphaFadeDuration = 0.2f;

	/// <summary>
	/// Fade-ins use zero delay and no callbacks, so all four elements reach full alpha together,
	/// for example after 0.2 s with the default duration.
	/// </summary>
	protected override void StartTutorial()
	{
		RegisterCompleteCallback();
		CancelAnimations();
		if(tutorialSprite) 
		{
			// Restarts the sprite's first animation so it plays from its start each time the
			// prompt appears.
			tutorialSprite.PlayAnim(0);
		}
		if(textSprite) 
		{
			FadeSpriteAlpha.Do(textSprite, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0, null, null);
		}
		if(m_arrow)
		{
			FadeSpriteAlpha.Do(m_arrow, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0, null, null);
		}
		if(m_text)
		{
			FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0, null, null);
		}
		if(tutorialSprite) 
		{
			FadeSpriteAlpha.Do(tutorialSprite, EZAnimation.ANIM_MODE.To, white, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0, null, null);
		}

	}
	/// <summary>
	/// These four overrides are empty, so RemoveCallbacks and RemoveCompleteCallback have nothing
	/// to undo when the base class calls them.
	/// </summary>
	protected override void RegisterTriggerCallback() { }
	protected override void RegisterCompleteCallback() { }
	protected override void RemoveCompleteCallback() { }
	protected override void RemoveCallbacks() { }
	/*
    Hide light and tutorial text
    */
	protected override void HideSprites(bool immediately=false)
	{
		// The immediate path is what the base Start uses to hide everything before the first frame
		// shows.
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
				FadeSpriteAlpha.Do(tutorialSprite, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0.0f, null, null);
			}
			if(textSprite) 
			{
				FadeSpriteAlpha.Do(textSprite, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0.0f, null, null);
			}
			if(m_text) 
			{
				FadeTextAlpha.Do(m_text, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0.0f, null, null);
			}
			if(m_arrow)
			{
				FadeSpriteAlpha.Do(m_arrow, EZAnimation.ANIM_MODE.To, transparent, new EZAnimation.Interpolator(EZAnimation.linear), alphaFadeDuration, 0.0f, null, null);
			}
		}
	}
	/*
    Cancel animations
    */
	protected override void CancelAnimations()
	{
		// Cancels EZ animations on this object, the tutorial sprite and the text sprite, so a new
		// fade does not compete with an older one.
		EZAnimator.instance.Cancel(gameObject);
		EZAnimator.instance.Cancel(tutorialSprite);
		EZAnimator.instance.Cancel(textSprite);
	}
}
