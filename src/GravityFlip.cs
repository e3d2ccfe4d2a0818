/*
 * A pickup that switches the character's gravity direction on contact. If gravityScale is
 * positive, it becomes the negative of Config.base_gravityScale and the flipped animator is used;
 * otherwise base gravity and the normal animator are restored. The coroutine then hides the pickup
 * and turns off its collider. It plays five tinted burst frames 0.06 s apart and shows the pickup
 * again after one more second. FixedUpdate spins the ball and arrow throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GravityFlip : MonoBehaviour
{
    public GameObject ball, arrow;
    public SpriteRenderer anim;
    public AudioSource audiosource;
    public RuntimeAnimatorController normalGravityAnimation, flippedGravityAnimation;

    public Sprite anim_1, anim_2, anim_3, anim_4, anim_5;
    void Start()
    {
    }

    private void FixedUpdate(){
        // The rotation happens once per physics step, so spin speed follows the fixed timestep.
        // With the default 0.02 s step, the ball turns 50 degrees per step, which is 2500 degrees
        // per second.
        ball.transform.Rotate(0, 0, -50);
        arrow.transform.Rotate(0, 0, 2);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player"){
            // The sign of gravityScale decides the branch. Positive counts as normal gravity and
            // triggers a flip; zero or negative restores normal gravity.
            if (Config.Character.GetComponent<Rigidbody2D>().gravityScale > 0){
                StartCoroutine(FlipGravity(true));
            } else {
                StartCoroutine(FlipGravity(false));
            }
        }
    }

    IEnumerator FlipGravity(bool active)
    {
        audiosource.Play();
        if (active)
        {
            Config.antiGravity = true;
            Config.Character.GetComponent<Rigidbody2D>().gravityScale = 0;
            // Negating the base value keeps the same strength but points it the other way.
            Config.Character.GetComponent<Rigidbody2D>().gravityScale = -Config.base_gravityScale;
            
            Config.Character.GetComponent<Animator>().runtimeAnimatorController = flippedGravityAnimation;
        }
        else
        {
            Config.antiGravity = false;
            Config.Character.GetComponent<Rigidbody2D>().gravityScale = Config.base_gravityScale;
            
            Config.Character.GetComponent<Animator>().runtimeAnimatorController = normalGravityAnimation;
        }

        ball.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        arrow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        // The collider stays off for the five frames plus the one-second pause, about 1.3 s, so
        // the player cannot undo the flip by touching the pickup again right away.
        GetComponent<CircleCollider2D>().enabled = false;
        anim.color = new Color(1, 1, .5f, 1);
        anim.sprite = anim_1;
        yield return new WaitForSeconds(.06f);
        anim.color = new Color(.5f, 1, .5f, 1);
        anim.sprite = anim_2;
        yield return new WaitForSeconds(.06f);
        anim.color = new Color(.5f, .5f, 1, 1);
        anim.sprite = anim_3;
        yield return new WaitForSeconds(.06f);
        anim.color = new Color(1, 1, .5f, 1);
        anim.sprite = anim_4;
        yield return new WaitForSeconds(.06f);
        anim.color = new Color(.5f, 1, .5f, 1);
        anim.sprite = anim_5;
        yield return new WaitForSeconds(.06f);

        // Clearing the sprite hides the burst overlay while the pickup itself is still invisible.
        anim.sprite = null;
        yield return new WaitForSeconds(1f);
        
        ball.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        arrow.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        GetComponent<CircleCollider2D>().enabled = true;
    }
}
