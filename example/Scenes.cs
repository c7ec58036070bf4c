using System;
using UnityEngine;

namespace Example
{
	// Builds a scene as Unity loads it: the objects the scene and its prefabs would hold, with their components from src/.
	public static class Scenes
	{
		public static void Build(string name)
		{
			switch (name)
			{
				case "Boot":
					BootScene.Build();
					break;
				case "BuildSecurity":
					SecurityScene.Build();
					break;
				default:
					Console.WriteLine("no scene named " + name);
					Host.QuitRequested = true;
					break;
			}
		}
	}
}
