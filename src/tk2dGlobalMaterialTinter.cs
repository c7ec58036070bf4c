/*
 * On Awake, stores the Halloween or default tint in a static field shared by all readers.
 */
using UnityEngine;

public class tk2dGlobalMaterialTinter : MonoBehaviour
{
	public Color DefaultTint  = Color.white;
	public Color HalloweenTint = Color.white;

	public static Color TintToUse = Color.white;

	void Awake()
	{
		TintToUse = Holidays.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween ? HalloweenTint : DefaultTint;
	}
}
