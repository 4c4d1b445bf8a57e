/*
 * Persists player progress through a PlayerPrefs store: unlocked and completed levels as bits in
 * two shorts, souls collected and total per level, best and in-progress times, tutorial flags and
 * an audio setting. Awake loads saved values, subscribes to the player's EventProxy and takes the
 * Timer on the same object. Update retries the subscription in any non-zero scene until a proxy is
 * found. Level start, soul pickup, completion and reset events then update counts, bits and times,
 * and Save writes every tracked field and flushes. Per-level keys are a fixed prefix with the
 * level number appended.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class SerialisationManager : MonoBehaviour 
{
	/// <summary>
	/// Flags, so several tutorials combine in one int: JUMP and SLIDE shown is 1 | 4 = 5.
	/// </summary>
	[Flags]
	public enum Tutorials
	{
		NONE = 0,
		JUMP = 1,
		GLIDE = 2,
		SLIDE = 4,
		DIVE = 8,
		PHASE= 16
	}
	
	// Bitstrings
	private short 		m_levelsUnlockedBS = 1; // At the start, first level is available
	/// <summary>
	/// Bit n-1 marks level n complete; CompleteLevel sets it and Save stores the whole short.
	/// </summary>
	private short 		m_levelsCompleteBS = 0;
	
	// Keys
	private string 		m_levelsUnlockedKey 	= "levelsUnlocked";
	private string 		m_levelsCompleteKey 	= "levelsComplete";
	private string		m_numberCollectedKey	= "numberSoulsCollectedInLevel";
	private string 		m_totalLevelSoulsKey 	= "totalLevelSouls";
	private string 		m_currentlyPlayingLevelKey = "currentlyPlaying";
	private string		m_tutesShownKey			= "tutesShown";
	private string		m_bestLevelTimesKey		= "bestLevelTimesLevel";
	private string		m_currentLevelTimesKey	= "currentLevelTimesLevel";
	private string		m_isAudioEnabledKey		= "isAudioEnabled";
	
	// Current States
	private Tutorials 	m_currentTutorialState	= Tutorials.NONE;
	
	/// <summary>
	/// Level the player should play next; FinishLevel advances it and sets it back to 1 after the
	/// last level.
	/// </summary>
	private int 		m_currentlyPlayingLevel	= 1;
	private int 		m_currentLevelsNumberCollected = 0;
	private int 		m_currentLevelsSoulTotal = 0;
	
	private int 		m_totalLevels = 10;
	/// <summary>
	/// Scene index of the level in play; 0 means none yet, and several getters fill it from the
	/// loaded scene when it is 0.
	/// </summary>
	private int 		m_currentLevel;
	
	/// <summary>
	/// Start value StartLevel hands the Timer: set to 0 when a completed level restarts, or to the
	/// finishing time when a finished run clears saved progress.
	/// </summary>
	private float 		m_currentLevelsLastTime = 0.0f;
	
	private bool 		m_isAudioEnabled;
	
	//Scenewide property if we will download OBB.  
	public bool			m_menuHasBeenSeen = false;
	public bool 		m_downloadedOBB = false;
	
	private EventProxy	m_playerEventProxy;
	private Timer		m_timer;

	//Leaderboards
	string m_topScoreLevelKey = "topScoreLevel";
	Dictionary<int, string> m_leaderboardIDs;


	private void Awake () 
	{
		Load();
		// A missing Unity object compares equal to false, so this covers both unset and destroyed
		// references.
		if( m_playerEventProxy == false )
		{
			this.InitialiseEventProxy();
		}
		
		if( m_timer == false )
		{
			m_timer = this.gameObject.GetComponent<Timer>();
		}
		
		SetUpLeaderboardIDs();
	}
	
	private void Update()
	{
		//If we've changed back to level select then re-initialise
		if( Application.loadedLevel != 0 && m_playerEventProxy == false )
		{
			this.InitialiseEventProxy();
		}
	}
	
	public void Load() 
	{	
		//Load the progress of the user
		if( PlayerPrefs.HasKey( m_levelsUnlockedKey ) )
		{
			// Saved as an int; the cast keeps the low 16 bits.
			m_levelsUnlockedBS 		= (short)PlayerPrefs.GetInt(m_levelsUnlockedKey);	
		}
		if( PlayerPrefs.HasKey( m_levelsCompleteKey ) )
		{
			m_levelsCompleteBS 		= (short)PlayerPrefs.GetInt(m_levelsCompleteKey);
		}
		if( PlayerPrefs.HasKey( m_currentlyPlayingLevelKey ) )
		{
			m_currentlyPlayingLevel	= PlayerPrefs.GetInt(m_currentlyPlayingLevelKey);
		}
		if( PlayerPrefs.HasKey( m_tutesShownKey ) )
		{
			m_currentTutorialState	= (Tutorials)PlayerPrefs.GetInt(m_tutesShownKey);
		}
		if( PlayerPrefs.HasKey( m_isAudioEnabledKey ) )
		{
			m_isAudioEnabled 		= PlayerPrefs.GetBool(m_isAudioEnabledKey);
		}
		else
		{
			// With no saved value, audio defaults to on.
			m_isAudioEnabled = true;
		}
	}

	public void Save()
	{
		// The soul count goes under the prefix plus m_currentLevel, so for level 3 the key ends in
		// 3.
		PlayerPrefs.SetInt( m_numberCollectedKey + m_currentLevel.ToString(), 
							m_currentLevelsNumberCollected );
		
		PlayerPrefs.SetInt( m_levelsUnlockedKey, m_levelsUnlockedBS );
		PlayerPrefs.SetInt( m_levelsCompleteKey, m_levelsCompleteBS );
		PlayerPrefs.SetInt( m_currentlyPlayingLevelKey, m_currentlyPlayingLevel );
		PlayerPrefs.SetInt( m_tutesShownKey, (int)m_currentTutorialState );
		PlayerPrefs.SetBool( m_isAudioEnabledKey, m_isAudioEnabled );

		PlayerPrefs.Flush();
	}
	
	public void ResetLevel()
	{
		this.ResetLevel( m_currentLevel );
	}
	
	private void UnlockAllLevels()
	{
		for(int i = 1; i <= m_totalLevels; i++)
		{
			UnlockLevel(i);
		}
		
		// Doubling i visits the flags 1, 2, 4, 8 and 16 and marks each shown; every call saves.
		for(int i = 1; i <= (int)Tutorials.PHASE; i *= 2)
		{
			TutorialShown( (Tutorials)i );
		}
	}
	
	public void ResetLevel( int a_level )
	{
		Debug.Log("Reset level "+a_level+" called");
		
		m_currentLevelsNumberCollected = 0;
		PlayerPrefs.SetInt(m_numberCollectedKey + a_level.ToString(), 0);
		
		this.Save();
	}
	
	public void ResetGame()
	{
		// Walks levels from 1 upward until the first missing count key, so a gap stops the loop;
		// each ResetLevel also saves.
		for(int i = 1; PlayerPrefs.HasKey( m_numberCollectedKey + i.ToString() ); i++)
		{
			this.ResetLevel(i);
		}
	}
	
	private void CollectSoul( int a_ID )
	{
		// Only the current count changes, whatever the ID; outside levels 1 to m_totalLevels
		// nothing is counted.
		if( m_currentLevel > 0 && m_currentLevel <= m_totalLevels )
		{
			m_currentLevelsNumberCollected++;
			this.Save();	
		}
		else
		{
			Debug.LogWarning("We've somehow collected a soul outside of a level");
		}
	}
	
	private void GetBitPositionInString( out int charIndex, out int remainder, int number )
	{
		// Splits a bit number into a 16-bit word index and a bit offset: 37 gives index 2 and
		// remainder 5.
		charIndex = ( number - (number % 16) ) / 16;
		remainder = number % 16;
	}
	
	public int GetSoulsCollectedInLevel()
	{
		// 0 means no level yet, so the loaded scene index is used; the overload then calls
		// StartLevel.
		if( m_currentLevel == 0 )
		{
			m_currentLevel = Application.loadedLevel;
		}
		return this.GetSoulsCollectedInLevel( m_currentLevel );	
	}
	
	public int GetSoulsCollectedInLevel( int a_level )
	{
		// Refreshes current-level state first, which may count souls and Save.
		this.StartLevel();
		if( a_level > 0 && a_level <= m_totalLevels )
		{
			if( PlayerPrefs.HasKey( m_numberCollectedKey + a_level.ToString() ) )
			{
				return PlayerPrefs.GetInt( m_numberCollectedKey + a_level.ToString() );
			}
			else return 0;
		}
		else
		{
			Debug.LogWarning("Attempting to get the soul collected count for an unacceptable level");
			// -1 marks a level outside 1 to m_totalLevels; a valid level with no saved count gives
			// 0.
			return -1;
		}
	}
	
	public int GetTotalSoulsInLevel()
	{
		if( m_currentLevel == 0 )
		{
			m_currentLevel = Application.loadedLevel;
		}
		return this.GetTotalSoulsInLevel( m_currentLevel );
	}
	
	public int GetTotalSoulsInLevel( int a_level )
	{
		this.StartLevel();
		if( a_level > 0 && a_level <= m_totalLevels )
		{
			if( PlayerPrefs.HasKey( m_totalLevelSoulsKey + a_level.ToString() ) )
			{
				return PlayerPrefs.GetInt( m_totalLevelSoulsKey + a_level.ToString() );
			}
			else if( a_level == m_currentLevel )
			{
				GetLevelsSouls();
				
				return m_currentLevelsSoulTotal;
			}
		} 
		else
		{
			Debug.LogWarning("Attempting to get number of souls in a non level");
		}
		return -1;
	}
	
	public int GetCurrentLevelProgress()
	{
		return m_currentlyPlayingLevel;
	}
	
	public bool IsLevelUnlocked( int a_level )
	{
		// The first level is always unlocked!
		if( a_level == 1 ) 
		{
			return true;
		}
		a_level--; // Due to the last bit being redundant
		// Level n reads bit n-1, so level 2 is bit 1; a set bit means unlocked.
		return BitStringUtility.GetBitShort( m_levelsUnlockedBS, a_level );
	}
	
	public bool IsLevelComplete( int a_level )
	{
		// A zero short means no level is complete, so no bit is read.
		if( m_levelsCompleteBS > 0 )
		{
			// Level n is stored in bit n-1, as CompleteLevel sets it.
			return BitStringUtility.GetBitShort( m_levelsCompleteBS, a_level - 1 );
		}
		else
		{
			return false;
		}
	}
	
	private void RestartLevel()
	{		
		// Runs on the level reset event: restarting a completed level times it from zero.
		if( BitStringUtility.GetBitShort( m_levelsCompleteBS, m_currentLevel - 1 ) )
		{
			m_currentLevelsLastTime = 0.0f;
		}
	}
	
	private void StartLevel()
	{
		// Acts once per scene change; repeat calls in the same level, and calls in scene 0, return
		// without changes.
		if( Application.loadedLevel != m_currentLevel &&
			Application.loadedLevel != 0)
		{	
			m_currentLevel = Application.loadedLevel;
			this.GetLevelsSouls();
			
			if( PlayerPrefs.HasKey( m_numberCollectedKey + m_currentLevel.ToString() ) )
			{
				m_currentLevelsNumberCollected = PlayerPrefs.GetInt( m_numberCollectedKey + m_currentLevel.ToString() );

				this.SetUpSouls();
			}
			else
			{
				// A level with no saved count gets a 0 entry, so later lookups find its key.
				m_currentLevelsNumberCollected = 0;
				PlayerPrefs.SetInt(m_numberCollectedKey+m_currentLevel.ToString(), 
									m_currentLevelsNumberCollected);
				
				// We're starting a new level, we can restart the time
				if( BitStringUtility.GetBitShort( m_levelsCompleteBS, m_currentLevel - 1 ) )
				{
					m_currentLevelsLastTime = 0.0f;
				}
			}
			
			this.Save();
		}
	}
	
	private void GetLevelsSouls()
	{
		// Counts direct children of Collectables only; the first count is stored and never
		// overwritten, so later scene changes leave the saved total as it was.
		m_currentLevelsSoulTotal = 0;
		GameObject collectables = GameObject.Find( "Collectables" );
		if( collectables )
		{
			foreach( Transform t in collectables.transform )
			{
				m_currentLevelsSoulTotal += 1;
			}
		
			if( PlayerPrefs.HasKey( m_totalLevelSoulsKey + m_currentLevel.ToString() ) == false )
			{
				PlayerPrefs.SetInt(	m_totalLevelSoulsKey + m_currentLevel.ToString(), 
									m_currentLevelsSoulTotal );
			}
		}
		else
		{
			Debug.LogWarning("There is no Collectables GameObject in this scene");
		}
	}
	
	private void SetUpSouls()
	{
		if( Application.loadedLevel != 0 )
		{	//We're reduntantly checking as we're starting on the main menu which will set this off
			m_currentLevelsNumberCollected = 0;
		}
		
		//Any other object that needs to get initialised for level start can go here
	}

	private void InitialiseEventProxy()
	{
		GameObject player = GameObject.Find( "PlayerCharacter" );
		if( player )
		{
			m_playerEventProxy = player.GetComponent<EventProxy>();
			if( m_playerEventProxy )
			{
				// Subscribed once per proxy found; when the player object is gone after a scene
				// load the reference reads false and Update subscribes again.
				m_playerEventProxy.OnLevelStart += StartLevel;
				m_playerEventProxy.OnCollectedSoul += CollectSoul;
				m_playerEventProxy.OnLevelComplete += FinishLevel;
				
				m_playerEventProxy.OnLevelReset += RestartLevel;
			}
		}
	}
	
	private void FinishLevel()
	{
		bool levelCompleted = false;
		// Completion needs every soul collected; the last level unlocks no next one.
		if( m_currentLevelsNumberCollected == m_currentLevelsSoulTotal )
		{
			// We've gotten all the souls in the level
			CompleteLevel( m_currentLevel );
			levelCompleted = true;
		}
		// Unlocking depends on position, not souls: a run with souls missing still unlocks the
		// next level and saves its time for resuming.
		if( m_currentLevel < m_totalLevels )
		{
			m_currentlyPlayingLevel = m_currentLevel + 1;
			this.UnlockLevel( m_currentlyPlayingLevel );
			
			if( levelCompleted == false )
			{
				this.SaveTimeProgress();
			}
		}
		else
		{
			//We're at the end of the game at the moment
			m_currentlyPlayingLevel = 1;
		}
		
		this.Save();
	}
	
	private void UnlockLevel( int a_level )
	{
		a_level -= 1; // Due to the last bit being redundant
		// a_level is now a bit index, so levels 1 to 10 use bits 0 to 9.
		if( a_level < m_totalLevels )
		{
			if( BitStringUtility.GetBitShort( m_levelsUnlockedBS, a_level ) == false )
			{
				BitStringUtility.SetBitShort( ref m_levelsUnlockedBS, a_level, true );
			}
		}
	}
	
	private void CompleteLevel( int a_level )
	{
		a_level -= 1; // Due to the last bit being redundant
		if( a_level < m_totalLevels )
		{
			if( BitStringUtility.GetBitShort( m_levelsCompleteBS, a_level ) == false )
			{
				BitStringUtility.SetBitShort( ref m_levelsCompleteBS, a_level, true );
				
				// The time is recorded only when the level's bit is first set.
				SaveCompletedTime();
			}
		}
	}
	
	private void SaveTimeProgress()
	{
		if( m_timer )
		{
			PlayerPrefs.SetFloat( m_currentLevelTimesKey + m_currentLevel.ToString(), m_timer.GetTime() );
		}
	}
	
	private void SaveCompletedTime()
	{
		if( m_timer )
		{
			float currentTime = m_timer.GetTime();
			
			// If the time previously set is slower than the current time, 
			// then overwrite the previously set time
			if( PlayerPrefs.HasKey( m_bestLevelTimesKey + m_currentLevel.ToString() ) )
			{
				// Lower is better: a new time replaces the stored one only when strictly faster.
				if( currentTime < PlayerPrefs.GetFloat( m_bestLevelTimesKey + m_currentLevel.ToString() ) )
				{
					PlayerPrefs.SetFloat( m_bestLevelTimesKey + m_currentLevel.ToString(), currentTime );
				}
			}
			else
			{
				PlayerPrefs.SetFloat( m_bestLevelTimesKey + m_currentLevel.ToString(), currentTime );
			}
			
			// Clears the saved progress since we've finished the level and are now doing speed
			if( PlayerPrefs.HasKey( m_currentLevelTimesKey + m_currentLevel.ToString() ) )
			{
				// When in-progress time was saved, the finishing time becomes the start value for
				// the next StartLevel and the stored progress is zeroed.
				m_currentLevelsLastTime = currentTime;
				PlayerPrefs.SetFloat( m_currentLevelTimesKey + m_currentLevel.ToString(), 0.0f );
			}
		}
	}
	
	public void TutorialShown( Tutorials a_tute )
	{
		// OR adds the flag and keeps the others; TurnOffTutorialShown clears it with AND and the
		// complement.
		m_currentTutorialState = m_currentTutorialState | a_tute;
		this.Save();
	}
	
	public void TurnOffTutorialShown( Tutorials a_tute )
	{
		m_currentTutorialState = m_currentTutorialState & ~a_tute;
		this.Save();
	}
	
	public bool IsTutorialShown( Tutorials a_tute )
	{
		// With a combined argument like JUMP | GLIDE this is true if either flag is set.
		if( ((int)m_currentTutorialState & (int)a_tute) > 0 ) 
		{
			return true;
		}
		return false;
	}
	
	// This is used to reset the tutorials
	public void ResetTutorialsShown()
	{
		m_currentTutorialState = Tutorials.NONE;
		this.Save();
	}
	
	public float GetLevelsCurrentTime()
	{
		return this.GetLevelsCurrentTime( m_currentLevel );
	}
	public float GetLevelsCurrentTime( int a_level )
	{
		return m_currentLevelsLastTime;
	}
	
	public float GetLevelsBestTime()
	{
		return this.GetLevelsBestTime( m_currentLevel );
	}
	public float GetLevelsBestTime( int a_level )
	{
		if( PlayerPrefs.HasKey( m_bestLevelTimesKey + a_level.ToString() ) )
		{
			return PlayerPrefs.GetFloat( m_bestLevelTimesKey + a_level.ToString() );
		}
		else
		{
			// -1 means no best time has been recorded for that level.
			return -1.0f;
		}
	}
	
	public void SetAudioEnabled( bool isAudioEnabled )
	{
		m_isAudioEnabled = isAudioEnabled;
		// Writes and flushes only the audio key instead of a full Save.
		PlayerPrefs.SetBool( m_isAudioEnabledKey, m_isAudioEnabled );
		PlayerPrefs.Flush();
	}
	
	public bool IsAudioEnabled()
	{
		return m_isAudioEnabled;
	}
	
	// Storing Leaderboard IDs

	private void SetUpLeaderboardIDs()
	{
		m_leaderboardIDs = new Dictionary<int, string>();
		
		m_leaderboardIDs.Add(1, "LEADERBOARD_ID_1");
		m_leaderboardIDs.Add(2, "LEADERBOARD_ID_2");
		m_leaderboardIDs.Add(3, "LEADERBOARD_ID_3");
		m_leaderboardIDs.Add(4, "LEADERBOARD_ID_4");
		m_leaderboardIDs.Add(5, "LEADERBOARD_ID_5");
		m_leaderboardIDs.Add(6, "LEADERBOARD_ID_6");
		m_leaderboardIDs.Add(7, "LEADERBOARD_ID_7");
		m_leaderboardIDs.Add(8, "LEADERBOARD_ID_8");
		m_leaderboardIDs.Add(9, "LEADERBOARD_ID_9");
		m_leaderboardIDs.Add(10, "LEADERBOARD_ID_10");
	}

	public void SubmitScore(int a_score)
	{
		// Records and submits only a new high score for the current level; the leaderboard lookup
		// needs m_currentLevel to be a key from 1 to 10, or the indexer throws.
		if(PlayerPrefs.HasKey(m_topScoreLevelKey + m_currentLevel.ToString()) == false || 
		   a_score > PlayerPrefs.GetInt(m_topScoreLevelKey+m_currentLevel.ToString()))
		{
			PlayerPrefs.SetInt(m_topScoreLevelKey+m_currentLevel.ToString(), a_score); 
			HeyzapLib.submitScore(a_score.ToString(), "Nice Work. " + a_score.ToString() + " points.", m_leaderboardIDs[m_currentLevel]);
		}

	}
}
