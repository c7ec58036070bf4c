/*
 * Recolours each character particle system, then plays the main system with its children;
 * ResetSystem stops and clears them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreEffect : MonoBehaviour
{
	public ParticleSystem MainSystem;
	public List<ParticleSystem> Characters = new List<ParticleSystem>();

	public void ResetSystem()
	{
		MainSystem.Stop(true);
		MainSystem.Clear(true);
	}

	public void Play(Color colour)
	{
		for (int i = 0; i < Characters.Count; i++)
		{
			Characters[i].startColor = colour;
		}
		MainSystem.Play(true);
	}
}
