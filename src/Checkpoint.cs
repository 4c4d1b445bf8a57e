/*
 * Records the player's speed, pose and phase the first time a collider whose name contains
 * "Player" enters this trigger. It then reports itself through the player's EventProxy so that
 * listeners can read the snapshot back.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour {
    /// <summary>
    /// Set on the first player hit and never cleared in this class, so each checkpoint fires once.
    /// </summary>
    private bool m_hasTriggered;
    public float m_flightTime = 2.0f;
    public float m_speed;
    public Vector3 m_playerPosition;
    public Quaternion m_playerRotation;
    public bool m_isPositivePhaseOn;
    EventProxy m_playerEventProxy;

    void OnTriggerEnter(Collider collider)
    {
        if (collider.gameObject.name.Contains("Player") && !m_hasTriggered)
        {
            
            m_hasTriggered = true;
            // The snapshot is filled before the event fires, so listeners read the current values.
            SetNeededVariables(collider.gameObject);
            m_playerEventProxy = collider.GetComponent<EventProxy>();
            m_playerEventProxy.TriggerCheckpointHit(this);
        }
    }

    private void SetNeededVariables(GameObject playerObject )
    {
        m_speed = playerObject.GetComponent<PlayerPhysics>().m_currentSpeed;
        
        m_playerPosition.x = playerObject.transform.position.x;
        m_playerPosition.y = playerObject.transform.position.y;
        m_playerPosition.z = playerObject.transform.position.z;

        m_playerRotation.x = playerObject.transform.rotation.x;
        m_playerRotation.y = playerObject.transform.rotation.y;
        m_playerRotation.z = playerObject.transform.rotation.z;
        m_playerRotation.w = playerObject.transform.rotation.w;

        m_isPositivePhaseOn = playerObject.GetComponent<PlayerState>().m_onPositivePhase;

    }
}
