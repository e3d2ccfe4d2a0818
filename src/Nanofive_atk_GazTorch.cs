/*
 * Shows the first attack frame and spawns the GazTorch prefab at the boss's x and a fixed height
 * of 8, then waits 2 s before the coroutine ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Nanofive_atk_GazTorch : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject GazTorch;


    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];


        Instantiate(GazTorch, new Vector2(transform.position.x, 8), Quaternion.identity);

        yield return new WaitForSeconds(2f);

        yield return null;

    }

    void FixedUpdate()
    {

    }
}
