/*
 * A mystery box pickup that circles a moving centre. DoDefaultMovementType moves the centre left
 * and adds a point on a 100-unit circle whose angle grows while the box is active. Collecting
 * updates owned boxes, stats and quests and plays the count effect. Reset clears the spawner's
 * active flag; Christmas presents use the Still movement type.
 */
using UnityEngine;
public class MysteryBoxCollectable : Collectable
{
    private const float mRadius = 100f;
    public float mRotateSpeed = 2;
    private float mRotateAngle;

    /// <summary>
    /// The centre of the circle; only x and y are used.
    /// </summary>
    Vector3 mPosition;
    public bool IsChristmasPresent = false;

    /// <summary>
    /// Sets the circle centre, not the drawn position; the circle offset is added each frame.
    /// </summary>
    public void Position(Vector2 pos)
    {
        mPosition.x = pos.x;
        mPosition.y = pos.y;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (IsChristmasPresent)
        {
            MovementType = eMovementType.Still;
        }
    }

    protected override void Reset()
    {
        if (MysteryBoxSpawner.Instance != null)
        {
            MysteryBoxSpawner.Instance.MysteryBoxActive = false;
        }

        base.Reset();
    }

    public override void HasAppearedOnScreen()
    {
        Singleton<SoundManager>.Instance.OnMysteryBoxHasAppeared(IsFromSlug());
        base.HasAppearedOnScreen();
    }

    public override void HasMovedOffScreen()
    {
        Singleton<SoundManager>.Instance.OnMysteryBoxMissed();
        base.HasMovedOffScreen();
    }

    public override void Collect()
    {
        Singleton<StatsController>.Instance.ThisRun.MysteryBoxesCollected++;
        Singleton<StatsController>.Instance.MysteryBoxesCollectedTotal++;
        Singleton<SoundManager>.Instance.OnMysteryBoxCollected();
        Singleton<QuestManager>.Instance.CachedQuestEventEntries["mystery_boxes_collected"].Value++;
        Singleton<GameController>.Instance.NumMysteryBoxesOwned++;
        Singleton<MysteryBoxCountParticlesController>.Instance.Play(Singleton<GameController>.Instance.NumMysteryBoxesOwned);

        base.Collect();
    }

    protected override void WasMissed()
    {
        Singleton<StatsController>.Instance.ThisRun.MysteryBoxesMissed++;

        if (mSoundStarted)
        {
            Singleton<SoundManager>.Instance.OnMysteryBoxMissed();
        }
        
        base.WasMissed();
    }

    protected override void DoDefaultMovementType(ref float xPos, ref float yPos)
    {
        // Inactive boxes move at full track speed with a fixed angle; active boxes move at 0.4
        // times track speed and rotate.
        float newSpeed = Singleton<GameController>.Instance.TrackSpeed;
        if (IsActive)
        {
            newSpeed = (Singleton<GameController>.Instance.TrackSpeed * 0.4f);
            // When speed falls, the drop is doubled: from a last speed of 200 to 160 gives 160-40
            // = 120. mLastSpeed keeps its old value when the slowdown comes from death or the
            // player is not alive, so later frames keep measuring from the speed before death.
            bool speedDropped = newSpeed < mLastSpeed;
            newSpeed = speedDropped ? newSpeed - (mLastSpeed - newSpeed) : newSpeed;
            mLastSpeed = speedDropped && (Singleton<GameController>.Instance.SlowDownCause == GameController.SlowDownCauses.Death || Singleton<GameController>.Instance.Switch.IsAlive() == false) ? mLastSpeed : newSpeed;

            mPosition.x -= newSpeed * Time.deltaTime;
            // With mRotateSpeed 2, a full circle takes about 3.1 seconds.
            mRotateAngle += Time.deltaTime * mRotateSpeed;

            Vector2 pos = new Vector2(Mathf.Cos(mRotateAngle) * mRadius,
                                      Mathf.Sin(mRotateAngle) * mRadius);
            pos += mPosition.xy();

            xPos = pos.x;
            yPos = pos.y;
        }
        else
        {
            mPosition.x -= newSpeed * Time.deltaTime;

            Vector2 pos = new Vector2(Mathf.Cos(mRotateAngle) * mRadius,
                                    Mathf.Sin(mRotateAngle) * mRadius);
            pos += mPosition.xy();

            xPos = pos.x;
            yPos = pos.y;

            // Until activated, the box slides with the track at its current angle.
            CheckForActivate();
        }

    }
}
