// Stand-in for NGUI's UIFont (UI plugin stand-in; not the real plugin).
using UnityEngine;

/// A bitmap font; labels only hold a reference to it (its name tells the fonts apart).
public class UIFont : MonoBehaviour
{
}
