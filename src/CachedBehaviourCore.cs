using UnityEngine;

/// <summary>
/// Base of the core (non-gameplay) cached behaviours, such as SpritePool. Its subclasses reach
/// transform and name straight from MonoBehaviour.
/// </summary>
public class CachedBehaviourCore : MonoBehaviour
{
}
