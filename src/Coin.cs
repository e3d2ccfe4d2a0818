/*
 * On player contact, adds one to the shared coin count and raises the update flag. It then strips
 * the coin's physics and sprite and fades its light out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Coin : MonoBehaviour
{
    public Light2D Light;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            GetComponent<AudioSource>().Play();
            Config.Coin += 1;
            Config.fnc_UpdateCoin = true;
            StartCoroutine(DespawnCoin());
        }
    }

    IEnumerator DespawnCoin()
    {
        Destroy(this.GetComponent<Rigidbody2D>());
        Destroy(this.GetComponent<CircleCollider2D>());
        this.GetComponent<SpriteRenderer>().sprite = null;
        this.Light = GetComponent<Light2D>();
        this.Light.intensity = 1.4f;

        // From 1.4 in steps of 0.05, the loop runs about 28 times, roughly 0.01 seconds apart. The
        // object is then moved far away instead of destroyed.
        while (this.Light.intensity > 0f)
        {
            this.Light.intensity -= 0.05f;

            yield return new WaitForSeconds(0.01f);
        }

        this.transform.position = new Vector2(30000, 30000);
    }
}
