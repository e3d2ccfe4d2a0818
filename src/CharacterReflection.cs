/*
 * Makes this sprite a wobbling reflection of the player. Each fixed step it copies the player's
 * horizontal flip, and every tenth step it picks a random width between 0.9 and 1.1. A coroutine
 * started in Start endlessly ramps the height up and down between about 0.9 and 1.1.
 */
using System.Collections;
using UnityEngine;

public class CharacterReflection : MonoBehaviour {
    public SpriteRenderer Player, Reflection;
    public int wait = 0;
	void Start () {
        Reflection = GetComponent<SpriteRenderer>();
        StartCoroutine(ReflectionAnimation());
	}
    void FixedUpdate() {
        wait++;
        Reflection.flipX = Player.flipX;
        if(wait >= 10) {
            transform.localScale = new Vector2(Random.Range(0.9f, 1.1f), transform.localScale.y);
            wait = 0;
        }
    }
    IEnumerator ReflectionAnimation() {
        while(true) {
            // Steps of 0.02 every 0.1 s, so a sweep from 0.9 to 1.1 takes about ten steps, or one
            // second, before the loop turns round.
            while(transform.localScale.y < 1.1f) {
                transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y+0.02f);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.01f);
            while(transform.localScale.y > 0.9f) {
                transform.localScale = new Vector2(transform.localScale.x, transform.localScale.y-0.02f);
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(0.01f);
        }
    }
}
