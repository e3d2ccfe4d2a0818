/*
 * A flying enemy that glides toward the player while visible and fires a projectile after enough
 * time on screen. FixedUpdate moves it and counts waitTimer in fixed steps. The Laser coroutine,
 * started in Start, spawns Projectile once that count passes 80 and resets it. Hits accumulate in
 * getAHit and reach HP in FixedUpdate, and Update starts EnemyDead once HP drops to 0 or below.
 */
using UnityEngine;
using System.Collections;
using XInputDotNetPure;

public class DoomZelda : MonoBehaviour
{
    public bool activated;
    public float moveSpeed;
    public int waitTimer;
    public GameObject Projectile;
    public AudioSource audioDoom;
    public static float laserSpeed = 0.025f;

    public SpriteRenderer sr;
    int HP = 16; bool alive = true;
    int getAHit;
    public enum Type { VerticalGreen, HorizontalBlue, FreeRed }
    public Type enemyType;
    public AudioSource dmg_audio;
    public AudioClip sfx_die;
    public Sprite DeadSprite;

    void Start()
    {
        StartCoroutine(Laser());

        if (enemyType == Type.VerticalGreen)
        {
            moveSpeed = 2.5f;
        }
        if (enemyType == Type.HorizontalBlue)
        {
            moveSpeed = 2.5f;
        }
        if (enemyType == Type.FreeRed)
        {
            moveSpeed = 0.8f;
        }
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
        if (HP > 0 && activated)
        {
            // Each step covers the fraction moveSpeed × fixedDeltaTime of the remaining gap. At
            // 2.5 with a 0.02 s step that closes 5% per step, so the enemy slows as it nears the
            // player.
            GetComponent<Rigidbody2D>().MovePosition(Vector2.Lerp(transform.position, Config.Character.transform.position, moveSpeed * Time.fixedDeltaTime));

            waitTimer++;
        }
        else
        {
            // Because the timer is reset whenever the enemy is inactive or dead, and also in
            // OnBecameInvisible, the wait before a shot restarts from zero each time it reappears.
            waitTimer = 0;
        }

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
        waitTimer = 0;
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

    IEnumerator Laser()
    {
        // The loop ends for good once HP reaches 0, so a dead enemy never fires again.
        while (HP > 0)
        {
            // WaitForFixedUpdate resumes this loop once per physics step, so a shot comes on the
            // 81st active step, about 1.6 s at a 0.02 s step.
            if (HP > 0 && activated && waitTimer > 80)
            {
                Instantiate(Projectile,
                new Vector2(gameObject.transform.position.x, gameObject.transform.position.y),
                Quaternion.identity);
                audioDoom.Play();
                waitTimer = 0;
            }
            yield return new WaitForFixedUpdate();
        }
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
        sr.sprite = DeadSprite;

        Destroy(transform.GetChild(0).gameObject);

        // The damage audio source is reused for the death sound by swapping its clip.
        dmg_audio.clip = sfx_die;
        dmg_audio.Play();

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
