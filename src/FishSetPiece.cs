/*
 * Marks a fish as collected on its first trigger contact with a PlayerBounds-tagged collider and
 * deregisters it from FishSet; enabling clears the flag for reuse.
 */
using UnityEngine;

public class FishSetPiece : MonoBehaviour
{
	public bool HasBeenCollected { get; private set; }

	private void OnEnable()
	{
		HasBeenCollected = false;
	}

	private void OnTriggerEnter(Collider other)
	{
		if (!HasBeenCollected && other.tag == "PlayerBounds")
		{
			HasBeenCollected = true;
			if (Singleton<FishSet>.Instance)
			{
				Singleton<FishSet>.Instance.DeregisterFish(this);
			}
		}
	}
}
