/*
 * Wires a pool up by hand on the host with one orb entry, then checks popping, pushing and timed
 * trimming. The pool root is kept inactive while its entry and PoolCollection are set and is
 * activated only at the end.
 */
using System.Collections.Generic;
using Example;
using UnityEngine;
using Xunit;

public class PoolTests
{
	[Fact]
	public void PoolHandsOutCopiesTakesThemBackAndTrimsToMaxStore()
	{
		Host.Reset();
		PlayerPrefs.FilePath = System.IO.Path.GetTempFileName();
		GameObject prefab = Prefabs.Make("Orb", typeof(BoxCollider));
		GameObject poolRoot = new GameObject("GOPool");
		poolRoot.SetActive(false);
		GOPool pool = poolRoot.AddComponent<GOPool>();
		GameObject orbs = new GameObject("Orbs");
		orbs.transform.parent = poolRoot.transform;
		PoolObject orbPool = orbs.AddComponent<PoolObject>();
		orbPool.PoolObjectData = Prefabs.Data(prefab);
		orbPool.PreAlloc = 3;
		orbPool.MaxStore = 2;
		pool.PoolCollection = new List<PoolObject> { orbPool };
		poolRoot.SetActive(true);

		List<GameObject> popped = new List<GameObject>();
		// Five pops exceed the three preallocated copies; all five must be active, distinct copies
		// carrying the prefab's name and collider.
		for (int i = 0; i < 5; i++)
		{
			popped.Add(GOPool.Instance.Pop("Orb"));
		}
		Assert.All(popped, go => Assert.True(go.activeSelf && go.name == "Orb" && go.GetComponent<BoxCollider>() != null));
		Assert.Equal(5, new HashSet<GameObject>(popped).Count);
		// An unknown name yields null instead of throwing.
		Assert.Null(GOPool.Instance.Pop("Unknown"));

		popped.ForEach(go => GOPool.Instance.Push(go));
		Assert.All(popped, go => Assert.False(go.activeSelf));
		// After 5.1 seconds of host time the five pushed copies are trimmed to MaxStore, so only 2
		// are left undestroyed.
		Host.RunFor(5.1f);
		Assert.Equal(2, popped.FindAll(go => go != null).Count);
	}
}
