/*
 * Moves a pooled scenery object left at a share of the track speed, where its layer and theme set
 * that share. Once the object has scrolled off the left edge, it goes back to LevelController.
 * Analyse measures the object, Init fetches its speed and the camera, and the queue checks compare
 * x with the screen width.
 */
using UnityEngine;
using com.sellalio;


public class ParallaxedObject : CachedBehaviour
{
	public bool WasUsedByPreprocessor;
	public ParallaxedObjectMetadata MetadataRef;
	
	public PieceTheme Theme;
	public ParallaxLayer Layer;
	
	public bool IsActive;
	
	private float mParallaxSpeed;

	public float YOffset;
	
	public bool IsInverted;
	
	[HideInInspector] public float Width = -1f;
	[HideInInspector] public float PaddedWidth = -1f;
	
	// Required for dynamic scaling camera resolutions
	private tk2dCamera mCam;
	
	public void Analyse()
	{
		tk2dSprite spr = GetComponent<tk2dSprite>();
		Width = spr.GetWidthRegardlessOfSign();
		// Adds a 1% margin, so a width of 200 gives 202 and the object is fully past the left edge
		// before it is recycled.
		PaddedWidth = Width * 1.01f;
	}
	
	public void Init()
	{
		LayerRange lr = null;
		
		switch (Layer)
		{
			case ParallaxLayer.Background3:	lr = Singleton<LevelController>.Instance.Background3; break;
			case ParallaxLayer.Background2:	lr = Singleton<LevelController>.Instance.Background2; break;
			case ParallaxLayer.Background1:	lr = Singleton<LevelController>.Instance.Background1; break;
			case ParallaxLayer.Foreground:	lr = Singleton<LevelController>.Instance.Foreground; break;
		}
		
		if (lr != null)
		{
			// Transition themes match no case and keep the previous mParallaxSpeed.
			switch (Theme)
			{
				case PieceTheme.TheCountryside: mParallaxSpeed = lr.CountrysideParallaxSpeed; break;
				case PieceTheme.TheForest: 		mParallaxSpeed = lr.ForestParallaxSpeed; break;
				case PieceTheme.TheCaves: 		mParallaxSpeed = lr.CavesParallaxedSpeed; break;
			}
		}
		
		// Required for dynamic scaling camera resolutions
		if (mCam == null)
		{
			mCam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
		}
	}
	
	public void Invert()
	{
		IsInverted = true;
		
		Vector3 scale = transform.localScale;
		scale.x = -scale.x;
		transform.localScale = scale;
	}
	
	private void Update()
	{
		if (IsActive && Singleton<GameController>.Instance.IsGameRunning)
		{
			Vector3 pos = transform.position;
			// A DeltaTrackSpeed of 10 with a speed of 0.5 moves the object 5 units this frame.
			pos.x -= (Singleton<GameController>.Instance.DeltaTrackSpeed * mParallaxSpeed);
			transform.position = pos;
		}
	}

	void LateUpdate()
	{
		if (IsActive && Singleton<GameController>.Instance.IsGameRunning)
		{
			// Runs in LateUpdate, so the test sees this frame's final position. An inverted object
			// is recycled once x drops below 0 rather than below -PaddedWidth.
			if (transform.position.x < (IsInverted ? 0f : -PaddedWidth))
			{
				// Deactivating first stops further movement before LevelController is told the
				// object is done.
				Reinit();
				Singleton<LevelController>.Instance.OnParallaxedObjectFinished(MetadataRef);
			}
		}
	}
	
	public void Reinit()
	{
		IsActive = false;
		IsInverted = false;
	}
	
	public bool IsQueuedAndVisible()
	{
		// An x of exactly -25 returns true without any camera test.
		if (transform.position.x == LevelController.kParallaxStartPosition)
		{
			return true;
		}
		else if (mCam)
		{
			// Inverted objects get an extra Width beyond the screen's right edge.
			return (transform.position.x >= 0f && transform.position.x <= (mCam.ScreenExtents.width + ((IsInverted ? Width : 0f)) ));
		}
		
		return false;
	}
	
	public bool IsQueuedAndOffscreen()
	{
		if (transform.position.x == LevelController.kParallaxStartPosition)
		{
			return true;
		}
		else if (mCam)
		{
			return (transform.position.x > (mCam.ScreenExtents.width + (IsInverted ? Width : 0f )));
		}
		
		return false;
	}
}
