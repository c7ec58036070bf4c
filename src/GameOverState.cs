/*
 * Runs the game-over screen. Init fills the score, distance and orb labels, using the gold font
 * for any that beat a best, then starts two coroutines. One waits for the level to finish and may
 * show an unlock or rock-trap hint. The other waits until the level is finished and no dialog is
 * active, then pulses the title and each new best in turn. Quitting may first play a game-over ad,
 * in which case OnAdClosed, subscribed in OnEnable and removed in OnDisable, completes the quit.
 */
using System.Collections;
using UnityEngine;

public class GameOverState : MonoBehaviour
{
    /// <summary>
    /// Language keys; the plural one is used when more than one best was beaten.
    /// </summary>
    private const string kNewScoreTitle = "S_NEW_BEST_SCORE";
    private const string kNewScoresTitle = "S_NEW_BEST_SCORES";

    public UILabel Distance;
    public UILabel Score;
    public UILabel Orbs;
    public UILabel MetersLabel;
    public UILabel ScoreTitle;
    public UILabel OrbCurrencyLabel;
    public GameObject LightOrbChest;

    /// <summary>
    /// Coroutines stop when the object is disabled, so a pulse cut short could leave a label
    /// enlarged; scales are reset here.
    /// </summary>
    private void OnEnable()
    {
        this.Distance.transform.localScale = Vector3.one;
        this.Score.transform.localScale = Vector3.one;
        this.Orbs.transform.localScale = Vector3.one;
        this.MetersLabel.transform.localScale = Vector3.one;
        this.ScoreTitle.transform.localScale = Vector3.one;

        Singleton<GlobalAdController>.Instance.OnAdClosed += this.OnAdClosed;

        NetworkConnectionChecker.Check();

        SetOrbChest();
    }

