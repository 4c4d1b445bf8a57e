// Replacement for the spline library the scripts call: a smooth curve (Catmull-Rom) through the
// component's child transforms, in order, parameterised from 0 to 1.
using System.Collections.Generic;
using UnityEngine;

public class Spline : MonoBehaviour
{
	List<Vector3> Points()
	{
		List<Vector3> points = new List<Vector3>();
		foreach (Transform child in transform) points.Add(child.position);
		return points;
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		List<Vector3> p = Points();
		if (p.Count == 0) return transform.position;
		if (p.Count == 1) return p[0];
		float scaled = Mathf.Clamp01(param) * (p.Count - 1);
		int i = System.Math.Min((int)scaled, p.Count - 2);
		float t = scaled - i;
		Vector3 p0 = p[System.Math.Max(i - 1, 0)], p1 = p[i], p2 = p[i + 1], p3 = p[System.Math.Min(i + 2, p.Count - 1)];
		float t2 = t * t, t3 = t2 * t;
		return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
	}

	/// <summary>Faces along the curve at that point.</summary>
	public Quaternion GetOrientationOnSpline(float param)
	{
		const float step = 0.001f;
		float a = Mathf.Clamp01(param - step), b = Mathf.Clamp01(param + step);
		return Quaternion.LookRotation(GetPositionOnSpline(b) - GetPositionOnSpline(a));
	}

	/// <summary>The parameter of the curve point nearest the position: a coarse search, then iterations of refinement.</summary>
	public float GetClosestPoint(Vector3 point, int iterations)
	{
		int samples = System.Math.Max(10, Points().Count * 10);
		float best = 0f, bestDistance = float.MaxValue;
		for (int i = 0; i <= samples; i++)
		{
			float t = i / (float)samples;
			float d = (GetPositionOnSpline(t) - point).sqrMagnitude;
			if (d < bestDistance) { bestDistance = d; best = t; }
		}
		float window = 1f / samples;
		for (int n = 0; n < iterations; n++)
		{
			window *= 0.5f;
			foreach (float t in new[] { Mathf.Clamp01(best - window), Mathf.Clamp01(best + window) })
			{
				float d = (GetPositionOnSpline(t) - point).sqrMagnitude;
				if (d < bestDistance) { bestDistance = d; best = t; }
			}
		}
		return best;
	}

	/// <summary>The vector from the position to the nearest curve point.</summary>
	public Vector3 GetShortestConnection(Vector3 point, int iterations)
	{
		return GetPositionOnSpline(GetClosestPoint(point, iterations)) - point;
	}
}
