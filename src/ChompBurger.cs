/*
 * A walker that wakes the first time it becomes visible, chases the player horizontally and dies
 * after 25 points of damage. Trigger hits add to getAHit, and FixedUpdate subtracts that from HP
 * while HP is positive. Update starts EnemyDead once HP is at or below 0, and alive stops a second
 * start. isVisibleForSound is read by ChompBurgerSideCheck to decide whether jumps play a sound.
 */
using UnityEngine;
using System.Collections;

public class ChompBurger : MonoBehaviour
{
    public int direction = 1;
    public float speed = 5f;
    public bool activated, isVisibleForSound;
    public AudioSource audioCore;
    SpriteRenderer sr;
    Rigidbody2D rb;
    Animator anim;
    public AudioSource dmg_audio;
    public Sprite DeadSprite;

    int HP = 25, getAHit; bool alive = true;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();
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

    void FixedUpdate()
    {
        if (HP > 0)
        {
            if (activated)
            {
                // Direction changes only when the player is more than 4 units away. An enemy at x
                // 10 turns left for a player at 5.9, and keeps its old heading for a player
                // anywhere from 6 to 14.
                if (transform.position.x > Config.Character.transform.position.x + 4)
                {
                    direction = -1; sr.flipX = false;
                }
                if (transform.position.x < Config.Character.transform.position.x - 4)
                {
                    direction = 1; sr.flipX = true;
                }

                rb.linearVelocity = new Vector2(direction * speed, rb.linearVelocity.y);
            }



            if (getAHit > 0)
            {
                HP -= getAHit;
                getAHit = 0;
            }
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

    void OnBecameVisible()
    {
        if (HP > 0) { audioCore.Play(); }
        // activated is never reset in OnBecameInvisible, so the chase continues off screen.
        activated = true;
        isVisibleForSound = true;
    }

    void OnBecameInvisible()
    {
        isVisibleForSound = false;
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();
        // Each of about five passes shows white and then red for one fixed step each, so a hit
        // flashes for roughly ten physics steps.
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
        anim.enabled = false;
        rb.linearVelocity = Vector3.zero;
        sr.sprite = DeadSprite;

        // The second child is removed and the layer switched to Default before the roughly 1.2 s
        // blink of twelve 0.1 s on-off cycles.
        Destroy(transform.GetChild(1).gameObject);
        gameObject.layer = LayerMask.NameToLayer("Default");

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
