using System;
using System.Reflection;
using UnityEngine;

namespace Example
{
	// Prefabs and data assets as the scene's inspector holds them. A prefab waits under an inactive holder, so it
	// never wakes itself; Instantiate makes live copies of it.
	public static class Prefabs
	{
		static GameObject mHolder;

		public static GameObject Make(string name, params Type[] components)
		{
			if (!mHolder)
			{
				mHolder = new GameObject("Prefabs");
				mHolder.SetActive(false);
			}
			GameObject prefab = new GameObject(name);
			prefab.transform.parent = mHolder.transform;
			foreach (Type component in components)
			{
				prefab.AddComponent(component);
			}
			return prefab;
		}

		// The ObjectData asset that names a prefab for every holiday theme.
		public static ObjectData Data(GameObject prefab)
		{
			ObjectData data = new ObjectData();
			ObjectData.Theme theme = new ObjectData.Theme();
			SetField(theme, "highEndPrefab", prefab);
			SetField(data, "normalTheme", theme);
			SetField(data, "halloweenTheme", new ObjectData.Theme());
			SetField(data, "christmasTheme", new ObjectData.Theme());
			return data;
		}

		public static void SetField(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
		}
	}
}
