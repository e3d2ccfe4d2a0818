/*
 * Victory sequence that starts when the boss dies. It marks the level complete, removes the death
 * pits, detaches the camera and freezes player movement. It then tumbles the boss, plays sounds
 * and music, fades the transition sprite to black and loads the world map. Each step is timed with
 * coroutine waits.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class _Killed : MonoBehaviour {

	public AudioSource pouet;
	public AudioSource kirbymusic;
	public AudioSource herewego;

 	void Start () {
      StartCoroutine(KilledAnimation());
	}

	private IEnumerator KilledAnimation(){

		Config.Health = 3;
		Config.levelCompleted = true;

		Destroy(GameObject.Find("/DeathPit"));
		Destroy(GameObject.Find("/DeathPit2"));
		// Removing CameraFollow and unparenting the camera leave it fixed where it stands.
		Destroy(GameObject.Find("/Character/Main Camera").GetComponent<CameraFollow>());
		GameObject.Find("/Character/Main Camera").transform.parent = null;
		GamePad.SetVibration(PlayerIndex.One, 0f,0f);

		if(transform.position.x > 0f){
			GetComponent<SpriteRenderer>().flipX = false;
		} else {
			GetComponent<SpriteRenderer>().flipX = true;
		}

		Movement.haveControl = false;
		Movement.canMove = false;
		Movement.canJump = false;
		Movement.canRoll = false;
		Movement.isRolling = false;
		Movement.isJumping = false;
		Config.canPause = false;

		Config.Character.GetComponent<Animator>().SetBool("isJumping", false);
		Config.Character.GetComponent<Animator>().SetBool("isRolling", false);
		Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
		Config.Character.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0, 0);

		yield return new WaitForSeconds(0.50f);
		Destroy(GameObject.Find("/GameMusic"));

		yield return new WaitForSeconds(1f);

		// Turns the body about upside down; making the Rigidbody non-kinematic afterwards lets
		// physics drop it.
		transform.DORotate(new Vector3(0,0,182), 0.15f).SetEase(Ease.Linear);
		yield return new WaitForSeconds(0.8f);

		GetComponent<Rigidbody2D>().isKinematic = false;
		yield return new WaitForSeconds(0.3f);


		// ========= SOUND ========= //
		pouet.Play();
		yield return new WaitForSeconds(0.8f);


		Config.Character.GetComponent<SpriteRenderer>().sortingOrder = 99;
		Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
		Config.Character.GetComponent<Animator>().SetBool("isLevelCompleted", true);
		// The player is made kinematic with its collider disabled, so it no longer reacts to
		// physics.
		Config.Character.GetComponent<Rigidbody2D>().isKinematic = true;
		Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
		Config.Character.GetComponent<BoxCollider2D>().enabled = false;


		// ========= PLAY MUSIC AFTER KILL ========= //
		kirbymusic.Play();


		yield return new WaitForSeconds(2.8f);


		// ========= PLAY MUSIC AFTER KILL ========= //
		herewego.Play();

		yield return new WaitForSeconds(0.6f);
		// SCENE TRANSITION
		float alpha = 0;
		// Alpha rises by 0.01 per physics step, so the fade to black takes about 100 fixed steps.
		while (alpha < 1)
		{
			GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, alpha);
			alpha += 0.01f;
			yield return new WaitForFixedUpdate();
		}


		yield return new WaitForSeconds(1f);

		SceneManager.LoadScene("Scenes/Adventure/World Map");

	}
}
