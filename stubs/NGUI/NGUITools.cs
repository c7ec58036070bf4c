// Stand-in for NGUI's NGUITools (UI plugin stand-in; not the real plugin).
using UnityEngine;

public static class NGUITools
{
	/// Activates or deactivates the object itself (its children follow through the hierarchy).
	public static void SetActiveSelf(GameObject go, bool state)
	{
		if (go != null && go.activeSelf != state)
		{
			go.SetActive(state);
		}
	}

	/// Instantiates the prefab under the parent at the given local position, with identity
	/// local rotation, unit local scale and the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab, Vector3 position)
	{
		GameObject go = Object.Instantiate(prefab) as GameObject;

		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = position;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// The first component of type T on the object or on one of its parents; null if none.
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}

		Transform t = go.transform;

		while (t != null)
		{
			T comp = t.GetComponent<T>();

			if (comp != null)
			{
				return comp;
			}
			t = t.parent;
		}
		return null;
	}
}
