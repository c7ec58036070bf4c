using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// The caged friends: the last plain piece of the countryside and of the forest is a friend piece (the piece lists
	// keep their length, so the seeded random sequence stays as it was), each popping a pooled CagedFriend
	// (two friends behind prison bars, the key that opens them, the score effect) when it is laid. A collected or missed
	// key makes the friend piece come next; the friends are saved with the key, else ignored.
	public static partial class BootScene
	{
		static void Friends()
		{
			GameObject prefab = Prefabs.Make("CagedFriend", typeof(CagedFriend));
			CagedFriend caged = prefab.GetComponent<CagedFriend>();
			caged.Friends = new List<GameObject> { Add<Animation>("Friend1", prefab.transform).gameObject, Add<Animation>("Friend2", prefab.transform).gameObject };
			caged.ScoreEffect = Add<ParticleSystem>("ScoreEffect", prefab.transform);
			caged.ScoreEffectHalf = Add<ParticleSystem>("ScoreEffectHalf", prefab.transform);
			caged.PrisonBars = new GameObject("PrisonBars");
			caged.PrisonBars.transform.parent = prefab.transform;
			caged.Key = Add<MeshRenderer>("Key", prefab.transform).gameObject;
			mPrefabs["CagedFriend"] = Pooled(Object.FindObjectOfType(typeof(GOPool)) as GOPool, prefab);

			PieceController pieces = Object.FindObjectOfType(typeof(PieceController)) as PieceController;
			foreach (PieceMetadata piece in new[] { pieces.TheCountrysidePieces_NoTheme[5], pieces.TheForestPieces_NoTheme[5] })
			{
				piece.PieceRef.IsFriendPiece = true;
				CagedFriendSpawner spawner = Add<CagedFriendSpawner>("CagedFriendSpawner", piece.transform);
				spawner.transform.localPosition = new Vector3(512f, 100f, 0f);
				spawner.PrefabName = "CagedFriend";
				piece.PooledObjectSpawners.Add(spawner);
				Prefabs.SetField(piece, "mPooledObjectSpawnersCount", piece.PooledObjectSpawners.Count);
			}
		}
	}
}
