/*
 * When a grenade trigger touches it, hides the brick, disables its collider, plays its sound and
 * activates an explosion whose child pieces are flung at random velocities.
 */
using UnityEngine;

public class Brick : MonoBehaviour
{
    public Animator anim;
    public GameObject explosion;
    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "BurgerNade")
        {
            explosion.SetActive(true);
            this.GetComponent<BoxCollider2D>().enabled = false;
            this.GetComponent<SpriteRenderer>().enabled = false;
            this.GetComponent<AudioSource>().Play();

            // Every explosion child must carry a Rigidbody2D.
            for (int a = 0; a < explosion.transform.childCount; a++) explosion.transform.GetChild(a).GetComponent<Rigidbody2D>().linearVelocity = new Vector2(Random.Range(-21f, 21f), Random.Range(-21f, 21f));
        }
    }

}
