/*
 * Displays a count from 0 to 29 as two particle digits, with one system per digit value in each
 * list. Play hides the digits shown last time, then activates, optionally recolours, clears and
 * replays the new ones, remembering their indices for the next call. Reset stops and clears every
 * digit system.
 */
using UnityEngine;
using System.Collections.Generic;

public class MysteryBoxCountParticlesController : Singleton<MysteryBoxCountParticlesController>
{
	public List<ParticleSystem> TensDigits = new List<ParticleSystem>();
	public List<ParticleSystem> OnesDigits = new List<ParticleSystem>();

	private int mPreviousTensIndex = -1;
	private int mPreviousOnesIndex = -1;


	public void Play(int count)
	{
		Play(count, false, Color.white);
	}
	
	
	public void Play(int count, Color colour)
	{
		Play(count, true, colour);
	}
	
	
	public void Play(int count, bool useColour, Color colour)
	{
		// Because of the clamp the tens index stays within 0–2; for example, 17 gives tens index 1
		// and ones index 7.
		count = Mathf.Clamp(count, 0, 29);
		int tensIndex = Mathf.FloorToInt(count / 10);
		int onesIndex = count % 10;

		if (mPreviousTensIndex != -1)
		{
			if (TensDigits[mPreviousTensIndex] != null)
			{
				TensDigits[mPreviousTensIndex].gameObject.SetActive(false);
			}
		}
		if (mPreviousOnesIndex != -1)
		{
			OnesDigits[mPreviousOnesIndex].gameObject.SetActive(false);
		}

		if (tensIndex < TensDigits.Count && TensDigits[tensIndex])
		{
			TensDigits[tensIndex].gameObject.SetActive(true);
			if (useColour) TensDigits[tensIndex].startColor = colour;
			TensDigits[tensIndex].Clear();
			// Passing false plays only this system, not its children.
			TensDigits[tensIndex].Play(false);
			mPreviousTensIndex = tensIndex;
		}
		if (onesIndex < OnesDigits.Count)
		{
			OnesDigits[onesIndex].gameObject.SetActive(true);
			if (useColour) OnesDigits[onesIndex].startColor = colour;
			OnesDigits[onesIndex].Clear();
			OnesDigits[onesIndex].Play(false);
			mPreviousOnesIndex = onesIndex;
		}
	}


	public void Reset()
	{
		for (int i = 0; i < TensDigits.Count; ++i)
		{
			if (TensDigits[i] != null)
			{
				TensDigits[i].Stop();
				TensDigits[i].Clear();
			}
		}
		for (int i = 0; i < OnesDigits.Count; ++i)
		{
			OnesDigits[i].Stop();
			OnesDigits[i].Clear();
		}
	}
}
