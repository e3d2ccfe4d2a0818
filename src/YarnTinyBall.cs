/*
 * Yarn ball thrown by the tiny-yarn attack. ThrowYarn, started by name, puts the ball back at its
 * base local position, clears its motion, picks a random colour and launches it away from the
 * boss's side, faster for a higher ballID. FixedUpdate plays a landing sound and a brief rumble
 * the first time the ball is inside the arena bounds after a throw. touchedTheFloor limits that to
 * once per throw.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;

public class YarnTinyBall : MonoBehaviour {

	[Range(1,4)] public int ballID = 1;
	public Vector2 baseLocalCoordonate;
	public Sprite[] ballColor;

	public bool touchedTheFloor;

	private float SpawnPushForce = 6.6f;

 	void Start () {
	}

	void FixedUpdate () {
		if(transform.position.x > -9f && transform.position.x < 9f && transform.position.y < 7.5f && touchedTheFloor == false){
			StartCoroutine(PlaySound());
		}
	}

	private IEnumerator PlaySound() {

		GamePad.SetVibration(PlayerIndex.One, 0.01f,0.01f);

		// Set before the sound plays, so later FixedUpdates do not start the coroutine again until
		// the next throw.
		touchedTheFloor = true;
		GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(0.06f);

		GamePad.SetVibration(PlayerIndex.One, 0f,0f);
	}

	private IEnumerator ThrowYarn() {

		touchedTheFloor = false;

		transform.localPosition = new Vector2(baseLocalCoordonate.x, baseLocalCoordonate.y);

		GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0,0);
		GetComponent<Rigidbody2D>().angularVelocity = 0;

		// The integer range is 0 to 3, so ballColor needs at least four sprites.
		int colorIndex = Random.Range(0,4);
		GetComponent<SpriteRenderer>().sprite = ballColor[colorIndex];

		if(GameObject.Find("/Boss1 - Watson").transform.position.x < 0f){
			GetComponent<Rigidbody2D>().AddTorque(-1.6f, ForceMode2D.Impulse);
			// For example, ballID 3 thrown from the left gets a velocity of (6.6 + 3, 3 × 1.2) =
			// (9.6, 3.6).
			GetComponent<Rigidbody2D>().linearVelocity = new Vector2(SpawnPushForce+ballID, ballID*1.2f);
		}else{
			GetComponent<Rigidbody2D>().AddTorque(1.6f, ForceMode2D.Impulse);
			GetComponent<Rigidbody2D>().linearVelocity = new Vector2(-(SpawnPushForce+ballID), ballID*1.2f);
		}

		yield return null;
	}
}
