// Stand-in for Unity's PlayerPrefs: the saved values are kept in a JSON file that the host names
// (UseFile), so progress survives a restart; with no file they live in memory.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values = new Dictionary<string, object>();
		static string path;

		public static void UseFile(string file)
		{
			path = file;
			values = new Dictionary<string, object>();
			if (file == null || !File.Exists(file)) return;
			foreach (JsonProperty p in JsonDocument.Parse(File.ReadAllText(file)).RootElement.EnumerateObject())
				values[p.Name] = p.Value.ValueKind == JsonValueKind.Number ? (object)p.Value.GetInt32() : p.Value.GetString();
		}

		static void Save()
		{
			if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values));
		}

		public static bool HasKey(string key) { return values.ContainsKey(key); }

		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, string.Empty); }

		public static string GetString(string key, string defaultValue)
		{
			object v;
			return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		/// <summary>
		/// Each set or delete writes the whole file at once here, unlike Unity, which writes to
		/// disk on quitting or when PlayerPrefs.Save is called. Save is public in Unity.
		/// </summary>
		public static void SetInt(string key, int value) { values[key] = value; Save(); }
		public static void SetString(string key, string value) { values[key] = value; Save(); }
		public static void DeleteKey(string key) { values.Remove(key); Save(); }
		public static void DeleteAll() { values.Clear(); Save(); }
	}
}
