/*
 * Streams the level as a chain of modular floor pieces and per-layer parallaxed background
 * objects, placing each new one after the last one. A restart tears everything down, picks a
 * starting theme, builds fresh roots, and preloads pieces and parallax objects; when a piece or
 * object reports it is finished, a replacement is loaded at the end of the chain. Piece choice
 * runs from LoadNextPiece into PickNextPiece: allowed floor types come from the previous piece,
 * PickNextTheme advances the spawning theme after ThemeSwitchDistance, and candidates are filtered
 * by favour flags, kite state and a floor-transition counter. After each non-preloaded piece is
 * placed, a kite, trap or pickup spawner is tried in a fixed order. SpawningCurrentTheme changes
 * as pieces spawn, while CurrentTheme changes only when ThemeHasAppeared is called.
 */
using P31.Extensions;
using System.Collections.Generic;
using UnityEngine;

public class LevelController : Singleton<LevelController> {
 /// <summary>
 /// Starting x for the first piece and for the first object of each parallax layer during the
 /// build, and the value the distance counters reset to.
 /// </summary>
 public const float kParallaxStartPosition = -25f;
 /// <summary>
 /// Amount pulled back from the end of the previous piece so neighbours overlap; caves and the two
 /// cave-bound transition themes use the cave value.
 /// </summary>
 public float PieceOverlapBuffer = 50f, CavePieceOverlapBuffer = 5f;
 [Range(1, 30000)]
 public float ThemeSwitchDistance = 10000f;
 [Range(1f, 10f)]
 public float MinimumContiguousFloorTypes = 2;
 public int PreloadedPieces = 4;
 [Range(1, 4)]
 public int PreloadedParallaxedObjects = 4;
 public PieceTheme StartingTheme = PieceTheme.TheCountryside;
 /// <summary>
 /// Scratch list of floor types the next piece may use; cleared and refilled on each LoadNextPiece
 /// call.
 /// </summary>
 private List<FloorType> mValidNextFloorTypes = new List<FloorType>(16);
 /// <summary>
 /// Scratch list of candidate pieces for one floor type in the spawning theme; refilled on each
 /// PickNextPiece call.
 /// </summary>
 private List<PieceMetadata> mThemeSeperatedFloorTypePieces = new List<PieceMetadata>();
 private PieceMetadata mLastSpawnedPiece = null;
 private Transform mModularPiecesRoot = null, mParallaxedObjectsRoot = null;
 /// <summary>
 /// mPreviousTheme pairs with CurrentTheme for the fog transition; mSpawningPreviousTheme holds the
 /// theme left at the most recent PickNextTheme call.
 /// </summary>
 private PieceTheme mPreviousTheme, mSpawningPreviousTheme;
 private bool mSpawningIsTransitioningTheme;
 /// <summary>
 /// mModularPieceDistance starts at kParallaxStartPosition and adds the full width of each spawned
 /// piece; mLastThemeSwitchDistance records its value at the last switch.
 /// </summary>
 private float mModularPieceDistance = kParallaxStartPosition, mScreenWidth, mLastThemeSwitchDistance;
 /// <summary>
 /// Set once the spawning theme has left countryside or forest; when both are set and caves are
 /// then left, the sky advances and both flags clear.
 /// </summary>
 private bool mHasPassedThroughTheCountryside, mHasPassedThroughTheForest;
 private int mPiecesSinceLastFloorTransition;
 /// <summary>
 /// Indexed by (int)ParallaxLayer, with one slot for each of the five layer values.
 /// </summary>
 private float[] mParallaxedObjectDistances = new float[5];
 private ParallaxedObjectMetadata[] mLastSpawnedParallaxedObjects = new ParallaxedObjectMetadata[5] { null, null, null, null, null };
 private Transform[] mParallaxedObjectsLayerRoots = new Transform[5] { null, null, null, null, null };
 private bool mHasLevelInitialised;

 /// <summary>
 /// Theme currently shown; it changes only through ThemeHasAppeared.
 /// </summary>
 public PieceTheme CurrentTheme {
  get;
  private set;
 }

 /// <summary>
 /// Theme used to choose new pieces; PickNextTheme changes it at spawn time, so it can differ from
 /// CurrentTheme.
 /// </summary>
 public PieceTheme SpawningCurrentTheme {
  get;
  private set;
 }

 public List<PieceMetadata> ActivePieces {
  get;
  private set;
 }

 public List<ParallaxedObjectMetadata> ActiveParallaxedObjects {
  get;
  private set;
 }

 public Fog FogRef;

 public bool FavourFriendPiece {
  get;
  set;
 }

 /// <summary>
 /// While true, PickNextPiece accepts only fish-obstacle pieces; it is set when a fish sign piece
 /// is chosen and cleared when a fish piece is chosen.
 /// </summary>
 public bool mFavourFishPiece {
  get;
  private set;
 }

 /// <summary>
 /// Rock-trap counterpart of mFavourFishPiece, set by a rock-trap sign piece and cleared by a
 /// rock-traps piece.
 /// </summary>
 public bool mFavourRockTrapsPiece {
  get;
  private set;
 }

