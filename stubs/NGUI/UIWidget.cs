// Stand-in for NGUI's UIWidget (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Base of labels and sprites: holds pivot, size and colour. Nothing is drawn.
public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	public Pivot pivot = Pivot.Center;
	public Color color = Color.white;

	/// Size in UI pixels.
	public int width = 100;
	public int height = 100;

	/// The colour's alpha.
	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	/// (width, height) before the transform's scale.
	public Vector2 localSize { get { return new Vector2(width, height); } }

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}
}
