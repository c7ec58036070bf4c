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

    public void EnableSpring(bool bVar)
    {
        Spring.SetActive(bVar);
    }

    public void EnableLightOrb(bool bVar)
    {
        // The light orb prize always hides the spring, whatever the flag is.
        EnableSpring(false);
        LightOrb.SetActive(bVar);
    }

    public void EnableOrbs1(bool bVar)
    {
        Orbs1.SetActive(bVar);
    }

    public void EnableOrbs5(bool bVar)
    {
        Orbs5.SetActive(bVar);
    }

    public void EnableOrbs10(bool bVar)
    {
        Orbs10.SetActive(bVar);
    }

    public void EnableOrbs20(bool bVar)
    {
        Orbs20.SetActive(bVar);
    }

    public void EnableOrbs50(bool bVar)
    {
        Orbs50.SetActive(bVar);
    }

    public void EnableOrbs100(bool bVar)
    {
        Orbs100.SetActive(bVar);
    }

    public void EnableOrbs200(bool bVar)
    {
        Orbs200.SetActive(bVar);
    }

    public void EnableOrbs250(bool bVar)
    {
        Orbs250.SetActive(bVar);
    }

    public void EnableOrbs500(bool bVar)
    {
        Orbs500.SetActive(bVar);
    }

    public void EnableOrbs1000(bool bVar)
    {
        Orbs1000.SetActive(bVar);
    }

    public void EnableCherries(bool bVar)
    {
        EnableSpring(bVar);
        Cherries.SetActive(bVar);
        // Plain cherries always hide the unlimited marker, so switching from unlimited back to
        // cherries leaves only the ordinary model visible.
        UnlimitedCherries.SetActive(false);
    }

    public void EnableUnlimitedCherries(bool bVar)
    {
        // Unlimited cherries show the ordinary cherries model as well, with the extra object on
        // top.
        EnableSpring(bVar);
        Cherries.SetActive(bVar);
        UnlimitedCherries.SetActive(bVar);
    }
    
    public void EnableDoubleOrbs(bool bVar)
    {
        EnableSpring(false);
        DoubleOrbs.SetActive(bVar);
    }

    public void EnableSpeedBoost(bool bVar)
    {
        EnableSpring(bVar);
        SpeedBoost.SetActive(bVar);
    }

    public void EnableLife(bool bVar)
    {
        EnableSpring(bVar);
        Life.SetActive(bVar);
    }
    
    public void EnablePrizeSparkles(bool bVar)
    {
        PrizeSparkles.SetActive(bVar);
    }

    public void EnableConfettiPink(bool bVar)
    {
        ConfettiPink.SetActive(bVar);
    }
    
    public void EnablePrizePuff(bool bVar)
    {
        PrizePuff.SetActive(bVar);
    }

    public void EnableBox(bool bVar)
    {
        // Outside Christmas the last entry is switched off even when bVar is true. For example,
        // with four pieces and no holiday, EnableBox(true) turns pieces 0 to 2 on and piece 3 off.
        for (int i = 0, icount = BoxComponents.Count; i < icount; ++i)
        {
            if (Singleton<Holidays>.Instance.HolidayTheme != Holidays.HolidayThemes.Christmas && i == BoxComponents.Count - 1)
            {
                BoxComponents[i].SetActive(false);
            }
            else
            {
                BoxComponents[i].SetActive(bVar);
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
