/*
 * Places this widget just after a label's text along X. The text width is estimated as character
 * count times PixelsPerChar rather than measured. It runs at start, and again every frame when
 * ContinuousUpdate is set.
 */
using UnityEngine;

public class PositionAfterLabel : MonoBehaviour
{
	public UILabel Label;
	public bool IgnoreY = true;
	public float PixelsPerChar = 30;
	public bool ContinuousUpdate;
	public float Padding;
	public bool PixelPerfect;
	
	UIWidget mWidget;
	// Use this for initialization
	void Start ()
	{
		// Needs a UIWidget on this same object.
		mWidget = GetComponent<UIWidget>();
		
		SetPosition();
	}
	
	private void Update()
	{
		if (ContinuousUpdate)
		{
			SetPosition();
		}
	}
	
	private void SetPosition()
	{
		Vector3 pos = Label.transform.localPosition;
		
		// Starting from the label's position, adds the part of the estimated width that lies right
		// of the label's pivot: all of it for left pivots, half for centred ones and none for
		// right ones.
		switch (Label.pivot)
		{
		case UIWidget.Pivot.TopLeft:
		case UIWidget.Pivot.Left:
		case UIWidget.Pivot.BottomLeft:
			pos.x += Label.text.Length * PixelsPerChar; 
			break;
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.Center:
		case UIWidget.Pivot.Bottom:
			pos.x += Label.text.Length * PixelsPerChar / 2; 
			break;
		}
		
		// Then shifts by this widget's own width for right pivots, or by half for centred ones, so
		// its left edge lands there. Example: a label at x=100 with a left pivot and "Hello" at 30
		// px a character gives 250; a centred 40-wide widget adds 20, and Padding 10 ends at 280.
		switch (mWidget.pivot)
		{
		case UIWidget.Pivot.TopRight:
		case UIWidget.Pivot.Right:
		case UIWidget.Pivot.BottomRight:
			pos.x += mWidget.localSize.x;
			break;
		case UIWidget.Pivot.Top:
		case UIWidget.Pivot.Center:
		case UIWidget.Pivot.Bottom:
			pos.x += mWidget.localSize.x / 2;
			break;
		}

		
		pos.x += Padding;
		
		// Keeps this object's own Y; with IgnoreY off, it takes the label's Y instead.
		if (IgnoreY)
		{
			pos.y = transform.localPosition.y;
		}
		
		transform.localPosition = pos;
	}
}
