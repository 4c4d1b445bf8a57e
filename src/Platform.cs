/*
 * Empty marker component; ExecuteInEditMode also runs it in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Platform : MonoBehaviour {
}
