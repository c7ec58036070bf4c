/*
 * A death effect with separate floor and ceiling score particles. OnEnable clears ScoreParticles
 * and recentres both sets horizontally before the base setup. SetScoreParticles then picks one set
 * and shows only that one. It places both at CeilingYPos when the spider is above half the screen
 * height, and otherwise at FloorYPos.
 */
using UnityEngine;

public class SpiderDeathEffect : BaddieDeathEffect
{
	public ParticleSystem	FloorScoreParticles;
	public ParticleSystem	CeilingScoreParticles;

	public float 			FloorYPos;
	public float			CeilingYPos = 60;


	protected override void OnEnable()
	{
		// Clearing this first keeps the base OnEnable from moving particles chosen during an
		// earlier use.
		ScoreParticles = null;
		FloorScoreParticles.transform.localPosition = new Vector3(0, FloorScoreParticles.transform.localPosition.y, FloorScoreParticles.transform.localPosition.z);
		CeilingScoreParticles.transform.localPosition = new Vector3(0, CeilingScoreParticles.transform.localPosition.y, CeilingScoreParticles.transform.localPosition.z);
		
		base.OnEnable();
	}


	public void SetScoreParticles(bool onCeiling, float spiderYPos)
	{
		ScoreParticles = onCeiling ? CeilingScoreParticles : FloorScoreParticles;
		FloorScoreParticles.gameObject.SetActive(!onCeiling);
		CeilingScoreParticles.gameObject.SetActive(onCeiling);

		float yPos = spiderYPos > (Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f) ? CeilingYPos : FloorYPos;
		FloorScoreParticles.transform.localPosition = new Vector3(0, yPos, FloorScoreParticles.transform.localPosition.z);
		CeilingScoreParticles.transform.localPosition = new Vector3(0, yPos, CeilingScoreParticles.transform.localPosition.z);
	}
}
