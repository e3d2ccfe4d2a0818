/*
 * Runs the boss fight, keeping its shared state in static fields that attack scripts read and
 * write. Start either plays Intro, which sets bossIntro and then starts Fight, or goes straight to
 * Fight. Fight picks attacks at random, sets isAttacking, calls the chosen component's Execute by
 * name, and waits for that script to clear the flag. Trigger hits queue damage in getAHit.
 * FixedUpdate moves that damage into bossHP and resizes the health bar. Update tears down every
 * attack object and destroys the boss once bossHP reaches zero.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
using UnityEngine.Rendering.Universal;

public class Tashiro_core : MonoBehaviour
{
    /// <summary>
    /// Each entry needs a method named Execute that ends by setting isAttacking to false, or Fight
    /// waits forever.
    /// </summary>
    public MonoBehaviour[] attackList;

    //Intro Boss
    public static bool bossIntro = false;
    private bool alive = true;
    public SpriteRenderer tashiro_sr;

    //hp
    public static int bossHP = 220;

    //DAMAGING
    public AudioSource dmg_audio, protect_audio;
    public static bool isAttacking = false;
    public static bool damageProtected = false;
    /// <summary>
    /// Damage queued by triggers and not yet subtracted from bossHP.
    /// </summary>
    private int getAHit;
    /// <summary>
    /// False while an attack runs; the sprite only flips to face the centre while it is true.
    /// </summary>
    public bool coreEnabled;
    public GameObject UIcontainer;

    //Scenary animations
    public GameObject TeleportPrefab;
    public GameObject TilemapFade;
    public GameObject TilemapScript;

    public static bool farther = false;

    //attack list
    public int currentAction;
    /// <summary>
    /// Indices already used in the current round, so every attack is picked before any repeats.
    /// </summary>
    private List<int> usedAttacks = new List<int>();

    //boss defeatead
    public GameObject KilledBoss;

    /// <summary>
    /// Statics outlive this object, so they are reset here for each new fight. The camera PPU of 58
    /// matches _KillSword's normal zoom value.
    /// </summary>
    public void Awake()
    {
        DG.Tweening.DOTween.Init();
        dmg_audio = GetComponent<AudioSource>();
        isAttacking = false;
        bossHP = 220;
        damageProtected = false;
        farther = false;
        GameObject.Find("/Character/Main Camera/Component").GetComponent<UnityEngine.Rendering.Universal.PixelPerfectCamera>().assetsPPU = 58;
    }

    void Start()
    {
        // The intro has already played, so the boss is placed at the fight position and the fight
        // starts at once.
        if (bossIntro)
        {
            transform.position = new Vector3(9f, 8f, 0f);
            StartCoroutine(Fight());
        }
        else
        {
            StartCoroutine(Intro());
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Player
        if (other.gameObject.tag == "PacaneShuriken" && alive == true)
        {
            if (!damageProtected)
            {
                // Damage is only queued here and applied in FixedUpdate, so two hits in one
                // physics step add up.
                getAHit += Config.Weapon_PacaneShuriken_Damage;
                // Shurikens are used up on hit; grenade hits below leave the grenade object in
                // place.
                GameObject.Destroy(other.gameObject);
                StartCoroutine(DamageFlash());
            }
            else StartCoroutine(ProtectFlash());
        }

        if (other.gameObject.tag == "BurgerNade" && alive == true)
        {

            if (!damageProtected)
            {
                // The grenade is not destroyed, so it queues damage again each time it enters the
                // trigger.
                getAHit += Config.Weapon_BurgerGrenade_Damage;
                StartCoroutine(DamageFlash());
            }
            else StartCoroutine(ProtectFlash());
        }
    }

    void Update()
    {

        // Destroy is deferred, so the rest of Update still runs this frame with bossHP ≤ 0.
        if (bossHP <= 0)
        {
            alive = false;

            KilledBoss.SetActive(true);
            // The defeat object appears where the boss died.
            KilledBoss.GetComponent<_TashiroKilled>().transform.position = transform.position;

            Destroy(GameObject.Find("/QuickDash_line"));
            Destroy(GameObject.Find("/QuickDash_hitbox"));
            Destroy(GameObject.Find("/Flash"));

            //Destroy all attacks

            if (GameObject.Find("/Saw/Blade") != null) GameObject.Find("/Saw/Blade").GetComponent<CircleCollider2D>().enabled = false;
            if (GameObject.Find("/Saw2/Blade") != null) GameObject.Find("/Saw2/Blade").GetComponent<CircleCollider2D>().enabled = false;
            GameObject.Find("/Scenery/Saw3/Blade").GetComponent<CircleCollider2D>().enabled = false;
            GameObject.Find("/Scenery/Saw4/Blade").GetComponent<CircleCollider2D>().enabled = false;

            // Every live instance of each attack type is destroyed, so no hazard outlasts the
            // boss.
            var _BombFestFind = GameObject.FindObjectsOfType<_BombFest>();
            foreach (_BombFest obj in _BombFestFind)
            {
                Destroy(obj.gameObject);
            }

            var _KillSwordFind = GameObject.FindObjectsOfType<_KillSword>();
            foreach (_KillSword obj in _KillSwordFind)
            {
                Destroy(obj.gameObject);
            }

            var _MasterHandFind = GameObject.FindObjectsOfType<_MasterHand>();
            foreach (_MasterHand obj in _MasterHandFind)
            {
                Destroy(obj.gameObject);
            }

            var _MinionsFind = GameObject.FindObjectsOfType<_Minions>();
            foreach (_Minions obj in _MinionsFind)
            {
                Destroy(obj.gameObject);
            }

            var _ProjectileFind = GameObject.FindObjectsOfType<_Projectile>();
            foreach (_Projectile obj in _ProjectileFind)
            {
                Destroy(obj.gameObject);
            }

            var _BeamFind = GameObject.FindObjectsOfType<_Beam>();
            foreach (_Beam obj in _BeamFind)
            {
                Destroy(obj.gameObject);
            }

            var _SpiralSawFind= GameObject.FindObjectsOfType<_SpiralSaw>();
            foreach (_SpiralSaw obj in _SpiralSawFind)
            {
                Destroy(obj.gameObject);
            }


            Destroy(GameObject.Find("/LightningWall"));
            Destroy(this.gameObject);
        }

        // The flip makes the boss face the arena centre: at x > 0 it looks left. Below, the
        // Animator runs only while the boss is alive and idle, which freezes its pose during
        // attacks.
        if (bossHP > 0)
        {
            if (!isAttacking && coreEnabled)
            {
                GetComponent<UnityEngine.SpriteRenderer>().flipX = transform.position.x > 0 ? true : false;
            }
        }

        //if there are no attacks, the animation moves
        if (bossHP > 0 && !isAttacking)
            GetComponent<Animator>().enabled = true;
        else
            GetComponent<Animator>().enabled = false;
    }

    void FixedUpdate()
    {
        // While the player's health is 0 or less, queued damage keeps adding up and is subtracted
        // in one lump once Health is positive again.
        if(Config.Health > 0)
        {
            if (getAHit > 0)
            {
                bossHP -= getAHit;
                getAHit = 0;
            }
        }


        if (bossHP > 0 && bossIntro)
        {
            UIcontainer.SetActive(true);
            // Dividing by 220f keeps the division in floats, so at 110 HP the bar is 200 × 0.5 =
            // 100 wide instead of rounding down to 0.
            UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta = new Vector2(200 * (Tashiro_core.bossHP / 220f), 7f);
        }
        else
        {
            UIcontainer.SetActive(false);
        }
    }

    /// <summary>
    /// Alternates white and red, each colour held for one physics step, for about five cycles
    /// driven by the 0.1 steps up to 0.5, then ends on white. Flashes started by overlapping hits
    /// run at the same time, and every one of them finishes on white.
    /// </summary>
    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

        //pisca mt foda
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            tashiro_sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();
            tashiro_sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }
        tashiro_sr.color = new Color(1f, 1f, 1f, 1f);

        yield return null;
    }

    /// <summary>
    /// Same flash as DamageFlash but with the protection sound, played when a hit lands during
    /// damageProtected.
    /// </summary>
    IEnumerator ProtectFlash()
    {
        protect_audio.Play();
        //pisca mt foda
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            tashiro_sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();
            tashiro_sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }
        tashiro_sr.color = new Color(1f, 1f, 1f, 1f);

        yield return null;
    }

    /// <summary>
    /// Removes player control and pausing, lowers the boss to y 8 over 0.7 s, shakes the camera,
    /// waits 4.5 s, then marks the intro as done and hands over to Fight, which gives control back.
    /// </summary>
    IEnumerator Intro()
    {
        Movement.haveControl = false;
        Config.canPause = false;

        yield return new WaitForSeconds(1f);

        // Move downwards
        transform.DOMoveY(8f, 0.7f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.7f);

        //shake
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;

        yield return new WaitForSeconds(0.5f);
        yield return new WaitForSeconds(4f);

        bossIntro = true;
        StartCoroutine(Fight());

        yield return null;
    }

    /// <summary>
    /// A shorter intro that only waits 0.6 s and faces the sprite left before starting Fight.
    /// </summary>
    IEnumerator IntroDev()
    {
        Debug.Log("Development Intro");
        Movement.haveControl = false;
        Config.canPause = false;

        yield return new WaitForSeconds(0.6f);

        // Flips sprite to face left
        tashiro_sr.flipX = true;
        bossIntro = true;

        StartCoroutine(Fight());
        yield return null;
    }

    //LOOP DE ATAQUES
    public IEnumerator Fight()
    {
        // Both entry paths, Intro and the direct start, begin the fight from (9, 8).
        transform.position = new Vector3(9f, 8f, 0f);

        Debug.Log("Fight started");
        Movement.haveControl = true;
        Config.canPause = true;
        Config.WeaponActivated = true;

        coreEnabled = true;

        // Each pole and saw is slid outward over 3 s, but only if it exists in the scene.
        if (GameObject.Find("/balance_pole") != null)
            GameObject.Find("/balance_pole").transform.DOMoveX(10.5f, 3f).SetEase(Ease.OutQuad);
        if (GameObject.Find("/Saw") != null)
            GameObject.Find("/Saw").transform.DOMoveX(10.5f, 3f).SetEase(Ease.OutQuad);
        if (GameObject.Find("/balance_pole2") != null)
            GameObject.Find("/balance_pole2").transform.DOMoveX(-10.5f, 3f).SetEase(Ease.OutQuad);
        if (GameObject.Find("/Saw2") != null)
            GameObject.Find("/Saw2").transform.DOMoveX(-10.5f, 3f).SetEase(Ease.OutQuad);


        // -1 matches no index, so the first pick is unrestricted.
        var lastAttack = -1;

        while (bossHP > 0)
        {
            yield return new WaitForSeconds(0.5f);

            // Clears when one attack is left unused. For example, with 4 attacks, after 3 picks
            // the list empties and the next pick may be any attack except the last one. After
            // clearing, the candidates are all attacks but lastAttack, so attackList needs at
            // least two entries.
            if (usedAttacks.Count >= attackList.Length - 1)
                usedAttacks.Clear();

            // Rerolls until the index is unused this round and differs from the previous pick.
            // Before a clear there are at least two candidates, so the loop ends.
            do
            {
                currentAction = UnityEngine.Random.Range(0, attackList.Length);
            } while (usedAttacks.Contains(currentAction) || currentAction == lastAttack);

            usedAttacks.Add(currentAction);
            lastAttack = currentAction;
            isAttacking = true;
            coreEnabled = false;

            // Invoke by name reaches Execute even though the array is typed as the MonoBehaviour
            // base class.
            attackList[currentAction].Invoke("Execute", 0);
            yield return new WaitUntil(() => isAttacking == false);
            coreEnabled = true;
            // Together with the 0.5 s at the top of the loop, this gives a 1 s gap between
            // attacks.
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }
}
