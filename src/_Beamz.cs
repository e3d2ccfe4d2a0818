/*
 * Keeps a sprite rotated to point at the player character.
 */
using UnityEngine;

public class _Beamz : MonoBehaviour
{
    void Awake()
    {
        // The sprite stays hidden until the first Update has aimed it.
        GetComponent<SpriteRenderer>().enabled = false;
    }
    void Update()
    {
        if (Config.Character.transform == null) return;
        Vector2 targetPos = Config.Character.transform.position - transform.position;
        float angle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
