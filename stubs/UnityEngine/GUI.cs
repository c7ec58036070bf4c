// Stand-in for Unity's immediate-mode GUI: UnityEngine.GUI, GUILayout, GUILayoutOption, GUIStyle, GUIStyleState
// (engine stand-in; not the real engine). Nothing is drawn: each frame's OnGUI pass writes what it shows into
// Host.GuiLines (a label as its text, a text field as "[text]", a password field as "[****]", a button as "<label>").
// A text field takes Host.TypedText if the host typed something: the text goes into the focused field (the first one
// drawn, then the next one after each typed text, like pressing Tab) and Host.TypedText is consumed.
// A button returns true once when Host.PressedButton equals its label; PressedButton is cleared after the OnGUI pass.
namespace UnityEngine
{
	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		private readonly GUIStyleState mNormal = new GUIStyleState();

		public int fontSize { get; set; }
		public GUIStyleState normal { get { return mNormal; } }
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUI
	{
		private static int sFieldIndex;
		private static int sFocusedField;
		private static bool sTypedThisPass;

		internal static void BeginPass()
		{
			Host.GuiLines.Clear();
			sFieldIndex = 0;
			sTypedThisPass = false;
		}

		internal static void EndPass()
		{
			Host.PressedButton = null;
			if (sFieldIndex > 0 && sFocusedField >= sFieldIndex) sFocusedField = 0;
		}

		internal static void Reset()
		{
			sFieldIndex = 0;
			sFocusedField = 0;
			sTypedThisPass = false;
			Host.GuiLines.Clear();
			Host.TypedText = null;
			Host.PressedButton = null;
		}

		internal static void Label(string text) { Host.GuiLines.Add(text); }

		internal static string Field(string text, bool password)
		{
			int index = sFieldIndex++;
			if (!sTypedThisPass && Host.TypedText != null && index == sFocusedField)
			{
				text = Host.TypedText;
				Host.TypedText = null;
				sTypedThisPass = true;
				sFocusedField++;
			}
			string shown = text ?? "";
			Host.GuiLines.Add("[" + (password ? new string('*', shown.Length) : shown) + "]");
			return text;
		}

		internal static bool Button(string text)
		{
			Host.GuiLines.Add("<" + text + ">");
			if (Host.PressedButton == null || Host.PressedButton != text) return false;
			Host.PressedButton = null;
			return true;
		}
	}

	public static class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Label(text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Label(text); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text, false); }
		public static string PasswordField(string password, char maskChar, params GUILayoutOption[] options) { return GUI.Field(password, true); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Button(text); }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void Space(float pixels) { }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
	}
}
