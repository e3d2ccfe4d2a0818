/*
 * Animates a flickering torch. A coroutine loops the Light2D intensity through five values, each
 * cycle lasting 0.23 s. Update sets the audio volume from the distance to the object at
 * /Character/Sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class Torch : MonoBehaviour {
    public Light2D Light;
    public float dist;
    public AudioSource audioSource;
	void Start () {
        Light = GetComponent<Light2D>();
        StartCoroutine(TorchFire());
	}
    void Update () {
        if(GameObject.Find("/Character/Sprite") != null) {
            // Volume drops by 1/8 per unit: 1 at distance 0, 0.5 at 4, 0 at 8 and beyond; after
            // the 0.7 cap, anything within 2.4 units plays at 0.7.
            float volume = 1f-Vector3.Distance(this.transform.position, GameObject.Find("/Character/Sprite").transform.position)/8;
            if(volume > 0.7f) volume = 0.7f;
            else if(volume < 0f) volume = 0f;
            if(volume >= 0f) audioSource.volume = volume;
        }
    }
    IEnumerator TorchFire () {
        while(true) {
        Light.intensity = 0.95f;
        yield return new WaitForSeconds(0.03f);
        Light.intensity = 1.05f;
        yield return new WaitForSeconds(0.05f);
        Light.intensity = 0.98f;
        yield return new WaitForSeconds(0.02f);
        Light.intensity = 0.87f;
        yield return new WaitForSeconds(0.08f);
        Light.intensity = 1f;
        yield return new WaitForSeconds(0.05f);
        }

        
    }
}
