/*
 * Drives the level-select screen. Snapping the scroll list to an item fires the Logo proxy's
 * level-button event, and the subscribed ButtonPressed then shows that level's name, lock state,
 * souls collected and image. List indices start at 0, while calls to the SerialisationManager use
 * the index plus one. Start waits one second before reading the level names and hooking up the
 * snap delegate.
 */
using UnityEngine;
using System.Collections;

public class LevelSelectScreen : MonoBehaviour 
{	
	
	//private variables
	private UIScrollList m_scrollList;
	
	//public serialisation stuff
	public TextAsset m_levelNamesTxt;
	private string[] m_levelNames;
	public SpriteText m_levelTitleText;
	public SpriteText m_levelCollected;
	public SuperSprite m_levelImage;
	public SpriteText m_lockedText;
	public UIButton m_resetLevelButton;
	
	//private variables for comms
	private EventProxy m_eventProxy;
	
	//variables for serialisation
	private SerialisationManager m_serialiser;
	
	// Use this for initialization
	IEnumerator Start () 
	{		
		GameObject logo = GameObject.Find("Logo");
		if(logo){
			m_eventProxy = logo.GetComponent<EventProxy>();
			if(m_eventProxy){
				m_eventProxy.LevelButtonPressed+= ButtonPressed;
			}
		}
		
		m_serialiser = (SerialisationManager)FindObjectOfType(typeof(SerialisationManager));
		
		m_scrollList = GetComponentInChildren<UIScrollList>();
		
		yield return new WaitForSeconds(1.0f);
		
		if(m_levelNamesTxt){
			m_levelNames = m_levelNamesTxt.text.Split("\n"[0]);
		}
		
		m_levelTitleText.Text = m_levelNames[0];
		
		m_scrollList.AddItemSnappedDelegate(ItemSnapped);
		m_scrollList.ScrollToItem(0, 0.0f);
	}
	
	void ButtonPressed(int index)
	{
		//set the correct list position.
		if(m_scrollList.SnappedItem.Index != index)
		{
			// Scrolls only when the list is elsewhere, so a press that comes from a snap does not
			// scroll again.
			m_scrollList.ScrollToItem(index, 0.5f);
		}
		
		m_levelTitleText.Text = m_levelNames[index];
		m_lockedText.Hide(true);
		
		m_scrollList.SetSelectedItem(index);
		
		SetUpLevelStats(index);
		
		// Stopping by name cancels a fade still running from an earlier press before the new one
		// starts.
		StopCoroutine ("ChangeLevelImage");
		StartCoroutine("ChangeLevelImage", index);
	}
	
	IEnumerator ChangeLevelImage(int index) 
	{
		if(m_levelImage.CurrentSprite)
		{
			float alpha = 1.0f;
			
			Color colour = Color.white;
			
			while(alpha > 0.2f)
			{
				// At 6 per second the alpha drops from 1 to 0.2 in about 0.13 seconds; then the
				// new animation plays and the alpha climbs back up.
				alpha -= Time.deltaTime * 6.0f;
				
				colour.a = alpha;
				
				m_levelImage.CurrentSprite.SetColor(colour);
				
				yield return null;
			}
			
			m_levelImage.PlayAnim(index);
				
			while(alpha < 1.0f)
			{
				alpha += Time.deltaTime * 6.0f;
				
				colour.a = alpha;
				
				m_levelImage.CurrentSprite.SetColor(colour);
				
				yield return null;
			}
		}
		else
		{
			m_levelImage.PlayAnim(index);
		}
	}
	
	public void SnapToStart()
	{
		//set the correct list position.
		m_scrollList.ScrollToItem(0, 0.0f);
	}
	
	void ItemSnapped(IUIListObject item) 
	{
        m_eventProxy.TriggerLevelButtonPressed(item.Index);
    }
	
	//shows the reset button
	void ShowResetButton(){
		m_resetLevelButton.gameObject.GetComponent<ButtonVisibilityController>().Show();
	}
	
	//hides the reset button
	void HideResetButton(){
		m_resetLevelButton.gameObject.GetComponent<ButtonVisibilityController>().Hide();
	}
	
	public void ResetLevel(){
		// Resets the snapped level by its one-based number, then refreshes its stats.
		m_serialiser.ResetLevel(m_scrollList.SnappedItem.Index+1);
		SetUpLevelStats(m_scrollList.SnappedItem.Index);
	}
	
	private void SetUpLevelStats(int index){
		// Locked levels and levels reporting -1 total souls show 0/??; otherwise 3 of 8 collected
		// shows 3/8, and the reset button appears only when at least one soul has been collected.
		if(m_serialiser.IsLevelUnlocked(index+1)){
			int totalSouls = m_serialiser.GetTotalSoulsInLevel(index+1);
			if(totalSouls!=-1){
				int collectedSouls = m_serialiser.GetSoulsCollectedInLevel(index+1);
				
				if(collectedSouls > 0){
					ShowResetButton();
				}
				
				else{
					HideResetButton();
				}
				m_levelCollected.Text = collectedSouls.ToString() +"/" + totalSouls.ToString();
			}
			else{
				m_levelCollected.Text = "0/??";
				HideResetButton();
			}
		}
		else{
			m_levelCollected.Text = "0/??";
			m_lockedText.Hide(false);
			HideResetButton();
		}
	}
}
