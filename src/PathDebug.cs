/*
 * Holds a private list of positions and a public maxCount that defaults to 500.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathDebug : MonoBehaviour
{
    System.Collections.Generic.List<Vector3> positions = new System.Collections.Generic.List<Vector3>();
    public int maxCount = 500;
}
