/*
 * Spawns the kite at this placement when it is enabled, at most once per level run; a static flag
 * cleared on restart enforces this.
 */
using UnityEngine;

public class LordaLiaPlacement : MonoBehaviour
{
	public static bool sKiteAlreadySpawned = false;

	private void Awake()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	private void OnLevelRestarted()
	{
		sKiteAlreadySpawned = false;
	}

	private void OnEnable()
	{
		// Spawning needs all the controllers present, the kite neither shown nor collected this
		// run, a score above the server's required value, a day sky, and countryside being
		// spawned.
		if (!Singleton<Scoring>.Instance || !Singleton<SkyController>.Instance || !Singleton<LevelController>.Instance || !Singleton<GameController>.Instance || Singleton<GameController>.Instance.KiteShownThisRun || Singleton<GameController>.Instance.KiteCollected || Singleton<Scoring>.Instance.Score <= Singleton<FuseServerVariables>.Instance.KiteRequiredScore || Singleton<SkyController>.Instance.CurrentSky != SkyController.SkyType.Day || Singleton<LevelController>.Instance.SpawningCurrentTheme != PieceTheme.TheCountryside)
		{
			return;
		}
		bool transitionPieceActive = false;
		for (int i = 0; i < Singleton<LevelController>.Instance.ActivePieces.Count; i++)
		{
			if (Singleton<LevelController>.Instance.ActivePieces[i].PieceRef.IsThemeTransition)
			{
				transitionPieceActive = true;
				break;
			}
		}
		// Skipped while any active piece is a theme transition.
		if (!transitionPieceActive && !sKiteAlreadySpawned)
		{
			sKiteAlreadySpawned = true;
			// Locks the level theme, then pops the kite from the pool and places it at this
			// object's origin.
			Singleton<LevelController>.Instance.ThemeLocked = true;
			GameObject lordaLiaObject = GOPool.Instance.Pop("LordaLia");
			lordaLiaObject.transform.parent = base.transform;
			lordaLiaObject.transform.localPosition = Vector3.zero;
			lordaLiaObject.SetActive(true);
			LordaLia lordaLia = lordaLiaObject.GetComponent<LordaLia>();
			if (lordaLia)
			{
				lordaLia.Init();
			}
		}
	}

	private void OnDrawGizmos()
	{
		// Editor marker, drawn only while not playing.
		if (!Application.isPlaying)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(base.transform.position, 20f);
		}
	}
}