    /// <summary>
    /// The chest and currency are shown only once update-2 features are unlocked; this is called
    /// again after the unlock check.
    /// </summary>
    private void SetOrbChest()
    {
        if (!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
        {
            this.LightOrbChest.SetActive(false);
        }
        else
        {
            this.LightOrbChest.SetActive(true);
            this.OrbCurrencyLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();
        }
    }

    private void OnDisable()
    {
        // Unity's object truth test skips the unsubscribe when the ad controller has been
        // destroyed.
        if (Singleton<GlobalAdController>.Instance)
        {
            Singleton<GlobalAdController>.Instance.OnAdClosed -= this.OnAdClosed;
        }
    }

    /// <summary>
    /// Does nothing unless GameController, its Switch and Scoring all exist.
    /// </summary>
    public void Init()
    {
        if (Singleton<GameController>.Instance != null && Singleton<GameController>.Instance.Switch != null && Singleton<Scoring>.Instance != null)
        {
            EventsEngine.FinishLevel();
            
            this.Score.text = Singleton<Scoring>.Instance.Score.ToString("N0");
            // Truncated, not rounded, and padded to four digits: 57.9 shows as 0057.
            this.Distance.text = ((int)Singleton<GameController>.Instance.DistanceRan).ToString("0000");
            this.Orbs.text = Singleton<GameController>.Instance.OrbsCollected.ToString("0000");
            this.Score.bitmapFont = Singleton<HUD>.Instance.HasBeatenBestScore ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
            this.Orbs.bitmapFont = Singleton<HUD>.Instance.HasBeatenBestOrbs ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
            this.Distance.bitmapFont = Singleton<HUD>.Instance.HasBeatenBestDistance ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;
            this.MetersLabel.bitmapFont = Singleton<HUD>.Instance.HasBeatenBestDistance ? Singleton<FontManager>.Instance.FontGold : Singleton<FontManager>.Instance.FontNormal;

            StartCoroutine(GameOverDialogs());

            if (Singleton<HUD>.Instance.HasBeatenBestScore || Singleton<HUD>.Instance.HasBeatenBestDistance || Singleton<HUD>.Instance.HasBeatenBestOrbs)
            {
                this.StartCoroutine(this.BestScoreDisplay(Singleton<HUD>.Instance.HasBeatenBestScore, Singleton<HUD>.Instance.HasBeatenBestDistance, Singleton<HUD>.Instance.HasBeatenBestOrbs));
            }
            else
            {
                this.ScoreTitle.text = string.Empty;
            }
        }

        
    }

    /// <summary>
    /// Because || short-circuits, the rock-trap hint is skipped whenever the unlock check returns
    /// true.
    /// </summary>
    private IEnumerator GameOverDialogs()
    {
        while (!Singleton<GameController>.Instance.LevelFinished)
        {
            yield return null;
        }
        
        if (Singleton<GameController>.Instance.CheckUnlockUpdate2Features() || this.ShowRockTrapHint())
        {
            SetOrbChest();
            yield break;
        }
    }

    /// <summary>
    /// Shown once ever: the last death was by rock traps, there are at least two such deaths in
    /// total, and the seen flag is unset. The flag is set before the dialog opens.
    /// </summary>
    private bool ShowRockTrapHint()
    {
        //show hint about rock traps
        if (Singleton<GameController>.Instance.Switch.LastDeathType == Player.DeathTypes.RockTraps 
            && Singleton<StatsController>.Instance.DeathByRockTrapsTotal >= 2
            && !Singleton<GlobalGameVariables>.Instance.SeenRockTrapHint)
        {
            Singleton<GlobalGameVariables>.Instance.SeenRockTrapHint = true;
            var header = Language.Get("S_HINT_TITLE");
            var body = Language.Get("S_FALLING_ROCKS_HINT");
            var message = string.Concat(header, "\n\n", body);
            Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.Confirm, message, Language.Get("S_BUTTON_OK"), string.Empty, null, null);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Starts only after the level has finished and any hint or unlock dialog is gone. The number
    /// of bests picks the singular or plural title.
    /// </summary>
    private IEnumerator BestScoreDisplay(bool bestScore, bool bestDistance, bool bestOrbs)
    {
        while (Singleton<DialogManager>.Instance.DialogActive || !Singleton<GameController>.Instance.LevelFinished)
        {
            yield return null;
        }

        var newScores = 0;
        newScores += bestScore ? 1 : 0;
        newScores += bestDistance ? 1 : 0;
        newScores += bestOrbs ? 1 : 0;

        // Midpoint of the tk2d camera's screen extents, where each best-score effect is placed.
        var effectPos = new Vector3(Singleton<GameController>.Instance.tk2dCam.ScreenExtents.width / 2.0f, Singleton<GameController>.Instance.tk2dCam.ScreenExtents.height / 2.0f, 0.0f);

        this.ScoreTitle.text = Language.Get(newScores > 1 ? kNewScoresTitle : kNewScoreTitle);
        // The title grows to 1.4 times its size over 0.1 s and shrinks back; its scale is then set
        // exactly to one.
        yield return StartCoroutine(GUIHelper.Pulse(this.ScoreTitle.transform, 1.4f, 0.1f));
        yield return new WaitForSeconds(0.1f);
        this.ScoreTitle.transform.localScale = Vector3.one;

        if (bestScore)
        {
            var effect = GOPool.Instance.Pop("BestScoreEffect");
            // Detached from its pool parent before being positioned.
            effect.transform.parent = null;
            effect.transform.position = effectPos;
            yield return StartCoroutine(GUIHelper.Pulse(this.Score.transform, 1.2f, 0.15f));
            this.Score.transform.localScale = Vector3.one;
        }

        if (bestDistance)
        {
            var effect = GOPool.Instance.Pop("BestScoreEffect");
            effect.transform.parent = null;
            effect.transform.position = effectPos;
            // Not awaited, so the metres label pulses alongside the distance number.
            StartCoroutine(GUIHelper.Pulse(this.MetersLabel.transform, 1.2f, 0.15f));
            yield return StartCoroutine(GUIHelper.Pulse(this.Distance.transform, 1.2f, 0.15f));
            this.Distance.transform.localScale = Vector3.one;
            this.MetersLabel.transform.localScale = Vector3.one;
        }

        yield return new WaitForSeconds(0.1f);

        if (bestOrbs)
        {
            var effect = GOPool.Instance.Pop("BestScoreEffect");
            effect.transform.parent = null;
            effect.transform.position = effectPos;
            yield return StartCoroutine(GUIHelper.Pulse(this.Orbs.transform, 1.2f, 0.15f));
            this.Orbs.transform.localScale = Vector3.one;
        }

        yield return null;
    }

    /// <summary>
    /// When an ad may play and PlayAd reports AttemptingToShow, quitting waits for OnAdClosed; any
    /// other result quits at once.
    /// </summary>
    public void OnQuitPressed()
    {
        if (!Singleton<GameController>.Instance.CanShowGameOverAd())
        {
            this.OnQuitPressedInternal();
            return;
        }

        GlobalAdController.AdPlayResult adPlayResult;
        Singleton<GlobalAdController>.Instance.PlayAd(GlobalAdController.AdLocations.GameOver, out adPlayResult);

        if (adPlayResult != GlobalAdController.AdPlayResult.AttemptingToShow)
        {
            this.OnQuitPressedInternal();
        }

    }

    private void OnQuitPressedInternal()
    {
        Singleton<StateManager>.Instance.SetState(StateManager.States.Start, true);

        EventsEngine.RestartLevel();
    }

    /// <summary>
    /// Ads closed at other locations are ignored. The remove-ads offer appears when
    /// GameOverAdsShown is a multiple of AdvertMessageFrequency; with a frequency of 3, that is
    /// after the third, sixth and later ads. Yes runs only RemoveAds, while No quits.
    /// </summary>
    private void OnAdClosed(GlobalAdController.AdLocations location)
    {
        if (location == GlobalAdController.AdLocations.GameOver)
        {
            if (Singleton<GlobalAdController>.Instance.GameOverAdsShown % Singleton<FuseServerVariables>.Instance.AdvertMessageFrequency == 0.0f)
            {
                var message = Language.Get("S_ADVERTS_BODY") + "\n\n" + Language.GetFormatted("S_ADVERTS_Q", CurrencyHelper.Pound, Singleton<FuseServerVariables>.Instance.RemoveAdsPrice);
                Singleton<DialogManager>.Instance.DisplayDialog(DialogManager.DialogTypes.YesNo, message, Language.Get("S_BUTTON_YES"), Language.Get("S_BUTTON_NO"), new System.Action(Singleton<StateManager>.Instance.Common.RemoveAds), new System.Action(OnQuitPressedInternal));
            }
            else
            {
                this.OnQuitPressedInternal();
            }
        }
    }
}
