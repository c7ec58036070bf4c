using UnityEngine;

namespace Example
{
	// The Boot scene.
	public static class BootScene
	{
		public static void Build()
		{
			new GameObject("BootLoader").AddComponent<BootLoader>();
		}
	}
}
