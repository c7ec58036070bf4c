/*
 * Shows a score badge. It deactivates itself when lifetime plus current score is below ScoreFrom,
 * shows at full opacity with no label once ScoreTo is reached, and is faded with a percentage
 * label in between. Update retries the setup once if StatsController did not exist when the badge
 * was enabled.
 */
using UnityEngine;

public class FlightBadge : MonoBehaviour
{
	public UISprite BadgeSprite;
	public UILabel PercentCompleteLabel;

	public int ScoreFrom;
	public int ScoreTo;
	
	private bool mHasInitialised;
	
	private double mScoreDifference;

	private void Awake()
	{
		mScoreDifference = ScoreTo - ScoreFrom;
	}


	private void OnEnable()
    {
		if (Singleton<StatsController>.Instance == null)
		{
			return;
		}

		int score = Singleton<StatsController>.Instance.ScoreTotal + Singleton<StatsController>.Instance.Score;

		if (score >= ScoreFrom)
        {
			BadgeSprite.enabled = true;

			// The double divisor keeps the fraction from truncating: with ScoreFrom 1000, ScoreTo
			// 5000 and a score of 2000, this gives 1000 / 4000 × 100 = 25%.
			int percentageComplete = (int)(((score - ScoreFrom) / mScoreDifference) * 100);
			
			if (percentageComplete >= 100)
			{
				BadgeSprite.alpha = 1.0f;
				PercentCompleteLabel.enabled = false;
			}
			else
			{
				BadgeSprite.alpha = 0.25f;
				PercentCompleteLabel.enabled = true;
				PercentCompleteLabel.text = string.Format("{0}%", percentageComplete);
			}
		}
		else
		{
			gameObject.SetActive(false);
        }

		mHasInitialised = true;
    }


	private void Update()
	{
		if (mHasInitialised == false && Singleton<StatsController>.Instance)
		{
			mHasInitialised = true;
			OnEnable();
		}
	}


	public bool IsActive()
	{
		return BadgeSprite.enabled;
	}
}
