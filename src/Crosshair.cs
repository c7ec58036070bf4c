using UnityEngine;

public class Crosshair : MonoBehaviour
{
	public UISprite CrosshairSprite;
	public Camera	GUICamera;

	public Crosshair ()
	{

	}

	// Use this for initialization
	void Awake ()
	{
		Screen.showCursor = false;
		CrosshairSprite.enabled = false;
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
