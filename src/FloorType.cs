/// <summary>
/// The floor of a level piece: a plain surface (grass, path, water, cave spikes, lake) or a
/// transition from one surface to another (see PieceHelper.AreFloorTypesJoinable).
/// </summary>
public enum FloorType
{
	Grass,
	Path,
	Water,
	CaveSpikes,
	Lake,
	Grass_To_Path,
	Grass_To_Water,
	Grass_To_CaveSpikes,
	Path_To_Grass,
	Path_To_Water,
	Path_To_CaveSpikes,
	Water_To_Grass,
	Water_To_Path,
	Water_To_CaveSpikes,
	CaveSpikes_To_Grass,
	CaveSpikes_To_Path,
	CaveSpikes_To_Water
}
