/*
 * Serializable value data for a level trigger: the sounds it plays, its tags and position, and a
 * named collision volume sized by its radius and extent fields.
 */
using UnityEngine;


/// <summary>
/// As a struct it is copied by value, so editing a copy taken from an array leaves the element in
/// the array unchanged.
/// </summary>
[System.Serializable]
public struct LevelTrigger  {
	[SerializeField]
	public AudioEffect[] m_audioEffects;
	[SerializeField]
	public string[] m_tags;
	[SerializeField]
	public Vector3 m_position;
	[SerializeField]
	public string m_collisionVolume;
	[SerializeField]
	public float radius;
	[SerializeField]
	public float height;
	[SerializeField]
	public float width;
	[SerializeField]
	public float depth;
	[SerializeField]
	public string m_name;
	
}
