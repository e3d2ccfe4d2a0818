/*
 * Launches a thrown projectile and, two seconds later, turns it into an explosion with sound,
 * controller rumble and a light flash, then destroys it. Start either runs the Zwing coroutine or
 * destroys the new object at once, depending on the static canReuse flag that all instances share,
 * so only one throw can begin in each half-second window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;
using UnityEngine.Rendering.Universal;

public class Burger : MonoBehaviour {
    /// <summary>
    /// Shared by every Burger: it is cleared when a throw begins and set again 0.5 s later, so a
    /// Burger spawned in between destroys itself in Start.
    /// </summary>
    public static bool canReuse = true;
	public GameObject Explosion;
	public static float force = 6.7f;
	public AudioSource audiosource;
	public AudioClip sfx_shoot;
	public AudioClip sfx_explode;

    void Start () {
        if (canReuse) {
            StartCoroutine (Zwing ());
        }
        else{
            Destroy(gameObject);
        }
    }    
    IEnumerator Zwing(){
        canReuse = false;

        //PLAY SHOOT SFX
        audiosource.clip = sfx_shoot;
        audiosource.Play();

        if (Movement.facingDirection == 1) {
            GetComponent<Rigidbody2D> ().AddForce (transform.right * force, ForceMode2D.Impulse);       
            // The upward impulse is 1.6 times the horizontal one: with force 6.7 that is about
            // 10.72.
            GetComponent<Rigidbody2D> ().AddForce (gameObject.transform.up * (force*1.6f), ForceMode2D.Impulse);       
        }
        else{
            GetComponent<Rigidbody2D> ().AddForce (-transform.right * force, ForceMode2D.Impulse);       
            GetComponent<Rigidbody2D> ().AddForce (gameObject.transform.up * (force*1.6f), ForceMode2D.Impulse);       
        }
        yield return new WaitForSeconds (0.5f);
        
        canReuse = true;
        yield return new WaitForSeconds (1.5f);

        //KABOOM!

        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;
        GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        GetComponent<Rigidbody2D>().isKinematic = true;
        
        //PLAY EXPLODE SFX
        audiosource.clip = sfx_explode;
        audiosource.Play();

        //VIBRATE CONTROLLER
        GamePad.SetVibration(PlayerIndex.One,0.4f,0.4f);

        Explosion.SetActive(true);
        StartCoroutine(LightFlash());
        
        yield return new WaitForSeconds (0.3f);
        
        GamePad.SetVibration(PlayerIndex.One,0,0);
        // Switching off the first child's circle collider 0.3 s after detonation ends its contact
        // window.
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;
        
        yield return new WaitForSeconds (0.6f);
        Destroy (gameObject);

    }

    IEnumerator LightFlash(){

        Light2D Light = Explosion.GetComponent<Light2D>();

        while(Light.intensity < 1.50f){
            Light.intensity += 0.30f;
            yield return new WaitForSeconds(0.05f);
        }
        while(Light.intensity > 0f){
            Light.intensity -= 0.30f;
            yield return new WaitForSeconds(0.05f);
        }
        // The last subtraction can overshoot below zero, so intensity is pinned to 0.
        Light.intensity = 0f;

    }
}
