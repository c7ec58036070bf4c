/*
 * On Start, pops a switch object from GOPool and moves it to this spawner's position.
 */
using UnityEngine;

public class SwitchSpawner : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Pop switch from pool
		GameObject switchObject = GOPool.Instance.Pop("SwitchAccesories");
		switchObject.transform.position = transform.position;
	}
}
