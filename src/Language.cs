using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The game's text, by key. The strings ship with the code in Language.txt (one key=value per
/// line, "\n" for a line break, # for a comment), loaded once on first use.
/// </summary>
public static class Language
{
	private const string kResourceName = "Language.txt";

	private static Dictionary<string, string> mStrings;

	/// <summary>
	/// The text for key; the key itself when there is none (and a warning is logged).
	/// </summary>
	public static string Get(string key)
	{
		if (mStrings == null)
		{
			Load();
		}

		string value;
		if (key != null && mStrings.TryGetValue(key, out value))
		{
			return value;
		}

		Debug.LogWarning("Language: no text for key " + key);
		return key;
	}

	/// <summary>
	/// The text for key with its {0}, {1}.. places filled by args.
	/// </summary>
	public static string GetFormatted(string key, params object[] args)
	{
		return string.Format(Get(key), args);
	}

	private static void Load()
	{
		mStrings = new Dictionary<string, string>();

		using (Stream stream = typeof(Language).Assembly.GetManifestResourceStream(kResourceName))
		{
			if (stream == null)
			{
				Debug.LogError("Language: " + kResourceName + " is missing from the build");
				return;
			}

			using (StreamReader reader = new StreamReader(stream))
			{
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					if (line.Length == 0 || line[0] == '#')
					{
						continue;
					}

					int split = line.IndexOf('=');
					if (split <= 0)
					{
						continue;
					}

					mStrings[line.Substring(0, split).Trim()] = line.Substring(split + 1).Replace("\\n", "\n");
				}
			}
		}
	}
}
