/*
 * Fires one plasma ball from the boss's x at height 8, adds a second at 275 HP or less and a third
 * at 200 or less, with 1.8 s after each. It then changes sprite and clears
 * DarkMoony_core.isAttacking 1.1 s later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DarkMoony_atk_PlasmaShoot : MonoBehaviour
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
        Instantiate(PlasmaBall, new Vector2(transform.position.x, 8f), Quaternion.identity);
        yield return new WaitForSeconds(1.8f);
        // The two thresholds are checked independently: at 250 HP two balls fire and the attack
        // lasts 1.8 + 1.8 + 1.1 = 4.7 s.
        if(DarkMoony_core.bossHP <= 275)
        {
           Instantiate(PlasmaBall, new Vector2(transform.position.x, 8f), Quaternion.identity);
        yield return new WaitForSeconds(1.8f); 
        }

        if(DarkMoony_core.bossHP <= 200)
        {
            Instantiate(PlasmaBall, new Vector2(transform.position.x, 8f), Quaternion.identity);
            yield return new WaitForSeconds(1.8f);
        }
        GetComponent<SpriteRenderer>().sprite = anim[1];

        yield return new WaitForSeconds(1.1f);

        DarkMoony_core.isAttacking = false;
        yield return null;
    }

    void FixedUpdate()
    {
        
    }
}
