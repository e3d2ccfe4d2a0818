/*
 * Boss charge attack, started through Execute. The boss tweens horizontally to the opposite edge
 * at a speed set by its remaining health, while FixedUpdate cycles run frames and the gamepad
 * rumbles. On arrival it snaps to y 9 on that side and clears Watson_core.isAttacking, which lets
 * the fight loop pick the next attack.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using XInputDotNetPure;

public class Watson_atk_Run : MonoBehaviour {

	public Sprite[] anim;

	private int animIndex = 0;
	private int animInterval = 3;
	private int animTimer = 0;

	private bool runningThisAttack = false;

	private void Execute () {StartCoroutine (Run());}

	private IEnumerator Run() {

		runningThisAttack = true;

		// The tween is speed-based, so these values are units per second. For example, bossHP 120
		// gives 15, 80 gives 16 and 30 gives 19.
		float baseSpeed = 16f;
		if(Watson_core.bossHP > 100){
			baseSpeed = 15f;
		} else if(Watson_core.bossHP > 50){
			baseSpeed = 16f;
		} else {
			baseSpeed = 19f;
		}

		GamePad.SetVibration(PlayerIndex.One, 0.10f,0.10f);


		if(gameObject.transform.position.x > 0f){

			transform.DOMoveX(-9f, baseSpeed).SetEase(Ease.InOutSine).SetSpeedBased(true).OnComplete(() => {
				transform.position = new Vector3(-9f, 9f, 0);
				Watson_core.isAttacking = false;

				runningThisAttack = false;
				GamePad.SetVibration(PlayerIndex.One, 0f,0f);
			});
		} else {


			transform.DOMoveX(9f, baseSpeed).SetEase(Ease.InOutSine).SetSpeedBased(true).OnComplete(() => {
				transform.position = new Vector3(9f, 9f, 0);
				Watson_core.isAttacking = false;

				runningThisAttack = false;
				GamePad.SetVibration(PlayerIndex.One, 0f,0f);
			});

		}


		yield return null;
	}

	private void FixedUpdate () {

		if(runningThisAttack == true){
			animTimer ++;
			if(animTimer >= animInterval){
				animTimer = 0;
				// The frame advances every third FixedUpdate and wraps; with 4 sprites, index 3
				// goes back to 0.
				animIndex = (animIndex+1) % anim.Length;
				GetComponent<SpriteRenderer>().sprite = anim[animIndex];
			}
		}else {
			animTimer = 0;
		}

	}

}
