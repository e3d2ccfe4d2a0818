/*
 * Plays a boss attack that first signals a random sequence of three blasts with a glowing cast,
 * then detonates them in the same order, and finally removes itself. Start launches the one
 * coroutine. It picks one row of bangPatterns and walks that row twice: the first pass shows the
 * cues, the second fires the explosions. A BigBang uses the central Explosion object and its
 * collider, while a DoubleBang uses the two side objects. Camera shake is triggered through
 * CameraFollow's static fields, and rumble goes to the first XInput pad.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using XInputDotNetPure;

public class _BigBangz : MonoBehaviour
{

    public GameObject Cast;
    public GameObject Explosion;
    public GameObject ExplosionSideLeft;
    public GameObject ExplosionSideRight;
    public AudioSource Explosion_sfx;
    public AudioSource CastON_sfx;
    public AudioSource CastOFF_sfx;
    public Sprite[] lightAnim;
    public Sprite[] explosionAnim;

    void Start()
    {
        StartCoroutine(BadabimBadaboom());
    }

    /// <summary>
    /// BigBang selects the centre explosion and the darker cast tint; DoubleBang selects the paired
    /// side explosions and the white tint.
    /// </summary>
    public enum BangType { BigBang, DoubleBang }

    /// <summary>
    /// Each row is one attack, and every row holds three entries, so an attack is always three cues
    /// followed by three blasts.
    /// </summary>
    public BangType[][] bangPatterns = new BangType[][] {
        new BangType[] { BangType.BigBang, BangType.DoubleBang, BangType.BigBang },
        new BangType[] { BangType.DoubleBang, BangType.BigBang, BangType.DoubleBang },
        new BangType[] { BangType.DoubleBang, BangType.DoubleBang, BangType.BigBang },
        new BangType[] { BangType.BigBang, BangType.BigBang, BangType.DoubleBang }
    };

    IEnumerator BadabimBadaboom()
    {
        // The int overload of Random.Range excludes the upper bound, so index runs from 0 to 3 and
        // any of the four rows can be picked.
        int index = Random.Range(0, bangPatterns.Length);
        BangType[] selectedPattern = bangPatterns[index];

        foreach (var type in selectedPattern)
        {
            // Stop and Clear before Play restart the burst from empty, so particles from the
            // previous cue don't carry over into this one.
            Cast.GetComponent<ParticleSystem>().Stop();
            Cast.GetComponent<ParticleSystem>().Clear();
            Cast.GetComponent<ParticleSystem>().Play();

            if (type == BangType.BigBang)
            {
                // lightAnim[0] with the dark particle tint signals a coming centre blast;
                // lightAnim[1] with white signals a side pair.
                Cast.GetComponent<SpriteRenderer>().sprite = lightAnim[0];
                Cast.GetComponent<ParticleSystem>().startColor = new Color(0.22f, 0.25f, 0.25f, 1f);
            }
            else
            {
                Cast.GetComponent<SpriteRenderer>().sprite = lightAnim[1];
                Cast.GetComponent<ParticleSystem>().startColor = new Color(1f, 1f, 1f, 1f);
            }

            CastON_sfx.Play();
            // Each cue grows over 0.3s, holds until 0.5s, shrinks over 0.3s and then waits 0.32s,
            // so one cue takes 0.82s and three cues take about 2.46s before the first blast.
            Cast.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.3f)
                .SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(0.5f);
            Cast.transform.DOScale(new Vector3(0f, 0f, 1f), 0.3f)
                .SetEase(Ease.InOutBack);
            yield return new WaitForSeconds(0.32f);
        }

        foreach (var bang in selectedPattern)
        {
            Explosion_sfx.Play();
            CameraFollow.ShakeForce = 4;
            CameraFollow.ShakeCamera = true;

            // Turning on one kind's colliders and off the other's keeps the centre hitbox from
            // staying live when a side blast follows a centre blast.
            if (bang == BangType.BigBang)
            {
                Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
                Explosion.SetActive(true);
                Explosion.GetComponent<BoxCollider2D>().enabled = true;
                ExplosionSideLeft.GetComponent<BoxCollider2D>().enabled = false;
                ExplosionSideRight.GetComponent<BoxCollider2D>().enabled = false;
            }
            else
            {
                ExplosionSideLeft.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
                ExplosionSideRight.GetComponent<SpriteRenderer>().sprite = explosionAnim[0];
                ExplosionSideLeft.SetActive(true);
                ExplosionSideRight.SetActive(true);
                Explosion.GetComponent<BoxCollider2D>().enabled = false;
                ExplosionSideLeft.GetComponent<BoxCollider2D>().enabled = true;
                ExplosionSideRight.GetComponent<BoxCollider2D>().enabled = true;
            }

            // The flash is found again by its root path and starts at 0.55 alpha, then fades out
            // over 1s.
            GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0.55f);
            GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(0f, 1f)
                .SetEase(Ease.Linear);
            GamePad.SetVibration(PlayerIndex.One, 1f, 1f);

            // Each frame is held for two physics steps. Rumble drops to 0.5 at frame 10, 0.25 at
            // 15 and 0.1 at 20, but only if explosionAnim has that many sprites; the next blast
            // resets it to full.
            for (int i = 1; i < explosionAnim.Length; i++)
            {
                if (i == 10) GamePad.SetVibration(PlayerIndex.One, 0.5f, 0.5f);
                if (i == 15) GamePad.SetVibration(PlayerIndex.One, 0.25f, 0.25f);
                if (i == 20) GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f);

                yield return new WaitForFixedUpdate();
                yield return new WaitForFixedUpdate();

                if (bang == BangType.BigBang)
                {
                    Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
                }
                else
                {
                    ExplosionSideLeft.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
                    ExplosionSideRight.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
                }

                // From frame 11 on the hitboxes are off, so damage can only land while frames 0 to
                // 10 are shown.
                if (i > 10)
                {
                    Explosion.GetComponent<BoxCollider2D>().enabled = false;
                    ExplosionSideLeft.GetComponent<BoxCollider2D>().enabled = false;
                    ExplosionSideRight.GetComponent<BoxCollider2D>().enabled = false;
                }
            }
        }

        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
        CastOFF_sfx.Play();
        Cast.transform.DOScale(new Vector3(0f, 0f, 1f), 0.45f)
            .SetEase(Ease.InOutBack);

        // The 2s wait lets the 0.45s shrink and the sounds play out before the whole attack object
        // is destroyed.
        yield return new WaitForSeconds(2f);
        Destroy(gameObject);
    }
}
