/*
 * Slides a door upward once the shared key counter equals three times this door's ID, so door 1
 * needs 3 keys and door 2 needs 6. Update checks the count every frame, and doorOpened makes the
 * slide start only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class KeyDoor : MonoBehaviour
{
    public int KeyDoorID = 1;
    public GameObject key1, key2, key3, door;
    public AudioSource doorSlideSfx;
    public AudioClip sfx_doorSlide;
    public AudioClip sfx_doorCompleted;

    public bool doorOpened = false;
    public static int KeyCount = 0;
    private void Start()
    {
        // Each KeyDoor resets the shared static counter in Start, which clears any keys counted
        // before this scene's doors started.
        KeyCount = 0;
    }

    void Update()
    {
        int KeyNum = 3 * KeyDoorID;
        if(KeyCount == KeyNum && doorOpened == false)
        {
            StartCoroutine(OpenDoor());
            doorOpened = true;
        }
    }

    IEnumerator OpenDoor()
    {
        Vector3 currentPosition = door.transform.position;
        doorSlideSfx.clip = sfx_doorSlide;
        doorSlideSfx.Play();
        // The door rises 0.04 every 0.05 s until it is 4 units above its start, about 100 steps or
        // 5 seconds, before the completion sound plays.
        while (door.transform.position.y < (currentPosition.y + 4))
        {
            door.transform.position = new Vector3(door.transform.position.x, door.transform.position.y + 0.04f, door.transform.position.z);
            yield return new WaitForSeconds(0.05f);
        }
        doorSlideSfx.clip = sfx_doorCompleted;
        doorSlideSfx.Play();
        yield return null;
    }
}
