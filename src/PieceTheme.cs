/// <summary>
/// The scenery theme of a level piece: one of the three themes, or a transition piece from one
/// theme into another. Unknown is a piece with no theme set.
/// </summary>
public enum PieceTheme
{
	Unknown,
	TheCountryside,
	TheForest,
	TheCaves,
	Transition_Countryside_To_Forest,
	Transition_Countryside_To_Cave,
	Transition_Forest_To_Countryside,
	Transition_Forest_To_Cave,
	Transition_Cave_To_Countryside,
	Transition_Cave_To_Forest
}
