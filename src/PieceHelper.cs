/*
 * Decides whether one track piece's floor can be followed by another. Each floor type ends on one
 * of four surfaces: grass, path, water or cave spikes. The next piece must start on that same
 * surface, either as the plain type or as a transition out of it.
 */
using UnityEngine;


public static class PieceHelper
{
	public static bool AreFloorTypesJoinable(FloorType currentFloorType, FloorType nextFloorType)
	{
		// For example, Grass_To_Water may be followed by Water or Water_To_Path but not by Grass,
		// because it ends on water.
		switch (currentFloorType)
		{
			case FloorType.Grass:
			case FloorType.Path_To_Grass:
			case FloorType.Water_To_Grass:
			case FloorType.CaveSpikes_To_Grass:
			{
				return (	 nextFloorType == FloorType.Grass
							|| nextFloorType == FloorType.Grass_To_Path
						  	|| nextFloorType == FloorType.Grass_To_Water
				          || nextFloorType == FloorType.Grass_To_CaveSpikes);
			}
				
			case FloorType.Grass_To_Path:
			case FloorType.Path:
			case FloorType.Water_To_Path:
			case FloorType.CaveSpikes_To_Path:
			{
				return (	 nextFloorType == FloorType.Path
							|| nextFloorType == FloorType.Path_To_Grass
						  	|| nextFloorType == FloorType.Path_To_Water
						  	|| nextFloorType == FloorType.Path_To_CaveSpikes);
			}
				
			case FloorType.Grass_To_Water:
			case FloorType.Path_To_Water:
			case FloorType.Water:
			case FloorType.CaveSpikes_To_Water:
			{
				return (	 nextFloorType == FloorType.Water
							|| nextFloorType == FloorType.Water_To_Grass
							|| nextFloorType == FloorType.Water_To_Path
						 	|| nextFloorType == FloorType.Water_To_CaveSpikes);
			}
				
			case FloorType.Grass_To_CaveSpikes:
			case FloorType.Path_To_CaveSpikes:
			case FloorType.Water_To_CaveSpikes:
			case FloorType.CaveSpikes:
			{
				return (	 nextFloorType == FloorType.CaveSpikes
							|| nextFloorType == FloorType.CaveSpikes_To_Grass
							|| nextFloorType == FloorType.CaveSpikes_To_Path
						  	|| nextFloorType == FloorType.CaveSpikes_To_Water);
			}
		}
		
		// A floor type outside the four groups can be joined to nothing.
		return false;
	}
}
