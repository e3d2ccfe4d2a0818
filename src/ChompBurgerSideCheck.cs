/*
 * A sensor that makes its parent ChompBurger leap whenever it overlaps ground while the parent is
 * activated. currentlyJumping blocks a new leap until the 0.55 s jump finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChompBurgerSideCheck : MonoBehaviour
{
    public Rigidbody2D rb;
    public int direction;
    public float speed;
    public Sprite JumpSprite;
    public Animator anim;
    public AudioSource audioSide;
    public bool currentlyJumping;

	void OnTriggerStay2D(Collider2D other)
	{
        if (currentlyJumping == false && GetComponentInParent<ChompBurger>().activated == true)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Ground"))
            {
                StartCoroutine(Jump());
            }
        }
	}

    IEnumerator Jump()
    {
        currentlyJumping = true;
        direction = GetComponentInParent<ChompBurger>().direction;
        speed = GetComponentInParent<ChompBurger>().speed;
        if (GetComponentInParent<ChompBurger>().isVisibleForSound) { audioSide.Play(); }
        // With the animator off, JumpSprite stays on the parent renderer until the animator is
        // re-enabled.
        anim.enabled = false;
        rb.linearVelocity = Vector3.zero;
        GetComponentInParent<SpriteRenderer>().sprite = JumpSprite;
        // Launch velocity is twice the parent speed in its facing direction plus 21 upward, so
        // speed 5 and direction 1 give (10, 21).
        rb.linearVelocity = new Vector2(direction == 1 ? speed * 2 : -speed * 2, 21);
        yield return new WaitForSeconds(0.55f);
        anim.enabled = true;
        currentlyJumping = false;
    }
}
