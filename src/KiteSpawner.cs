/*
 * Uses the base spawn rules unchanged and publishes itself as Instance when it wakes.
 */
using UnityEngine;

public class KiteSpawner : CollectableSpawner
{
	public static KiteSpawner Instance { get;  private set; }

	void Awake()
	{
		Instance = this;
	}
}