 private bool mLastPieceHadFish, mLastPieceHadRockTrap;
 /// <summary>
 /// Times at which the last fish or rock-trap sign piece was chosen; once both are
 /// ObstacleSpawnFrequency seconds old, PickNextPiece moves a sign-related candidate to the front.
 /// </summary>
 private float mFishLastSpawnedTime = 0f, mRockTrapLastSpawnedTime = 0f;
 public bool KiteActive;
 /// <summary>
 /// mCanSpawnKite is set by PickNextPiece when the chosen piece can carry the kite; mSpawnedKite
 /// blocks further kite placement until the next restart.
 /// </summary>
 private bool mCanSpawnKite, mSpawnedKite;
 public bool FriendPieceActive;
 /// <summary>
 /// Per-layer settings: From and To give the z range, and the per-theme min and max values give the
 /// gap between parallax objects.
 /// </summary>
 public LayerRange Sky;
 public LayerRange Background3;
 public LayerRange Fog2;
 public LayerRange Background2;
 public LayerRange Background1;
 public LayerRange Fog1;
 public LayerRange GameplayBackground;
 public LayerRange Gameplay;
 public LayerRange GameplayForeground;
 public LayerRange Foreground;
 public bool ThemeLocked = false;

 /// <summary>
 /// The active lists must exist before OnLevelRestarted runs, because it iterates them; the cached
 /// screen width becomes the minimum spawn x for parallax objects once the build is done.
 /// </summary>
 public override void Awake() {
  base.Awake();
  EventsEngine.OnLevelRestarted += OnLevelRestarted;
  EventsEngine.OnLevelStarted += OnLevelStarted;
  ActivePieces = new List<PieceMetadata>();
  ActiveParallaxedObjects = new List<ParallaxedObjectMetadata>();
  this.mScreenWidth = Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width;
  OnLevelRestarted();
 }

 /// <summary>
 /// Unsubscribes so the static events stop calling into a destroyed controller.
 /// </summary>
 void OnDestroy() {
  EventsEngine.OnLevelRestarted -= OnLevelRestarted;
  EventsEngine.OnLevelStarted -= OnLevelStarted;
 }

 /// <summary>
 /// Resets all spawn state and rebuilds the level; Awake also calls it for the first build.
 /// </summary>
 private void OnLevelRestarted() {
  // Cleared during the build so parallax objects start from kParallaxStartPosition rather than the
  // screen width, and the Background2 inversion rule is skipped.
  this.mHasLevelInitialised = false;
  this.mSpawnedKite = false;
  this.KiteActive = false;
  this.mCanSpawnKite = false;
  ThemeLocked = false;
  // Each piece and object is reinitialised and torn down before its list is cleared; null entries
  // are skipped.
  for (int i = 0, c = ActivePieces.Count; i < c; i++) {
   if (ActivePieces[i]) {
    ActivePieces[i].PieceRef.Reinit();
    ActivePieces[i].Teardown();
   }
  }
  ActivePieces.Clear();
  mLastSpawnedPiece = null;
  for (int i = 0, c = ActiveParallaxedObjects.Count; i < c; i++) {
   if (ActiveParallaxedObjects[i]) {
    ActiveParallaxedObjects[i].PORef.Reinit();
    ActiveParallaxedObjects[i].Teardown();
   }
  }
  ActiveParallaxedObjects.Clear();
  for (int i = 0, c = this.mLastSpawnedParallaxedObjects.Length; i < c; i++) {
   this.mLastSpawnedParallaxedObjects[i] = null;
  }
  // Destroys the old roots and everything under them; new roots are created further down.
  foreach (Transform child in transform) {
   Destroy(child.gameObject);
  }
  this.mModularPieceDistance = kParallaxStartPosition;
  for (int i = 0; i < mParallaxedObjectDistances.Length; i++) {
   mParallaxedObjectDistances[i] = kParallaxStartPosition;
  }
  // Unless caves are set as the starting theme, each restart overwrites StartingTheme with
  // countryside or forest at even odds.
  if (StartingTheme != PieceTheme.TheCaves) {
   StartingTheme = Random.Range(0, 2) == 0 ? PieceTheme.TheCountryside : PieceTheme.TheForest;
  }
  CurrentTheme = StartingTheme;
  mPreviousTheme = StartingTheme;
  SpawningCurrentTheme = StartingTheme;
  mSpawningPreviousTheme = StartingTheme;
  this.mHasPassedThroughTheCountryside = false;
  this.mHasPassedThroughTheForest = false;
  this.mPiecesSinceLastFloorTransition = 0;
  this.FavourFriendPiece = false;
  this.mFavourFishPiece = false;
  this.mFavourRockTrapsPiece = false;
  this.mFishLastSpawnedTime = Time.time;
  this.mRockTrapLastSpawnedTime = Time.time;
  this.mSpawningIsTransitioningTheme = false;
  this.mLastThemeSwitchDistance = 0f;
  this.mValidNextFloorTypes.Clear();
  this.mThemeSeperatedFloorTypePieces.Clear();
  Singleton<SkyController>.Instance.SwitchSkyTo((SkyController.SkyType) Random.Range(0, 3)); // There are 3 skies.
  if (FogRef) {
   FogRef.Reset();
  }

  this.mModularPiecesRoot = new GameObject("Modular Pieces").transform;
  this.mModularPiecesRoot.parent = transform;
  this.mParallaxedObjectsRoot = new GameObject("Parallaxed Objects").transform;
  this.mParallaxedObjectsRoot.parent = transform;
  // The loop starts at 1, so layer value 0 gets no root, and each of the other four gets a child
  // root named after its enum value.
  for (int i = 1; i < mParallaxedObjectsLayerRoots.Length; i++) {
   this.mParallaxedObjectsLayerRoots[i] = new GameObject(((ParallaxLayer) i).ToString()).transform;
   this.mParallaxedObjectsLayerRoots[i].parent = this.mParallaxedObjectsRoot;
  }
  // Preloaded pieces run in a row from kParallaxStartPosition; with the default of 4 they get
  // indices 0 to 3, and only index 0 receives the fixed opening piece.
  for (int i = 0; i < this.PreloadedPieces; i++) {
   LoadNextPiece(true, i);
  }
  // Background3 and Background1 are always preloaded; Background2 is skipped on low-end devices
  // unless a holiday theme is active; Foreground is not preloaded.
  InitialiseParallaxLayer(Background3);
  InitialiseParallaxLayer(Background1);
  if (!BootLoader.sLowEnd || BootLoader.sLowEnd && Holidays.Instance.HolidayTheme != Holidays.HolidayThemes.None) {
   InitialiseParallaxLayer(Background2);
  }
  Singleton<SoundManager>.Instance.OnThemeChange(CurrentTheme);
  // From here on, NextPositionForParallaxLayer uses the screen width as its minimum x.
  this.mHasLevelInitialised = true;
 }

