// Stand-in for the game engine (UnityEngine): the frame loop, messages, coroutines and scenes.
// The public members of Host are the host program's surface (the engine's editor and player do this
// part); everything else here is what the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_destroyQueue = new List<Object>();
		static readonly List<KeyValuePair<string, Action>> s_scenes = new List<KeyValuePair<string, Action>>();
		static readonly Dictionary<string, Func<GameObject>> s_prefabs = new Dictionary<string, Func<GameObject>>();
		internal static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>();
		static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
		static List<Component> s_deferred;
		static int s_pendingLoad = -1;
		internal static bool BuildingPrefab;

		/// <summary>Length of one frame in seconds (before Time.timeScale).</summary>
		public static float FrameTime = 1f / 30f;
		internal static int FrameCount { get; private set; }

		/// <summary>Starts a fresh program: no objects, scenes, prefabs, input or time; PlayerPrefs are forgotten in memory; random numbers start from the same seed.</summary>
		public static void Reset()
		{
			foreach (GameObject g in s_objects.ToList()) { g.m_destroyed = true; foreach (Component c in g.m_components) c.m_destroyed = true; }
			s_objects.Clear();
			s_coroutines.Clear();
			s_destroyQueue.Clear();
			s_scenes.Clear();
			s_prefabs.Clear();
			s_layers.Clear();
			s_deferred = null;
			s_pendingLoad = -1;
			FrameCount = 0;
			Time.Reset();
			Input.Reset();
			Screen.width = 960;
			Screen.height = 640;
			Application.loadedLevel = -1;
			Application.loadedLevelName = string.Empty;
			PlayerPrefs.Forget();
			PreviewLabs.PlayerPrefs.Forget();
			Random.Seed(1);
			Physics.Reset();
		}

		public static void AddScene(string name, Action build) { s_scenes.Add(new KeyValuePair<string, Action>(name, build)); }
		public static void AddPrefab(string path, Func<GameObject> build) { s_prefabs[path] = build; }
		public static void AddLayer(string name, int layer) { s_layers[name] = layer; }
		internal static int SceneCount { get { return s_scenes.Count; } }

		/// <summary>A prefab object that Instantiate copies by running the builder.</summary>
		internal static GameObject Prefab(string name, Func<GameObject> build)
		{
			BuildingPrefab = true;
			try { return new GameObject(name) { m_builder = () => Build(build) }; }
			finally { BuildingPrefab = false; }
		}

		internal static GameObject LoadPrefab(string path)
		{
			Func<GameObject> build;
			return s_prefabs.TryGetValue(path, out build) ? Prefab(path.Split('/').Last(), build) : null;
		}

		/// <summary>Runs a builder as a scene load does: Awake and OnEnable run once every object is made.</summary>
		public static T Build<T>(Func<T> build)
		{
			if (s_deferred != null) return build();
			s_deferred = new List<Component>();
			T result;
			try { result = build(); }
			finally
			{
				List<Component> pending = s_deferred;
				s_deferred = null;
				foreach (Component c in pending) if (c && c.gameObject.activeInHierarchy) Awaken(c);
			}
			return result;
		}

		public static void Build(Action build) { Build<object>(() => { build(); return null; }); }

		/// <summary>Loads the first scene at once.</summary>
		public static void Start() { LoadScene(0); }

		public static void SetTouches(params Touch[] touches) { Input.s_touches = touches; }
		public static void PressKey(KeyCode key) { Input.s_keys.Add(key); }

		/// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines, OnGUI, destroys, a pending load.</summary>
		public static void Step()
		{
			FrameCount++;
			Time.Advance(FrameTime);
			List<MonoBehaviour> behaviours = Behaviours().ToList();
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.m_started || !Live(b)) continue;
				b.m_started = true;
				object result = Call(b, "Start");
				if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result, null);
			}
			// FixedUpdate and the physics step run exactly once per frame here, unlike Unity,
			// which runs them zero or more times per frame to keep a fixed timestep independent of
			// the frame length.
			foreach (MonoBehaviour b in behaviours) if (Live(b)) Call(b, "FixedUpdate");
			Physics.Step();
			foreach (MonoBehaviour b in behaviours) if (Live(b)) Call(b, "Update");
			RunCoroutines();
			// OnGUI runs once per frame in this stub, whereas Unity calls it once for each GUI
			// event, so at least twice a frame (layout and repaint).
			foreach (MonoBehaviour b in behaviours) if (Live(b)) Call(b, "OnGUI");
			ProcessDestroys();
			if (s_pendingLoad >= 0) LoadScene(s_pendingLoad);
			Input.Reset();
		}

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames; i++) Step();
		}

		static bool Live(Behaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		internal static IEnumerable<MonoBehaviour> Behaviours()
		{
			return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<MonoBehaviour>());
		}

		internal static List<GameObject> LiveObjects() { return s_objects.Where(g => !g.m_destroyed).ToList(); }

		internal static void Register(GameObject g) { s_objects.Add(g); }

		internal static void Awaken(Component c)
		{
			if (s_deferred != null) { s_deferred.Add(c); return; }
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) return;
			if (!b.m_awoken)
			{
				b.m_awoken = true;
				Call(b, "Awake");
			}
			if (b && b.enabled && b.gameObject.activeInHierarchy) Call(b, "OnEnable");
		}

		internal static void Activated(GameObject g)
		{
			foreach (Component c in g.m_components.ToList()) if (c && g.m_inWorld) Awaken(c);
		}

		internal static void Deactivated(GameObject g)
		{
			foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToList())
			{
				if (b.enabled && b.m_awoken) Call(b, "OnDisable");
				StopCoroutines(b, null);
			}
		}

		#region Messages
		internal static MethodInfo FindMethod(Type type, string name, int argCount, object value)
		{
			string key = type.FullName + "." + name + "/" + argCount + "/" + (value == null ? "" : value.GetType().FullName);
			MethodInfo found;
			if (s_methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == name && m.GetParameters().Length == argCount)
					.FirstOrDefault(m => value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
				if (found != null) break;
			}
			s_methods[key] = found;
			return found;
		}

		/// <summary>Calls a message method by name, with the argument when the method takes one; exceptions are logged as the engine does.</summary>
		internal static object Call(Component target, string name, object arg = null)
		{
			MethodInfo method = null;
			if (arg != null) method = FindMethod(target.GetType(), name, 1, arg);
			if (method == null) method = FindMethod(target.GetType(), name, 0, null);
			if (method == null) return null;
			return Invoke(target, method, method.GetParameters().Length == 0 ? new object[0] : new[] { arg });
		}

		/// <summary>Returns what the method returns, or null when it throws.</summary>
		static object Invoke(object target, MethodInfo method, object[] args)
		{
			try
			{
				return method.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + " " + where);
		}

		internal static void Send(GameObject target, string name, object value, SendMessageOptions options, bool broadcast)
		{
			List<GameObject> targets = new List<GameObject>();
			Collect(target, broadcast, targets);
			bool received = false;
			foreach (GameObject g in targets)
			{
				foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToList())
				{
					MethodInfo method = value == null ? null : FindMethod(b.GetType(), name, 1, value);
					if (method == null) method = FindMethod(b.GetType(), name, 0, null);
					if (method == null && value == null) method = FindMethod(b.GetType(), name, 1, null);
					if (method == null || !b) continue;
					received = true;
					object[] args = method.GetParameters().Length == 0 ? new object[0] : new[] { value };
					Invoke(b, method, args);
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		static void Collect(GameObject g, bool children, List<GameObject> into)
		{
			if (!g.activeInHierarchy) return;
			into.Add(g);
			if (children) foreach (Transform t in g.transform.m_children.ToList()) Collect(t.gameObject, true, into);
		}
		#endregion

		#region Coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			Coroutine co = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
			s_coroutines.Add(co);
			Advance(co);
			return co;
		}

		static void Advance(Coroutine co)
		{
			if (co.m_done) return;
			bool more;
			try { more = co.m_routine.MoveNext(); }
			catch (Exception e)
			{
				LogException(e);
				co.m_done = true;
				return;
			}
			if (!more || co.m_done) { co.m_done = true; return; }
			object current = co.m_routine.Current;
			co.m_resumeFrame = FrameCount + 1;
			co.m_resumeTime = 0;
			co.m_waitFor = null;
			if (current is WaitForSeconds) co.m_resumeTime = Time.time + ((WaitForSeconds)current).m_seconds;
			else if (current is Coroutine) co.m_waitFor = (Coroutine)current;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine co in s_coroutines.ToList())
			{
				if (co.m_done || !co.m_owner) { co.m_done = true; continue; }
				if (FrameCount < co.m_resumeFrame || Time.time + 1e-4f < co.m_resumeTime) continue;
				if (co.m_waitFor != null && !co.m_waitFor.m_done) continue;
				Advance(co);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine co in s_coroutines)
			{
				if (co.m_owner == (object)owner && (name == null || co.m_name == name)) co.m_done = true;
			}
		}
		#endregion

		#region Destroy and scenes
		internal static void QueueDestroy(Object obj) { if (!s_destroyQueue.Contains(obj)) s_destroyQueue.Add(obj); }

		static void ProcessDestroys()
		{
			while (s_destroyQueue.Count > 0)
			{
				Object obj = s_destroyQueue[0];
				s_destroyQueue.RemoveAt(0);
				if (!obj) continue;
				if (obj is GameObject) DestroyNow((GameObject)obj);
				else DestroyComponent((Component)obj);
			}
		}

		static void DestroyNow(GameObject g)
		{
			foreach (Transform child in g.transform.m_children.ToList()) DestroyNow(child.gameObject);
			foreach (Component c in g.m_components.ToList()) DestroyComponent(c);
			g.m_destroyed = true;
			g.transform.m_destroyed = true;
			if (g.transform.m_parent != null) g.transform.m_parent.m_children.Remove(g.transform);
			s_objects.Remove(g);
		}

		static void DestroyComponent(Component c)
		{
			if (c is Transform) return;
			MonoBehaviour b = c as MonoBehaviour;
			// Destroying an enabled behaviour on an active object calls only OnDestroy here; Unity
			// calls OnDisable before OnDestroy in that case.
			if (b != null && b.m_awoken) Call(b, "OnDestroy");
			if (b != null) StopCoroutines(b, null);
			c.m_destroyed = true;
			c.gameObject.m_components.Remove(c);
		}

		internal static void RequestLoad(int index) { s_pendingLoad = index; }

		internal static int SceneIndex(string name) { return s_scenes.FindIndex(s => s.Key == name); }

		static void LoadScene(int index)
		{
			s_pendingLoad = -1;
			ProcessDestroys();
			foreach (GameObject g in LiveObjects())
			{
				if (!g.m_destroyed && g.transform.parent == null && !g.m_keepOnLoad) DestroyNow(g);
			}
			Application.loadedLevel = index;
			Application.loadedLevelName = s_scenes[index].Key;
			Time.timeSinceLevelLoad = 0;
			Build(s_scenes[index].Value);
		}
		#endregion
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_name;
		internal bool m_done;
		internal int m_resumeFrame;
		internal float m_resumeTime;
		internal Coroutine m_waitFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_seconds;
		public WaitForSeconds(float seconds) { m_seconds = seconds; }
	}
}
