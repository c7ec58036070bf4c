/*
 * On Awake, destroys its game object unless the active Holidays theme is listed in AllowedThemes.
 * An empty list always destroys it, and listing None keeps the object when no holiday is active.
 */
using UnityEngine;
using System.Collections.Generic;

public class HolidaySpecificObject: MonoBehaviour
{
    /* Public Members */
    public List<Holidays.HolidayThemes> AllowedThemes = new List<Holidays.HolidayThemes>();
    
    /* Private Methods */
    private void Awake()
    {
        bool shouldBeActive = false;

        for (int i = 0; i < AllowedThemes.Count; ++i)
        {
            if (AllowedThemes[i] == Singleton<Holidays>.Instance.HolidayTheme)
            {
                shouldBeActive = true;
                break;
            }
        }

        if (!shouldBeActive)
        {
            Destroy(gameObject);
        }
    }
}
