/*
 * Keeps a registry of named Unity AudioSources and applies the play, stop, fade and loop effects
 * that triggers request, and saves or loads that registry and the layout of trigger objects as
 * XML. Each effect finds its target by GameObject name in m_audioSources. Sources also listed in
 * m_soundtrackSource start silent and looping in Start, so later effects change only their volume
 * and do not restart them. Fades run as FadeTo coroutines and coordinate through the per-name
 * flags in m_sourcesFading. The exporter objects handle the XML, and ImportLevel rebuilds triggers
 * through CreateTrigger.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Manager that manage all Audio in the Scene. 
/// </summary>
public class AudioManager : MonoBehaviour {
	
	/// <summary>
	/// Read once in Start to decide whether the soundtracks start, and again on every EffectAudio
	/// call; while it is false, every trigger effect is ignored.
	/// </summary>
	private bool m_audioEnabled = true;
	// All the audio sources in your scene
	public AudioSource[] m_audioSources;
	/// <summary>
	/// Membership here is tested by name in Play, Stop and IsASoundtrack. A soundtrack source has
	/// only its volume changed by Play and Stop, and it is never stopped by FadeOutAndStop.
	/// </summary>
	[SerializeField]
	public AudioSource[] m_soundtrackSource;
	/// <summary>
	/// Names appended alongside sources in AddAudioSource and removed by name in DeleteAudioSource.
	/// </summary>
	private string[] m_audioSourceMapStrings;
	/// <summary>
	/// Copied into every trigger built by CreateTrigger, and kept in step with every
	/// AudioTrigger-tagged object by AddTag and RemoveTag.
	/// </summary>
	public string[] m_defaultTags;
	/// <summary>
	/// Keyed by source name. FadeTo sets the flag to true and keeps stepping only while it stays
	/// true. Every fade request first sets it to false, which ends an older fade of that name the
	/// next time that fade checks the flag.
	/// </summary>
	private Dictionary<string, bool> m_sourcesFading;
	
	/// <summary>
	/// Both exporters are created on first use and then replaced by the deserialized instance on
	/// import.
	/// </summary>
	private TriggerLevelExporter m_levelExporter;
	private AudioManagerExporter m_managerExporter;
	
	[ExecuteInEditMode]
	void Start () {
		if (m_audioEnabled) {
			foreach (AudioSource audio in m_soundtrackSource) {
				audio.volume = 0;
				audio.loop = true;
				audio.Play();
			}
		}
		m_sourcesFading = new Dictionary<string, bool>();		
	}

	/// <summary>
	/// Adds the audio source.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	public void AddAudioSource(AudioSource source) {
	
		// The duplicate check compares references, so a different source with the same name is
		// still added.
		bool needToAdd = true;
		foreach (AudioSource s in m_audioSources) {
			if (source == s) {
				needToAdd = false;
				break;
			}
		}

		if (needToAdd) {
			if (m_audioSources == null)
				m_audioSources = new AudioSource[0]; // init the array
		
			if (m_audioSourceMapStrings == null)
				m_audioSourceMapStrings = new string[0]; // init the array
		
		
			// The source array and the name array grow together, one entry each.
			AddNewAudioSource(source);
		// Audio source map
			AddStringToAudioSourceMapStrings(source.name);
		}
	}
	
	/// <summary>
	/// Copies the array into one that is one element longer and puts the new source last. For
	/// example, 2 entries become 3, with the new source at index 2.
	/// </summary>
	private void AddNewAudioSource(AudioSource source) {
		AudioSource[] newAudioSources = new AudioSource[m_audioSources.Length + 1];
		m_audioSources.CopyTo(newAudioSources, 0);
		newAudioSources[newAudioSources.Length - 1] = source;
		m_audioSources = new AudioSource[newAudioSources.Length];
		newAudioSources.CopyTo(m_audioSources, 0);
	}
	
	private void AddStringToAudioSourceMapStrings(string source) {
		string[] newAudioSources = new string[m_audioSourceMapStrings.Length + 1];
		m_audioSourceMapStrings.CopyTo(newAudioSources, 0);
		newAudioSources[newAudioSources.Length - 1] = source;
		m_audioSourceMapStrings = new string[newAudioSources.Length];
		newAudioSources.CopyTo(m_audioSourceMapStrings, 0);
	}
	
	/// <summary>
	/// Copies every element except indexToRemoveAt into an array one element shorter. For example,
	/// length 4 with index 1 keeps the old indices 0, 2 and 3. The array must not be empty, because
	/// a length of -1 cannot be allocated.
	/// </summary>
	private void RemoveAudioSource(int indexToRemoveAt) {
		AudioSource[] temp = new AudioSource[m_audioSources.Length - 1];
		int indexNewArray = 0;
		int i = 0;
		while (i < temp.Length) {
			if (indexNewArray != indexToRemoveAt) {
				temp[i] = m_audioSources[indexNewArray];
				i++;
			}
			indexNewArray++;
		}
		m_audioSources = new AudioSource[temp.Length];
		temp.CopyTo(m_audioSources, 0);
	}
	
	/// <summary>
	/// Removes the audio source.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	public void RemoveAudioSource(AudioSource source) {
		// Matching is by reference, and each match is removed through the index overload.
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i] == source) {
				RemoveAudioSource(i);
			}
		}		
	}
	
	/// <summary>
	/// Removes the string from audio source map strings Use to remove the name of the Audio source from the Audiosource map.
	/// </summary>
	/// <param name='source'>
	/// string Source.
	/// </param>
	private void RemoveStringFromAudioSourceMapStrings(string source) {
		// Removes every entry equal to the name, not just the first one.
		for (int i = 0; i < m_audioSourceMapStrings.Length; i++) {
			if (m_audioSourceMapStrings[i] == source) {
				RemoveStringFromAudioSourceMapStrings(i);
				i--; // the next name has moved into this index
			}
		}
	}
	
	/// <summary>
	/// Removes the string from audio source map strings.
	/// </summary>
	/// <param name='indexToRemoveAt'>
	/// Index of the string to remove.
	/// </param>
	private void RemoveStringFromAudioSourceMapStrings(int indexToRemoveAt) {
		string[] temp = new string[m_audioSourceMapStrings.Length - 1];
		int indexNewArray = 0;
		int i = 0;
		while (i < temp.Length) {
			if (indexNewArray != indexToRemoveAt) {
				temp[i] = m_audioSourceMapStrings[indexNewArray];
				i++;
			}
			indexNewArray++;
		}
		m_audioSourceMapStrings = new string[temp.Length];
		temp.CopyTo(m_audioSourceMapStrings, 0);
	}
	
	/// <summary>
	/// Removes the audio source with the given name.
	/// </summary>
	/// <param name='source'>
	/// Name of the audio source.
	/// </param>
	public void DeleteAudioSource(string source) {
		// Finds the first registered source with this name, removes that reference, and removes
		// all equal names from the name list.
		foreach (AudioSource audio in m_audioSources) {
			if (audio.name == source) {
				RemoveAudioSource(audio);
				RemoveStringFromAudioSourceMapStrings(source);
				break;
			}
		}
	}
	
	/// <summary>
	/// Clears all audio sources.
	/// </summary>
	public void ClearAllAudioSources() {
		// Only the general registry and the name list are emptied; m_soundtrackSource and the tags
		// stay as they are.
		m_audioSources = new AudioSource[0];
		m_audioSourceMapStrings = new string[0];
	}
	
	/// <summary>
	/// Applies the audio effect.
	/// </summary>
	/// <param name='effect'>
	/// Effect.
	/// </param>
	public void EffectAudio(AudioEffect effect) {
		// Unpacks the effect's fields into the private overload, which does the dispatch.
		EffectAudio(effect.m_audioSourceName, 
					effect.m_effect,
					effect.m_effectorAmount,
					effect.m_fadeValue,
					effect.m_doFinishLoop);
	}
	

	/// <summary>
	/// Does nothing if the tag is already present. Otherwise it appends the tag and pushes it to
	/// every active AudioTrigger-tagged object.
	/// </summary>
	public void AddTag(string newTag) {
		foreach (string tag in m_defaultTags) {
			if (tag == newTag)
				return;
		}
		
		string[] temp = new string[m_defaultTags.Length + 1];
		m_defaultTags.CopyTo(temp, 0);
		temp[temp.Length - 1] = newTag;
		m_defaultTags = new string[temp.Length];
		temp.CopyTo(m_defaultTags, 0);
		
		// Add tag for each trigger
		GameObject[] triggers = GameObject.FindGameObjectsWithTag("AudioTrigger");
		foreach (GameObject trigger in triggers) {
			trigger.GetComponent<AudioTrigger>().AddTag(newTag);
		}
	}
	
	/// <summary>
	/// The triggers are told first, because the tag text is read from
	/// m_defaultTags[indexToRemoveAt] before this array shrinks.
	/// </summary>
	public void RemoveTag(int indexToRemoveAt) {
		
		GameObject[] triggers = GameObject.FindGameObjectsWithTag("AudioTrigger");
		foreach (GameObject trigger in triggers) {
			trigger.GetComponent<AudioTrigger>().RemoveTag(m_defaultTags[indexToRemoveAt]);
		}
		
		string[] temp = new string[m_defaultTags.Length - 1];
		int indexNewArray = 0;
		int i = 0;
		while (i < temp.Length) {
			if (indexNewArray != indexToRemoveAt) {
				temp[i] = m_defaultTags[indexNewArray];
				i++;
			}
			indexNewArray++;
		}
		m_defaultTags = new string[temp.Length];
		temp.CopyTo(m_defaultTags, 0);
	}
	
	/// <summary>
	/// Adds a new audio source to the soundtrack.
	/// </summary>
	/// <param name='source'>
	/// Source.
	/// </param>
	public void AddToSoundtrackSource(AudioSource source) {
		// Unlike AddAudioSource, duplicates here are detected by name.
		if (m_soundtrackSource == null) {
			m_soundtrackSource = new AudioSource[0];
		}
		foreach (AudioSource audio in m_soundtrackSource) {
			if (audio.name == source.name) {
				return;
			}
		}
		AudioSource[] temp = new AudioSource[m_soundtrackSource.Length + 1];
		m_soundtrackSource.CopyTo(temp, 0);
		temp[temp.Length - 1] = source;
		m_soundtrackSource = new AudioSource[temp.Length];
		temp.CopyTo(m_soundtrackSource, 0);
	}
	
	/// <summary>
	/// Exports the manager to XML file.
	/// </summary>
	public void ExportManager(string path) {
		// The exporter reads m_audioSources, m_defaultTags and m_soundtrackSource, so all three
		// must be set before calling this.
		if (m_managerExporter == null)
			m_managerExporter = new AudioManagerExporter();

		m_managerExporter.Export(this, path);
	}
	
	public void ImportManager(string path) {
		if (m_managerExporter == null)
			m_managerExporter = new AudioManagerExporter();
		
		// Each saved name gets a new GameObject with a silent AudioSource. It is appended after
		// any sources already registered.
		m_managerExporter = m_managerExporter.Import(path);
		foreach (string name in m_managerExporter.m_audioSources) {
			
			GameObject ga = CreateAudioSource(name);
			if (m_audioSources == null) {
				m_audioSources = new AudioSource[0];
			}
			AudioSource[] temp = new AudioSource[m_audioSources.Length + 1];
			m_audioSources.CopyTo(temp, 0);
			temp[temp.Length - 1] = ga.GetComponent<AudioSource>();
			m_audioSources = new AudioSource[temp.Length];
			temp.CopyTo(m_audioSources, 0);
			
			
			// When the name is also a saved soundtrack name, the same new AudioSource is appended
			// to m_soundtrackSource as well.
			foreach (string soundtrackSource in m_managerExporter.m_soundtrackSources) {
				
				if (name == soundtrackSource) {
					if (m_soundtrackSource == null)
						m_soundtrackSource = new AudioSource[0];

					AudioSource[] tempo = new AudioSource[m_soundtrackSource.Length + 1];
					m_soundtrackSource.CopyTo(tempo, 0);
					tempo[tempo.Length - 1] = ga.GetComponent<AudioSource>();
					m_soundtrackSource = new AudioSource[tempo.Length];
					tempo.CopyTo(m_soundtrackSource, 0);
				}
			}
		}
		// The tag list is replaced by the deserialized array, not merged with the existing tags.
		m_defaultTags = m_managerExporter.m_defaultTags;
	}
	
	/// <summary>
	/// Exports the level.
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	public void ExportLevel(string path) {
		// Saves every active object tagged AudioTrigger at the moment of the call.
		if (m_levelExporter == null)
			m_levelExporter = new TriggerLevelExporter();

		m_levelExporter.Export(
			GameObject.FindGameObjectsWithTag("AudioTrigger"),
			path
		);
	}
	
	/// <summary>
	/// Imports the level.
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	public void ImportLevel(string path) {
		if (m_levelExporter == null)
			m_levelExporter = new TriggerLevelExporter();

		// Each saved entry becomes a new trigger object; triggers already in the scene are kept.
		m_levelExporter = m_levelExporter.Import(path);
		
		foreach (LevelTrigger lTrigger in m_levelExporter.m_levelTriggers) {
			CreateTrigger(lTrigger);
		}
		
	}
	
	/// <summary>
	/// The tag and the layer let ExportLevel and AddTag find this object later. The collider is
	/// created as a trigger so that AudioTrigger.OnTriggerEnter fires. A collision volume other
	/// than Sphere, Capsule or Box gets no collider.
	/// </summary>
	public void CreateTrigger(LevelTrigger levelTrigger) {
		GameObject newGameObjectWithTrigger = new GameObject();
		newGameObjectWithTrigger.tag = "AudioTrigger";
		newGameObjectWithTrigger.layer = LayerMask.NameToLayer("AudioTrigger");
		newGameObjectWithTrigger.AddComponent<AudioTrigger>();
		switch (levelTrigger.m_collisionVolume) {
			case "Sphere":
				newGameObjectWithTrigger.AddComponent<SphereCollider>();
				newGameObjectWithTrigger.GetComponent<SphereCollider>().radius = levelTrigger.radius;
				newGameObjectWithTrigger.GetComponent<SphereCollider>().isTrigger = true;
				break;
			
			case "Capsule":
				newGameObjectWithTrigger.AddComponent<CapsuleCollider>();
				newGameObjectWithTrigger.GetComponent<CapsuleCollider>().radius = levelTrigger.radius;
				newGameObjectWithTrigger.GetComponent<CapsuleCollider>().height = levelTrigger.height;
				newGameObjectWithTrigger.GetComponent<CapsuleCollider>().isTrigger = true;
				break;
			
			case "Box":
				newGameObjectWithTrigger.AddComponent<BoxCollider>();
				Vector3 newSize = new Vector3(levelTrigger.width, levelTrigger.height, levelTrigger.depth);
				newGameObjectWithTrigger.GetComponent<BoxCollider>().size = newSize;
				newGameObjectWithTrigger.GetComponent<BoxCollider>().isTrigger = true;
				break;
		}

		// The new trigger receives the manager's default tags, added one by one through
		// AudioTrigger.AddTag.
		if (m_defaultTags == null) {
			m_defaultTags = new string[0];
		}
		foreach (string tag in m_defaultTags) {
			newGameObjectWithTrigger.GetComponent<AudioTrigger>().AddTag(tag);
		}
		// The effects array is shared by reference with the LevelTrigger record, not copied.
		newGameObjectWithTrigger.GetComponent<AudioTrigger>().m_audioEffects = levelTrigger.m_audioEffects;
		newGameObjectWithTrigger.name = "AudioTrigger_" + levelTrigger.m_name;
		newGameObjectWithTrigger.transform.position = levelTrigger.m_position;
	}
	
	
	/// <summary>
	/// playOnAwake is false so that the new source stays silent until an effect plays it. No clip
	/// is assigned here.
	/// </summary>
	public GameObject CreateAudioSource(string name) {
		GameObject newGaWithAudioSource = new GameObject();
		newGaWithAudioSource.AddComponent<AudioSource>();
		newGaWithAudioSource.GetComponent<AudioSource>().playOnAwake = false;
		newGaWithAudioSource.name = name;
		return newGaWithAudioSource;
	}
	
	/// <summary>
	/// This affects only later effect calls. It does not stop sound that is already playing.
	/// </summary>
	public void SetAudioEnabled( bool isEnabled ) {
		m_audioEnabled = isEnabled;
	}
	
	/// <summary>
	/// effectorAmount is a delay in seconds for PLAY and STOP, and a fade duration in seconds for
	/// the fade cases. doFinishLoop changes the result only for STOP.
	/// </summary>
	private void EffectAudio(string audio, Enumerations.Effector effector, float effectorAmount, float fadeToValue, bool doFinishLoop) {
		
		if (m_audioEnabled) {
			switch (effector) {
				case Enumerations.Effector.PLAY:
					StartCoroutine(Play(audio, effectorAmount, fadeToValue));
					break;
				case Enumerations.Effector.STOP:
					StartCoroutine(Stop(audio, effectorAmount, doFinishLoop));
					break;
				case Enumerations.Effector.FADE_IN:
					Debug.Log("EffectAudio() called with a FADE_IN effect");
					FadeIn(audio, effectorAmount, fadeToValue);
					break;
				case Enumerations.Effector.FADE_OUT:
					FadeOut(audio, effectorAmount, fadeToValue);
					break;
				// LoopWithFade sets the loop flag but only fades upward, so the fade-out variant
				// fades down through FadeOut.
				case Enumerations.Effector.LOOP_WITH_FADE_IN:
					LoopWithFade(audio, effectorAmount, fadeToValue, doFinishLoop);
					break;
				// Trace: with volume 0.8 and fade value 0.2, LoopWithFade sets loop and clears the
				// fade flag, then returns because 0.8 >= 0.2. FadeOut then fades the source down
				// to 0.2.
				case Enumerations.Effector.LOOP_WITH_FADE_OUT:
					LoopWithFade(audio, effectorAmount, fadeToValue, doFinishLoop);
					FadeOut(audio, effectorAmount, fadeToValue);
					break;
				case Enumerations.Effector.LOOP:
					Loop(audio, effectorAmount, doFinishLoop);
					break;			
			}
		}
	}
	
	/// <summary>
	/// Waits the delay before looking up the source, so a source removed during the wait is
	/// reported as unknown. Only the first source with the name is used.
	/// </summary>
	private IEnumerator Play(string audio, float effectorAmount, float volume) {
		yield return new WaitForSeconds(effectorAmount);
		
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		if (sourceFound) {
			
			bool isSoundtrack = false;
			foreach (AudioSource track in m_soundtrackSource) {
				if (track.name == audio) {
					isSoundtrack = true;
				}
			}
			// A soundtrack is already looping from Start, so its volume jumps to the value without
			// a restart. Any other source is set to play once and restarts from the beginning.
			if (isSoundtrack) {
				m_audioSources[indexOfSource].volume = volume;
			}
			else {
				m_audioSources[indexOfSource].volume = volume;
				m_audioSources[indexOfSource].loop = false;
				m_audioSources[indexOfSource].Play();
			}
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
		}
	}
	
	/// <summary>
	/// Like Play, this waits for the delay before it acts.
	/// </summary>
	private IEnumerator Stop(string audio, float effectorAmount, bool doFinishLoop) {
		yield return new WaitForSeconds(effectorAmount);
		
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		
		if (sourceFound) {
			bool isSoundtrack = false;
			foreach (AudioSource track in m_soundtrackSource) {
				if (track.name == audio) {
					isSoundtrack = true;
				}
			}
			
			// A soundtrack keeps playing, only silenced. A looping source with doFinishLoop just
			// stops looping, so the current pass plays out. Every other source stops at once.
			if (isSoundtrack) {
				m_audioSources[indexOfSource].volume = 0;
			}
			else {
				if (m_audioSources[indexOfSource].loop && doFinishLoop) {
					m_audioSources[indexOfSource].loop = false;
				}
				else {
					m_audioSources[indexOfSource].Stop();
				}
			}
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
		}
	}
	
	/// <summary>
	/// Looks up the first source with this name and hands it to the AudioSource overload.
	/// </summary>
	private void FadeIn(string audio, float effectorAmount, float fadeToValue) {
		
		Debug.Log ("FadeIn() called");
		
		AudioSource source = null;
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		if (sourceFound) {
			source = m_audioSources[indexOfSource];
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
			return;
		}
		
		FadeIn(source, effectorAmount, fadeToValue);
	}
	
	/// <summary>
	/// The fading flag is cleared before the early returns, so even a request that starts no fade
	/// still ends any fade already running on this source. Trace: volume 0.2, target 0.8, duration
	/// 2 gives FadeTo a rate of 0.3 per second.
	/// </summary>
	private void FadeIn(AudioSource source, float effectorAmount, float fadeToValue) {
		
		if (m_sourcesFading == null) { 
			Debug.LogWarning("sourceFading Dictionary is null"); 
			m_sourcesFading = new Dictionary<string, bool>();
		}
		if (m_sourcesFading.ContainsKey(source.name)) {
			if (m_sourcesFading[source.name] == true) {
				m_sourcesFading[source.name] = false;
			}
		}
		else {
			Debug.Log("Add the source "+source.name+" to the dictionary");
			m_sourcesFading.Add(source.name, false);
		}
			
		// A source that is not playing is left alone, so a fade-in never starts playback.
		if (source.volume >= fadeToValue) { return; }
		if (source.isPlaying == false) { return; }
		if (fadeToValue > 1.0f) { fadeToValue = 1.0f; }

		StartCoroutine(FadeTo(source, effectorAmount, fadeToValue));
	}
	
	
	private void FadeOut(string audio, float effectorAmount, float fadeToValue) {
		
		AudioSource source = null;
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		if (sourceFound) {
			source = m_audioSources[indexOfSource];
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
			return;
		}
		
		FadeOut(source, effectorAmount, fadeToValue);
	}
	
	/// <summary>
	/// Mirrors FadeIn downward: it clears the flag, returns if the source is already at or below
	/// the target or is not playing, and clamps the target at 0.
	/// </summary>
	private void FadeOut(AudioSource source, float effectorAmount, float fadeToValue) {
		
		if (m_sourcesFading == null) { 
			Debug.LogWarning("sourceFading Dictionary is null");
			m_sourcesFading = new Dictionary<string, bool>();
		}
		
		if (m_sourcesFading.ContainsKey(source.name)) {
			if (m_sourcesFading[source.name] == true) {
				m_sourcesFading[source.name] = false;
			}
		}
		else {
			m_sourcesFading.Add(source.name, false);
		}
		
		if (source.volume <= fadeToValue) { return; }
		if (source.isPlaying == false) { return; }
		if (fadeToValue < 0.0f) { fadeToValue = 0.0f; }		
	
		StartCoroutine(FadeTo(source, effectorAmount, fadeToValue));
	}
	
	/// <summary>
	/// An already silent source is stopped at once unless it is a soundtrack; otherwise a playing
	/// source fades to 0 over effectorTime seconds and then stops.
	/// </summary>
	private void FadeOutAndStop(AudioSource source, float effectorTime) {
		if (m_sourcesFading == null) { 
			Debug.LogWarning("sourceFading Dictionary is null");
			m_sourcesFading = new Dictionary<string, bool>();
		}
		if (m_sourcesFading.ContainsKey(source.name)) {
			if (m_sourcesFading[source.name] == true) {
				m_sourcesFading[source.name] = false;
			}
		}
		else {
			m_sourcesFading.Add(source.name, false);
		}
		
		if (source.volume <= 0) {
			if (!IsASoundtrack(source)) {
				source.Stop();
			}
			return;
		}
		if (source.isPlaying == false) { 
			return; 
		}

		StartCoroutine(FadeToStop(source, effectorTime));		
	}
	
	/// <summary>
	/// Waits for the whole FadeTo coroutine. Stop is called even when another request ends the fade
	/// early by clearing the flag.
	/// </summary>
	private IEnumerator FadeToStop(AudioSource source, float effectorAmount) {
		yield return StartCoroutine(FadeTo(source, effectorAmount, 0));
		if (!IsASoundtrack(source)){
			source.Stop();
		}
	}
	
	/// <summary>
	/// Matches by name, so any source sharing a soundtrack's name also counts as a soundtrack.
	/// </summary>
	private bool IsASoundtrack(AudioSource source) {
		bool isSoundtrack = false;
		foreach (AudioSource track in m_soundtrackSource) {
			if (track.name == source.name) {
				isSoundtrack = true;
				break;
			}
		}
		return isSoundtrack;
	}
	
	/// <summary>
	/// The first yield postpones the start by one frame. A caller that clears the flag and starts
	/// this coroutine in the same frame therefore clears it before this sets it to true.
	/// </summary>
	private IEnumerator FadeTo(AudioSource audio, float effectorAmount, float fadeToValue) {
		yield return (0);
		
		if (m_sourcesFading == null) { Debug.LogWarning("m_sourcesFading is null"); }
		
		m_sourcesFading[audio.name] = true;
		
		if (audio.isPlaying == false) {
			audio.Play();
		}
		
		// This is the volume change per second. Trace: going from 0.2 to 0.8 over 2 seconds gives
		// 0.3 per second, about 0.005 per frame at 60 fps. If the volume already equals the target
		// the rate is 0 and the loop never runs.
		float lerpAmount = (fadeToValue - audio.volume) / effectorAmount;
		
		while (
			((lerpAmount > 0 && audio.volume < fadeToValue) || (lerpAmount < 0 && audio.volume > fadeToValue)) 
			&& m_sourcesFading[audio.name]
			)
		{
			audio.volume = audio.volume + lerpAmount * Time.deltaTime;
			// A step that passes the target is clamped to it, which also ends the loop on the next
			// check.
			if ( (lerpAmount > 0 && audio.volume > fadeToValue) || (lerpAmount < 0 && audio.volume < fadeToValue) ) {
				audio.volume = fadeToValue;
			}
			yield return (0);
		} 
		
	}
	
	/// <summary>
	/// Turns on looping and starts the source if it is stopped; the volume is left unchanged.
	/// </summary>
	private void Loop(string audio, float effectorAmount, bool doFinishLoop) {
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		if (sourceFound) {
			AudioSource source = m_audioSources[indexOfSource];
			source.loop = true;
			if (source.isPlaying == false) {
				source.Play();
			}
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
		}
	}
	
	/// <summary>
	/// Behaves like FadeIn on the named source, except loop is set first, so looping is enabled
	/// even when no fade starts.
	/// </summary>
	private void LoopWithFade(string audio, float effectorAmount, float fadeValue, bool doFinishLoop) {
		bool sourceFound = false;
		int indexOfSource = 0;
		for (int i = 0; i < m_audioSources.Length; i++) {
			if (m_audioSources[i].name == audio) {
				sourceFound = true;
				indexOfSource = i;
				break;
			}
		}
		if (sourceFound) {
			AudioSource source = m_audioSources[indexOfSource];
			source.loop = true;
			if (m_sourcesFading == null) { 
				m_sourcesFading = new Dictionary<string, bool>();
			}
			if (m_sourcesFading.ContainsKey(source.name)) {
				if (m_sourcesFading[source.name] == true) {
					m_sourcesFading[source.name] = false;
				}
			}
			else {
				m_sourcesFading.Add(source.name, false);
			}
			if (source.volume >= fadeValue) { return; }
			if (source.isPlaying == false) { return; }
			if (fadeValue > 1.0f) { fadeValue = 1.0f; }
			StartCoroutine(FadeTo(source, effectorAmount, fadeValue));	
		}
		else {
			Debug.LogWarning("Audio Manager does not know about this Audio Source");
		}
	}
	
	/// <summary>
	/// Fades every registered source, soundtracks included, to 0 over the given seconds without
	/// stopping any of them.
	/// </summary>
	public void FadeAllAudio(float time) {
		foreach (AudioSource audio in m_audioSources) {
			FadeOut(audio.name, time, 0);
		}			
	}
	
	/// <summary>
	/// Fades every registered source to 0, by default over 1 second. Non-soundtrack sources are
	/// stopped afterwards; soundtracks stay playing but silent.
	/// </summary>
	public void StopAllAudio(float time = 1) {
		foreach (AudioSource audio in m_audioSources) {
			FadeOutAndStop(audio, time);
		}			
	}
}

/// <summary>
/// Audio manager exporter class.
/// Saves and loads the manager setup as XML.
/// </summary>
[XmlRoot("AudioManager")]
public class AudioManagerExporter {
	
	/// <summary>
	/// XmlSerializer writes these public fields as elements under the AudioManager root.
	/// SerializeField is a Unity attribute and has no effect on the XML.
	/// </summary>
	[SerializeField]
	public string[] m_audioSources;
	[SerializeField]
	public string[] m_soundtrackSources;
	[SerializeField]
	public string[] m_defaultTags;
	
	/// <summary>
	/// Export the specified manager and path.
	/// </summary>
	/// <param name='manager'>
	/// The Manager.
	/// </param>
	/// <param name='path'>
	/// Path where is going to be export.
	/// </param>
	public void Export(AudioManager manager, string path) {
		
		// Sources are saved by GameObject name only, so an import creates new empty sources rather
		// than restoring clips or settings.
		m_audioSources = new string[manager.m_audioSources.Length];
		for(int i = 0; i < manager.m_audioSources.Length; i++) {
			m_audioSources[i] = manager.m_audioSources[i].name;
		}
		
		m_defaultTags = new string[manager.m_defaultTags.Length];
		for (int i = 0; i < manager.m_defaultTags.Length; i++) {
			m_defaultTags[i] = manager.m_defaultTags[i];
		}
		
		// Soundtrack
		m_soundtrackSources = new string[manager.m_soundtrackSource.Length];
		for (int i = 0; i < manager.m_soundtrackSource.Length; i++) {
			m_soundtrackSources[i] = manager.m_soundtrackSource[i].name;
		}
		
		var serializer = new XmlSerializer(typeof(AudioManagerExporter));
        // FileMode.Create overwrites any existing file at the path.
        using(var stream = new FileStream(path, FileMode.Create)) {
            serializer.Serialize(stream, this);
        }
	}
	
	/// <summary>
	/// Import the specified path.
	/// </summary>
	/// <param name='path'>
	/// Path.
	/// </param>
	public AudioManagerExporter Import(string path) {
		// Returns a new instance and leaves this one unchanged, which is why callers assign the
		// result back to their field.
		var serializer = new XmlSerializer(typeof(AudioManagerExporter));
		var settings = new XmlReaderSettings();
		// A null XmlResolver stops the reader from fetching external resources that the XML refers
		// to.
		settings.XmlResolver = null;
        using(var stream = new FileStream(path, FileMode.Open))
        using(var reader = XmlReader.Create(stream, settings)) {
            return serializer.Deserialize(reader) as AudioManagerExporter;
        }
	}
}
