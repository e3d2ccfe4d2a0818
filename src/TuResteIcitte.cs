/*
 * Runs a scripted scene when the player enters this trigger. It takes control from the player and
 * shows the root object's sprite facing the player with a pop. It then plays a voice clip and bobs
 * the root object in place. Finally it pushes the player upward with the running animation, hides
 * the sprite with another pop and returns control.
 */
using System.Collections;
using UnityEngine;

public class TuResteIcitte : MonoBehaviour {
    public GameObject Player;
    public Animator Player_anim;
    public Rigidbody2D Player_rb;
    public AudioSource audiosource;
    public AudioClip sfx_pop, sfx_youshallnotpass;
    void OnTriggerEnter2D(Collider2D other) {
        // Requiring haveControl stops the scene from restarting mid-run, since the coroutine
        // clears that flag first and sets it again only at the very end.
        if(MovementTopDown.haveControl == true && other.gameObject.tag == "Player") {
            StartCoroutine(YouShallNotPass());
        }
    }
    IEnumerator YouShallNotPass() {
        MovementTopDown.haveControl = false;
        Player_anim.SetBool("isRunning", false);
        yield return new WaitForSeconds(0.8f);
        audiosource.clip = sfx_pop;
        audiosource.Play();
        // The sprite shown, flipped and moved belongs to the hierarchy root, not this trigger's
        // object; it faces left when the player is to its left.
        transform.root.gameObject.GetComponent<SpriteRenderer>().enabled = true;
        if(Player.transform.position.x < transform.position.x)
            transform.root.gameObject.GetComponent<SpriteRenderer>().flipX = true;
        else
            transform.root.gameObject.GetComponent<SpriteRenderer>().flipX = false;

        yield return new WaitForSeconds(0.3f);
        audiosource.clip = sfx_youshallnotpass;
        audiosource.Play();
        yield return new WaitForSeconds(0.1f);
        // Each pair of steps alternates a 1.05 vertical stretch at a slightly raised position with
        // normal scale at the resting position, giving a talking bob at fixed world coordinates.
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1.05f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.594f);
        yield return new WaitForSeconds(0.7f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.62282f);
        yield return new WaitForSeconds(0.6f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1.05f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.5794f);
        yield return new WaitForSeconds(0.2f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.62282f);
        yield return new WaitForSeconds(0.3f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1.05f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.5794f);
        yield return new WaitForSeconds(0.3f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.62282f);
        yield return new WaitForSeconds(0.8f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1.05f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.594f);
        yield return new WaitForSeconds(1f);
        transform.root.gameObject.transform.localScale = new Vector2(1f, 1f);
        transform.root.gameObject.transform.position = new Vector2(31.5f, -69.62282f);
        yield return new WaitForSeconds(0.5f);

        float distanceMoved = 0f;
        Player_anim.SetBool("isRunning", true);
        // Runs 75 passes (75 × 0.0175 ≈ 1.31), each setting upward velocity 230 and waiting 0.01
        // s; since each wait lasts at least one frame, the push takes longer at low frame rates.
        while(distanceMoved < 1.3f) {
            distanceMoved += 0.0175f;
            Player_rb.linearVelocity = new Vector2(0f, 230f);
            yield return new WaitForSeconds(0.01f);
        }
        Player_anim.SetBool("isRunning", false);

        yield return new WaitForSeconds(0.75f);
        audiosource.clip = sfx_pop;
        audiosource.Play();
        transform.root.gameObject.GetComponent<SpriteRenderer>().enabled = false;
        yield return new WaitForSeconds(0.5f);
        MovementTopDown.haveControl = true;
    }
}
