/*
 * Finds the Player component on an ancestor, stores it in the shared GameController slot, and
 * forwards every trigger hit except the player bounds to it. Start walks up the parents until a
 * Player is found, so some ancestor must have one.
 */
using UnityEngine;

public class PlayerCollision : MonoBehaviour
{
    GameObject m_root;

    void Start ()
    {
        m_root = transform.parent.gameObject; // Use m_root as temporary variable

        // The search is skipped if another object has already filled the shared slot.
        while( GameController.Instance.Switch == null ) // Find player script on parents
        {
            GameController.Instance.Switch = m_root.gameObject.GetComponent< Player >();

            if( GameController.Instance.Switch == null )
            {
                m_root = m_root.transform.parent.gameObject;
            }
        }
    }

    void OnTriggerEnter( Collider collider )
    {
        if( collider.tag == "PlayerBounds" )
        {
            return;
        }

        // Other colliders are passed on unchanged for the Player to handle.
        GameController.Instance.Switch.GetTriggerEnter( collider );
    }
}
