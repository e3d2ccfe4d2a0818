/*
 * Spawns a PlasmaBall at the boss's x and height 8, shows anim[0] for 1.1 s and anim[1] for 1.5 s,
 * then clears Nanofive_core.isAttacking, 2.6 s after the attack began.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nanofive_atk_PlasmaFire : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject PlasmaBall;


    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];


        Instantiate(PlasmaBall, new Vector2(transform.position.x, 8), Quaternion.identity);

        yield return new WaitForSeconds(1.1f);

        GetComponent<SpriteRenderer>().sprite = anim[1];

        yield return new WaitForSeconds(1.5f);

        Nanofive_core.isAttacking = false;

        yield return null;

    }

    void FixedUpdate()
    {

    }
}
