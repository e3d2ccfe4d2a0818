/*
 * Moves a spawned fire to y 6.7 over 0.4 s, holds it, moves it to y 5 and destroys it 1.66 s after
 * Start, while a three-frame loop animates it until then.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _PlasmaShootFire : MonoBehaviour {

    public Sprite[] anim;

    void Start()
    {
        StartCoroutine(brrrr());
        StartCoroutine(anime());
    }

    IEnumerator brrrr()
    {
        transform.DOMoveY(6.7f, 0.4f);
        yield return new WaitForSeconds(1.26f);
        transform.DOMoveY(5, 0.4f);
        yield return new WaitForSeconds(0.4f);

        Destroy(gameObject);
    }

    IEnumerator anime()
    {
        do
        {
            // anim needs at least three sprites; each shows for 0.06 s.
            GetComponent<SpriteRenderer>().sprite = anim[0];
            yield return new WaitForSeconds(0.06f);
            GetComponent<SpriteRenderer>().sprite = anim[1];
            yield return new WaitForSeconds(0.06f);
            GetComponent<SpriteRenderer>().sprite = anim[2];
            yield return new WaitForSeconds(0.06f);
        } while (true);
    }
}
