/*
 * Widens a button's box collider once at start so it spans from the sprite's X to the end of the
 * label's printed text.
 */
using UnityEngine;

public class ResizeCollider : MonoBehaviour
{
	public UISprite ButtonSprite;
	public UILabel ButtonLabel;
	public BoxCollider ButtonCollider;
	
	// Use this for initialization
	void Start ()
	{
		float startPosX = ButtonSprite.transform.localPosition.x;
		float endPosX = ButtonLabel.transform.localPosition.x + ButtonLabel.printedSize.x;
		
		Vector3 newSize = ButtonCollider.size;
		// Example: a sprite at x=0 and a label at 40 printed 100 wide give a width of 140 and a
		// centre of 70, so the box spans local x 0 to 140; Y and Z stay unchanged.
		newSize.x = (endPosX - startPosX);
		
		Vector3 newCenter = ButtonCollider.center;
		newCenter.x = newSize.x / 2f;
		
		ButtonCollider.size = newSize;
		ButtonCollider.center = newCenter;
	}
}
