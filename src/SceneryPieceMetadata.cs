/*
 * Records one scenery sprite's placement, layering and tint on a piece. It borrows or returns a
 * matching pooled sprite through SceneryPool, using ID as the pool index.
 */
using UnityEngine;
using System;
using com.sellalio;


[Serializable]
public class SceneryPieceMetadata
{
	/// <summary>
	/// Must hold a valid SpritePools index, such as one from SceneryPool.FindID, before Setup or
	/// Teardown is called; the default of -1 is not one.
	/// </summary>
	public int 	ID = -1;
	public string Name = string.Empty;
	
	public Vector3 LocalPosition;
	public Quaternion LocalRotation;
	public Vector3 TransformScale;
	
	public int SortingLayerID;
	
	public Vector3 SpriteScale;
	public Color SpriteTint;

	//---[ Sprite pooling ]--------------------------------------------------------
	[NonSerialized] public SpriteUsage.SpriteType Use;
	[NonSerialized] public tk2dSpriteCollectionData SpriteCollection;
	[NonSerialized] public tk2dSpriteAnimation SpriteAnimation;
	[NonSerialized] public int SpriteAnimationClipID;
	[NonSerialized] public int				SpritePoolEntryID = -1;

	//---[ Metadata BAU ]----------------------------------------------------------
	public void Setup(Transform newParent)
	{
		Singleton<SceneryPool>.Instance.PopSprite(this, newParent);
	}

	public void Teardown()
	{
		Singleton<SceneryPool>.Instance.PushSprite(this);
	}
}
