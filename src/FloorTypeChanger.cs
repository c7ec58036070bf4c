/*
 * A trigger that sets FloorType on the Switch's controller when the player enters, or on the
 * entering object's own FloorHeightController. Objects without a controller are ignored.
 */
using UnityEngine;

public class FloorTypeChanger: MonoBehaviour
{
    public GameController.FloorTypes FloorType = GameController.FloorTypes.Grass;
	
    void OnTriggerEnter(Collider other)
    {	
        if (other.tag == "PlayerBounds") {

            Singleton<GameController>.Instance.Switch.Fhc.FloorType = this.FloorType;
        }
        else {
            FloorHeightController fhc = other.gameObject.GetComponent<FloorHeightController>();
            if (fhc != null) {
                fhc.FloorType = this.FloorType;
            }
        }
    }
}
