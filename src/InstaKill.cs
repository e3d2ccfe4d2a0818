/*
 * A hazard that plays its sound and subtracts 99999999 from Config.Health on any collision with
 * the player. A coroutine started in Start loops forever, flickering the sprite between 80% and
 * full opacity every 0.06 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InstaKill : MonoBehaviour
{
    void Start()
    {
        StartCoroutine(Anim());
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            GetComponent<AudioSource>().Play();
            Config.Health = Config.Health - 99999999;
        }
    }

    void OnDrawGizmos()
    {
        // Keeps the collider the same size as the sprite in the editor, so resizing the sprite
        // resizes the deadly area.
        GetComponent<BoxCollider2D>().size = GetComponent<SpriteRenderer>().size;
    }

    IEnumerator Anim()
    {
        while (true)
        {
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, .8f);
            yield return new WaitForSeconds(.06f);
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
            yield return new WaitForSeconds(.06f);
        }
    }
}
