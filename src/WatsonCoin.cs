/*
 * Handles one of three numbered collectible coins. Touching it plays a sound, adds 1 to
 * Config.WatsonCoin and 5 to Config.Coin, and marks this coin's slot. It also raises both update
 * flags, then fades the light and moves the coin away. Each fixed step, a coin whose slot is
 * already marked is drawn at 20% opacity.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Rendering.Universal;

public class WatsonCoin : MonoBehaviour {
    public Light2D Light;
    [Range(1, 3)]
    public int coinNumber = 1;
	void FixedUpdate() {
        if(Config.WatsonCoin_nb1 == 1 && coinNumber == 1) 
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0.2f);
        if(Config.WatsonCoin_nb2 == 1 && coinNumber == 2) 
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0.2f);
        if(Config.WatsonCoin_nb3 == 1 && coinNumber == 3) 
            gameObject.GetComponent<SpriteRenderer>().color = new Color(1f,1f,1f,0.2f);
	}
    void OnTriggerEnter2D(Collider2D other) {
        if(other.gameObject.tag == "Player") {
            GetComponent<AudioSource>().Play();

            Config.WatsonCoin++;
            Config.Coin += 5;
            if(coinNumber == 1) Config.WatsonCoin_nb1 = 1;
            if(coinNumber == 2) Config.WatsonCoin_nb2 = 1;
            if(coinNumber == 3) Config.WatsonCoin_nb3 = 1;
            Config.fnc_UpdateWatsonCoin = true;
            Config.fnc_UpdateCoin = true;
            StartCoroutine(DespawnCoin());
        }
    }
    IEnumerator DespawnCoin() {
        // Removing the rigidbody and collider means later contacts no longer trigger; the sprite
        // vanishes at once while the light fades.
        Destroy(GetComponent<Rigidbody2D>());
        Destroy(GetComponent<CircleCollider2D>());
        GetComponent<SpriteRenderer>().sprite = null;
        Light = GetComponent<Light2D>(); 
        Light.intensity = 0.75f;   

        // Starting at 0.75 and falling by 0.05 per wait of at least 0.01 s, the light fades in
        // about 15 ticks; the object is then parked at (30000, 30000) rather than destroyed.
        while(Light.intensity > 0f) {
                Light.intensity -= 0.05f;
                yield return new WaitForSeconds(0.01f);
        }
        transform.position = new Vector2(30000, 30000);
    }
}
