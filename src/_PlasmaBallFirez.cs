/*
 * Rises to y 6.7 over 0.4s, waits, drops back to y 5 and is destroyed, while a second coroutine
 * loops three sprites.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class _PlasmaBallFirez : MonoBehaviour {

     public Sprite[] anim;

	// Use this for initialization
	void Start () {
         StartCoroutine(brrrr());
         StartCoroutine(anime());
	}
	
    IEnumerator brrrr()
    {
     	// The tween ends at 0.4s, so the object rests at the top for about 0.86s of the 1.26s
     	// wait.
     	transform.DOMoveY(6.7f, 0.4f);
            yield return new WaitForSeconds(1.26f);
            transform.DOMoveY(5f, 0.4f);

		yield return new WaitForSeconds(0.4f);
        Destroy(gameObject);
	
	}

	      IEnumerator anime()
      {
        // A full cycle takes 0.18s, and the loop ends only when destroying the object stops its
        // coroutines.
        while(true)
        {
                GetComponent<SpriteRenderer>().sprite = anim[0];

                yield return new WaitForSeconds(.06f);
            
            
            
                GetComponent<SpriteRenderer>().sprite = anim[1];
                yield return new WaitForSeconds(.06f);
            

            
                GetComponent<SpriteRenderer>().sprite = anim[2];
                yield return new WaitForSeconds(.06f);
        }
               
      }
}
