/*
 * Sets this sprite's sorting order each frame from the player's height: 5 when the player is above
 * it, otherwise 3.
 */
using UnityEngine;

public class ZIndex : MonoBehaviour {

    public GameObject Player;
    SpriteRenderer sr;

	void Start () {
        sr = GetComponent<SpriteRenderer>();
	}
    void Update() {
        if(Player.transform.position.y > transform.position.y) {
            sr.sortingOrder = 5;
        }
        else {
            sr.sortingOrder = 3;
        }
    }
}
