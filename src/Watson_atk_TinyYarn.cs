/*
 * Shield-and-throw attack. It shows a pose sprite, spawns a protective yarn just below the boss,
 * sets Watson_core.damageProtected, and starts ThrowYarn on the four YarnTinyBall objects under
 * YarnContainer. After 2.4 seconds it clears the protection and isAttacking, so the fight loop
 * continues.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Watson_atk_TinyYarn : MonoBehaviour {

	public Sprite anim;

	public GameObject ProtectYarn;

 	void Start () {
	}

	private void Execute () {StartCoroutine (Run());}

	private IEnumerator Run() {

		GetComponent<SpriteRenderer>().sprite = anim;

		Instantiate(ProtectYarn, new Vector2(transform.position.x, transform.position.y-0.75f), Quaternion.identity);
		Watson_core.damageProtected = true;

		if(gameObject.transform.position.x > 0f){
			// A negative X scale mirrors the balls' base local positions when the boss is on the
			// right.
			GameObject.Find("/YarnContainer").transform.localScale = new Vector3(-1f, 1f, 1f);
		} else {
			GameObject.Find("/YarnContainer").transform.localScale = new Vector3(1f, 1f, 1f);
		}

		GameObject.Find("/YarnContainer/YarnTinyBall1").GetComponent<YarnTinyBall>().StartCoroutine("ThrowYarn");
		GameObject.Find("/YarnContainer/YarnTinyBall2").GetComponent<YarnTinyBall>().StartCoroutine("ThrowYarn");
		GameObject.Find("/YarnContainer/YarnTinyBall3").GetComponent<YarnTinyBall>().StartCoroutine("ThrowYarn");
		GameObject.Find("/YarnContainer/YarnTinyBall4").GetComponent<YarnTinyBall>().StartCoroutine("ThrowYarn");

		// Protection lasts for the whole wait; hits during it only trigger the protect flash.
		yield return new WaitForSeconds(2.4f);
		Watson_core.damageProtected = false;
		Watson_core.isAttacking = false;

	}
}
