/*
 * Whenever it is enabled, reactivates every badge in the row and lays them out left to right at 64
 * units wide with a 6-unit gap. It runs this once more when StatsController first becomes
 * available, so badges can re-evaluate their scores.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlightBadgeRow : MonoBehaviour
{
	private const float kBadgeSpriteWidth = 64;
	private const float kBadgeSpacing = 6;

	public List<GameObject> FlightBadges;

	private bool mHasInitialised;
	
	
	private void OnEnable()
	{
		for (int i = 0; i < FlightBadges.Count; ++i)
		{
			FlightBadges[i].SetActive(true);
		}
		
		GUIHelper.OrganiseObjects(FlightBadges, GUIHelper.OrganiseType.LeftToRight, kBadgeSpriteWidth, kBadgeSpacing, Vector3.zero);
	}


	private void Update()
	{
		if (mHasInitialised == false && Singleton<StatsController>.Instance)
		{
			mHasInitialised = true;
			OnEnable();
		}
	}
}
