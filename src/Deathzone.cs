/*
 * Raises the death event on the EventProxy of any collider whose name contains "Player" when it
 * enters this trigger.
 */
using UnityEngine;

public class Deathzone : MonoBehaviour {

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.name.Contains("Player"))
        {
            EventProxy playerEventProxy = collider.gameObject.GetComponent<EventProxy>();
            playerEventProxy.TriggerOnPlayerDeath();
        }
    }

}
