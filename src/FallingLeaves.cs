/*
 * Controls a falling-leaves emitter in one of two modes. With StartScreenLeaves set, it emits only
 * while StateManager is in Start. Otherwise it waits six seconds after leaving Start. Then, in
 * countryside or forest themes and in transitions into them, it attaches itself to the first
 * active piece that has no leaves and is not a cave theme, while in Game state. It returns to its
 * original parent once it moves left of x 0 or the level restarts.
 */
using UnityEngine;

public class FallingLeaves : CachedBehaviour
{
	public bool StartScreenLeaves;

	public ParticleSystem Particles;

	private bool mIsActive;

	private Transform parent;

	private float mTimer;

	private Piece mPieceToCheck;

	private float mDelay = 6f;

	private void Awake()
	{
		Particles.enableEmission = false;
		// The starting parent is remembered so the emitter can be detached from pieces later.
		parent = base.transform.parent;
		mIsActive = StartScreenLeaves;
	}

	private void Start()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	private void OnLevelRestarted()
	{
		base.transform.parent = parent;
		mIsActive = false;
	}

	private void Update()
	{
		if (Singleton<StateManager>.Instance == null || Singleton<StateManager>.Instance.State == StateManager.States.None)
		{
			return;
		}
		if (!StartScreenLeaves)
		{
			if (Singleton<StateManager>.Instance.State == StateManager.States.Start)
			{
				if (Particles.enableEmission)
				{
					Particles.enableEmission = false;
					Particles.Clear();
				}
				mIsActive = false;
				// Resetting the timer makes the six-second wait start again each time the Start
				// state is left.
				mTimer = 0f;
				return;
			}
			if (mTimer < mDelay)
			{
				mTimer += Time.deltaTime;
				return;
			}
			if (Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheCountryside || Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.TheForest || Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.Transition_Countryside_To_Forest || Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.Transition_Forest_To_Countryside || Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.Transition_Cave_To_Countryside || Singleton<LevelController>.Instance.CurrentTheme == PieceTheme.Transition_Cave_To_Forest)
			{
				if (!mIsActive)
				{
					for (int i = 0; i < Singleton<LevelController>.Instance.ActivePieces.Count; i++)
					{
						mPieceToCheck = Singleton<LevelController>.Instance.ActivePieces[i].PieceRef;
						if (Singleton<StateManager>.Instance.State == StateManager.States.Game && !mPieceToCheck.ContainsLeaves && mPieceToCheck.Theme != PieceTheme.TheCaves && mPieceToCheck.Theme != PieceTheme.Transition_Countryside_To_Cave && mPieceToCheck.Theme != PieceTheme.Transition_Forest_To_Cave)
						{
							Particles.enableEmission = true;
							mIsActive = true;
							base.transform.parent = mPieceToCheck.transform;
							// Placed at local x equal to the piece's Width and 450 above the
							// screen height.
							base.transform.localPosition = new Vector3(Singleton<LevelController>.Instance.ActivePieces[i].PieceRef.Width, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height + 450f, base.transform.localPosition.z);
							// Marks the piece so later passes skip it.
							mPieceToCheck.ContainsLeaves = true;
							break;
						}
					}
				}
			}
			else if (Particles.enableEmission)
			{
				Particles.enableEmission = false;
				mIsActive = false;
			}
			// Once its piece carries it left of world x 0, the emitter detaches and may attach to
			// a new piece.
			if (base.transform.position.x < 0f)
			{
				base.transform.parent = parent;
				mIsActive = false;
			}
		}
		else if (Singleton<StateManager>.Instance.State != StateManager.States.Start)
		{
			if (mIsActive)
			{
				Particles.Stop(true);
			}
			Particles.enableEmission = false;
			mIsActive = false;
		}
		else
		{
			if (!mIsActive)
			{
				Particles.Play(true);
			}
			Particles.enableEmission = true;
			mIsActive = true;
		}
	}
}
