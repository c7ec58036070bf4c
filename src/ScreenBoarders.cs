/*
 * In edit mode only, draws wire rectangles of 1136 by 640 and 1024 by 768 with their lower-left
 * corner at this object.
 */
using UnityEngine;


public class ScreenBoarders : MonoBehaviour
{
	private void OnDrawGizmos()
	{
		if (Application.isPlaying)
		{
			return;
		}
		
		Vector3 iPhone5Dimens = new Vector3(1136f, 640f, 0f);
		Vector3 fourByThreeDimens = new Vector3(1024f, 768f, 0f);
		
		Gizmos.DrawWireCube(transform.position + (iPhone5Dimens * 0.5f), iPhone5Dimens);
		Gizmos.DrawWireCube(transform.position + (fourByThreeDimens * 0.5f), fourByThreeDimens);
	}
}
