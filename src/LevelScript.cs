/*
 * Holds per-level tuning values and counts collected souls. Awake counts the Collectable
 * components under this object. If a PlayerCharacter with an EventProxy exists, Awake also
 * subscribes so that each collected-soul event increments m_currentCollectables. FinishLevel
 * removes both handlers when the level completes.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour {
	public Font m_font;
	public Color m_fontColour;
	
	public string m_levelName; //What the player sees
	
	public int m_numberOfCollectables;
	public int m_currentCollectables;
	
	public AudioClip m_levelTrack;
	
	public Transform start;
    public float startSpeed = 1.5f;
    public float startFallSpeed = -1f;
    public float maxSpeed = 4f;
    public float changePoint = 3f;
    public float initialAcceleration = 0.75f;
    public float initialDeceleration = 10f;
    public float acceleration = 0.025f;
    public float deceleration = 10f;
    public float endRampAcceleration = 3f;
    public float gravity = 1f;
    public float deathHeight = -15f;

    public Vector3 StartTarget
    {
        get
        {
            // Falls back to the world origin when no start transform is assigned.
            if (start)
            {
                return start.position;
            }
            return Vector3.zero;
        }
    }
	
	public void Awake()
	{
		m_currentCollectables = 0;
		// Only active Collectable components are counted, since GetComponentsInChildren skips
		// inactive ones by default.
		m_numberOfCollectables = this.gameObject.GetComponentsInChildren<Collectable>().Length;
		
		//Add on subscriber to soul collected event to count collectable count
		GameObject player = GameObject.Find("PlayerCharacter");
		if (player){
			EventProxy proxy = player.GetComponent<EventProxy>();
			if (proxy){
				proxy.OnCollectedSoul += SoulCollected;
				proxy.OnLevelComplete += FinishLevel;
			}
		}
	}
	
	public void SoulCollected(int ID)
	{
		// The ID is ignored and each event adds one, so a repeated ID is counted again.
		m_currentCollectables++;		
	}
	
	public void FinishLevel()
	{
		GameObject player = GameObject.Find("PlayerCharacter");
		if (player){
			EventProxy proxy = player.GetComponent<EventProxy>();
			if (proxy){
				proxy.OnCollectedSoul -= SoulCollected;
				proxy.OnLevelComplete -= FinishLevel;
			}
		}
	}
}
