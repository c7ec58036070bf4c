using UnityEngine;

public class BaddieSpawner : Singleton<BaddieSpawner>
{
	public enum BaddieTypes
	{
		None,
		Slug,
		Spider,
		SpiderHanging,
		Hornet,
		RedHornet,
		DualHornets,
		SpiderFalling
	}

	public const int MAX_NUMBER_OF_BADDIES = 2;
	public const int FIRST_BADDY_INDEX = 0;
	public const int SECOND_BADDY_INDEX = 1;
	private const float SPAWN_HEIGHT_FOR_FALLING_SPIDER = 730.0f;
	
	public float SpawnInterval = 5.0f;
	public int HornetSpawnChance = 20;
	public int DualHornetSpawnChance = 20;
	public int RedHornetMinSpawnChance = 5;
	public int RedHornetMaxSpawnChance = 30;

	public int SlugSpawnChance = 40;

	public int SpiderSpawnChance = 40;
	public int SpiderFallingSpawnChance = 40;
	public int SpiderHangingSpawnChance = 20;
	
	private GameObject[] mActiveBaddie = new GameObject[MAX_NUMBER_OF_BADDIES];
	
	private float mSpawnTimer = 0.0f;
	private float mSpawnPos = 0.0f;
	private bool mIsCaveEntrance = false;
	private bool mForceSpawn = false;

	private bool mTwoSlugs = false;
	private bool mTwoSpiders = false;
	private bool mTwoSpiderHangings = false;
	private bool mTwoHornets = false;
	private bool mTwoRedHornets = false;
	private BaddieTypes mLastBaddie = BaddieTypes.None;
	
	public override void Awake()
	{
		EventsEngine.OnLevelRestarted += OnLevelRestarted;
		base.Awake();
	}

	private void OnDestroy()
	{
		EventsEngine.OnLevelRestarted -= OnLevelRestarted;
	}

	private void OnLevelRestarted()
	{
		mSpawnTimer = 0.0f;
		mTwoSlugs = false;
		mTwoSpiders = false;
		mTwoSpiderHangings = false;
		mTwoHornets = false;
		mTwoRedHornets = false;
		mLastBaddie = BaddieTypes.None;
		mForceSpawn = false;
		mIsCaveEntrance = false;
	}

	private int GetRedHornetSpawnChance()
	{
		return RedHornetMinSpawnChance + Mathf.CeilToInt((RedHornetMaxSpawnChance - RedHornetMinSpawnChance) * Singleton<GameController>.Instance.PointAlongTrackSpeedCurve);
	}


	private bool AreAnyBaddiesActiveInHierarchy()
	{
		for (int i = FIRST_BADDY_INDEX; i < MAX_NUMBER_OF_BADDIES; ++i)
		{
			if (mActiveBaddie[i] != null && mActiveBaddie[i].activeInHierarchy)
			{
				return true;
			}
		}

		return false;
	}

	public int GetBaddyIndex(int instanceID)
	{
		for (int i = 0; i < MAX_NUMBER_OF_BADDIES; ++i)
		{
			if (mActiveBaddie[i] && mActiveBaddie[i].GetInstanceID() == instanceID)
			{
				return i;
			}
		}

		return -1;
	}

