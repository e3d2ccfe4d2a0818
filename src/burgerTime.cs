/*
 * A walking enemy that follows the player along x while on screen and periodically drops a
 * projectile prefab just below itself. FixedUpdate runs, in order, shooting, pending damage,
 * facing, a falling flag, a fall-out-of-world cleanup and horizontal velocity. Update starts
 * EnemyDead once HP reaches 0. Visibility callbacks drive inView, which gates both movement and
 * shooting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class burgerTime : MonoBehaviour
{

    public int direction = -1;
    public bool inView, inLine = true, falling;
    public int shootTimer = 180;
    int HP = 15;
    bool alive = true;
    public float speed = 2.0f;
    public SpriteRenderer sr;
    public Rigidbody2D rb;
    public Animator animator;
    public AudioSource audiosource;
    public GameObject projectile_burgertime_ad;
    public AudioClip sfx_1, sfx_2, sfx_3, sfx_4, sfx_5, sfx_6, sfx_7;
    AudioSource dmg_audio;
    public Sprite DeadSprite;
    int getAHit;

    // Start is called before the first frame update
    void Start()
    {
        // Starting at 180 makes the first in-view step reach 181 and fire at once, and later shots
        // come every 181 steps.
        shootTimer = 180;
        dmg_audio = GetComponent<AudioSource>();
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
            // Added, so two hits in the same physics step both count.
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
        if (inView && HP > 0)
        {
            shootTimer++;
            if (shootTimer > 180)
            {
                Instantiate(projectile_burgertime_ad, new Vector2(transform.position.x, transform.position.y - 0.22f), Quaternion.identity);
                shootTimer = 0;
            }
        }

        // Damage lands after the shot check, so a killing hit still allows a shot in the same
        // step, and the later blocks see the reduced HP.
        if (getAHit > 0)
        {
            HP -= getAHit;
            getAHit = 0;
        }

        if (Config.Health > 0)
        {
            if (HP > 0)
            {
                // This is a 1-unit dead zone: an enemy at x 5 keeps its direction for a player
                // between 4 and 6, and turns only beyond that.
                if (gameObject.transform.position.x > Config.Character.transform.position.x + 1)
                {
                    direction = -1; sr.flipX = false;
                }
                if (gameObject.transform.position.x < Config.Character.transform.position.x - 1)
                {
                    direction = 1; sr.flipX = true;
                }
            }
        }

        // falling turns on past -5 downward speed and off once vertical speed is zero or upward
        // again, so small dips do not count.
        if (falling == false && rb.linearVelocity.y < -5)
        {
            falling = true;
        }

        if (falling == true && rb.linearVelocity.y >= 0)
        {
            falling = false;
        }

        if (gameObject.transform.position.y < -1500)
        {
            Destroy(gameObject);
        }

        // Otherwise the x velocity is zeroed but y is kept, so gravity still acts on an idle or
        // dead enemy.
        if (inLine && inView && HP > 0) { rb.linearVelocity = new Vector2(direction * speed, rb.linearVelocity.y); }
        else { rb.linearVelocity = new Vector2(0, rb.linearVelocity.y); }
    }

    /// <summary>
    /// Plays the second clip only while the player is alive. The 0.4 s wait comes after the sound
    /// starts and does nothing else.
    /// </summary>
    IEnumerator PlayFalling()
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

    IEnumerator EnemyDead()
    {
        // The animator is disabled first so it cannot replace DeadSprite, then the first child is
        // removed before the roughly 1.2 s blink.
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
