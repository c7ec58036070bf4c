/*
 * Shows a tier name on a 2D text mesh and hides it again DisplayTime seconds later through a
 * coroutine. Each of the four public methods sets the text, commits it so the mesh rebuilds, and
 * turns the renderer on.
 */
using UnityEngine;
using System.Collections;

public class LightOrbStarTypeTextFader : MonoBehaviour {

    public float DisplayTime = 1f;

    private tk2dTextMesh m_text;

    public void Awake()
    {
        m_text = GetComponent<tk2dTextMesh>();
    }

    public void BronzeAchieved()
    {
        m_text.text = "BRONZE";
	m_text.Commit();
        renderer.enabled = true;
        StartCoroutine(HideText());
    }

    public void SilverAchieved()
    {
        m_text.text = "SILVER";
	m_text.Commit();
        renderer.enabled = true;
        StartCoroutine(HideText());
    }

    public void GoldAchieved()
    {
        m_text.text = "GOLD";
	m_text.Commit();
        renderer.enabled = true;
        StartCoroutine(HideText());
    }

    public void PlatinumAchieved()
    {
        m_text.text = "PLATINUM";
	m_text.Commit();
        renderer.enabled = true;
        StartCoroutine(HideText());
    }

    private IEnumerator HideText()
    {
        yield return new WaitForSeconds(DisplayTime);

        renderer.enabled = false;
    }

}
