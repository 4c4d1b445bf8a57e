using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EndlessLevelGenerator : MonoBehaviour
{
	public enum Orientation { FORWARD, LEFT, BACK, RIGHT };
	public static Orientation CurrentOrientation = Orientation.FORWARD;
	int NumberOfPiecesCreated = 0;
	public TextAsset m_segmentTypes;
	
	public bool m_isPaused = true;
	List<List<string> > m_segments;//Stores the filenames of each segment, sorted by rating
	List<List<EndlessRunnerSegment> > m_availableSegments;//Stores all the available segments, sorted by rating
	
	List<List<EndlessRunnerSegment> > m_activeSegments;//Stores all the currently active segments
	
	public float m_minTimeBetweenCorners = 15;
	float m_currentTime = 0;
	public float m_maxTime = 500;
	float m_timeSinceLastCorner = 0;
	public static Transform CurrentPathEndConnection;
	
	EventProxy m_playerProxy;
	PlayerState m_playerState;
	public SpriteText m_timerText;
	public EndlessRunScorePanel m_scorePanel;
	// Use this for initialization
	void Start () 
	{
		//Set the initial orientation to be forward
		CurrentOrientation = Orientation.FORWARD;
		
		GameObject player = GameObject.Find ("PlayerCharacter");
		if(player)
		{
			m_playerProxy = player.GetComponent<EventProxy>();
			if(m_playerProxy)
			{
				InitialiseEvents();
			}
			m_playerState = player.GetComponent<PlayerState>();
		}

		GameObject timerObj = GameObject.Find ("Soul Count");
		if (timerObj) 
		{
			m_timerText = timerObj.GetComponent<SpriteText>();
		}
		
		if(m_segmentTypes != null)
		{	
			m_segments = new List<List<string> >();
			m_availableSegments = new List<List<EndlessRunnerSegment> >();
			m_activeSegments = new List<List<EndlessRunnerSegment> >();
			
			//Read in the file of the segments available.
			string[] lines = m_segmentTypes.text.Split("\n"[0]);
			if(lines.Length > 0)
			{
				foreach (string line in lines)
				{
					string[] message = line.Split(',');
					if(message.Length < 2)//A blank line, such as one after a final newline, names no segment
						continue;
					int difficultyRating = int.Parse(message[1]);
					
					if(difficultyRating < 1)
					{
						Debug.LogWarning ("THERE IS A SEGMENT THAT HAS A RATING LESS THAN 0");
						//Just don't add it. Debug.Log to keep track of problems.
						continue;
					}
					if(m_segments.Count < difficultyRating)//Not enough space in the list to add the string
					{
						for(int i = 1, listsToAdd = difficultyRating - m_segments.Count; i <= listsToAdd; i++)//Fill the lists till we get to the list our rating is in
						{
							m_segments.Add(new List<string>());
							m_availableSegments.Add(new List<EndlessRunnerSegment>());
							m_activeSegments.Add(new List<EndlessRunnerSegment>());
						}
						
						m_segments[difficultyRating-1].Add(message[0]);   //Append to list
					}
					else
					{
						m_segments[difficultyRating-1].Add(message[0]);
					}
				}
			}
			else
			{
				Debug.LogWarning("Platform Segment List file is empty");
			}
		}
		else
		{
			Debug.LogWarning("Platform Segment List file is missing");
		}
		
		InitialiseLevel();
	}
	
	
	/// <summary>
	/// Defines the behaviours of events that we are listening to.
	/// This was seperated from the Start function so that it's easier
	/// to understand and debug. It also makes things much more modular.
	/// </summary>
	void InitialiseEvents()
	{
		m_playerProxy.OnLeftSegment += CalculateSegmentRatingAndSpawn;
		m_playerProxy.OnPause += Pause;
		m_playerProxy.OnResume += UnPause;
		m_playerProxy.OnLevelReset += Reset;
		m_playerProxy.OnLevelStart += UnPause;
		m_playerProxy.OnPlayerEndlessRunDeath += Reset;
		m_playerProxy.OnLand += UnPause;
	
	}
	
	
	/// <summary>
	/// Initialises a new level.
	/// </summary>
	void InitialiseLevel()
	{
		CurrentPathEndConnection = GameObject.Find ("LevelLanding").GetComponent<EndlessRunnerSegment>().m_endConnection;
		StartCoroutine(Timer());		
	}
	
	void Pause()
	{
		m_isPaused = true;
		m_scorePanel.Show ();
	}
	
	void UnPause()
	{
		if(!m_playerState.m_isGliding)
		{
			m_isPaused = false;
			m_scorePanel.Dismiss ();
		}
	}
	
	//Create a new segment/get a new segment and begin the initialising of it.
	void CallNewSegment(int rating, bool immediately = false)
	{
		//Check to see if there is a new segment available and that matches the rating
		if(m_availableSegments[rating - 1].Count > 0)
		{
			int randIndex = Random.Range(0, m_segments[rating - 1].Count);//Pick a random segment
			string randSegment = m_segments[rating - 1][randIndex];   //Set the string to the name of the segment
			
			EndlessRunnerSegment newSegment = null;
			for(int i = 0; i < m_availableSegments[rating - 1].Count; ++i)
			{
				if(m_availableSegments[rating - 1][i].name == randSegment)
				{
					newSegment = m_availableSegments[rating - 1][i];
					break;
				}
			}
			
			if(newSegment == null)//If there is no available segment in the 'bag' of segments, create a NEW one
				newSegment = CreateNewSegment(randSegment, rating);//Create new segment with the information gathered
				
			if(newSegment)//If the segment is different from null, initialise and spawn it
			{
				newSegment.Init(rating);
				newSegment.SpawnSegment(immediately);
				
				if(m_activeSegments.Count < rating)
				{
					m_activeSegments.Add(new List<EndlessRunnerSegment>());//Create the list
				}
				
				m_activeSegments[rating - 1].Add(newSegment);
				//Remove the new segment from the 'bag' of available segments
				m_availableSegments[rating - 1].Remove(newSegment);
			}
			else
			{
				Debug.LogError("Supposed to be initialising a segment from the 'bag of segments' but it's still null. No segment has been created");	
			}
		}
		else//There is no segment available in the bag so create a NEW one
		{
			if(m_segments.Count == 0)
				Debug.LogWarning("m_segments is empty! There are no strings on the list of segments");
	
			//Pick a random string from the predefined list of segments
			int randStringIdx = Random.Range(0, m_segments[rating -1].Count);
			EndlessRunnerSegment newSegment = CreateNewSegment(m_segments[rating -1][randStringIdx], rating);
			
			//Need to check if it's null, cause if it is then something went wrong or there's not enough sizes of the rating
			if(newSegment)
			{
				
				//Set the initial name of the new objects to be the same as the prefab it came from.
				//**IMPORTANT** DO NOT EDIT THE NAME OF THE PREFAB. Or else it won't work
				newSegment.name = m_segments[rating -1][randStringIdx];
				newSegment.Init (rating);
				newSegment.SpawnSegment(immediately);
				//Add the active segment to the list of active segments
				m_activeSegments[rating - 1].Add(newSegment);
			}
			else
			{
				Debug.LogError("newSegment is null, there should have been a new one created!");
			}
		}
	}
	
	EndlessRunnerSegment CreateNewSegment(string name, int rating)
	{
		NumberOfPiecesCreated++;
		
		GameObject load = (GameObject)Instantiate(Resources.Load("EndlessSegments/" + name));
		load.name = name;
		return  load.GetComponent<EndlessRunnerSegment>();
	}
	
	public void RemoveSegment(EndlessRunnerSegment segment)
	{
		m_activeSegments[segment.GetRating() - 1].Remove (segment);//Remove old active segment
		m_availableSegments[segment.GetRating() - 1].Add(segment);//Add the old active segment to the bag of available prefabs
	}
	
	void Reset()
	{
		m_isPaused = true;		
		m_scorePanel.SetNewTime (m_currentTime);
		m_scorePanel.Show();
		
		m_currentTime = 0;
		
		foreach(var activeSegments in m_activeSegments)
		{
				foreach(var segment in activeSegments)
				{
					segment.Reset();
					m_availableSegments[segment.GetRating() -1].Add (segment);
				}
				activeSegments.Clear();
		}
		
		GameObject LevelLanding = GameObject.Find("LevelLanding");
		CurrentPathEndConnection = LevelLanding.GetComponent<EndlessRunnerSegment>().m_endConnection;
		CurrentOrientation = Orientation.FORWARD;
	}
	
	IEnumerator Timer()
	{
		while(true)
		{
			if(!m_isPaused)
			{
				m_currentTime += Time.deltaTime;
			    m_timeSinceLastCorner += Time.deltaTime;
				int minutes = 0;
				float seconds = 0;
				
				ConvertSecondsToTime(m_currentTime, out minutes, out seconds);
				
				//Check to see if the timerobject has been found, if not search for it
				if(!m_timerText)
				{
					GameObject soulCount =  GameObject.Find ("Soul Count");
					if(soulCount)
					{
						m_timerText = soulCount.GetComponent<SpriteText>();
					}
				}
				
				if(m_timerText)
				{
					m_timerText.Text = minutes.ToString () + ":" + ((int)seconds).ToString ();
				}
			}
			
			yield return null;
		}
	}
	
	void CalculateSegmentRatingAndSpawn()
	{
		int minSegmentRating = 2;
		int segmentRating = minSegmentRating;
		
		float difficultyInterval = m_maxTime / m_segments.Count;
		float randomValue = Random.Range(0.0f, 1.0f);
		if(m_timeSinceLastCorner >= m_minTimeBetweenCorners && randomValue <= 0.2f)
		{
			m_timeSinceLastCorner = 0;
			segmentRating = 1;
		}
		else
		{
			//If the total time exceeds the current diffuculty interval
			if(m_currentTime > m_maxTime)
			{
				m_maxTime = (int)(m_maxTime*1.5f);
				difficultyInterval = m_maxTime / m_segments.Count;
			}
			int mean= (int)(m_currentTime / difficultyInterval);
			
			segmentRating = GenerateRandomGaussian(minSegmentRating, m_segments.Count, Mathf.Max(mean, minSegmentRating));
		}
		
		CallNewSegment(segmentRating);
		
	}
	
	int GenerateRandomGaussian(int min, int max, int mean)
	{
		int numbOfSamples = 4;
		int samples = 0;
		int shiftingFactor = Mathf.Max(min, (min + ((max - min)/2)));
		int offset = mean - shiftingFactor;
		float average = 0.0f;
		int randValue = min - 1;
		
		while(samples < numbOfSamples)
		{
			randValue = min - 1;
			while(randValue < min || randValue > max)
			{
				randValue = Random.Range(min, max+1);
				randValue += offset;//Skew to the left or right.
			}
			samples++;
			average += randValue;
		}
		
		average /= numbOfSamples;
		return (int)(average + 0.5f);
	}
	
	void ConvertSecondsToTime(float a_seconds, out int minutes, out float seconds)
	{
		minutes = (int)(a_seconds / 60);
		seconds = (a_seconds / 60) - minutes;
		seconds = seconds * 60;
	}
	
	void OnGUI()
	{
		GUI.Box (new Rect ((Screen.width /2)-60.0f, Screen.height - 80.0f, 120, 20), "Time: " + m_currentTime.ToString("0.00"));
	}
}
