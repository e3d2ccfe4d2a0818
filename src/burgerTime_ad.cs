/*
 * A small enemy that hops up when created and then runs in a fixed direction toward where the
 * player was at that moment. Start picks the direction once and applies an upward impulse. While
 * HP is positive, FixedUpdate tracks spawned and falling, removes it below y -1500, and drives its
 * x velocity while inView and inLine. Damage follows the same getAHit, Update and EnemyDead path
 * as burgerTime.
 */
using UnityEngine;

public class burgerTime_ad : MonoBehaviour
{
    public int direction = -1;
    public bool inView, inLine = true, falling, spawned;
    int HP = 6;
    bool alive = true;
    public float speed = 4.0f;
    public SpriteRenderer sr;
    public Rigidbody2D rb;
    public Animator animator;
    public AudioSource audiosource;
    public AudioClip sfx_1, sfx_2, sfx_3, sfx_4, sfx_5, sfx_6, sfx_7;
    public AudioSource dmg_audio;
    public Sprite DeadSprite;
    int getAHit;

    // Start is called before the first frame update
    void Start()
    {
        // Clearing velocity first makes the 12-unit upward impulse the only starting motion.
        rb.linearVelocity = Vector3.zero; 
        
        // Both branches give the same upward impulse and differ only in direction and facing.
        // direction is never changed again, so the enemy keeps running the same way even after
        // passing the player.
        if (gameObject.transform.position.x > Config.Character.transform.position.x)
        {
            direction = -1; sr.flipX = false;
            rb.AddForce(transform.up * 12, ForceMode2D.Impulse);
        }
        else
        {
            direction = 1; sr.flipX = true;
            rb.AddForce(transform.up * 12, ForceMode2D.Impulse);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (HP <= 0 && alive)
        {
            StartCoroutine(EnemyDead());
            alive = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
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

    void FixedUpdate()
    {
        if(HP > 0)
        {
            // spawned waits for a step whose vertical velocity reads exactly 0, and until then
            // falling is not tracked.
            if (spawned == false && rb.linearVelocity.y == 0) { spawned = true; }

            if (spawned == true && falling == false && rb.linearVelocity.y < -5)
            {
                falling = true;
            }

            if (spawned == true && falling == true && rb.linearVelocity.y >= 0)
            {
                falling = false;
            }

            if (gameObject.transform.position.y < -1500)
            {
                Destroy(gameObject);
            }

            // Speed 4 with direction -1 gives an x velocity of -4. Off screen, x velocity is
            // zeroed and y is left to gravity.
            if (inLine && inView)
            {
                rb.linearVelocity = new Vector2(direction * speed, rb.linearVelocity.y);
            }
            else
            {
                rb.linearVelocity = new Vector2(0, rb.linearVelocity.y);
            }
        }

        

        // Hits are applied outside the HP check and after movement, so the step that kills the
        // enemy still moves it.
        if (getAHit > 0)
        {
            HP -= getAHit;
            getAHit = 0;
        }

    }

    System.Collections.IEnumerator PlayFalling()
    {
        if (Config.Health > 0)
        {
            audiosource.clip = sfx_2;
            audiosource.Play();
        }
        yield return new WaitForSeconds(0.4f);
    }

    void OnBecameVisible()
    {
        inView = true;
    }

    void OnBecameInvisible()
    {
        inView = false;
    }

    System.Collections.IEnumerator DamageFlash()
    {
        dmg_audio.Play();
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();
            sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }
        sr.color = new Color(1f, 1f, 1f, 1f);
        yield return null;
    }

    System.Collections.IEnumerator EnemyDead()
    {
        // Disabling the animator keeps it from overriding DeadSprite during the 1.2 s blink before
        // destruction.
        animator.enabled = false;
        rb.linearVelocity = Vector3.zero;
        sr.sprite = DeadSprite;

        Destroy(transform.GetChild(0).gameObject);

        for (float FlashingTime = 0; FlashingTime < 1.2f; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);
            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }
        Destroy(gameObject);
    }
}
