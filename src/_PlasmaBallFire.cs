/*
 * Animates one fire spawned by the plasma ball. brrrr raises it to y = 6.7, holds it until 1.26 s
 * after starting, sinks it to y = 5.0 and destroys it, while anime cycles its three sprites every
 * 0.06 s.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class _PlasmaBallFire : MonoBehaviour
{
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
        transform.DOMoveY(5.0f, 0.4f);
        yield return new WaitForSeconds(0.4f);
        Destroy(gameObject);
    }

    IEnumerator anime()
    {
        while(true)
        {
            GetComponent<SpriteRenderer>().sprite = anim[0];
            yield return new WaitForSeconds(0.06f);
            GetComponent<SpriteRenderer>().sprite = anim[1];
            yield return new WaitForSeconds(0.06f);
            GetComponent<SpriteRenderer>().sprite = anim[2];
            yield return new WaitForSeconds(0.06f);
        }
    }
}
