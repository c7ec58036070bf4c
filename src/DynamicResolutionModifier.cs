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
		tk2dCameraResolutionOverride ResolutionCol10Wid7 = new tk2dCameraResolutionOverride();
		ResolutionCol10Wid7.name = "Dynamic";
		ResolutionCol10Wid7.width = Screen.width;
		ResolutionCol10Wid7.height = Screen.height;
		ResolutionCol10Wid7.matchBy = tk2dCameraResolutionOverride.MatchByType.Wildcard;
		ResolutionCol10Wid7.fitMode = tk2dCameraResolutionOverride.FitMode.Constant;
		
			// If the device height is lower than 768, things get freaky with certain ATIs on the nexus 10, either ignore them or only use the tk2dCam width for scaling the stars
			if (Screen.height >= 768 || Screen.height < 640)
			{
				ResolutionCol10Wid7.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.FitVisible;
			}
			else
			{
				ResolutionCol10Wid7.autoScaleMode = tk2dCameraResolutionOverride.AutoScaleMode.PixelPerfect;
			}

			foreach(tk2dCamera cam in Cameras)
			{
				System.Array.Resize(ref cam.resolutionOverride, cam.resolutionOverride.Length + 1);
				cam.resolutionOverride[(cam.resolutionOverride.Length - 1)] = ResolutionCol10Wid7;
				cam.UpdateCameraMatrix();
			}
	}
}
