/*
 * Greys out a button's sprites and labels and switches off its scale and message components, or
 * undoes both. Awake records each widget's starting colour by list position, and SetEffect reads
 * those records back by the same index. Awake must therefore run before SetEffect, and the lists
 * must keep their order and length.
 */
using UnityEngine;
using System.Collections.Generic;

public class GreyOutButton : MonoBehaviour
{
    public List<UISprite> Sprites;
    private List<Color> mOriginalSpriteColours;

    public List<UILabel> Labels;
    private List<Color> mOriginalLabelColours;    

	public UIButtonScale ButtonScale;
	public UIButtonMessage ButtonMessage;

	void Awake()
    {
		if (Sprites != null)
		{
			int numSprites = Sprites.Count;
			
			mOriginalSpriteColours = new List<Color>(numSprites);
			
			for (int i = 0; i < numSprites; ++i)
			{
				// A missing sprite still gets a white placeholder, so colour indices stay aligned
				// with Sprites.
				mOriginalSpriteColours.Add(Sprites[i] ? Sprites[i].color : Color.white);
			}
		}

		if (Labels != null)
		{
			int numLabels = Labels.Count;

			mOriginalLabelColours = new List<Color>(numLabels);

			for (int i = 0; i < numLabels; ++i)
			{
				mOriginalLabelColours.Add(Labels[i] ? Labels[i].color : Color.white);
			}
		}
    }

	/// <summary>
	/// Passing true greys every widget and disables the button components; false restores the Awake
	/// colours and re-enables them.
	/// </summary>
	public void SetEffect(bool enabled)
	{
		if (Sprites != null)
		{
			for (int i = 0, numSprites = Sprites.Count; i < numSprites; ++i)
			{
				if (Sprites[i])
				{
					Sprites[i].color = enabled ? Color.grey : mOriginalSpriteColours[i];
				}
			}
		}

		if (Labels != null)
		{
			for (int i = 0, numLabels = Labels.Count; i < numLabels; ++i)
			{
				if (Labels[i])
				{
					Labels[i].color = enabled ? Color.grey : mOriginalLabelColours[i];
				}
			}
		}

		if (ButtonScale != null)
		{
			// Inverted, so the greyed state turns the press scaling off.
			ButtonScale.enabled = !enabled;
		}

		if (ButtonMessage != null)
		{
			ButtonMessage.enabled = !enabled;
		}
	}
}
