/*
 * Drives an enemy that idles facing the player, periodically dashes in one of eight directions,
 * and dies after enough weapon hits. FixedUpdate counts physics steps, animates, starts the BzzBzz
 * dash when the counter reaches 64, and applies damage that the trigger callback queued in
 * getAHit. Update notices HP at or below zero and starts EnemyDead once. The state field is
 * shared: BzzBzz sets it to 1 and back to 0, EnemyDead sets 2, and both the dash loop and sprite
 * selection read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ultramar : MonoBehaviour
{
    private float moveSpeed = 16f;
    /// <summary>
    /// The idle sprite changes every this many fixed steps.
    /// </summary>
    private int updateFrequency = 5;
    private int state; // 0: default, 1: attack, 2: die
    /// <summary>
    /// Fixed-step counter read by the idle animation and the dash trigger; it is reset after a
    /// completed dash and when the enemy comes on screen.
    /// </summary>
    private int count;
    private int HP = 20;
    private Rigidbody2D rb;
    private SpriteRenderer sr;
    public Sprite[] idle_anim; // 待機
    public Sprite attack_anim; // 攻擊
    public Sprite die_anim; //  死亡      
    public bool activateMovement = false;
    public bool activateSound = false;
    public AudioSource sfx;
    public AudioSource dmg_audio;
    private bool alive = true;
    /// <summary>
    /// Damage is held until the next FixedUpdate, and a second hit before then adds to it.
    /// </summary>
    private int getAHit = 0;
    /// <summary>
    /// Number of fixed steps a dash lasts, because the loop adds 1 per step: 10 gives ten steps,
    /// while 1.5 gives two (timer 0 and 1).
    /// </summary>
    private float waitTimer = 10;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        // The alive flag makes sure the death coroutine starts only once, since Update keeps
        // running while it plays.
        if (HP <= 0 && alive == true)
        {
            StartCoroutine(EnemyDead());
            alive = false;
        }
    }

    void FixedUpdate()
    {
        if (HP > 0)
        {
            // The sprite is flipped when the player is to the right or at the same x.
            if (transform.position.x > Config.Character.transform.position.x)
            {
                sr.flipX = false;
            }
            else
            {
                sr.flipX = true;
            }

            if (state == 1)
            {
                sr.sprite = attack_anim;
            }
            else if (state == 2)
            {
                sr.sprite = die_anim;
            }
            else if (count % updateFrequency == 0)
            {
                sr.sprite = idle_anim[count % idle_anim.Length];
            }

            // Only the exact value 64 starts a dash; after a dash that ran, BzzBzz resets count,
            // so the next dash comes 64 steps later.
            if (count == 64)
            {
                StartCoroutine(BzzBzz());
            }

            count++;
            if (getAHit > 0)
            {
                // HP drops here on the physics step, and Update then sees the new value and starts
                // the death.
                HP -= getAHit;
                getAHit = 0;
            }
        }
        else
        {
            sr.sprite = die_anim;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (alive && other.gameObject.tag == "PacaneShuriken")
        {
            getAHit += Config.Weapon_PacaneShuriken_Damage;
            // Shurikens are destroyed on hit, but the grenade branch below leaves the other object
            // in place.
            Destroy(other.gameObject);
            StartCoroutine(DamageFlash());
        }

        if (alive && other.gameObject.tag == "BurgerNade")
        {
            getAHit += Config.Weapon_BurgerGrenade_Damage;
            StartCoroutine(DamageFlash());
        }
    }

    /// <summary>
    /// Plays the hurt sound, then alternates white and red once per fixed step for roughly five
    /// cycles before restoring white.
    /// </summary>
    IEnumerator DamageFlash()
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

    IEnumerator BzzBzz()
    {
        if (activateMovement == true && state != 2)
        {
            state = 1;
            float timer = 0f;

            Vector2 characterDirection =
                    (Config.Character.transform.position - transform.position).normalized;

            Vector2[] directions = new Vector2[] {
                    Vector2.up, Vector2.down, Vector2.left, Vector2.right,
                    new Vector2(1, 1).normalized, new Vector2(-1, 1).normalized,
                    new Vector2(1, -1).normalized, new Vector2(-1, -1).normalized
                };

            Vector2 randomDirection;

            // With 80% chance the dash takes the one of the eight directions closest to the
            // player, meaning the largest dot product; otherwise it takes a random one. The loop
            // replaces the first random pick whenever any dot product exceeds -1.
            if (Random.value < 0.8f)
            {
                randomDirection = directions[Random.Range(0, directions.Length)];
                float maxDot = -1f;

                foreach (var dir in directions)
                {
                    float dot = Vector2.Dot(dir, characterDirection);
                    if (dot > maxDot)
                    {
                        maxDot = dot;
                        randomDirection = dir;
                    }
                }
            }
            else
            {
                randomDirection = directions[Random.Range(0, directions.Length)];
            }

            if (activateSound)
            {
                sfx.Play();
            }

            rb.linearVelocity = Vector2.zero;

            while (timer < waitTimer)
            {
                // Dying mid-dash ends the movement at once.
                if (state == 2) break;
                // Each step covers moveSpeed times the step time; for example, 16 × 0.02 = 0.32
                // units with Unity's default 0.02 s fixed step.
                Vector2 targetPosition = rb.position + randomDirection * moveSpeed * Time.deltaTime;
                rb.MovePosition(targetPosition);
                timer++;
                yield return new WaitForFixedUpdate();
            }

            // Leaving state 2 untouched keeps the death sprite, and count is reset only after a
            // normal dash.
            if (state != 2)
            {
                state = 0;
                count = 0;
            }
            rb.linearVelocity = Vector2.zero;
        }
        yield return null;
    }

    void OnBecameVisible()
    {
        // Coming on screen restores full-length dashes and sound and restarts the 64-step
        // countdown, unless the enemy is already dead.
        if (HP > 0)
        {
            count = 0;
            activateMovement = true;
            activateSound = true;
            waitTimer = 10;
        }
    }

    void OnBecameInvisible()
    {
        // Off screen the enemy still dashes, but silently and for only two steps each time.
        activateSound = false;
        waitTimer = 1.5f;
    }
    IEnumerator EnemyDead()
    {
        state = 2;
        rb.gravityScale = 7f;
        sr.sprite = die_anim;
        // Removing its own BoxCollider2D and the one on its first child stops further hits.
        Destroy(GetComponent<BoxCollider2D>());
        Destroy(transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>());
        // About 40 on/off cycles of 0.1 s each make roughly four seconds of blinking before the
        // object is destroyed.
        for (float FlashingTime = 0f; FlashingTime < 4f; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);
            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }
        Destroy(gameObject);
        yield break;
    }
}
