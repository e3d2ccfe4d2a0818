/*
 * A sword-thrusting enemy that attacks while the player's character stays inside its trigger. Each
 * physics step of contact sets activated. Update then turns the sprite toward the character and
 * starts one LinkAttack, guarded by fnc_activated, and LinkAttack clears all three flags when it
 * ends so the next contact starts another thrust. Damage comes in through the public getAHit,
 * which LinkDamage on the parent fills and FixedUpdate moves into HP. The thrust is animated by
 * stretching sword_ext along x and sliding sword_boute by the same amount on each physics step,
 * which keeps the tip at the end of the blade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class link : MonoBehaviour
{

    /// <summary>
    /// Set by contact and cleared only when an attack finishes, so a single touch is enough for a
    /// full thrust.
    /// </summary>
    public bool activated = false;

    public bool attacking = false;
    public bool prepareAttack = false;
    public bool fnc_activated = false;

    int direction = -1;

    public bool walkingLink = false;
    public bool activateWalking = false; // not used in current code

    public GameObject link_go;
    public GameObject sword_ext;
    public GameObject sword_boute;
    public GameObject redEye;

    public SpriteRenderer sr;

    public Sprite link_bottom;
    public Sprite link_side;
    public Sprite link_side_b;
    public Sprite link_sword;
    public Sprite link_ext;

    /// <summary>
    /// Public so that LinkDamage can read it and start the parent's death sequence.
    /// </summary>
    public int HP = 13;
    public bool alive = true;

    public AudioSource audiosource;
    public AudioClip sfx_die;
    public AudioClip sfx_diemore;
    public AudioClip sfx_throw;

    public AudioSource dmg_audio;

    public Sprite DeadSprite;

    /// <summary>
    /// Pending damage added up between physics steps: writers add to it and FixedUpdate empties it.
    /// </summary>
    public int getAHit = 0;

    void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            activated = true;
        }
    }

    void Update()
    {
        if (HP > 0)
        {
            if (!attacking && activated)
            {
                // The sprite follows the character only between attacks, so it keeps its side
                // during a thrust.
                if (link_go.transform.position.x > Config.Character.transform.position.x)
                {
                    sr.flipX = true;
                }
                else
                {
                    sr.flipX = false;
                }
            }

            if (!fnc_activated && activated)
            {
                StartCoroutine(LinkAttack());
                fnc_activated = true;
            }
        }

        // Below y = -45, link_go is destroyed whether the enemy is dead or alive.
        if (link_go.transform.position.y < -45)
        {
            Destroy(link_go);
        }
    }

    void FixedUpdate()
    {
        // Several hits in one step are applied together here, before the HP check below.
        if (getAHit > 0)
        {
            HP -= getAHit;
            getAHit = 0;
        }

        if (HP <= 0)
        {
            StopCoroutine("LinkAttack");
        }
    }

    IEnumerator LinkAttack()
    {
        sr.sprite = link_side;

        float multiplier = 1f;
        float multiplierDistance = 1f;

        if (walkingLink)
        {
            // The walking variant uses steps of 0.64 instead of 0.4 and a reach of 7.5 instead of
            // 6.
            multiplier = 1.6f;
            multiplierDistance = 1.25f;
        }

        prepareAttack = true;

        // The windup is 0.2 s for the walking variant and 0.5 s otherwise, and HP is checked after
        // it in case the enemy died in the meantime.
        if (walkingLink)
        {
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        if (HP > 0)
        {
            prepareAttack = false;
            attacking = true;
            sr.sprite = link_side_b;

            // Both blade parts are shown only if the enemy is still alive after the windup;
            // otherwise they are hidden.
            sword_ext.SetActive(true);
            sword_boute.SetActive(true);

            // The direction is fixed here for the whole thrust, so the character moving past the
            // enemy later does not turn the blade.
            if (gameObject.transform.position.x > Config.Character.transform.position.x)
            {
                direction = -1;
            }
            else
            {
                direction = 1;
            }

            if (direction == 1)
            {
                sword_boute.GetComponent<SpriteRenderer>().flipX = false;
                sword_ext.transform.localScale = new Vector2(0.6f,
                                                             sword_boute.transform.localScale.y);
                sword_boute.transform.localPosition = new Vector2(0.78f,
                                                                  sword_boute.transform.localPosition.y);
            }
            else
            {
                sword_boute.GetComponent<SpriteRenderer>().flipX = true;
                sword_ext.transform.localScale = new Vector2(-0.6f,
                                                             sword_boute.transform.localScale.y);
                sword_boute.transform.localPosition = new Vector2(-0.78f,
                                                                  sword_boute.transform.localPosition.y);
            }

            if (Config.Health > 0)
            {
                audiosource.clip = sfx_throw;
                audiosource.Play();
            }
        }
        else
        {
            sword_ext.SetActive(false);
            sword_boute.SetActive(false);
        }

        // For example, going right from a scale of 0.6 in steps of 0.4 reaches 6 after 14 physics
        // steps; the walking variant, at 0.64 per step toward 7.5, needs 11.
        if (direction == 1)
        {
            while (sword_ext.transform.localScale.x < 6 * multiplierDistance)
            {
                // Stops the thrust at once if HP has fallen to zero; the same check guards every
                // loop here.
                if (HP <= 0) break;

                sword_ext.transform.localScale = new Vector2(sword_ext.transform.localScale.x + 0.4f * multiplier,
                                                             1);
                sword_boute.transform.localPosition = new Vector2(sword_boute.transform.localPosition.x + 0.4f * multiplier,
                                                                  sword_boute.transform.localPosition.y);

                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            while (sword_ext.transform.localScale.x > -(6 * multiplierDistance))
            {
                if (HP <= 0) break;

                sword_ext.transform.localScale = new Vector2(sword_ext.transform.localScale.x - 0.4f * multiplier,
                                                             1);
                sword_boute.transform.localPosition = new Vector2(sword_boute.transform.localPosition.x - 0.4f * multiplier,
                                                                  sword_boute.transform.localPosition.y);

                yield return new WaitForFixedUpdate();
            }
        }

        if (HP > 0)
        {
            // The blade is held out for 0.5 s, and this wait is skipped if the enemy is dead.
            yield return new WaitForSeconds(0.5f);
        }

        // Retraction mirrors the thrust, stepping back until the scale is at 0.6 or less.
        if (direction == 1)
        {
            while (sword_ext.transform.localScale.x > 0.6f)
            {
                if (HP <= 0) break;

                sword_ext.transform.localScale = new Vector2(sword_ext.transform.localScale.x - 0.4f * multiplier,
                                                             1);
                sword_boute.transform.localPosition = new Vector2(sword_boute.transform.localPosition.x - 0.4f * multiplier,
                                                                  sword_boute.transform.localPosition.y);

                yield return new WaitForFixedUpdate();
            }
        }
        else
        {
            while (sword_ext.transform.localScale.x < -0.6f)
            {
                if (HP <= 0) break;

                sword_ext.transform.localScale = new Vector2(sword_ext.transform.localScale.x + 0.4f * multiplier,
                                                             1);
                sword_boute.transform.localPosition = new Vector2(sword_boute.transform.localPosition.x + 0.4f * multiplier,
                                                                  sword_boute.transform.localPosition.y);

                yield return new WaitForFixedUpdate();
            }
        }

        sword_ext.SetActive(false);
        sword_boute.SetActive(false);
        if (HP > 0)
        {
            sr.sprite = link_bottom;
        }

        // Clearing these lets the next trigger contact and Update start a fresh attack.
        attacking = false;
        fnc_activated = false;
        activated = false;
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

        // Five white-and-red cycles, each color lasting one physics step.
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
        sr.sprite = DeadSprite;
        // Needs at least five children; index 1 is left in place.
        Destroy(transform.GetChild(0).gameObject);
        Destroy(transform.GetChild(2).gameObject);
        Destroy(transform.GetChild(3).gameObject);
        Destroy(transform.GetChild(4).gameObject);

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
