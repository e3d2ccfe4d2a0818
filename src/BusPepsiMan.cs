/*
 * A platform that starts driving right once the player first lands on it, and carries the player
 * along while they stand on it. Collision callbacks set onPlatform and latch activatedMoving.
 * FixedUpdate holds a rightward velocity while Config.Health is positive, and Update shifts
 * Config.Character by the platform's x change since the last frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Tilemaps;

public class BusPepsiMan : MonoBehaviour
{
    public float speed = 3f;
    public int movingDirection = 1;
    public Rigidbody2D rb;
    public GameObject floor;
    public SpriteRenderer sr;
    public Animator anim;
    bool activatedMoving;
    public AudioSource audiosource;
    public AudioClip sfx_pepsiman;
    public bool onPlatform;
    float lastX;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            onPlatform = true;

            // activatedMoving is never cleared, so the sound plays only on the first player
            // contact.
            if (activatedMoving == false)
            {
                audiosource.clip = sfx_pepsiman;
                audiosource.Play();
            }
            activatedMoving = true;
        }
    }

    void OnCollisionExit2D(Collision2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            onPlatform = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (onPlatform)
        {
            // Both branches move the character by the platform's x change. With lastX 10 and x
            // 10.2, the second branch gets dist -0.2 and moves the character 0.2 right. Since
            // lastX is updated inside each branch, at most one acts per frame.
            if (lastX > transform.position.x)
            {
                float dist = transform.position.x - lastX;
                Config.Character.transform.position = new Vector2(Config.Character.transform.position.x + dist, Config.Character.transform.position.y);
                lastX = transform.position.x;
            }
            if(lastX < transform.position.x)
            {
                float dist = lastX - transform.position.x;
                Config.Character.transform.position = new Vector2(Config.Character.transform.position.x - dist, Config.Character.transform.position.y);
                lastX = transform.position.x;
            }
        }
        else
        {
            // Tracking x while the player is off means the first frame back on the platform
            // applies no stale jump.
            lastX = transform.position.x;
        }
    }

    void FixedUpdate()
    {
        if(Config.Health > 0)
        {
            if (activatedMoving)
            {
                rb.linearVelocity = new Vector2(speed, rb.linearVelocity.y);
                GetComponent<SpriteRenderer>().flipX = false;
            }
        }

        if (activatedMoving) { GetComponent<Animator>().SetBool("isMoving", true); }
        else { GetComponent<Animator>().SetBool("isMoving", false); }
    }
}
