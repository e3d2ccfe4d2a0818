/*
 * Runs a hand slam. The hand rises to y 13, plays its wind-up frames, then trembles while tracking
 * the player's x for 1.5 s. It slams down to 8.18 in 0.07 s with full rumble, a bang, a camera
 * shake and a cracked sprite, then resets its sprite, flies up to y 32 and destroys itself when
 * the tween completes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class _MasterHand : MonoBehaviour
{
    public Sprite[] anim;
    public AudioSource bang;
    public Sprite handCrack;

    void Start()
    {
        transform.DOMoveY(13f, 1f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            StartCoroutine(Animate());
        });
    }

    IEnumerator Animate()
    {
        for (int i = 0; i < anim.Length; i++)
        {
            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = anim[i];
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
        }

        // The tremble lasts 1.5 s, matching the tracking loop below.
        transform.GetChild(0).transform.DOShakePosition(1.5f, 0.15f, 36, 10, false, false);

        float timer = 0; // timer counter
        float duration = 1.5f; // the duration of the lerp from initial position to final position

        while (timer < duration)
        {
            Vector3 pos = transform.position;
            float speed = 8.5f; // whatever the lerp speed you want
            // Each frame closes a share of the gap equal to speed × deltaTime; at 60 fps that is
            // about 14%, so the hand trails behind a moving player.
            pos.x = Mathf.Lerp(pos.x, Config.Character.transform.position.x, speed * Time.deltaTime);
            // Keeps the slam within x -7.1 to 7.1 even when the player stands beyond it.
            pos.x = Mathf.Clamp(pos.x, -7.1f, 7.1f);
            transform.position = pos;
            timer += Time.deltaTime;
            yield return null;
        }

        // The coroutine does not wait for this tween. The 0.3 s below counts from the start of the
        // fall, so full rumble lasts about 0.23 s after impact.
        transform.DOMoveY(8.18f, 0.07f).SetEase(Ease.Linear).OnComplete(() =>
        {
            XInputDotNetPure.GamePad.SetVibration(PlayerIndex.One,
                     1f,
                     1f);
            bang.Play();
            //shake
            CameraFollow.ShakeForce = 3;
            CameraFollow.ShakeCamera = true;

            transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = handCrack;
        });

        yield return new WaitForSeconds(0.3f);

        XInputDotNetPure.GamePad.SetVibration(PlayerIndex.One,
                     0,
                     0);

        yield return new WaitForSeconds(0.8f);

        // The first wind-up frame replaces the cracked sprite before the hand leaves.
        transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = anim[0];

        transform.DOMoveY(32f, 1.9f).SetEase(Ease.OutSine).OnComplete(() =>
        {
            Destroy(this.gameObject);
        });
    }
}
