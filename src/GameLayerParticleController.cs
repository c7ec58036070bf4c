using UnityEngine;
using System.Collections.Generic;


//
//
// The goal of this class is to keep streaming particles running on the screen.
//
public class GameLayerParticleController : MonoBehaviour 
{
	//
	// Inspector Properties.
	//
	// How many particle systems we are using.
	public List<ParticleSystem> Particles = new List<ParticleSystem>();

	// This is the width of the rect that our particles cover.
	public float ParticleWidth;

	//
	// State.
	// 
	[HideInInspector]
	public bool Stopped = true;
	
	private float mStartPos;
	private float mOffScreenPos;	
	private bool mIsActive = false;
	
	#region Monobehaviors

	void Awake()
	{
		//
		// Get the starting x Position
		//
		if ( Particles.Count > 0 )
		{
			mStartPos = Particles[0].transform.position.x;
			
			//
			// Get the offscreen position.  Should be a bit more than one particle width off screen.
			//
			mOffScreenPos = mStartPos - (ParticleWidth * 1.3f);
		
			//
			// Set all the additional particle systems
			// into positions in back of themselves.
			//
			Vector3 newPos = Vector3.zero;
			for ( int i = 1, icount = Particles.Count; i < icount; i++ )
			{
				newPos = Particles[i].transform.position;
				newPos.x = mStartPos + ParticleWidth * i;
				
				Particles[i].transform.position = newPos;
				Particles[i].Stop();
			}
		}
	}
	
	
	void Update ()
	{
		if ( !Stopped )
		{
			//
			// Turn on our particles if needed.
			//
			if ( !mIsActive )
			{
				for ( int i = 0, icount = Particles.Count; i < icount; i++ )
				{
					Particles[i].enableEmission = true;

					if ( !Particles[i].isPlaying )
					{
						Particles[i].Play();
					}
				}
					
				mIsActive = true;
			}
		}
		//
		// Turn off our particles if needed.
		//
		else
		{
			if ( mIsActive )
			{
				for ( int i = 0, icount = Particles.Count; i < icount; i++ )
				{
                    Particles[i].enableEmission = false;
				}
				
				mIsActive = false;
			}
		}

		for ( int i = 0, icount = Particles.Count; i < icount; i++ )
		{
			UpdateSystem(Particles[i]);
		}
	}


	void UpdateSystem (ParticleSystem particles)
	{
		//
		// Turn on the particle gameobject if it is disabled.
		//
		if ( !particles.gameObject.activeInHierarchy && !Stopped )
		{
			particles.gameObject.SetActive(true);
			particles.Play();
		}
		
		//
		// Update the position of the particles, 
		// make sure that they have a minimum distance they need to travel
		// before they are recycled.
		//
		Vector3 newPos = particles.transform.position;
		newPos.x -= GameController.Instance.DeltaTrackSpeed;
		
		//
		// Translate the particle GO back to the right 
		// when the particle goes off screen.
		//
		if ( newPos.x < mOffScreenPos )
		{
			newPos.x += ParticleWidth * Particles.Count;
			particles.Clear();
			
			if ( !Stopped )
			{
				particles.gameObject.SetActive(false);
			}
		}
		
		particles.transform.position = newPos;
	}
	#endregion
}
