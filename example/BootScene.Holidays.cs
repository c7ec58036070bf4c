using UnityEngine;

namespace Example
{
	// What the holiday changes in the scene: the moon in the sky (MoonLoader keeps one of its two), the camera's
	// background (LoadingScreenColourChanger) and the decorations that stay only in their holiday (HolidaySpecificObject).
	public static partial class BootScene
	{
		static void HolidayObjects(Camera camera, Transform sky)
		{
			MoonLoader moon = Add<MoonLoader>("Moon", sky);
			moon.NormalMoon = Add<tk2dSprite>("NormalMoon", moon.transform).gameObject;
			moon.HalloweenMoon = Add<tk2dSprite>("HalloweenMoon", moon.transform).gameObject;
			LoadingScreenColourChanger colours = camera.gameObject.AddComponent<LoadingScreenColourChanger>();
			colours.Cam = camera;
			colours.HalloweenColour = new Color(1f, 0.5f, 0f, 1f);
			colours.ChristmasColour = new Color(0f, 0.5f, 0.2f, 1f);
			foreach (Holidays.HolidayThemes theme in new[] { Holidays.HolidayThemes.Halloween, Holidays.HolidayThemes.Christmas })
			{
				Add<HolidaySpecificObject>(theme + "Decorations").AllowedThemes.Add(theme);
			}
		}
	}
}
