// Stand-in for the game engine (UnityEngine): time, input, screen, application, logging, prefs (kept in a file),
// cameras, audio, animation, rendering values and GUI. They keep their state and draw or play nothing;
// a played sound prints one line while an enabled AudioListener is loaded.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float fixedDeltaTime { get; private set; }
		public static float time { get; private set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float timeScale = 1f;

		internal static void Reset() { deltaTime = fixedDeltaTime = time = timeSinceLevelLoad = 0; timeScale = 1f; }

		/// <summary>
		/// Unity keeps fixedDeltaTime as a set step (0.02 seconds by default) apart from frame
		/// length; here it always equals the scaled frame time.
		/// </summary>
		internal static void Advance(float frame)
		{
			deltaTime = fixedDeltaTime = frame * timeScale;
			time += deltaTime;
			timeSinceLevelLoad += deltaTime;
		}
	}

	public struct Touch
	{
		public Touch(Vector2 position, TouchPhase phase, int tapCount = 1) : this()
		{
			this.position = position;
			this.phase = phase;
			this.tapCount = tapCount;
		}

		public Vector2 position { get; set; }
		public TouchPhase phase { get; set; }
		public int tapCount { get; set; }
	}

	public static class Input
	{
		internal static Touch[] s_touches = new Touch[0];
		internal static readonly HashSet<KeyCode> s_keys = new HashSet<KeyCode>();

		internal static void Reset() { s_touches = new Touch[0]; s_keys.Clear(); }

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool GetKey(KeyCode key) { return s_keys.Contains(key); }
		/// <summary>
		/// Unity's GetKeyDown is true only in the frame the key went down; this stub returns true
		/// for every frame the key is held, the same as GetKey.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return s_keys.Contains(key); }
	}

	public static class Screen
	{
		public static int width = 960;
		public static int height = 640;
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }
		public static string loadedLevelName { get; internal set; }
		public static int levelCount { get { return Host.SceneCount; } }
		public static string persistentDataPath { get; set; }

		public static void LoadLevel(int index) { Host.RequestLoad(index); }

		public static void LoadLevel(string name)
		{
			int index = Host.SceneIndex(name);
			if (index < 0)
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Host.RequestLoad(index);
		}

		public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// Empty here; in the Unity editor, Debug.Break pauses play.
		/// </summary>
		public static void Break() { }
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}

	/// <summary>Kept as the engine keeps them between runs: read on first use from a file under persistentDataPath, written when a value is set.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", "EnginePlayerPrefs.txt"); } }

		/// <summary>Drops the values in memory, as when the program ends; the file stays.</summary>
		internal static void Forget() { s_values = null; }

		static Dictionary<string, string> Values { get { return s_values ?? (s_values = ReadFile(FilePath)); } }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static float GetFloat(string key) { string v; return Values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0f; }

		/// <summary>
		/// Unity writes prefs to disk on quit or on PlayerPrefs.Save; here every SetFloat rewrites
		/// the whole file at once.
		/// </summary>
		public static void SetFloat(string key, float value)
		{
			Values[key] = value.ToString("R", CultureInfo.InvariantCulture);
			WriteFile(FilePath, Values);
		}

		/// <summary>A prefs file: one key and value a line, split by a tab (the PreviewLabs replacement keeps its file the same way).</summary>
		internal static Dictionary<string, string> ReadFile(string path)
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
				}
			}
			return values;
		}

		internal static void WriteFile(string path, Dictionary<string, string> values)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
			File.WriteAllLines(path, values.Select(pair => pair.Key + "\t" + pair.Value));
		}
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadPrefab(path); }
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName) { int layer; return Host.s_layers.TryGetValue(layerName, out layer) ? layer : -1; }
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect { get { return Screen.width / (float)Screen.height; } }

		public static Camera mainCamera
		{
			get
			{
				GameObject main = GameObject.FindGameObjectsWithTag("MainCamera").FirstOrDefault(g => g.GetComponent<Camera>());
				return main ? main.GetComponent<Camera>() : null;
			}
		}

		/// <summary>
		/// Always maps as an orthographic camera with no rotation, unlike Unity, which uses the
		/// camera's own projection and rotation.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 viewport)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (viewport.x - 0.5f) * 2f * orthographicSize * aspect,
				p.y + (viewport.y - 0.5f) * 2f * orthographicSize, p.z + viewport.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 world)
		{
			Vector3 p = transform.position;
			return new Vector3(((world.x - p.x) / (2f * orthographicSize * aspect) + 0.5f) * Screen.width,
				((world.y - p.y) / (2f * orthographicSize) + 0.5f) * Screen.height, world.z - p.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			return ViewportToWorldPoint(new Vector3(screen.x / Screen.width, screen.y / Screen.height, screen.z));
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioListener : Behaviour { }

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
			if (Heard) Console.WriteLine("Sound: " + (clip ? clip.name : name) + " plays on " + name);
		}

		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (Heard) Console.WriteLine("Sound: " + (oneShot ? oneShot.name : "none") + " on " + name);
		}

		/// <summary>A sound is heard only while an enabled AudioListener is among the loaded objects.</summary>
		static bool Heard { get { return FindSceneObjectsOfType(typeof(AudioListener)).Cast<AudioListener>().Any(l => l.enabled); } }
	}

	public class AnimationState
	{
		public string name;
		public WrapMode wrapMode;
		public float speed = 1f;
		public int layer;
		public float normalizedTime;
		public float length;
		public bool enabled;
		public readonly List<Transform> mixingTransforms = new List<Transform>();

		public void AddMixingTransform(Transform mix, bool recursive = true) { mixingTransforms.Add(mix); }
		public static implicit operator bool(AnimationState state) { return !ReferenceEquals(state, null); }
	}

	public class Animation : Behaviour
	{
		readonly List<AnimationState> m_states = new List<AnimationState>();

		/// <summary>Host surface: the clips an object has, with their lengths in seconds.</summary>
		public void AddClip(string clipName, float length) { m_states.Add(new AnimationState { name = clipName, length = length }); }

		public AnimationState this[string clipName] { get { return m_states.FirstOrDefault(s => s.name == clipName); } }

		public bool IsPlaying(string clipName) { AnimationState s = this[clipName]; return s && s.enabled; }

		public bool Play() { return m_states.Count > 0 && Play(m_states[0].name); }

		public bool Play(string clipName, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState state = this[clipName];
			if (!state)
			{
				Debug.LogWarning("The animation state " + clipName + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_states)
			{
				if (mode == PlayMode.StopAll || s.layer == state.layer) s.enabled = false;
			}
			state.enabled = true;
			return true;
		}

		/// <summary>
		/// fadeLength is ignored: Unity fades the clip weights over that time, while here the clip
		/// is switched on at once, as Play does.
		/// </summary>
		public void CrossFade(string clipName, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(clipName, mode); }
		/// <summary>
		/// Unity starts a queued clip after the current ones finish; here it starts at once.
		/// </summary>
		public AnimationState CrossFadeQueued(string clipName, float fadeLength = 0.3f) { Play(clipName); return this[clipName]; }

		public void Blend(string clipName, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			AnimationState state = this[clipName];
			if (state) state.enabled = true;
		}

		public void Stop() { foreach (AnimationState s in m_states) s.enabled = false; }
	}

	public class Renderer : Component
	{
		Material m_material;
		public bool enabled = true;
		public Material material { get { return m_material ?? (m_material = new Material()); } set { m_material = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Shader shader;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Unity returns null for a name it has no shader for; this stub returns a new Shader for
		/// any name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture2D : Object
	{
		readonly Color[] m_pixels;
		readonly int m_width;

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			m_width = width;
			m_pixels = new Color[width * height];
		}

		public void SetPixel(int x, int y, Color color) { m_pixels[y * m_width + x] = color; }
		public void Apply() { }
	}

	public class Font : Object { }

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; private set; }
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUISkin
	{
		public Font font;
	}

	public enum EventType { Repaint }

	/// <summary>The GUI event OnGUI runs for; the host calls OnGUI once a frame, as the repaint.</summary>
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();
		public static void Box(Rect position, string text) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) { }
	}
}
