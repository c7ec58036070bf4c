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
		if (!Singleton<Scoring>.Instance || !Singleton<SkyController>.Instance || !Singleton<LevelController>.Instance || !Singleton<GameController>.Instance || Singleton<GameController>.Instance.KiteShownThisRun || Singleton<GameController>.Instance.KiteCollected || Singleton<Scoring>.Instance.Score <= Singleton<FuseServerVariables>.Instance.KiteRequiredScore || Singleton<SkyController>.Instance.CurrentSky != SkyController.SkyType.Day || Singleton<LevelController>.Instance.SpawningCurrentTheme != PieceTheme.TheCountryside)
		{
			return;
		}
		bool flag = false;
		for (int i = 0; i < Singleton<LevelController>.Instance.ActivePieces.Count; i++)
		{
			if (Singleton<LevelController>.Instance.ActivePieces[i].PieceRef.IsThemeTransition)
			{
				flag = true;
				break;
			}
		}
		if (!flag && !sKiteAlreadySpawned)
		{
			sKiteAlreadySpawned = true;
			Singleton<LevelController>.Instance.ThemeLocked = true;
			GameObject gameObject = GOPool.Instance.Pop("LordaLia");
			gameObject.transform.parent = base.transform;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.SetActive(true);
			LordaLia component = gameObject.GetComponent<LordaLia>();
			if ((bool)component)
			{
				component.Init();
			}
		}
	}

	private void OnDrawGizmos()
	{
		if (!Application.isPlaying)
		{
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(base.transform.position, 20f);
		}
	}
}
