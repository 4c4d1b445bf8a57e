/*
 * Fires audio effects when a collider with a matching tag enters this object's trigger volume, by
 * sending each stored AudioEffect to the scene's AudioManager. Triggers share one static reference
 * to the manager, found on first need, and one static exporter. TriggerExporter saves or loads one
 * trigger's effects and tags as XML. TriggerLevelExporter saves all trigger objects as
 * LevelTrigger records, which AudioManager.ImportLevel turns back into objects.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;


/// <summary>
/// Because of ExecuteInEditMode, OnEnable also runs in the editor, so the manager reference is
/// found there too.
/// </summary>
[ExecuteInEditMode]
public class AudioTrigger : MonoBehaviour {

	/// <summary>
	/// Static and shared by all triggers. It is set to whichever AudioManager FindObjectOfType
	/// returns first.
	/// </summary>
	public static AudioManager m_audioManager;
	[SerializeField]
	public AudioEffect[] m_audioEffects;
	[SerializeField]
	public string[] m_tags;
	[SerializeField]
	public string m_collisionVolume;
	[SerializeField]
	public float radius;
	[SerializeField]
	public float height;
	[SerializeField]
	public float width;
	[SerializeField]
	public float depth;
	[SerializeField]
	public string m_name;
	
	public static TriggerExporter exporter;
	
	public void OnEnable() {
		if (m_audioManager == null) {
			m_audioManager = (AudioManager)GameObject.FindObjectOfType(typeof(AudioManager));
		}
	}
	
	/// <summary>
	/// Fires only when the other collider's tag is one of m_tags. The effects are then sent in
	/// array order, each starting its own delay or fade independently.
	/// </summary>
	private void OnTriggerEnter(Collider other) {
		
		if (m_audioManager == null) {
			m_audioManager = (AudioManager)GameObject.FindObjectOfType(typeof(AudioManager));
		}
		
		bool effectAudio = false;
		
		foreach (string tag in m_tags) {
			if (tag == other.tag) {
				effectAudio = true;
				break;
			}
		}
		if (effectAudio) {
			foreach (AudioEffect effect in m_audioEffects) {
				m_audioManager.EffectAudio(effect);
			}
		}
	}
	
	/// <summary>
	/// Unlike AddTag, this does no duplicate check, so the same effect can be added twice.
	/// </summary>
	public void AddAudioEffect(AudioEffect effect) {
	
		if (m_audioEffects == null) {
			m_audioEffects = new AudioEffect[0]; // init the array
		}
		
		AudioEffect[] newAudioEffects = new AudioEffect[m_audioEffects.Length + 1];
		m_audioEffects.CopyTo(newAudioEffects, 0);
		newAudioEffects[newAudioEffects.Length - 1] = effect;
		m_audioEffects = new AudioEffect[newAudioEffects.Length];
		newAudioEffects.CopyTo(m_audioEffects, 0);
	}
	
	/// <summary>
	/// Copies all effects except the one at the index into an array one element shorter; the index
	/// must be valid and the array non-empty.
	/// </summary>
	public void RemoveAudioEffect(int indexToRemoveAt) {
		AudioEffect[] temp = new AudioEffect[m_audioEffects.Length - 1];
		int indexNewArray = 0;
		int i = 0;
		while (i < temp.Length) {
			if (indexNewArray != indexToRemoveAt) {
				temp[i] = m_audioEffects[indexNewArray];
				i++;
			}
			indexNewArray++;
		}
		m_audioEffects = new AudioEffect[temp.Length];
		temp.CopyTo(m_audioEffects, 0);
	}
	
	/// <summary>
	/// Ignores a tag that is already present. AudioManager relies on this when it pushes default
	/// tags to triggers.
	/// </summary>
	public void AddTag(string newTag) {
		
		if (m_tags != null) {
			foreach (string tag in m_tags) {
				if (tag == newTag)
					return;
			}
		}
		else {
			m_tags = new string[0];
		}
		
		string[] temp = new string[m_tags.Length + 1];
		m_tags.CopyTo(temp, 0);
		temp[temp.Length - 1] = newTag;
		m_tags = new string[temp.Length];
		temp.CopyTo(m_tags, 0);
	}
	
	public void RemoveTag(int indexToRemoveAt) {
		string[] temp = new string[m_tags.Length - 1];
		int indexNewArray = 0;
		int i = 0;
		while (i < temp.Length) {
			if (indexNewArray != indexToRemoveAt) {
				temp[i] = m_tags[indexNewArray];
				i++;
			}
			indexNewArray++;
		}
		m_tags = new string[temp.Length];
		temp.CopyTo(m_tags, 0);
	}
	
	public void RemoveTag(string tag) {
		for (int i = 0; i < m_tags.Length; i++) {
			if (m_tags[i] == tag) {
				RemoveTag(i);
			}
		}
	}
	
	/// <summary>
	/// Only the effects, the tags and the given name are saved; the shape and position are not.
	/// </summary>
	public void Export(string name, string path) {
		if (exporter == null)
			exporter = new TriggerExporter();
		
		exporter.Export(m_audioEffects, m_tags, name, path);
	}
	
	/// <summary>
	/// Replaces the effects and tags with the deserialized arrays. Shape, size and name fields stay
	/// as they are.
	/// </summary>
	public void Import(string path) {
		if (exporter == null)
			exporter = new TriggerExporter();
		
		exporter = exporter.Import(path);
		m_audioEffects = exporter.m_audioEffects;
		m_tags = exporter.m_tags;
		Debug.Log("m_audioEffects" + m_audioEffects.ToString());
	}
}

[XmlRoot("AudioTrigger")]
public class TriggerExporter {
	
	/// <summary>
	/// Written as a name attribute on the AudioTrigger root element, not as a child element.
	/// </summary>
	[XmlAttribute("name")] 
	public string m_name = string.Empty;
	
	[SerializeField]
	public AudioEffect[] m_audioEffects;
	[SerializeField]
	public string[] m_tags;
	
	/// <summary>
	/// Stores references to the caller's arrays, then serializes them, overwriting any file at the
	/// path.
	/// </summary>
	public void Export(AudioEffect[] audioEffects, string[] tags, string name, string path) {
		m_audioEffects = audioEffects;
		m_tags = tags;
		m_name = name;
		
		var serializer = new XmlSerializer(typeof(TriggerExporter));
        using(var stream = new FileStream(path, FileMode.Create)) {
            serializer.Serialize(stream, this);
        }
	}
	
	public TriggerExporter Import(string path) {
		var serializer = new XmlSerializer(typeof(TriggerExporter));
		var settings = new XmlReaderSettings();
		settings.XmlResolver = null;
        using(var stream = new FileStream(path, FileMode.Open))
        using(var reader = XmlReader.Create(stream, settings)) {
            return serializer.Deserialize(reader) as TriggerExporter;
        }
	}
}

/// <summary>
/// The level file's root element is AudioLevel, holding one LevelTrigger record per trigger object.
/// </summary>
[XmlRoot("AudioLevel")]
public class TriggerLevelExporter {
	
	[SerializeField]
	public LevelTrigger[] m_levelTriggers;
	
	/// <summary>
	/// Each record copies the trigger's effects, tags, shape name and size, name, and world
	/// position. Every object passed in must have an AudioTrigger component.
	/// </summary>
	public void Export(GameObject[] audioTriggers, string path) {
		m_levelTriggers = new LevelTrigger[audioTriggers.Length];
		
		for (int i = 0; i < audioTriggers.Length; i++) {
			LevelTrigger lTrigger = new LevelTrigger();
			lTrigger.m_audioEffects = audioTriggers[i].GetComponent<AudioTrigger>().m_audioEffects;
			lTrigger.m_tags = audioTriggers[i].GetComponent<AudioTrigger>().m_tags;
			lTrigger.m_collisionVolume = audioTriggers[i].GetComponent<AudioTrigger>().m_collisionVolume;
			lTrigger.radius = audioTriggers[i].GetComponent<AudioTrigger>().radius;
			lTrigger.width = audioTriggers[i].GetComponent<AudioTrigger>().width;
			lTrigger.height = audioTriggers[i].GetComponent<AudioTrigger>().height;
			lTrigger.depth = audioTriggers[i].GetComponent<AudioTrigger>().depth;
			lTrigger.m_position = audioTriggers[i].transform.position;
			lTrigger.m_name = audioTriggers[i].GetComponent<AudioTrigger>().m_name;
			m_levelTriggers[i] = lTrigger;
		}
		
		var serializer = new XmlSerializer(typeof(TriggerLevelExporter));
        using(var stream = new FileStream(path, FileMode.Create)) {
            serializer.Serialize(stream, this);
        }
	}
	
	/// <summary>
	/// Returns a new instance built from the file, with external resource resolution disabled as in
	/// the other importers.
	/// </summary>
	public TriggerLevelExporter Import(string path) {
		var serializer = new XmlSerializer(typeof(TriggerLevelExporter));
		var settings = new XmlReaderSettings();
		settings.XmlResolver = null;
        using(var stream = new FileStream(path, FileMode.Open))
        using(var reader = XmlReader.Create(stream, settings)) {
            return serializer.Deserialize(reader) as TriggerLevelExporter;
        }
	}
}
