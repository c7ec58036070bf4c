/*
 * Tracks a floor height (CurrentFloorHeight) and a height type for one object, so other code can
 * read where the floor is under it. On enable it waits for the end of the frame and resets to the
 * default height. It then either finds water with a downward raycast or casts left to find the
 * changer behind it, taking that changer's target type and floor type, and maps the type to a
 * GameController height. Later changes arrive through SetFloorHeightTo, which either snaps the
 * height or eases it with a coroutine; level restarts reset non-static objects to the standard
 * height.
 */
using System.Collections;
using UnityEngine;
public class FloorHeightController : MonoBehaviour
{
    public bool IsSwich = false;
    public bool IsStatic = false;

    public bool IgnoreChangers = false;

    public bool KeepCheckingWater = false;

    public float CurrentFloorHeight = 70;
    public GameController.FloorTypes FloorType = GameController.FloorTypes.Grass;

    public bool MoveIfOnChanger = true;
    public FloorHeightChanger.HeightTypes FloorHeightType = FloorHeightChanger.HeightTypes.Standard;

    /// <summary>
    /// Set in OnEnable and cleared at the end of Update, so OnTriggerEnter only moves the object
    /// against a changer in the frames right after enabling.
    /// </summary>
    private bool mJustEnabled = false;
    void Awake()
    {
        EventsEngine.OnLevelRestarted += OnLevelRestarted;
    }

    void OnDestroy()
    {
        EventsEngine.OnLevelRestarted -= OnLevelRestarted;
    }

    /// <summary>
    /// Static objects keep their height and type across restarts; other objects abort any running
    /// tween or jump and return to the default height.
    /// </summary>
    void OnLevelRestarted()
    {
        if (!IsStatic)
        {
            StopAllCoroutines();
            CurrentFloorHeight = Singleton<GameController>.Instance.DefaultFloorPos;
            FloorHeightType = FloorHeightChanger.HeightTypes.Standard;
        }
    }

    public void OnEnable()
    {
        mJustEnabled = true;

        if (!IsStatic)
        {
            StartCoroutine(CheckInitialPosition());
        }
    }

    /// <summary>
    /// Waiting for the end of the frame means the raycasts below read transform.position after the
    /// object has been placed for this frame.
    /// </summary>
    IEnumerator CheckInitialPosition()
    {
        yield return new WaitForEndOfFrame();

        CurrentFloorHeight = Singleton<GameController>.Instance.DefaultFloorPos;
        FloorHeightType = FloorHeightChanger.HeightTypes.Standard;

        RaycastHit hit;
        // Water below takes priority: when it is found, the leftward changer search is skipped,
        // and SetPositionBasedOnType re-applies the water height.
        if (!CheckForWater())
        {
            // Casts 2000 units left against layer 17 only; the first hit tells which section the
            // object is in. With no hit the type stays Standard.
            if (Physics.Raycast(transform.position, Vector3.left, out hit, 2000, 1 << 17))
            {
                FloorHeightChanger currentFloorHeightChanger = hit.collider.gameObject.GetComponent<FloorHeightChanger>();

                if (currentFloorHeightChanger)
                {
                    FloorHeightType = currentFloorHeightChanger.TransitionToType;
                }

                FloorTypeChanger floorTypeChanger = hit.collider.gameObject.GetComponent<FloorTypeChanger>();
                if(floorTypeChanger != null)
                {
                    FloorType = floorTypeChanger.FloorType;
                }
            }
        }

        SetPositionBasedOnType();
    }

    /// <summary>
    /// Height types not listed here leave CurrentFloorHeight unchanged.
    /// </summary>
    private void SetPositionBasedOnType()
    {
        switch (FloorHeightType)
        {
            case FloorHeightChanger.HeightTypes.Standard:
                CurrentFloorHeight = Singleton<GameController>.Instance.DefaultFloorPos;
                break;
            case FloorHeightChanger.HeightTypes.Water:
                CurrentFloorHeight = Singleton<GameController>.Instance.WaterFloorPos;
                break;
            case FloorHeightChanger.HeightTypes.Spikes:
                CurrentFloorHeight = Singleton<GameController>.Instance.SpikesFloorFos;
                break;
            case FloorHeightChanger.HeightTypes.Bridge:
                CurrentFloorHeight = Singleton<GameController>.Instance.BridgeFloorPos;
                break;
        }
    }

