/*
 * An enemy that hops toward the player's character in a loop, but only while its renderer is
 * visible to a camera, and that dies once projectile damage uses up its HP. FixedUpdate picks the
 * facing and the jump direction and moves pending damage into HP. Update sees HP at or below zero
 * and starts the death sequence once, guarded by alive. The Jump coroutine runs for the object's
 * whole life and reads JumpWidth at each stage, so a direction change made by FixedUpdate during a
 * hop applies to the later push.
 */
using System.Collections;
using UnityEngine;

public class Goofy : MonoBehaviour
{

    public float JumpWidth;
    public float JumpHeight = 21f;

    public Rigidbody2D rb;

    private SpriteRenderer sr;

    public bool activated = false;

    public Animator anim;

    /// <summary>
    /// Starting health: any mix of hits whose damage adds up to 18 or more kills it.
    /// </summary>
    int HP = 18;

    bool alive = true;

    public AudioSource sfx;
    public AudioClip clip_1;
    public AudioClip clip_2;
    public AudioClip clip_3;
    public AudioClip clip_4;
    public AudioClip clip_5;
    public AudioClip clip_6;
    public AudioClip clip_die;

    public AudioSource dmg_audio;

    public Sprite DeadSprite;

    int getAHit = 0;

    void Start()
    {
        StartCoroutine(Jump());
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if (HP <= 0 && alive)
        {
            StartCoroutine(EnemyDead());
            alive = false;
        }
    }

    void FixedUpdate()
    {
        if (HP > 0)
        {
            if (Config.Character.transform.position.x > transform.position.x)
            {
                GetComponent<SpriteRenderer>().flipX = false;
                JumpWidth = 9f;
            }
            else
            {
                GetComponent<SpriteRenderer>().flipX = true;
                JumpWidth = -9f;
            }
        }

        // Every hit before a physics step counts, since each trigger adds to getAHit.
        if (getAHit > 0)
        {
            HP -= getAHit;
            getAHit = 0;
        }
    }

    void OnBecameVisible()
    {
        activated = true;
    }

    void OnBecameInvisible()
    {
        activated = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Shurikens are destroyed on contact, but a grenade is left in place, so this enemy does
        // not use it up.
        if (alive && other.gameObject.tag == "PacaneShuriken")
        {
            getAHit += Config.Weapon_PacaneShuriken_Damage;
            Destroy(other.gameObject);
            StartCoroutine(DamageFlash());
        }

        if (alive && other.gameObject.tag == "BurgerNade")
        {
            getAHit += Config.Weapon_BurgerGrenade_Damage;
            StartCoroutine(DamageFlash());
        }
    }

    IEnumerator Jump()
    {
        while (true)
        {
            if (HP > 0 && activated)
            {
                // Random.Range with int arguments leaves out the upper bound, which gives 1 to 6,
                // one value per clip.
                int rnd = Random.Range(1, 7);

                if (rnd == 1) sfx.clip = clip_1;
                if (rnd == 2) sfx.clip = clip_2;
                if (rnd == 3) sfx.clip = clip_3;
                if (rnd == 4) sfx.clip = clip_4;
                if (rnd == 5) sfx.clip = clip_5;
                if (rnd == 6) sfx.clip = clip_6;

                sfx.Play();

                anim.SetBool("isJumping", true);
                rb.linearVelocity = new Vector2(JumpWidth, JumpHeight);
                yield return new WaitForSeconds(0.3f);

                // Adds a quarter of JumpWidth to the horizontal speed in mid-air; if x is still 9,
                // it becomes 11.25.
                rb.linearVelocity = new Vector2(rb.linearVelocity.x + JumpWidth / 4f,
                                                rb.linearVelocity.y);
                yield return new WaitForSeconds(0.9f);

                anim.SetBool("isJumping", false);

                // Stops the body after 1.2 s in the air and then pauses 0.5 s, so one full hop
                // cycle lasts about 1.7 s.
                rb.linearVelocity = Vector3.zero;
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(1f);
            }
        }
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

        // The float counter runs five times, and each run shows white and then red for one physics
        // step each.
        for (float DamageTime = 0; 0.5f > DamageTime; DamageTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();
            sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }

        sr.color = new Color(1f, 1f, 1f, 1f);
        yield return null;
    }

    IEnumerator EnemyDead()
    {
        anim.enabled = false;
        rb.linearVelocity = Vector3.zero;
        sr.sprite = DeadSprite;
        // Requires at least one child, and the first child is removed as soon as death starts.
        Destroy(transform.GetChild(0).gameObject);

        GetComponent<AudioSource>().clip = clip_die;
        GetComponent<AudioSource>().Play();

        // Each cycle is 0.1 s of visible and then hidden, so the blinking lasts about 1.2 s before
        // the object is destroyed.
        for (float FlashingTime = 0; 1.2f > FlashingTime; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);

            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }

        Destroy(this.gameObject);
    }
}
