/*
 * Tints the camera background for the active theme at Awake. With theme None the camera keeps its
 * own colour, because NormalColour is never applied.
 */
using UnityEngine;

public class LoadingScreenColourChanger: MonoBehaviour 
{
    /* Public Members */
    public Camera Cam;
    public Color NormalColour = Color.white;
    public Color HalloweenColour = Color.white;
    public Color ChristmasColour = Color.white;
    
    /* Private Methods */
    private void Awake()
    {
        // With no camera assigned the component does nothing.
        if (!Cam)
        {
            return;
        }

        if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
        {
            Cam.backgroundColor = HalloweenColour;
        }
        else if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas)
        {
            Cam.backgroundColor = ChristmasColour;
        }
    }
}
