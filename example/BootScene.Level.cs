using System.Collections.Generic;
using UnityEngine;

namespace Example
{
	// What the level adds to the blank pieces: the fog sprite LevelController tints by theme and sky, and the caves'
	// water and spike floors. A floor change is a FloorHeightChanger trigger on layer 17 (To is what the player gets);
	// water is a body on layer 4 (FloorHeightController's water check); spikes are an Obstacle_Spikes trigger.
	public static partial class BootScene
	{
		static void LevelFloors()
		{
			LevelController level = Object.FindObjectOfType(typeof(LevelController)) as LevelController;
			GameObject fog = new GameObject("Fog");
			fog.AddComponent<tk2dSprite>();
			level.FogRef = fog.AddComponent<Fog>();
			float[] light = { 1f, 0.7f, 0.4f };
			string[] times = { "Day", "Sunset", "Night" };
			for (int i = 0; i < times.Length; i++)
			{
				Prefabs.SetField(level.FogRef, times[i] + "CountrysideColour", new Color(light[i], light[i], 0.5f * light[i], 1f));
				Prefabs.SetField(level.FogRef, times[i] + "ForestColour", new Color(0.5f * light[i], light[i], 0.5f * light[i], 1f));
				Prefabs.SetField(level.FogRef, times[i] + "CavesColour", new Color(0.5f * light[i], 0.5f * light[i], 0.5f * light[i], 1f));
			}

			PieceController pieces = Object.FindObjectOfType(typeof(PieceController)) as PieceController;
			List<PieceMetadata> caves = pieces.TheCavePieces_NoTheme;
			int id = 100;
			foreach (PieceMetadata cave in caves)
			{
				cave.PieceRef.ValidNextFloorTypes.Add(FloorType.Path_To_Water);
				cave.PieceRef.ValidNextFloorTypes.Add(FloorType.Path_To_CaveSpikes);
			}
			foreach (var floor in new[] { (FloorType.Water, FloorType.Path_To_Water, FloorType.Water_To_Path, FloorHeightChanger.HeightTypes.Water),
				(FloorType.CaveSpikes, FloorType.Path_To_CaveSpikes, FloorType.CaveSpikes_To_Path, FloorHeightChanger.HeightTypes.Spikes) })
			{
				PieceMetadata into = Hazard("Cave_" + floor.Item2, floor.Item2, floor.Item1, floor.Item4, 512f, caves, ++id);
				FloorChanger(into, 512f, FloorHeightChanger.HeightTypes.Standard, floor.Item4);
				for (int i = 0; i < 2; i++)
				{
					Hazard("Cave_" + floor.Item1 + "_" + i, floor.Item1, floor.Item1, floor.Item4, 0f, caves, ++id).PieceRef.ValidNextFloorTypes.Add(floor.Item3);
				}
				PieceMetadata outOf = Hazard("Cave_" + floor.Item3, floor.Item3, FloorType.Path, floor.Item4, -512f, caves, ++id);
				FloorChanger(outOf, 512f, floor.Item4, FloorHeightChanger.HeightTypes.Standard);
				outOf.PieceRef.CanTransitionThemesFrom = true;
			}
			Signs(caves, id);
		}

		// The signs in the caves: a fish sign in the water brings the jumping fish next (a FishFormation of three angler
		// fish at the height of the water, a FishSet), and a rock-trap sign on the way out of the water brings a piece of
		// rock traps (a falling rock's trigger is at a flying height, so running under it or flying over it passes).
		static void Signs(List<PieceMetadata> caves, int id)
		{
			FloorHeightChanger.HeightTypes water = FloorHeightChanger.HeightTypes.Water;
			Hazard("Cave_Water_FishSign", FloorType.Water, FloorType.Water, water, 0f, caves, ++id).PieceRef.SignType = SignPieceType.Fish;
			PieceMetadata fish = Hazard("Cave_Water_Fish", FloorType.Water, FloorType.Water, water, 0f, caves, ++id);
			fish.PieceRef.Obstacle = ObstacleType.Fish;
			fish.PieceRef.ValidNextFloorTypes.Add(FloorType.Water_To_Path);
			PieceMetadata rockSign = Hazard("Cave_Water_To_Path_RockTrapSign", FloorType.Water_To_Path, FloorType.Path, water, -512f, caves, ++id);
			FloorChanger(rockSign, 512f, water, FloorHeightChanger.HeightTypes.Standard);
			rockSign.PieceRef.SignType = SignPieceType.RockTraps;
			PieceMetadata rocks = Piece("Cave_RockTraps", PieceTheme.TheCaves, FloorType.Path, FloorType.Path, caves[0].transform.parent, ++id);
			rocks.PieceRef.Obstacle = ObstacleType.RockTrap;
			caves.Add(rocks);

			FishFormation formation = mPrefabs["FishTrap"].GetComponent<FishFormation>();
			formation.gameObject.AddComponent<MoveWithGameLayer>().Recycle = true;
			for (int i = 1; i <= 3; i++)
			{
				FishPlacement placement = Add<FishPlacement>("FishPlacement" + i, formation.transform);
				placement.transform.localPosition = new Vector3(256f * i, 0f, 0f);
				formation.Fishes.Add(placement);
			}
			Add<FishSet>("FishSet");
			// Each fish jumps with a light orb (worth a fish's points) that follows it.
			foreach (string angler in new[] { "AnglerFish", "AnglerFishCave" })
			{
				LightOrbPlacement orb = Add<LightOrbPlacement>("LightOrbPlacement", mPrefabs[angler].transform);
				orb.IsForAFish = true;
				mPrefabs[angler].AddComponent<Fish>().LightOrb = orb;
			}
		}

		// A cave piece with water or spikes over the part of its width from `start` on (or up to -start).
		static PieceMetadata Hazard(string name, FloorType floor, FloorType next, FloorHeightChanger.HeightTypes hazard, float start, List<PieceMetadata> list,
			int id)
		{
			PieceMetadata piece = Piece(name, PieceTheme.TheCaves, floor, next, list[0].transform.parent, id);
			list.Add(piece);
			piece.PieceRef.IsFloorTransitionPiece = floor != next;
			piece.PieceRef.CanTransitionThemesFrom = false;
			piece.PieceRef.IsWater = hazard == FloorHeightChanger.HeightTypes.Water;
			piece.PieceRef.IsSpikes = hazard == FloorHeightChanger.HeightTypes.Spikes;
			float from = start < 0f ? 0f : start, to = start < 0f ? -start : 1024f;
			GameObject body = Add<BoxCollider>(piece.PieceRef.IsWater ? "Water" : "Spikes", piece.transform).gameObject;
			body.transform.localPosition = new Vector3((from + to) / 2f, -40f, 0f);
			body.GetComponent<BoxCollider>().size = new Vector3(to - from, 40f, 2000f);
			if (piece.PieceRef.IsWater)
			{
				body.layer = 4;
			}
			else
			{
				body.tag = "Obstacle_Spikes";
				body.GetComponent<BoxCollider>().isTrigger = true;
			}
			return piece;
		}

		static void FloorChanger(PieceMetadata piece, float x, FloorHeightChanger.HeightTypes from, FloorHeightChanger.HeightTypes to)
		{
			FloorHeightChanger changer = Add<FloorHeightChanger>("FloorHeightChanger", piece.transform);
			changer.gameObject.layer = 17;
			changer.transform.localPosition = new Vector3(x, 300f, 0f);
			changer.TransitionFromType = from;
			changer.TransitionToType = to;
			BoxCollider box = changer.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(10f, 1000f, 2000f);
		}
	}
}
