/*
 * Draws a bar sprite from this object toward a tracked target, turning it to point at the target
 * and stretching its width to the distance each frame. EventProxy events and the HUD-view methods
 * control visibility and the target: Reset clears the target, the screen events hide or show the
 * bar, and the side events move it to one of two corners of the frame sprite. The proxy comes from
 * the Logo object in Start or, if there is none, from PlayerCharacter during Update.
 */
using UnityEngine;

public class GUIConnectorBar : MonoBehaviour {
	
	private PackedSprite m_sprite;
	private Vector3 m_rotation;
	private GameObject m_target;
	private GameObject m_playerObject;
	private GameObject m_menuObject;
	private EventProxy m_eventProxy;
	private Camera m_uICamera;
	
	public PackedSprite m_frameSprite;
	private Vector3 m_leftPosition;
	private Vector3 m_rightPosition;
	

	// Use this for initialization
	void Start () {
		m_sprite = GetComponent<PackedSprite>();
		
		m_menuObject = GameObject.Find("Logo");
		
		if(m_menuObject)
		{
			m_eventProxy = m_menuObject.GetComponent<EventProxy>();
			
			if(m_eventProxy != null)
			{
				m_eventProxy.OnExitScreen += ExitedScreen;
				m_eventProxy.OnEnterScreen += EnteredScreen;
				m_eventProxy.OnLevelReset += Reset;
				
				m_eventProxy.OnLevelReset	+= Reset;
				
				m_eventProxy.OnTargetMovedToLeftSide += LeftSide;
				m_eventProxy.OnTargetMovedToRightSide += RightSide;
			}		
		}
		
		GameObject UICam = GameObject.Find("UICamera");
		if(UICam)
		{
			m_uICamera = UICam.GetComponent<Camera>();
		}
		
		// The left anchor sits half a frame width right of and half a frame height below the
		// frame's local position; the right anchor mirrors it to the left; both use z = 2.
		m_leftPosition = m_frameSprite.transform.localPosition;
		m_leftPosition.x += (m_frameSprite.width / 2.0f);
		m_leftPosition.y -= (m_frameSprite.height / 2.0f);
		m_leftPosition.z = 2.0f;
		
		m_rightPosition = m_frameSprite.transform.localPosition;
		m_rightPosition.x -= (m_frameSprite.width / 2.0f);
		m_rightPosition.y -= (m_frameSprite.height / 2.0f);
		m_rightPosition.z = 2.0f;
	}
	// Update is called once per frame
	void Update () {
	
		// This fallback runs only when Start found no Logo object, and it stops once the player's
		// proxy is held.
		if(m_eventProxy == null && m_menuObject == null)
		{
			GameObject playerObject = GameObject.Find("PlayerCharacter");
			
			if(playerObject != null)
			{
				m_eventProxy = playerObject.GetComponent<EventProxy>();
				
				if(m_eventProxy != null)
				{
					m_eventProxy.OnExitScreen += ExitedScreen;
					m_eventProxy.OnEnterScreen += EnteredScreen;
					m_eventProxy.OnLevelReset += Reset;
					
					m_eventProxy.OnLevelReset	+= Reset;
					
					m_eventProxy.OnTargetMovedToLeftSide += LeftSide;
					m_eventProxy.OnTargetMovedToRightSide += RightSide;
				}		
			}
		}
	
		if(m_target && !m_sprite.IsHidden())
		{
			if(m_uICamera == null)
			{
				GameObject UICam = GameObject.Find("UICamera");
				
				if(UICam)
				{
					m_uICamera = UICam.GetComponent<Camera>();
				}
			}
			
			if(m_uICamera)
			{
				// The main camera projects the target to screen space and the UI camera maps it
				// back into its own world space, so both points share one space.
				Vector3 targetScreenPosition = Camera.mainCamera.WorldToScreenPoint(m_target.transform.position);
				
				Vector3 targetPosition = m_uICamera.ScreenToWorldPoint(targetScreenPosition);
				
				
				Vector3 directionToTarget = targetPosition - transform.position;
				
				float angle = Mathf.Atan2(directionToTarget.x, directionToTarget.y) * Mathf.Rad2Deg;
				
				
				// Resetting first makes the Rotate below set an absolute angle instead of adding
				// to last frame's.
				transform.rotation = Quaternion.identity;
				
				// Atan2(x, y) measures clockwise from up, and 90 minus it gives the
				// counterclockwise angle from the x axis: a target straight right gives angle 90
				// and z 0, one straight up gives angle 0 and z 90.
				m_rotation.z = (angle - 90) * -1;
				
				transform.Rotate(m_rotation);
				
				//now resize: 
				
				float distance = Vector2.Distance(transform.position, targetPosition);
				
				// Height stays at 2 while the width tracks the planar distance to the target.
				m_sprite.SetSize(distance, 2.0f);
			}
		}
	}
	
	void EnteredHUDView(GameObject target)
	{
		m_sprite.Hide(false);
		m_target = target;
	}
	
	void Reset()
	{
		m_sprite.Hide(true);
		m_target = null;
	}
	
	void ExitedHUDView(GameObject target)
	{
		m_sprite.Hide(true);
	}
	
	void ExitedScreen()
	{
		m_sprite.Hide(true);
	}
	
	void EnteredScreen()
	{
		m_sprite.Hide(false);
	}
	
	void LeftSide()
	{
		transform.localPosition = m_leftPosition;
	}
	
	void RightSide()
	{
		transform.localPosition = m_rightPosition;
	}
}
