/*
 * Throws this object toward the player's side with a random impulse, then turns it into an
 * explosion one second later. Zwing runs the whole sequence from Start: it hides and freezes the
 * body, plays the sound, rumbles the gamepad, shows Explosion and starts LightFlash. It then
 * disables the first child's circle collider and destroys the object about 1.9 s after Start.
 */
using UnityEngine;
using UnityEngine.Rendering.Universal;
using System.Collections;

public class BurgerEnemy : MonoBehaviour
{
    public GameObject Explosion;
    public AudioSource audiosource;
    public AudioClip sfx_shoot, sfx_explode;

    public float force = 6.7f;
    public float forceUp = 6.7f;

    void Start()
    {
        StartCoroutine(Zwing());
    }

    IEnumerator Zwing()
    {
        // Float Random.Range can return either bound, so the pushes fall in 6–14 sideways and 5–26
        // upward, and they replace the serialized defaults.
        force = UnityEngine.Random.Range(6f, 14f);
        forceUp = UnityEngine.Random.Range(5f, 26f);

        // Only the sign of the x gap counts, and a player at exactly the same x gets the leftward
        // push.
        if (Config.Character.transform.position.x > transform.position.x)
        {
            GetComponent<Rigidbody2D>().AddForce(transform.right * force, ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(transform.up * forceUp, ForceMode2D.Impulse);
        }
        else
        {
            GetComponent<Rigidbody2D>().AddForce(-transform.right * force, ForceMode2D.Impulse);
            GetComponent<Rigidbody2D>().AddForce(transform.up * forceUp, ForceMode2D.Impulse);
        }

        yield return new WaitForSeconds(1f);

        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<BoxCollider2D>().enabled = false;

        // Zeroing velocity and making the body kinematic stops gravity and the launch impulse from
        // carrying the hidden object while the explosion plays.
        GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        GetComponent<Rigidbody2D>().isKinematic = true;

        audiosource.clip = sfx_explode;
        audiosource.Play();

        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0.4f, 0.4f);
        Explosion.SetActive(true);

        if (transform.Find("InstaKill") != null)
        {
            Destroy(transform.Find("InstaKill").gameObject);
        }

        StartCoroutine(LightFlash());

        yield return new WaitForSeconds(0.3f);

        XInputDotNetPure.GamePad.SetVibration(XInputDotNetPure.PlayerIndex.One, 0, 0);
        transform.GetChild(0).GetComponent<CircleCollider2D>().enabled = false;

        yield return new WaitForSeconds(0.6f);
        Destroy(gameObject);
    }

    IEnumerator LightFlash()
    {
        UnityEngine.Rendering.Universal.Light2D Light = Explosion.GetComponent<UnityEngine.Rendering.Universal.Light2D>();

        // From an intensity of 0 the light climbs 0.3, 0.6, 0.9, 1.2, 1.5 in five 0.05 s steps and
        // then falls back. The last step down can go below zero, so intensity is pinned to 0 at
        // the end.
        while (Light.intensity < 1.5f)
        {
            Light.intensity += 0.3f;
            yield return new WaitForSeconds(0.05f);
        }

        while (Light.intensity > 0)
        {
            Light.intensity -= 0.3f;
            yield return new WaitForSeconds(0.05f);
        }

        Light.intensity = 0;
    }
}
