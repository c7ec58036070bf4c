using UnityEngine;

// This script will change the height of the ceiling in the game controller
// If this script is added to a collider on a thing that the player will travel through

public class CeilingHeightChanger : CachedBehaviour
{
	public bool IsEnteringACave; // Set to true if the player is going into a cave, else will be for exiting a cave
	
	private void OnTriggerEnter(Collider other)
	{
		if (other.tag == "PlayerBounds")
		{
			Singleton<GameController>.Instance.SetCeilingHeight(IsEnteringACave);
			gameObject.SetActive(false);
		}
		else if (other.tag == "Baddie_FallingSpider")
		{
			SpiderFalling spiderFalling = other.gameObject.GetComponent<SpiderFalling>();
			if (spiderFalling)
				spiderFalling.ForceFall();
		}
	}
}
