/*
 * Boss controller. Awake resets the shared static state, and Start runs the intro unless bossIntro
 * is already set. Fight then repeatedly picks a random attack component, calls its Execute and
 * waits until that attack clears isAttacking. Hits from tagged projectiles add to getAHit and are
 * subtracted from bossHP in FixedUpdate, while damageProtected turns a hit into a protect flash
 * instead. Update handles facing, idle frames and the Animator, and at zero HP it shows the kill
 * object and removes attack leftovers. The static fields are the channel between this class and
 * the attack scripts.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Watson_core : MonoBehaviour {

	public SpriteRenderer watson_sr;
	public Sprite[] idle_anim;
	public MonoBehaviour[] attackList;
	public AudioSource dmg_audio;
	public AudioSource protect_audio;

	public int currentAction;
	private int idleAnimIndex = 0;
	private float idleAnimInterval = 7f;
	private float idleAnimTimer;
	/// <summary>
	/// Damage received since the last FixedUpdate; it is reset to zero once applied.
	/// </summary>
	private int getAHit = 0;

	public bool coreEnabled = false;

	public GameObject UIcontainer;

	public static bool bossIntro = false;
	/// <summary>
	/// 150 is also the full-health value that the health bar width is scaled against.
	/// </summary>
	public static int bossHP = 150;
	public static bool isAttacking = false;
	public static bool damageProtected = false;

	private bool alive = true;
	public GameObject KilledBoss;

	public void Awake () {
		DG.Tweening.DOTween.Init();
  		dmg_audio = this.GetComponent<AudioSource>();
 		isAttacking = false;
 		bossHP = 150;
 		damageProtected = false;
	}

  	void Start () {
		// bossIntro is static and Awake does not reset it, so once set, later loads skip the intro
		// and go straight to Fight.
		if(!bossIntro){
			StartCoroutine(Intro());
		} else {
			// boss intro already did animation so dont do it twice
			transform.position = new Vector3(9,9,0);
			StartCoroutine(Fight());
		}
	}

	private void OnTriggerEnter2D(Collider2D other){

		// Collision with a DamageShuriken
		if(alive && other.gameObject.tag == "PacaneShuriken"){

			// The shuriken is destroyed only when damage lands; a protected hit leaves it in
			// place.
			if(!damageProtected){

				// Damage is stored and applied in FixedUpdate, so hits of one physics tick add up.
				getAHit += Config.Weapon_PacaneShuriken_Damage;
				Destroy(other.gameObject);
				StartCoroutine(DamageFlash());

			}else{

				StartCoroutine(ProtectFlash());

			}

		}

		// Collision with a BurgerNade
		if(alive && other.gameObject.tag == "BurgerNade"){

			if(!damageProtected){

				getAHit += Config.Weapon_BurgerGrenade_Damage;
				StartCoroutine(DamageFlash());

			}else{

				StartCoroutine(ProtectFlash());

			}

		}

	}

	void Update() {

		// Teardown: shows the kill object at the boss position, removes the yarn shield, houses,
		// burgers and yarn balls, then destroys the boss itself.
		if(bossHP <= 0){
			alive = false;

			KilledBoss.SetActive(true);
			KilledBoss.GetComponent<_Killed>().transform.position = this.transform.position;

			Destroy(GameObject.Find("/ProtectYarn"));

			ExplodingHouse[] destroyHouses = FindObjectsOfType<ExplodingHouse>();
			foreach(ExplodingHouse droppedObj in destroyHouses){
				Destroy(droppedObj.gameObject);
			}

			Burger[] destroyBurgers = FindObjectsOfType<Burger>();
			foreach(Burger droppedObj in destroyBurgers){
				Destroy(droppedObj.gameObject);
			}

			Destroy(GameObject.Find("/YarnContainer"));

			Destroy(gameObject);

		}

		// OrientationFacing
		if(bossHP > 0){
			if(!isAttacking && coreEnabled){
				if(gameObject.transform.position.x > 0){
					GetComponent<SpriteRenderer>().flipX = false;
				}else{
					GetComponent<SpriteRenderer>().flipX = true;
				}
			}
		}

		// DISABLE ANIMATOR
		if(bossHP > 0 && !isAttacking){
			// The Animator runs only while the boss is alive and not attacking; the attacks set
			// sprites directly.
			GetComponent<Animator>().enabled = true;
		}else{
			GetComponent<Animator>().enabled = false;
		}


		// IDLE ANIM
		if(coreEnabled && bossHP > 0 && !isAttacking){
			GetComponent<SpriteRenderer>().sprite = idle_anim[idleAnimIndex];
			idleAnimTimer += Time.deltaTime;
			// idleAnimInterval is in seconds, so each idle frame holds for 7 seconds before the
			// index wraps to the next.
			if(idleAnimTimer >= idleAnimInterval){
				idleAnimTimer = 0;
				idleAnimIndex = (idleAnimIndex+1) % idle_anim.Length;
				GetComponent<SpriteRenderer>().sprite = idle_anim[idleAnimIndex];
			}
		} else {
			idleAnimTimer = 0;
		}


	}

	void FixedUpdate () {
		
		// SUBSTRACT LIFE
		if(Config.Health > 0 && getAHit > 0){
			bossHP -= getAHit;
			getAHit = 0;
		}

		// UI
		if(bossHP > 0 && bossIntro){
			UIcontainer.SetActive(true);

			// The bar is 200 wide at 150 HP; for example, 75 HP gives a width of 100.
			UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta = new Vector2(200f * (bossHP / 150f), 7f);
		} else {
			UIcontainer.SetActive(false);
		}

	}


	private IEnumerator DamageFlash(){
		dmg_audio.Play();

		// DAMAGE
		for(float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f){

			watson_sr.color = new Color(1f,1f,1f,1f);
			yield return new WaitForFixedUpdate();
			watson_sr.color = new Color(1f,0f,0f,1f);
			yield return new WaitForFixedUpdate();

		}
		

		watson_sr.color = new Color(1f,1f,1f,1f);
		yield return null;
	}

	/// <summary>
	/// Same flash pattern as DamageFlash; only the sound played differs.
	/// </summary>
	private IEnumerator ProtectFlash(){
		protect_audio.Play();

		// PROTECT
		for(float DamageTime = 0f; DamageTime < 0.5f; DamageTime += 0.1f){

			watson_sr.color = new Color(1f,1f,1f,1f);
			yield return new WaitForFixedUpdate();
			watson_sr.color = new Color(1f,0f,0f,1f);
			yield return new WaitForFixedUpdate();

		}
		

		watson_sr.color = new Color(1f,1f,1f,1f);
		yield return null;
	}

	private IEnumerator Intro(){

		Movement.haveControl = false;
 		Config.canPause = false;

		// Player control and pausing stay off for the whole intro, 12 + 0.5 + 0.5 + 4 = 17
		// seconds.
		yield return new WaitForSeconds(12f);

		// Descend to fight
		transform.DOMoveY(9f, 0.5f).SetEase(Ease.Linear);

		yield return new WaitForSeconds(0.5f);
		CameraFollow.ShakeForce = 2;
		CameraFollow.ShakeCamera = true;
		Destroy(GameObject.Find("/Scenery/House"));

		yield return new WaitForSeconds(0.5f);

		yield return new WaitForSeconds(4f);

		bossIntro = true;
		StartCoroutine(Fight());
		yield return null;

	}

	public IEnumerator Fight(){

		// Repeats the house removal, so a start that skips the intro still clears it.
		Destroy(GameObject.Find("/Scenery/House"));

		yield return new WaitForSeconds(0.2f);
		transform.position = new Vector3(9,9,0);
		Debug.Log("Fight started");
		Movement.haveControl = true;
 		Config.canPause = true;
		Config.WeaponActivated = true;
		coreEnabled = true;

		int lastAttack = -1;

		while(bossHP > 0){

			yield return new WaitForSeconds(1.2f);

			// When attack is done, choose a new attack
			currentAction = Random.Range(0, attackList.Length); 
			// Rerolls until the pick differs from the previous attack, so attackList needs at
			// least two entries for this loop to finish.
			while(lastAttack == currentAction){
				currentAction = Random.Range(0, attackList.Length); 
			}

			lastAttack = currentAction;

			isAttacking = true;
			coreEnabled = false;

			// Invoke by name reaches the private Execute method on each attack component.
			attackList[currentAction].Invoke("Execute", 0f);

			// Each attack must set isAttacking to false itself, or the fight loop stays here.
			yield return new WaitUntil(() => isAttacking == false);
			coreEnabled = true;

		}


		yield return null;
	}

}
