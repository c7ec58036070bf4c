using UnityEngine;

namespace Example
{
	// What the collectables add to the pooled prefabs: hoops and flourishes ride the game layer (MoveWithGameLayer; a
	// flourish goes back to the pool when far behind, a hoop pools itself) and have a height for their grading (the renderer's bounds; the trigger is scaled with
	// it); each countryside piece pops a LordaLia placement when it is laid, which (by day, past the Fuse KiteRequiredScore)
	// brings LordaLia, who lets her kite go; the kite spawner then always gives it on the next plain piece, as big as a
	// kite, with a three-second jingle.
	public static partial class BootScene
	{
		static void Collect()
		{
			foreach (string name in new[] { "SpeedHoop", "FlightFlourish" })
			{
				MoveWithGameLayer move = mPrefabs[name].AddComponent<MoveWithGameLayer>();
				move.Recycle = true;
				// A hoop pools itself once it is behind and its boost is over.
				move.RemoveWhenOffScreen = name != "SpeedHoop";
				mPrefabs[name].transform.localScale = new Vector3(1f, 200f, 1f);
				mPrefabs[name].GetComponent<BoxCollider>().size = new Vector3(60f, 1f, 2000f);
			}
			// A flourish's light orbs lie around the loop the player flies where it carries them (500 ahead, 30 below its
			// middle; its height is scaled 200 times).
			FlightFlourish flourish = mPrefabs["FlightFlourish"].GetComponent<FlightFlourish>();
			for (int i = 0; i < 4; i++)
			{
				LightOrbPlacement orb = Add<LightOrbPlacement>("LightOrbPlacement" + i, flourish.transform);
				orb.transform.localPosition = new Vector3(500f + 40f * Mathf.Cos(i * Mathf.PI / 2f), (-30f + 40f * Mathf.Sin(i * Mathf.PI / 2f)) / 200f, 0f);
				flourish.LightOrbPlacements.Add(orb);
			}

			mPrefabs["LordaLia"].GetComponent<LordaLia>().Kite = Add<Animation>("Kite", mPrefabs["LordaLia"].transform).gameObject;
			PieceController pieces = Object.FindObjectOfType(typeof(PieceController)) as PieceController;
			foreach (PieceMetadata piece in pieces.TheCountrysidePieces_NoTheme)
			{
				PooledObjectSpawner placement = Add<PooledObjectSpawner>("LordaLiaSpawner", piece.transform);
				placement.transform.localPosition = new Vector3(512f, 300f, 0f);
				placement.PrefabName = "LordaLiaPlacement";
				piece.PooledObjectSpawners.Add(placement);
				Prefabs.SetField(piece, "mPooledObjectSpawnersCount", 1);
			}
			mPrefabs["Kite"].GetComponent<BoxCollider>().size = new Vector3(100f, 200f, 2000f);
			KiteSpawner kites = Object.FindObjectOfType(typeof(KiteSpawner)) as KiteSpawner;
			kites.SpawnChance = 100f;
			kites.MinSpawnTime = 0f;
			(Object.FindObjectOfType(typeof(SoundManager)) as SoundManager).KiteCollected = new AudioClip("KiteCollected", 3f);

			// The HUD's flight badge for each of the eleven ranks, which the scores these pickups bring soon reach
			// (without them the new-rank display never ends, and neither does a run after its death).
			HUD hud = Object.FindObjectOfType(typeof(HUD)) as HUD;
			for (int i = hud.Badges.Count; i < 11; i++)
			{
				hud.Badges.Add(Add<UISprite>("Badge" + (i + 1), hud.transform));
			}
		}
	}
}
