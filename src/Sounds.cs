/*
 * Plays one clip, chosen at random from twenty-two, on sfxVoice whenever the static
 * playRandomSound flag is set. Update polls the flag every frame and clears it after playing, so
 * each setting gives one sound.
 */
using UnityEngine;

public class Sounds : MonoBehaviour {
	public static bool playRandomSound;
	public AudioClip sfx_1;
	public AudioClip sfx_2;
	public AudioClip sfx_3;
	public AudioClip sfx_4;
	public AudioClip sfx_5;
	public AudioClip sfx_6;
	public AudioClip sfx_7;
	public AudioClip sfx_8;
	public AudioClip sfx_9;
	public AudioClip sfx_10;
	public AudioClip sfx_11;
	public AudioClip sfx_12;
	public AudioClip sfx_13;
	public AudioClip sfx_14;
	public AudioClip sfx_15;
	public AudioClip sfx_16;
	public AudioClip sfx_17;
	public AudioClip sfx_18;
	public AudioClip sfx_19;
	public AudioClip sfx_20;
	public AudioClip sfx_21;
	public AudioClip sfx_22;
	public AudioSource sfxVoice;
	public AudioClip sfxToPlay;

	void Start () {
	
	}	
	void Update () {
		if (playRandomSound) {
				// Random.Range with int bounds excludes the maximum, so this yields 1 to 22,
				// matching the 22 clip fields, and 23 never comes up.
				int intRandom = Random.Range (1, 23);

				if (intRandom == 1) {
					sfxToPlay = sfx_1;
				}
				if (intRandom == 2) {
					sfxToPlay = sfx_2;
				}
				if (intRandom == 3) {
					sfxToPlay = sfx_3;
				}
				if (intRandom == 4) {
					sfxToPlay = sfx_4;
				}
				if (intRandom == 5) {
					sfxToPlay = sfx_5;
				}
				if (intRandom == 6) {
					sfxToPlay = sfx_6;
				}
				if (intRandom == 7) {
					sfxToPlay = sfx_7;
				}
				if (intRandom == 8) {
					sfxToPlay = sfx_8;
				}
				if (intRandom == 9) {
					sfxToPlay = sfx_9;
				}
				if (intRandom == 10) {
					sfxToPlay = sfx_10;
				}
				if (intRandom == 11) {
					sfxToPlay = sfx_11;
				}
				if (intRandom == 12) {
					sfxToPlay = sfx_12;
				}
				if (intRandom == 13) {
					sfxToPlay = sfx_13;
				}
				if (intRandom == 14) {
					sfxToPlay = sfx_14;
				}
				if (intRandom == 15) {
					sfxToPlay = sfx_15;
				}
				if (intRandom == 16) {
					sfxToPlay = sfx_16;
				}
				if (intRandom == 17) {
					sfxToPlay = sfx_17;
				}
				if (intRandom == 18) {
					sfxToPlay = sfx_18;
				}
				if (intRandom == 19) {
					sfxToPlay = sfx_19;
				}
				if (intRandom == 20) {
					sfxToPlay = sfx_20;
				}
				if (intRandom == 21) {
					sfxToPlay = sfx_21;
				}
				if (intRandom == 22) {
					sfxToPlay = sfx_22;
				}

				// sfxToPlay keeps the last chosen clip between frames, but since every value from
				// 1 to 22 has a branch, it is always overwritten before this point.
				sfxVoice.clip = sfxToPlay;
				sfxVoice.Play ();
				// Setting the flag several times before the next Update still plays only one
				// sound.
				playRandomSound = false;
		}
	}
}
