using UnityEngine;

/// <summary>
/// The score of the current run. Each thing the player does adds its points (public so they can
/// be tuned in the inspector); the score goes back to 0 when a level starts or restarts.
/// </summary>
public class Scoring : Singleton<Scoring>
{
	// Light orbs: as shown by the player's score effects (PlayerScore: 1000 an orb, 5000 a fish orb).
	public int LightOrbPoints = 1000;
	public int FishLightOrbPoints = 5000;

	// Flourishes: as shown by FlightFlourish's score particles.
	public int FlourishPoorlyPoints = 1000;
	public int FlourishWellPoints = 2000;
	public int FlourishPerfectlyPoints = 5000;

	// Baddies and friends.
	public int HornetPoints = 2500;
	public int RedHornetPoints = 5000;
	public int SlugPoints = 2500;
	public int SpiderPoints = 2500;
	public int CeilingSpiderPoints = 5000;
	public int FallingSpiderPoints = 5000;
	public int SavedFriendPoints = 10000;

	[HideInInspector]
	public int Score;

	public override void Awake()
	{
		base.Awake();
		EventsEngine.OnLevelStarted += OnLevelStarted;
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelStarted -= OnLevelStarted;
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	private void OnLevelStarted()
	{
		Score = 0;
	}

	private void OnLevelRestarted()
	{
		Score = 0;
	}

	public void CollectedLightOrb(bool isPartOfAFish)
	{
		Score += isPartOfAFish ? FishLightOrbPoints : LightOrbPoints;
	}

	public void KilledHornet()
	{
		Score += HornetPoints;
	}

	public void KilledRedHornet()
	{
		Score += RedHornetPoints;
	}

	public void KilledSlug()
	{
		Score += SlugPoints;
	}

	public void KilledSpider()
	{
		Score += SpiderPoints;
	}

	public void KilledCeilingSpider()
	{
		Score += CeilingSpiderPoints;
	}

	public void KilledFallingSpider()
	{
		Score += FallingSpiderPoints;
	}

	public void SavedFriend()
	{
		Score += SavedFriendPoints;
	}

	public void PerformedFlourish(FlightFlourish.FlourishPerformance performance)
	{
		switch (performance)
		{
			case FlightFlourish.FlourishPerformance.Poorly:
				Score += FlourishPoorlyPoints;
				break;
			case FlightFlourish.FlourishPerformance.Well:
				Score += FlourishWellPoints;
				break;
			case FlightFlourish.FlourishPerformance.Perfectly:
				Score += FlourishPerfectlyPoints;
				break;
		}
	}
}
