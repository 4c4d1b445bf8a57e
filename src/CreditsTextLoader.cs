/*
 * Copies the assigned text asset's contents into the sibling UIListItem's text at Start.
 */
using UnityEngine;

public class CreditsTextLoader : MonoBehaviour {

    public TextAsset m_creditsText;

    public CreditsTextLoader () {
    }

	// Use this for initialization
	void Start () {
        GetComponent<UIListItem>().Text=  m_creditsText.text;
    }
}
