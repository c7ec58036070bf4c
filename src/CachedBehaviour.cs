using UnityEngine;

/// <summary>
/// Common base of the game's moving and pooled behaviours. Its subclasses reach transform,
/// gameObject, animation, renderer and the rest straight from MonoBehaviour (also as base.X).
/// </summary>
public class CachedBehaviour : MonoBehaviour
{
}
