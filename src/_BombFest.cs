/*
 * Drops a bomb to y 6.98 over 2 s, cycling its flight frames on the way. Once it is below 8.6 it
 * explodes: its own collider goes off, the explosion child plays its frames with gamepad rumble
 * and camera shake, and then the whole object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class _BombFest : MonoBehaviour
{
    public Sprite[] anim, boomAnim;
    public GameObject explosion;

    void Start()
    {
        StartCoroutine(Animate());

        transform.DOMoveY(6.98f, 2f).SetEase(Ease.InSine).OnComplete(() =>
        {

        });
    }

    IEnumerator Animate()
    {
        // The threshold is 7.4 + 1.2 = 8.6. It is only checked after a full pass of anim, so the
        // explosion starts at the end of the pass in which the bomb crossed it.
        while (transform.position.y > 7.4f + (1.2f))
        {
            for (int i = 0; i < anim.Length; i++)
            {
                GetComponent<SpriteRenderer>().sprite = anim[i];
                yield return new WaitForSeconds(0.1f);
            }
        }

        GetComponent<SpriteRenderer>().sprite = null;
        // The falling bomb stops hurting; only the explosion's collider does from here on.
        GetComponent<BoxCollider2D>().enabled = false;
        explosion.SetActive(true);

        for (int i = 0; i < boomAnim.Length; i++)
        {
            // Rumble and shake are re-triggered on every explosion frame, and each frame lasts two
            // physics steps.
            XInputDotNetPure.GamePad.SetVibration(PlayerIndex.One,
                     0.2f,
                     0.2f);
            //shake
            CameraFollow.ShakeForce = 1;
            CameraFollow.ShakeCamera = true;

            explosion.GetComponent<SpriteRenderer>().sprite = boomAnim[i];
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            // From frame 15 on the explosion stops hurting and the rumble stops; with 14 or fewer
            // frames the vibration is never turned off.
            if (i > 13)
            {
                explosion.GetComponent<BoxCollider2D>().enabled = false;
                XInputDotNetPure.GamePad.SetVibration(PlayerIndex.One,
                     0,
                     0);
            }
        }

        // Destroying the root also removes the explosion child.
        Destroy(this.gameObject);
        yield return null;
    }


}
