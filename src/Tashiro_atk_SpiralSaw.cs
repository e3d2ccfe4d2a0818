/*
 * Spawns four pairs of saws on the boss's side of the arena at set heights, with the gaps between
 * pairs shrinking from 0.85 s to 0.8 s, then releases the fight loop by clearing
 * Tashiro_core.isAttacking. Tashiro_core.Fight calls Execute by name through Invoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Tashiro_atk_SpiralSaw : MonoBehaviour
{
    public AudioSource slash;
    public GameObject Saw;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        var positionX = 10f;

        // The sign of the boss's x picks the side: x > 0 gives 10, and x ≤ 0, including exactly 0,
        // gives -10.
        if (transform.position.x > 0)
        {
            positionX = 10f;
        }
        else
        {
            positionX = -10f;
        }

        GameObject.Instantiate(Saw, new Vector2(positionX, 12.5f), Quaternion.identity);
        GameObject.Instantiate(Saw, new Vector2(positionX, 7f), Quaternion.identity);
        yield return new WaitForSeconds(0.85f);
        GameObject.Instantiate(Saw, new Vector2(positionX, 15f), Quaternion.identity);
        GameObject.Instantiate(Saw, new Vector2(positionX, 9.35f), Quaternion.identity);
        yield return new WaitForSeconds(0.825f);
        GameObject.Instantiate(Saw, new Vector2(positionX, 11.5f), Quaternion.identity);
        GameObject.Instantiate(Saw, new Vector2(positionX, 6f), Quaternion.identity);
        yield return new WaitForSeconds(0.8f);
        GameObject.Instantiate(Saw, new Vector2(positionX, 14.5f), Quaternion.identity);
        GameObject.Instantiate(Saw, new Vector2(positionX, 8.95f), Quaternion.identity);
        // Counting this last 1.2 s pause, the pattern runs about 3.675 s before control returns.
        yield return new WaitForSeconds(1.2f);
        // Fight's WaitUntil resumes only once this is false.
        Tashiro_core.isAttacking = false;

        yield return null;
    }
}
