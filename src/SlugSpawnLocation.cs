/*
 * Draws a green wire box in the editor only, 200 by 100 by 100 units. It spans from 30 units below
 * the transform's x and z up to 170 and 70 units above them, and rises 100 units above its y.
 */
using UnityEngine;

public class SlugSpawnLocation : MonoBehaviour
{
    void OnDrawGizmos()
    {
        if (Application.isPlaying == true)
            return;

        Gizmos.color            = Color.green;

        Vector3     _dimensions = new Vector3(200, 100, 100);

        Vector3     _position   = transform.position;
        _position.x             = _position.x - 30 + (_dimensions.x / 2);
        _position.z             = _position.z - 30 + (_dimensions.z / 2);
        _position.y             = _position.y + (_dimensions.y / 2);

        Gizmos.DrawWireCube(_position, _dimensions);
    }
}
