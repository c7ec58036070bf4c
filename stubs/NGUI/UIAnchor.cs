// Stand-in for NGUI's UIAnchor (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Holds the offset (fraction of the screen) that the anchor keeps; nothing is laid out or drawn.
public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset = Vector2.zero;
}
