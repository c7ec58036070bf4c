using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's own extension methods.
/// </summary>
public static class Extensions
{
	/// <summary>
	/// A random item of the list (Unity's Random, so a seeded run repeats); the default value
	/// when the list is empty.
	/// </summary>
	public static T RandomItem<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		return list[Random.Range(0, list.Count)];
	}

	/// <summary>
	/// The x and y of a Vector3.
	/// </summary>
	public static Vector2 xy(this Vector3 v)
	{
		return new Vector2(v.x, v.y);
	}
}
