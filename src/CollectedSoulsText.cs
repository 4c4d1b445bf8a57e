/*
 * Keeps an on-screen count of souls collected in the current level, driven by the player's
 * EventProxy. Each collected-soul event adds one and refreshes the text. Level start and reset
 * show the text and zero the count, but only when a SerialisationManager was found. Level
 * completion hides the text. When no player exists at Start the text is hidden, and Update keeps
 * searching each frame until it finds one, unless the menu logo is present.
 */
using UnityEngine;

public class CollectedSoulsText : MonoBehaviour {

    private EventProxy m_eventProxy;
    private SerialisationManager m_serialiser;
    private GameObject m_logo;

    private SpriteText m_text;
    private int m_collected;


    public CollectedSoulsText () {
    }

#region Monobehaviors
	void Start () {
        m_text = GetComponent<SpriteText>();

        //This is the logo inside the menu
        m_logo = GameObject.Find("Logo");

        GameObject player = GameObject.Find("PlayerCharacter");

        if (player != null) {
            m_eventProxy = player.GetComponent<EventProxy>();

            if (m_eventProxy != null) {
                m_eventProxy.OnCollectedSoul += IncrementCollection;
                m_eventProxy.OnLevelReset += Reset;
                m_eventProxy.OnLevelStart += Reset;
                m_eventProxy.OnLevelComplete += Hide;
            }
        } else {

            m_text.Hide(true);

        }

        // The serialiser is only checked for presence; without one, Reset keeps the current count
        // instead of zeroing it.
        m_serialiser = (SerialisationManager)FindObjectOfType(typeof(SerialisationManager));
	}

    void StartLevel() {

        if (m_serialiser) {
            m_collected = 0;
        } else {
            Debug.Log("Failed to find SerialisationManager");
        }

        
        m_text.Text = m_collected.ToString();
        m_text.Hide(false);
    }

    void IncrementCollection(int ID) {
        m_collected++;
        m_text.Text = m_collected.ToString();
    }
	
    void Reset() {

        if (m_serialiser) {
            m_collected = 0;
        } else {
            Debug.Log("No SerialisationManager");
        }
        
        m_text.Text = m_collected.ToString();
        m_text.Hide(false);
    }

    void Hide() {
        m_text.Hide(true);
    }

    void Update() {

        // Retries the lookup while no proxy is held, and scenes with the menu logo skip it. A
        // player found without an EventProxy leaves the proxy null, so the search repeats next
        // frame.
        if (m_eventProxy == null && m_logo == null) {

            GameObject player = GameObject.Find("PlayerCharacter");

            if (player != null) {
                m_eventProxy = player.GetComponent<EventProxy>();

                if (m_eventProxy != null) {
                    m_eventProxy.OnCollectedSoul += IncrementCollection;
                    m_eventProxy.OnLevelReset += Reset;
                    m_eventProxy.OnLevelStart += Reset;
                    m_eventProxy.OnLevelComplete += Hide;
                }
            }
        }
    }
#endregion
}
