/*
 * A fish that leaps as the player approaches. It waits until the Switch is close enough that
 * reaching it takes half the jump animation, then plays the jump. While jumping it scales the
 * animation speed to track-speed changes and triggers a splash, a sound and its reflection at a
 * rising height and at a falling height. OnEnable resets all state so a pooled fish can be reused.
 */
using UnityEngine;

public class Fish : CachedBehaviour
{
    private float mInitialTrackSpeed = 0f;
	
    public ParticleSystem SmallSplash = null;
    public ParticleSystem LargeSplash = null;
	public GameObject Rig = null;
	
    private bool mIsWaiting = true;
    private bool mComingDown = false;
    private bool mJumpComplete = false;

    public float SmallSpawnHeight = 20f;
    public float LargeSpawnHeight = 40f;

    public LightOrbPlacement LightOrb;	
    public GameObject Reflection;
	
    private void OnEnable()
    {
        mComingDown = false;
        mJumpComplete = false;
        if(Reflection != null) {
            Reflection.gameObject.SetActive(false);
        }
        Reset();
    }
	
    private void Start()
    {
        // ClampForever holds the last frame, so the fish stays posed after the jump ends.
        animation["jump"].wrapMode = WrapMode.ClampForever;
    }
	
    private void Update()
    {
        if (mIsWaiting) {
            // Time to reach the Switch in seconds. For example, 300 units ahead at TrackSpeed 150
            // gives 2, so a 4-second jump starts now.
            float fTimeToCover = (transform.position.x - Singleton<GameController>.Instance.Switch.transform.position.x) / Singleton<GameController>.Instance.TrackSpeed;
            if(fTimeToCover <= animation["jump"].length/2) {
                animation.Play ("jump");
                mIsWaiting = false;
                // The speed at jump start is the baseline for the ratio in UpdateAnims.
                mInitialTrackSpeed = Singleton<GameController>.Instance.TrackSpeed;
                if(LightOrb != null) {
                    LightOrb.Init();
                }
            }
        }
        else {
            UpdateAnims();
		
            // Both splashes are pinned to y = 20. The large splash also copies the small splash's
            // x and z, so both play at the same spot.
            SmallSplash.transform.position = new Vector3(SmallSplash.transform.position.x, 20f, SmallSplash.transform.position.z);
            LargeSplash.transform.position = new Vector3(SmallSplash.transform.position.x, 20f, SmallSplash.transform.position.z);

            if(!mJumpComplete){
                // The rise branch fires once the rig reaches SmallSpawnHeight. The fall branch
                // fires only after mComingDown is set and more than 2 seconds of the jump have
                // played, which keeps it from firing on the way up. mJumpComplete then stops both
                // branches.
                if(Rig.transform.position.y >= SmallSpawnHeight  && !mComingDown) {
                    if(Reflection != null) {
                        Reflection.gameObject.SetActive(true);
                    }
                    SmallSplash.Play ();
                    Singleton<SoundManager>.Instance.OnFishJump();
                    mComingDown = true;
                }
                else if(Rig.transform.position.y <= LargeSpawnHeight && mComingDown && animation["jump"].time > 2f) {
                    if(Reflection != null) {
                        Reflection.gameObject.SetActive(false);
                    }
                    LargeSplash.Play ();
                    Singleton<SoundManager>.Instance.OnFishLand();
                    mJumpComplete = true;
                }
            }
        }
    }

    private void UpdateAnims()
    {
        if (Singleton<GameController>.Instance.Switch.IsAlive()) {
            if(Singleton<GameController>.Instance.TrackSpeed != 0) {
                // This works out to current speed divided by initial speed. For example, starting
                // at 100 and now at 150 gives an animation speed of 1.5. After the Switch dies the
                // speed keeps its last value.
                float fSpeedMod = 1/ (mInitialTrackSpeed/ Singleton<GameController>.Instance.TrackSpeed);
                animation["jump"].speed = fSpeedMod;
            }
            else {
                animation["jump"].speed = 0f;
            }
        }
    }
    
    private void Reset()
    {
        mIsWaiting = true;
        // Rewinding, playing, sampling and stopping poses the rig on the first frame of the jump
        // without letting it run.
        animation.Rewind("jump");
        animation.Play();
        animation.Sample ();
        animation.Stop("jump");
        
        SmallSplash.Clear(true);
        SmallSplash.Stop (true);
        LargeSplash.Clear(true);
        LargeSplash.Stop (true);
    }
}
