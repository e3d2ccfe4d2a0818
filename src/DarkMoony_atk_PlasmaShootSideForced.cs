/*
 * Stages a boss attack in which a clone of the boss appears on the opposite edge of the arena, two
 * plasma balls are launched, and the clone is removed again. Execute is called by name from
 * DarkMoony_core and starts Run, which spaces every step with fixed waits, about 4.7 s in all. Run
 * ends by clearing the shared static DarkMoony_core.isAttacking, which lets the core choose its
 * next attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class DarkMoony_atk_PlasmaShootSideForced : MonoBehaviour
{
    public Sprite[] anim;
    public AudioSource sfx_die;
    public GameObject PlasmaBall;
    public GameObject TeleportPrefab;
    public GameObject ClonePrefab;

    void Execute()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        GameObject Clone;
        // The clone goes on the edge the boss is not on: a boss at x = 9 puts it at x = -9, and
        // the left-edge case flips the clone's sprite.
        if (transform.position.x > 0)
        {
            Instantiate(TeleportPrefab, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            Clone = Instantiate(ClonePrefab, new Vector2(-9, 7.75f), Quaternion.identity);
        }
        else
        {
            Instantiate(TeleportPrefab, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            Clone = Instantiate(ClonePrefab, new Vector2(9, 7.75f), Quaternion.identity);
            Clone.GetComponent<SpriteRenderer>().flipX = true;
        }

        GetComponent<SpriteRenderer>().sprite = anim[0];
        Clone.GetComponent<SpriteRenderer>().sprite = anim[0];

        // The clone prefab needs a direct child named Name, since Find returns null otherwise and
        // this line throws.
        Destroy(Clone.transform.Find("Name").gameObject);

        yield return new WaitForSeconds(0.3f);
        sfx_die.Play();

        yield return new WaitForSeconds(0.4f);
        GameObject localBall1 = Instantiate(PlasmaBall, new Vector2(-9, 8), Quaternion.identity);
        localBall1.GetComponent<_PlasmaShootSideForced>().side = false;

        GameObject localBall2 = Instantiate(PlasmaBall, new Vector2(9, 8), Quaternion.identity);
        localBall2.GetComponent<_PlasmaShootSideForced>().side = true;
        
        yield return new WaitForSeconds(1.8f);

        GetComponent<SpriteRenderer>().sprite = anim[1];
        Clone.GetComponent<SpriteRenderer>().sprite = anim[1];

        yield return new WaitForSeconds(1.1f);
        // Position is read again here to pick the clone's edge for the closing teleport effect.
        if (transform.position.x > 0)
        {
            Instantiate(TeleportPrefab, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            Destroy(Clone);
        }
        else
        {
            Instantiate(TeleportPrefab, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.306f);
            Destroy(Clone);
        }

        yield return new WaitForSeconds(0.5f);
        DarkMoony_core.isAttacking = false;

        yield return null;
    }


    void FixedUpdate()
    {

    }
}
