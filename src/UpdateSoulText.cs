/*
 * Each frame rewrites the attached SpriteText with the current level's collected and total
 * collectables, such as 3/10, or with a message when no tagged LevelManager object or current
 * level is found.
 */
using UnityEngine;

public class UpdateSoulText : MonoBehaviour 
{
	int totalSouls;
	int collectedSouls;
	// Update is called once per frame
	void Update () 
	{
		SpriteText text = gameObject.GetComponent<SpriteText>();
		GameObject levelManagerObject = GameObject.FindGameObjectWithTag("LevelManager");
		if(levelManagerObject)
		{
			LevelManager levelManager = levelManagerObject.GetComponent<LevelManager>();
			LevelScript currentLevel = levelManager.GetCurrentLevel();
			if(currentLevel)
			{
				totalSouls = levelManager.GetCurrentLevel().m_numberOfCollectables;
				collectedSouls = levelManager.GetCurrentLevel().m_currentCollectables;
				text.Text = collectedSouls + "/" + totalSouls;
			}
			else
			{
				text.Text = "No level script or level.";
			}
		}
		else
		{
			text.Text = "No levelmanager";	
		}
	}
}
