/*
 * Passes projectile hits on this object into the boss's shared bossHP, with its own red flash.
 * Unlike Cindzy_core, it ignores damageProtected and the player's health.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class _DamageCaller : MonoBehaviour {

  public AudioSource dmg_audio;
  private int getAHit;
  // Use this for initialization
  void Start () {

  }

  private void OnTriggerEnter2D(Collider2D other){
    // Hits count only while the boss is still alive.
    if(Cindzy_core.bossHP > 0){
      if(other.gameObject.tag == "PacaneShuriken"){
          getAHit += Config.Weapon_PacaneShuriken_Damage;
          Destroy(other.gameObject);
        StartCoroutine(DamageFlash());
      }
      if(other.gameObject.tag == "BurgerNade"){
          getAHit += Config.Weapon_BurgerGrenade_Damage;
        StartCoroutine(DamageFlash());
      }
    }
  }

  private void FixedUpdate(){
    // Damage is applied in the physics step; several hits in one step add up.
    if(getAHit > 0){
        Cindzy_core.bossHP -= getAHit;
        getAHit = 0;
    }
  }

  IEnumerator DamageFlash(){
    dmg_audio.Play();
    for (float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f)
    {
      GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
      yield return new WaitForFixedUpdate();
      GetComponent<SpriteRenderer>().color = new Color(1f, 0f, 0f, 1f);
      yield return new WaitForFixedUpdate();
    }
    GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
    yield return null;
  }
}
