/*
 * Scales this tk2d sprite to the main tk2dCamera's screen extents plus 1%; a 500 by 250 sprite on
 * a 1000 by 500 screen gets 2.02 on both axes.
 */
using UnityEngine;

public class tk2dFullScreenSpriteStretcher : MonoBehaviour {

	void Start() 
	{
		Init();
	}

	public void Init()
	{
		var cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<tk2dCamera>();
		var sprite = GetComponent<tk2dSprite>();
		
		if (cam && sprite)
		{
			sprite.scale = Vector3.one;
			
			float scaleX = cam.ScreenExtents.width/sprite.GetWidth();
			float scaleY = cam.ScreenExtents.height/sprite.GetHeight();
			
			sprite.scale = new Vector3(scaleX * 1.01f, scaleY * 1.01f, 1);
		}
	}
}
