/*
 * Trigger handler for the blast area: it sets Config.GetDamaged when a Player-tagged collider
 * enters while Config.fnc_GetDamaged is false, and it breaks the SpecialLevelLock scenery object
 * when that object is touched.
 */
using UnityEngine;
using System.Collections;

public class BurgerExplosion : MonoBehaviour {
    private void OnTriggerEnter2D(Collider2D other) {
        if (Config.fnc_GetDamaged == false && other.gameObject.tag == "Player" ) {
            Config.GetDamaged = true;
        }   

        //SPLASHER GLITCH
        if (other.gameObject.name == "SpecialLevelLock"){
            GameObject.Find ("/Scenery/SpecialLevelLock/Break").SetActive(true);
            GameObject.Find ("/Scenery/SpecialLevelLock").GetComponent<SpriteRenderer>().enabled = false;
            GameObject.Find ("/Scenery/SpecialLevelLock").GetComponent<BoxCollider2D>().enabled = false;
            StartCoroutine (RemoveSplasher ());
            
        }         		
	}

    IEnumerator RemoveSplasher(){
        // Break's polygon collider stays on for only 0.1 s after the lock breaks.
        yield return new WaitForSeconds (0.1f);
        GameObject.Find ("/Scenery/SpecialLevelLock/Break").GetComponent<PolygonCollider2D> ().enabled = false;
    }
}