 /// <summary>
 /// Drops any friend-piece request made before the level started.
 /// </summary>
 private void OnLevelStarted() {
  FavourFriendPiece = false;
 }

 /// <summary>
 /// Only the first object of a layer is kept upright; later ones may be inverted at random.
 /// </summary>
 private void InitialiseParallaxLayer(LayerRange layer) {
  for (int i = 0; i < PreloadedParallaxedObjects; i++) {
   LoadNextParallaxedObject(layer, i == 0);
  }
 }

 /// <summary>
 /// Entry used when a piece finishes, so it is never a preload.
 /// </summary>
 private void LoadNextPiece() {
  this.LoadNextPiece(false, 0);
 }

 private void LoadNextPiece(bool isPreloader, int preloadIndex) {
  // While a transition is in progress every call switches again, so a transition theme lasts for
  // one spawned piece: one call enters it and the next moves on to its destination. Otherwise a
  // switch needs ThemeSwitchDistance of travel, a last piece that allows leaving its theme, and no
  // lock. Example: with 10000 and the last switch at 0, the first call made once the distance
  // reaches 10020 switches.
  if (mSpawningIsTransitioningTheme || (mModularPieceDistance - this.mLastThemeSwitchDistance >= this.ThemeSwitchDistance && this.mLastSpawnedPiece.PieceRef.CanTransitionThemesFrom && !ThemeLocked)) {
   this.mLastThemeSwitchDistance = this.mModularPieceDistance;
   this.PickNextTheme();
   // These flags record the theme just left, not the new one.
   this.mHasPassedThroughTheCountryside |= this.mSpawningPreviousTheme == PieceTheme.TheCountryside;
   this.mHasPassedThroughTheForest |= this.mSpawningPreviousTheme == PieceTheme.TheForest;
   // The sky moves on only when caves are left after both countryside and forest have been left
   // since the last sky change.
   if (this.mSpawningPreviousTheme == PieceTheme.TheCaves && this.mHasPassedThroughTheCountryside && this.mHasPassedThroughTheForest) {
    Singleton<SkyController>.Instance.NextSky();
    this.mHasPassedThroughTheCountryside = false;
    this.mHasPassedThroughTheForest = false;
   }
  }
  this.mValidNextFloorTypes.Clear();
  // Allowed floors come from the previous piece; the very first piece uses Grass for countryside
  // and Path for caves or forest.
  if (this.mLastSpawnedPiece) {
   this.mValidNextFloorTypes.AddRange(this.mLastSpawnedPiece.PieceRef.ValidNextFloorTypes);
  } else {
   switch (StartingTheme) {
   case PieceTheme.TheCountryside:
    mValidNextFloorTypes.Add(FloorType.Grass);
    break;
   case PieceTheme.TheCaves:
   case PieceTheme.TheForest:
    mValidNextFloorTypes.Add(FloorType.Path);
    break;
   }
  }
  // When there is a choice, preloaded pieces keep only Lake, Grass_To_Path, Path and
  // Path_To_Grass, falling back to the last piece's own floor if none remain.
  if (isPreloader) {
   if (this.mValidNextFloorTypes.Count > 1) {
    for (int i = this.mValidNextFloorTypes.Count - 1; i >= 0; i--) {
     if (this.mValidNextFloorTypes[i] != FloorType.Lake && this.mValidNextFloorTypes[i] != FloorType.Grass_To_Path &&
       this.mValidNextFloorTypes[i] != FloorType.Path && this.mValidNextFloorTypes[i] != FloorType.Path_To_Grass) {
      this.mValidNextFloorTypes.RemoveAt(i);
     }
    }
    if (this.mValidNextFloorTypes.Count == 0) {
     this.mValidNextFloorTypes.Add(this.mLastSpawnedPiece.PieceRef.Floor);
    }
   }
  } else {
   // A single-entry list is never filtered, and an emptied list falls back to the last piece's
   // floor.
   if (this.mPiecesSinceLastFloorTransition >= this.MinimumContiguousFloorTypes && this.mValidNextFloorTypes.Count > 1 && !this.mFavourFishPiece && !this.mFavourRockTrapsPiece) {
    for (int i = this.mValidNextFloorTypes.Count - 1; i >= 0; i--) {
     if (this.mValidNextFloorTypes[i] == FloorType.Lake || this.mValidNextFloorTypes[i] == FloorType.Path || this.mValidNextFloorTypes[i] == FloorType.Water ||
       this.mValidNextFloorTypes[i] == FloorType.CaveSpikes) {
      this.mValidNextFloorTypes.RemoveAt(i);
     }
    }
    if (this.mValidNextFloorTypes.Count == 0) {
     this.mValidNextFloorTypes.Add(this.mLastSpawnedPiece.PieceRef.Floor);
    }
   }
  }
  // Floor types are tried in random order, and the first one that yields a piece wins.
  this.mValidNextFloorTypes.Shuffle();
  PieceMetadata newPiece = null;
  foreach (FloorType floorType in mValidNextFloorTypes) {
   newPiece = PickNextPiece(floorType, isPreloader, preloadIndex);
   if (newPiece != null) {
    break;
   }
  }
  // With no candidate, only a warning is logged; mLastSpawnedPiece and the distance stay
  // unchanged, so the next call continues from the same piece.
  if (newPiece == null) {
   Debug.LogWarning("Valid Floor Types:");
   foreach (FloorType floorType in mValidNextFloorTypes) {
    Debug.LogWarning("\t\t" + floorType);
   }
   Debug.LogWarning("Current Spawning Theme: " + SpawningCurrentTheme);
   Debug.LogWarning(new System.Exception(string.Format("Unable to find a valid next piece for {0} in the {1} theme.", this.mLastSpawnedPiece ? this.mLastSpawnedPiece.PieceRef.Floor.ToString() : StartingTheme.ToString(), this.SpawningCurrentTheme.ToString())));
   return;
  }
  newPiece.gameObject.SetActive(true);
  newPiece.Setup(this.mModularPiecesRoot);
  this.ActivePieces.Add(newPiece);
  // x is the previous start plus its width, minus the overlap and DeltaTrackSpeed. Example:
  // previous piece at 100, width 800, non-cave overlap 50, delta 3 gives 847. The first piece sits
  // at -25.
  float x = kParallaxStartPosition;
  if (this.mLastSpawnedPiece != null) {
   x = this.mLastSpawnedPiece.transform.position.x + this.mLastSpawnedPiece.PieceRef.Width;
   if (this.mLastSpawnedPiece.PieceRef.Theme == PieceTheme.TheCaves ||
     this.mLastSpawnedPiece.PieceRef.Theme == PieceTheme.Transition_Countryside_To_Cave ||
     this.mLastSpawnedPiece.PieceRef.Theme == PieceTheme.Transition_Forest_To_Cave) {
    x -= this.CavePieceOverlapBuffer;
   } else {
    x -= this.PieceOverlapBuffer;
   }
   x -= GameController.Instance.DeltaTrackSpeed;
  }
  newPiece.transform.position = new Vector3(x, 0, GameplayBackground.From);
  this.mLastSpawnedPiece = newPiece;
  // The full width is added, with no overlap subtracted, so the theme-switch check uses summed
  // widths.
  mModularPieceDistance += newPiece.PieceRef.Width;
  // Preloaded pieces get no kite, obstacle or pickup.
  if (isPreloader) {
   return;
  }
  // Pickups are held back while a kite is active or before the tutorial is complete.
  bool canSpawnFood = !isPreloader && !this.KiteActive && TutorialController.Instance.IsTutorialComplete();
  // Pickups go at the piece's start x, 100 above the default floor height, at z -50.
  Vector3 pickupSpawnPos = new Vector3(x, GameController.Instance.DefaultFloorPos + 100f, -50f);
  // Branches are tried in order and only the first that applies acts; a spawner's Spawn returning
  // false lets the chain move on to the next one.
  if (this.KiteActive && this.mCanSpawnKite) {
   mCanSpawnKite = false;
   mSpawnedKite = true;
   KiteSpawner.Instance.Spawn(pickupSpawnPos, false, false);
  } else if (newPiece.PieceRef.IsFriendPiece) {
   // ContainsObstacle becomes mLastPieceHadRockTrap below, so the next piece skips flourishes,
   // hoops and a pending kite.
   newPiece.PieceRef.ContainsObstacle = true;
   FriendPieceActive = true;
  } else if (newPiece.PieceRef.Obstacle == ObstacleType.RockTrap) {
   // On a ManualPlacement piece the traps are already placed, so only the flag is set.
   if (!newPiece.PieceRef.ManualPlacement) {
    TrapSpawner.Instance.SpawnRockTraps(x, newPiece.transform);
   }
   newPiece.PieceRef.ContainsObstacle = true;
  } else if (newPiece.PieceRef.Obstacle == ObstacleType.Fish) {
   if (!newPiece.PieceRef.ManualPlacement) {
    TrapSpawner.Instance.SpawnFish(x);
   }
   newPiece.PieceRef.ContainsObstacle = true;
   if (FishSet.Instance) {
    FishSet.Instance.FinishSet();
   }
  } else if (canSpawnFood && Keyspawner.Instance.Spawn(pickupSpawnPos, false, false)) {
  } else if (canSpawnFood && AmmoSpawner.Instance.Spawn(pickupSpawnPos, false, false)) {
  } else if (canSpawnFood && MysteryBoxSpawner.Instance.Spawn(pickupSpawnPos, false, false)) {
  } else if (!newPiece.PieceRef.ContainsSpeedHoop && !GameController.Instance.PerformingSpeedHoop && !newPiece.PieceRef.ContainsObstacle && !newPiece.PieceRef.ContainsFish && !mLastPieceHadFish && !mLastPieceHadRockTrap && canSpawnFood && FlourishSpawner.Instance.Spawn(x)) {
   newPiece.PieceRef.ContainsFlourish = true;
  } else if (!newPiece.PieceRef.ContainsObstacle && !GameController.Instance.PerformingSpeedHoop && !newPiece.PieceRef.ContainsFlourish && !newPiece.PieceRef.ContainsFish && !mLastPieceHadFish && !mLastPieceHadRockTrap && canSpawnFood && SpeedHoopSpawner.Instance.Spawn(x)) {
   newPiece.PieceRef.ContainsSpeedHoop = true;
  } else if (newPiece.PieceRef.SignType != SignPieceType.Fish && !newPiece.PieceRef.ContainsFish && !mLastPieceHadFish && LightOrbSpawner.Instance.Spawn(x)) {
    
  }
  // Read by the next call to keep hazards apart from kites, flourishes, hoops and orbs.
  mLastPieceHadFish = newPiece.PieceRef.ContainsFish;
  mLastPieceHadRockTrap = newPiece.PieceRef.ContainsObstacle;
 }

