// Replacement for the PreviewLabs PlayerPrefs library: values are kept in memory, read on first use
// from a file under Application.persistentDataPath, and written to it by Flush.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.txt"); } }

		/// <summary>Drops the values in memory, as when the program ends; the file stays.</summary>
		internal static void Forget() { s_values = null; }

		static Dictionary<string, string> Values { get { return s_values ?? (s_values = UnityEngine.PlayerPrefs.ReadFile(FilePath)); } }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		static string Get(string key) { string v; return Values.TryGetValue(key, out v) ? v : null; }

		public static int GetInt(string key) { string v = Get(key); return v == null ? 0 : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
		public static float GetFloat(string key) { string v = Get(key); return v == null ? 0f : float.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
		public static bool GetBool(string key) { return Get(key) == "True"; }
		public static void SetBool(string key, bool value) { Values[key] = value ? "True" : "False"; }

		public static void Flush() { UnityEngine.PlayerPrefs.WriteFile(FilePath, Values); }
	}
}
