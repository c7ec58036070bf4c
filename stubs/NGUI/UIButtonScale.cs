// Stand-in for NGUI's UIButtonScale (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// Press/hover scaling of a button; nothing is drawn, so it only holds its enabled state.
public class UIButtonScale : MonoBehaviour
{
}
