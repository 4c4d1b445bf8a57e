/*
 * Moves a position along a SuperSplines spline by at most maxSpeed world units per call and
 * updates the caller's spline parameter through ref. It walks the parameter forward in steps of
 * 1/smoothnessFactor and jumps to each sampled point while the remaining budget covers it.
 * Whatever budget is left is then spent moving part of the way toward the next sample.
 */
using UnityEngine;

public static class Extensions {
	public static Vector3 MoveOnPath(
		this Spline spline,	Vector3 currentPosition,
		ref float pathPosition,	float maxSpeed = 1.0f, float smoothnessFactor = 100
		) {
		// Clamp possible out of spline paths
		pathPosition = Mathf.Clamp01(pathPosition);
	
		// Get desired point in spline
		Vector3 desiredpoint = spline.GetPositionOnSpline(pathPosition);
	
		// Go forward along the spline in a very smooth simulated way
		float distance;
		
		// E.g. maxSpeed 1 with samples 0.4 apart: it jumps to two samples and spends 0.8, and the
		// next sample, 0.4 away, is more than the 0.2 left, so the loop stops; it also stops at
		// parameter 1.
		while((distance = (desiredpoint - currentPosition).magnitude) <= maxSpeed && pathPosition < 1.0f) {
			currentPosition = desiredpoint;
			maxSpeed -= distance;
			pathPosition = Mathf.Clamp01(pathPosition + 1.0f / smoothnessFactor);
			desiredpoint = spline.GetPositionOnSpline(pathPosition);
		}
	
		if(distance != 0)
			currentPosition = Vector3.MoveTowards(currentPosition, desiredpoint, maxSpeed);
	
		return currentPosition;
	}
}
