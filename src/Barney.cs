/*
 * Tracks an enemy's hit points, subtracting configured weapon damage when a shuriken or grenade
 * trigger touches it and flashing red with a sound on each hit. Once HP is zero or below, Update
 * starts a death sequence that swaps the sprite, blinks it and then destroys the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Barney : MonoBehaviour
{
    private int HP = 5;
    private AudioSource dmg_audio;
    private bool alive = true;
    public Sprite DeadSprite;
    SpriteRenderer sr; void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        dmg_audio = GetComponent<AudioSource>();
    }

    void Update()
    {
        // Setting alive to false right after starting the coroutine keeps later frames from
        // starting it again. The trigger handler also ignores hits once it is false.
        if (HP <= 0)
            if (alive)
            {
                StartCoroutine(EnemyDead());
                alive = false;
            }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (alive)
        {
            if (other.gameObject.tag == "PacaneShuriken")
            {

                HP -= Config.Weapon_PacaneShuriken_Damage;
                // Shurikens are removed on hit, while grenades are left in place.
                Destroy(other.gameObject);
                StartCoroutine(DamageFlash());
            }
        }

        if (alive)
        {
            if (other.gameObject.tag == "BurgerNade")
            {
                HP -= Config.Weapon_BurgerGrenade_Damage;
                StartCoroutine(DamageFlash());
            }
        }
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

        // Each pass shows white for one fixed step, then red for the next.
        for (float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f)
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

        for (float FlashingTime = 0f; FlashingTime < 1.2f; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);
            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }

        Destroy(this.gameObject);
    }
}
