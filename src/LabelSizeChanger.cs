/*
 * Sets the label's width once at start to the panel's width times ScreenPercentWidth, rounded up.
 */
using UnityEngine;

public class LabelSizeChanger : MonoBehaviour 
{
	public UILabel Label;
	public float ScreenPercentWidth;
	public UIPanel Panel;
	
	// Use this for initialization
	void Start () 
	{
		Label.width = Mathf.CeilToInt(Panel.width * ScreenPercentWidth);
	}
}
