/*
 * Drifts the object slightly right and up each fixed step until its x reaches 1368.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {

	void Start () {
		
	}

	void FixedUpdate () {
        if(this.transform.position.x < 1368) {
            this.transform.position = new Vector2(this.transform.position.x + 0.009f, this.transform.position.y + 0.001f);
        }
	}
}
