/*
 * Plays a leap-and-blast attack: the boss crouches, jumps to screen centre at height 14, spawns
 * one of two blast prefabs there with equal odds, drops to height 8, then walks to a random side
 * at x = ±9. Walk cycles the walk frames while Nanofive_core.isAttacking stays true, and Run ends
 * the attack by clearing that flag, which also ends Walk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Nanofive_atk_BigBang : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject BigBang;
    public GameObject DoubleBang;
    public Sprite[] WalkAnim;
    public AudioSource jump_sfx;


    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];
        yield return new WaitForSeconds(0.2f);
        jump_sfx.Play();
        GetComponent<SpriteRenderer>().sprite = anim[1];
        // The 0.27 s wait below is shorter than this 0.3 s tween, so the next frame and the blast
        // appear just before the jump settles.
        transform.DOMove(new Vector3(0, 14, 0), 0.3f).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(0.27f);
        GetComponent<SpriteRenderer>().sprite = anim[2];

        // Integer Range excludes its upper bound, so this yields 1 or 2, a 50/50 choice between
        // the two prefabs.
        if (Random.Range(1, 3) == 1)
        {
            Instantiate(BigBang, new Vector3(0, 14, 0), Quaternion.identity);
        }
        else
        {
            Instantiate(DoubleBang, new Vector3(0, 14, 0), Quaternion.identity);
        }

        yield return new WaitForSeconds(1.9f);

        transform.DOMove(new Vector3(0, 8, 0), 0.4f).SetEase(Ease.InQuad);

        GetComponent<SpriteRenderer>().sprite = anim[1];

        yield return new WaitForSeconds(0.5f);

        // Started by name; it loops until the flag cleared at the end of Run turns false.
        StartCoroutine("Walk");

        float side = (Random.Range(0, 2) == 0) ? 9f : -9f;
        if (side > 0f)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        transform.DOMove(new Vector3(side, 8, 0), 0.7f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(1f);

        // Walk checks this flag only after a full six-frame cycle of 0.6 s, so the walk frames may
        // play to the end of their current cycle first.
        Nanofive_core.isAttacking = false;
        yield return null;

    }

    IEnumerator Walk()
    {
        while (Nanofive_core.isAttacking == true)
        {
            GetComponent<SpriteRenderer>().sprite = WalkAnim[0];
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[1];
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[2];
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[3];
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[4];
            yield return new WaitForSeconds(0.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[5];
            yield return new WaitForSeconds(0.1f);
        }
    }

    void FixedUpdate()
    {

    }
}
