/*
 * Slides its object horizontally into its placed position each time it is enabled. The slide
 * starts Distance units to the left or right and eases in and out over TimeToMove.
 */
using System.Collections;
using UnityEngine;

public class HUDMovement : MonoBehaviour
{
	public enum Directions
	{
		Left,
		Right
	}
	
	public Directions Direction;
	public float Distance = 1000.0f;
	public float TimeToMove = 1.0f;
	
	private Vector3 mInitialPosition;
	private Vector3 mTargetPosition;
	private bool mIsTransitioning;
	private float mTimer;


	void Awake()
	{
		// The position set in the editor becomes the target. The object is then pushed out to the
		// start position, Distance away on the chosen side.
		mTargetPosition = transform.localPosition;
		mInitialPosition = new Vector3(
			(Direction == Directions.Left) ? mTargetPosition.x - Distance : mTargetPosition.x + Distance,
			mTargetPosition.y, mTargetPosition.z);
		transform.localPosition = mInitialPosition;
	}
	
	void OnEnable()
	{
		// The current y is copied into both ends, so a vertical move made while the object was
		// disabled is kept.
		mTargetPosition.y = transform.localPosition.y;
		mInitialPosition.y = transform.localPosition.y;
		transform.localPosition = mInitialPosition;
		
		mIsTransitioning = true;
		mTimer = 0.0f;
	}
	
	IEnumerator SetUp()
	{
		yield return null;
		
		mTargetPosition = transform.localPosition;
		mInitialPosition = new Vector3(
			(Direction == Directions.Left) ? mTargetPosition.x - Distance : mTargetPosition.x + Distance,
			mTargetPosition.y, mTargetPosition.z);
		transform.localPosition = mTargetPosition;
		
		mIsTransitioning = true;
		mTimer = 0.0f;
	}
	
	
	void OnDisable()
	{
		// Parking the object at the start position means the next enable slides it in again.
		transform.localPosition = mInitialPosition;
		mIsTransitioning = false;
	}
	
	
	void Update()
	{
		if (mIsTransitioning)
		{
			// Each frame adds fixedDeltaTime / TimeToMove. For example, 0.02 / 1.0 finishes in 50
			// frames.
			mTimer += 1.0f/TimeToMove * Time.fixedDeltaTime;
			transform.localPosition = Vector3.Lerp(mInitialPosition, mTargetPosition, AnimationCurves.EaseInOut(mTimer, EasingType.Quadratic));
			
			if (mTimer >= 1.0f)
			{
				mIsTransitioning = false;
			}
		}
	}
}
