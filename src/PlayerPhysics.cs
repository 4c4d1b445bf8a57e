/*
 * Moves the player through a CharacterController using a world-space velocity that FixedUpdate
 * updates each physics step while the level has started and is not paused. Speed grows while
 * landed, a pending jump adds an impulse, and ground motion is reset to straight ahead. Gravity
 * acts in the air, gliding caps descent, and the result is applied with Move. PlayerState supplies
 * the flags that choose these steps. Collisions and trigger volumes raise land, wall, death, level
 * complete and tutorial events, and a respawn puts the player back at the last checkpoint or start
 * pose, offset as if gliding in.
 */
using System;
using UnityEngine;

/// <summary>
/// Adds motion to the player character.
/// </summary>
public class PlayerPhysics : MonoBehaviour
{
	#region Public Members
	/// <summary>
	/// Forward speed in units per second; it starts at m_startSpeed, grows in ApplyAcceleration up
	/// to m_maxSpeed and is read by PlayerAnimation.
	/// </summary>
	public float m_currentSpeed { get; private set; }
	public float m_gravity;
	/// <summary>
	/// ApplyGravity raises vertical velocity to this value before subtracting gravity, so descent
	/// can end one step below it: with -10, gravity 20 and a step of 0.02, y goes from -10.5 to -10
	/// to -10.4.
	/// </summary>
	public float m_terminalFallingVelocity;
	/// <summary>
	/// Local up and forward weights of the jump direction; ApplyJump scales them by the jump
	/// velocity.
	/// </summary>
	public float m_jumpVelocityForwardPercentage;
	public float m_jumpVelocityUpPercentage;
	/// <summary>
	/// The jump velocity is this plus m_currentSpeed times m_jumpModifier, never below 6.
	/// </summary>
	public float m_baseJumpAmount;
	public float m_jumpModifier;
	public float m_acceleration;
	public float m_endRampAcceleration;
	public float m_accelerationChangePoint; //Sets the point at which you slow down
	public float m_initialAcceleration; // initial accel rate

	#endregion
	
	#region Components
	private EventProxy m_playerEventProxy;
	private PlayerState m_playerState;
	private CharacterController m_controller;
	
	Vector3 groundNormal;
    Vector3 lastGroundNormal;
    Vector3 lastHitPoint;
    Vector3 m_startPosition;
    Quaternion m_startRotation;
    public float m_maxSpeed = 4.0f;
	public float m_startSpeed = 1.8f;
	/// <summary>
	/// Respawn flight speed; while gliding, descent is held at half of it.
	/// </summary>
	public float m_glideSpeed = 1.0f;
    public float m_glideTime;

	/// <summary>
	/// World-space velocity in units per second; ApplyMovement multiplies it by the frame time.
	/// </summary>
	private Vector3 m_velocity;
	private Vector3 m_movementDirection;
	
	private bool m_isPaused;
	#endregion
	
	#region Private Methods
	/// <summary>
	/// The start pose is saved for respawns without a checkpoint.
	/// </summary>
	private void Start()
	{
		SetMovementForward();

		m_startPosition = transform.position;
        m_startRotation = transform.rotation;
        m_currentSpeed = m_startSpeed;
		m_playerEventProxy = GetComponent<EventProxy>();
		m_playerState = GetComponent<PlayerState>();
		m_controller = GetComponent<CharacterController>();
		AddEventListeners();
	}
	
	private void FixedUpdate()
	{
		if(m_isPaused == false && m_playerState.m_isStarted)
		{
			ApplyAcceleration();

			// A jump and the ground reset exclude each other; on the ground, y is set to -1 so
			// each Move still pushes down into the floor.
			if(m_playerState.m_isJumping)
			{
				ApplyJump();
			}
			else if(m_playerState.m_isInAir == false)
			{
				SetMovementForward();
				m_velocity.y = -1;
			}
			
			// Gravity runs before the glide cap, so the cap decides the final descent of a gliding
			// step.
			if(m_playerState.m_isInAir)
			{
				ApplyGravity();
			}

			if(m_playerState.m_isGliding)
			{
				ApplyGlide();
			}

			ApplyMovement();
		}
	}

