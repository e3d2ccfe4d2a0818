/*
 * Moves the player between two linked door objects when they stand in either door's trigger on the
 * ground, not rolling, and push up past 0.8. A coroutine picks the source door as the entrance if
 * the character is within 2 units of it, and the destination otherwise. It walks the character to
 * that door's x, plays the open and close frames and sounds, puts the character at the other door
 * and plays the same sequence there. The static inAnimation flag stops a second start while one
 * runs, and player control and pausing stay off until the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorTeleport : MonoBehaviour
{
    /// <summary>
    /// Besides drawing the link line, this moves the first two BoxCollider2D components onto the
    /// doors' local positions. The object therefore needs at least two box colliders, with index 0
    /// belonging to the source door.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = new Color(0, 0, 1, 1);
        Gizmos.DrawLine(doorSource.transform.position, doorDestination.transform.position);

        GetComponents<BoxCollider2D>()[0].offset = doorSource.transform.localPosition;
        GetComponents<BoxCollider2D>()[1].offset = doorDestination.transform.localPosition;
    }

    public GameObject doorSource;
    public GameObject doorDestination;
    private GameObject doorToUse; // current door we're using to teleport
    private GameObject doorToFinish; // where we are going?
    public static bool fcn_enterDoor = false;
    /// <summary>
    /// This flag is static and shared by every DoorTeleport, so while one door sequence runs no
    /// other door can start one.
    /// </summary>
    public static bool inAnimation = false;

    public Sprite door_0;
    public Sprite door_1;
    public Sprite door_2;
    public Sprite door_back;

    public AudioSource audioDoor;
    public AudioClip sfx_open;
    public AudioClip sfx_move;
    public AudioClip sfx_close;

    private void OnTriggerStay2D(Collider2D other)
    {
        // OnTriggerStay2D fires every physics step while the player overlaps. The inAnimation
        // check is what stops a new coroutine from starting each step, because EnterDoor sets it
        // as soon as it is started.
        if (other.gameObject.tag == "Player" && inAnimation == false)
        {
            if (GroundCheck.isGrounded == true && Movement.isRolling == false)
            {
                if (Input.GetAxis("Vertical") > 0.8)
                {

               StartCoroutine(EnterDoor()); 
                }
            }
        }
    }

    IEnumerator EnterDoor()
    {
        inAnimation = true;
        Movement.haveControl = false;
        // Zeroing the velocity stops physics from carrying the character while the lerp below
        // moves it.
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        Config.canPause = false;

        // A distance under 2 means the player enters at the source. Anything else makes the
        // destination the entrance.
        if (Vector2.Distance(Config.Character.transform.position, doorSource.transform.position) < 2f)
        {
            doorToUse = doorSource;
            doorToFinish = doorDestination;
        }
        else
        {
            doorToUse = doorDestination;
            doorToFinish = doorSource;
        }

        // Only x is taken from the door. The character keeps its own y, so it is not pulled
        // vertically toward the door's pivot.
        Vector2 doorToUseCoord = new Vector2(doorToUse.transform.position.x, Config.Character.transform.position.y);
        // Each fixed step covers 5% of the remaining gap. A gap of 1 unit shrinks to 0.95, then
        // about 0.90, and takes about 59 steps to fall under the 0.05 stop distance.
        while (Vector2.Distance(Config.Character.transform.position, doorToUseCoord) > 0.05f)
        {
            Config.Character.GetComponent<Animator>().SetBool("isRunning", true);
            Config.Character.transform.position = Vector2.Lerp(Config.Character.transform.position, doorToUseCoord, 0.05f);
            yield return new WaitForFixedUpdate();
        }

        Config.Character.GetComponent<Animator>().SetBool("isRunning", false);

        audioDoor.clip = sfx_open;
        audioDoor.Play();

        doorToUse.GetComponent<SpriteRenderer>().sprite = door_1;
        yield return new WaitForSeconds(0.1f);

        doorToUse.GetComponent<SpriteRenderer>().sprite = door_2;
        yield return new WaitForSeconds(0.3f);

        // The entrance door keeps sortingOrder 2 until the character has moved and the exit door
        // is raised to 2; only then is it set back to 0.
        doorToUse.GetComponent<SpriteRenderer>().sortingOrder = 2; yield return new WaitForSeconds(0.3f);

        audioDoor.clip = sfx_close;
        audioDoor.Play();

        doorToUse.GetComponent<SpriteRenderer>().sprite = door_1;
        yield return new WaitForSeconds(0.1f);

        doorToUse.GetComponent<SpriteRenderer>().sprite = door_0;
        yield return new WaitForSeconds(0.5f);

        // The character is placed exactly at the exit door's pivot, in both x and y.
        Config.Character.transform.position = doorToFinish.transform.position;

        audioDoor.clip = sfx_open;
        audioDoor.Play();

        doorToFinish.GetComponent<SpriteRenderer>().sortingOrder = 2; yield return new WaitForSeconds(0.4f);
        doorToUse.GetComponent<SpriteRenderer>().sortingOrder = 0; doorToFinish.GetComponent<SpriteRenderer>().sprite
          = door_1;
        yield return new WaitForSeconds(0.1f);

        doorToFinish.GetComponent<SpriteRenderer>().sprite = door_2;
        yield return new WaitForSeconds(0.3f);

        doorToFinish.GetComponent<SpriteRenderer>().sortingOrder = 0;
        yield return new WaitForSeconds(0.3f);


        audioDoor.clip = sfx_close;
        audioDoor.Play();
        doorToFinish.GetComponent<SpriteRenderer>().sprite = door_1;
        yield return new WaitForSeconds(0.1f);

        doorToFinish.GetComponent<SpriteRenderer>().sprite = door_0;
        yield return new WaitForSeconds(0.2f);

        // These three flags are restored only here, after the exit door has closed. No earlier
        // step hands control back.
        inAnimation = false;
        Movement.haveControl = true;
        Config.canPause = true;
        yield return null;
    }
}
