using UnityEngine;

// A subclass which uses a cachedTransform to move backwards (pinned to the track),
// this should only be used by non-ccd objects
public class BaddieDeathEffect : CachedBehaviour
{
	public ParticleSystem ScoreParticles;
	
	
	protected virtual void OnEnable()
	{
		// If ScoreParticles is null, it will be set in the subclass
		if (ScoreParticles)
		{
			ScoreParticles.transform.localPosition = new Vector3(0, ScoreParticles.transform.localPosition.y, ScoreParticles.transform.localPosition.z);
		}
		EventsEngine.OnLevelFinished += OnLevelFinished;
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	// Update is called once per frame
	public void Update () 
	{
		if(Singleton<GameController>.Instance.IsGamePaused)
		{
			return;
		}

		if (particleSystem.IsAlive(false) == false)
		{
			Retire();
		}
		else
		{
			MoveEffect();
		}
		
	}
	
	
	public virtual void Retire() 
	{	
		if(this.gameObject!= null)
		{
			if(gameObject.activeInHierarchy) 
			{
				if (particleSystem)
				{
					particleSystem.Stop();
					particleSystem.Clear();
				}
				GOPool.Instance.Push(this.gameObject);
			}
		}
		EventsEngine.OnLevelFinished -= OnLevelFinished;
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}
	
	
	private void OnDestroy()
	{
		EventsEngine.OnLevelFinished -= OnLevelFinished;
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}
	
	
	private void OnLevelFinished()
	{
		Retire();
	}
	
	
	private void OnLevelRestarted()
	{
		Retire();
	}


	protected virtual void MoveEffect()
	{
		// move the effect, so it looks like it flies with the track
		Vector3 pos = transform.position;
		pos.x -= Singleton<GameController>.Instance.DeltaTrackSpeed;
		transform.position = pos;

		// also move the score particles if they exist
		if (ScoreParticles)
		{
			pos = ScoreParticles.transform.position;
			pos.x += Singleton<GameController>.Instance.DeltaTrackSpeed;
			ScoreParticles.transform.position = pos;
		}
	}
}
