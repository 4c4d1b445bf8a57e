using UnityEngine;
using System.Collections;

/// <summary>
/// The runner's state: what it is doing, which platform it stands on, its phase and its last
/// checkpoint. PlayerInput and PlayerPhysics ask for actions here; the player's events change it.
/// </summary>
public class PlayerState : MonoBehaviour
{
	public enum Platforms
	{
		Platform,
		PhasePlatform
	}

	#region Public Members
	public bool m_isStarted;
	public bool m_isJumping;
	// The runner starts in the air, so gravity pulls it onto the first platform and it lands there.
	public bool m_isInAir = true;
	public bool m_isLanded;
	public bool m_isGliding;
	public bool m_isSliding;
	public bool m_onPositivePhase = true;
	public bool m_attachedToSpline;
	public bool m_hasHitWall;
	public bool m_onEndRamp;
	public bool m_isJumpTutorial;
	public bool m_isSlideTutorial;
	public bool m_isPhaseTutorial;
	public Platforms m_onPlatform;
	public Checkpoint m_lastCheckpointHit;
	public string m_nextLevel;		// The scene that HUD loads when Continue is pressed
	public float m_slideTime = 1.0f;	// How long a slide lasts, in seconds
	#endregion

	#region Component References
	private EventProxy m_playerEventProxy;
	private PlayerPhysics m_playerPhysics;
	private CharacterController m_controller;
	#endregion

	private bool m_hasFallen;

	#region Public Methods
	public void RequestJump()
	{
		if(m_isStarted && m_isLanded)
		{
			m_isJumping = true;
			m_isInAir = true;
			m_isLanded = false;
			m_playerEventProxy.TriggerJump();
		}
	}

	/// <summary>
	/// PlayerPhysics calls this once it has added the jump impulse.
	/// </summary>
	public void FinishJump()
	{
		m_isJumping = false;
	}

	public void RequestSlide()
	{
		if(m_isLanded && m_isSliding == false)
		{
			m_isSliding = true;
			m_playerEventProxy.TriggerSlide();
			StartCoroutine("FinishSlide");
		}
	}

	public void RequestGlide()
	{
		m_isGliding = true;
		m_isInAir = true;
		m_playerEventProxy.TriggerGlide();
	}

	public void SetIsPositivePhaseOn(bool isPositivePhaseOn)
	{
		m_onPositivePhase = isPositivePhaseOn;
	}

	/// <summary>
	/// Puts the movement back to the starting state; the phase, started flag and last checkpoint
	/// stay as they are.
	/// </summary>
	public void ResetState()
	{
		StopCoroutine("FinishSlide");
		m_isJumping = false;
		m_isSliding = false;
		m_isGliding = false;
		m_isLanded = false;
		m_isInAir = true;
		m_hasHitWall = false;
		m_hasFallen = false;
	}
	#endregion

	#region Private Methods
	private void Start()
	{
		m_playerEventProxy = GetComponent<EventProxy>();
		m_playerPhysics = GetComponent<PlayerPhysics>();
		m_controller = GetComponent<CharacterController>();
		AddEventListeners();
	}

	private void Update()
	{
		// The first frame of falling, outside a glide, raises the fall event once.
		if(m_isInAir && m_isGliding == false && m_hasFallen == false && m_playerPhysics.GetFallingVelocity() < 0)
		{
			m_hasFallen = true;
			m_playerEventProxy.TriggerFall();
		}

		// Running off the end of a platform puts the runner in the air.
		if(m_isLanded && m_controller.isGrounded == false)
		{
			m_isLanded = false;
			m_isInAir = true;
		}
	}

	IEnumerator FinishSlide()
	{
		yield return new WaitForSeconds(m_slideTime);

		m_isSliding = false;
		m_playerEventProxy.TriggerFinishSlide();
	}

	private void AddEventListeners()
	{
		m_playerEventProxy.OnLevelStart += HandleLevelStart;
		m_playerEventProxy.OnLevelReset += HandleLevelReset;
		m_playerEventProxy.OnLand += HandleLand;
		m_playerEventProxy.OnChangePhase += HandlePhaseChange;
		m_playerEventProxy.OnCheckpointHit += HandleCheckpointHit;
		m_playerEventProxy.OnHitWall += HandleHitWall;
		m_playerEventProxy.OnPlayJumpTutorial += HandleJumpTutorial;
		m_playerEventProxy.OnPlaySlideTutorial += HandleSlideTutorial;
		m_playerEventProxy.OnPlayPhaseTutorial += HandlePhaseTutorial;
		m_playerEventProxy.OnPlayerEndlessRunDeath += HandleEndlessRunDeath;
	}

	private void RemoveEventListeners()
	{
		m_playerEventProxy.OnLevelStart -= HandleLevelStart;
		m_playerEventProxy.OnLevelReset -= HandleLevelReset;
		m_playerEventProxy.OnLand -= HandleLand;
		m_playerEventProxy.OnChangePhase -= HandlePhaseChange;
		m_playerEventProxy.OnCheckpointHit -= HandleCheckpointHit;
		m_playerEventProxy.OnHitWall -= HandleHitWall;
		m_playerEventProxy.OnPlayJumpTutorial -= HandleJumpTutorial;
		m_playerEventProxy.OnPlaySlideTutorial -= HandleSlideTutorial;
		m_playerEventProxy.OnPlayPhaseTutorial -= HandlePhaseTutorial;
		m_playerEventProxy.OnPlayerEndlessRunDeath -= HandleEndlessRunDeath;
	}

	private void HandleLevelStart()
	{
		m_isStarted = true;
	}

	private void HandleLevelReset()
	{
		ResetState();
		m_isStarted = false;
		m_lastCheckpointHit = null;
		m_onPositivePhase = true;
	}

	private void HandleLand()
	{
		m_isLanded = true;
		m_isInAir = false;
		m_isJumping = false;
		m_isGliding = false;
		m_hasFallen = false;
	}

	private void HandlePhaseChange()
	{
		m_onPositivePhase = !m_onPositivePhase;
	}

	private void HandleCheckpointHit(Checkpoint checkpoint)
	{
		m_lastCheckpointHit = checkpoint;
	}

	private void HandleHitWall()
	{
		m_hasHitWall = true;
	}

	private void HandleJumpTutorial()
	{
		m_isJumpTutorial = true;
	}

	private void HandleSlideTutorial()
	{
		m_isSlideTutorial = true;
	}

	private void HandlePhaseTutorial()
	{
		m_isPhaseTutorial = true;
	}

	/// <summary>
	/// The run stops and the runner comes back gliding at the last checkpoint or the start; the
	/// next tap starts it again.
	/// </summary>
	private void HandleEndlessRunDeath()
	{
		m_isStarted = false;
		m_playerEventProxy.TriggerOnRespawn();
	}

	private void OnDestroy()
	{
		if(m_playerEventProxy)
		{
			RemoveEventListeners();
		}
	}
	#endregion
}
