/*
 * Adds the assigned camera to GameController's camera list, waiting one frame at a time until that
 * singleton exists.
 */
using UnityEngine;
using System.Collections;

public class CameraReporter : MonoBehaviour
{
	public Camera Cam;

	private void Awake()
	{
		StartCoroutine(Register());
	}


	private IEnumerator Register()
	{
		while (Singleton<GameController>.Instance == null)
		{
			yield return null;
		}

		if (Cam)
		{
			Singleton<GameController>.Instance.Cameras.Add(Cam);
		}
	}
}
