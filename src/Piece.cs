/*
 * Scrolls a track piece left at full track speed and tells LevelController once when its theme
 * comes into view. After the piece passes the left edge, it goes back for reuse. Reinit clears the
 * per-use flags so that a recycled piece starts fresh.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sellalio;


public class Piece : CachedBehaviour
{
	public bool WasUsedByPreprocessor;
	public PieceMetadata MetadataRef;
	
	public bool IsActive;
	
	public PieceTheme Theme;
	public FloorType  Floor;
	
	public bool IsFloorTransitionPiece;
	public bool CanTransitionThemesFrom;
	public bool IsWater;
	
	public bool IsThemeTransition;

	public bool IsSpikes;
	public float Width, PaddedWidth;
	
	public SignPieceType SignType;
	public bool IsFriendPiece;
	public ObstacleType Obstacle;
	public bool ManualPlacement;
	private bool mHasReportedThemeChange = false;
	
	public bool ContainsFish = false;
	public bool HasBridge = false;
	
	public List<GameObject> TrapSpawnLocations = new List<GameObject>();

	public bool HasComeOnScreen { get; private set; }
	
	public List<FloorType> ValidNextFloorTypes = new List<FloorType>(4);
	
	public int UniqueID = -1;
	/// <summary>
	/// Every Piece shares this counter and it is never reset, so IDs stay unique across all
	/// analysed pieces.
	/// </summary>
	private static int sNextUniqueID = 0;
	
	public bool	 ContainsObstacle { get; set; }
	public bool	 ContainsFlourish { get; set; }
	//-----------------------------------------------------------

	public bool	 ContainsLeaves { get; set; }
	//-----------------------------------------------------------

	public bool	 ContainsSpeedHoop { get; set; }
	//-----------------------------------------------------------
	
	public List<GameObject>	SlugSpawnLocations = new List<GameObject>();
	
	private void Update()
	{
		if (IsActive && Singleton<GameController>.Instance.IsGameRunning)
		{
			Vector3 p = transform.position;
			p.x -= Singleton<GameController>.Instance.DeltaTrackSpeed;
			transform.position = p;
		}
	}

	private void LateUpdate()
	{
		if (IsActive && Singleton<GameController>.Instance.IsGameRunning)
		{
			// Becomes true once x falls below the camera's visible width.
			HasComeOnScreen = (transform.position.x < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width);
			
			if (!mHasReportedThemeChange)
			{				
				// Pieces leading into the caves report only after x drops below -Width, and all
				// other pieces report once x drops below Screen.width. The flag limits the report
				// to once per use.
				if (transform.position.x < (Theme == PieceTheme.Transition_Countryside_To_Cave ||
				  							Theme == PieceTheme.Transition_Forest_To_Cave ? -Width : Screen.width ))
				{
					mHasReportedThemeChange = true;
					Singleton<LevelController>.Instance.ThemeHasAppeared(Theme, IsThemeTransition);
				}
			}
			
			if (transform.position.x < -PaddedWidth)
			{
				// Reinit runs before OnPieceFinished, so the flags and IsInUse are already cleared
				// when LevelController takes the piece back.
				Reinit();
				Singleton<LevelController>.Instance.OnPieceFinished(MetadataRef);
			}
		}
	}

	public void Analyse()
	{
		// Each call takes a fresh number, so a second call gives a different ID.
		UniqueID = sNextUniqueID++;
	}
	
	public bool IsFishPiece
	{
		get
		{
			return (Obstacle == ObstacleType.Fish);
		}
	}
	
	public bool IsRockTrapsPiece
	{
		get
		{
			return (Obstacle == ObstacleType.RockTrap);
		}
	}
	
	public void Reinit()
	{
		// PieceMetadata.Teardown also clears IsInUse, so either path marks the metadata free.
		MetadataRef.IsInUse = false;
		
		ContainsLeaves			= false;
		ContainsFlourish		= false;
		ContainsObstacle		= false;
		ContainsSpeedHoop		= false;
		HasComeOnScreen  		= false;
		mHasReportedThemeChange = false;
	}
}
