// Stand-in for NGUI's UIRoot (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Top of a UI hierarchy, of a fixed height in UI units whatever the screen's height.
public class UIRoot : MonoBehaviour
{
	public int manualHeight = 640;

	/// The height of the UI in UI units.
	public int activeHeight { get { return manualHeight; } }
}
