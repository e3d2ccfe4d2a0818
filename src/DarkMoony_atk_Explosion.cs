/*
 * Runs a boss attack in which the boss leaps to the top center and holds a charge pose while an
 * explosion sound plays. It then spawns a large blast object above the arena, drops back down and
 * walks off to one side. DOTween moves the boss while Run waits fixed times. A Walk coroutine
 * cycles frames until Run clears the shared DarkMoony_core.isAttacking flag at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DarkMoony_atk_Explosion : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject BigBang;
    public Sprite[] WalkAnim;
    public AudioSource jump_sfx;
    public AudioSource sfx_explosion;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];
        yield return new WaitForSeconds(.2f);
        jump_sfx.Play();
        GetComponent<SpriteRenderer>().sprite = anim[1];
        // The 0.27 s wait is slightly shorter than the 0.30 s tween, so the sprite switches just
        // before the leap reaches y = 13.5.
        this.transform.DOMove(new Vector3(0f, 13.5f, 0f), 0.30f).SetEase(Ease.OutExpo);
        yield return new WaitForSeconds(.27f);
        GetComponent<SpriteRenderer>().sprite = anim[2];
        sfx_explosion.Play();
        yield return new WaitForSeconds(2.3f);
        Instantiate(BigBang, new Vector3(0f, 19.38f, 0f), Quaternion.identity);
        yield return new WaitForSeconds(1.2f);
        this.transform.DOMove(new Vector3(0f, 7.75f, 0f), 0.40f).SetEase(Ease.InQuad);
        GetComponent<SpriteRenderer>().sprite = anim[1];
        yield return new WaitForSeconds(.5f);
        StartCoroutine("Walk");
        // Picks x = 9 or -9 with equal chance; the sprite is flipped only when heading left, and
        // the 0.7 s move finishes within the following 1 s wait.
        float randomSign = Random.Range(0, 2) == 0 ? 9f : -9f;
        if (randomSign > 0f)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }
        this.transform.DOMove(new Vector3(randomSign, 7.75f, 0f), 0.70f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);

        DarkMoony_core.isAttacking = false;
        yield return null;
    }

    IEnumerator Walk()
    {
        // The flag is checked only after all six frames, so walking can keep animating for up to
        // 0.6 s after Run clears it.
        while(DarkMoony_core.isAttacking)
        {
            GetComponent<SpriteRenderer>().sprite = WalkAnim[0];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[1];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[2];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[3];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[4];
            yield return new WaitForSeconds(.1f);
            GetComponent<SpriteRenderer>().sprite = WalkAnim[5];
            yield return new WaitForSeconds(.1f);
        }
    }


    void FixedUpdate()
    {
        
    }
}
