/*
 * Places a sprite under ShadowCaster every LateUpdate, at the caster's x plus XOffset and its z,
 * at a tracked floor height, and always in the rotation it started with. UpdateState and
 * ChangeState swap between the shadow material and scale and the reflection ones when Fhc reports
 * water or spikes. The swap waits out a delay that depends on the floor being entered or left, and
 * the delay shortens as track speed rises. Alpha fades as the caster climbs toward the ceiling.
 * The public BlendIn and BlendOut start a half-second ramp of the reflection material's "_Blend"
 * value.
 */
using UnityEngine;

/// <summary>
/// For any game object that requires to have a shadow(/reflection) cast
/// onto the floor that reflects the rotation of said object, this script
/// will post a silhouette onto the floor, as well as changing its colour
/// when the floor changes to liquid
/// </summary>
public class Shadow : CachedBehaviour 
{
	/// <summary>
	/// Local scales applied in OnEnable and on each state swap; height never changes them.
	/// </summary>
	public Vector3 ShadowMaxSize;
	public Vector3 ReflectionMaxSize;
	public float XOffset;
	/// <summary>
	/// When true, the sprite keeps its own y instead of moving to mFloorPos.
	/// </summary>
	public bool ClampY = false;

	private ShadowTypes mCurrentState;
	private Quaternion mInitialRot;

    private bool mBlendingIn, mBlendingOut;
    private float mBlendTimer;

	public Material ShadowMaterial;
	public Material ReflectionMaterial;
	
	/// <summary>
	/// True while a swap is waiting out its delay; mChangeTime and mChangeDelay hold when that wait
	/// started and how long it lasts.
	/// </summary>
	private bool mChangingType = false;
	
	private float mChangeTime;
	private float mChangeDelay;
	
	/// <summary>
	/// Delays in seconds before dividing by TrackSpeedIncrease, e.g. 0.1 at an increase of 2 waits
	/// 0.05 s.
	/// </summary>
	private float mOnToWaterDelay = 0.1f;
	private float mFromWaterDelay = 0.16f;
	private float mOnToSpikesDelay = 0.06f;
	private float mFromSpikesDelay = 0.17f;

	
	public GameObject ShadowCaster;
	
	public FloorHeightController Fhc;
	
	/// <summary>
	/// Floor type recorded at the last completed swap, used to pick the delay for leaving water or
	/// spikes.
	/// </summary>
	private FloorHeightChanger.HeightTypes mFloorType = FloorHeightChanger.HeightTypes.Standard;
	
	public enum ShadowTypes
	{
		Unknown = 0,
		Shadow = 1,
		Reflection = 2
	}

	public bool	isSwitch;
	private bool mHasTintProperty;
	
	void Awake()
	{
		// On low-end devices only shadows flagged isSwitch survive; the return keeps the rest of
		// Awake off the destroyed object.
		if(BootLoader.sLowEnd && isSwitch == false)
		{
			Destroy(gameObject);
			return;
		}

		// Use parent by default if no shadow cast object passed in
		if(ShadowCaster == null)
		{
			// With no caster assigned, a parent transform is required here.
			ShadowCaster = transform.parent.gameObject;
		}

		//Get if the relection material has the tint property (only old pieces have it or do on lower-end)
		mHasTintProperty = ReflectionMaterial != null && ReflectionMaterial.HasProperty("_Tint");


		mReflectionColor = Color.white;
		mReflectionTint = Vector4.one;
		// mFloorPos is still 0 here, so unless ClampY is set the first position sits at y 0 until
		// LateUpdate runs.
		mNewPos =  new Vector3(ShadowCaster.transform.position.x + XOffset, ClampY ? transform.position.y : mFloorPos, ShadowCaster.transform.position.z);
		mInitialRot = transform.rotation;
	}
	
	void OnEnable()
	{
		// Every enable starts as a shadow whatever the floor; UpdateState swaps later after the
		// usual delay.
		mCurrentState = ShadowTypes.Shadow;
		
		renderer.material = ShadowMaterial;
		transform.localScale = ShadowMaxSize;

        mFloorType = FloorHeightChanger.HeightTypes.Standard;

        if( Fhc == null )
        {
            Debug.LogError( "FHC is null on " + ShadowCaster.name );
        }
    }

    float mFloorPos;
	
	Color mReflectionColor;
    Vector4 mReflectionTint;
	
	Vector3 mNewPos;

	float mAlpha;
	float mHeightDiff;
	float mHeightOffFloor;

	float mScaleMultiplier;
	
