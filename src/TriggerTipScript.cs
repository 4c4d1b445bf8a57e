/*
 * Shows three fixed control hints centred on screen once a collider on layer 20 enters this
 * trigger. The hints hide again after m_timeToStayUp, measured as the sum of Time.deltaTime taken
 * in OnGUI's repaint, once a frame.
 */
using UnityEngine;

public class TriggerTipScript : MonoBehaviour
{
	public Font m_font;
	private bool m_isStarted;
	private float m_currentTimer;
	public float m_timeToStayUp = 1500;
	public string m_text = "Do this for this!";
	public float m_width = 300f;
	public float m_height= 25f;
	
	void OnGUI()
	{
		if(m_isStarted)
		{
			if(m_font != null)
			{
				GUI.skin.font = m_font;
			}
			// The boxes sit 50 pixels apart around the screen centre. On a 1920×1080 screen with
			// the default 300×25 size, the top box starts at x 810, y 477.5.
			GUI.Box(new Rect(Screen.width/2-m_width/2, Screen.height/2-m_height/2 - 50f,m_width,m_height), "Hold Left to Run");
			GUI.Box(new Rect(Screen.width/2-m_width/2, Screen.height/2-m_height/2,m_width,m_height), "Release to Jump");
			GUI.Box(new Rect(Screen.width/2-m_width/2, Screen.height/2-m_height/2 + 50f,m_width,m_height), "Tap Right to Phase Swap");
			// OnGUI runs for several events a frame, so time is counted on the repaint alone.
			if(Event.current.type == EventType.Repaint)
				m_currentTimer += Time.deltaTime;
			if(m_currentTimer >= m_timeToStayUp)
			{
				m_currentTimer = 0f;
				m_isStarted = false;
			}
		}
	}
	
	void OnTriggerEnter(Collider collider)
	{
		// Re-entry is ignored while the hints are up; once they time out, the trigger can show
		// them again.
		if(collider.gameObject.layer == 20 && !m_isStarted)
		{
			m_isStarted = true;
		}
	}
}
