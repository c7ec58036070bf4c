// Stand-in for NGUI's UICamera (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Put on the camera that sees the UI. currentCamera is that camera while this component is enabled.
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;

	void OnEnable()
	{
		currentCamera = GetComponent<Camera>();
	}

	void OnDisable()
	{
		if (currentCamera != null && currentCamera == GetComponent<Camera>())
		{
			currentCamera = null;
		}
	}
}
