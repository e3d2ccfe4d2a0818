/*
 * Plays a single double blast. A cast grows for 0.95s as a warning, then two explosion objects
 * animate in step with camera shake, a screen flash and pad rumble, and the object removes itself.
 * Start launches the one coroutine that holds the whole timeline.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using XInputDotNetPure;

public class _DoubleBangz : MonoBehaviour
{

    public GameObject Cast;
    public GameObject Explosion;
    public GameObject Explosion2;
	public AudioSource Explosion_sfx;
	public AudioSource CastON_sfx;
	public AudioSource CastOFF_sfx;
    public Sprite[] lightAnim;
	public Sprite[] explosionAnim;
    // Use this for initialization
    void Start()
    {

        StartCoroutine(BadabimBadaboom());
    }

    IEnumerator BadabimBadaboom()
    {
		CastON_sfx.Play();
        // Only lightAnim[1] is used as the cast sprite here.
        Cast.GetComponent<SpriteRenderer>().sprite = lightAnim[1];
		Cast.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.3f)
            .SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.95f);
        Explosion_sfx.Play();
        CameraFollow.ShakeForce = 4;
        CameraFollow.ShakeCamera = true;
         Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
         Explosion2.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
         Explosion.SetActive(true);
         Explosion2.SetActive(true);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.55f);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(0f, 1f)
            .SetEase(Ease.Linear);
        GamePad.SetVibration(PlayerIndex.One, 1f, 1f);
        // Both explosions share each frame, and each frame is held for two physics steps. Rumble
        // steps down at frames 10, 15 and 20 if the array is that long.
        for (int i = 1; i < explosionAnim.Length; i++)
        {
            if (i == 10) { GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f); }
            if (i == 15) { GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f); }
            if (i == 20) { GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f); }
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
            Explosion2.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];


            // The colliders go off from frame 11, which limits the hit window to frames 0 to 10.
            if (i > 10)
            {
                Explosion.GetComponent<BoxCollider2D>().enabled = false;
                Explosion2.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
		CastOFF_sfx.Play();
		Cast.transform.DOScale(new Vector3(0f, 0f, 1f), 0.45f)
            .SetEase(Ease.InOutBack);
        // The 3.4s wait covers the 0.45s shrink before the object is destroyed.
        yield return new WaitForSeconds(3.4f);
        Destroy(gameObject);

    }
}
