/*
 * Shows the quest rewards queued in QuestManager.QuestRewards one at a time and pauses the game by
 * setting Time.timeScale to zero while the dialog is up. Either button grants and removes the
 * front reward, then shows the next one, or, once the list is empty, restores the saved time scale
 * and closes. For bonus orbs, a coroutine counts the currency label up on real time, but the orbs
 * themselves are only added in OnYes. The list must hold at least one reward when Display is
 * called.
 */
using System;
using System.Collections;
using UnityEngine;

public class DialogQuest : Dialog
{
    public GameObject OrbReward2x;
    public GameObject AmmoReward;
    public UILabel OrbCurrencyLabel;
    public GameObject LightOrbChest;
    /// <summary>
    /// Time scale in force before Display set it to zero; it is restored only after the last reward
    /// is dismissed.
    /// </summary>
    private float mOriginalTimeScale;

    public override void Display(string body, string yesButton, string noButton, Action onYes, Action onNo)
    {
        base.Display(body, yesButton, noButton, onYes, onNo);
        Singleton<SoundManager>.Instance.OnNewRank();

        this.mOriginalTimeScale = Time.timeScale;
        // With the game paused, scaled deltaTime is zero, which is why GiveOrbReward measures time
        // with RealTime.
        Time.timeScale = 0;

        SetReward();
    }

    /// <summary>
    /// Activates the graphic for the front reward's key and deactivates the other two; a key
    /// matching none of them leaves all three hidden. The label is reset to the current currency
    /// before any count-up starts.
    /// </summary>
    private void SetReward()
    {
        this.LightOrbChest.SetActive(Singleton<QuestManager>.Instance.QuestRewards[0].Key == QuestManager.Rewards.BonusOrbs);
        this.OrbReward2x.SetActive(Singleton<QuestManager>.Instance.QuestRewards[0].Key == QuestManager.Rewards.DoubleOrbs);
        this.AmmoReward.SetActive(Singleton<QuestManager>.Instance.QuestRewards[0].Key == QuestManager.Rewards.UnlimitedCherries);

        this.OrbCurrencyLabel.text = Singleton<GameController>.Instance.OrbCurrency.ToString();

        if (Singleton<QuestManager>.Instance.QuestRewards[0].Key == QuestManager.Rewards.BonusOrbs)
        {
            this.StartCoroutine(this.GiveOrbReward());
        }
    }

    public override void OnYes()
    {

        // Stops an unfinished count-up so it cannot overwrite the label after the real orbs are
        // added.
        this.StopAllCoroutines();

        if (Singleton<QuestManager>.Instance.QuestRewards[0].Key == QuestManager.Rewards.BonusOrbs)
        {
            //give orbs
            Singleton<GameController>.Instance.ChangeOrbs(Singleton<QuestManager>.Instance.QuestRewards[0].Value);
        }

        // Removed only after granting, so index 0 still pointed at the reward that was just shown.
        Singleton<QuestManager>.Instance.QuestRewards.RemoveAt(0);

        if (Singleton<QuestManager>.Instance.QuestRewards.Count > 0)
        {
            this.SetReward();
        }
        else
        {
            // Re-enables the chests that GiveOrbReward hid.
            Singleton<StateManager>.Instance.ToggleChests(true);
            Time.timeScale = this.mOriginalTimeScale;

            if (!Singleton<GlobalGameVariables>.Instance.HasUnlockedUpdate2Features)
            {
                Singleton<GameController>.Instance.ForceUpdate2 = true;
            }

            if (Singleton<StateManager>.Instance.State == StateManager.States.Game)
            {
                Singleton<GameController>.Instance.Switch.SetInvincible();
            }

            base.OnYes();
        }
    }

    /// <summary>
    /// Both buttons dismiss the reward in the same way.
    /// </summary>
    public override void OnNo()
    {
        this.OnYes();
    }

    /// <summary>
    /// Hides the chests, waits 0.6 real seconds, then eases the label from the current currency to
    /// currency plus the reward value. With step 0.5 the rise lasts about two seconds. For example,
    /// 100 plus a 50-orb reward climbs slowly at first, then faster, toward 150.
    /// </summary>
    private IEnumerator GiveOrbReward()
    {
        Singleton<StateManager>.Instance.ToggleChests(false);

        var delay = 0f;
        while (delay < 0.6f)
        {
            delay += RealTime.deltaTime;
            yield return null;
        }

        float startValue = Singleton<GameController>.Instance.OrbCurrency;
        float targetValue = startValue + Singleton<QuestManager>.Instance.QuestRewards[0].Value;
        var currentValue = startValue;
        var t = 0f;
        var step = 0.5f;
        // The first collect sound plays on the first frame, then at most once every 0.1 seconds.
        var soundTargetTime = RealTime.time;

        while (t <= 1.0f)
        {
            if (RealTime.time >= soundTargetTime)
            {
                Singleton<SoundManager>.Instance.OnLightOrbCollected();

                soundTargetTime = RealTime.time + 0.1f;
            }

            currentValue = Mathf.Lerp(startValue, targetValue, AnimationCurves.EaseIn(t, EasingType.Quadratic));
            t += step * RealTime.deltaTime;

            this.OrbCurrencyLabel.text = Mathf.CeilToInt(currentValue).ToString();
            yield return null;
        }

        // The loop can end with t just below 1, so the exact target is written at the end.
        currentValue = targetValue;
        this.OrbCurrencyLabel.text = Mathf.CeilToInt(currentValue).ToString();
    }
}
