/*
 * Spawns a fan that grows in and chooses one of two pushers by which side of x = 0 the Boss5
 * object is on. It ramps that pusher's AreaEffector2D force during the start-up frames, then holds
 * full force with a looping animation for 5.4 s, shrinks and destroys itself. Run owns the
 * timeline and starts Loop once the ramp ends. Loop cycles until the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class _PlasmaFan : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] animLoop;
    public GameObject PushTopRight;
    public GameObject PushTopLeft;

    void Start()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        transform.DOScale(new Vector3(1,1,1), 0.4f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.3f);
        GameObject CurrentPusher;
        // A boss on the right (x > 0) flips the sprite and uses PushTopLeft with negative force.
        // Otherwise PushTopRight is used with positive force.
        if(GameObject.Find("/Boss5").transform.position.x > 0)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            PushTopLeft.SetActive(true);
            CurrentPusher = PushTopLeft;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
            PushTopRight.SetActive(true);
            CurrentPusher = PushTopRight;
        }
        CurrentPusher.GetComponent<AreaEffector2D>().forceMagnitude = 0;
        // After frame i the force grows by 9*i, so n frames total 9*n(n-1)/2. Eight frames give
        // 252 before the snap to ±600 below.
        for(int i = 0; i < anim.Length; i ++)
        {
            GetComponent<SpriteRenderer>().sprite = anim[i];
            yield return new WaitForSeconds(0.05f);
            if(CurrentPusher == PushTopLeft)
            {
                CurrentPusher.GetComponent<AreaEffector2D>().forceMagnitude -= 9 * i;
            }
            else
            {
                CurrentPusher.GetComponent<AreaEffector2D>().forceMagnitude += 9 * i;
            }
        }
        if(CurrentPusher == PushTopLeft)
        {
            CurrentPusher.GetComponent<AreaEffector2D>().forceMagnitude = -600;
        }
        else
        {
            CurrentPusher.GetComponent<AreaEffector2D>().forceMagnitude = 600;
        }
        StartCoroutine(Loop());
        yield return new WaitForSeconds(5.4f);
        transform.DOScale(new Vector3(0,0,1), 0.4f).SetEase(Ease.InOutBack);
        // The fan jumps far off at once while the shrink tween still runs, then lingers 3 s before
        // Destroy.
        transform.position = new Vector3(99,99,99);
        yield return new WaitForSeconds(3f);
        Destroy(gameObject);
    }
    IEnumerator Loop()
    {
        // Seven frames at 0.05 s each make a 0.35 s cycle, so animLoop needs at least seven
        // sprites.
        while(true)
        {
            GetComponent<SpriteRenderer>().sprite = animLoop[0];
            yield return new WaitForSeconds(0.05f);      
            GetComponent<SpriteRenderer>().sprite = animLoop[1];
            yield return new WaitForSeconds(0.05f);      
            GetComponent<SpriteRenderer>().sprite = animLoop[2];
            yield return new WaitForSeconds(0.05f);      
            GetComponent<SpriteRenderer>().sprite = animLoop[3];
            yield return new WaitForSeconds(0.05f);      
            GetComponent<SpriteRenderer>().sprite = animLoop[4];
            yield return new WaitForSeconds(0.05f);      
            GetComponent<SpriteRenderer>().sprite = animLoop[5];
            yield return new WaitForSeconds(0.05f);
            GetComponent<SpriteRenderer>().sprite = animLoop[6];
            yield return new WaitForSeconds(0.05f);                           
        }
    }
}
