/*
 * On Awake, logs a warning for every active object tagged Scenery whose local scale differs
 * between any two axes.
 */
using UnityEngine;

public class NonUniformSpriteSelector : MonoBehaviour
{
	void Awake()
	{
		GameObject[] sceneries = GameObject.FindGameObjectsWithTag("Scenery");
		foreach(GameObject go in sceneries)
		{
			Vector3 v = go.transform.localScale;
			if(v.x != v.y || v.x != v.z || v.y != v.z)
			{
				Debug.LogWarning(string.Format("Non-uniform GameObject: {0} {1}", go.name, go.transform.localScale));
			}
		}
	}
}