	public void SetMovementForward()
	{
		m_velocity = Vector3.forward;
		m_velocity = transform.TransformDirection(m_velocity );
		m_velocity *= m_currentSpeed;
	}

	public void SetMovementForwardGlide()
	{
		m_velocity = Vector3.forward;
		m_velocity = transform.TransformDirection(m_velocity );
		m_velocity *= m_currentSpeed;
	}

	/// <summary>
	/// Example: at speed 2 with rate 1.5 and a step of 0.02, speed becomes 2.03; it never passes
	/// m_maxSpeed, and nothing changes while not landed.
	/// </summary>
	public void ApplyAcceleration()
	{
		if(m_playerState.m_isLanded)
		{
			m_currentSpeed += this.GetAccelerationRate() * Time.deltaTime;
			
			if(m_currentSpeed > m_maxSpeed)
			{
				m_currentSpeed = m_maxSpeed;
			}
		}
	}

	/// <summary>
	/// The end ramp takes precedence; otherwise speeds below m_accelerationChangePoint use
	/// m_initialAcceleration.
	/// </summary>
	private float GetAccelerationRate()
	{
		if(m_playerState.m_onEndRamp)
		{
			return m_endRampAcceleration;
		}
		else
		{
			if(m_currentSpeed < m_accelerationChangePoint)
			{
				return m_initialAcceleration;
			}
			else
			{
				return m_acceleration;
			}
		}
	}

	public void ApplyGravity()
	{
		if(m_velocity.y < m_terminalFallingVelocity)
		{
			m_velocity.y = m_terminalFallingVelocity;
		}

		m_velocity.y -= m_gravity * Time.deltaTime;
	}

	/// <summary>
	/// When attached to a spline and landed, the controller is not moved here at all.
	/// </summary>
	public void ApplyMovement()
	{
		if(m_playerState.m_attachedToSpline == false)
		{
			m_controller.Move(m_velocity * Time.deltaTime);
		}
		else if(m_playerState.m_isLanded != true)
		{
			m_controller.Move(m_velocity * Time.deltaTime);
		}
	}

