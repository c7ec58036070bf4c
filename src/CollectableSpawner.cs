/*
 * Decides whether a collectable may appear from a random roll, a minimum interval since the last
 * spawn and the newest track piece, and pops it from the pool when allowed.
 */
using UnityEngine;

public class CollectableSpawner : MonoBehaviour
{
	public GameObject Prefab = null;
	public GameObject SlugPrefab = null;
	public float SpawnChance = 20.0f;
	public float MinSpawnTime = 10.0f;

	private float mExtraInternalMinSpawnTime = 0;

	protected float mLastSpawnedTime = 0;
	protected GameObject LastSpawnedObject = null;

	public virtual bool ShouldSpawn(bool ignoreSpawnChance)
	{
		// No collectables appear until the tutorial is complete.
		if(Singleton<TutorialController>.Instance && !Singleton<TutorialController>.Instance.IsTutorialComplete())
		{
			return false;
		}

		// Random.Range with ints gives 1 to 99, so SpawnChance 20 passes 20 of 99 rolls; ignoring
		// the chance uses SpawnChance itself, which passes only if it is at least 1.
		int roll = (ignoreSpawnChance ? (int)SpawnChance : Random.Range(1, 100));
		
		bool result = (roll <= SpawnChance && roll > 0 && Time.time - mLastSpawnedTime >= MinSpawnTime + mExtraInternalMinSpawnTime);
		
		if
			(result)
		{
			// The last active piece is the newest one, and a spike piece blocks the spawn.
			Piece lastPiece = Singleton<LevelController>.Instance.ActivePieces[Singleton<LevelController>.Instance.ActivePieces.Count-1].PieceRef;
			result = !lastPiece.IsSpikes;
		}
		return result;
	}
	
	public virtual GameObject Spawn(Vector2 pos, bool fromSlug, bool ignoreSpawnChance)
	{
		if (ShouldSpawn(ignoreSpawnChance))
		{
			LastSpawnedObject = GOPool.Instance.Pop(fromSlug ? SlugPrefab.name : Prefab.name);
			LastSpawnedObject.transform.position = new Vector3(pos.x, pos.y, -50.0f);
			
			mLastSpawnedTime = Time.time;
			
			return LastSpawnedObject;
		}
		LastSpawnedObject = null;
		return null;
	}

	protected void Reset()
	{
		mLastSpawnedTime = 0;
		mExtraInternalMinSpawnTime = 0;
	}

	/// <summary>
	/// Replaces rather than adds to the extra delay, so callers set the full amount each time.
	/// </summary>
	public void ExtraInternalMinSpawnTime(float time)
	{
		mExtraInternalMinSpawnTime = time;
	}
}
