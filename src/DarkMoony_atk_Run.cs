/*
 * Runs the boss's dashing sword attack: two or three rounds of three fast dashes between x = -9
 * and x = 9. Each dash has a slash line, a screen flash, a hitbox and gamepad rumble. Execute is
 * called by name from DarkMoony_core and starts Run, which spins up the child Sword at the start
 * and shrinks it away at the end. Every dash is a 0.112 s DOTween move whose callback snaps the
 * boss onto the far edge. The attack ends by clearing DarkMoony_core.isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class DarkMoony_atk_Run : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject line;
    public GameObject hitbox;
    public GameObject flash;
    public AudioSource slash;
    public int firstSide = 1;

    void Execute()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        // Random.Range on ints excludes the upper bound, so this gives 2 or 3 rounds.
        int repeatCount = Random.Range(2, 4);

        Transform sword = transform.Find("Sword").gameObject.transform;
        ParticleSystem swordParticles = sword.GetComponentInChildren<ParticleSystem>();

        // Old sword tweens are killed and leftover particles cleared before the endless spin
        // starts; the spin lasts until the DOKill after the rounds.
        sword.DOKill();
        swordParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        sword.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InOutBack);
        sword.DORotate(new Vector3(0, 0, 360), 0.7f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
        swordParticles.Play();

        if (DarkMoony_core.bossHP > 100)
        {
            yield return new WaitForSeconds(0.4f);
        }
        else
        {
            yield return new WaitForSeconds(0.3f);
        }

        for (int repeat = 0; repeat < repeatCount; repeat++)
        {
            // Each round starts from whichever edge the boss is on. Three dashes cross the arena
            // an odd number of times, so rounds alternate between starting right and starting
            // left. The inspector value of firstSide is overwritten here before it is read.
            if (transform.position.x > 0)
            {
                firstSide = 1;
            }
            else
            {
                firstSide = -1;
            }

            int currentSide = firstSide;

            transform.position = new Vector3(currentSide * 9, 7.75f, 0);

            for (int i = 0; i < 3; i++)
            {
                GetComponent<SpriteRenderer>().sprite = anim[0];
                
                if (i > 0)
                {
                    yield return new WaitForSeconds(0.17f);
                }
                
                // The 0.17 s wait above is subtracted so each dash fires 0.45 s after its sprite
                // reset, except the third dash of a round that began on the left: for i = 2 that
                // is 0.17 + 0.83 = 1.0 s.
                float pause = firstSide == 1 || i < 2 ? 0.45f : 1f;

                if (i > 0)
                {
                    pause -= 0.17f;
                }

                yield return new WaitForSeconds(pause);
                GamePad.SetVibration(PlayerIndex.One, 0.2f, 0.2f);
                slash.Play();
                if (transform.position.x > 0)
                {
                    GetComponent<SpriteRenderer>().flipX = true;
                    line.transform.position = new Vector3(9f, 7.54f, 0f);
                    line.transform.localScale = new Vector3(0f, 0.4f, 0);
                    line.SetActive(true);
                    // The line stretches over the same 0.112 s the dash takes, while its height
                    // shrinks to zero over 0.448 s.
                    line.transform.DOScaleX(-144f, 0.112f).SetEase(Ease.Linear);
                    line.transform.DOScaleY(0f, 0.448f).SetEase(Ease.Linear);
                }
                else
                {
                    GetComponent<SpriteRenderer>().flipX = false;
                    line.transform.position = new Vector3(-9f, 7.54f, 0f);
                    line.transform.localScale = new Vector3(0f, 0.4f, 0);
                    line.SetActive(true);
                    line.transform.DOScaleX(144f, 0.112f).SetEase(Ease.Linear);
                    line.transform.DOScaleY(0f, 0.448f).SetEase(Ease.Linear);
                }

                flash.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
                flash.GetComponent<SpriteRenderer>().DOFade(0f, 0.448f).SetEase(Ease.Linear);
                hitbox.SetActive(true);

                if (transform.position.x > 0)
                {
                    // The callback turns off the hitbox and rumble and snaps the boss exactly onto
                    // the far edge, which the next dash and the next round's side check read.
                    transform.DOMoveX(-9, 0.112f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        hitbox.SetActive(false);
                        transform.position = new Vector3(-9, 7.75f, 0);
                        GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    });
                }
                else
                {
                    transform.DOMoveX(9, 0.112f).SetEase(Ease.Linear).OnComplete(() =>
                    {
                        hitbox.SetActive(false);
                        transform.position = new Vector3(9, 7.75f, 0);
                        GamePad.SetVibration(PlayerIndex.One, 0, 0);
                    });
                }
                if (transform.position.x > 0)
                {
                    GetComponent<SpriteRenderer>().flipX = true;
                }
                else
                {
                    GetComponent<SpriteRenderer>().flipX = false;
                }

            }
            currentSide = -currentSide;

            yield return new WaitForSeconds(0.6f);
        }

        sword.DOKill();
        // Unlike the start, particles only stop emitting, so live ones finish while the sword
        // spins once more and shrinks to nothing.
        swordParticles.Stop(true, ParticleSystemStopBehavior.StopEmitting);
        sword.DORotate(new Vector3(0, 0, 360), 0.7f, RotateMode.FastBeyond360).SetEase(Ease.OutQuad);
        sword.DOScale(new Vector3(0, 0, 1), 0.5f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.7f);

        // Clearing this static flag releases the WaitUntil in DarkMoony_core.Fight.
        DarkMoony_core.isAttacking = false;

        yield return null;
    }
}
