/*
 * Plays the player's sound effects through a single AudioSource. Start caches the sibling
 * components and subscribes handlers to EventProxy events; each handler plays one clip, or a
 * random clip from an array, with PlayOneShot. Update adds footsteps while the player is grounded
 * and moving, spacing them by an interval derived from speed. Pause and level-complete events mute
 * the source, while resume, reset and start restore the saved volume.
 */
using UnityEngine;

[RequireComponent (typeof (PlayerPhysics))]
[RequireComponent (typeof (EventProxy))]
[RequireComponent (typeof (PlayerState))]
public class PlayerSound : MonoBehaviour 
{
	public AudioClip[] jumpClips;
	public AudioClip[] startGlideClips;
	public AudioClip[] landOnPlatformClips;
	public AudioClip[] landOnPhaseClips;
	public AudioClip[] diveClips;
	public AudioClip deathClip;
	public AudioClip fallDeathClip;
	public AudioClip checkpointClip;
	public AudioClip slideClip;
	public AudioClip soulCollectedClip;
	public AudioClip phaseOnClip;
	public AudioClip phaseOffClip;
	public AudioClip[] footstepClips;
	public AudioClip[] footstepPhaseClips;
	public float footstepFrequency = 0.1f;
	public float footstepSpeedModifier = 0.06f;
	public float maxFootstepFrequency = 0.15f;
	
	/// <summary>
	/// Keeps the inspector's interval, because Update overwrites footstepFrequency on every step.
	/// </summary>
	float          baseFootstepFrequency;
	float          nextFootstep;
	AudioSource    audio;
	PlayerState    playerState;
	PlayerPhysics  playerPhysics;
	float m_volume;
	/// <summary>
	/// Starts true, so the first phase change flips it to false and plays phaseOffClip.
	/// </summary>
	bool phaseOn = true;
	
	
	void Start()
	{
		baseFootstepFrequency = footstepFrequency;
		
		EventProxy ep = GetComponent<EventProxy>();
		audio = GetComponent<AudioSource>();
		// Captured here so that a resume arriving before any pause restores the starting volume.
		m_volume = audio.volume;
		playerState = GetComponent<PlayerState>();
		playerPhysics = GetComponent<PlayerPhysics>();

		footstepFrequency = playerPhysics.m_currentSpeed*footstepSpeedModifier;
		//sound for jumping
		ep.OnJump += delegate() 
		{
			if (jumpClips.Length > 0)
			{
				// Random.Range with integer arguments excludes the upper bound, so any index is
				// valid; the Length check keeps an empty array from throwing.
				audio.PlayOneShot(jumpClips[Random.Range(0, jumpClips.Length)]);
			}
		};
		// make a sound upon landing
		ep.OnLand += delegate () 
		{
			if (playerState.m_onPlatform == PlayerState.Platforms.Platform)
			{
				if (landOnPlatformClips.Length > 0)
				{
					audio.PlayOneShot(landOnPlatformClips[Random.Range(0, landOnPlatformClips.Length)]);
				}
			}
			else
			{
				if (landOnPhaseClips.Length > 0)
				{
					audio.PlayOneShot(landOnPhaseClips[Random.Range(0, landOnPhaseClips.Length)]);
				}
			}
		};
		//make a sound when phase changes
		ep.OnChangePhase += delegate ()
		{
			phaseOn = !phaseOn;
			
			if (phaseOn)
			{
				if (phaseOnClip != null) 
				{
					
					audio.PlayOneShot (phaseOnClip);
				}
			}
			else
			{
				if (phaseOffClip != null)
				{
					audio.PlayOneShot(phaseOffClip);
				}
			}
		};
		//sound when player hits a wall and dies
		ep.OnHitWall += delegate () 
		{
			if (deathClip != null) 
			{
				audio.PlayOneShot(deathClip);
			}
		};
		//sound when player slides down platform
		ep.OnSlide += delegate () 
		{
			if (slideClip != null) 
			{
				audio.PlayOneShot(slideClip);
			}	
		};
		
		//sound when player dies from a fall 
		ep.OnFallDeath += delegate () 
		{
			if (fallDeathClip != null) 
			{
				audio.PlayOneShot(fallDeathClip);
			}
		};
		
		//play sound when collected
		ep.OnCollectedSoul += delegate (int ID) 
		{
			if (soulCollectedClip != null) 
			{
				audio.PlayOneShot(soulCollectedClip);
			}
		};
		
		//control player's mute functions. 
		ep.OnPause += HandlePause;
		ep.OnResume += HandleResume;
		ep.OnLevelComplete += HandlePause;
		ep.OnLevelReset += HandleResume;
		ep.OnLevelStart += HandleResume;
	}
	void Update () 
	{
		// nextFootstep starts at zero, so the first qualifying frame plays a step at once.
		if (playerState.m_isLanded && (playerPhysics.m_currentSpeed > 0) && (Time.time > nextFootstep) && !playerState.m_isJumping && !playerState.m_isSliding) 
		{
			if (playerState.m_onPlatform == PlayerState.Platforms.PhasePlatform)
			{
				if (footstepPhaseClips.Length > 0)
				{
					audio.PlayOneShot(footstepPhaseClips[Random.Range(0, footstepPhaseClips.Length)]);
				}
			}
			else
			{
				if (footstepClips.Length > 0)
				{
					audio.PlayOneShot(footstepClips[Random.Range(0, footstepClips.Length)]);
				}
			}
			// Faster movement shortens the interval, which is then bounded below. With the
			// defaults (0.1 base, 0.06 modifier), speed 1 gives 0.04, and the second check raises
			// it to 0.15.
			footstepFrequency = baseFootstepFrequency - footstepSpeedModifier*playerPhysics.m_currentSpeed;
			if (footstepFrequency <= 0.01f) 
			{
				footstepFrequency = 0.01f;
				
			}
			if (footstepFrequency < maxFootstepFrequency) 
			{
				footstepFrequency = maxFootstepFrequency;
				
			}
			nextFootstep = Time.time + footstepFrequency;
		}
	}
	
	void HandlePause()
	{
		// Saves the current volume first, so HandleResume can put it back.
		m_volume = audio.volume;
		audio.volume = 0f;
	}
	void HandleResume()
	{
		audio.volume = m_volume;
	}
}
