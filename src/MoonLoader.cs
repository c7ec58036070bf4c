/*
 * Keeps one of two moon objects by holiday theme and destroys the other; in the no-holiday branch,
 * the kept sprite is scaled to 0.8 on screens 640 pixels tall or less.
 */
using UnityEngine;

public class MoonLoader : MonoBehaviour
{
	public GameObject NormalMoon;

	public GameObject HalloweenMoon;

	private void Awake()
	{
		if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.None)
		{
			Object.Destroy(NormalMoon);
			NormalMoon = null;
			if (Screen.height <= 640)
			{
				tk2dSprite moonSprite = HalloweenMoon.GetComponent<tk2dSprite>();
				if (moonSprite)
				{
					moonSprite.scale = new Vector3(0.8f, 0.8f, 1f);
				}
			}
		}
		else
		{
			Object.Destroy(HalloweenMoon);
			HalloweenMoon = null;
		}
	}
}
