/*
 * Holds two inspector-set flags and has no behaviour of its own.
 */
using UnityEngine;

public class TutorialPausabilityOnOff : MonoBehaviour 
{
	public bool m_doesPause = true;
	public bool m_phase = true;
}
