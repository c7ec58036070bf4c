using UnityEngine;

/// <summary>
/// Controller that handles presentation for sky changes in the fly mode section of the game.
/// </summary>
public class SkyController : Singleton<SkyController>
{
    #region Editor
    //SKYS
    public enum SkyType
    {
        Day = 0,
        Sunset,
        Night,
        Count
    };

    public SkyType CurrentSky { get; private set; }

    public Material[] Materials;
    public Material[] LowEndMaterials;
    //CELESTIALS
    public GameObject TheSunDay;
    public GameObject TheSunSunset;
    public GameObject TheMoon;
    //CAMERA
    public tk2dCamera Cam;
    //EVENTS
    public System.Action OnSkyChanged;
    #endregion

    #region Members
    //GLOBALS
    private float mSkysSeenThisRun;
    #endregion

    #region Main

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    public override void Awake()
    {
        base.Awake();

        CurrentSky = Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween
                        ? SkyType.Night : SkyType.Day;

        if (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
        {
            Materials[(int)SkyType.Night] = Materials[((int)SkyType.Night) + 1]; //CHRISTMAS/NORMAL
            LowEndMaterials[(int)SkyType.Night] = LowEndMaterials[((int)SkyType.Night) + 1];//CHRISTMAS/NORMAL

            //REMOVE UNUSED MATS
            for (int i = 0, s = Materials.Length; i < s; i++)
            {
                if (i != (int)SkyType.Night)
                {
                    Materials[i] = null;
                    LowEndMaterials[i] = null;
                }
            }
        }
        else
        {
            Materials[((int)SkyType.Night) + 1] = null; //CHRISTMAS/NORMAL
            LowEndMaterials[((int)SkyType.Night) + 1] = null; //CHRISTMAS/NORMAL
        }

        if (BootLoader.sLowEnd)
            System.Array.Clear(Materials, 0, Materials.Length); //IF WE'RE LOW END, JUST USE LowEndMaterials
        else
            System.Array.Clear(LowEndMaterials, 0, LowEndMaterials.Length);//IF WE'RE PROPER, USE THESE ONES

        SwitchSkyTo(CurrentSky);

        //EVENTS
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    /// <summary>
    /// RESET AS FAST AS POSSIBLE SO IT LOOKS OK!
    /// </summary>
    private void OnLevelRestarted()
    {
        CurrentSky = SkyType.Day;
        SwitchSkyTo(CurrentSky);
        mSkysSeenThisRun = 0f;
    }

    /// <summary>
    /// Start is called on the frame when a script is enabled just before any of the Update methods is called the first time.
    /// </summary>
    void Start()
    {
        Init();
    }

    /// <summary>
    /// Initialise scroll
    /// </summary>
    public void Init()
    {
        //Gotta position things off-screen with respect to the current screen resolution
        TheSunDay.transform.position = new Vector3(Cam.ScreenExtents.width - 50, Cam.ScreenExtents.height, 700);
        TheSunSunset.transform.position = new Vector3(Cam.ScreenExtents.width - 50, Cam.ScreenExtents.height - 100, 700);
        TheMoon.transform.position = new Vector3(Cam.ScreenExtents.width, Cam.ScreenExtents.height, 700);

        //Resize sky to fit screen
        Vector3 Pos = transform.position;

        if (Cam)
        {
            Pos.x = Cam.ScreenExtents.width * 0.5f;
            Pos.y = Cam.ScreenExtents.height * 0.5f;

            transform.localScale = new Vector3(Cam.ScreenExtents.width * 1.01f, Cam.ScreenExtents.height * 1.01f, 1);
        }

        Pos.z = Singleton<LevelController>.Instance.Sky.From;

        transform.position = Pos; //Move behind other objects in scene
    }

    /// <summary>
    /// Switch to a particular sky type
    /// </summary>
    public void SwitchSkyTo(SkyType newSky)
    {
        CurrentSky = Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween
                        || Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas
                        && newSky == SkyType.Sunset ? SkyType.Night : newSky;

        // Change sky texture
        renderer.sharedMaterial = BootLoader.sLowEnd ? LowEndMaterials[(int)CurrentSky] : Materials[(int)CurrentSky];

        // Activate/Deactivate celestial bodies (ugh, well, at least they kind've act as lights)
        switch (CurrentSky)
        {
            case SkyType.Day:
                TheSunDay.SetActive(true);
                TheSunSunset.SetActive(false);
                TheMoon.SetActive(false);
                break;
            case SkyType.Sunset:
                TheSunDay.SetActive(false);
                TheSunSunset.SetActive(true);
                TheMoon.SetActive(false);
                break;
            case SkyType.Night:
                TheSunDay.SetActive(false);
                TheSunSunset.SetActive(false);
                TheMoon.SetActive(true);
                break;
        }

        if (OnSkyChanged != null)
            OnSkyChanged.Invoke();

        //SOUND
        Singleton<SoundManager>.Instance.OnSkyChange(CurrentSky);
    }

    /// <summary>
    /// Switch to next sky type
    /// </summary>
    public void NextSky()
    {
        switch (CurrentSky)
        {
            case SkyType.Day: SwitchSkyTo(SkyType.Sunset); break;
            case SkyType.Sunset: SwitchSkyTo(SkyType.Night); break;
            case SkyType.Night: SwitchSkyTo(SkyType.Day); break;
        }

        mSkysSeenThisRun++;

        if (mSkysSeenThisRun % 3 == 0)//NEW DAY CYCLE
        {
            Singleton<StatsController>.Instance.DayCyclesCompleted++;
            Singleton<StatsController>.Instance.ThisRun.DayCyclesCompleted++;
        }
    }
    #endregion //Main
}
