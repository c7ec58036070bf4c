/*
 * Keeps a fixed set of registered sprites that are lent out to scenery pieces: Pop takes the first
 * free sprite, places it under a new parent from the metadata and records its ID there, and Push
 * uses that ID to return the sprite to the pool.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpritePool: CachedBehaviourCore
{
	[System.Serializable]
	public class SpritePoolEntry
	{
		public SpritePoolEntry(int id, tk2dBaseSprite sprite)
		{
			ID = id;
			Sprite = sprite;
		}

		public tk2dBaseSprite Sprite;

		[System.NonSerialized]
		public bool IsInUse;

		public int ID = -1;
	}

	[HideInInspector]
	[SerializeField]
	int mSpriteCount = 0;

	public int ID = -1;
	public List<SpritePoolEntry> mSprites = new List<SpritePoolEntry>();

	public void RegisterSprite(tk2dBaseSprite sprite)
	{
		// Each entry's ID equals its list index, which lets Push look it up directly.
		mSprites.Add(new SpritePoolEntry(mSprites.Count, sprite));
		// The serialized count bounds the search in Pop.
		mSpriteCount = mSprites.Count;
	}

	public void Pop(SceneryPieceMetadata spmd, Transform newParent)
	{
		// Find unused sprite
		SpritePoolEntry spoolEntry = null;

		for (int i = 0; i < mSpriteCount; i++)
		{
			if (mSprites[i].IsInUse)
			{
				continue;
			}
			spoolEntry = mSprites[i];
			spoolEntry.IsInUse = true;
			break;
		}

		// When every sprite is in use, nothing is placed and the metadata's entry ID is left as it
		// was.
		if (spoolEntry == null)
		{
			// We didn't find an unused sprite...
			return;
		}

		tk2dBaseSprite sprite = spoolEntry.Sprite;

		sprite.transform.parent = newParent;

		sprite.transform.localPosition = spmd.LocalPosition;
		sprite.transform.localRotation = spmd.LocalRotation;
		sprite.transform.localScale = spmd.TransformScale;

		spoolEntry.Sprite.renderer.sortingLayerID = spmd.SortingLayerID;

		// The old scale is kept so collider points can be rescaled relative to it.
		Vector3 oldScale = sprite.scale;
		sprite.scale = spmd.SpriteScale;
		sprite.color = spmd.SpriteTint * tk2dGlobalMaterialTinter.TintToUse;

		// Update mesh collider vertices if transform scale changed
		if (sprite.meshCollider)
		{
			for (int i = 0, iLen = sprite.meshColliderPositions.Length; i < iLen; i++)
			{
				// Each point is scaled by new over old per axis, e.g. old scale 2 and new scale 1
				// halve every point.
				sprite.meshColliderPositions[i].Scale(new Vector3(spmd.SpriteScale.x / oldScale.x, spmd.SpriteScale.y / oldScale.y, spmd.SpriteScale.z / oldScale.z));
			}

			// The collider is rebuilt from the rescaled points and made a trigger.
			sprite.CreateCollider();
			sprite.meshCollider.isTrigger = true;
		}

		// Record pool entry ID
		spmd.SpritePoolEntryID = spoolEntry.ID;
	}

	public void Push(SceneryPieceMetadata spmd)
	{
		// Find pool entry by ID
		SpritePoolEntry spoolEntry = mSprites[spmd.SpritePoolEntryID];

		if (spoolEntry == null)
		{
			// We didn't find the pool entry..
			return;
		}

		// Reparenting to the pool and zeroing the position detaches the sprite from the piece
		// before the entry is marked free for the next Pop.
		spoolEntry.Sprite.transform.parent = transform;
		spoolEntry.Sprite.transform.localPosition = Vector3.zero;
		spoolEntry.IsInUse = false;
	}

}
