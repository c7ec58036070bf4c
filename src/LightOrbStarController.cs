/*
 * Tracks a 0–100 percentage and swaps the HUD star icon from bronze up to platinum as thresholds
 * are crossed, telling the fader to flash a tier name. Setting Percentage takes a 0–1 fraction,
 * scales and clamps it, and only re-evaluates the star once the value reaches m_nextBoundary. That
 * boundary climbs tier by tier, so each tier change fires once. Awake must run first, because it
 * finds the icons by fixed HUD paths and sets the first boundary.
 */
using UnityEngine;

public class LightOrbStarController : MonoBehaviour
{
    public float BronzeAt;
    public float SilverAt = 50f;
    public float GoldAt = 80f;
    public float PlatinumAt = 95f;
    private float m_nextBoundary = 0f;

	private float _Percentage = 0f;
	public float Percentage
	{
        private get { return _Percentage; }
        set
		{
			// A fraction of 0.62 becomes 62; anything outside 0–1 ends up clamped to 0 or 100.
			value *= 100f;

			_Percentage = Mathf.Clamp(value, 0, 100f);

            if(_Percentage >= m_nextBoundary)
            {
                UpdateStarType();
            }

		}
	}

    private GameObject m_bronzeStar;
    private GameObject m_silverStar;
    private GameObject m_goldStar;
    private GameObject m_platinumStar;

    private LightOrbStarTypeTextFader m_starTypeFader;

    public void Awake() 
    {
        m_nextBoundary = SilverAt;

        m_bronzeStar = GameObject.Find("/HUD/LightOrbBar/Stars/Icon_Star_Bronze");
        m_silverStar = GameObject.Find("/HUD/LightOrbBar/Stars/Icon_Star_Silver");
        m_goldStar = GameObject.Find("/HUD/LightOrbBar/Stars/Icon_Star_Gold");
        m_platinumStar = GameObject.Find("/HUD/LightOrbBar/Stars/Icon_Star_Platinum");

        m_bronzeStar.renderer.enabled = true;
        m_silverStar.renderer.enabled = false;
        m_goldStar.renderer.enabled = false;
        m_platinumStar.renderer.enabled = false;

        m_starTypeFader = GameObject.Find("/HUD/LightOrbBar/Label_StarType").GetComponent<LightOrbStarTypeTextFader>();
    }

    /// <summary>
    /// The branch is chosen by the current value: with the defaults, 62 is above SilverAt 50 and at
    /// most GoldAt 80, so the silver icon replaces bronze and the next boundary becomes 80.
    /// </summary>
    private void UpdateStarType()
    {
        if(Percentage <= SilverAt)
        {
            m_bronzeStar.renderer.enabled = true;
            return;
        }
        else if(Percentage <= GoldAt)
        {
            m_nextBoundary = GoldAt;
            m_bronzeStar.renderer.enabled = false;
            m_silverStar.renderer.enabled = true;
            m_starTypeFader.BronzeAchieved();
            return;
        }
        else if(Percentage <= PlatinumAt)
        {
            m_nextBoundary = PlatinumAt;
            m_silverStar.renderer.enabled = false;
            m_goldStar.renderer.enabled = true;
            m_starTypeFader.SilverAchieved();
            return;
        }
        else if(Percentage < 100.0f)
        {
            m_nextBoundary = 100.0f;
            m_goldStar.renderer.enabled = false;
            m_platinumStar.renderer.enabled = true;
            m_starTypeFader.GoldAchieved();
            return;
        }
        else
        {
            // MaxValue makes the setter's boundary test fail from now on, so the final tier fires
            // only once.
            m_nextBoundary = float.MaxValue;
            m_starTypeFader.PlatinumAchieved();
        }
    }
}
