/*
 * Builds one pool of reusable sprites for each scenery name, sized by SpriteUsage.GetMaxUsage, and
 * serves sprites from those pools at runtime. The preprocess order is: register every piece and
 * parallaxed object, call BeforeProcess, call Process once for each key index, then call
 * AfterProcess. At runtime FindID turns a metadata Name into a pool index, and PopSprite and
 * PushSprite use the metadata's ID to pick the pool.
 */
using UnityEngine;
using System.Collections.Generic;
using com.sellalio;


public class SceneryPool : Singleton<SceneryPool>
{
	// Only important during the preprocess step
	[System.NonSerialized] private int							mTotalSpritesUsed;
	[System.NonSerialized] private int							mSpritesSaved;
	[System.NonSerialized] private List<string>					mCachedDictionaryKeys;
	
	[System.NonSerialized] public Dictionary<string, SpriteUsage> Usages = new Dictionary<string, SpriteUsage>();
	
	public List<SpritePool> 					SpritePools = new List<SpritePool>();
	
	public void RegisterPieceUsage(PieceMetadata pmd)
	{
		ProcessSceneryMetadata(ref pmd.SceneryMetadata, false);
	}
	
	public void RegisterParallaxedObjectUsage(ParallaxedObjectMetadata pomd)
	{
		ProcessSceneryMetadata(ref pomd.SceneryMetadata, true);
	}
	
	/// <summary>
	/// Groups entries by Name, so three same-named entries on one piece register a count of 3 under
	/// one usage key.
	/// </summary>
	private void ProcessSceneryMetadata(ref List<SceneryPieceMetadata> md, bool isForAPO)
	{
		Dictionary<string, List<SceneryPieceMetadata>> groupedData = new Dictionary<string, List<SceneryPieceMetadata>>();
		
		// Build the dictionary and group by the metadata Name
		for (int i = 0, c = md.Count; i < c; ++i)
		{
			SceneryPieceMetadata spmd = md[i];
			
			if (!groupedData.ContainsKey(spmd.Name))
			{
				groupedData.Add(spmd.Name, new List<SceneryPieceMetadata>());
			}
			
			groupedData[spmd.Name].Add(spmd);
		}
		
		// Analyse the each group for usage to determine how many sprites will be actually required of each for the level
		foreach (KeyValuePair<string, List<SceneryPieceMetadata>> kvp in groupedData)
		{
			if (!Usages.ContainsKey(kvp.Key))
			{
				Usages.Add(kvp.Key, new SpriteUsage());
			}
			
			SpriteUsage su = Usages[kvp.Key];
			su.RegisterUsage(kvp.Value.Count, isForAPO);
			// Sprite type, collection and animation are copied from the group's first entry. Each
			// later registration of the same name overwrites them.
			su.SpriteUse = kvp.Value[0].Use;
			su.SpriteCollection = kvp.Value[0].SpriteCollection;
			su.SpriteAnimation = kvp.Value[0].SpriteAnimation;
			su.SpriteAnimationClipID = kvp.Value[0].SpriteAnimationClipID;
		}
	}
	
	public void BeforeProcess()
	{
		mTotalSpritesUsed = 0;
		mSpritesSaved = 0;
		
		// Snapshots the keys so Process can address them by index; keys added after this call are
		// not in the list.
		mCachedDictionaryKeys = GARREZAUtils.ToDynList<string>(Usages.Keys);
	}
	
	public void AfterProcess()
	{
		Debug.Log(string.Format("Scenery pool savings: Before {0}, after {1}. A saving of {2:n1}%",
		          				mTotalSpritesUsed, mTotalSpritesUsed - mSpritesSaved, ((float)mSpritesSaved / (float)mTotalSpritesUsed)*100f));
	}
	
	public void Process(int keyIndex, ref Dictionary<string, string> tags, ref Dictionary<string, int> layers)
	{
		string key = mCachedDictionaryKeys[keyIndex];
		SpriteUsage su = Usages[key];
		
		int totalUsageCount = su.GetTotalUsage();
		int maxUsageCount = su.GetMaxUsage();
		
		mTotalSpritesUsed += totalUsageCount;
		// If a name's total usage is 8 and its maximum is 5, five sprites are built and 3 count as
		// saved.
		mSpritesSaved += totalUsageCount - maxUsageCount;
		
		string tag = null;
		
		if (tags.ContainsKey(key))
		{
			tag = tags[key];
		}
		
		int layer = 0;
		
		if (layers.ContainsKey(key))
		{
			layer = layers[key];
		}
		
		// The parent is named after the key, and FindID matches against that name.
		GameObject parent = new GameObject(key);
		parent.transform.parent = transform;
		
		SpritePool sp = parent.AddComponent<SpritePool>();
		// The ID equals the pool's index in SpritePools.
		sp.ID = SpritePools.Count;
		
		SpritePools.Add(sp);
		
		for (int k = 0; k < maxUsageCount; ++k)
		{
			GameObject go = new GameObject(key + "_" + k);
			go.transform.parent = parent.transform;
			
			if (!string.IsNullOrEmpty(tag))
			{
				go.tag = tag;
			}
			
			// Layer 0 is the default, so only a positive layer is applied.
			if (layer > 0)
			{
				go.layer = layer;
			}

			switch (su.SpriteUse)
			{
				case SpriteUsage.SpriteType.Scenery:
				{
					tk2dSprite spr = go.AddComponent<tk2dSprite>();
					// The key doubles as the sprite's name inside the collection.
					spr.SetSprite(su.SpriteCollection, key);
					sp.RegisterSprite(spr);
					
				} break;
				
				case SpriteUsage.SpriteType.AnimatedScenery:
				{
					tk2dSprite spr = go.AddComponent<tk2dSprite>();
					tk2dSpriteAnimator anim = tk2dSpriteAnimator.AddComponent(go, su.SpriteAnimation, su.SpriteAnimationClipID);
					anim.defaultClipId = su.SpriteAnimationClipID;
					anim.playAutomatically = true;
					sp.RegisterSprite(spr);
				} break;

				// An Other entry gets a bare GameObject with no sprite and nothing registered with
				// the pool.
				case SpriteUsage.SpriteType.Other:
				{
					// the responsability lays with the user to setup these PooledObjectSpawners
				} break;
				
				default:
				{
					Debug.LogWarning("Invalid sprite use for " + key);
				} break;
			}
		}
	}
	
	public int FindID(SceneryPieceMetadata spmd)
	{
		for (int i = 0, c = SpritePools.Count; i < c; ++i)
		{
			// Returns the first pool whose name matches, or -1 when none does.
			if (SpritePools[i].name == spmd.Name)
			{
				return i;
			}
		}
		
		Debug.LogWarning("Unable to find ID for " + spmd.Name);
		return -1;
	}
	
	public void PopSprite(SceneryPieceMetadata spmd, Transform newParent)
	{
		SpritePools[spmd.ID].Pop(spmd, newParent);
	}
	
	public void PushSprite(SceneryPieceMetadata spmd)
	{
		SpritePools[spmd.ID].Push(spmd);
	}
}
