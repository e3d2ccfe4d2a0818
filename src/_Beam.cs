using UnityEngine;

public class _Beam : MonoBehaviour
{
    void Awake()
    {
        GetComponent<SpriteRenderer>().enabled = false;
    }

    private void Update()
    {
        // Points the beam at the player each frame; the sprite stays hidden until the first aim so
        // it never shows with its spawn rotation.
        if (Config.Character.transform == null) return;
        // Target position - current position
        Vector3 direction = Config.Character.transform.position - this.transform.position;

        // Get the degree to be rotated toward
        float rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;

        //Change the object rotation
        transform.rotation = Quaternion.Euler(0f, 0f, rotZ);

        // Active the object again
        GetComponent<SpriteRenderer>().enabled = true;
    }
}
