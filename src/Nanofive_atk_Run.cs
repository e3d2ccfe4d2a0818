/*
 * Plays a sword dash across the arena: a child named Sword grows in, the boss winds up, then
 * crosses 18 units to the opposite edge at x = ±9 in 0.1 s with a hitbox active, a slash line, a
 * screen flash and rumble on player one's controller. The two branches mirror each other, chosen
 * by which side of x = 0 the boss starts on. Afterwards the sword shrinks away, the sprite faces
 * by the final side and Nanofive_core.isAttacking is cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class Nanofive_atk_Run : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject line;
    public GameObject hitbox;
    public GameObject flash;
    public AudioSource slash;


    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {

        GetComponent<SpriteRenderer>().sprite = anim[0];

        if(transform.position.x > 0)
        {
            transform.Find("Sword").gameObject.transform.localPosition = new Vector3(-0.312f, -0.656f, 0);
            // Negative x scale mirrors the sword so it points left, toward the dash.
            transform.Find("Sword").gameObject.transform.DOScale(new Vector3(-0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);

            // Wind-up is 0.7 s while bossHP is above 100 and 0.6 s once it falls to 100 or below,
            // so the dash comes sooner.
            if (Nanofive_core.bossHP > 100)
            {
                yield return new WaitForSeconds(0.7f);
            }
            else
            {
                yield return new WaitForSeconds(0.6f);
            }

            GamePad.SetVibration(PlayerIndex.One, 0.2f, 0.2f);

            GetComponent<SpriteRenderer>().sprite = anim[1];
            slash.Play();

            line.transform.position = new Vector3(9, 7.54f, 0);
            line.transform.localScale = new Vector3(0, 0.4f, 0);
            line.SetActive(true);
            // The line starts at the right edge with zero width and stretches leftward to 144
            // units in 0.1 s, matching the dash time, while its thickness shrinks from 0.4 to 0
            // over 0.4 s.
            line.transform.DOScaleX(-144, 0.1f).SetEase(Ease.Linear);
            line.transform.DOScaleY(0, 0.4f).SetEase(Ease.Linear);

            flash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.4f);
            flash.GetComponent<SpriteRenderer>().DOFade(0, 1).SetEase(Ease.Linear);

            hitbox.SetActive(true);
            // The hitbox exists only for the 0.1 s tween; OnComplete turns it off, snaps the boss
            // exactly to (-9, 8, 0) and stops the rumble.
            transform.DOMoveX(-9, 0.1f).SetEase(Ease.Linear).OnComplete(() => { hitbox.SetActive(false); transform.position = new Vector3(-9, 8, 0); GamePad.SetVibration(PlayerIndex.One, 0, 0); });
        }
        else
        {
            transform.Find("Sword").gameObject.transform.localPosition = new Vector3(0.312f, -0.656f, 0);
            transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);

            if (Nanofive_core.bossHP > 100)
            {
                yield return new WaitForSeconds(0.7f);
            }
            else
            {
                yield return new WaitForSeconds(0.6f);
            }

            GamePad.SetVibration(PlayerIndex.One, 0.2f, 0.2f);

            GetComponent<SpriteRenderer>().sprite = anim[1];
            slash.Play();

            line.transform.position = new Vector3(-9, 7.54f, 0);
            line.transform.localScale = new Vector3(0, 0.4f, 0);
            line.SetActive(true);
            line.transform.DOScaleX(144, 0.1f).SetEase(Ease.Linear);
            line.transform.DOScaleY(0, 0.4f).SetEase(Ease.Linear);

            flash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.4f);
            flash.GetComponent<SpriteRenderer>().DOFade(0, 1).SetEase(Ease.Linear);

            hitbox.SetActive(true);
            transform.DOMoveX(9, 0.1f).SetEase(Ease.Linear).OnComplete(() => { hitbox.SetActive(false); transform.position = new Vector3(9, 8, 0); GamePad.SetVibration(PlayerIndex.One, 0, 0); });
        }

        // The dash tween runs on its own, so this wait starts as the dash starts, not when it
        // ends.
        yield return new WaitForSeconds(0.6f);

        transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(0.4f);

        if (transform.position.x > 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
        }

        Nanofive_core.isAttacking = false;

        yield return null;

    }

    void FixedUpdate()
    {

    }
}