	// Update is called once per frame
	void Update()
	{
		if (Singleton<StateManager>.Instance != null && Singleton<StateManager>.Instance.State == StateManager.States.Game && 
			!AreAnyBaddiesActiveInHierarchy() && Singleton<TutorialController>.Instance.DoneFlightTutorial && !Singleton<LevelController>.Instance.KiteActive)
		{
			if (!mIsCaveEntrance)
			{
				// As we are in the entrance to a cavern, we should spawn ourselves a Spider
				if (Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.Theme == PieceTheme.Transition_Countryside_To_Cave ||
					Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.Theme == PieceTheme.Transition_Forest_To_Cave)
				{
					mIsCaveEntrance = true;
					mForceSpawn = (Random.Range(0, 100) <= 70);
				}
			}
			else
			{		
				// We are no longer in a cavern
				if (Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.Theme != PieceTheme.Transition_Countryside_To_Cave &&
					Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.Theme != PieceTheme.Transition_Forest_To_Cave)
				{
					mIsCaveEntrance = false;
				}
			}
		
			mSpawnTimer += Time.deltaTime;
			
			if (mSpawnTimer >= SpawnInterval || mForceSpawn)
			{
				mSpawnPos = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width + 500;
								
				Piece pieceRef = Singleton<LevelController>.Instance.GetPieceAtPosition(mSpawnPos);
				
				// Baddies can't spawn in transition pieces
				if (pieceRef == null || pieceRef.Theme == PieceTheme.Transition_Countryside_To_Cave ||
					pieceRef.Theme == PieceTheme.Transition_Forest_To_Cave || pieceRef.IsSpikes || pieceRef.ContainsObstacle)
				{
					return;
				}

				Piece pieceSwitch = Singleton<LevelController>.Instance.GetPieceAtPosition(Singleton<GameController>.Instance.Switch.transform.position.x);
				if (pieceSwitch == null) return;

				bool isWaterAhead = pieceRef.IsWater;
				bool isWaterNear = pieceSwitch.IsWater;
				bool nearPieceSpikes = pieceSwitch.IsSpikes;
				bool isTheCaves = (pieceRef.Theme == PieceTheme.TheCaves);
				
				// Baddies can't spawn on rock traps pieces or signs for rock traps.
				// Check includes the piece before, although it should be rare.
				bool rockTrapSoon = pieceSwitch.IsRockTrapsPiece || pieceRef.IsRockTrapsPiece ||
				                    pieceRef.SignType == SignPieceType.RockTraps || pieceSwitch.SignType == SignPieceType.RockTraps;
				
				bool performingSpeedHoop = Singleton<GameController>.Instance.PerformingSpeedHoop;
				
				int totalSpawnChance = HornetSpawnChance + DualHornetSpawnChance + GetRedHornetSpawnChance() +
									   SlugSpawnChance + SpiderSpawnChance + SpiderHangingSpawnChance + SpiderFallingSpawnChance;
				
				int spawnThisBaddie =
					(Singleton<TutorialController>.Instance.DoneShootTutorial ? UnityEngine.Random.Range(0, totalSpawnChance)
                                                       : (SlugSpawnChance + SpiderSpawnChance + SpiderHangingSpawnChance + SpiderFallingSpawnChance + HornetSpawnChance));

				int cumulativeChance = 0;
				bool spawned = false;
				
				if (spawnThisBaddie <= (cumulativeChance += SlugSpawnChance))
				{
					if (!isWaterAhead || (pieceRef != null && pieceRef.SlugSpawnLocations.Count > 0))
					{
						if (!mTwoSlugs)
						{
							mActiveBaddie[0] = GOPool.Instance.PopDisabled("Slug");
							
							mTwoSlugs = (mLastBaddie == BaddieTypes.Slug ? true : false);
							mTwoSpiders = false;
							mTwoSpiderHangings = false;
							mTwoHornets = false;
							mTwoRedHornets = false;
							mLastBaddie = BaddieTypes.Slug;
							
							float spawnYPos = Singleton<GameController>.Instance.DefaultFloorPos;

							if (pieceRef != null && pieceRef.SlugSpawnLocations.Count > 0)
							{
								int randIdx = Random.Range(0, pieceRef.SlugSpawnLocations.Count);
								spawnYPos = pieceRef.SlugSpawnLocations[randIdx].transform.position.y;
								mSpawnPos = pieceRef.SlugSpawnLocations[randIdx].transform.position.x;
								
								// SlugSpawnLocations are roughly placed and may not all lie outside the screen
								// make sure that the spawn happens outside of the camera but is in the air
								if (mSpawnPos < Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width)
								{
									bool foundPos = false;
									
									for (int i = 0; i < pieceRef.SlugSpawnLocations.Count; ++i)
									{
										if (pieceRef.SlugSpawnLocations[i].transform.position.x > Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width)
										{
											spawnYPos = pieceRef.SlugSpawnLocations[i].transform.position.y;
											mSpawnPos = pieceRef.SlugSpawnLocations[i].transform.position.x;
											foundPos = true;
											break;
										}
									}
									
									if (!foundPos)
									{
										// Give up in trying to spawn a slug in this spot
										return;
									}
								}
							}
							
							mActiveBaddie[0].transform.position =
								new Vector3(mSpawnPos, spawnYPos, Singleton<LevelController>.Instance.Gameplay.From);
		
							mActiveBaddie[0].SetActive(true);
							
							mSpawnTimer = 0;
							
							// Inform the switch that the baddie is out of the way
							Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
							
							spawned = true;
						}
					}
					// SpawnMissed: falls back to the next spider type
				}

				if (!spawned && spawnThisBaddie <= (cumulativeChance += SpiderSpawnChance) && !mTwoSpiders)
				{
					// Large Spiders can't be on water
					if (!isWaterAhead || isTheCaves)
					{
						// Large spiders can't be on cleared water pieces, unless they are the caves
						if (!isWaterNear || isTheCaves)
						{
							if (!nearPieceSpikes)
							{
								bool spawnUpsideDown = isTheCaves && ((Random.Range(0, 2) == 1) || isWaterAhead);
	
								// Disable upside down spiders when spawning divides a {Signage + ThemeTransition} from action
								if (spawnUpsideDown)
								{
									if (Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.IsThemeTransition  ||
										Singleton<LevelController>.Instance.ActivePieces[1].PieceRef.IsThemeTransition ||
										pieceRef.IsThemeTransition)
									{
										spawnUpsideDown = false;
									}
								}
	
								// If we spawn a normal spider on a water piece (Cavern), abort the spawn
								if (!spawnUpsideDown && isWaterAhead)
									return;
								
								mActiveBaddie[0] = GOPool.Instance.PopDisabled("SpiderLarge");
								
								Spider spider = mActiveBaddie[0].GetComponent<Spider>();
								spider.IsUpsideDown = spawnUpsideDown;
								
								mTwoSpiders = (mLastBaddie == BaddieTypes.Spider ? true : false);
								mTwoSpiderHangings = false;
								mTwoSlugs = false;
								mTwoHornets = false;
								mTwoRedHornets = false;
								mLastBaddie = BaddieTypes.Spider;
							
								// NOTE: the clean room spider spawn mechanism depends on the orientation of the spider
								float baseYPos = (spawnUpsideDown ? Singleton<GameController>.Instance.CeilingHeight +
									((BoxCollider)mActiveBaddie[0].collider).size.y * mActiveBaddie[0].transform.localScale.y :
									Singleton<GameController>.Instance.DefaultFloorPos);

								// NOTE: turns out that this code sets a 'temporary Euler Angle Z' on the rotation, which can't be set
								//       for rotations in Quaternions
								Quaternion spiderRotation = mActiveBaddie[0].transform.rotation;
								spiderRotation.eulerAngles = (spawnUpsideDown ? new Vector3(spiderRotation.eulerAngles.x, spiderRotation.eulerAngles.y, 180) :
									new Vector3(spiderRotation.eulerAngles.x, spiderRotation.eulerAngles.y, 0));
								
								mActiveBaddie[0].SetActive(true);
								mActiveBaddie[0].transform.rotation = spiderRotation;
								mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, baseYPos, Singleton<LevelController>.Instance.Gameplay.From);

								mSpawnTimer = 0;
								
								// Inform the switch that the baddie is out of the way
								Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
								
								spawned = true;
							}
						}
					}
					// SpawnMissed: falls back to the next spider type
				}
				
				if (!spawned)
				{
					// Falling spiders only spawn in caves
					if (spawnThisBaddie <= (cumulativeChance += SpiderFallingSpawnChance) && !mTwoSpiders && isTheCaves && !isWaterAhead)
					{
						mActiveBaddie[0] = GOPool.Instance.PopDisabled("SpiderLargeFalling");
						
						mTwoSpiders = (mLastBaddie == BaddieTypes.Spider ? true : false);
						mTwoSpiderHangings = false;
						mTwoSlugs = false;
						mTwoHornets = false;
						mTwoRedHornets = false;
						mLastBaddie = BaddieTypes.Spider;
							
						float yBasePos = Singleton<GameController>.Instance.CeilingPercentage * SPAWN_HEIGHT_FOR_FALLING_SPIDER;

						// NOTE: turns out that this code sets a 'temporary Euler Angle Z' on the rotation, which can't be set
						//       for rotations in Quaternions
						Quaternion spiderRotation = mActiveBaddie[0].transform.rotation;
						spiderRotation.eulerAngles = new Vector3(180, spiderRotation.eulerAngles.y, 0);
						
						mActiveBaddie[0].transform.rotation = spiderRotation;
						mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, yBasePos, Singleton<LevelController>.Instance.Gameplay.From);
						mActiveBaddie[0].SetActive(true);

						mSpawnTimer = 0;
		
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
					}
					// Do not spawn hanging spiders on more than two succeeding pieces
					else if (spawnThisBaddie <= (cumulativeChance += SpiderHangingSpawnChance) && !nearPieceSpikes && !mTwoSpiderHangings && !performingSpeedHoop && !rockTrapSoon)
					{
						mActiveBaddie[0] = GOPool.Instance.PopDisabled("SpiderHanging");
						
						mTwoSpiderHangings = (mLastBaddie == BaddieTypes.SpiderHanging ? true : false);
						mTwoSpiders = false;
						mTwoSlugs = false;
						mTwoHornets = false;
						mTwoRedHornets = false;
						mLastBaddie = BaddieTypes.SpiderHanging;
						
						// Spider hanging should spawn higher up where the player switch is a fraction of
						// the screen height depending on the screen height, not defined to be always half the player switch
						mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.5f, -15.0f);
	
						mActiveBaddie[0].SetActive(true);

						mSpawnTimer = 0;
							
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
					}
					else if ((spawnThisBaddie <= (cumulativeChance += HornetSpawnChance)) && !nearPieceSpikes && !mTwoHornets && !performingSpeedHoop && !rockTrapSoon)
					{
						mActiveBaddie[0] = GOPool.Instance.PopDisabled("Hornet");
						
						mTwoHornets = (mLastBaddie == BaddieTypes.Hornet || mLastBaddie == BaddieTypes.DualHornets ? true : false);
						mTwoRedHornets = false;
						mTwoSpiders = false;
						mTwoSpiderHangings = false;
						mTwoSlugs = false;
						mLastBaddie = BaddieTypes.Hornet;
						
						mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.6f, Singleton<LevelController>.Instance.Gameplay.From);

						mActiveBaddie[0].SetActive(true);

						mSpawnTimer = 0;
			
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
							
						if (!Singleton<TutorialController>.Instance.DoneShootTutorial)
						{
							Singleton<TutorialController>.Instance.StartShootTutorial();
						}
					}
					else if (spawnThisBaddie <= (cumulativeChance += GetRedHornetSpawnChance()) && !nearPieceSpikes && !mTwoRedHornets && !rockTrapSoon && !performingSpeedHoop)
					{
						mActiveBaddie[0] = GOPool.Instance.PopDisabled("RedHornet");
						
						mTwoRedHornets = (mLastBaddie == BaddieTypes.RedHornet ? true : false);
						mTwoHornets = false;
						mTwoSpiders = false;
						mTwoSpiderHangings = false;
						mTwoSlugs = false;
						mLastBaddie = BaddieTypes.RedHornet;
						
						mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.6f, Singleton<LevelController>.Instance.Gameplay.From);

