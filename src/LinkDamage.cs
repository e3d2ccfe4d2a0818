/*
 * A hit receiver on the parent object for a link component on its second child. It takes shuriken
 * and grenade hits and adds their damage to that child's getAHit, which the child applies in its
 * own FixedUpdate. It checks the child's HP on every physics step. When that HP reaches zero, it
 * starts the death sequence once: the children are shut down, the sprite blinks, and the whole
 * object is destroyed along with them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LinkDamage : MonoBehaviour
{

    bool alive = true;
    int getAHit = 0;

    public GameObject core;

    public AudioSource dmg_audio;

    public SpriteRenderer sr;

    public Sprite DeadSprite;

    void Start()
    {
        // Child index 1 must carry a link component, because every other method reaches it through
        // this reference.
        core = transform.GetChild(1).gameObject;
    }

    void FixedUpdate()
    {
        if (alive && core.GetComponent<link>().HP <= 0)
        {
            StartCoroutine(EnemyDead());
            alive = false;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (alive && other.gameObject.tag == "PacaneShuriken")
        {
            // Holds only the damage of the current hit; the running total is kept on the child.
            getAHit = Config.Weapon_PacaneShuriken_Damage;
            // Adds to the child's getAHit, so a second hit before its next physics step adds up.
            core.GetComponent<link>().getAHit += getAHit;
            Destroy(other.gameObject);
            StartCoroutine(DamageFlash());
        }

        if (alive && other.gameObject.tag == "BurgerNade")
        {
            getAHit = Config.Weapon_BurgerGrenade_Damage;
            core.GetComponent<link>().getAHit += getAHit;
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
        sr.sprite = DeadSprite;

        dmg_audio.clip = core.GetComponent<link>().sfx_diemore;
        dmg_audio.Play();

        // Needs at least five children; index 1 stays active and only its link script is turned
        // off.
        transform.GetChild(0).gameObject.SetActive(false);
        transform.GetChild(1).GetComponent<link>().enabled = false;
        transform.GetChild(2).gameObject.SetActive(false);
        transform.GetChild(3).gameObject.SetActive(false);
        transform.GetChild(4).gameObject.SetActive(false);

        // Each cycle is 0.1 s visible and then hidden, so the blinking lasts about 2.5 s before
        // the object and all its children are destroyed.
        for (float FlashingTime = 0; 2.5f > FlashingTime; FlashingTime += 0.1f)
        {
            sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForSeconds(0.05f);

            sr.color = new Color(1f, 1f, 1f, 0f);
            yield return new WaitForSeconds(0.05f);
        }

        Destroy(this.gameObject);
    }
}
