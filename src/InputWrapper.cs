/*
 * Maps touches to two virtual buttons. Button 1 is any touch on the left half of the screen.
 * Button 2 takes a touch anywhere, and it counts as released only if the touch ends near where the
 * last Began touch started. GetButton2Down stores that start point in shared static state, and
 * GetButton2Up compares against it, so Down must run before Up for the check to mean anything.
 */
using UnityEngine;
public static class InputWrapper 
{
	static float m_button2MoveDistance = 0.0f;
	static Vector3 m_button2StartPos = new Vector3();
	
	public static bool GetButton1()
	{
		for (int i = 0; i < Input.touchCount; ++i)
        {
			if ((Input.GetTouch(i).phase == TouchPhase.Began
                || Input.GetTouch(i).phase == TouchPhase.Stationary))
            {
				if(CheckIfButton1(Input.GetTouch(i).position))
				{
					return true;
				}
            }
        }
        return false;
	}
	public static bool GetButton1Down()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			if( Input.GetTouch(i).phase == TouchPhase.Began )
			{
				if(CheckIfButton1(Input.GetTouch(i).position))
				{
					return true;
				}
			}
		}
		return false;
	}
	public static bool GetButton1Up()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			if( Input.GetTouch(i).phase == TouchPhase.Ended )
			{
				if(CheckIfButton1(Input.GetTouch(i).position))
				{
					return true;
				}
			}
		}
		return false;
	}
	public static bool GetButton2()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			if( Input.GetTouch(i).phase == TouchPhase.Stationary )
			{
				return true;
			}
		}
		return false;
	}
	public static bool GetButton2Down()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			if( Input.GetTouch(i).phase == TouchPhase.Began )
			{
					Vector2 touchPosition = Input.GetTouch(i).position;
					m_button2StartPos = new Vector3(touchPosition.x,touchPosition.y,0.0f);	
					return true;
			}	
		}
		return false;
	}
	public static bool GetButton2Up()
	{
		for(int i = 0; i < Input.touchCount; ++i)
		{
			// The distance is squared, so the limit of 500 allows about 22.4 pixels of drift; for
			// example, a touch lifted at (10, 20) after starting at (0, 0) gives 100 + 400 = 500
			// and still counts.
			Vector2 touchPosition = Input.GetTouch(i).position;
			Vector3 button2Pos = new Vector3(touchPosition.x,touchPosition.y,0.0f);
			m_button2MoveDistance = (button2Pos - m_button2StartPos).sqrMagnitude;
			if( Input.GetTouch(i).phase == TouchPhase.Ended && m_button2MoveDistance <= 500.0f)
			{
					m_button2MoveDistance = 0.0f;
					return true;
			}
		}
		return false;
	}
	static bool CheckIfButton1(Vector2 position){
		// A touch exactly on the midline counts as the left half.
		if(position.x <= Screen.width/2) {
			return true;
		}
		return false;
	}
	
	static bool CheckIfButton2(Vector2 position){
		if(position.x > Screen.width/2) {
			return true;
		}
		return false;
	}
}
