/*
 * Turns gestures and buttons into player actions through PlayerState and the EventProxy. A tap or
 * a press of either button starts the level if it has not started. An upward fling requests a
 * jump, a downward fling requests a slide, and releasing button 2 changes phase once started.
 * m_isPaused follows pause and resume events and blocks these actions, but a fling or button
 * release that ends a tutorial triggers Resume first.
 */
using UnityEngine;

public class PlayerInput : MonoBehaviour
{
	#region Component References
	private GestureDetector m_detector;
	private EventProxy m_eventProxy;
	private PlayerState m_playerState;
	#endregion

	private bool m_isPaused;

	#region Private Methods
	private void Start()
	{
		m_detector = GetComponent<GestureDetector>();
		m_eventProxy = GetComponent<EventProxy>();
		m_playerState = GetComponent<PlayerState>();

		AddEventListeners();

		m_detector.OnTap += (x, y, tapCount) =>
		{
			if(m_isPaused == false)
			{
				if(m_playerState.m_isStarted == false)
				{
					m_eventProxy.TriggerOnLevelStart();
				}
			}
		};

		m_detector.OnFling += (velocityX, velocityY) =>
		{
			// Converts the fling into degrees from 0 to 360: velocity (0, 10) gives 90 and falls
			// in the up sector, while (0, -10) gives -90, becomes 270 and falls in the down
			// sector.
			float angle = Mathf.Atan2(velocityY, velocityX) * Mathf.Rad2Deg;
			
			if (angle < 0)
			{
				angle += 360;
			}
			
			// Swipe Up
			if(angle >= 45 && angle < 135)
			{
				// The tutorial is cleared before the pause check; when the proxy is idle, Resume
				// is delivered at once and HandleResume clears m_isPaused, so the same fling also
				// requests the jump.
				if(m_playerState.m_isJumpTutorial)
				{
					m_playerState.m_isJumpTutorial = false;
					m_eventProxy.TriggerResume();
				}

				if(m_isPaused == false)
				{
					m_playerState.RequestJump();
				}
			}
				
			// Swipe Left
			else if(angle >= 135 && angle < 225)
			{
			}
			
				// Swipe Down
			else if(angle >= 225 && angle < 315)
			{
				if(m_playerState.m_isSlideTutorial)
				{
					m_playerState.m_isSlideTutorial = false;
					m_eventProxy.TriggerResume();
				}

				if(m_isPaused == false)
				{
					m_playerState.RequestSlide();
				}
			}
				
			// Swipe Right
			else if(angle >= 315 && angle <= 360.0f || angle >= 0 && angle < 45)
			{
			}
		};
	}
	
	private void Update()
	{
		if(InputWrapper.GetButton1Down() || InputWrapper.GetButton2Down())
		{
			if(m_playerState.m_isStarted == false)
			{
				m_eventProxy.TriggerOnLevelStart();
			}
		}

		if(InputWrapper.GetButton2Up())
		{
			if(m_playerState.m_isPhaseTutorial)
			{
				m_playerState.m_isPhaseTutorial = false;
				m_eventProxy.TriggerResume();
			}

			if(m_isPaused == false && m_playerState.m_isStarted)
			{
				m_eventProxy.TriggerPhaseChange();
			}
		}
	}
	
	private void AddEventListeners()
	{
		if(m_eventProxy == null)
		{
			m_eventProxy = GetComponent<EventProxy>();
		}

		if(m_eventProxy != null)
		{
			m_eventProxy.OnPause += HandlePause;
			m_eventProxy.OnResume += HandleResume;
			m_eventProxy.OnLevelComplete += HandlePause;
			m_eventProxy.OnLevelStart += HandleResume;
			m_eventProxy.OnLevelReset += HandleResume;
		}
	}
	
	private void RemoveEventListeners()
	{
		m_eventProxy.OnPause -= HandlePause;
		m_eventProxy.OnResume -= HandleResume;
		m_eventProxy.OnLevelComplete -= HandlePause;
		m_eventProxy.OnLevelStart -= HandleResume;
		m_eventProxy.OnLevelReset -= HandleResume;
	}
	
	private void OnDestroy()
	{
		RemoveEventListeners();
	}
	
	private void HandlePause()
	{
		m_isPaused = true;
	}
	
	private void HandleResume()
	{
		m_isPaused = false;
	}
	#endregion
}
