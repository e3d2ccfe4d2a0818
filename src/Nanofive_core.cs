/*
 * Runs the boss fight. An intro coroutine, skipped once the static bossIntro flag is set, hands
 * off to Fight. Fight repeatedly picks an attack component from attackList, starts it through
 * Invoke and waits for the shared static isAttacking flag to drop. Projectile triggers queue
 * damage in getAHit, FixedUpdate folds it into the static bossHP and resizes the health bar, and
 * Update reacts to HP reaching zero by clearing attack objects, disabling hazards and swapping the
 * boss for KilledBoss. This class and the attacks communicate only through these static flags.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Nanofive_core : MonoBehaviour
{
    /// <summary>
    /// Attack components chosen by index in Fight; each is started through a method named Execute
    /// and must set isAttacking back to false when it ends.
    /// </summary>
    public MonoBehaviour[] attackList;

    public SpriteRenderer nanofive_sr;
    public AudioSource dmg_audio;
    public AudioSource protect_audio;

    /// <summary>
    /// Damage collected from triggers since the last physics step; FixedUpdate subtracts it from
    /// bossHP and resets it to zero.
    /// </summary>
    private int getAHit;
    /// <summary>
    /// True only between attacks; Update changes flipX only while it is set.
    /// </summary>
    public bool coreEnabled;

    public GameObject UIcontainer;
    public int currentAction;
    public GameObject KilledBoss;

    /// <summary>
    /// Static, so it survives a scene reload. Awake resets the other statics but not this one, so
    /// Start skips the intro after the first full run.
    /// </summary>
    public static bool bossIntro = false;
    /// <summary>
    /// Full health is 220, and the health bar in FixedUpdate divides by the same value, so both
    /// must change together.
    /// </summary>
    public static int bossHP = 220;
    public static bool isAttacking = false;
    public static bool damageProtected = false;
    private bool alive = true;
    /// <summary>
    /// Attack indices already used in the current cycle; Fight clears the list when only one unused
    /// index would remain.
    /// </summary>
    private List<int> usedAttacks = new List<int>();

    public void Awake()
    {
        DOTween.Init();
        dmg_audio = GetComponent<AudioSource>();
        isAttacking = false;
        bossHP = 220;
        damageProtected = false;
    }
    private void Start()
    {
        if (!bossIntro)
        {
            StartCoroutine(Intro());
        }
        else
        {
            // Without the intro, the boss is placed straight at the fight position that Fight also
            // snaps to.
            transform.position = new Vector3(9, 8, 0);
            StartCoroutine(Fight());
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        if (alive && other.gameObject.tag == "PacaneShuriken")
        {
            if (!damageProtected)
            {
                // Damage is queued here and subtracted in FixedUpdate, so two hits in one physics
                // step add up.
                getAHit += Config.Weapon_PacaneShuriken_Damage;
                // Only shurikens are destroyed on contact; grenades are left in place here.
                Destroy(other.gameObject);
                StartCoroutine(DamageFlash());
            }
            else
            {
                StartCoroutine(ProtectFlash());
            }
        }
        if (alive && other.gameObject.tag == "BurgerNade")
        {
            if (!damageProtected)
            {
                getAHit += Config.Weapon_BurgerGrenade_Damage;
                StartCoroutine(DamageFlash());
            }
            else
            {
                StartCoroutine(ProtectFlash());
            }
        }
    }

    private void Update()
    {
        // Runs on the first frame that bossHP is at or below zero; the Destroy at the end removes
        // this object, so the block does not run again.
        if (bossHP <= 0)
        {
            alive = false;
            KilledBoss.SetActive(true);
            KilledBoss.GetComponent<_NanoKilled>().transform.position = transform.position;
            Destroy(GameObject.Find("/QuickDash_line"));
            Destroy(GameObject.Find("/QuickDash_hitbox"));
            Destroy(GameObject.Find("/Flash"));
            GameObject.Find("/Scenery/Spîke/Square").GetComponent<BoxCollider2D>().enabled = false;
            GameObject.Find("/Scenery/Spîke/Square (1)").GetComponent<BoxCollider2D>().enabled = false;
            if (GameObject.Find("/Saw/Blade") != null) GameObject.Find("/Saw/Blade").GetComponent<CircleCollider2D>().enabled = false;
            if (GameObject.Find("/Saw2/Blade") != null) GameObject.Find("/Saw2/Blade").GetComponent<CircleCollider2D>().enabled = false;

            // Removes every attack object still in the scene so that no attack outlives the boss.
            foreach (_BigBang obj in FindObjectsOfType<_BigBang>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_DoubleBang obj in FindObjectsOfType<_DoubleBang>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_DoubleZigZag obj in FindObjectsOfType<_DoubleZigZag>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaBall obj in FindObjectsOfType<_PlasmaBall>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaBallFire obj in FindObjectsOfType<_PlasmaBallFire>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_GazTorch obj in FindObjectsOfType<_GazTorch>())
            {
                Destroy(obj.gameObject);
            }
            Destroy(gameObject);
        }
        if (bossHP > 0 && isAttacking == false && coreEnabled)
        {
            // Mirrors the sprite whenever the boss stands right of x = 0; at the start position
            // (9, 8), for example, flipX is true.
            GetComponent<SpriteRenderer>().flipX = transform.position.x > 0 ? true : false;
        }

        if (bossHP > 0 && isAttacking == false)
        {
            GetComponent<Animator>().enabled = true;
        }
        else
        {
            GetComponent<Animator>().enabled = false;
        }
    }
    private void FixedUpdate()
    {
        // Queued damage is applied only while the player has health; otherwise it stays in getAHit
        // until Config.Health is positive again.
        if (Config.Health > 0 && getAHit > 0)
        {
            bossHP -= getAHit;
            getAHit = 0;
        }
        if (bossHP > 0 && bossIntro)
        {
            UIcontainer.SetActive(true);
            // The bar width scales from 200 at full HP; for example, bossHP 110 gives 200 * 0.5 =
            // 100 wide by 7 high.
            UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta = new Vector2(200 * (bossHP / 220f), 7);
        }
        else
        {
            UIcontainer.SetActive(false);
        }
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();

        // DamageTime counts loop passes, not seconds. Each pass shows white, then red, for one
        // physics step each, and the sprite ends on white.
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            nanofive_sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();

            nanofive_sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }
        nanofive_sr.color = new Color(1f, 1f, 1f, 1f);
        yield return null;
    }

    /// <summary>
    /// Same blink as DamageFlash but with the shield sound, used when a hit lands while
    /// damageProtected is set.
    /// </summary>
    IEnumerator ProtectFlash()
    {
        protect_audio.Play();

        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            nanofive_sr.color = new Color(1f, 1f, 1f, 1f);
            yield return new WaitForFixedUpdate();

            nanofive_sr.color = new Color(1f, 0f, 0f, 1f);
            yield return new WaitForFixedUpdate();
        }
        nanofive_sr.color = new Color(1f, 1f, 1f, 1f);
        yield return null;
    }

    IEnumerator Intro()
    {
        // Player control and pausing stay off until Fight turns them back on.
        Movement.haveControl = false;
        Config.canPause = false;

        yield return new WaitForSeconds(1f);

        // Drops the boss to y = 8 over 0.7 s; the next wait matches the tween, so the shake starts
        // as the boss lands.
        transform.DOMoveY(8, 0.7f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.7f);
        CameraFollow.ShakeForce = 2;
        CameraFollow.ShakeCamera = true;

        yield return new WaitForSeconds(0.5f);

        // Together with the previous wait, the boss idles 8.2 s after landing before the fight
        // begins.
        yield return new WaitForSeconds(7.7f);

        bossIntro = true;
        StartCoroutine(Fight());

        yield return null;
    }

    /// <summary>
    /// Shorter form of Intro, with a 0.1 s drop and no camera shake.
    /// </summary>
    IEnumerator IntroDev()
    {
        Debug.Log("Development Intro");
        Movement.haveControl = false;
        Config.canPause = false;

        yield return new WaitForSeconds(0.2f);

        transform.DOMoveY(8, 0.1f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.55f);

        bossIntro = true;
        StartCoroutine(Fight());

        yield return null;
    }

    public IEnumerator Fight()
    {
        yield return new WaitForSeconds(0.2f);
        transform.position = new Vector3(9, 8, 0);
        Debug.Log("Fight started");

        Movement.haveControl = true;
        Config.canPause = true;
        Config.WeaponActivated = true;
        coreEnabled = true;

        // Slides the poles and saws out to x = ±9.5 over 3 s; each lookup is checked first, so
        // scenes without them still work.
        if (GameObject.Find("/balance_pole") != null)
        {
            GameObject.Find("/balance_pole").transform.DOMoveX(9.5f, 3f).SetEase(Ease.OutQuad);
        }
        if (GameObject.Find("/Saw") != null)
        {
            GameObject.Find("/Saw").transform.DOMoveX(9.5f, 3f).SetEase(Ease.OutQuad);
        }
        if (GameObject.Find("/balance_pole2") != null)
        {
            GameObject.Find("/balance_pole2").transform.DOMoveX(-9.5f, 3f).SetEase(Ease.OutQuad);
        }
        if (GameObject.Find("/Saw2") != null)
        {
            GameObject.Find("/Saw2").transform.DOMoveX(-9.5f, 3f).SetEase(Ease.OutQuad);
        }
        int lastAttack = -1;

        while (bossHP > 0)
        {
            yield return new WaitForSeconds(1.1f);

            // With 4 attacks picked as 2, 0, 3, the list is cleared here, and the next pick comes
            // from 0, 1 or 2 because 3 is still lastAttack.
            if (usedAttacks.Count >= attackList.Length - 1)
            {
                usedAttacks.Clear();
            }

            do
            {
                // The int overload of Random.Range excludes the upper bound, so any index of
                // attackList can come up; the loop retries until an allowed one appears.
                currentAction = UnityEngine.Random.Range(0, attackList.Length);
            }
            while (usedAttacks.Contains(currentAction) || currentAction == lastAttack);

            usedAttacks.Add(currentAction);
            lastAttack = currentAction;

            // Set before the attack starts, so that Update freezes flipping and the Animator for
            // as long as the attack runs.
            isAttacking = true;
            coreEnabled = false;
            attackList[currentAction].Invoke("Execute", 0);

            // The attack ends this wait by setting the static isAttacking back to false.
            yield return new WaitUntil(() => isAttacking == false);

            coreEnabled = true;
        }

        yield return null;
    }
}
