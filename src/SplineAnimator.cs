/*
 * Moves and turns the object along a spline each physics step. The spline parameter is accumulated
 * time times speed, plus offSet, wrapped into 0 to 1 by wrapMode.
 */
using UnityEngine;

public class SplineAnimator : MonoBehaviour {
	
	public Spline spline;
	public float offSet;
	public float passedTime;
	public float speed = 1.0f;
	public WrapMode wrapMode = WrapMode.Once;

	// Use this for initialization
	void Start () 
	{	
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		passedTime += Time.deltaTime * speed;
		
		if (spline != null)
		{
			transform.position = spline.GetPositionOnSpline(WrapValue((passedTime + offSet), 0f, 1f , wrapMode));
			transform.rotation = spline.GetOrientationOnSpline(WrapValue((passedTime + offSet), 0f, 1f , wrapMode));
		}
	}
	
	/// <summary>
	/// Once and ClampForever hold the ends, Loop and Default wrap around, and PingPong bounces. For
	/// v = 1.3 these give 1, 0.3 and 0.7.
	/// </summary>
	float WrapValue(float v, float start , float end , WrapMode wMode)
	{
		switch (wMode)
		{
		case WrapMode.ClampForever:
		case WrapMode.Once:
				return Mathf.Clamp(v , start ,end);
		case WrapMode.Loop:
		case WrapMode.Default:
				return Mathf.Repeat(v, end - start) + start;
		case WrapMode.PingPong:
				return Mathf.PingPong(v , end-start)+start;
		}
		return v ;
	}
}
