/*
 * Animates a kite that, once released, rises and drifts until it goes off the top of the screen
 * and then disables itself. OnEnable clears the motion state so a reused kite starts still;
 * Release starts the flight that Update then steers each frame.
 */
using UnityEngine;

public class SwitchKite : CachedBehaviour
{
    bool mFlyingAway = false;

    Vector3 mNewPos = new Vector3();
    float mYAcceleration = 0f;
    float mYCurrentVelocity;

    float mXAcceleration = 0f;
    float mXCurrentVelocity;

    void OnEnable()
    {
        mFlyingAway = false;
        animation.Play("KiteFlying");
        mYAcceleration = 0f;
        mXAcceleration = 0f;
        mXCurrentVelocity = 0f;
        mYCurrentVelocity = 0f;
    }

    public void Release()
    {
        animation.CrossFade("KiteRelease", 0.2f);
        mFlyingAway = true;
    }

    void Update()
    {
        if( mFlyingAway )
        {
            mNewPos = transform.position;

            // Eases the upward speed toward 150 units per second within a few hundredths of a
            // second.
            mYAcceleration = Mathf.SmoothDamp( mYAcceleration, 150f, ref mYCurrentVelocity, 0.05f );
            mNewPos.y += mYAcceleration * Time.deltaTime;

            // Eases the sideways speed toward 80 minus the track speed; with a TrackSpeed of 200
            // that is -120 units per second.
            mXAcceleration = Mathf.SmoothDamp( mXAcceleration, -(GameController.Instance.TrackSpeed - 80f), ref mXCurrentVelocity, 0.5f );
            mNewPos.x += mXAcceleration * Time.deltaTime;
            transform.position = mNewPos;

            if (transform.position.y > GameController.Instance.tk2dCam.ScreenExtents.height)
            { 
                gameObject.SetActive( false );
            }
        }
    }
}
