/*
 * Plays one plasma shot. A ball grows while charging, jumps to the upper side chosen by side, then
 * sweeps to the opposite edge, trailing fire spawns, camera shakes and gamepad rumble. Its lights
 * then fade and it destroys itself. Run sequences everything with timed waits and starts PopFires
 * and FadeAllLights at fixed points. Ball_Anim and Static_Anim loop independently until
 * destruction. The whole sequence takes about 3.97 s (0.8+0.3+0.8+0.2+0.6+1.27).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class _PlasmaShootSideForced : MonoBehaviour
{
    public GameObject Ball;
    public GameObject Ball2;
    public GameObject Static;
    public GameObject Fire;
    public AudioSource sfx_charge;
    public AudioSource sfx_shock;
    public AudioSource sfx_wave;   
    public bool side;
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
        Ball.transform.DOScale(new Vector3(1.25f, 1.25f, 1), 0.3f).SetEase(Ease.InOutBack);
        sfx_charge.Play();
        yield return new WaitForSeconds(0.8f);
        // With side false the ball parks at x -8 and later sweeps to x 13. Side true mirrors this:
        // 8, then -13.
        if(side == false)
        {
            Ball.transform.DOMove(new Vector3(-8, 7, 0), 0.25f).SetEase(Ease.Linear);
        }
        else
        {
            Ball.transform.DOMove(new Vector3(8, 7, 0), 0.25f).SetEase(Ease.Linear);
        }
        // The camera shake is requested through CameraFollow's static fields, here and again with
        // the wave.
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;
        yield return new WaitForSeconds(0.3f);
        sfx_shock.Play();
        yield return new WaitForSeconds(0.8f);
        sfx_wave.Play();
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;
        StartCoroutine(PopFires());
        // Rumble starts with the wave and is switched off 0.8 s later, after the 0.2 s and 0.6 s
        // waits.
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0.3f, 0.3f);
        if(side == false)
        {
            Ball.transform.DOMoveX(13, 0.4f).SetEase(Ease.Linear);
        }
        else
        {
            Ball.transform.DOMoveX(-13, 0.4f).SetEase(Ease.Linear);
        }
        yield return new WaitForSeconds(0.2f);
        StartCoroutine(FadeAllLights());
        yield return new WaitForSeconds(0.6f);
        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0f, 0f);
        Ball.transform.DOScale(new Vector3(0, 0, 0), 0.25f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(1.27f);
        Destroy(gameObject);
    }
    IEnumerator PopFires()
    {
        // Six fires (i from 0 to 5), 0.025 s apart, each at the ball's current x and at y 8. They
        // trail along the first 0.15 s of the 0.4 s sweep.
        int i = 0;
        while(i <= 5)
        {      
            Instantiate(Fire, new Vector2 (Ball.transform.position.x, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.025f);  
            i++; 
        }
    }
    IEnumerator FadeAllLights()
    {
        // Each physics step the ball light loses 0.1 and the static light 0.2. From intensity 1
        // the loop ends after 10 steps, judged on the ball light alone.
        while(Ball.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity > 0f)
        {
            Ball.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity -= 0.1f;
            Static.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity -= 0.2f;
            yield return new WaitForFixedUpdate();  
        }
    }
        IEnumerator Ball_Anim()
    {
        // Six ball frames at 0.06 s make a 0.36 s cycle, running independently of the five 0.07 s
        // static frames below.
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
