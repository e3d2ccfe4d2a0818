/*
 * Plays a one-shot plasma attack. A ball grows, then moves to whichever side the root object Boss5
 * is on, then sweeps across the screen. During the sweep it drops a trail of Fire objects, shakes
 * the camera, vibrates the first gamepad and fades two Light2D lights. Run drives this timeline
 * and starts PopFires and FadeAllLights partway through. Two looping sprite animations run beside
 * it and end only when Run destroys the object, 3.97 s after Start.
 */
using DG.Tweening;
using DG.Tweening.Plugins;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using UnityEngine.Rendering.Universal;
using TMPro;
using System.Linq.Expressions;

public class _PlasmaShoot : MonoBehaviour {

    /// <summary>
    /// Ball and Static each need a SpriteRenderer and a Light2D, fetched with GetComponent on every
    /// use; Fire is the object cloned by PopFires.
    /// </summary>
    public GameObject Ball;
    public GameObject Static;
    public GameObject Fire;

    public AudioSource sfx_charge;
    public AudioSource sfx_shock;
    public AudioSource sfx_wave;

    public Sprite[] BallAnim;
    public Sprite[] StaticAnim;


    void Start()
    {
        StartCoroutine(Run());
        StartCoroutine(Ball_Anim());
        StartCoroutine(Static_Anim());
    }

    IEnumerator Run()
    {
        Ball.transform.DOScale(new Vector3(1, 1, 1), 0.3f).SetEase(Ease.InOutBack);
        sfx_charge.Play();
        yield return new WaitForSeconds(0.8f);

        // The ball goes to the side the boss is on, at height 7; a boss at x = -3 sends it to (-8,
        // 7). Find returns null when no root-level Boss5 exists, so the transform access then
        // throws.
        if (GameObject.Find("/Boss5").transform.position.x < 0)
        {
            Ball.transform.DOMove(new Vector3(-8, 7, 0), 0.25f).SetEase(Ease.Linear);
        }
        else
        {
            Ball.transform.DOMove(new Vector3(8, 7, 0), 0.25f).SetEase(Ease.Linear);
        }

        // Camera shake is triggered by setting static fields on CameraFollow, and the same fields
        // are set again for the second shake at the wave.
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;
        yield return new WaitForSeconds(0.3f);
        sfx_shock.Play();
        yield return new WaitForSeconds(0.8f);
        sfx_wave.Play();
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;
        StartCoroutine(PopFires());
        GamePad.SetVibration(PlayerIndex.One, 0.3f, 0.3f);

        // Sweeps to the opposite edge: from x = -8 the ball travels to 13, which is 21 units in
        // 0.6 s, while PopFires drops its trail.
        if (Ball.transform.position.x < 0)
        {
            Ball.transform.DOMoveX(13, 0.6f).SetEase(Ease.Linear);
        }
        else
        {
            Ball.transform.DOMoveX(-13, 0.6f).SetEase(Ease.Linear);
        }

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(FadeAllLights());
        yield return new WaitForSeconds(0.6f);
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

        Ball.transform.DOScale(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InOutBack);
        // The 1.27 s wait follows the shrink before the destroy, which also stops both endless
        // animation loops.
        yield return new WaitForSeconds(1.27f);

        Destroy(gameObject);
    }

    IEnumerator PopFires()
    {
        // i runs from 0 to 11, so 12 fires are spawned 0.0413 s apart, about 0.5 s in total. Each
        // takes the ball's current x, so they line up along the sweep at y 8.
        for (int i = 0; i <= 11; i++)
        {
            Instantiate(Fire, new Vector2(Ball.transform.position.x, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.0413f);
        }
    }

    IEnumerator FadeAllLights()
    {
        // Each physics step subtracts 0.1 from the ball's light and 0.2 from Static's, stopping
        // once the ball's light is zero or less; a starting intensity of 1 takes 10 steps.
        while (Ball.GetComponent<Light2D>().intensity > 0)
        {
            Ball.GetComponent<Light2D>().intensity = Ball.GetComponent<Light2D>().intensity - 0.1f;
            Static.GetComponent<Light2D>().intensity = Static.GetComponent<Light2D>().intensity - 0.2f;

            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator Ball_Anim()
    {
        do
        {
            // Cycles six frames at 0.06 s each, so BallAnim needs at least six sprites.
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[0];
            yield return new WaitForSeconds(0.06f);
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[1];
            yield return new WaitForSeconds(0.06f);
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[2];
            yield return new WaitForSeconds(0.06f);
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[3];
            yield return new WaitForSeconds(0.06f);
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[4];
            yield return new WaitForSeconds(0.06f);
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[5];
            yield return new WaitForSeconds(0.06f);
        } while (true);
    }

    IEnumerator Static_Anim()
    {
        do
        {
            // Five frames at 0.07 s each; StaticAnim needs at least five sprites.
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[0];
            yield return new WaitForSeconds(0.07f);
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[1];
            yield return new WaitForSeconds(0.07f);
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[2];
            yield return new WaitForSeconds(0.07f);
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[3];
            yield return new WaitForSeconds(0.07f);
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[4];
            yield return new WaitForSeconds(0.07f);
        } while (true);
    }
}
