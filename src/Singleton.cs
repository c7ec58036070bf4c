using UnityEngine;

/// <summary>
/// Base of the game's one-per-scene components. Instance is the scene's T: the one that woke first,
/// else the one found in the scene, else a new one on its own GameObject named after the type.
/// A destroyed instance counts as gone (Unity's null), so the next call finds or makes another.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T mInstance;

	public static T Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (T)Object.FindObjectOfType(typeof(T));

				if (mInstance == null)
				{
					// AddComponent runs Awake at once, which registers the new one.
					T created = new GameObject(typeof(T).Name).AddComponent<T>();
					if (mInstance == null)
					{
						mInstance = created;
					}
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Forgets the instance, so the next scene's one is found (used before a reload).
	/// </summary>
	public static void ForceClear()
	{
		mInstance = null;
	}

	public virtual void Awake()
	{
		if (mInstance == null)
		{
			mInstance = this as T;
		}
	}
}
