/*
 * Plays a tk2d animated sprite only while a camera can see it. Awake stops the sprite and disables
 * this component, and the visibility callbacks start and stop it again.
 */
using UnityEngine;
public class tk2dAnimationController : MonoBehaviour
{
    private tk2dAnimatedSprite m_sprite;
    
    void Awake()
    {
        m_sprite = GetComponent<tk2dAnimatedSprite>();

        // Without a sprite, the component stays enabled and nothing is stopped.
        if (m_sprite == null)
        {
            return;
        }

        m_sprite.playAutomatically = false;
        m_sprite.Stop();
        this.enabled = false;
    }

    public void OnBecameVisible()
    {
        enabled = true;
        m_sprite.Play();
    }

    void OnBecameInvisible()
    {
        m_sprite.Stop();
        enabled = false;
    }
}
