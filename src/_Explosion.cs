/*
 * Plays one explosion as soon as it starts: sound, camera shake, a flash at 0.77 alpha fading over
 * 1s, and a sprite animation with falling pad rumble. It then destroys itself after 2s. The
 * collider is switched off from frame 11, so the explosion only hurts during its early frames.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using XInputDotNetPure;

public class _Explosion : MonoBehaviour
{
    public GameObject Explosion;
    public AudioSource Explosion_sfx;
    public Sprite[] lightAnim;
    public Sprite[] explosionAnim;
    // Use this for initialization
    void Start()
    {

        StartCoroutine(BadabimBadaboom());
    }

    IEnumerator BadabimBadaboom()
    {
        Explosion_sfx.Play();
        CameraFollow.ShakeForce = 4;
        CameraFollow.ShakeCamera = true;
        Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.77f);
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(0f, 1f)
            .SetEase(Ease.Linear);
        GamePad.SetVibration(PlayerIndex.One, 1f, 1f);
        // Each frame is held for two physics steps. Rumble drops to 0.5, 0.25 and 0.1 at frames
        // 10, 15 and 20 and is cleared after the last frame.
        for (int i = 1; i < explosionAnim.Length; i++)
        {
            if (i == 10){ GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f); }
            if (i == 15) { GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f); }
            if (i == 20) { GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f); }
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];

            if(i > 10)
            {
                Explosion.GetComponent<BoxCollider2D>().enabled = false;
            }
        }
        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);

    }
}
