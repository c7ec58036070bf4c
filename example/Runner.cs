/*
 * Boot prepares one run and Execute carries out one input line at a time. Boot resets the host,
 * fixes the culture and random seed, and points PlayerPrefs and the Fuse configuration at files
 * beside the prefs path. It registers Scenes.Build as the host's scene builder, builds the first
 * scene and runs one frame. Most commands change input or host state and then run a frame so the
 * game's Update sees the change. Ended joins the local quit flag with the host's own quit request.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace Example
{
	// The host's part: boots a scene, runs frames of 1/30 s and carries out the input lines.
	public static class Runner
	{
		public static bool Ended { get { return mQuit || Host.QuitRequested; } }

		static bool mQuit;

		public static void Boot(string scene, string prefsFile)
		{
			// With the invariant culture, numbers the game or Screens formats without a culture
			// print with a dot on any machine.
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			Host.Reset();
			// A fixed seed makes the same input replay the same random choices.
			UnityEngine.Random.seed = 1;
			mQuit = false;
			PlayerPrefs.FilePath = prefsFile;
			// For example, "player.prefs" becomes "player.fuse.cfg".
			FuseAPI.ConfigurationFile = System.IO.Path.ChangeExtension(prefsFile, "fuse.cfg");
			Host.SceneBuilder = Scenes.Build;
			Scenes.Build(scene);
			Host.Frame();
		}

		public static void Execute(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
			{
				return;
			}
			// Splitting into at most three words keeps "send Menu OnPlay" as send, Menu and
			// OnPlay, while rest keeps everything after the command ("Menu OnPlay").
			string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			string rest = line.Substring(words[0].Length).Trim();
			switch (words[0])
			{
				case "wait":
					Host.RunFor(float.Parse(rest, CultureInfo.InvariantCulture));
					break;
				case "touch":
					// The number is a fraction of the screen width, so "touch 0.25" on an 800-wide
					// screen touches x 200 at half height.
					Input.SetTouch(new Vector2(float.Parse(rest, CultureInfo.InvariantCulture) * Screen.width, Screen.height / 2f));
					Host.Frame();
					break;
				case "release":
					Input.ReleaseTouch();
					Host.Frame();
					break;
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true));
					Host.Frame();
					break;
				case "send":
					Send(words[1], words[2]);
					Host.Frame();
					break;
				case "type":
					Host.TypedText = rest;
					Host.Frame();
					break;
				case "press":
					Host.PressedButton = rest;
					Host.Frame();
					break;
				case "pause":
					Host.ApplicationPause(true);
					Host.Frame();
					break;
				case "resume":
					Host.ApplicationPause(false);
					Host.Frame();
					break;
				case "network":
					Application.internetReachability = rest == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
					Host.Frame();
					break;
				case "screen":
					Console.Write(Screens.Describe());
					break;
				case "quit":
					mQuit = true;
					break;
				default:
					Console.WriteLine("unknown input: " + line);
					break;
			}
		}

		static void Send(string objectName, string method)
		{
			foreach (GameObject go in Host.AllObjects)
			{
				if (go.name == objectName && go.activeInHierarchy)
				{
					// Only the first active match is sent to, and a missing receiver method is not
					// an error.
					go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
					return;
				}
			}
			Console.WriteLine("no active object named " + objectName);
		}
	}
}
