/*
 * On press, reads this button's list index once and forwards it to the EventProxy that Start takes
 * from the object named Logo.
 */
using UnityEngine;

public class LevelSelectScrollListItem : MonoBehaviour
{

	public LevelSelectScrollListItem() {
	}

	// Use this for initialization
	private void Start () {
		GameObject logo = GameObject.Find("Logo");
		if(logo) {
			m_eventProxy = (EventProxy)logo.GetComponent(typeof(EventProxy));
		}
	}

	public void Pressed() {
		// -1 means the index has not been read yet, so later presses reuse the cached value.
		if(m_index == -1) {
			m_index = GetComponent<UIListButton>().Index;
		}
		
		m_eventProxy.TriggerLevelButtonPressed(m_index);
	}

	private EventProxy m_eventProxy;
	private int m_index = -1;
}
