// Stand-in for 2D Toolkit's tk2dSpriteAnimation (2D sprite plugin stand-in; not the real plugin).
using UnityEngine;

/// A library of animation clips; only referred to (no clip data here).
public class tk2dSpriteAnimation : MonoBehaviour
{
}
