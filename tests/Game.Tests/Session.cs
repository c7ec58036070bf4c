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
		using (Process process = Launch(scene, prefs))
		{
			process.StandardInput.WriteLine(string.Join("\n", lines));
			process.StandardInput.Close();
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}

	// The example's start, its input and output redirected.
	static Process Launch(string scene, string prefs)
	{
		return Process.Start(new ProcessStartInfo("dotnet", new[] { typeof(Example.Runner).Assembly.Location, scene, prefs })
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			WorkingDirectory = Path.GetTempPath()
		});
	}

	// A game that stays open, for a test that must act when something shows rather than at a set time.
	public class Game : System.IDisposable
	{
		readonly Process mProcess;
		public readonly System.Text.StringBuilder Output = new System.Text.StringBuilder();

		public Game(string prefs, params string[] lines)
		{
			mProcess = Launch("Boot", prefs);
			Screen(lines);
		}

		// Types the lines, then `screen`, and returns that screen.
		public string Screen(params string[] lines)
		{
			foreach (string line in lines)
			{
				mProcess.StandardInput.WriteLine(line);
			}
			mProcess.StandardInput.WriteLine("screen");
			int start = Output.Length;
			for (string line = mProcess.StandardOutput.ReadLine(); line != null && line != "--"; line = mProcess.StandardOutput.ReadLine())
			{
				Output.AppendLine(line);
			}
			string printed = Output.ToString(start, Output.Length - start);
			return printed.Substring(System.Math.Max(0, printed.LastIndexOf("state: ")));
		}

		// Runs the game a second at a time (typing the given lines too) until the screen matches, for at most the given seconds.
		public string Until(string pattern, int seconds, params string[] lines)
		{
			string screen = Screen();
			for (int i = 0; i < seconds && !Regex.IsMatch(screen, pattern); i++)
			{
				screen = Screen([.. lines, "wait 1"]);
			}
			return screen;
		}

		// The same a tenth of a second at a time, for a test that must act at a close moment.
		public string UntilClose(string pattern, int seconds)
		{
			string screen = Screen();
			for (int i = 0; i < seconds * 10 && !Regex.IsMatch(screen, pattern); i++)
			{
				screen = Screen("wait 0.1");
			}
			return screen;
		}

		public void Dispose()
		{
			mProcess.StandardInput.WriteLine("quit");
			mProcess.WaitForExit();
			mProcess.Dispose();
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
