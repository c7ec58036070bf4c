// Stand-in for 2D Toolkit's tk2dSpriteCollectionData (2D sprite plugin stand-in; not the real plugin).
using System.Collections.Generic;
using UnityEngine;

/// A sprite collection: the names of its sprites, a sprite's id being its index.
public class tk2dSpriteCollectionData : MonoBehaviour
{
	/// The sprites' names; the host may fill it when building the scene. A name asked for that
	/// is not in it is added, so each name keeps one id.
	public List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);

		if (id < 0)
		{
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}
