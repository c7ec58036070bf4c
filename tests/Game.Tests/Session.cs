using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;

// Starts the example as a player would (a fresh process, so no state is left from another test), on a PlayerPrefs
// file of its own, types the input lines and returns what it printed.
public static class Session
{
	public static string NewPrefs(params (string key, int value)[] prefs)
	{
		string file = Path.GetTempFileName();
		List<string> lines = new List<string>();
		foreach (var pref in prefs)
		{
			lines.Add("i " + pref.key + "=" + pref.value);
		}
		File.WriteAllLines(file, lines);
		return file;
	}

	public static string Play(string prefs, params string[] lines)
	{
		return PlayScene("Boot", prefs, lines);
	}

	// The same, starting the named scene.
	public static string PlayScene(string scene, string prefs, params string[] lines)
	{
		ProcessStartInfo start = new ProcessStartInfo("dotnet", new[] { typeof(Example.Runner).Assembly.Location, scene, prefs })
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = Path.GetTempPath()
		};
		using (Process process = Process.Start(start))
		{
			process.StandardInput.WriteLine(string.Join("\n", lines));
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	// The screens that `screen` printed, in order.
	public static string[] Screens(string output)
	{
		string[] parts = Regex.Split(output, "(?m)^(?=state: )");
		return parts[0].StartsWith("state: ") ? parts : parts[1..];
	}

	// A number that a screen prints after a name ("height 70").
	public static float Number(string screen, string name)
	{
		return float.Parse(Regex.Match(screen, name + " (-?[0-9.]+)").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
