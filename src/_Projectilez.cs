/*
 * Animates a projectile's ball and static sprites. While DarkMoony_core.isAttacking is set, it
 * also pulls its Rigidbody2D horizontally toward plasmaCenter. The pull depends only on x
 * distance: it fades linearly from maxPullStrength at the centre to minPullStrength at pullRadius,
 * and there is no force beyond that. Each animation coroutine stops by itself once its target
 * object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _Projectilez : MonoBehaviour
{
    public GameObject Ball;
    public GameObject Static;
    public Sprite[] BallAnim;
    public Sprite[] StaticAnim;
    public Transform plasmaCenter;

    public float maxPullStrength = 30f;
    public float minPullStrength = 5f;
    public float pullRadius = 8f;

    public Rigidbody2D rb;

    void Start()
    {
        StartCoroutine(Ball_Anim());
        StartCoroutine(Static_Anim());
    }

    void FixedUpdate()
    {
        // Only horizontal force is added, once per physics step. An unset plasmaCenter means no
        // pull at all.
        if(plasmaCenter != null && DarkMoony_core.isAttacking == true)
        {
            float distance = Mathf.Abs(plasmaCenter.position.x - transform.position.x);
            if(distance < pullRadius)
            {
                // Distance 2 with radius 8 gives a factor of 0.75 and a strength of 5 + 25*0.75 =
                // 23.75. At 7.9 the strength is about 5.3.
                float distanceFactor = 1f - (distance / pullRadius);

                float strength = Mathf.Lerp(minPullStrength, maxPullStrength, distanceFactor);

                float direction = Mathf.Sign(plasmaCenter.position.x - transform.position.x);

                rb.AddForce(new Vector2(direction * strength, 0));
            }
        }
    }

    IEnumerator Ball_Anim()
    {
        while(Ball != null)
        {
            // Ball is rechecked after every wait because it can be destroyed mid-cycle, and
            // reading a component from a destroyed object would throw.
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[0];
            yield return new WaitForSeconds(0.06f);      
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[1];
            yield return new WaitForSeconds(0.06f);      
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[2];
            yield return new WaitForSeconds(0.06f);      
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[3];
            yield return new WaitForSeconds(0.06f);      
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[4];
            yield return new WaitForSeconds(0.06f);      
            if(Ball == null) yield break;
            Ball.GetComponent<SpriteRenderer>().sprite = BallAnim[5];
            yield return new WaitForSeconds(0.06f);                 
        }
    }
    IEnumerator Static_Anim()
    {
        while(Static != null)
        {
            // Same guard as Ball_Anim, here for five frames at 0.07 s.
            if(Static == null) yield break;
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[0];
            yield return new WaitForSeconds(0.07f);      
            if(Static == null) yield break;
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[1];
            yield return new WaitForSeconds(0.07f);      
            if(Static == null) yield break;
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[2];
            yield return new WaitForSeconds(0.07f);      
            if(Static == null) yield break;
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[3];
            yield return new WaitForSeconds(0.07f);      
            if(Static == null) yield break;
            Static.GetComponent<SpriteRenderer>().sprite = StaticAnim[4];
            yield return new WaitForSeconds(0.07f);                       
        }
    }
}
