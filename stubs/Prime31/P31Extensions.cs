// Stand-in for Prime31's list extensions in P31.Extensions (plain stand-in, not the vendor's code).
using System.Collections.Generic;

namespace P31.Extensions
{
	public static class ListExtensions
	{
		// Shuffles the list in place (Fisher-Yates) with UnityEngine.Random, which the host can seed.
		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				int j = UnityEngine.Random.Range(0, i + 1);
				T t = list[i];
				list[i] = list[j];
				list[j] = t;
			}
		}

		// The last element, or the default value of T when the list is empty.
		public static T LastItem<T>(this List<T> list)
		{
			return list.Count > 0 ? list[list.Count - 1] : default(T);
		}
	}
}
