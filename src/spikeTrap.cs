/*
 * A one-shot trap: the first time the player's character enters its trigger, it waits 0.4 s, plays
 * its sound and grows Spike to full size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class spikeTrap : MonoBehaviour
{

    public GameObject Spike;
    /// <summary>
    /// If this is set to true in the editor, the trap never fires.
    /// </summary>
    public bool Activated;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && Activated == false)
        {
            StartCoroutine(Surprise());
            Activated = true;
        }
    }

    IEnumerator Surprise()
    {
        yield return new WaitForSeconds(0.4f);
        GetComponent<AudioSource>().Play();

        // From a scale of 0 this takes about 20 steps of 0.05, and the final line snaps the scale
        // to exactly 1, removing any overshoot.
        while (Spike.transform.localScale.x < 1)
        {
            Spike.transform.localScale = new Vector3(Spike.transform.localScale.x + 0.05f,
                                                     Spike.transform.localScale.y + 0.05f,
                                                     1f);
            yield return new WaitForSeconds(0.01f);
        }

        Spike.transform.localScale = new Vector3(1, 1, 1);
    }
}
