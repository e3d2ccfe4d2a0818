/*
 * House-drop attack. The boss hops up and back down through chained tweens, then spawns a house
 * prefab at a random x high above the arena. Below 100 HP it hops a second time and drops two more
 * houses on the side opposite the first. isAttacking is cleared only inside the last completion
 * callback, so the fight loop waits for the whole sequence.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Watson_atk_createExplosionHouse : MonoBehaviour {

	public Sprite anim;
	public GameObject prefab_house;
	public AudioSource jump_sfx;

	private float x;

	private void Execute () {StartCoroutine (Run());}

	private IEnumerator Run() {

		GetComponent<SpriteRenderer>().sprite = anim;

		if(gameObject.transform.position.x > 0f){
			GetComponent<SpriteRenderer>().flipX = false;
		} else {
			GetComponent<SpriteRenderer>().flipX = true;
		}

		 // ========= SOUND ========= //
		jump_sfx.Play();


		transform.DOMoveY(13f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => {
			transform.DOMoveY(9f, 0.42f).SetEase(Ease.InQuad).OnComplete(() => {

				// The integer overload of Random.Range excludes the maximum, so x is a whole
				// number from -7 to 6.
				x = Random.Range(-7, 7);
				Instantiate(prefab_house, new Vector3(x, 28f, 0), Quaternion.identity);

				if(Watson_core.bossHP < 100){

					jump_sfx.Play();
					transform.DOMoveY(13f, 0.5f).SetEase(Ease.OutQuad).OnComplete(() => {
						transform.DOMoveY(9f, 0.42f).SetEase(Ease.InQuad).OnComplete(() => {

							// For example, a first house at -3 puts the next two at 2 and 7; a
							// first house at 0 counts as the right side and sends them to -2 and
							// -7.
							if(x < 0f){
								Instantiate(prefab_house, new Vector3(2, 28f, 0), Quaternion.identity);
								Instantiate(prefab_house, new Vector3(7, 28f, 0), Quaternion.identity);
							} else {
								Instantiate(prefab_house, new Vector3(-2f, 28f, 0), Quaternion.identity);
								Instantiate(prefab_house, new Vector3(-7f, 28f, 0), Quaternion.identity);
							}
							Watson_core.isAttacking = false;

						});
					});

				} else {
					Watson_core.isAttacking = false;
				}

			});
		});

		yield return null;
	}

	 void FixedUpdate () {

	}
}
