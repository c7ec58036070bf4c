/*
 * Marks a spot for a light orb: Init pops an orb from the pool at this position and makes it
 * follow this transform as a fish or flourish orb. A magenta gizmo shows the spot in the editor
 * when not playing.
 */
using UnityEngine;
public class LightOrbPlacement : MonoBehaviour
{
    public bool IsForAFish = false;
    
    public void Init()
    {
        GameObject orb = GOPool.Instance.Pop("LightOrb");
        orb.transform.position = transform.position;

        LightOrb orbRef = orb.GetComponent<LightOrb>();
        // Without a LightOrb component, the popped object is placed but not configured.
        if(orbRef != null)
        {
            if(IsForAFish)
            {
                orbRef.IsPartOfAFish = true;
            }
            else
            {
                orbRef.IsPartOfAFlourish = true;
            }

            orbRef.TransformToFollow = transform;
        }
    }

    void OnDrawGizmos()
    {
        if (!Application.isPlaying)
        {
            UnityEngine.Gizmos.color = Color.magenta;
            Gizmos.DrawWireSphere(transform.position, 20);
        }
    
    }
}
