/*
 * Forwards the formation's lifecycle to its fish: Init sets up each placement and disabling the
 * object cleans each one up.
 */
using System.Collections.Generic;
using UnityEngine;

public class FishFormation : MonoBehaviour
{
	public List<FishPlacement> Fishes = new List<FishPlacement>();

	public void Init()
	{
		for (int i = 0, iLen = Fishes.Count; i < iLen; i++)
		{
			// Destroyed or empty list slots are skipped by Unity's object truth test.
			if (Fishes[i])
			{
				Fishes[i].InitDynamic();
			}
		}
	}

	void OnDisable()
	{
		for (int i = 0, iLen = Fishes.Count; i < iLen; i++)
		{
			if (Fishes[i])
			{
				Fishes[i].Cleanup();
			}
		}
	}
}