						mActiveBaddie[0].SetActive(true);

						mSpawnTimer = 0;
			
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
					}
					
					// Duel hornets spawn at the same time
					else if (spawnThisBaddie <= (cumulativeChance += DualHornetSpawnChance) && !nearPieceSpikes && !mTwoHornets && !performingSpeedHoop && !rockTrapSoon)
					{
						mTwoHornets = (mLastBaddie == BaddieTypes.Hornet || mLastBaddie == BaddieTypes.DualHornets ? true : false);
						mTwoRedHornets = false;
						mTwoSpiders = false;
						mTwoSpiderHangings = false;
						mTwoSlugs = false;
						mLastBaddie = BaddieTypes.DualHornets;
						
						mActiveBaddie[0] = GOPool.Instance.PopDisabled("Hornet");
						mActiveBaddie[0].transform.position = new Vector3(mSpawnPos, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.4f, Singleton<LevelController>.Instance.Gameplay.From);
		
						mActiveBaddie[0].SetActive(true);
		
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[0]);
						
						// Get the second hornet into a good spawning position now
						float secondSpawnX = mSpawnPos + 30.0f;
						
						mActiveBaddie[1] = GOPool.Instance.PopDisabled("Hornet");
						mActiveBaddie[1].transform.position = new Vector3(secondSpawnX, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height * 0.7f, Singleton<LevelController>.Instance.Gameplay.From);
		
						mActiveBaddie[1].SetActive(true);
		
						// Inform the switch that the baddie is out of the way
						Singleton<GameController>.Instance.Switch.RemoveCollidingObject(mActiveBaddie[1]);
						
						mSpawnTimer = 0;
					}
				}
			}
			
			if (AreAnyBaddiesActiveInHierarchy())
				mForceSpawn = false;
		}
	}

	public GameObject GetActiveBaddie(int which)
	{
		return mActiveBaddie[which];
	}
}
