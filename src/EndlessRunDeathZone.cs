using UnityEngine;

public class EndlessRunDeathZone : MonoBehaviour {


    void OnTriggerEnter(Collider collider)
    {
        // Same match as Deathzone but raises the endless-run death event instead.
        if (collider.gameObject.name.Contains("Player"))
        {
            EventProxy m_playerEventProxy = collider.gameObject.GetComponent<EventProxy>();
            Debug.Log("Trigger Endless run death");
            m_playerEventProxy.TriggerOnEndlessRunDeath();
        }
    }

}