	/// <summary>
	/// Triggers are matched by GameObject name: the goal by exact name, tutorials by substring.
	/// Each tutorial raises its event and then Pause, unless its TutorialPausabilityOnOff component
	/// turns pausing off.
	/// </summary>
	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.name == "GoalPrefab")
		{
			m_playerEventProxy.TriggerOnLevelComplete();
			MATSampleScript.trackAction("OnLevelComplete");
		}
		else if(other.gameObject.name.Contains("JumpTutorial") &&
		        m_playerState.m_isJumping == false && m_playerState.m_isInAir == false)
		{
			// The jump tutorial plays only when the player is grounded and not already jumping.
			m_playerEventProxy.TriggerPlayJumpTutorial();

			// It has a TutorialPausabilityOnOff script but if it's null don't use it.
			// If it's not null and says to pause, pause it.
			if(other.gameObject.GetComponent<TutorialPausabilityOnOff>() == null ||
			   other.gameObject.GetComponent<TutorialPausabilityOnOff>().m_doesPause == true)
			{
				m_playerEventProxy.TriggerPause();
			}
		}
		else if(other.gameObject.name.Contains("PhaseTutorial"))
		{
			// The phase tutorial plays only when the player's phase matches the volume's m_phase.
			if(m_playerState.m_onPositivePhase == other.gameObject.GetComponent<TutorialPausabilityOnOff>().m_phase)
			{
				m_playerEventProxy.TriggerPlayPhaseTutorial();
				
				// It has a TutorialPausabilityOnOff script but if it's null don't use it.
				// If it's not null and says to pause, pause it.
				if(other.gameObject.GetComponent<TutorialPausabilityOnOff>() == null ||
				    other.gameObject.GetComponent<TutorialPausabilityOnOff>().m_doesPause == true)
				{
					if(m_playerState.m_onPositivePhase == other.gameObject.GetComponent<TutorialPausabilityOnOff>().m_phase)
					{
						m_playerEventProxy.TriggerPause();
					}
				}
			}
		}
		else if(other.gameObject.name.Contains("SlideTutorial"))
		{
			if(m_playerState.m_isSliding == false)
			{
				m_playerEventProxy.TriggerPlaySlideTutorial();

				// It has a TutorialPausabilityOnOff script but if it's null don't use it.
				// If it's not null and says to pause, pause it.
				if(other.gameObject.GetComponent<TutorialPausabilityOnOff>() == null ||
				   other.gameObject.GetComponent<TutorialPausabilityOnOff>().m_doesPause == true)
				{
					m_playerEventProxy.TriggerPause();
				}
			}
		}
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// A ground hit needs an upward normal and downward motion; layer 29 sets Platform and
		// layer 30 sets PhasePlatform, and OnLand is raised only when arriving from the air.
		if(hit.normal.y > 0 && hit.normal.y > groundNormal.y && hit.moveDirection.y < 0)
		{
			switch(hit.gameObject.layer)
			{
				case 29:
					m_playerState.m_onPlatform = PlayerState.Platforms.Platform;

					if(m_playerState.m_isLanded == false && m_playerState.m_isInAir)
					{
						m_playerEventProxy.TriggerOnLand();
					}
					break;
				case 30:
					m_playerState.m_onPlatform = PlayerState.Platforms.PhasePlatform;

					if(m_playerState.m_isLanded == false && m_playerState.m_isInAir)
					{
						m_playerEventProxy.TriggerOnLand();
					}
					break;
			}
		}
		else if(hit.normal.z <= 0)
		{
			Debug.Log("test");
			
			if(hit.gameObject.layer == 29 ||
			    hit.gameObject.layer == 30)
			{
				if(m_playerState.m_hasHitWall == false)
				{
					m_playerEventProxy.TriggerHitWall();
					m_velocity.Set(0, 0, 0);
				}
			}
			if (hit.gameObject.layer == 13 ||
				    hit.gameObject.layer == 16) 
			{
				Debug.Log ("TEST");
				m_playerEventProxy.TriggerOnPlayerDeath();
			}
            if (hit.gameObject.layer == 25 ||
                    hit.gameObject.layer == 26)
            {
                m_playerEventProxy.TriggerOnEndlessRunDeath();
            }
		}
	}


    /// <summary>
    /// Example: base 2, speed 3 and modifier 0.5 give 3.5, raised to 6; the local up and forward
    /// weights are scaled by 6 and added to the fresh forward velocity, then PlayerState.FinishJump
    /// is called.
    /// </summary>
    private void ApplyJump()
    {
        SetMovementForward();
        Vector3 v = transform.TransformDirection(
			Vector3.up * m_jumpVelocityUpPercentage +
			Vector3.forward * m_jumpVelocityForwardPercentage);
        float jumpVelocity = m_baseJumpAmount + m_currentSpeed * m_jumpModifier;

        // Guarantee a minimum jump, since this is used in decisions about
        // when gliding should start and if we reset to startSpeed
        jumpVelocity = Mathf.Max(jumpVelocity, 6.0f);

        v *= jumpVelocity;
        m_velocity += v;
        
        m_playerState.FinishJump();
    }
    
    /// <summary>
    /// Only a falling player is held: with m_glideSpeed 1, the vertical velocity is set to -0.5,
    /// while rising motion is left alone.
    /// </summary>
    private void ApplyGlide()
    {
        if (m_velocity.y < 0)
        {
            m_velocity.y = -m_glideSpeed / 2.0f;
        }
    }
    
    private void HandleLand()
    {
        SetMovementForward();
        m_velocity.y = -1;
    }
    
    /// <summary>
    /// A checkpoint restores its phase, pose and speed; without one, the positive phase, start pose
    /// and start speed are used. Either way the player is then moved back along a glide path, and
    /// PlayerState is reset and asked to glide.
    /// </summary>
    private void HandleRespawn()
    {
		if(m_playerState.m_lastCheckpointHit)
		{
			MATSampleScript.trackAction("OnRespawnWithCheckpoint");
			m_playerState.SetIsPositivePhaseOn(m_playerState.m_lastCheckpointHit.m_isPositivePhaseOn);
			transform.position = m_playerState.m_lastCheckpointHit.m_playerPosition;
			transform.rotation = m_playerState.m_lastCheckpointHit.m_playerRotation;
			m_currentSpeed = m_playerState.m_lastCheckpointHit.m_speed;
            m_velocity.Set(0, 0, 0);
            CalculateFlightPosition(m_playerState.m_lastCheckpointHit.m_speed, m_playerState.m_lastCheckpointHit.m_flightTime);
		}
		else
		{
			MATSampleScript.trackAction("OnRespawnWithoutCheckpoint");
			m_playerState.SetIsPositivePhaseOn(true);
			transform.position = m_startPosition;
			transform.rotation = m_startRotation;
			m_currentSpeed = m_startSpeed;
            m_velocity.Set(0, 0, 0);
            CalculateFlightPosition(m_startSpeed, 2.0f);
		}

		m_playerState.ResetState();
		m_playerState.RequestGlide();
	}

	private void HandlePause()
	{
		m_isPaused = true;
	}
	
	private void HandleResume()
	{
		m_isPaused = false;
	}

    /// <summary>
    /// Example: m_glideSpeed 1 and flightTime 2 give the local offset (0, -1, 2); subtracting it in
    /// world space moves the player 2 back and 1 up, where a 2 s glide would end at the spot just
    /// restored.
    /// </summary>
    private void CalculateFlightPosition(float startSpeed, float flightTime)
    {
        m_velocity = Vector3.forward;
        m_velocity = transform.TransformDirection(m_velocity);
        m_velocity *= m_glideSpeed;
        m_velocity.y *= 0.5f;

		Vector3 position = Vector3.zero;

		// This is the same code we use to update our position every frame in the physics script,
		// only just using the times we found when tearing down our gliding state.  This way we
		// can position ourselves in the next level just as if we had really glided past that
		// checkpoint to get there.
		position.z += m_glideSpeed * flightTime;
		position.y -= m_glideSpeed / 2 * flightTime;

		position = transform.TransformDirection(position);
		transform.position -= position;
    }
    
    private void AddEventListeners()
    {
        m_playerEventProxy.OnLand += HandleLand;
        m_playerEventProxy.OnRespawn += HandleRespawn;
        m_playerEventProxy.OnPause += HandlePause;
        m_playerEventProxy.OnResume += HandleResume;
		m_playerEventProxy.OnLevelComplete += HandlePause;
		m_playerEventProxy.OnLevelStart += HandleResume;
		m_playerEventProxy.OnLevelReset += HandleResume;
    }
    
    private void RemoveEventListeners()
    {
        m_playerEventProxy.OnLand -= HandleLand;
        m_playerEventProxy.OnRespawn -= HandleRespawn;
        m_playerEventProxy.OnPause -= HandlePause;
        m_playerEventProxy.OnResume -= HandleResume;
		m_playerEventProxy.OnLevelComplete -= HandlePause;
		m_playerEventProxy.OnLevelStart -= HandleResume;
		m_playerEventProxy.OnLevelReset -= HandleResume;
    }

    public float GetFallingVelocity()
    {
        return m_velocity.y;
	}
	
	private void OnDestroy()
	{
		RemoveEventListeners();
	}
	#endregion
}
