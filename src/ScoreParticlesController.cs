using UnityEngine;
using System.Collections.Generic;


public class ScoreParticlesController : MonoBehaviour
{
	public List<ParticleSystem> TenThousandthDigits = new List<ParticleSystem>();
	public List<ParticleSystem> ThousandthDigits = new List<ParticleSystem>();

	public ParticleSystem HundredsDigit;
	public ParticleSystem TensDigit;
	public ParticleSystem OnesDigit;

	private int mPreviousTenThousandthIndex = -1;
	private int mPreviousThousandthIndex = -1;


	public void Play(int score)
	{
		Play(score, false, Color.white);
	}


	public void Play(int score, Color colour)
	{
		Play(score, true, colour);
	}


	public void Play(int score, bool useColour, Color colour)
	{
		// clamp our score
		score = Mathf.Clamp(score, 0, 99000);

		// calculate the two most significant digits
		int tenThousandthDigit = (score / (int)Mathf.Pow(10f, 4f)) % 10;
		int thousandthDigit = (score / (int)Mathf.Pow(10f, 3f)) % 10;

		// turn off the previous 10k display (if necessary)
		if (mPreviousTenThousandthIndex != -1)
		{
			TenThousandthDigits[mPreviousTenThousandthIndex].gameObject.SetActive(false);
		}

		// if it's more than 10000 then turn on the appropriate display
		if (score >= 10000)
		{
			TenThousandthDigits[tenThousandthDigit].gameObject.SetActive(true);

			// override the emittor colour
			if (useColour)
				TenThousandthDigits[tenThousandthDigit].startColor = colour;

			TenThousandthDigits[tenThousandthDigit].Clear();
			TenThousandthDigits[tenThousandthDigit].Play(false);
		}

		// remember this time
		mPreviousTenThousandthIndex = tenThousandthDigit;

		// turn off the previous 1k display (if necessary)
		if (mPreviousThousandthIndex != -1)
		{
			ThousandthDigits[mPreviousThousandthIndex].gameObject.SetActive(false);
		}

		// turn on the appropriate 1k display
		ThousandthDigits[thousandthDigit].gameObject.SetActive(true);

		// override the emittor colour
		if (useColour)
			ThousandthDigits[thousandthDigit].startColor = colour;

		ThousandthDigits[thousandthDigit].Clear();
		ThousandthDigits[thousandthDigit].Play(false);

		// remember this time
		mPreviousThousandthIndex = thousandthDigit;

		// override the emittor colour
		if (useColour)
		{
			HundredsDigit.startColor = colour;
			TensDigit.startColor = colour;
			OnesDigit.startColor = colour;
		}

		// play regardless of the colour, clear to reset the clock to zero
		HundredsDigit.Clear();
		HundredsDigit.Play(false);
		
		TensDigit.Clear();
		TensDigit.Play(false);
		
		OnesDigit.Clear();
		OnesDigit.Play(false);
	}


	public void Reset()
	{
		// loop through each 10k
		for (int i = 0; i < TenThousandthDigits.Count; ++i)
		{
			// stop and clear
			TenThousandthDigits[i].Stop();
			TenThousandthDigits[i].Clear();
		}

		// loop through each 1k
		for (int i = 0; i < ThousandthDigits.Count; ++i)
		{
			// stop and clear
			ThousandthDigits[i].Stop();
			ThousandthDigits[i].Clear();
		}

		// stop and clear
		HundredsDigit.Stop();
		HundredsDigit.Clear();

		// stop and clear
		TensDigit.Stop();
		TensDigit.Clear();

		// stop and clear
		OnesDigit.Stop();
		OnesDigit.Clear();
	}
}
