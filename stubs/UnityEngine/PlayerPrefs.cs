// Stand-in for UnityEngine.PlayerPrefs: typed key/value store kept as JSON in Player.PersistentDataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store s_Store;

		static string FilePath => Path.Combine(Player.PersistentDataPath, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (s_Store == null)
				{
					string path = FilePath;
					s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
				}
				return s_Store;
			}
		}

		internal static void ClearCache() { s_Store = null; }

		/// <summary>
		/// Each setter writes the JSON file at once, unlike Unity, which keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); Data.ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key); Data.floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key); Data.strings[key] = value ?? ""; Save(); }

		public static int GetInt(string key, int defaultValue = 0) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key, float defaultValue = 0f) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static void DeleteAll()
		{
			s_Store = new Store();
			Save();
		}

		public static void Save()
		{
			if (s_Store == null) return;
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(s_Store, Formatting.Indented));
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}
	}
}
