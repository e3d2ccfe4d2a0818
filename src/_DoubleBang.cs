/*
 * Runs the same blast sequence as _BigBang, but with two explosion objects driven in lockstep, the
 * second cast sprite and a 0.95 s wind-up. Both explosions share each frame, the hitbox switch-off
 * and the decaying rumble; then the cast shrinks and the object destroys itself 3.4 s later.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class _DoubleBang : MonoBehaviour
{
    public GameObject Cast;
    public GameObject Explosion, Explosion2;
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
        CastON_sfx.Play();
        // Uses the second cast sprite, where _BigBang uses the first.
        Cast.GetComponent<SpriteRenderer>().sprite = lightAnim[1];
        Cast.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.3f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.95f);

        Explosion_sfx.Play();

        CameraFollow.ShakeForce = 4;
        CameraFollow.ShakeCamera = true;

        Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
        Explosion2.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
        Explosion.SetActive(true);
        Explosion2.SetActive(true);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.55f);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(0f, 1f).SetEase(Ease.Linear);

        GamePad.SetVibration(PlayerIndex.One, 1, 1);

        // Both explosions show frame i after two physics steps. From frame 11 neither collider is
        // active, and rumble falls to half, a quarter and a tenth at frames 10, 15 and 20.
        for (int i = 1; i < explosionAnim.Length; i++)
        {

            if (i == 10) { GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f); }
            if (i == 15) { GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f); }
            if (i == 20) { GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f); }

            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();

            Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
            Explosion2.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];

            if (i > 10)
            {
                Explosion.GetComponent<BoxCollider2D>().enabled = false;
                Explosion2.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        // Stops the rumble before the cast shrinks away.
        GamePad.SetVibration(PlayerIndex.One, 0, 0);
        CastOFF_sfx.Play();
        Cast.transform.DOScale(new Vector3(0, 0, 1f), 0.45f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(3.4f);
        Destroy(gameObject);
    }
}
