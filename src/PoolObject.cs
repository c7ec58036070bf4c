/*
 * Keeps a queue of inactive instances of one prefab. Awake resolves the prefab and its name,
 * preallocates PreAlloc disabled copies under this object and starts a repeating Poll. Pop and
 * PopDisabled take from the front of the queue, or instantiate a fresh copy when it is empty. Push
 * enqueues and disables the object without checking for duplicates, so an object pushed twice
 * would be handed out by two Pops. Poll trims the stored copies back to MaxStore.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PoolObject : MonoBehaviour
{
	/// <summary>
	/// Object to pool
	/// </summary>
	public ObjectData PoolObjectData;

	public GameObject Prefab {  get; private set; }

	[HideInInspector]
	public string Name;

	/// <summary>
	/// Queue containing the pool
	/// </summary>
	private Queue<GameObject> Pool;

	/// <summary>
	/// How many of the object to instantiate first
	/// </summary>
	public int PreAlloc = 10;

	/// <summary>
	/// How many of the object to maximum store
	/// </summary>
	public int MaxStore = 10;

	/// <summary>
	/// How many seconds before a stored object should be destroyed
	/// </summary>
	private float DestroyDelay = 5f;
	
	// Use this for initialization
	void Awake ()
	{
		Pool = new Queue<GameObject>();

		if (PoolObjectData)
		{
			Prefab = PoolObjectData.GetPrefab(out Name);
			// Prefab and Name are resolved once, after which the data reference is dropped.
			PoolObjectData = null;
		}

		for (int i = 0; i < PreAlloc; i++)
		{
			GameObject pooledGO = Instantiate(Prefab) as GameObject;
			pooledGO.transform.position = GOPool.Instance.DefaultPosition;
			pooledGO.name = Name;
			pooledGO.transform.parent = gameObject.transform;
			Disable(pooledGO);
			Pool.Enqueue(pooledGO);
		}

		// DestroyDelay is both the first delay and the repeat period, so trimming runs every 5
		// seconds from start.
		InvokeRepeating("Poll", DestroyDelay, DestroyDelay);
	}

	#region Pooling Logic
	/// <summary>
	/// Create a new entity from the pool. Prefab if pool 
	/// is empty, or a reused object if a gameobject already 
	/// exists in the pool.
	/// </summary>
	/// <returns></returns>
	public GameObject Pop()
	{
		GameObject pooledGO;

		if (Pool.Count > 0)
		{
			pooledGO = Pool.Dequeue();
			Enable(pooledGO);
		}
		else
		{
            // A fresh copy is not queued; it joins the queue only when it is pushed back.
            pooledGO = Instantiate(Prefab) as GameObject;
			pooledGO.transform.position = GOPool.Instance.DefaultPosition;
			pooledGO.name = Name;
			pooledGO.transform.parent = transform;
		}
			
		return pooledGO;
	}

    /// <summary>
    /// Create a new entity from the pool. Prefab if pool 
    /// is empty, or a reused object if a gameobject already 
    /// exists in the pool. Does not enable the GameObject
    /// </summary>
    /// <returns></returns>
    public GameObject PopDisabled()
    {
        GameObject pooledGO;

        if (Pool.Count > 0)
        {
            // The dequeued object stays inactive, so the caller must activate it after setting it
            // up.
            pooledGO = Pool.Dequeue();
        }
        else
        {
            pooledGO = Instantiate(Prefab) as GameObject;
			pooledGO.transform.position = GOPool.Instance.DefaultPosition;
            pooledGO.name = Name;
            pooledGO.transform.parent = transform;
        }

        return pooledGO;
    }

	/// <summary>
	/// Push GameObject back as pooled
	/// </summary>
	/// <param name="pooledGO"></param>
	public void Push(GameObject pooledGO)
	{
		// Store gameobject
		Pool.Enqueue(pooledGO);
		// Disable it
		Disable(pooledGO);
	}

	/// <summary>
	/// Disables a gameobject
	/// </summary>
	/// <param name="pooledGO"></param>
	private void Disable(GameObject pooledGO)
	{
		pooledGO.SetActive(false);
	}

	/// <summary>
	/// Enables a gameobject
	/// </summary>
	/// <param name="pooledGO"></param>
	private void Enable(GameObject pooledGO)
	{
		pooledGO.SetActive(true);
	}
	#endregion

	#region CleanupLogic
	/// <summary>
	/// Invoked cleanup function, checks how many GameObjects 
	/// are in the pool and destroys ones exceeding the 'MaxStore'
	/// </summary>
	private void Poll()
	{
		// Only stored copies count: with 14 queued and MaxStore 10, the four oldest at the front
		// are destroyed, and nothing happens when the excess is zero or negative.
		int excess = Pool.Count - MaxStore;
		for (int i = 1; i <= excess; i++)
		{
			GameObject pooledGO = Pool.Dequeue();
			Destroy(pooledGO);
		}
	}
#endregion
}
