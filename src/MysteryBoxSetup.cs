/*
 * Holds the scene objects of the prize box (prize models, effects and box pieces) and offers one
 * toggle for each. Init hands this component to MysteryBoxController, which drives the toggles.
 * Cherries, unlimited cherries, speed boost and life share their flag with the spring. Light orb
 * and double orbs always hide the spring. The visibility and material of the box pieces follow the
 * Christmas theme, and the last BoxComponents entry shows only at Christmas.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBoxSetup: Singleton<MysteryBoxSetup> 
{
    public GameObject Spring;
    public GameObject LightOrb;
    public GameObject Orbs1;
    public GameObject Orbs5;
    public GameObject Orbs10;
    public GameObject Orbs20;
    public GameObject Orbs50;
    public GameObject Orbs100;
    public GameObject Orbs200;
    public GameObject Orbs250;
    public GameObject Orbs500;
    public GameObject Orbs1000;   
    public GameObject Cherries;
    public GameObject Life;
    public GameObject SpeedBoost;
    public GameObject UnlimitedCherries;
    public GameObject DoubleOrbs;
    public GameObject PrizeSparkles;
    public GameObject ConfettiPink;
    public GameObject PrizePuff;
    public Animation Anim;
    public List<GameObject> BoxComponents;
    public Material NormalMaterial;
    public Material ChristmasMaterial;
    public void Init()
    {
        // Passes both the root object and this component, so the controller can call the toggles
        // below.
        Singleton<MysteryBoxController>.Instance.InitMysteryBoxScene(gameObject, this);
    }

    public void EnableSpring(bool enable)
    {
        Spring.SetActive(enable);
    }

    public void EnableLightOrb(bool enable)
    {
        // The light orb prize always hides the spring, whatever the flag is.
        EnableSpring(false);
        LightOrb.SetActive(enable);
    }

    public void EnableOrbs1(bool enable)
    {
        Orbs1.SetActive(enable);
    }

    public void EnableOrbs5(bool enable)
    {
        Orbs5.SetActive(enable);
    }

    public void EnableOrbs10(bool enable)
    {
        Orbs10.SetActive(enable);
    }

    public void EnableOrbs20(bool enable)
    {
        Orbs20.SetActive(enable);
    }

    public void EnableOrbs50(bool enable)
    {
        Orbs50.SetActive(enable);
    }

    public void EnableOrbs100(bool enable)
    {
        Orbs100.SetActive(enable);
    }

    public void EnableOrbs200(bool enable)
    {
        Orbs200.SetActive(enable);
    }

    public void EnableOrbs250(bool enable)
    {
        Orbs250.SetActive(enable);
    }

    public void EnableOrbs500(bool enable)
    {
        Orbs500.SetActive(enable);
    }

    public void EnableOrbs1000(bool enable)
    {
        Orbs1000.SetActive(enable);
    }

    public void EnableCherries(bool enable)
    {
        EnableSpring(enable);
        Cherries.SetActive(enable);
        // Plain cherries always hide the unlimited marker, so switching from unlimited back to
        // cherries leaves only the ordinary model visible.
        UnlimitedCherries.SetActive(false);
    }

    public void EnableUnlimitedCherries(bool enable)
    {
        // Unlimited cherries show the ordinary cherries model as well, with the extra object on
        // top.
        EnableSpring(enable);
        Cherries.SetActive(enable);
        UnlimitedCherries.SetActive(enable);
    }
    
    public void EnableDoubleOrbs(bool enable)
    {
        EnableSpring(false);
        DoubleOrbs.SetActive(enable);
    }

    public void EnableSpeedBoost(bool enable)
    {
        EnableSpring(enable);
        SpeedBoost.SetActive(enable);
    }

    public void EnableLife(bool enable)
    {
        EnableSpring(enable);
        Life.SetActive(enable);
    }
    
    public void EnablePrizeSparkles(bool enable)
    {
        PrizeSparkles.SetActive(enable);
    }

    public void EnableConfettiPink(bool enable)
    {
        ConfettiPink.SetActive(enable);
    }
    
    public void EnablePrizePuff(bool enable)
    {
        PrizePuff.SetActive(enable);
    }

    public void EnableBox(bool enable)
    {
        // Outside Christmas the last entry is switched off even when enable is true. For example,
        // with four pieces and no holiday, EnableBox(true) turns pieces 0 to 2 on and piece 3 off.
        for (int i = 0, icount = BoxComponents.Count; i < icount; ++i)
        {
            if (Singleton<Holidays>.Instance.HolidayTheme != Holidays.HolidayThemes.Christmas && i == BoxComponents.Count - 1)
            {
                BoxComponents[i].SetActive(false);
            }
            else
            {
                BoxComponents[i].SetActive(enable);
            }
        }
    }
    
    public void SetMaterial()
    {
        for (int i = 0, icount = BoxComponents.Count; i < icount; ++i)
        {
            // Every piece gets the material, including the Christmas-only last one, so each entry
            // needs a renderer.
            BoxComponents[i].renderer.material = 
            (Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Christmas ?
             ChristmasMaterial : NormalMaterial);
        }
    }
}
