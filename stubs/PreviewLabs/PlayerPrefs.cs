// Replacement for PreviewLabs.PlayerPrefs (Preview Labs' file-backed PlayerPrefs): typed values in memory, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> s_values = new Dictionary<string, object>();
		private static string s_loadedFrom;
		private static int s_loadedSession = -1;

		private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, object> Values
		{
			get
			{
				if (s_loadedFrom != FilePath || s_loadedSession != Host.Session)
				{
					s_values.Clear();
					s_loadedFrom = FilePath;
					s_loadedSession = Host.Session;
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							string[] parts = line.Split(new char[] { '\t' }, 3);
							if (parts.Length < 3) continue;
							switch (parts[0])
							{
							case "int": s_values[parts[1]] = int.Parse(parts[2]); break;
							case "float": s_values[parts[1]] = float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture); break;
							case "bool": s_values[parts[1]] = bool.Parse(parts[2]); break;
							default: s_values[parts[1]] = parts[2]; break;
							}
						}
					}
				}
				return s_values;
			}
		}

		private static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static int GetInt(string key) { return Get(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
		public static bool GetBool(string key) { return Get(key, false); }
		public static bool GetBool(string key, bool defaultValue) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetBool(string key, bool value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Flush()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> pair in Values)
			{
				string type = pair.Value is int ? "int" : pair.Value is float ? "float" : pair.Value is bool ? "bool" : "string";
				string text = pair.Value is float ? ((float)pair.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture) : pair.Value.ToString();
				lines.Add(type + "\t" + pair.Key + "\t" + text);
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, lines);
		}
	}
}
