/*
 * Uses the same name check as the regular death zone, but logs each hit and raises the endless-run
 * death event instead.
 */
using UnityEngine;

public class EndlessRunDeathZone : MonoBehaviour {


    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.name.Contains("Player"))
        {
            EventProxy playerEventProxy = collider.gameObject.GetComponent<EventProxy>();
            Debug.Log("Trigger Endless run death");
            playerEventProxy.TriggerOnEndlessRunDeath();
        }
    }

}
