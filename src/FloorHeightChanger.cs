/*
 * A trigger that changes floor height for whatever passes through it. The player uses the Switch's
 * controller, falling spiders are forced to drop, and any other collider uses its own
 * FloorHeightController. The height type applied, To or From, depends on which side of the changer
 * the collider is on and whether it is the player.
 */
using UnityEngine;

public class FloorHeightChanger: MonoBehaviour
{
    /// <summary>
    /// Unused matches no case, so the default height of 70 is applied.
    /// </summary>
    public enum HeightTypes { Unused, Standard, Water, Bridge, Spikes };
    public HeightTypes TransitionFromType = HeightTypes.Unused;
    public HeightTypes TransitionToType = HeightTypes.Unused;
	
    void OnTriggerEnter(Collider other)
    {	
        if (other.tag == "PlayerBounds") {
            SetFloor(Singleton<GameController>.Instance.Switch.Fhc, other.transform.position.x, true);
        }
        else if(other.tag == "Baddie_FallingSpider") {
            SpiderFalling spidey = other.gameObject.GetComponent<SpiderFalling>();
            if(spidey) {
                spidey.ForceFall();
            }
        }
        else {
            // Colliders with no FloorHeightController pass null, and SetFloor ignores null.
            SetFloor(other.gameObject.GetComponent<FloorHeightController>(),other.transform.position.x, false);
        }
    }
	
    public void SetFloor(FloorHeightController fhc, float xPos, bool isSwitch){
        if (fhc != null && !fhc.IsStatic && !fhc.IgnoreChangers) {
            // Controllers set to keep checking water skip every changer that has Water on either
            // side.
            if(fhc.KeepCheckingWater) {
                if(TransitionToType == HeightTypes.Water || TransitionFromType == HeightTypes.Water) {
                    return;
                }
            }
            // True when the collider is to the left of the changer at the moment it enters.
            bool goingLeft = xPos < transform.position.x;
            float newFloorHeight = 70f;
		
            // && binds before ||, so the player always gets TransitionToType unless a flourish is
            // running. During a flourish, and for other objects, the side decides: a collider at x
            // = 10 against a changer at x = 50 gets To, and one at x = 80 gets From.
            switch ((goingLeft || isSwitch && !Singleton<GameController>.Instance.PerformingFlourish) ? TransitionToType : TransitionFromType) {
            case HeightTypes.Standard:
                newFloorHeight = Singleton<GameController>.Instance.DefaultFloorPos;
                break;
            case HeightTypes.Water:
                newFloorHeight = Singleton<GameController>.Instance.WaterFloorPos;
                break;
            case HeightTypes.Spikes:
                newFloorHeight = Singleton<GameController>.Instance.SpikesFloorFos;
                break;
            case HeightTypes.Bridge:
                newFloorHeight = Singleton<GameController>.Instance.BridgeFloorPos;
                break;
            }
		
            fhc.SetFloorHeightTo(newFloorHeight, (goingLeft || isSwitch && !Singleton<GameController>.Instance.PerformingFlourish) ? TransitionToType : TransitionFromType);
        }
    }
}
