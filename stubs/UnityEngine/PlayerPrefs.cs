// Stand-in for Unity's UnityEngine.PlayerPrefs (engine stand-in; not the real engine).
// Kept in a plain text file whose path the host sets (PlayerPrefs.FilePath): one entry per line, "TYPE KEY=VALUE" with
// TYPE i (int), f (float) or s (string); backslash, newline and '=' in keys and values are escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Values live in a static dictionary, and the disk is read only through FilePath's setter and
	/// written only through Save, with numbers in invariant culture. Setting FilePath clears every
	/// value that has not been saved.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();
		private static string sFilePath;

		// Host side: setting the path loads that file (empty prefs if it does not exist).
		public static string FilePath
		{
			get { return sFilePath; }
			set { sFilePath = value; Load(); }
		}

		public static void SetInt(string key, int value) { sValues[key] = value; }
		public static void SetFloat(string key, float value) { sValues[key] = value; }
		public static void SetString(string key, string value) { sValues[key] = value ?? ""; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
		}

		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
		}

		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue)
		{
			object v;
			return sValues.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
		}

		public static bool HasKey(string key) { return sValues.ContainsKey(key); }
		public static void DeleteKey(string key) { sValues.Remove(key); }
		public static void DeleteAll() { sValues.Clear(); }

		/// <summary>
		/// Nothing reaches the file unless Save is called while FilePath is set, whereas Unity also
		/// writes its prefs to disk on its own when the application quits.
		/// </summary>
		public static void Save()
		{
			if (string.IsNullOrEmpty(sFilePath)) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in sValues)
			{
				string tag, text;
				if (pair.Value is int) { tag = "i"; text = ((int)pair.Value).ToString(CultureInfo.InvariantCulture); }
				else if (pair.Value is float) { tag = "f"; text = ((float)pair.Value).ToString("R", CultureInfo.InvariantCulture); }
				else { tag = "s"; text = (string)pair.Value; }
				sb.Append(tag).Append(' ').Append(Escape(pair.Key)).Append('=').Append(Escape(text)).Append('\n');
			}
			string dir = Path.GetDirectoryName(Path.GetFullPath(sFilePath));
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(sFilePath, sb.ToString());
		}

		private static void Load()
		{
			sValues.Clear();
			if (string.IsNullOrEmpty(sFilePath) || !File.Exists(sFilePath)) return;
			foreach (string line in File.ReadAllLines(sFilePath))
			{
				if (line.Length < 3 || line[1] != ' ') continue;
				int eq = line.IndexOf('=', 2);
				if (eq < 0) continue;
				string key = Unescape(line.Substring(2, eq - 2));
				string text = Unescape(line.Substring(eq + 1));
				switch (line[0])
				{
					case 'i':
						int i;
						if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) sValues[key] = i;
						break;
					case 'f':
						float f;
						if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) sValues[key] = f;
						break;
					case 's':
						sValues[key] = text;
						break;
				}
			}
		}

		private static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
		}

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n);
			}
			return sb.ToString();
		}
	}
}
