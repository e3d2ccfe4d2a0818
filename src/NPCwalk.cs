/*
 * Makes an NPC wander. While the player has control and the NPC is on screen, FixedUpdate counts
 * fixed steps. Once the count passes nextMove, it starts Walk, which moves in one random direction
 * and then idles. The walking flag stops a second Walk from starting while one runs. Separately,
 * the sorting order is set each step from the NPC's height relative to the player.
 */
using System.Collections;
using UnityEngine;

public class NPCwalk : MonoBehaviour {
    public Sprite idle_sprite;
    public GameObject Player;
    public Animator animator;
    public Rigidbody2D rb;
    public SpriteRenderer sr;
    int wait=0, nextMove = 100;
    bool walking = false;
    public bool isOldMan, isVisible;

	void Start () {
	}

    void OnBecameVisible(){
     isVisible = true;
    }

    void OnBecameInvisible() {
     isVisible = false;
    }

	void FixedUpdate () {
        if(!isOldMan && MovementTopDown.haveControl && isVisible) {
            wait++;
            if(!walking && wait > nextMove) {
                StartCoroutine(Walk());
                walking = true;
            }
        }
        if(Player.transform.position.y > transform.position.y) {
            sr.sortingOrder = 5;
        }
        else {
            sr.sortingOrder = 3;
        }
	}
    IEnumerator Walk() {
        animator.enabled = true;

        int direction = Random.Range(0, 4);
        float distanceMoved = 0f;
        // Each pass adds 0.0175, so the loop runs 58 fixed steps at speed 1; with the default 0.02
        // s fixed step that is about 1.16 units.
        while(distanceMoved < 1f) {
            distanceMoved += 0.0175f;
            if(direction == 0) {
                rb.linearVelocity = new Vector2(0, -1);
            }
            if(direction == 1) {
                sr.flipX = false;
                rb.linearVelocity = new Vector2(1, 0);
            }
            if(direction == 2) {
                rb.linearVelocity = new Vector2(0, 1);
            }
            if(direction == 3) {
                sr.flipX = true;
                rb.linearVelocity = new Vector2(-1, 0);
            }
            yield return new WaitForFixedUpdate();
        }
        rb.linearVelocity = new Vector2(0, 0);
        sr.sprite = idle_sprite;
        
        animator.enabled = false;

        wait = 0;
        yield return new WaitForFixedUpdate();
        // The next idle period is 100 to 449 fixed steps, because the integer upper bound is
        // excluded; walking is cleared only after this, so no new walk starts early.
        nextMove = Random.Range(100, 450);
        walking = false;
    }
}
