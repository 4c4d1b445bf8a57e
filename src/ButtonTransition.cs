/*
 * Looks up an EventProxy at Start, preferring the one on the object named "PlayerCharacter" and
 * falling back to the object named "Logo". An error is logged only when neither object exists, not
 * when the object found lacks the component.
 */
using UnityEngine;

public class ButtonTransition : MonoBehaviour {

    private EventProxy m_eventProxy;

    public ButtonTransition () {
	}

#region Monobehaviors
	void Start () {

        //first try to find player save
        GameObject player = GameObject.Find("PlayerCharacter");
        if (player != null) {
            m_eventProxy = player.GetComponent<EventProxy>();


        } else {
            // wasn't playing, try to find logo
            GameObject logo = GameObject.Find("Logo");
            if (logo != null) {
                m_eventProxy = logo.GetComponent<EventProxy>();

                
            } else {

                Debug.LogError("Neither player nor logo could be found for event proxy");

            }

        
        }

        if (m_eventProxy != null) {

        }

	}
	

	void Update () {
	
	}
#endregion


    
}
