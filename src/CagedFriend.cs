/*
 * Runs a cage of friends as a per-frame state machine coroutine. When the cage comes within 0.8
 * screen widths, it either uses the player's key to free the friends or marks them as ignored.
 * Freeing shows the key, plays effects, awards score and stats, and lowers the bars in OpenPrison
 * before the state moves to Saved. Saved and NotSaved both end by stopping every coroutine. Init
 * must be called to start the machine, and Cleanup resets the state, bars and effects for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CagedFriend : CachedBehaviour
{
	public enum State
	{
		Trapped = 0,
		Opened = 1,
		Saved = 2,
		NotSaved = 3
	}

	public List<GameObject> Friends;

	public ParticleSystem ScoreEffect;

	public ParticleSystem ScoreEffectHalf;

	public List<ParticleSystem> ParticleSystems = new List<ParticleSystem>();

	public GameObject PrisonBars;

	public GameObject Key;

	private State m_state;

	private bool mOpening;

	private Vector3 mBarsOriginalLocalPos;

	private Vector3 mScoreEffectOriginalLocalPos;

	public void Awake()
	{
		// On low-end devices the full score effect is destroyed and the half one is used in its
		// place; otherwise the half one is destroyed. If no half effect is set, the full one stays
		// in use.
		if (BootLoader.sLowEnd)
		{
			if (ScoreEffect != ScoreEffectHalf && ScoreEffectHalf != null)
			{
				Object.DestroyImmediate(ScoreEffect.gameObject);
				ScoreEffect = ScoreEffectHalf;
			}
		}
		else if (ScoreEffectHalf != null)
		{
			Object.Destroy(ScoreEffectHalf.gameObject);
		}
		// The positions are stored after the swap, so Cleanup restores the effect that was
		// actually kept.
		mBarsOriginalLocalPos = PrisonBars.transform.localPosition;
		mScoreEffectOriginalLocalPos = ScoreEffect.transform.localPosition;
	}

	public void Init()
	{
		StartCoroutine("FSM");
		Keyspawner.Instance.FriendsSpawned++;
		for (int i = 0; i < Friends.Count; i++)
		{
			Friends[i].animation.CrossFade("idle", 0.2f);
		}
	}

	public void Cleanup()
	{
		StopAllCoroutines();
		if (Singleton<LevelController>.Instance != null)
		{
			Singleton<LevelController>.Instance.FriendPieceActive = false;
		}
		m_state = State.Trapped;
		mOpening = false;
		Key.renderer.enabled = false;
		for (int i = 0; i < ParticleSystems.Count; i++)
		{
			ParticleSystems[i].Stop(true);
			ParticleSystems[i].time = 0f;
		}
		ScoreEffect.Stop();
		ScoreEffect.time = 0f;
		PrisonBars.transform.localPosition = mBarsOriginalLocalPos;
		ScoreEffect.transform.localPosition = mScoreEffectOriginalLocalPos;
	}

	private IEnumerator FSM()
	{
		yield return new WaitForEndOfFrame();
		while (true)
		{
			// While the game is paused, the machine idles without evaluating any state.
			if (Singleton<GameController>.Instance.IsGamePaused)
			{
				yield return null;
				continue;
			}
			switch (m_state)
			{
			case State.Trapped:
				WaitForKey();
				break;
			case State.Opened:
				Open();
				break;
			case State.Saved:
				Saved();
				break;
			case State.NotSaved:
				NotSaved();
				break;
			}
			yield return null;
		}
	}

	private void WaitForKey()
	{
		// Nothing is decided until the cage is left of 0.8 screen widths. The check then runs only
		// once, since both outcomes leave Trapped.
		if (!(base.transform.position.x < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width * 0.8f))
		{
			return;
		}
		if (Singleton<GameController>.Instance.Switch.HasKey)
		{
			Key.renderer.enabled = true;
			m_state = State.Opened;
			Singleton<GameController>.Instance.Switch.HasKey = false;
			// The quest entry and the stats each count two friends per cage.
			Singleton<QuestManager>.Instance.CachedQuestEventEntries["friends_saved"].Value += 2;
			for (int i = 0; i < Friends.Count; i++)
			{
				Friends[i].animation.CrossFade("happy", 0.2f);
			}
		}
		else
		{
			m_state = State.NotSaved;
			if (Friends != null)
			{
				for (int j = 0; j < Friends.Count; j++)
				{
					Friends[j].animation.CrossFade("sad", 0.2f);
				}
			}
		}
		if (Keyspawner.Instance != null)
		{
			Keyspawner.Instance.OnKeyReset();
		}
		if (Singleton<LevelController>.Instance != null)
		{
			Singleton<LevelController>.Instance.FriendPieceActive = false;
		}
	}

	private void Open()
	{
		// Open is reached every frame while the state is Opened; mOpening limits the rewards and
		// effects to a single run.
		if (!mOpening)
		{
			StartCoroutine(OpenPrison());
			for (int i = 0; i < ParticleSystems.Count; i++)
			{
				ParticleSystems[i].Play(true);
			}
			ScoreEffect.Play(true);
			Singleton<Scoring>.Instance.SavedFriend();
			Singleton<StatsController>.Instance.ThisRun.FriendsSaved += 2;
			Singleton<StatsController>.Instance.FriendsSavedTotal += 2;
			mOpening = true;
		}
	}

	private void Saved()
	{
		Finish();
	}

	private void NotSaved()
	{
		Singleton<StatsController>.Instance.FriendsIgnoredTotal += 2;
		Singleton<StatsController>.Instance.ThisRun.FriendsIgnored += 2;
		Singleton<SoundManager>.Instance.OnFriendsIgnored();
		Finish();
	}

	private IEnumerator OpenPrison()
	{
		Singleton<SoundManager>.Instance.OnFriendsSaved();
		Vector3 targetPos = PrisonBars.transform.position;
		// The bars sink 200 units at 80 units per second, about 2.5 seconds, before the state
		// becomes Saved.
		targetPos.y -= 200f;
		while (PrisonBars.transform.position.y > targetPos.y)
		{
			Vector3 newPos = PrisonBars.transform.position;
			newPos.y -= 80f * Time.deltaTime;
			PrisonBars.transform.position = newPos;
			yield return null;
		}
		m_state = State.Saved;
	}

	private void Finish()
	{
		// This also stops FSM itself, so after Saved or NotSaved no further states run until Init
		// is called again.
		StopAllCoroutines();
	}

	private void Update()
	{
		if (Singleton<GameController>.Instance && Singleton<GameController>.Instance.IsGamePaused)
		{
			return;
		}
		if (m_state == State.Opened || m_state == State.Saved)
		{
			Vector3 position = ScoreEffect.transform.position;
			// The score effect is shifted by DeltaTrackSpeed each frame while the cage is open or
			// saved.
			position.x += Singleton<GameController>.Instance.DeltaTrackSpeed;
			ScoreEffect.transform.position = position;
		}
	}
}
