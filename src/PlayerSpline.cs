using UnityEngine;

public class PlayerSpline : MonoBehaviour 
{
    public float smoothness;
	
	/// <summary>
	/// This must be assigned before the player is attached to a spline, or FixedUpdate dereferences
	/// null.
	/// </summary>
	[HideInInspector]
	public Spline spline;
	private PlayerState m_playerState;
	private PlayerPhysics m_playerPhysics;
	private CharacterController m_characterController;
	
	private float lastSplineTime;
	
	void Start () 
	{
		m_playerState = GetComponent<PlayerState>();
		m_playerPhysics = GetComponent<PlayerPhysics>();
		m_characterController = GetComponent<CharacterController>();
	}
	
	/// <summary>
	/// Runs at the physics step, so movement is scaled by fixedDeltaTime.
	/// </summary>
	void FixedUpdate()
    {
		// if this is attached to a spline (moving platform) 
		// then move this player according to the spline movement
		if (m_playerState.m_attachedToSpline && m_playerState.m_isLanded) 
		{
	    	float newTime = spline.GetClosestPoint(transform.position, 5);
			lastSplineTime = newTime;
			
			Vector3 startingPos = spline.GetPositionOnSpline(newTime);
			
			// get the new target position while smoothing the path
			Vector3 newPos = Extensions.MoveOnPath(spline, startingPos, ref newTime, m_playerPhysics.m_currentSpeed * Time.fixedDeltaTime, smoothness);
			// move the player to that position
			transform.position = Vector3.MoveTowards(transform.position, newPos, m_playerPhysics.m_currentSpeed * Time.fixedDeltaTime);
			// set the player orientation to that of the platform
			transform.rotation = spline.GetOrientationOnSpline(newTime);

    	}
    }
}
