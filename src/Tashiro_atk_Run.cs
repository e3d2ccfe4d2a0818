/*
 * Performs two dash attacks across the arena. A root object named LightningWall is tweened to y =
 * 7 at the start and to 18.5 at the end, and neither tween is waited for. Each pass shows the
 * sword and winds up. It then starts the rumble, slash sound, line, flash and hitbox while the
 * boss tweens to the opposite x in 0.1 s. Each pass reads x afresh, so the second dash goes back
 * the other way. Tashiro_core.isAttacking clears after 3.2 s, or after 2.8 s at 180 HP or below.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class Tashiro_atk_Run : MonoBehaviour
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
        GameObject.Find("/LightningWall").transform.DOMoveY(7f, 1f).SetEase(Ease.OutSine);
        for (int x = 0; x < 2; x++)
        {
            GetComponent<SpriteRenderer>().sprite = anim[0];
            // Right of centre, the sword sits at a negative local x with a negative x-scale,
            // mirroring the left-side setup.
            if (transform.position.x > 0)
            {
                //right

                transform.Find("Sword").gameObject.transform.localPosition = new Vector3(-1.28f, -0.45f, 0);
                transform.Find("Sword").gameObject.transform.DOScale(new Vector3(-0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);

            }
            else
            {
                transform.Find("Sword").gameObject.transform.localPosition = new Vector3(1.28f, -0.45f, 0);
                transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);
            }
            // Wind-up before the dash: 0.6 s above 180 HP, 0.4 s otherwise.
            if (Tashiro_core.bossHP > 180) yield return new WaitForSeconds(0.6f);
            else yield return new WaitForSeconds(0.4f);

            //start lunge
            GamePad.SetVibration(PlayerIndex.One, 0.2f, 0.2f);
            slash.Play();
            //Line
            if (transform.position.x > 0)
            {
                line.transform.position = new Vector3(9f, 7.54f, 0);
                line.transform.localScale = new Vector3(0, 0.4f, 0f);
                line.SetActive(true);
                // The line's x-scale sign mirrors it toward the other side. Its height shrinks
                // from 0.4 to zero over 0.4 s.
                line.transform.DOScaleX(-144f, 0.1f).SetEase(Ease.Linear);
                line.transform.DOScaleY(0f, 0.4f).SetEase(Ease.Linear);
            }
            else
            {
                line.transform.position = new Vector3(-9f, 7.54f, 0);
                line.transform.localScale = new Vector3(0, 0.4f, 0f);
                line.SetActive(true);
                line.transform.DOScaleX(144f, 0.1f).SetEase(Ease.Linear);

                line.transform.DOScaleY(0f, 0.4f).SetEase(Ease.Linear);
            }


            //Flash
            flash.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.4f);
            flash.GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetEase(Ease.Linear);



            //Hitbox
            hitbox.SetActive(true);
            // The hitbox is active only for the 0.1 s move. The completion callback turns it off,
            // snaps the boss to (±9, 8) and stops the rumble.
            if (transform.position.x > 0)
                transform.DOMoveX(-9f, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    hitbox.SetActive(false);
                    transform.position = new Vector3(-9, 8f, 0);
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                });
            else
                transform.DOMoveX(9f, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    hitbox.SetActive(false);
                    transform.position = new Vector3(9, 8f, 0);
                    GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
                });

            

            yield return new WaitForSeconds(0.6f);

            transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0f, 0f, 1), 0.4f).SetEase(Ease.InOutBack);

            yield return new WaitForSeconds(0.4f);
            // The boss is now on the other side, so the sprite is flipped when the boss is right
            // of centre.
            if (transform.position.x > 0)
            {
                GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = false;
            }
        }


        GameObject.Find("/LightningWall").transform.DOMoveY(18.5f, 3f).SetEase(Ease.OutSine);

        Tashiro_core.isAttacking = false;
        yield return null;
    }


}
