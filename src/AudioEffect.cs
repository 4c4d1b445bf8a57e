using UnityEngine;

/// <summary>
/// One change that an AudioTrigger asks of the AudioManager: which source, what to do to it and by
/// how much. Serializable, so triggers can be written to XML and read back.
/// </summary>
[System.Serializable]
public class AudioEffect
{
	public string m_audioSourceName;
	public Enumerations.Effector m_effect;
	public float m_effectorAmount;		// A delay or a fade time in seconds, depending on the effect
	public float m_fadeValue;			// The volume to play at or fade to
	public bool m_doFinishLoop;			// On STOP, let a looping source finish its current pass
}
