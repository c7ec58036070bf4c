using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// The Boot scene and the prefabs it holds, built as Unity loads them: every object with its real components from
	// src/, blank art, and the references the code reads wired to the right objects. Wiring.FillScene gives every other
	// unset reference its own fresh object; Host.EndScene then wakes everything in the order it was added.
	public static partial class BootScene
	{
		// Every pooled prefab the game pops by name: the component it carries and the tag of its trigger collider.
		static readonly (string name, Type component, string tag)[] kPooled = {
			("LightOrb", typeof(LightOrb), "LightOrb"), ("Bullet", typeof(Bullet), ""), ("Bullet_NonLethal", typeof(BaddieDeathEffectTracked), ""),
			("PlayerDeathEffect", typeof(PlayerDeathEffect), ""), ("PlayerDeathEffectWater", typeof(PlayerDeathEffect), ""),
			("PlayerDeathEffectWaterCave", typeof(PlayerDeathEffect), ""), ("BaddieDeathEffectHornet", typeof(BaddieDeathEffect), ""),
			("BaddieDeathEffectRedHornet", typeof(BaddieDeathEffect), ""), ("BaddieDeathEffectSlug", typeof(BaddieDeathEffect), ""),
			("BaddieDeathEffectSpider", typeof(SpiderDeathEffect), ""), ("BestScoreEffect", typeof(BestFireworks), ""),
			("ChristmasPresent", typeof(Present), "Present"), ("Hornet", typeof(Hornet), "Baddie_Hornet"),
			("RedHornet", typeof(RedHornet), "Baddie_RedHornet"), ("Slug", typeof(Slug), "Baddie_Slug"), ("SpiderLarge", typeof(Spider), "Baddie_Spider"),
			("SpiderLargeFalling", typeof(SpiderFalling), "Baddie_FallingSpider"), ("SpiderHanging", typeof(SpiderHanging), "Baddie_HangingSpider"),
			("SlugBullet", typeof(BaddieBullet), "Obstacle_Slime"), ("AmmoCrate", typeof(AmmoCrate), "Ammo"), ("Key", typeof(Key), "Key"),
			("Kite", typeof(KiteCollectable), "Kite"), ("MysteryBox", typeof(MysteryBoxCollectable), "MysteryBox"),
			("FlightFlourish", typeof(FlightFlourish), "FlightLoop"), ("SpeedHoop", typeof(SpeedHoop), "SpeedHoop"),
			("RockTrap", typeof(FallingRock), "Obstacle_RockTraps"), ("FishTrap", typeof(FishFormation), ""),
			("AnglerFish", typeof(FishSetPiece), "Fish"), ("AnglerFishCave", typeof(FishSetPiece), "Fish"),
			("LordaLia", typeof(LordaLia), ""), ("LordaLiaPlacement", typeof(LordaLiaPlacement), ""),
			("AmmoCrateSlug", typeof(AmmoCrate), "Ammo"), ("KeySlug", typeof(Key), "Key"), ("MysteryBoxSlug", typeof(MysteryBoxCollectable), "MysteryBox")
		};

		static readonly Dictionary<string, GameObject> mPrefabs = new Dictionary<string, GameObject>();

		// How fast a slug's lobbed slime and collectables fall back towards the player.
		const float kSlugLobGravity = 650f;

		public static void Build()
		{
			Host.BeginScene();
			Add<BootLoader>("BootLoader");
			foreach (Type manager in new[] { typeof(Holidays), typeof(Fuse), typeof(GlobalGameVariables), typeof(Scoring),
				typeof(TutorialController), typeof(AchievementsManager), typeof(PlayGameServicesAchievementsManager), typeof(FontManager) })
			{
				new GameObject(manager.Name).AddComponent(manager);
			}
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			tk2dCamera tk2dCam = camera.AddComponent<tk2dCamera>();
			Add<GameController>("GameController").tk2dCam = tk2dCam;
			// After GameController: at the end of a run GameController reads this run's stats before StatsController clears them.
			Add<StatsController>("StatsController");
			SoundManager sound = Add<SoundManager>("SoundManager");

			GameObject sky = new GameObject("Sky");
			sky.AddComponent<MeshRenderer>();
			SkyController skyController = sky.AddComponent<SkyController>();
			skyController.Materials = Materials(4);
			skyController.LowEndMaterials = Materials(4);
			skyController.Cam = tk2dCam;
			HolidayObjects(camera.GetComponent<Camera>(), sky.transform);

			Pools();
			Level();
			LevelFloors();
			QuestManager quests = Add<QuestManager>("QuestManager");
			foreach (string id in new[] { "distance_travelled", "light_orbs_collected", "cherries_collected", "friends_saved", "hornets_defeated",
				"red_hornets_defeated", "slugs_defeated", "spiders_defeated", "jumping_fish_light_orbs_collected", "keys_collected",
				"light_hoops_hit", "speed_boost_light_hoops_hit", "mystery_boxes_collected" })
			{
				quests.QuestEventEntries.Add(new QuestManager.QuestEventEntry { ID = id, GpgsID = id });
			}
			PlayerObjects();
			MysteryBoxSetup box = Add<MysteryBoxSetup>("MysteryBoxScene");
			box.Anim = box.gameObject.AddComponent<Animation>();
			box.BoxComponents = new List<GameObject> { Add<MeshRenderer>("Box", box.transform).gameObject };
			Add<MysteryBoxController>("MysteryBoxController");
			Interface();
			Services();
			Options();
			Mystery();
			Rewards();
			Collect();
			Friends();

			Wiring.FillScene();
			Singleton<DialogManager>.Instance.ActiveDialog = null;
			foreach (GameObject go in new List<GameObject>(Host.AllObjects))
			{
				foreach (ScoreParticlesController digits in go.GetComponents<ScoreParticlesController>())
				{
					Digits(digits.TenThousandthDigits, digits.transform);
					Digits(digits.ThousandthDigits, digits.transform);
				}
			}
			OneClipInEveryList(sound);
			Host.EndScene();
		}

		static T Add<T>(string name) where T : Component
		{
			return new GameObject(name).AddComponent<T>();
		}

		static T Add<T>(string name, Transform parent) where T : Component
		{
			T component = Add<T>(name);
			component.transform.parent = parent;
			return component;
		}

		static Material[] Materials(int count)
		{
			Material[] materials = new Material[count];
			for (int i = 0; i < count; i++)
			{
				materials[i] = new Material(Shader.Find("Diffuse"));
			}
			return materials;
		}

		static GameObject Trigger(GameObject go, string tag)
		{
			go.tag = tag;
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(60f, 60f, 2000f);
			return go;
		}

		// GOPool with a PoolObject for every pooled name the game pops; each prefab is a blank object with its component.
		static void Pools()
		{
			GOPool pool = Add<GOPool>("GOPool");
			pool.PoolCollection = new List<PoolObject>();
			foreach (var pooled in kPooled)
			{
				GameObject prefab = Prefabs.Make(pooled.name, pooled.component, typeof(MeshRenderer), typeof(Animation));
				if (pooled.name.Contains("Effect") || pooled.name == "Bullet_NonLethal")
				{
					prefab.AddComponent<ParticleSystem>();
				}
				if (pooled.tag != "")
				{
					Trigger(prefab, pooled.tag);
				}
				// A baddie bursts into its light orbs (from its LocalSpawnPosition) when shot.
				if (typeof(Baddie).IsAssignableFrom(pooled.component))
				{
					prefab.AddComponent<LocalSpawnPosition>();
					Add<LightOrbExplosion>("LightOrbExplosion", prefab.transform);
				}
				mPrefabs[pooled.name] = Pooled(pool, prefab);
			}
			// The cherry's trigger is its own unit sphere, which grows with it as it flies (75 times: a cherry's width).
			SphereCollider cherry = mPrefabs["Bullet"].AddComponent<SphereCollider>();
			cherry.isTrigger = true;
			cherry.tag = "Bullet";
			cherry.GetComponent<Bullet>().BulletCollider = cherry;
			Add<Animation>("Mantis", mPrefabs["RockTrap"].transform);
			Add<Animation>("RockTrap", mPrefabs["RockTrap"].transform);
			mPrefabs["Slug"].GetComponent<Slug>().Bullet = mPrefabs["SlugBullet"];
			// The slime is lobbed as a slug's collectables are (below), and grows a hundred times as it flies: its trigger
			// is a slime's size then.
			mPrefabs["SlugBullet"].GetComponent<BaddieBullet>().m_gravity = kSlugLobGravity;
			mPrefabs["SlugBullet"].GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 20f);

			Add<LightOrbSpawner>("LightOrbSpawner").LightOrbPrefab = mPrefabs["LightOrb"];
			Add<BaddieSpawner>("BaddieSpawner");
			TrapSpawner traps = Add<TrapSpawner>("TrapSpawner");
			traps.RockTrapPrefab = mPrefabs["RockTrap"];
			traps.FishTraps = new List<GameObject> { mPrefabs["FishTrap"] };
			Add<FlourishSpawner>("FlourishSpawner").FlourishPrefabs.Add(mPrefabs["FlightFlourish"]);
			Add<SpeedHoopSpawner>("SpeedHoopSpawner").LightHoopPrefabs.Add(mPrefabs["SpeedHoop"]);
			Collectables(Add<AmmoSpawner>("AmmoSpawner"), mPrefabs["AmmoCrate"]);
			Collectables(Add<Keyspawner>("Keyspawner"), mPrefabs["Key"]);
			Collectables(Add<KiteSpawner>("KiteSpawner"), mPrefabs["Kite"]);
			Collectables(Add<MysteryBoxSpawner>("MysteryBoxSpawner"), mPrefabs["MysteryBox"]);
		}

		// A collectable spawner: a slug fires its own variant of the collectable, which a BaddieBullet lobs at the player.
		static void Collectables(CollectableSpawner spawner, GameObject prefab)
		{
			spawner.Prefab = prefab;
			spawner.SlugPrefab = prefab;
			if (mPrefabs.TryGetValue(prefab.name + "Slug", out GameObject fired))
			{
				BaddieBullet lob = fired.AddComponent<BaddieBullet>();
				lob.m_bulletType = BaddieBullet.BulletType.Normal;
				lob.m_gravity = kSlugLobGravity;
				spawner.SlugPrefab = fired;
			}
		}

		static GameObject Pooled(GOPool pool, GameObject prefab)
		{
			PoolObject pooled = Add<PoolObject>(prefab.name + "Pool", pool.transform);
			pooled.PoolObjectData = Prefabs.Data(prefab);
			pooled.PreAlloc = 2;
			pool.PoolCollection.Add(pooled);
			return prefab;
		}

		// LevelController with PieceController, the parallax layers and blank level pieces for each theme and floor.
		static void Level()
		{
			PieceController pieces = Add<PieceController>("PieceController");
			Transform holder = pieces.transform;
			int id = 0;
			for (int i = 0; i < 6; i++)
			{
				pieces.TheCountrysidePieces_NoTheme.Add(Piece(i == 0 ? "Grass_07" : "Grass_" + i, PieceTheme.TheCountryside, FloorType.Grass, FloorType.Grass, holder, ++id));
				pieces.TheForestPieces_NoTheme.Add(Piece(i == 0 ? "Path_05" : "Path_" + i, PieceTheme.TheForest, FloorType.Path, FloorType.Path, holder, ++id));
				pieces.TheCavePieces_NoTheme.Add(Piece("Cave_" + i, PieceTheme.TheCaves, FloorType.Path, FloorType.Path, holder, ++id));
			}
			foreach (var transition in new[] {
				(PieceTheme.Transition_Countryside_To_Forest, FloorType.Grass, FloorType.Path), (PieceTheme.Transition_Forest_To_Countryside, FloorType.Path, FloorType.Grass),
				(PieceTheme.Transition_Countryside_To_Cave, FloorType.Grass, FloorType.Path), (PieceTheme.Transition_Cave_To_Countryside, FloorType.Path, FloorType.Grass),
				(PieceTheme.Transition_Forest_To_Cave, FloorType.Path, FloorType.Path), (PieceTheme.Transition_Cave_To_Forest, FloorType.Path, FloorType.Path) })
			{
				for (int i = 0; i < 2; i++)
				{
					PieceMetadata piece = Piece(transition.Item1 + "_" + i, transition.Item1, transition.Item2, transition.Item3, holder, ++id);
					piece.PieceRef.IsThemeTransition = true;
					pieces.TheTransitionsPieces_NoTheme.Add(piece);
				}
			}
			pieces.TheTransitionsPieces_Halloween = pieces.TheTransitionsPieces_NoTheme;
			pieces.TheCountrysidePieces_Halloween = pieces.TheCountrysidePieces_NoTheme;
			pieces.TheForestPieces_Halloween = pieces.TheForestPieces_NoTheme;

			ParallaxedObjectsController parallax = Add<ParallaxedObjectsController>("ParallaxedObjectsController");
			foreach (ParallaxLayer layer in new[] { ParallaxLayer.Background1, ParallaxLayer.Background2, ParallaxLayer.Background3 })
			{
				for (int i = 0; i < 6; i++)
				{
					parallax.TheCountrysideObjects.Add(Parallaxed(layer, PieceTheme.TheCountryside, parallax.transform));
					parallax.TheForestObjects.Add(Parallaxed(layer, PieceTheme.TheForest, parallax.transform));
					parallax.TheCaveObjects.Add(Parallaxed(layer, PieceTheme.TheCaves, parallax.transform));
				}
			}

			LevelController level = Add<LevelController>("LevelController");
			// Each layer scrolls at its own part of the track speed, the farther the slower.
			level.Background1 = new LayerRange { LayerType = ParallaxLayer.Background1, CountrysideParallaxSpeed = 0.6f, ForestParallaxSpeed = 0.6f, CavesParallaxedSpeed = 0.6f };
			level.Background2 = new LayerRange { LayerType = ParallaxLayer.Background2, CountrysideParallaxSpeed = 0.4f, ForestParallaxSpeed = 0.4f, CavesParallaxedSpeed = 0.4f };
			level.Background3 = new LayerRange { LayerType = ParallaxLayer.Background3, CountrysideParallaxSpeed = 0.2f, ForestParallaxSpeed = 0.2f, CavesParallaxedSpeed = 0.2f };
		}

		static PieceMetadata Piece(string name, PieceTheme theme, FloorType floor, FloorType next, Transform holder, int id)
		{
			PieceMetadata metadata = Add<PieceMetadata>(name, holder);
			Piece piece = metadata.gameObject.AddComponent<Piece>();
			metadata.PieceRef = piece;
			piece.MetadataRef = metadata;
			Prefabs.SetField(metadata, "mOriginalParent", holder);
			piece.Theme = theme;
			piece.Floor = floor;
			piece.ValidNextFloorTypes.Add(next);
			piece.Width = 1024f;
			piece.PaddedWidth = 1024f;
			piece.UniqueID = id;
			piece.CanTransitionThemesFrom = true;
			metadata.gameObject.SetActive(false);
			return metadata;
		}

		static ParallaxedObjectMetadata Parallaxed(ParallaxLayer layer, PieceTheme theme, Transform holder)
		{
			ParallaxedObjectMetadata metadata = Add<ParallaxedObjectMetadata>(theme + "_" + layer, holder);
			ParallaxedObject parallaxed = metadata.gameObject.AddComponent<ParallaxedObject>();
			metadata.PORef = parallaxed;
			parallaxed.MetadataRef = metadata;
			Prefabs.SetField(metadata, "mOriginalParent", holder);
			parallaxed.Layer = layer;
			parallaxed.Theme = theme;
			parallaxed.Width = 512f;
			parallaxed.PaddedWidth = 512f;
			metadata.gameObject.SetActive(false);
			return metadata;
		}

		// The Player (the game calls it Switch) with its own parts.
		static void PlayerObjects()
		{
			// The floor wakes first: at a restart it goes back to the standard height before the Player's Reset reads it.
			GameObject switchObject = new GameObject("Switch");
			FloorHeightController floor = Add<FloorHeightController>("FloorHeightController", switchObject.transform);
			Player player = switchObject.AddComponent<Player>();
			player.gameObject.AddComponent<Animation>();
			player.Fhc = floor;
			SkinnedMeshRenderer body = Add<SkinnedMeshRenderer>("Body", player.transform);
			body.sharedMaterials = Materials(2);
			player.smr = body;
			player.HatRenderer = Add<MeshRenderer>("Hat", player.transform);
			player.HatRenderer.sharedMaterials = Materials(1);
			player.mSwitchCatapultBoneTransform = Add<MeshRenderer>("Catapult", player.transform).transform;
			Trigger(Add<PlayerCollision>("PlayerCollision", player.transform).gameObject, "Player");
			Trigger(new GameObject("PlayerBounds"), "PlayerBounds").transform.parent = player.transform;
			Shadow shadow = Add<Shadow>("Shadow", player.transform);
			shadow.gameObject.AddComponent<MeshRenderer>();
			SwitchKite kite = Add<SwitchKite>("SwitchKite", player.transform);
			kite.gameObject.AddComponent<Animation>();
			Singleton<GameController>.Instance.SwitchKite = kite;
			shadow.Fhc = floor;
			player.Shadow = shadow;
		}

		// The NGUI root: StateManager with each screen it switches, the HUD and the dialogs.
		static void Interface()
		{
			UIRoot root = Add<UIRoot>("UI Root");
			Camera uiCamera = Add<Camera>("UI Camera", root.transform);
			uiCamera.gameObject.AddComponent<UICamera>();
			StateManager states = Add<StateManager>("StateManager", root.transform);
			states.StartState = Screen<StartScreen>(root).gameObject;
			HUD hud = Add<HUD>("HUD", root.transform);
			states.HudState = hud.gameObject;
			hud.PauseButton = Add<BoxCollider>("PauseButton", hud.transform).gameObject;
			// In the HUD's top right corner, out of the way of the touches that fly and shoot.
			hud.PauseButton.transform.position = uiCamera.ViewportToWorldPoint(new Vector3(0.95f, 0.9f, 0f));
			Add<HUDFlyButton>("HUDFlyButton", hud.transform);
			Add<HUDShootButton>("HUDShootButton", hud.transform);
			states.PauseState = Screen<PauseState>(root).gameObject;
			states.GameOverState = Screen<GameOverState>(root);
			states.CreditsState = Screen<CreditsState>(root).gameObject;
			GetALifeState getALife = Screen<GetALifeState>(root);
			// The hearts that beat while it waits: the orb heart, and the ad heart that goes when the extra-life ad is off.
			getALife.HeartsToBeat = new[] { Add<UISprite>("OrbHeart", getALife.transform).gameObject, Add<UISprite>("AdHeart", getALife.transform).gameObject };
			states.GetALifeState = getALife.gameObject;
			states.MysteryState = Screen<MysteryState>(root).gameObject;
			states.Options = Screen<OptionsState>(root).gameObject;
			states.Common = Screen<CommonGUI>(root);

			DialogManager dialogs = Add<DialogManager>("DialogManager", root.transform);
			dialogs.ConfirmDialog = Dialog<Dialog>("ConfirmDialog");
			dialogs.ConfirmDialogLarge = Dialog<Dialog>("ConfirmDialogLarge");
			dialogs.YesNoDialog = Dialog<Dialog>("YesNoDialog");
			dialogs.CharityDialog = Dialog<DialogCharity>("CharityDialog");
			dialogs.SocialDialog = Dialog<DialogSocial>("SocialDialog");
			dialogs.IAPDialog = Dialog<DialogIAP>("IAPDialog");
			dialogs.TrialOverDialog = Dialog<DialogTrialOver>("TrialOverDialog");
			dialogs.NoButtonDialog = Dialog<Dialog>("NoButtonDialog");
			dialogs.QuestDialog = Dialog<DialogQuest>("QuestDialog");
		}

		// A screen that StateManager switches on: it waits inactive (the HUD, a singleton, is awake and switched off by
		// the first SetState).
		static T Screen<T>(UIRoot root) where T : Component
		{
			T screen = Add<T>(typeof(T).Name, root.transform);
			screen.gameObject.SetActive(false);
			return screen;
		}

		// A dialog prefab: its Dialog class and labels (the filler gives it the rest).
		static GameObject Dialog<T>(string name) where T : Dialog
		{
			GameObject prefab = Prefabs.Make(name, typeof(T));
			T dialog = prefab.GetComponent<T>();
			dialog.Body = Add<UILabel>("Body", prefab.transform);
			dialog.YesButtonLabel = Add<UILabel>("YesButtonLabel", prefab.transform);
			dialog.NoButtonLabel = Add<UILabel>("NoButtonLabel", prefab.transform);
			return prefab;
		}

		// A particle system for each of the ten digits.
		static void Digits(List<ParticleSystem> digits, Transform parent)
		{
			for (int i = digits.Count; i < 10; i++)
			{
				digits.Add(Add<ParticleSystem>("Digit" + i, parent));
			}
		}

		static void OneClipInEveryList(object target)
		{
			foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object value = field.GetValue(target);
				if (value is List<AudioClip> && ((List<AudioClip>)value).Count == 0)
				{
					((List<AudioClip>)value).Add(new AudioClip(field.Name, 1f));
				}
				else if (value != null && field.FieldType.IsDefined(typeof(SerializableAttribute), false) && field.FieldType.IsClass)
				{
					OneClipInEveryList(value);
				}
			}
		}
	}
}
