/*
 * Describe looks up the StateManager, GameController, DialogManager and MoonLoader with
 * FindObjectOfType and skips each part whose object is absent. It then makes one pass over the
 * active objects of Host.AllObjects. In that pass, labels and sprites are printed at once, while
 * sounds, buttons and holiday decorations are gathered into lists and printed after it. Each dump
 * ends with "--".
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Example
{
	// What `screen` prints: the state, the text of every active label (with the object that holds it), named sprites
	// (a toggle's state), the sounds playing (or muted), the active buttons, the open dialog, and what OnGUI shows.
	public static class Screens
	{
		public static string Describe()
		{
			StringBuilder text = new StringBuilder();
			StateManager states = Object.FindObjectOfType(typeof(StateManager)) as StateManager;
			text.AppendLine("state: " + (states != null ? states.State.ToString() : "none"));
			GameController game = Object.FindObjectOfType(typeof(GameController)) as GameController;
			// The switch line appears only past the Start state, and only while the game and its
			// Switch exist.
			if (game != null && game.Switch != null && states != null && states.State != StateManager.States.Start)
			{
				LevelController level = Singleton<LevelController>.Instance;
				// The placeholders follow argument position, not text order: ceiling is {6}, the
				// seventh argument (game.CeilingHeight). The :0 format rounds, so a height of 12.6
				// prints as 13.
				text.AppendLine(string.Format("switch: {0}, height {1:0}, ceiling {6:0}, track speed {2:0}, distance {3:0}, orbs {4}, score {5}, theme {7}, sky {8}, fog {9}, piece {10}, parallax {11}",
					game.Switch.m_state, game.Switch.transform.position.y, game.TrackSpeed, game.DistanceRan, game.OrbsCollected, Singleton<Scoring>.Instance.Score,
					game.CeilingHeight, level.CurrentTheme, Singleton<SkyController>.Instance.CurrentSky, level.FogRef.mSprite.color,
					level.GetPieceAtPosition(game.Switch.transform.position.x)?.name, Parallax(level)));
			}
			DialogManager dialogs = Object.FindObjectOfType(typeof(DialogManager)) as DialogManager;
			if (dialogs != null && dialogs.ActiveDialog != null)
			{
				text.AppendLine("dialog: " + dialogs.ActiveDialog.name);
			}
			List<string> buttons = new List<string>();
			List<string> playing = new List<string>();
			List<string> decorations = new List<string>();
			foreach (GameObject go in Host.AllObjects)
			{
				if (!go.activeInHierarchy)
				{
					continue;
				}
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && !string.IsNullOrEmpty(label.text))
				{
					// A label "Score" under "HUD" prints as "  HUD/Score: 120"; newlines become "
					// / " so each label stays on one line.
					string parent = go.transform.parent != null ? go.transform.parent.name + "/" : "";
					text.AppendLine("  " + parent + go.name + ": " + label.text.Replace("\n", " / "));
				}
				UISprite sprite = go.GetComponent<UISprite>();
				if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
				{
					string parent = go.transform.parent != null ? go.transform.parent.name + "/" : "";
					text.AppendLine("  " + parent + go.name + ": sprite " + sprite.spriteName);
				}
				foreach (AudioSource source in go.GetComponents<AudioSource>())
				{
					// A source counts only while it plays a clip at a volume above zero.
					if (source.isPlaying && source.volume > 0f && source.clip != null)
					{
						playing.Add(source.clip.name);
					}
				}
				if (go.GetComponent<HolidaySpecificObject>() != null)
				{
					decorations.Add(go.name);
				}
				// Buttons are recognised only by the "Button" ending of their name.
				if (go.name.EndsWith("Button"))
				{
					buttons.Add(go.name);
				}
			}
			if (playing.Count > 0)
			{
				// When the listener volume is zero, the whole list is replaced by "muted".
				text.AppendLine("  sound: " + (AudioListener.volume > 0f ? string.Join(" ", playing) : "muted"));
			}
			if (buttons.Count > 0)
			{
				text.AppendLine("  buttons: " + string.Join(" ", buttons));
			}
			MoonLoader moon = Object.FindObjectOfType(typeof(MoonLoader)) as MoonLoader;
			if (moon != null)
			{
				// Only decorations on active objects were gathered, so an inactive holiday object
				// is not shown.
				text.AppendLine(string.Format("  holiday: moon {0}, background {1}, decorations {2}", moon.NormalMoon ? "NormalMoon" : "HalloweenMoon",
					Camera.main.backgroundColor, decorations.Count > 0 ? string.Join(" ", decorations) : "none"));
			}
			foreach (string line in Host.GuiLines)
			{
				text.AppendLine("  gui: " + line);
			}
			text.AppendLine("--");
			return text.ToString();
		}

		// The x of the first object still scrolling in each parallax layer, nearest first.
		static string Parallax(LevelController level)
		{
			List<string> xs = new List<string>();
			foreach (ParallaxLayer layer in new[] { ParallaxLayer.Background1, ParallaxLayer.Background2, ParallaxLayer.Background3 })
			{
				// Find takes the first match in ActiveParallaxedObjects order, and a layer with no
				// active object gives "none", as in "120 none 340".
				ParallaxedObjectMetadata first = level.ActiveParallaxedObjects.Find(scrolling => scrolling.PORef.IsActive && scrolling.PORef.Layer == layer);
				xs.Add(first != null ? first.transform.position.x.ToString("0") : "none");
			}
			return string.Join(" ", xs);
		}
	}
}
