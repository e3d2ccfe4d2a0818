/*
 * Runs the boss fight: the intro, the loop that picks and launches attacks, damage intake, the
 * health bar and the death cleanup. Fight calls each attack component's Execute by name, then
 * waits until the static isAttacking flag is cleared, which the attack scripts do when they
 * finish. Trigger hits are added to getAHit and subtracted from bossHP in FixedUpdate. Once bossHP
 * reaches zero, Update spawns the defeated boss, removes the listed projectile types and destroys
 * this object. Shared state lives in static fields that attack scripts read and reset.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using XInputDotNetPure;

public class DarkMoony_core : MonoBehaviour
{
    public MonoBehaviour[] attackList;
    public SpriteRenderer darkmoony_sr;
    public AudioSource dmg_audio;
    public AudioSource protect_audio;
    public AudioSource sfx_laugh;

    /// <summary>
    /// Damage taken from triggers but not yet applied; FixedUpdate moves it into bossHP.
    /// </summary>
    private int getAHit;
    bool alive = true;

    /// <summary>
    /// Awake does not reset this, so it survives a scene reload, and Start then skips the intro and
    /// goes straight to Fight.
    /// </summary>
    public static bool bossIntro = false;
    public bool coreEnabled = false;
    public GameObject UIcontainer;
    public GameObject TeleportPrefab;
    public GameObject TilemapFade;
    public GameObject TilemapScript;

    public static int bossHP = 240;
    public static bool isAttacking = false;
    public static bool damageProtected = false;
    public static bool farther = false;
    public int currentAction;
    public GameObject KilledBoss;

    private List<int> usedAttacks = new List<int>();

    public void Awake()
    {
        DOTween.Init();

        dmg_audio = GetComponent<AudioSource>();
        // Static fields outlive a scene reload, so these lines restore a fresh fight.
        isAttacking = false;
        bossHP = 240;
        damageProtected = false;
        farther = false;

        GameObject.Find("/Character/Main Camera/Component").GetComponent<PixelPerfectCamera>().assetsPPU = 58;
    }
    private void Start()
    {
        GameObject.Find("/Globals").GetComponent<Config>().Timer = 600;
        if (!bossIntro)
        {
            StartCoroutine(Intro());
        }
        else
        {
            transform.position = new Vector3(9, 7.75f, 0);
            StartCoroutine(Fight());
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (alive && other.gameObject.tag == "PacaneShuriken")
        {
            if (!damageProtected)
            {
                // Damage is only stored here and is applied in FixedUpdate. A second hit in the
                // same physics step adds to the first.
                getAHit += Config.Weapon_PacaneShuriken_Damage;
                Destroy(other.gameObject);
                StartCoroutine(DamageFlash());
            }
            else
            {
                StartCoroutine(ProtectFlash());
            }
        }
        // Grenade hits are counted the same way, but the grenade object is not destroyed here.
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

    void Update()
    {
        // The defeated-boss object takes over at this position, and every instance of each listed
        // projectile and effect type is destroyed before this object itself.
        if (bossHP <= 0)
        {
            alive = false;
            KilledBoss.SetActive(true);
            KilledBoss.GetComponent<_DarkMoonyKilled>().transform.position = transform.position;
            Destroy(GameObject.Find("/QuickDash_line"));
            Destroy(GameObject.Find("/QuickDash_hitbox"));
            GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);

            foreach (_Beam obj in FindObjectsOfType<_Beam>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_BigBangz obj in FindObjectsOfType<_BigBangz>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaBallz obj in FindObjectsOfType<_PlasmaBallz>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaBallFire obj in FindObjectsOfType<_PlasmaBallFire>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaBallFirez obj in FindObjectsOfType<_PlasmaBallFirez>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_Projectilez obj in FindObjectsOfType<_Projectilez>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_Explosion obj in FindObjectsOfType<_Explosion>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaFan obj in FindObjectsOfType<_PlasmaFan>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaShootFire obj in FindObjectsOfType<_PlasmaShootFire>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaShoot obj in FindObjectsOfType<_PlasmaShoot>())
            {
                Destroy(obj.gameObject);
            }
            foreach (_PlasmaShootSideForced obj in FindObjectsOfType<_PlasmaShootSideForced>())
            {
                Destroy(obj.gameObject);
            }
            Destroy(GameObject.Find("/LightningWall"));
            Destroy(gameObject);

        }

        if (bossHP > 0)
        {
            if (!isAttacking)
            {
                if (coreEnabled)
                {
                    // Facing updates only between attacks, with flipX true on the right half (x >
                    // 0), as the Run attack also sets it.
                    GetComponent<SpriteRenderer>().flipX = transform.position.x > 0 ? true : false;
                }
            }
        }

        // The Animator runs only while idle, so during an attack the sprites set by attack scripts
        // are not overwritten by animation.
        if (bossHP > 0 && !isAttacking) GetComponent<Animator>().enabled = true;
        else GetComponent<Animator>().enabled = false;
    }
    void FixedUpdate()
    {
        // Pending damage stays stored while Config.Health is not above zero, and is applied once
        // it is.
        if (Config.Health > 0 && getAHit > 0)
        {
            bossHP -= getAHit;
            getAHit = 0;
        }

        if (bossHP > 0 && bossIntro)
        {
            UIcontainer.SetActive(true);
            // The bar is 200 wide at full health. 240f forces float division: bossHP 120 gives 200
            // * 0.5 = 100, where integer division would give 0.
            UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta = new Vector2(200 * (bossHP / 240f), 7);
        }
        else
        {
            UIcontainer.SetActive(false);
        }
    }

    IEnumerator DamageFlash()
    {
        dmg_audio.Play();
        // The sprite toggles white and red once per physics step and ends on white; ProtectFlash
        // does the same with the protect sound.
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            darkmoony_sr.color = new Color(1, 1, 1, 1);
            yield return new WaitForFixedUpdate();
            darkmoony_sr.color = new Color(1, 0, 0, 1);
            yield return new WaitForFixedUpdate();
        }
        darkmoony_sr.color = new Color(1, 1, 1, 1);
        yield return null;
    }
    IEnumerator ProtectFlash()
    {
        protect_audio.Play();
        for (float DamageTime = 0; DamageTime < 0.5f; DamageTime += 0.1f)
        {
            darkmoony_sr.color = new Color(1, 1, 1, 1);
            yield return new WaitForFixedUpdate();
            darkmoony_sr.color = new Color(1, 0, 0, 1);
            yield return new WaitForFixedUpdate();
        }
        darkmoony_sr.color = new Color(1, 1, 1, 1);
        yield return null;
    }

    IEnumerator Intro()
    {
        // The intro waits 22.5 s in all before the collider is turned on and Fight begins.
        Movement.haveControl = true;
        Config.canPause = false;
        yield return new WaitForSeconds(13.5f);
        transform.DOScale(1, 1).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(3.5f);
        sfx_laugh.Play();
        yield return new WaitForSeconds(5.5f);
        GetComponent<BoxCollider2D>().enabled = true;
        bossIntro = true;
        StartCoroutine(Fight());
        yield return null;
    }
    IEnumerator IntroDev()
    {
        Debug.Log("Development Intro");
        Movement.haveControl = true;
        Config.canPause = false;
        yield return new WaitForSeconds(0.6f);
        bossIntro = true;
        StartCoroutine(Fight());
        yield return null;
    }
    public IEnumerator Fight()
    {
        // Fight sets position, scale and collider itself, since Start can enter it without the
        // intro.
        transform.position = new Vector3(9, 7.75f, 0);
        transform.localScale = new Vector3(1f, 1f, 1f);
        GetComponent<BoxCollider2D>().enabled = true;

        Destroy(GameObject.Find("Wall1"));
        Destroy(GameObject.Find("Wall2"));
        
        Debug.Log("Fight started");
        Movement.haveControl = true;
        Config.canPause = true;
        Config.WeaponActivated = true;
        coreEnabled = true;
        int lastAttack = -1;
        usedAttacks.Clear();
        while (bossHP > 0)
        {

            yield return new WaitForSeconds(0.5f);
            // A cycle holds at most attackList.Length - 1 distinct attacks before the record
            // clears; with 8 attacks, that is 7 picks and then a fresh cycle.
            if (usedAttacks.Count >= attackList.Length - 1)
            {
                usedAttacks.Clear();
            }
            do
            {
                currentAction = Random.Range(0, attackList.Length);
            } while (usedAttacks.Contains(currentAction) || (currentAction == lastAttack || (usedAttacks.Count == 0 && (currentAction == 6 || currentAction == 0))));
            usedAttacks.Add(currentAction);
            lastAttack = currentAction;
            isAttacking = true;
            coreEnabled = false;
            // Invoke calls the method named Execute on the chosen component, so every entry needs
            // one; coreEnabled stays false until the attack clears isAttacking.
            attackList[currentAction].Invoke("Execute", 0f);

            yield return new WaitUntil(() => !isAttacking);
            coreEnabled = true;
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }
}
