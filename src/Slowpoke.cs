/*
 * A walking enemy that starts moving for good once the player's character touches it, and then
 * carries that character along. On contact the character is parented under floor, and on each
 * physics step it is shifted by the distance this body moved since the previous step. When contact
 * ends, the character goes back under the object found at /Character. FixedUpdate also times the
 * idle cries, drives the walk, applies pending hits and sets the animation, and Update starts the
 * death sequence once HP reaches zero.
 */
using System.Collections;
using UnityEngine;

public class Slowpoke : MonoBehaviour
{

    public Rigidbody2D rb;
    public GameObject floor;

    public SpriteRenderer sr;
    public Animator anim;

    float speed = 1.2f;
    bool activatedMoving = false;
    public int movingDirection = 1;

    public AudioSource audioSlow;
    public AudioClip sfx_slowpoke1;
    public AudioClip sfx_slowpoke2;
    public AudioClip sfx_slowpoke_die;

    /// <summary>
    /// Starts at 150, so the first cry comes after 151 counted steps, while each later cry needs
    /// 301.
    /// </summary>
    int hearSound_int = 150;
    bool hearSound = false;

    /// <summary>
    /// One HP, so any hit with positive damage kills it at the next physics step.
    /// </summary>
    int HP = 1;
    bool alive = true;

    public AudioSource dmg_audio;
    public Sprite DeadSprite;

    int getAHit = 0;

    Rigidbody2D playerRbOnBack = null;  // rigidbody du joueur quand il est sur le Slowpoke
    Transform characterRoot;            // parent naturel du joueur

    Vector2 prevSlowpokePos;            // position du rigidbody du Slowpoke à la frame précédente

    void Start()
    {
        // Replaces whatever sr and anim were set to with this object's own components.
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();

        // If no root object named Character exists, this stays null, and SetParent(null) on exit
        // moves the character to the scene root.
        characterRoot = GameObject.Find("/Character")?.transform;  // pour détacher le joueur après collision

        prevSlowpokePos = rb.position; // position initiale
    }

    void Update()
    {
        if (HP <= 0 && alive)
        {
            StartCoroutine(EnemyDead());
            alive = false;
        }
    }

    void OnCollisionEnter2D(Collision2D other)
    {
        if (HP > 0 && other.gameObject.tag == "Player")
        {
            activatedMoving = true;
            playerRbOnBack = other.gameObject.GetComponent<Rigidbody2D>();  // rigidbody du joueur
            other.gameObject.transform.SetParent(floor.transform, true);       // parent le joueur
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            playerRbOnBack = null;
            // There is no HP check here, so the character is still handed back after this enemy
            // has died.
            other.gameObject.transform.SetParent(characterRoot);
        }
    }

    void FixedUpdate()
    {
        // Si le joueur est sur le Slowpoke : compenser le mouvement du Slowpoke (monde-space)
        if (playerRbOnBack != null)
        {
            // For example, walking right at 1.2 units/s with a 0.02 s physics step gives a delta
            // of 0.024 on x, and the character is moved by the same amount.
            Vector2 slowpokeDelta = rb.position - prevSlowpokePos; // delta position du Slowpoke depuis dernier FixedUpdate
            playerRbOnBack.position += slowpokeDelta;
        }

        prevSlowpokePos = rb.position; // pour calcul du prochain delta

        // Son/ambiance ennemi
        if (activatedMoving && HP > 0 && hearSound)
        {
            hearSound_int++;
        }

        if (HP > 0 && hearSound_int > 300)
        {
            // Integer Random.Range leaves out the upper bound, so each cry is one of the two clips
            // with equal odds.
            int rnd = Random.Range(0, 2);
            if (rnd == 0)
            {
                audioSlow.clip = sfx_slowpoke1;
            }
            else
            {
                audioSlow.clip = sfx_slowpoke2;
            }

            audioSlow.Play();
            hearSound_int = 0;
        }

        // Déplacement physique
        if (HP > 0 && Config.Health > 0 && activatedMoving)
        {
            // Reached only while Config.Health is above zero. Any movingDirection other than 1
            // walks left, and the y velocity is kept so gravity still acts.
            if (movingDirection == 1)
            {
                rb.linearVelocity = new Vector2(speed, rb.linearVelocity.y);
                GetComponent<SpriteRenderer>().flipX = false;
            }
            else
            {
                rb.linearVelocity = new Vector2(-speed, rb.linearVelocity.y);
                GetComponent<SpriteRenderer>().flipX = true;
            }
        }

        // appliquer hits
        if (getAHit > 0)
        {
            // Hits that land after this point wait for the next step, and Update then catches the
            // death.
            HP -= getAHit;
            getAHit = 0;
        }

        // Animation
        if (HP > 0 && activatedMoving)
        {
            GetComponent<Animator>().SetBool("isMoving", true);
        }
        else
        {
            GetComponent<Animator>().SetBool("isMoving", false);
        }
    }

    void OnBecameVisible()
    {
        hearSound = true;
    }

    void OnBecameInvisible()
    {
        hearSound = false;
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

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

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

        // Needs at least three children, and all three are removed before the blinking starts.
        Destroy(transform.GetChild(0).gameObject);
        Destroy(transform.GetChild(1).gameObject);
        Destroy(transform.GetChild(2).gameObject);

        dmg_audio.clip = sfx_slowpoke_die;
        dmg_audio.Play();

        // About 2 s of blinking, at 0.1 s per visible-and-hidden cycle.
        for (float FlashingTime = 0; 2f > FlashingTime; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);

            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }

        Destroy(this.gameObject);
    }
}
