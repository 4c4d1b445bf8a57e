/*
 * Pulls the rigidbody toward the nearest point on a spline each physics step, with a force of mass
 * times gravityConstant over the squared distance.
 */
using UnityEngine;

public class SplineAnimatorGravity : MonoBehaviour
{
	public Spline spline;
	public float gravityConstant = 9.81f;
	public int iterations = 5;

	void FixedUpdate()
	{
		if (rigidbody == null || spline == null)
		{
			return;
		}

		Vector3 direction = spline.GetShortestConnection(this.rigidbody.position , iterations);
		// For a body 2 units away: 2 × 2^-3 = 0.25, so the pull is mass × gravityConstant / 4.
		float inverseDistanceCubed = Mathf.Pow(direction.magnitude, -3f);

		this.rigidbody.AddForce(direction * (inverseDistanceCubed * gravityConstant * rigidbody.mass));
	}
}
