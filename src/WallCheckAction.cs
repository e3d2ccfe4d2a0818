/*
 * Kills the source object when this trigger touches Ground while the source's vertical velocity is
 * exactly zero. It plays the death clip if Config.Health is positive, sets the Animator's "dead"
 * flag, disables the trigger, and destroys the source one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WallCheckAction : MonoBehaviour
{
    public BoxCollider2D triggerBox;
    public GameObject source;
    public AudioSource audiosource;
    public AudioClip dead;
    public bool isDead = false;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Ground")
            && source.GetComponent<Rigidbody2D>().linearVelocity.y == 0
            && !isDead)
        {
            StartCoroutine(Deadize());
        }
    }

    IEnumerator Deadize()
    {
        // This is set before the first yield, so later stay callbacks do not start a second
        // coroutine.
        isDead = true;
        if (Config.Health > 0)
        {
            audiosource.clip = dead;
            audiosource.Play();
        }
        source.GetComponent<Animator>().SetBool("dead", true);
        triggerBox.GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(1);
        Destroy(source);
        yield break;
    }
}
