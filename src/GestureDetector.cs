using UnityEngine;

/// <summary>
/// Turns the touches on the screen into taps and flings. A touch that ends near where it began is
/// a tap; one that ends farther away is a fling, with its speed in screen pixels per second.
/// </summary>
public class GestureDetector : MonoBehaviour
{
	#region Delegates
	public delegate void TapEventHandler(float x, float y, int tapCount);
	public delegate void FlingEventHandler(float velocityX, float velocityY);
	#endregion

	#region Events
	public event TapEventHandler OnTap;
	public event FlingEventHandler OnFling;
	#endregion

	#region Public Members
	public float m_flingDistance = 30.0f;	// How far, in pixels, a touch must travel to be a fling
	#endregion

	private Vector2 m_startPosition;
	private float m_startTime;
	private bool m_isTracking;

	#region Private Methods
	private void Update()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			Touch touch = Input.GetTouch(i);

			if(touch.phase == TouchPhase.Began)
			{
				m_startPosition = touch.position;
				m_startTime = Time.time;
				m_isTracking = true;
			}
			else if(touch.phase == TouchPhase.Canceled)
			{
				m_isTracking = false;
			}
			else if(touch.phase == TouchPhase.Ended && m_isTracking)
			{
				m_isTracking = false;

				float deltaX = touch.position.x - m_startPosition.x;
				float deltaY = touch.position.y - m_startPosition.y;

				if(deltaX * deltaX + deltaY * deltaY < m_flingDistance * m_flingDistance)
				{
					if(OnTap != null)
					{
						OnTap(touch.position.x, touch.position.y, touch.tapCount);
					}
				}
				else
				{
					// A touch that begins and ends within one frame counts as lasting one frame.
					float duration = Mathf.Max(Time.time - m_startTime, Time.deltaTime);

					if(OnFling != null)
					{
						OnFling(deltaX / duration, deltaY / duration);
					}
				}
			}
		}
	}
	#endregion
}
