/*
 * Plays the player's legacy Animation clips from EventProxy events and from per-frame state. Event
 * handlers cross-fade to the jump, fall, land, glide, slide and phase clips. Update keeps the run
 * clip going on the ground, with a playback speed taken from PlayerPhysics.m_currentSpeed. Pause
 * and level complete disable the Animation component, and resume, level start and level reset
 * enable it again; listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// Animates the player character model.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
	// The Transforms used to mix the phase animations together.
	#region Public Members
	public Transform m_rightShoulder;
	public Transform m_leftShoulder;
	/// <summary>
	/// Upper bound on the run clip's playback speed, applied in Update.
	/// </summary>
	public float m_maxRunAnimationSpeed = 4.0f;
	/// <summary>
	/// Multiplier from current speed to run clip playback speed; speed 3 with a modifier of 0.5
	/// plays at 1.5.
	/// </summary>
	public float m_runAnimationSpeedModifier;
	#endregion

	#region Component References
	private EventProxy m_playerEventProxy;
	private PlayerState m_playerState;
	private PlayerPhysics m_playerPhysics;
	#endregion

	#region Private Methods
	/// <summary>
	/// Components must be fetched before listeners are added, as AddEventListeners uses the proxy;
	/// Stop leaves no clip playing until an event or Update picks one.
	/// </summary>
	private void Start()
	{
		GetAttachedComponents();
		AddEventListeners();
		ApplyAnimationSettings();
		animation.Stop();
	}
	
	private void GetAttachedComponents()
	{
		m_playerEventProxy = GetComponent<EventProxy>();
		m_playerState = GetComponent<PlayerState>();
		m_playerPhysics = GetComponent<PlayerPhysics>();
	}
	
	private void ApplyAnimationSettings()
	{
		animation["idle"].wrapMode = WrapMode.Loop;
		animation["run"].wrapMode = WrapMode.Loop;
		animation["jump"].wrapMode = WrapMode.Loop;
		animation["jump_v2WIP"].wrapMode = WrapMode.Loop;
		animation["fall"].wrapMode = WrapMode.Loop;
		animation["land"].wrapMode = WrapMode.Loop;
		animation["glide"].wrapMode = WrapMode.Loop;
		animation["slide"].wrapMode = WrapMode.Loop;
		animation["slidestart"].wrapMode = WrapMode.Once;
		animation["phaseneg"].wrapMode = WrapMode.Once;
		// Layer 10 sits above the base clips, and each mixing transform limits a phase clip to one
		// shoulder and its children, so it blends over the running body.
		animation["phaseneg"].layer = 10;
		animation["phaseneg"].AddMixingTransform(m_rightShoulder, true);
		animation["phasepos"].wrapMode = WrapMode.Once;
		animation["phasepos"].layer = 10;
		animation["phasepos"].AddMixingTransform(m_leftShoulder, true);
	}
	
	private void AddEventListeners()
	{
		m_playerEventProxy.OnJump += ApplyJump;
		m_playerEventProxy.OnFall += ApplyFall;
		m_playerEventProxy.OnLand += ApplyLand;
		m_playerEventProxy.OnGlide += ApplyGlide;
		m_playerEventProxy.OnSlide += ApplySlide;
		m_playerEventProxy.OnPause += HandlePause;
		m_playerEventProxy.OnResume += HandleResume;
		m_playerEventProxy.OnLevelComplete += HandlePause;
		m_playerEventProxy.OnLevelStart += HandleResume;
		m_playerEventProxy.OnLevelReset += HandleResume;

		m_playerEventProxy.OnChangePhase += ApplyPhaseChange;
	}
	
	private void RemoveEventListeners()
	{
		m_playerEventProxy.OnJump -= ApplyJump;
		m_playerEventProxy.OnFall -= ApplyFall;
		m_playerEventProxy.OnLand -= ApplyLand;
		m_playerEventProxy.OnGlide -= ApplyGlide;
		m_playerEventProxy.OnSlide -= ApplySlide;
		m_playerEventProxy.OnPause -= HandlePause;
		m_playerEventProxy.OnResume -= HandleResume;
		m_playerEventProxy.OnLevelComplete -= HandlePause;
		m_playerEventProxy.OnLevelStart -= HandleResume;
		m_playerEventProxy.OnLevelReset -= HandleResume;

		m_playerEventProxy.OnChangePhase -= ApplyPhaseChange;
	}
	
	private void HandlePause()
	{
		animation.enabled = false;
	}
	
	private void HandleResume()
	{
		animation.enabled = true;
	}
	
	private void ApplySlide()
	{
		animation.CrossFade("slidestart");
		animation.CrossFade("slide");
	}
	
	private void ApplyGlide()
	{
		animation.CrossFade("glide");
	}
	
	private void ApplyFall()
	{
		// A 0.1 s fade is shorter than CrossFade's default, so the fall pose takes over quickly.
		animation.CrossFade("fall", 0.1f);
	}
	
	private void ApplyJump()
	{
		animation.CrossFade("jump");
	}
	
	private void ApplyLand()
	{
		animation.CrossFade("land");
	}
	
	/// <summary>
	/// Reads the phase flag when the event is dispatched; StopSameLayer fades out only the other
	/// clip on layer 10, leaving base-layer clips playing.
	/// </summary>
	private void ApplyPhaseChange()
	{
		if(m_playerState.m_onPositivePhase)
		{
			animation.CrossFade("phasepos", 0.1f, PlayMode.StopSameLayer);
		}
		else
		{
			animation.CrossFade("phaseneg", 0.1f, PlayMode.StopSameLayer);
		}
	}

	private void Update()
	{
		// Don't bother playing the animation if we're not moving quickly.
		// Otherwise set the run animation speed based on the current speed.
		if(m_playerPhysics.m_currentSpeed > 0)
		{
			// Example: speed 10 with a modifier of 0.5 gives 5, which the cap below lowers to the
			// default 4. Sliding, or being airborne without gliding, leaves the current clip
			// alone.
			if(m_playerState.m_isLanded && !m_playerState.m_isSliding)
			{
				animation.CrossFade("run");

				animation["run"].speed = m_playerPhysics.m_currentSpeed * m_runAnimationSpeedModifier;
				
				// Don't let it go faster than the root motion is...
				if(animation["run"].speed > m_maxRunAnimationSpeed)
				{
					animation["run"].speed = m_maxRunAnimationSpeed;
				}
			}
			else if(m_playerState.m_isGliding)
			{
				animation.CrossFade("glide");
			}
		}
	}
	
	private void OnDestroy()
	{
		RemoveEventListeners();
	}
	#endregion
}
