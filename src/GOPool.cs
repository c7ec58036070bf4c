/*
 * Routes pop and push requests by prefab name to one PoolObject per prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class GOPool : MonoBehaviour
{
	public static GOPool Instance;

	public List<PoolObject> PoolCollection;
	private Dictionary<string, PoolObject> Pool;

	public Vector3 DefaultPosition = Vector3.zero;
	
	// Use this for initialization
	void Awake()
	{
		// Only the first instance registers; its Awake must run before any PoolObject's Awake,
		// which reads DefaultPosition here and clears the PoolObjectData read below.
		if (Instance != null)
			return;
		
		Instance = this;
		Pool = new Dictionary<string, PoolObject>();

		foreach (PoolObject poolObject in PoolCollection)
		{
			Pool.Add(poolObject.PoolObjectData.NormalTheme.HighEndPrefab.name, poolObject);
		}

		PoolCollection = null;
	}

	public GameObject Pop(string prefabName)
	{
		return !Pool.ContainsKey(prefabName) ? null : Pool[prefabName].Pop();
	}

	public GameObject PopDisabled(string prefabName)
	{
		return !Pool.ContainsKey(prefabName) ? null : Pool[prefabName].PopDisabled();
	}
	
	public void Push(GameObject pooledObject)
	{
		// Lookup uses the object's name, which PoolObject sets to its Name; an object whose name
		// has no pool is left where it is.
		if(Pool.ContainsKey(pooledObject.name))
		{
			pooledObject.transform.position = Instance.DefaultPosition;	
			pooledObject.transform.parent = Pool[pooledObject.name].transform;
			Pool[pooledObject.name].Push(pooledObject);
		}
	}
}
