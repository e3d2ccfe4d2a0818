/*
 * Spawns the DoubleZigZag prefab at the boss's current position, sets the sprite's facing by which
 * half of the screen the boss stands on, and after 4.7 s clears Nanofive_core.isAttacking to end
 * the attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nanofive_atk_DoubleZigZag : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject DoubleZigZag;


    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];

        // Both branches spawn the same object; only flipX differs, false on the left half.
        if(transform.position.x < 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            Instantiate(DoubleZigZag, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
            Instantiate(DoubleZigZag, new Vector2(transform.position.x, transform.position.y), Quaternion.identity);
        }

        yield return new WaitForSeconds(4.7f);

        Nanofive_core.isAttacking = false;
        yield return null;

    }

    void FixedUpdate()
    {

    }
}
