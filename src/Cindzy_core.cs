/*
 * Runs the boss fight: an intro sequence, then a loop that picks random attacks, takes projectile
 * damage and reacts when health runs out. Hits from triggers are summed in getAHit and subtracted
 * from the static bossHP in FixedUpdate, which also sizes the health bar. Fight hands control to
 * an attack component by name and waits for the static isAttacking flag to drop before picking
 * again. Update hides the colliders while the boss has no sprite between attacks and, at zero
 * health, activates the kill sequence and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cindzy_core : MonoBehaviour {

  /// <summary>
  /// Static, and Awake does not reset it, so after one full intro a later load of the scene goes
  /// straight to Fight at (9, 8).
  /// </summary>
  public static bool bossIntro = false;
  /// <summary>
  /// 220 is the full health; FixedUpdate divides by the same value to size the bar.
  /// </summary>
  public static int bossHP = 220;
  /// <summary>
  /// Fight sets this true before each attack and then waits until other code sets it back to false.
  /// </summary>
  public static bool isAttacking = false;
  /// <summary>
  /// While true, shuriken and grenade hits only play ProtectFlash and add no damage.
  /// </summary>
  public static bool damageProtected = false;

  /// <summary>
  /// Every entry must have a method named Execute, because Fight calls it through Invoke by name.
  /// </summary>
  public MonoBehaviour[] attackList;
  public SpriteRenderer cindzy_sr;
  public AudioSource dmg_audio;
  public AudioSource protect_audio;

  /// <summary>
  /// Hit damage gathered by the trigger and applied, then zeroed, in FixedUpdate.
  /// </summary>
  private int getAHit;
  private bool alive = true;

  // Boss intro
  public bool coreEnabled = false;
  public GameObject UIcontainer;
  public GameObject TeleportPrefab;
  public int currentAction = 0;
  public GameObject KilledBoss;

  /// <summary>
  /// Attack indices already used in the current cycle; Fight clears it once all but one have been
  /// used.
  /// </summary>
  private List<int> usedAttacks = new List<int>();

  /// <summary>
  /// Static fields keep their values across scene loads, so the fight state is reset here for each
  /// new boss instance.
  /// </summary>
  public void Awake(){
    DOTween.Init();

    dmg_audio = GetComponent<AudioSource>();

    isAttacking = false;
    bossHP = 220;
    damageProtected = false;

  }

  // Use this for initialization
  void Start(){
    if(!bossIntro) StartCoroutine(Intro());
    else {
      transform.position = new Vector3(9f, 8f, 0f);
      StartCoroutine(Fight());
    }
  }

  private void OnTriggerEnter2D(Collider2D other){
    if(alive == true){
        // A shuriken is destroyed only when it deals damage; against the protected state it stays.
        if(other.gameObject.tag == "PacaneShuriken"){
            if (damageProtected == false){
                getAHit += Config.Weapon_PacaneShuriken_Damage;
                Destroy(other.gameObject);
            StartCoroutine(DamageFlash());}
            else {
                StartCoroutine(ProtectFlash());
            }
        }
        if(other.gameObject.tag == "BurgerNade"){
            if (damageProtected == false){
                getAHit += Config.Weapon_BurgerGrenade_Damage;
                StartCoroutine(DamageFlash());
            }
            else {
                StartCoroutine(ProtectFlash());
            }
        }
    }
  }

  // Update is called once per frame
  void Update() {
    // Runs on the first frame with health at or below zero: hand-off to the kill sequence, hazards
    // switched off, then this object is removed.
    if(bossHP <= 0){
      alive = false;
      KilledBoss.SetActive(true);
      KilledBoss.GetComponent<_CindzyKilled>().transform.position = transform.position;
      Destroy(GameObject.Find("/QuickDash_line"));
      Destroy(GameObject.Find("/QuickDash_hitbox"));
      Destroy(GameObject.Find("/Flash"));
      if(GameObject.Find("/Saw/Blade") != null) GameObject.Find("/Saw/Blade").GetComponent<CircleCollider2D>().enabled = false;
      if(GameObject.Find("/Saw2/Blade") != null) GameObject.Find("/Saw2/Blade").GetComponent<CircleCollider2D>().enabled = false;
      GameObject.Find("/Scenery/Saw3/Blade").GetComponent<CircleCollider2D>().enabled = false;
      GameObject.Find("/Scenery/Saw4/Blade").GetComponent<CircleCollider2D>().enabled = false;
      Instantiate(TeleportPrefab, (Vector2)transform.position - new Vector2(0f, 0.5f), Quaternion.identity);
      // Destroying the object also stops the Fight loop and any running flash coroutines.
      Destroy(gameObject);
    }

    if(bossHP > 0 && isAttacking == false && coreEnabled == true)
      GetComponent<SpriteRenderer>().flipX = transform.position.x > 0 ? true : false;

    // Fight clears the sprite after the intro, so between attacks the boss is invisible and both
    // colliders stay off until something assigns a sprite again.
    if(bossHP > 0 && isAttacking == false && bossIntro == true && cindzy_sr.sprite == null){
      GetComponent<BoxCollider2D>().enabled = false;
      transform.Find("Collider").GetComponent<BoxCollider2D>().enabled = false;
    } else {
      GetComponent<BoxCollider2D>().enabled = true;
      transform.Find("Collider").GetComponent<BoxCollider2D>().enabled = true;
    }
  }

  private void FixedUpdate(){
    // Damage is applied here, not in the trigger, and only while the player is alive; hits landing
    // in one step add up in getAHit.
    if(Config.Health > 0 && getAHit > 0){
        bossHP -= getAHit;
        getAHit = 0;
    }
    // Bar width scales 0 to 200 with health: at 110 HP the width is 200 × 110 / 220 = 100.
    if(bossHP > 0 && bossIntro == true){
        UIcontainer.SetActive(true);
      UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta = new Vector2((200f * bossHP) / 220f, 7f);
    } else {
        UIcontainer.SetActive(false);
    }
  }

  IEnumerator DamageFlash(){
    dmg_audio.Play();
    // Alternates white and red once per physics step, then ends on white.
    for (float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f)
    {
      cindzy_sr.color = new Color(1f, 1f, 1f, 1f);
      yield return new WaitForFixedUpdate();
      cindzy_sr.color = new Color(1f, 0f, 0f, 1f);
      yield return new WaitForFixedUpdate();
    }
    cindzy_sr.color = new Color(1f, 1f, 1f, 1f);
    yield return null;
  }

  IEnumerator ProtectFlash(){
    // Same flashing as DamageFlash, but with the protection sound.
    protect_audio.Play();
    for (float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f)
    {
      cindzy_sr.color = new Color(1f, 1f, 1f, 1f);
      yield return new WaitForFixedUpdate();
      cindzy_sr.color = new Color(1f, 0f, 0f, 1f);
      yield return new WaitForFixedUpdate();
    }
    cindzy_sr.color = new Color(1f, 1f, 1f, 1f);
    yield return null;
  }

  // Boss intro

  IEnumerator Intro(){
    // The player has no control and cannot pause until Fight restores both.
    Movement.haveControl = false;
    Config.canPause = false;
    yield return new WaitForSeconds(4f);
    cindzy_sr.flipX = true;
    yield return new WaitForSeconds(1.1f);
    CameraFollow.ShakeForce = 4;
    CameraFollow.ShakeCamera = true;
    yield return new WaitForSeconds(2f);
    bossIntro = true;
    StartCoroutine(Fight());
    yield return null;
  }

  /// <summary>
  /// Shorter intro without the camera shake; it is started nowhere else in this file.
  /// </summary>
  IEnumerator IntroDev(){
    Debug.Log("Development Intro");
    Movement.haveControl = false;
    Config.canPause = false;
    yield return new WaitForSeconds(0.6f);
    cindzy_sr.flipX = true;
    bossIntro = true;
    StartCoroutine(Fight());
    yield return null;
  }

  // Fight

  public IEnumerator Fight(){
    yield return new WaitForSeconds(0.2f);
    // Teleport effect at the intro spot before the boss moves to its fight position at (9, 8).
    Instantiate(TeleportPrefab, (Vector2)transform.position - new Vector2(0f, 0.5f), Quaternion.identity);
    yield return new WaitForSeconds(0.3f);
    cindzy_sr.sprite = null;
    transform.position = new Vector3(9f, 8f, 0f);
    Debug.Log("Fight started");
    Movement.haveControl = true;
    Config.canPause = true;
    Config.WeaponActivated = true;
    coreEnabled = true;
    if(GameObject.Find("/balance_pole") != null){
      // Poles and saws slide to x = ±9.5 over three seconds, each only if it exists in the scene.
      GameObject.Find("/balance_pole").transform.DOMoveX(9.5f, 3f).SetEase(Ease.OutQuad);;
    }
    if(GameObject.Find("/Saw") != null){
      GameObject.Find("/Saw").transform.DOMoveX(9.5f, 3f).SetEase(Ease.OutQuad);;
    }

    if(GameObject.Find("/balance_pole2") != null){
      GameObject.Find("/balance_pole2").transform.DOMoveX(-9.5f, 3f).SetEase(Ease.OutQuad);
    }
    if(GameObject.Find("/Saw2") != null){
      GameObject.Find("/Saw2").transform.DOMoveX(-9.5f, 3f).SetEase(Ease.OutQuad);
    }
    int lastAttack = -1;
    while(bossHP > 0){
      yield return new WaitForSeconds(0.5f);
      // With 4 attacks the list is cleared after 3 picks, so each cycle uses 3 different attacks.
      if (usedAttacks.Count >= attackList.Length - 1)
            {
                usedAttacks.Clear();
            }

            // Redraws until the index is new to this cycle and differs from the previous attack,
            // so no attack repeats back to back even across a clear.
            do
            {
                currentAction = UnityEngine.Random.Range(0, attackList.Length);
            }
            while (usedAttacks.Contains(currentAction) || currentAction == lastAttack);

            usedAttacks.Add(currentAction);
            lastAttack = currentAction;
            isAttacking = true;

            coreEnabled = false;
            attackList[currentAction].Invoke("Execute", 0f);
      // Resumes only when the running attack sets isAttacking back to false.
      yield return new WaitUntil(() => !isAttacking);
      coreEnabled = true;
      yield return new WaitForSeconds(0.5f);
    }
    yield return null;
  }

}
