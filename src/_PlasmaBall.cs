/*
 * Runs a plasma ball attack that charges at one side of the arena and then sweeps across it,
 * leaving a trail of fires. Run drives the timeline: it moves the ball to x = ±8 on the Boss's
 * side and shakes the camera. It then sends the ball to the far edge while PopFires spawns fire
 * objects at the ball's current x and FadeAllLights dims both lights. Ball_Anim and Static_Anim
 * loop their sprites until the object is destroyed, about 3.97 seconds after Start.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using XInputDotNetPure;

public class _PlasmaBall : MonoBehaviour
{
    public GameObject Ball, Static, Fire;
    public AudioSource sfx_charge, sfx_shock, sfx_wave;
    public Sprite[] BallAnim; public Sprite[] StaticAnim;

    void Start()
    {
        StartCoroutine(Run());
        StartCoroutine(Ball_Anim());
        StartCoroutine(Static_Anim());
    }

    IEnumerator Run()
    {
        Ball.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f).SetEase(Ease.InOutBack);
        sfx_charge.Play();

        yield return new WaitForSeconds(0.8f);

        // With the Boss at negative x the ball moves to x = -8, and the later sweep then heads to
        // x = 13, the opposite edge.
        if (GameObject.Find("/Boss").transform.position.x < 0) { Ball.transform.DOMove(new Vector3(-8.0f, 7.0f, 0.0f), 0.3f).SetEase(Ease.Linear); }
        else { Ball.transform.DOMove(new Vector3(8.0f, 7.0f, 0.0f), 0.3f).SetEase(Ease.Linear); }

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

        // The Boss is looked up again here, so the sweep direction follows where the Boss is at
        // this moment, not where it was at the first check.
        if (GameObject.Find("/Boss").transform.position.x < 0) { Ball.transform.DOMoveX(13f, 0.6f).SetEase(Ease.Linear); }
        else { Ball.transform.DOMoveX(-13f, 0.6f).SetEase(Ease.Linear); }

        yield return new WaitForSeconds(0.2f);
        StartCoroutine(FadeAllLights());

        yield return new WaitForSeconds(0.6f);
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

        Ball.transform.DOScale(new Vector3(0f, 0f, 0f), 0.25f).SetEase(Ease.InOutBack);

        yield return new WaitForSeconds(1.27f);
        Destroy(gameObject);
    }

    IEnumerator PopFires()
    {
        // The loop runs for i = 0 through 10, spawning eleven fires 0.0413 s apart. The first and
        // last are about 0.41 s apart, so they are placed along the ball's path during its 0.6 s
        // sweep.
        for (int i = 0; i <= 10; i++)
        {
            Instantiate(Fire, new Vector2(Ball.transform.position.x, 8.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.0413f);
        }
    }

    IEnumerator FadeAllLights()
    {
        // Only the ball's intensity ends the loop, and the static light drops 0.2 per step, twice
        // as fast. From 1.0 the ball needs 10 fixed updates to reach zero.
        while(Ball.GetComponent<Light2D>().intensity > 0)
        {
            Ball.GetComponent<Light2D>().intensity -= 0.1f;
            Static.GetComponent<Light2D>().intensity -= 0.2f;
            yield return new WaitForFixedUpdate();
        }
    }

    IEnumerator Ball_Anim()
    {
        while(true)
        {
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
        }
    }

    IEnumerator Static_Anim()
    {
        while(true)
        {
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
        }
    }
}
