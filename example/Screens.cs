using System.Text;
using UnityEngine;

namespace Example
{
	// What `screen` prints: the state, the text of every active label and dialog, and what OnGUI shows.
	public static class Screens
	{
		public static string Describe()
		{
			StringBuilder text = new StringBuilder();
			StateManager states = Object.FindObjectOfType(typeof(StateManager)) as StateManager;
			text.AppendLine("state: " + (states != null ? states.State.ToString() : "none"));
			foreach (GameObject go in Host.AllObjects)
			{
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && go.activeInHierarchy && !string.IsNullOrEmpty(label.text))
				{
					text.AppendLine("  " + go.name + ": " + label.text.Replace("\n", " / "));
				}
			}
			foreach (string line in Host.GuiLines)
			{
				text.AppendLine("  gui: " + line);
			}
			return text.ToString();
		}
	}
}
