// Stand-in for NGUI's UILabel (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// A text widget: holds its text and font. Nothing is drawn.
public class UILabel : UIWidget
{
	public string text = "";
	public UIFont bitmapFont;

	/// Size the text takes when printed. With no font metrics here each glyph is taken to be
	/// half a line high wide, a line being the label's height shared among its lines.
	public Vector2 printedSize
	{
		get
		{
			if (string.IsNullOrEmpty(text))
			{
				return Vector2.zero;
			}

			string[] lines = text.Split('\n');
			int longest = 0;

			foreach (string line in lines)
			{
				if (line.Length > longest)
				{
					longest = line.Length;
				}
			}

			float lineHeight = (float)height / lines.Length;
			return new Vector2(longest * lineHeight * 0.5f, height);
		}
	}
}
