using UnityEngine;

public class BoatRock : CachedBehaviour
{
	public float MinRock = 2f; // The cap on the boat rocking, so it doesn't rock too much

	private void Update()
	{
		Quaternion newRot = transform.rotation;
		newRot.eulerAngles = new Vector3(newRot.eulerAngles.x, newRot.eulerAngles.y, Mathf.PingPong(Time.time, MinRock));
		transform.rotation = newRot;
	}
}
