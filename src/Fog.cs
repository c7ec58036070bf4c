/*
 * Tints a fog sprite to suit the current zone theme and the sky's time of day, and fades the tint
 * when the track moves into a new theme. Start places the sprite at its layer's depth and applies
 * the starting theme's tint through Reset. TransitionBetween runs a coroutine that blends from the
 * sprite's present colour to the colour GetColourBasedOnTimeOfDay picks from nine inspector
 * fields, one for each sky and theme pair.
 */
using UnityEngine;
using System.Collections;
using com.sellalio;


public class Fog : MonoBehaviour
{
	/// <summary>
	/// Selects which LevelController fog range supplies this sprite's z depth in Start.
	/// </summary>
	public enum FogLayer : int
	{
		Fog1 = 0,
		Fog2
	};
	public FogLayer Layer;
	
	public tk2dSprite mSprite;
	
	public tk2dFullScreenSpriteStretcher FullScreenSpriteStretcher;
	
	public Color DayCountrysideColour = Color.white;
	public Color DayForestColour = Color.white;
	public Color DayCavesColour = Color.white;
	
	public Color SunsetCountrysideColour = Color.white;
	public Color SunsetForestColour = Color.white;
	public Color SunsetCavesColour = Color.white;
	
	public Color NightCountrysideColour = Color.white;
	public Color NightForestColour = Color.white;
	public Color NightCavesColour = Color.white;
	
	[Range(0.1f, 20f)] public float TransitionTime = 1f;
	
	private void Start()
	{
		Vector3 pos = transform.position;
		
		if (Layer == FogLayer.Fog1)
		{
			pos.z = Singleton<LevelController>.Instance.Fog1.From;
		}
		else if (Layer == FogLayer.Fog2)
		{
			pos.z = Singleton<LevelController>.Instance.Fog2.From;
		}
		
		transform.position = pos;
		
		// The sprite is fetched before Reset runs, because Reset does nothing while mSprite is
		// missing.
		mSprite = GetComponent<tk2dSprite>();
		Reset();
	}
	
	/// <summary>
	/// Transition themes map to the theme they lead into, so a forest-to-cave piece fades to the
	/// cave colour. A theme outside these cases leaves the target white.
	/// </summary>
	public void TransitionBetween(PieceTheme currentTheme, PieceTheme nextTheme)
	{
		Color currentC = mSprite.color,
			  nextC = Color.white;
		
		switch (nextTheme)
		{
			case PieceTheme.TheCaves:
			case PieceTheme.Transition_Countryside_To_Cave:
			case PieceTheme.Transition_Forest_To_Cave:
			{
				nextC = GetColourBasedOnTimeOfDay(PieceTheme.TheCaves);
			} break;
			
			case PieceTheme.TheCountryside:
			case PieceTheme.Transition_Cave_To_Countryside:
			case PieceTheme.Transition_Forest_To_Countryside:
			{
				nextC = GetColourBasedOnTimeOfDay(PieceTheme.TheCountryside);
			} break;
			
			case PieceTheme.TheForest:
			case PieceTheme.Transition_Cave_To_Forest:
			case PieceTheme.Transition_Countryside_To_Forest:
			{
				nextC = GetColourBasedOnTimeOfDay(PieceTheme.TheForest);
			} break;
		}
		
		StartCoroutine(InternalTransitionBetween(currentC, nextC));
	}
	
	private IEnumerator InternalTransitionBetween(Color from, Color to)
	{
		float step = 1f / TransitionTime;
		float time = 0f;
		
		while (time <= 1f)
		{
			mSprite.color = Color.Lerp(from, to, time);
			
			// Progress grows by deltaTime / TransitionTime each frame, scaled by
			// TrackSpeedIncrease. With TransitionTime 2 and a factor of 1 that is 0.5 per second,
			// so the fade reaches 1 after about 2 seconds, and a higher factor shortens it.
			time += (Time.deltaTime * (step * Singleton<GameController>.Instance.TrackSpeedIncrease));
			yield return null;
		}
		
		// The last lerp can stop short of 1, so the target colour is set exactly here.
		mSprite.color = to;
	}
	
	public void Reset()
	{
		// Cancels any running fade so it cannot overwrite the reset colour.
		StopAllCoroutines();
		
		if (mSprite)
		{
			// A transition theme as StartingTheme matches no case and leaves the colour unchanged.
			switch (Singleton<LevelController>.Instance.StartingTheme)
			{
				case PieceTheme.TheCaves:
				{
					mSprite.color = GetColourBasedOnTimeOfDay(PieceTheme.TheCaves);
				} break;
			
				case PieceTheme.TheCountryside:
				{
					mSprite.color = GetColourBasedOnTimeOfDay(PieceTheme.TheCountryside);
				} break;
			
				case PieceTheme.TheForest:
				{
					mSprite.color = GetColourBasedOnTimeOfDay(PieceTheme.TheForest);
				} break;
			}
		}
	}
	
	private Color GetColourBasedOnTimeOfDay(PieceTheme theme)
	{
		switch (Singleton<SkyController>.Instance.CurrentSky)
		{
			case SkyController.SkyType.Day:
			{
				switch (theme)
				{
					case PieceTheme.TheCaves:		return DayCavesColour;
					case PieceTheme.TheCountryside:	return DayCountrysideColour;
					case PieceTheme.TheForest:		return DayForestColour;
				}
			} break;
		
			case SkyController.SkyType.Sunset:
			{
				switch (theme)
				{
					case PieceTheme.TheCaves:		return SunsetCavesColour;
					case PieceTheme.TheCountryside:	return SunsetCountrysideColour;
					case PieceTheme.TheForest:		return SunsetForestColour;
				}
			} break;
			
			case SkyController.SkyType.Night:
			{
				switch (theme)
				{
					case PieceTheme.TheCaves:		return NightCavesColour;
					case PieceTheme.TheCountryside:	return NightCountrysideColour;
					case PieceTheme.TheForest:		return NightForestColour;
				}
			} break;
		}
		
		// Reached for a sky type or theme outside the handled cases.
		return Color.white;
	}
}
