/*
 * Restarts the game from its first scene with the Halloween theme toggled. Once PerformSwitch is
 * set true, the next LateUpdate flips a stored user override and stops coroutines. It then clears
 * event subscribers and static state, destroys the objects registered as persistent across loads,
 * and calls ForceClear on each listed singleton type. Finally it loads scene 0. The teardown is
 * needed because static fields and objects kept across loads survive a scene load in Unity.
 */
using UnityEngine;

/// <summary>
/// This script takes care of switching theme.
/// </summary>
public class ThemeSwitcher : Singleton<ThemeSwitcher>
{
	[HideInInspector] public bool PerformSwitch = false;

	void LateUpdate()
	{
		// The flag is cleared first so the switch runs once per request.
		if(PerformSwitch)
		{
			PerformSwitch = false;

			// Deleting the override key while Halloween is active, and setting it otherwise, makes
			// each request flip between the two states. Save flushes the change before the reload.
			if(Singleton<Holidays>.Instance.HolidayTheme == Holidays.HolidayThemes.Halloween)
			{
				PlayerPrefs.DeleteKey("HolidayOverrideByUser_Halloween");
			}
			else
			{
				PlayerPrefs.SetInt("HolidayOverrideByUser_Halloween", 1);
			}
			PlayerPrefs.Save();

			#region Reset All Coroutines And Events

			Singleton<GameController>.Instance.Switch.StopAllCoroutines();
			Singleton<StateManager>.Instance.StopAllCoroutines();
			// Static fields keep their values across Application.LoadLevel. The callbacks,
			// active-instance references and counters below are therefore reset by hand so the
			// reloaded scene starts from defaults.
			EventsEngine.Clear();
			NetworkConnectionChecker.NetworkConnectionReestablished = null;
			Fuse.OnGameConfigurationProcessed = null;
			ChartboostSDK.Chartboost.OnInitialised = null;
			FlightFlourish.sActiveFlourish = null;
			SpeedHoop.sActiveSpeedHoop = null;
			SpeedHoop.mNumWorkingSpeedHoops = 0;
			LordaLiaPlacement.sKiteAlreadySpawned = false;
			FallingRock.sLastDanceRandVal = 0f;

			// The truth test skips entries whose objects are already destroyed, since a destroyed
			// Unity object compares false. The list is cleared afterwards so it holds no stale
			// references.
			for(int i = 0, l = MarkAsDontDestroyOnLoad.sInstances.Count; i < l; i++)
			{
				if(MarkAsDontDestroyOnLoad.sInstances[i])
				{
					Destroy(MarkAsDontDestroyOnLoad.sInstances[i].gameObject);
				}
			}
			MarkAsDontDestroyOnLoad.sInstances.Clear();

			#endregion

			#region Clear Singletons

			// ForceClear is invoked for every singleton type listed here, ThemeSwitcher and
			// StatsController included, before the reload.
			Singleton<ChartboostWrapper>.ForceClear();
			Singleton<DialogManager>.ForceClear();
			Singleton<GameController>.ForceClear();
			Singleton<GlobalAdController>.ForceClear();
			Singleton<IAdController>.ForceClear();
			Singleton<LevelController>.ForceClear();
			Singleton<MysteryBoxController>.ForceClear();
			Singleton<ParallaxedObjectsController>.ForceClear();
			Singleton<PieceController>.ForceClear();
			Singleton<QuestManager>.ForceClear();
			Singleton<SkyController>.ForceClear();
			Singleton<SoundManager>.ForceClear();
			Singleton<StatsController>.ForceClear();
			Singleton<TutorialController>.ForceClear();
			Singleton<Scoring>.ForceClear();
			Singleton<GlobalGameVariables>.ForceClear();
			Singleton<FuseServerVariables>.ForceClear();
			Singleton<AchievementsManager>.ForceClear();
			Singleton<FontManager>.ForceClear();
			Singleton<HUD>.ForceClear();
			Singleton<StateManager>.ForceClear();
			Singleton<Holidays>.ForceClear();
			Singleton<MysteryBoxCountParticlesController>.ForceClear();
			Singleton<LevelLighting>.ForceClear();
			Singleton<MysteryBoxSetup>.ForceClear();
			Singleton<AppSettings>.ForceClear();
			Singleton<Fuse>.ForceClear();
			Singleton<AndroidIAPManager>.ForceClear();
			Singleton<AndroidSocialNetworking>.ForceClear();
			Singleton<PlayGameServicesAchievementsManager>.ForceClear();
			Singleton<IAP>.ForceClear();
			Singleton<GameCenterAchievementsManager>.ForceClear();
			Singleton<IOSIAPManager>.ForceClear();
			Singleton<IOSSocialNetworking>.ForceClear();
			Singleton<GameCircleAchievementsManager>.ForceClear();
			Singleton<KindleIAPManager>.ForceClear();
			Singleton<SocialNetworking>.ForceClear();
			Singleton<VungleWrapper>.ForceClear();
			Singleton<BaddieSpawner>.ForceClear();
			Singleton<FlourishSpawner>.ForceClear();
			Singleton<LightOrbSpawner>.ForceClear();
			Singleton<SpeedHoopSpawner>.ForceClear();
			Singleton<TrapSpawner>.ForceClear();
			Singleton<LogReader>.ForceClear();
			Singleton<FishSet>.ForceClear();
			Singleton<ThemeSwitcher>.ForceClear();

			#endregion

			// This component is destroyed, then LoadLevel(0) loads the first scene in the build
			// settings.
			Destroy(this);

			Application.LoadLevel(0);
		}
	}
}
