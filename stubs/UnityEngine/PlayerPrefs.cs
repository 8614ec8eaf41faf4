// Plain stand-in for Unity's PlayerPrefs: kept in a file (playerprefs.json) in Engine.PrefsFolder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string[]> sData;

		static string FilePath { get { return Path.Combine(Engine.PrefsFolder, "playerprefs.json"); } }
		static Dictionary<string, string[]> Data
		{
			get
			{
				if (sData == null)
					sData = File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) : new Dictionary<string, string[]>();
				return sData;
			}
		}
		/// <summary>
		/// Changes not yet written by Save are dropped when Unload clears the cache, while Unity
		/// also writes its prefs to disk when the application quits.
		/// </summary>
		internal static void Unload() { sData = null; }

		static string Get(string key, string type)
		{
			string[] v;
			return Data.TryGetValue(key, out v) && v[0] == type ? v[1] : null;
		}
		public static void SetInt(string key, int value) { Data[key] = new[] { "i", value.ToString() }; }
		public static void SetFloat(string key, float value) { Data[key] = new[] { "f", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }; }
		public static void SetString(string key, string value) { Data[key] = new[] { "s", value }; }
		public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v); }
		public static float GetFloat(string key, float defaultValue = 0f) { string v = Get(key, "f"); return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
		public static void Save()
		{
			Directory.CreateDirectory(Engine.PrefsFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}
	}
}
