using UnityEngine;

/// <summary>
/// Keeps the object this script is on alive through scene loads.
/// </summary>
public class DontDestroyOnLoad : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Object.DontDestroyOnLoad(gameObject);
	}

}