    /// <summary>
    /// On a hit it sets the type and height to water before returning true; a miss changes nothing.
    /// </summary>
    private bool CheckForWater()
    {
        if (Physics.Raycast(transform.position, Vector3.down, 1000, 1 << 4))
        {
            FloorHeightType = FloorHeightChanger.HeightTypes.Water;
            CurrentFloorHeight = Singleton<GameController>.Instance.WaterFloorPos;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Inactive objects cannot start coroutines, so the whole call is ignored, including the type
    /// update at the end.
    /// </summary>
    public void SetFloorHeightTo(float newFloorHeight, FloorHeightChanger.HeightTypes heightType)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        StopCoroutine("TranslateFloorHeightTo");

        // Leaving water or spikes snaps at once, and entering water or spikes also snaps; only
        // moves between other types are eased. Example: Standard to Bridge tweens, while Bridge to
        // Water snaps.
        if (FloorHeightType == FloorHeightChanger.HeightTypes.Water || FloorHeightType == FloorHeightChanger.HeightTypes.Spikes)
        {
            CurrentFloorHeight = newFloorHeight;
        }
        else if (heightType == FloorHeightChanger.HeightTypes.Water || heightType == FloorHeightChanger.HeightTypes.Spikes)
        {
            CurrentFloorHeight = newFloorHeight;

            // The little jump only applies to the object flagged IsSwich, and only while that
            // player is in its Running state.
            if (IsSwich && Singleton<GameController>.Instance.Switch.m_state == Player.State.Running)
            {
                StartCoroutine("DoLittleJumpOverWater", newFloorHeight);
            }
        }
        else
        {
            StartCoroutine("TranslateFloorHeightTo", newFloorHeight);
        }

        // The type is stored after choosing the branch, because the checks above compare the old
        // type with the new one.
        FloorHeightType = heightType;
    }

    void Update()
    {
        if (Singleton<GameController>.Instance == null || Singleton<LevelController>.Instance == null)
        {
            return;
        }

        if (IsSwich)
        {
            // For the IsSwich object, water checking follows the flourish flag each frame.
            KeepCheckingWater = Singleton<GameController>.Instance.PerformingFlourish;
        }

        if (KeepCheckingWater)
        {
            // Only the first two active pieces are checked, so ActivePieces must hold at least two
            // entries.
            bool currentLevelIsWater = Singleton<LevelController>.Instance.ActivePieces[0].PieceRef.IsWater || Singleton<LevelController>.Instance.ActivePieces[1].PieceRef.IsWater;
            // A Water type falls back to Standard when neither piece is water or no water lies
            // below; other types are left alone.
            if (!currentLevelIsWater || (currentLevelIsWater && !CheckForWater()))
            {
                if (FloorHeightType == FloorHeightChanger.HeightTypes.Water)
                {
                    FloorHeightType = FloorHeightChanger.HeightTypes.Standard;
                    CurrentFloorHeight = Singleton<GameController>.Instance.DefaultFloorPos;
                }
            }
        }
        mJustEnabled = false;
    }

    /// <summary>
    /// t advances at 2 times TrackSpeedIncrease per second, so at an increase of 1 the move takes
    /// about half a second. The final assignment lands exactly on the target, because the last Lerp
    /// uses a t below 1.
    /// </summary>
    IEnumerator TranslateFloorHeightTo(float newFloorHeight)
    {
        float startHeight = CurrentFloorHeight;
        float step = 2;
        float t = 0;
        while (t < 1)
        {
            CurrentFloorHeight = Mathf.Lerp(startHeight, newFloorHeight, t);
            t += Time.deltaTime * (step * Singleton<GameController>.Instance.TrackSpeedIncrease);
            yield return null;
        }
        CurrentFloorHeight = newFloorHeight;
    }

    /// <summary>
    /// Runs for about 0.05 s (t reaches 0.1 at 2 per second). It holds the Move touch input each
    /// frame when the target height is 0 or below, then releases input.
    /// </summary>
    IEnumerator DoLittleJumpOverWater(float newFloorHeight)
    {
        float step = 2;
        float t = 0;
        while (t < 0.1f)
        {
            if (newFloorHeight <= 0 && t <= 0.1f)
            {
                Singleton<GameController>.Instance.Switch.TouchListener(true, Player.ButtonTypes.Move);
            }

            t += Time.deltaTime * step;
            yield return null;
        }

        Singleton<GameController>.Instance.Switch.TouchListener(false, Player.ButtonTypes.None);
    }

    void OnTriggerEnter(Collider other)
    {
        if (!mJustEnabled || !MoveIfOnChanger)
        {
            return;
        }

        if (other.gameObject.layer == 17)
        {
            Collectable collectable = GetComponent<Collectable>();
            // Collectables with a non-default movement type keep their placement.
            if (collectable != null && collectable.MovementType != Collectable.eMovementType.Default)
            {
                return;
            }

            FloorHeightChanger changer = other.GetComponent<FloorHeightChanger>();
            if (changer != null)
            {
                Vector3 pos = transform.position;
                // Places the object 150 units left of the changer when the changer leaves
                // Standard, and 150 units right otherwise. It then reruns OnEnable so the initial
                // check repeats from the new spot. Example: a changer at x=500 leaving Standard
                // puts the object at x=350.
                pos.x = changer.transform.position.x + (changer.TransitionFromType == FloorHeightChanger.HeightTypes.Standard ? -150 : 150);
                transform.position = pos;
                OnEnable();
            }
        }
    }

    void OnDrawGizmos()
    {
        if (KeepCheckingWater)
        {
            // Draws the same 1000-unit downward probe that CheckForWater casts.
            Vector3 dstPos = transform.position;
            dstPos.y -= 1000;
            Gizmos.DrawLine(transform.position, dstPos);
        }
    }
}
