using System;

namespace Example
{
	// The start: builds the named scene (Boot by default) as Unity would load it, runs frames and hands on the typed
	// input lines (see the README) until `quit`, the end of the input or Application.Quit, then saves the PlayerPrefs as
	// quitting does.
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = args.Length > 0 ? args[0] : "Boot";
			string prefs = args.Length > 1 ? args[1] : "player.prefs";
			Runner.Boot(scene, prefs);
			string line;
			while (!Runner.Ended && (line = Console.ReadLine()) != null)
			{
				Runner.Execute(line);
			}
			UnityEngine.PlayerPrefs.Save();
			return 0;
		}
	}
}
