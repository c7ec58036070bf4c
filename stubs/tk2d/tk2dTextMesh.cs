// Stand-in for 2D Toolkit's tk2dTextMesh (2D sprite plugin stand-in; not the real plugin).
using UnityEngine;

/// A text mesh: holds its text. Nothing is drawn.
public class tk2dTextMesh : MonoBehaviour
{
	public string text = "";

	/// Builds the mesh for the text; there is no mesh here.
	public void Commit()
	{
	}
}
