using UnityEngine;


public class LeveSelectSwipe : MonoBehaviour {
	
	public GestureDetector m_detector;
	
	public UIScrollList m_scrollList;
	
	// Use this for initialization
	void Start ()
	{
		m_detector = GetComponent<GestureDetector>();
		m_detector.OnFling += delegate(float velocityX, float velocityY)
		{
			IUIListObject currentItem = m_scrollList.SelectedItem;
            
			//Here's how we figure out if the velocity's coming from the right angle
			float swipeAngle = Mathf.Atan2(velocityY, velocityX) * Mathf.Rad2Deg;
			if(swipeAngle < 0)
			{
				swipeAngle += 360;	
			}
			
			//Up
			if(swipeAngle >= 45 && swipeAngle < 135)
				return;
			//Left
			else if(swipeAngle >= 135 && swipeAngle < 225)
			{
				// A leftward fling moves to the next item, a rightward one to the previous;
				// vertical flings are ignored.
				m_scrollList.ScrollToItem(currentItem.Index + 1, 0.1f);
			}
			//Down
			else if(swipeAngle >= 225 && swipeAngle < 315)
				return;
			//Right
			else if((swipeAngle >= 315 && swipeAngle <= 360) ||(swipeAngle >= 0 && swipeAngle <45))
			{
				m_scrollList.ScrollToItem(currentItem.Index - 1, 0.1f);
			}
		};
	}
}