	// Update is called once per frame
	void LateUpdate () 
	{
		//Some elements are not available while bootstrapping.
		if(Singleton<GameController>.Instance == null)
			return;

        UpdateState();

        if(mCurrentState == ShadowTypes.Shadow)
        {
            // In shadow state the floor is only followed while at or above BridgeFloorPos; below
            // that the last value is kept. Min takes the lower of Fhc's own y and its reported
            // height.
            if( Fhc.CurrentFloorHeight >= Singleton<GameController>.Instance.BridgeFloorPos )
            {
                mFloorPos = Mathf.Min( Fhc.transform.position.y, Fhc.CurrentFloorHeight );
            }
        }
        else if(mCurrentState == ShadowTypes.Reflection)
        {
            if( Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes )
            {
                mFloorPos = Mathf.Min( Fhc.transform.position.y, Fhc.CurrentFloorHeight );
            }
            else if( Fhc.CurrentFloorHeight <= Singleton<GameController>.Instance.WaterFloorPos )
            {
                // Over water the reflection sits at Fhc's y but never above 20, not at the
                // reported floor height.
                mFloorPos = Mathf.Min( Fhc.transform.position.y, 20f );
            }
        }

		// Update position and rotation (ignore their Z position)
		mNewPos.x = ShadowCaster.transform.position.x + XOffset;
		mNewPos.y = ClampY ? transform.position.y : mFloorPos;
		mNewPos.z = ShadowCaster.transform.position.z;

        transform.position = mNewPos;
		transform.rotation = mInitialRot;

        mHeightDiff = Singleton<GameController>.Instance.CeilingHeight - mFloorPos;
        
        mHeightOffFloor = ShadowCaster.transform.position.y - mFloorPos;
        
        // E.g. ceiling 600, floor 100, caster 350: diff 500, height 250, multiplier 0.5, alpha
        // 0.75. At the ceiling alpha is 0.5; a caster below the floor clamps to 1.
        mScaleMultiplier = mHeightOffFloor / mHeightDiff;

        mAlpha = Mathf.Clamp01( 1f - (mScaleMultiplier / 2f) );
		
		mReflectionTint.w = mAlpha;
		mReflectionColor.a = mAlpha;

		if(mCurrentState == ShadowTypes.Shadow)
		{
			renderer.material.color = mReflectionColor;
		}
		else if(mCurrentState == ShadowTypes.Reflection && ReflectionMaterial != null)
		{
			if(mHasTintProperty)
			{
				renderer.material.SetVector("_Tint", mReflectionTint);
			}
			else
			{
                // Just blend in/out level on reflection material, set the colour of the material whilst it blends, sorry designers
				renderer.material.color = mReflectionColor;
			}

            if( mBlendingIn || mBlendingOut )
            {
                // Moves 1/0.5 per second, so the blend goes from 0 to 1 in half a second; this
                // only runs in reflection state with a reflection material.
                mBlendTimer += ( ( mBlendingIn ) ? 1f : -1f ) / 0.5f * Time.deltaTime;

                renderer.material.SetFloat( "_Blend", mBlendTimer );

                // The ramp stops only once past 0 or 1, so the last value written may slightly
                // overshoot.
                if( mBlendTimer > 1f ||
                    mBlendTimer < 0f )
                {
                    mBlendingIn = false;
                    mBlendingOut = false;
                }

            }
		}
	}

    public void BlendIn()
    {
        mBlendTimer = 0f;
        mBlendingIn = true;
    }
    public void BlendOut()
    {
        mBlendTimer = 1f;
        mBlendingOut = true;
    }
	
	// If there is a different shadow to be used for water ( a reflection of the cake in this case )
	// switch to it instead
	void UpdateState()
	{
		// Without a reflection material the sprite stays a shadow.
		if(ReflectionMaterial != null)
		{
			bool needsReflection = ((Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water || 
                Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes) && 
                mCurrentState != ShadowTypes.Reflection);
			
			bool needsShadow = ((Fhc.FloorHeightType != FloorHeightChanger.HeightTypes.Water 
                && Fhc.FloorHeightType != FloorHeightChanger.HeightTypes.Spikes
				&& mCurrentState == ShadowTypes.Reflection));
			
			// Each flag is true only when the current state disagrees with the floor: needsReflection
			// on entering water or spikes, needsShadow on leaving them.
			if(needsReflection || needsShadow)
			{
				ChangeState();
			}
			else
			{
				mChangingType = false;
			}
		}
	}
	
	void ChangeState()
	{
		// The delay is picked once, when a pending swap begins; a move with no water or spikes on
		// either side keeps the previous mChangeDelay.
		if(mChangingType == false)
		{
			if(Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Water)
			{
				mChangeDelay = mOnToWaterDelay;
			}
			else if(mFloorType == FloorHeightChanger.HeightTypes.Water)
			{
				mChangeDelay = mFromWaterDelay;
			}
			else if(Fhc.FloorHeightType == FloorHeightChanger.HeightTypes.Spikes)
			{
				mChangeDelay = mOnToSpikesDelay;
			}
			else if(mFloorType == FloorHeightChanger.HeightTypes.Spikes)
			{
				mChangeDelay = mFromSpikesDelay;
			}
			
			mChangingType = true;
			mChangeTime = Time.time;
		}
		
		// The swap completes when the speed-scaled delay has passed, or at once for an isSwitch
		// shadow during a flourish or while the player is idle, or whenever Fhc.KeepCheckingWater
		// is set.
		if((Time.time - mChangeTime) > (mChangeDelay / Singleton<GameController>.Instance.TrackSpeedIncrease)
			|| (isSwitch && (Singleton<GameController>.Instance.PerformingFlourish
				|| Singleton<GameController>.Instance.Switch.m_state == Player.State.LevelStart))
			|| Fhc.KeepCheckingWater)
		{
			mChangingType = false;
			// Toggles instead of reading the floor type, which is correct only because UpdateState
			// calls this while state and floor disagree.
			mCurrentState = (mCurrentState == ShadowTypes.Shadow) ? ShadowTypes.Reflection : ShadowTypes.Shadow;
			renderer.material = (mCurrentState == ShadowTypes.Shadow) ? ShadowMaterial : ReflectionMaterial;
			transform.localScale = (mCurrentState == ShadowTypes.Shadow) ? ShadowMaxSize : ReflectionMaxSize;
			// Store the current floor type so that any needed delays can happen
			mFloorType = Fhc.FloorHeightType;
		}
	}

} // end Shadow
