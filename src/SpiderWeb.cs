/*
 * A web attached to a hanging spider. On its first hit by a bullet, or by the player's bounds
 * while the player is alive, it tells the SpiderHanging on SpiderRef to fall and plays its Fall,
 * Land and Dazed animations. While falling it moves upward through Move, and Hide parks it far
 * above the scene.
 */
using UnityEngine;
using LitJson;

public class SpiderWeb : CachedBehaviour
{
    private Vector3 mInitialLocalPos;

    public GameObject SpiderRef;
    private bool isFalling;

	void Awake()
    {
        mInitialLocalPos = transform.localPosition;
	}

    void OnEnable()
    {
        renderer.enabled = true;
        // Hide left the web at y = 10000, so its authored local position is restored on reuse.
        transform.localPosition = mInitialLocalPos;
        isFalling = false;
    }

    void OnDisable()
    {
        isFalling = false;
    }

    public void Move(float diff)
    {
        Vector3 _pos = transform.position;

        if (isFalling)
        {
            _pos.y -= diff;
            // Subtracting diff cancels the spider's drop; the web then rises at 1000 units per
            // second.
            _pos.y += Time.deltaTime * 1000.0f;
        }

        transform.position = _pos;
    }

    public void Hide()
    {
        Vector3 _pos = transform.position;
        _pos.y = 10000;
        transform.position = _pos;
    }

	void OnTriggerEnter(Collider other)
    {
        bool _collision = other.gameObject.tag == "Bullet" || (other.gameObject.tag == "PlayerBounds" && Singleton<GameController>.Instance.Switch.IsAlive());
        
        // isFalling makes the web react only once per use. It is cleared again on enable and
        // disable.
        if (!isFalling && _collision)
        {
            if (SpiderRef != null)
            {
                SpiderHanging _spiderHanging = SpiderRef.GetComponent<SpiderHanging>();

                if (_spiderHanging != null)
                {
                    _spiderHanging.WebHit();
                }

                SpiderRef.animation.Play("Fall", PlayMode.StopAll);
                SpiderRef.animation.PlayQueued("Land");
                SpiderRef.animation.PlayQueued("Dazed");
                isFalling = true;
            }
        }
	}
}
