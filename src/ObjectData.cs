/*
 * An asset that chooses which prefab to spawn. It holds high-end and low-end prefabs for the
 * normal, Halloween and Christmas themes, plus an ordered list of fuse overrides. GetPrefab uses
 * the active holiday theme, falls back to the normal theme, then lets the first override whose
 * fuse value is true, or that is forced, replace the choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectData : ScriptableObject
{
    [System.Serializable]
    public class Theme
    {
        [SerializeField]
        private GameObject highEndPrefab;

        [SerializeField]
        private GameObject lowEndPrefab;

        public GameObject HighEndPrefab { get { return highEndPrefab; } }
        public GameObject LowEndPrefab { get { return lowEndPrefab; } }
    }

    [System.Serializable]
    public class FuseOverride
    {
        [SerializeField]
        private string fuseValue;

        [SerializeField]
        private Theme overrideTheme;

        [SerializeField]
        private bool force;

        public string FuseValue { get { return fuseValue; } }
        public Theme OverrideTheme { get { return overrideTheme; } }
        public bool Force { get { return force; } }
    }

    [SerializeField]
    private Theme normalTheme;
    [SerializeField]
    private Theme halloweenTheme;
    [SerializeField]
    private Theme christmasTheme;

    [SerializeField]
    private List<FuseOverride> fuseOverrides = new List<FuseOverride>();

    public Theme NormalTheme { get { return normalTheme; } }
    public Theme HalloweenTheme { get { return halloweenTheme; } }
    public Theme ChristmasTheme { get { return christmasTheme; } }
    public List<FuseOverride> FuseOverrides { get { return fuseOverrides; } }

    public GameObject GetPrefab(out string name)
    {
        // The name always comes from the normal high-end prefab, whichever prefab is returned.
        name = normalTheme.HighEndPrefab.name;
        GameObject ret = null;

        if(Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
        {
            // The low-end prefab is used only when BootLoader.sLowEnd is set and a low-end prefab
            // is assigned; otherwise the high-end one is used.
            ret = BootLoader.sLowEnd && halloweenTheme.LowEndPrefab ? halloweenTheme.LowEndPrefab : halloweenTheme.HighEndPrefab;
        }
        else if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas)
        {
            ret = BootLoader.sLowEnd && ChristmasTheme.LowEndPrefab ? ChristmasTheme.LowEndPrefab : ChristmasTheme.HighEndPrefab;
        }

        // Also covers a holiday theme that has no prefab assigned.
        if (ret == null)
        {
            ret = BootLoader.sLowEnd && normalTheme.LowEndPrefab ? normalTheme.LowEndPrefab : normalTheme.HighEndPrefab;
        }

        // Overrides are checked in list order and the first match wins. Example: for entries A
        // (false), B (forced) and C (true), B's theme is used.
        for (int i = 0; i < fuseOverrides.Count; ++i)
        {
            bool fuseValue = false;
            // Starts false and is passed by ref for GetValueAsBool to set.
            Fuse.GetValueAsBool(fuseOverrides[i].FuseValue, ref fuseValue);

            if (fuseValue || fuseOverrides[i].Force)
            {
                ret = BootLoader.sLowEnd && fuseOverrides[i].OverrideTheme.LowEndPrefab ? fuseOverrides[i].OverrideTheme.LowEndPrefab : fuseOverrides[i].OverrideTheme.HighEndPrefab;
                break;
            }
        }

        return ret;
    }
}
