using UnityEngine;
using System.Collections.Generic;

// We do this via code because it needs to be updated every level,
// and applied to cameras that may be altered by powerups (choochoo)


public class DynamicResolutionModifier : MonoBehaviour
{
	
	public List<tk2dCamera> Cameras = new List<tk2dCamera>();
	
	// Use this for initialization
	void Awake () 
	{
		Init();
	}
	
	
	
	public void Init()
	{
		tk2dCameraResolutionOverride dynamicOverride = new tk2dCameraResolutionOverride();
		dynamicOverride.name = "Dynamic";
		dynamicOverride.width = Screen.width;
		dynamicOverride.height = Screen.height;
		dynamicOverride.matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard;
		dynamicOverride.fitMode = tk2dCameraResolutionOverride.FitMode.Constant;
		
			// If the device height is lower than 768, things get freaky with certain ATIs on the nexus 10, either ignore them or only use the tk2dCam width for scaling the stars
			if (Screen.height >= 768 || Screen.height < 640)
			{
				dynamicOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible;
			}
			else
			{
				dynamicOverride.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.PixelPerfect;
			}

			foreach(tk2dCamera cam in Cameras)
			{
				System.Array.Resize(ref cam.resolutionOverride, cam.resolutionOverride.Length + 1);
				cam.resolutionOverride[(cam.resolutionOverride.Length - 1)] = dynamicOverride;
				cam.UpdateCameraMatrix();
			}
	}
}
