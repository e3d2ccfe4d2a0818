/*
 * A key pickup. On player contact it adds one to KeyDoor.KeyCount a single time, plays its sound
 * and is destroyed two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KeyDoorSwitch : MonoBehaviour
{
    public AudioSource keyDoorSfx;
    public bool alreadyGot = false;
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player" && alreadyGot == false)
        {
            StartCoroutine(Get());
            alreadyGot = true;
        }
    }

    IEnumerator Get()
    {
        // Moving the key far away hides it at once without destroying it, so the 2 s wait can
        // finish first.
        transform.position = new Vector2(-9999, -9999);
        KeyDoor.KeyCount++;        
        keyDoorSfx.Play();
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
