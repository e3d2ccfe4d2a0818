/*
 * An enemy that faces the player and, while on screen and alive, spawns a projectile and plays its
 * sound every 21 physics steps. Nothing here sets its velocity except zeroing it on death. Hits
 * accumulate in getAHit and are applied at the end of FixedUpdate, and Update starts EnemyDead
 * once HP reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class burgerTimeGrenade : MonoBehaviour
{

    public int direction = -1, shootTimer;
    public bool inView, inLine = true;
    int HP = 10;
    bool alive = true;
    public SpriteRenderer sr;
    public Rigidbody2D rb;
    public AudioSource audiosource;
    public GameObject projectile;
    public AudioClip sfx_1, sfx_2, sfx_3, sfx_4, sfx_5, sfx_6, sfx_7;
    public AudioSource dmg_audio;
    public Sprite DeadSprite;
    int getAHit;

    // Start is called before the first frame update
    void Start()
    {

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
        if (inView && HP > 0)
        {
            // shootTimer starts at 0, so the first shot comes on the 21st in-view step, after
            // which the timer resets. Leaving the screen pauses the count without clearing it.
            shootTimer++;
            if (shootTimer > 20)
            {
                Instantiate(projectile, new Vector2(transform.position.x, transform.position.y - 0.22f), Quaternion.identity);
                audiosource.Play();
                shootTimer = 0;
            }
        }

        if (Config.Health > 0)
        {
            // There is no dead zone here: any x difference sets the facing, and an exactly equal x
            // keeps the last one. This keeps running after death as long as the player is alive.
            if (gameObject.transform.position.x > Config.Character.transform.position.x)
            {
                direction = -1; sr.flipX = false;
            }
            if (gameObject.transform.position.x < Config.Character.transform.position.x)
            {
                direction = 1; sr.flipX = true;
            }
        }

        if (gameObject.transform.position.y < -1500)
        {
            Destroy(gameObject);
        }

        // Because this comes after the shot check, the step with a killing hit can still fire
        // once.
        if (getAHit > 0)
        {
            HP -= getAHit;
            getAHit = 0;
        }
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
        // Only velocity is cleared before the dead sprite appears; the first child is then removed
        // and the object destroyed after the roughly 1.2 s blink.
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