 /// <summary>
 /// Each finished piece is torn down, removed, and followed by a new piece at the end of the chain,
 /// unless no candidate is found.
 /// </summary>
 public void OnPieceFinished(PieceMetadata piece) {
  piece.Teardown();
  ActivePieces.Remove(piece);
  LoadNextPiece();
 }

 /// <summary>
 /// Linear search for the active piece whose span from x to x plus Width contains xPos; null if
 /// none. Where spans overlap, the earlier piece in spawn order wins.
 /// </summary>
 public Piece GetPieceAtPosition(float xPos) {
  for (int i = 0; i < ActivePieces.Count; i++) {
   if (ActivePieces[i].transform.position.x <= xPos &&
    ActivePieces[i].transform.position.x + ActivePieces[i].PieceRef.Width > xPos) {
    return ActivePieces[i].PieceRef;
   }
  }
  return null;
 }

 #region Pieces

 /// <summary>
 /// Measured in seconds against Time.time differences.
 /// </summary>
 public float ObstacleSpawnFrequency = 500f;
 /// <summary>
 /// Returns an unused piece with the given floor in the spawning theme, or null. Candidates are
 /// shuffled, transition pieces are moved first, one favoured piece may be copied to the front, and
 /// the first candidate passing every filter is taken; the counters and favour flags are then
 /// updated from it.
 /// </summary>
 private PieceMetadata PickNextPiece(FloorType floorType, bool isPreloader, int preloadIndex) {
  this.mThemeSeperatedFloorTypePieces.Clear();
  Singleton<PieceController>.Instance.GetFloorTypesForTheme(floorType, this.SpawningCurrentTheme, ref this.mThemeSeperatedFloorTypePieces);
  this.mThemeSeperatedFloorTypePieces.Shuffle();
  // Floor transition pieces sort ahead of the others; the order inside each group comes from the
  // shuffle and the sort.
  this.mThemeSeperatedFloorTypePieces.Sort(
    delegate(PieceMetadata a, PieceMetadata b) {
     return b.PieceRef.IsFloorTransitionPiece.CompareTo(a.PieceRef.IsFloorTransitionPiece);
    }
  );
  // No piece is favoured while a kite is still waiting to be placed.
  if (!KiteActive || mSpawnedKite) {
   if (mFavourFishPiece) {
    for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count; i++) {
     if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsFishPiece) {
      // Insert adds a second reference at index 0, so the favoured piece appears twice and is
      // checked first.
      mThemeSeperatedFloorTypePieces.Insert(0, mThemeSeperatedFloorTypePieces[i]);
      break;
     }
    }
   } else if (mFavourRockTrapsPiece) {
    for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count; i++) {
     if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsRockTrapsPiece) {
      mThemeSeperatedFloorTypePieces.Insert(0, mThemeSeperatedFloorTypePieces[i]);
      break;
     }
    }
   } else if (FavourFriendPiece && !FriendPieceActive && ActivePieces.LastItem().PieceRef.Theme != PieceTheme.TheCaves) {
    for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count; i++) {
     if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsFriendPiece) {
      mThemeSeperatedFloorTypePieces.Insert(0, mThemeSeperatedFloorTypePieces[i]);
      break;
     }
    }
   } else {
    // When both signs are overdue, the older kind is favoured. Example: fish 600 s ago, rock 520 s
    // ago, frequency 500 gives isFish. After a water piece, a sign piece of that kind goes first;
    // otherwise a water floor transition piece does.
    float timeSinceLastFishOrSign = Time.time - mFishLastSpawnedTime;
    float timeSinceLastRockTrapSign = Time.time - mRockTrapLastSpawnedTime;
    if (timeSinceLastFishOrSign >= ObstacleSpawnFrequency && timeSinceLastRockTrapSign >= ObstacleSpawnFrequency) {
     bool isFish = timeSinceLastFishOrSign > timeSinceLastRockTrapSign;
     for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count; i++) {
      if (ActivePieces.LastItem().PieceRef.IsWater) {
       if (mThemeSeperatedFloorTypePieces[i].PieceRef.SignType == (isFish ? SignPieceType.Fish : SignPieceType.RockTraps)) {
        mThemeSeperatedFloorTypePieces.Insert(0, mThemeSeperatedFloorTypePieces[i]);
        break;
       }
      } else {
       if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsFloorTransitionPiece && mThemeSeperatedFloorTypePieces[i].PieceRef.IsWater) {
        mThemeSeperatedFloorTypePieces.Insert(0, mThemeSeperatedFloorTypePieces[i]);
        break;
       }
      }
     }
    }
   }
  }
  PieceMetadata newPieceToSpawn = null;
  // The first preloaded piece is a fixed opening piece found by name for countryside or forest; in
  // other themes this branch chooses nothing.
  if (isPreloader && preloadIndex == 0) {
   if (SpawningCurrentTheme == PieceTheme.TheCountryside) {
    for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count && newPieceToSpawn == null; i++) {
     if(mThemeSeperatedFloorTypePieces[i].IsInUse) {
      continue;
     }
     if (mThemeSeperatedFloorTypePieces[i].name.Contains("Grass_07") || mThemeSeperatedFloorTypePieces[i].PieceRef.name.Contains("Path_07")) {
      newPieceToSpawn = mThemeSeperatedFloorTypePieces[i];
     }
    }
   } else if (SpawningCurrentTheme == PieceTheme.TheForest) {
    for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count && newPieceToSpawn == null; i++) {
     if (mThemeSeperatedFloorTypePieces[i].IsInUse) {
      continue;
     }
     if (mThemeSeperatedFloorTypePieces[i].name.Contains("Grass_05") || mThemeSeperatedFloorTypePieces[i].PieceRef.name.Contains("Path_05")) {
      newPieceToSpawn = mThemeSeperatedFloorTypePieces[i];
     }
    }
   }
  } else {
   // Filters run in order, and the first candidate that passes all of them is taken.
   for (int i = 0; i < mThemeSeperatedFloorTypePieces.Count && newPieceToSpawn == null; i++) {
    if(mThemeSeperatedFloorTypePieces[i].IsInUse) {
     continue;
    }
    // Example: with a minimum of 2 and a counter of 1, transition pieces are skipped unless a
    // theme transition or a fish or rock-trap favour is active.
    if (!mSpawningIsTransitioningTheme &&
     mThemeSeperatedFloorTypePieces[i].PieceRef.IsFloorTransitionPiece && mPiecesSinceLastFloorTransition < MinimumContiguousFloorTypes &&
     !mFavourFishPiece && !mFavourRockTrapsPiece) {
     continue;
    }
    // Each favour works both ways: with it only that obstacle type is accepted, and without it
    // that type is refused.
    if (mFavourFishPiece && mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle != ObstacleType.Fish) {
     continue;
    }
    if (!mFavourFishPiece && mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle == ObstacleType.Fish) {
     continue;
    }
    if (mFavourRockTrapsPiece && mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle != ObstacleType.RockTrap) {
     continue;
    }
    if (!mFavourRockTrapsPiece && mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle == ObstacleType.RockTrap) {
     continue;
    }
    // Sign pieces wait until the tutorial is complete.
    if ((mThemeSeperatedFloorTypePieces[i].PieceRef.SignType == SignPieceType.RockTraps || mThemeSeperatedFloorTypePieces[i].PieceRef.SignType == SignPieceType.Fish) && !TutorialController.Instance.IsTutorialComplete()) {
     continue;
    }
    // A piece with the same UniqueID never follows itself.
    if (mLastSpawnedPiece && mLastSpawnedPiece.PieceRef.UniqueID == mThemeSeperatedFloorTypePieces[i].PieceRef.UniqueID) {
     continue;
    }
    if (mThemeSeperatedFloorTypePieces[i].PieceRef.Floor == floorType) {
     if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsFriendPiece && 
       (!FavourFriendPiece || KiteActive && !mSpawnedKite || FriendPieceActive)) {
      continue;
     }
     if(mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle == ObstacleType.Fish && 
       !mFavourFishPiece) {
      continue;
     }
     if (mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle == ObstacleType.RockTrap && 
       !mFavourRockTrapsPiece) {
      continue;
     }
     // A pending kite allows only default, non-theme-transition pieces; the kite itself is allowed
     // only if neither this piece nor the previous one has a fish or rock trap, but the piece is
     // taken either way.
     if (KiteActive && !mSpawnedKite) {
      if (mThemeSeperatedFloorTypePieces[i].PieceRef.SignType != SignPieceType.Default) {
       continue;
      }
      if (mThemeSeperatedFloorTypePieces[i].PieceRef.IsThemeTransition) {
       continue;
      }
      if (mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle != ObstacleType.Fish && mThemeSeperatedFloorTypePieces[i].PieceRef.Obstacle != ObstacleType.RockTrap &&
       !mLastPieceHadFish && !mLastPieceHadRockTrap) {
       mCanSpawnKite = true;
      }
     }
     newPieceToSpawn = mThemeSeperatedFloorTypePieces[i];
    }
   }
  }
    
  // A transition piece restarts the contiguous count, and any other piece adds one to it.
  if (newPieceToSpawn != null) {
   if (newPieceToSpawn.PieceRef.IsFloorTransitionPiece) {
    this.mPiecesSinceLastFloorTransition = 0;
   } else {
    this.mPiecesSinceLastFloorTransition++;
   }
   // Choosing a favoured piece clears its favour, while a sign piece starts a new one, so a fish
   // sign piece forces the next accepted piece to carry fish.
   if (newPieceToSpawn.PieceRef.IsFriendPiece) {
    this.FavourFriendPiece = false;
   } else if (newPieceToSpawn.PieceRef.IsFishPiece) {
    this.mFavourFishPiece = false;
   } else if (newPieceToSpawn.PieceRef.IsRockTrapsPiece) {
    this.mFavourRockTrapsPiece = false;
   }
   if (newPieceToSpawn.PieceRef.SignType == SignPieceType.Fish) {
    this.mFavourFishPiece = true;
    this.mFishLastSpawnedTime = Time.time;
   } else if (newPieceToSpawn.PieceRef.SignType == SignPieceType.RockTraps) {
    this.mFavourRockTrapsPiece = true;
    this.mRockTrapLastSpawnedTime = Time.time;
   }
  }
  return newPieceToSpawn;
 }

 #endregion

 #region Parallaxed Objects

 private void LoadNextParallaxedObject(LayerRange layer) {
  LoadNextParallaxedObject(layer, false);
 }

 /// <summary>
 /// Takes a free object for the layer, may invert it, parents it under the layer root, and places
 /// it after the layer's last object with a theme-based random gap and a random z inside the layer
 /// range.
 /// </summary>
 private void LoadNextParallaxedObject(LayerRange layer, bool favourNonInverted) {
  ParallaxedObjectMetadata newParallaxedObject = PickNextParallaxedObject(layer.LayerType);
  // An object is inverted at even odds unless favourNonInverted is set.
  if (!favourNonInverted && Random.Range(0, 2) == 1) {
   newParallaxedObject.PORef.Invert();
  }
  // After the build, during a cave-to-countryside or cave-to-forest transition, a new inverted
  // Background2 object is flipped back upright when the previous one there was upright.
  if (this.mHasLevelInitialised) {
   if (layer.LayerType == ParallaxLayer.Background2) {
    if (CurrentTheme == PieceTheme.Transition_Cave_To_Countryside || CurrentTheme == PieceTheme.Transition_Cave_To_Forest) {
     if (newParallaxedObject.PORef.IsInverted && !mLastSpawnedParallaxedObjects[(int)ParallaxLayer.Background2].PORef.IsInverted) {
      newParallaxedObject.PORef.Invert();
      newParallaxedObject.PORef.IsInverted = false;
     }
    }
   }
  }
  newParallaxedObject.gameObject.SetActive(true);
  newParallaxedObject.Setup(this.mParallaxedObjectsLayerRoots[(int)layer.LayerType]);
  // An inverted object's x marks its far end, matching NextPositionForParallaxLayer, so its width
  // is added to the base.
  float x = this.NextPositionForParallaxLayer(layer.LayerType);
  // The gap is added only when the layer already has an object; the first one sits at the base x.
  if (this.mLastSpawnedParallaxedObjects[(int)layer.LayerType] != null) {
   if (newParallaxedObject.PORef.IsInverted) {
    x += newParallaxedObject.PORef.Width;
   }
   // The gap range follows CurrentTheme; each transition uses the countryside or forest range as
   // listed.
   switch (CurrentTheme) {
   case PieceTheme.TheCaves:
    x += Random.Range(layer.CavesDistanceToNextPieceMin, layer.CavesDistanceToNextPieceMax);
    break;
   case PieceTheme.TheCountryside:
    x += Random.Range(layer.CountrysideDistanceToNextPieceMin, layer.CountrysideDistanceToNextPieceMax);
    break;
   case PieceTheme.TheForest:
    x += Random.Range(layer.ForestDistanceToNextPieceMin, layer.ForestDistanceToNextPieceMax);
    break;
   case PieceTheme.Transition_Cave_To_Countryside:
   case PieceTheme.Transition_Countryside_To_Cave:
   case PieceTheme.Transition_Forest_To_Countryside:
    x += Random.Range(layer.CountrysideDistanceToNextPieceMin, layer.CountrysideDistanceToNextPieceMax);
    break;
   case PieceTheme.Transition_Cave_To_Forest:
   case PieceTheme.Transition_Countryside_To_Forest:
   case PieceTheme.Transition_Forest_To_Cave:
    x += Random.Range(layer.ForestDistanceToNextPieceMin, layer.ForestDistanceToNextPieceMax);
    break;
   }
  }
  newParallaxedObject.transform.position = new Vector3(x, newParallaxedObject.PORef.YOffset, Random.Range(layer.From, layer.To));
  this.mLastSpawnedParallaxedObjects[(int)layer.LayerType] = newParallaxedObject;
  this.mParallaxedObjectDistances[(int)layer.LayerType] += newParallaxedObject.PORef.Width;
  this.ActiveParallaxedObjects.Add(newParallaxedObject);
 }

 /// <summary>
 /// Only Background3, Background2, Background1 and Foreground objects get a replacement.
 /// </summary>
 public void OnParallaxedObjectFinished(ParallaxedObjectMetadata pomd) {
  pomd.Teardown();
  switch (pomd.PORef.Layer) {
  case ParallaxLayer.Background3:
   LoadNextParallaxedObject(this.Background3);
   break;
  case ParallaxLayer.Background2:
   LoadNextParallaxedObject(this.Background2);
   break;
  case ParallaxLayer.Background1:
   LoadNextParallaxedObject(this.Background1);
   break;
  case ParallaxLayer.Foreground:
   LoadNextParallaxedObject(this.Foreground);
   break;
  }
 }

 /// <summary>
 /// Background3 always uses the countryside pool. Other layers follow CurrentTheme, except that
 /// while caves are shown they use the spawning theme. The pool is shuffled in place, and the first
 /// inactive object for the layer is returned, or null if there is none.
 /// </summary>
 private ParallaxedObjectMetadata PickNextParallaxedObject(ParallaxLayer layer) {
  List<ParallaxedObjectMetadata> pickFrom = null;
  if (layer == ParallaxLayer.Background3) {
   pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheCountrysideObjects;
  } else {
   PieceTheme theme = this.CurrentTheme == PieceTheme.TheCaves ? this.SpawningCurrentTheme : this.CurrentTheme;
   switch (theme) {
   case PieceTheme.TheCaves:
    pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheCaveObjects;
    break;
   case PieceTheme.TheCountryside:
    pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheCountrysideObjects;
    break;
   case PieceTheme.TheForest:
    pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheForestObjects;
    break;
   case PieceTheme.Transition_Cave_To_Countryside:
   case PieceTheme.Transition_Countryside_To_Cave:
   case PieceTheme.Transition_Forest_To_Countryside:
    pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheCountrysideObjects;
    break;
   case PieceTheme.Transition_Cave_To_Forest:
   case PieceTheme.Transition_Countryside_To_Forest:
   case PieceTheme.Transition_Forest_To_Cave:
    pickFrom = Singleton<ParallaxedObjectsController>.Instance.TheForestObjects;
    break;
   }
  }
  if (pickFrom != null && pickFrom.Count > 0) {
   pickFrom.Shuffle();
   for (int i = 0, c = pickFrom.Count; i < c; i++) {
    if (pickFrom[i].PORef.Layer == layer && !pickFrom[i].PORef.IsActive) {
     return pickFrom[i];
    }
   }
  }
  return null;
 }

 #endregion

 #region Themes

 /// <summary>
 /// Moves the spawning theme one step: a base theme goes to one of its two outgoing transitions at
 /// even odds, and a transition goes to its destination. The flag is set on entering a transition
 /// and cleared on leaving it, and the floor counter restarts.
 /// </summary>
 private void PickNextTheme() {
  mSpawningPreviousTheme = SpawningCurrentTheme;
  this.mPiecesSinceLastFloorTransition = 0;
  switch (SpawningCurrentTheme) {
  case PieceTheme.TheCaves:
   switch (Random.Range(0, 2)) {
   case 0:
    SpawningCurrentTheme = PieceTheme.Transition_Cave_To_Countryside;
    break;
   case 1:
    SpawningCurrentTheme = PieceTheme.Transition_Cave_To_Forest;
    break;
   }
   mSpawningIsTransitioningTheme = true;
   break;
  case PieceTheme.TheCountryside:
   switch (Random.Range(0, 2)) {
   case 0:
    SpawningCurrentTheme = PieceTheme.Transition_Countryside_To_Cave;
    break;
   case 1:
    SpawningCurrentTheme = PieceTheme.Transition_Countryside_To_Forest;
    break;
   }
   mSpawningIsTransitioningTheme = true;
   break;
  case PieceTheme.TheForest:
   switch (Random.Range(0, 2)) {
   case 0:
    SpawningCurrentTheme = PieceTheme.Transition_Forest_To_Cave;
    break;
   case 1:
    SpawningCurrentTheme = PieceTheme.Transition_Forest_To_Countryside;
    break;
   }
   mSpawningIsTransitioningTheme = true;
   break;
  case PieceTheme.Transition_Cave_To_Countryside:
  case PieceTheme.Transition_Forest_To_Countryside:
   this.SpawningCurrentTheme = PieceTheme.TheCountryside;
   mSpawningIsTransitioningTheme = false;
   break;
  case PieceTheme.Transition_Cave_To_Forest:
  case PieceTheme.Transition_Countryside_To_Forest:
   this.SpawningCurrentTheme = PieceTheme.TheForest;
   mSpawningIsTransitioningTheme = false;
   break;
  case PieceTheme.Transition_Countryside_To_Cave:
  case PieceTheme.Transition_Forest_To_Cave:
   this.SpawningCurrentTheme = PieceTheme.TheCaves;
   mSpawningIsTransitioningTheme = false;
   break;
  }
 }

 /// <summary>
 /// Repeat calls with the theme already shown do nothing; the fog blends only for transition
 /// pieces, from the old theme to the new one.
 /// </summary>
 public void ThemeHasAppeared(PieceTheme theme, bool isThemeTransition) {
  if (theme != this.CurrentTheme) {
   this.mPreviousTheme = this.CurrentTheme;
   this.CurrentTheme = theme;
   Singleton<SoundManager>.Instance.OnThemeChange(this.CurrentTheme);
   if (isThemeTransition && FogRef) {
    FogRef.TransitionBetween(mPreviousTheme, CurrentTheme);
   }
  }
 }

 #endregion

 #region Helpers

 /// <summary>
 /// Returns the larger of a floor value, -25 during the build or the screen width after it, and the
 /// end of the layer's last object. Example: after the build with screen width 1024, an upright
 /// last object at 900 with width 300 gives 1200.
 /// </summary>
 private float NextPositionForParallaxLayer(ParallaxLayer layer) {
  float position = this.mHasLevelInitialised ? this.mScreenWidth : kParallaxStartPosition;
  ParallaxedObjectMetadata lastObject = this.mLastSpawnedParallaxedObjects[(int)layer];
  if (lastObject != null) {
   float lastObjectEnd = lastObject.transform.position.x;
   if (!lastObject.PORef.IsInverted) {
    lastObjectEnd += lastObject.PORef.Width;
   }
   position = Mathf.Max(position, lastObjectEnd);
  }
  return position;
 }

 #endregion
}
