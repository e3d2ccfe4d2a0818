/*
 * Plays a single area blast. The cast sprite grows, and after 1 s the explosion appears with
 * camera shake, full gamepad rumble and a white screen flash that fades over 1 s. The explosion
 * sprite then steps through its frames, the cast shrinks, and the object destroys itself 3.4 s
 * later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class _BigBang : MonoBehaviour
{
    public GameObject Cast;
    public GameObject Explosion;
    public AudioSource Explosion_sfx, CastON_sfx, CastOFF_sfx;

    public Sprite[] lightAnim;
    public Sprite[] explosionAnim;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(BadabimBadaboom());
    }

    IEnumerator BadabimBadaboom()
    {
        Cast.GetComponent<SpriteRenderer>().sprite = lightAnim[0];
        CastON_sfx.Play();
        Cast.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.3f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(1f);

        Explosion_sfx.Play();

        CameraFollow.ShakeForce = 4;
        CameraFollow.ShakeCamera = true;

        Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
        Explosion.SetActive(true);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.55f);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetEase(Ease.Linear);

        GamePad.SetVibration(PlayerIndex.One, 1, 1);

        // Each frame is held for two physics steps. Rumble drops at frames 10, 15 and 20, and the
        // hitbox is switched off from frame 11, so only the early frames can hurt.
        for (int i = 1; i < explosionAnim.Length; i++)
        {

            if (i == 10) { GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f); }
            if (i == 15) { GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f); }
            if (i == 20) { GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f); }

            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];

            if (i > 10)
            {
                Explosion.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        // Sets the rumble back to zero, since the last value sent to the pad stays active until it
        // is changed.
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
        CastOFF_sfx.Play();
        Cast.transform.DOScale(new Vector3(0, 0, 1f), 0.45f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(3.4f);
        Destroy(gameObject);
    }
}
