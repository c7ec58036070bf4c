/*
 * Picks one seasonal theme when Awake runs and exposes it in HolidayTheme for other scripts to
 * read. The choice uses the local date, override values stored in PlayerPrefs, and the
 * SeenHalloween and SeenChristmas flags on GlobalGameVariables. The remote "HolidayOverride" value
 * is parsed only after Fuse finishes processing the game configuration. It is written to
 * PlayerPrefs there, so only a later Awake acts on it. The date checks clear the seen flags
 * outside their windows, which lets each theme trigger again next season.
 */
using UnityEngine;
using System;

public class Holidays: Singleton<Holidays> 
{
 /* Public Members */
    public enum HolidayThemes {
        Halloween,
        Christmas,
        None
    }

    [HideInInspector]
    public HolidayThemes HolidayTheme = HolidayThemes.None;

/* Public Methods */
    public override void Awake()
    {
        base.Awake();
        
        CheckForHoliday();
        
        // Subscribing after CheckForHoliday means this run's theme uses only the overrides saved
        // by an earlier run.
        Fuse.OnGameConfigurationProcessed += OnGameConfigurationProcessed;
    }
    
    void OnDestroy()
    {
        // Unsubscribing stops the static Fuse event from calling into a destroyed instance.
        Fuse.OnGameConfigurationProcessed -= OnGameConfigurationProcessed;
    }

    void OnGameConfigurationProcessed()
    {
        string holidayOverride = string.Empty;
        
        Fuse.GetValueAsString("HolidayOverride", ref holidayOverride);

        if (!string.IsNullOrEmpty(holidayOverride))
        {
            // A value of -1 means no override. For example, "HalloweenOn" gives 1, "HalloweenOff"
            // gives 0, and "ChristmasOn" leaves this at -1 and sets christmasValue to 1.
            int halloweenValue = - 1;
            if (holidayOverride.StartsWith("Halloween"))
            {
                if (holidayOverride.EndsWith("On"))
                {
                    halloweenValue = 1;
                }
                else if (holidayOverride.EndsWith("Off"))
                {
                    halloweenValue = 0;
                }
            }
            
            int christmasValue = -1;
            if (holidayOverride.StartsWith("Christmas"))
            {
                if (holidayOverride.EndsWith("On"))
                {
                    christmasValue = 1;
                }
                else if (holidayOverride.EndsWith("Off"))
                {
                    christmasValue = 0;
                }
            }
            
            // Both keys are written on every non-empty override, so a Christmas override resets
            // any earlier Halloween value to -1.
            PlayerPrefs.SetInt("HolidayOverride_Halloween", halloweenValue);
            PlayerPrefs.SetInt("HolidayOverride_Christmas", christmasValue);
        }

        // Save runs even when the override is empty, which flushes anything CheckForHoliday set.
        PlayerPrefs.Save();
    }

/* Private Methods */
    private void CheckForHoliday()
    {
        bool isHalloweenPeriod = IsHalloweenPeriod();
        bool isChristmasPeriod = IsChristmasPeriod();
        
        // Only a stored 1 counts as an override, so 0 and the missing-key default of -1 behave the
        // same here.
        bool isOverrideHalloween = PlayerPrefs.GetInt("HolidayOverride_Halloween", -1) == 1;
        bool isOverrideChristmas = PlayerPrefs.GetInt("HolidayOverride_Christmas", -1) == 1;
        
        bool hasOverridedByUserAsHalloween = PlayerPrefs.GetInt("HolidayOverrideByUser_Halloween", -1) == 1;
        
        // A Halloween override applies only inside its date window and only before Halloween has
        // been seen. It also sets a sticky user flag, and that flag keeps Halloween on later runs
        // through the third branch.
        if (isOverrideHalloween && isHalloweenPeriod && !Singleton<GlobalGameVariables>.Instance.SeenHalloween)
        {
            HolidayTheme = HolidayThemes.Halloween;

            Singleton<GlobalGameVariables>.Instance.SeenHalloween = true;
            
            PlayerPrefs.SetInt("HolidayOverrideByUser_Halloween", 1);
        }
        else if (isOverrideChristmas && isChristmasPeriod && !Singleton<GlobalGameVariables>.Instance.SeenChristmas)
        {
            HolidayTheme = HolidayThemes.Christmas;
           
            Singleton<GlobalGameVariables>.Instance.SeenChristmas = true;

            // Choosing Christmas removes the sticky Halloween flag, so later runs can fall back to
            // the date rule.
            PlayerPrefs.DeleteKey("HolidayOverrideByUser_Halloween");
        }
        else if (hasOverridedByUserAsHalloween)
        {
            HolidayTheme = HolidayThemes.Halloween;
            
            Singleton<GlobalGameVariables>.Instance.SeenHalloween = true;
        }
        else
        {
            // With no override in force, only Christmas can be chosen from the date; Halloween
            // always needs an override. Calling IsChristmasPeriod again also resets SeenChristmas
            // when outside the window.
            HolidayTheme = (IsChristmasPeriod() == true ? HolidayThemes.Christmas : HolidayThemes.None);
        
            if (HolidayTheme == HolidayThemes.Christmas)
            {
                Singleton<GlobalGameVariables>.Instance.SeenChristmas = true;
            }
        }
    }

    /// <summary>
    /// The window runs from midnight at the start of 18 December to midnight at the start of 31
    /// December of the current local year, and it is compared in ticks.
    /// </summary>
    public bool IsChristmasPeriod()
    {
        DateTime datetime = DateTime.Now;
        
        DateTime startDate = new DateTime(datetime.Year, 12, 18);
        DateTime endDate = new DateTime(datetime.Year, 12, 31);
        
        bool isChristmasPeriod = (datetime.Ticks >= startDate.Ticks) && (datetime.Ticks <= endDate.Ticks);

        if (isChristmasPeriod == true)
        {
            return true;
        }
        else
        {
            // Outside the window this clears SeenChristmas as a side effect, so the Christmas
            // override can fire again next season.
            Singleton<GlobalGameVariables>.Instance.SeenChristmas = false;
            return false;
        }
    }
    
    /// <summary>
    /// Same check as IsChristmasPeriod, using 24 October midnight to 7 November midnight and
    /// clearing SeenHalloween outside that window.
    /// </summary>
    private bool IsHalloweenPeriod()
    {
        DateTime datetime = DateTime.Now;
        
        DateTime startDate = new DateTime(datetime.Year, 10, 24);
        DateTime endDate = new DateTime(datetime.Year, 11, 7);
        
        bool isHalloweenPeriod = (datetime.Ticks >= startDate.Ticks) && (datetime.Ticks <= endDate.Ticks);

        if (isHalloweenPeriod == true)
        {
            return true;
        }
        else
        {
            Singleton<GlobalGameVariables>.Instance.SeenHalloween = false;
            return false;
        }
    }
}
