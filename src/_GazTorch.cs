/*
 * Throws a torch in an arc at the character's position and leaves a burning fire where it lands.
 * Run grows the torch, waits, fixes the target and starts a speed-based DOTween path. The path's
 * completion callback hides the torch, places the fire, starts ExplosionAnim and sets go. Run
 * polls go before clearing Nanofive_core.isAttacking. Anim cycles the fire sprites throughout and
 * needs at least three of them, and the object destroys itself about 9.5 seconds after landing.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using XInputDotNetPure;

public class _GazTorch : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] explosionAnim;
    public AudioSource sfx_throw;
    public AudioSource sfx_boom;
    public AudioSource sfx_burning;
    public GameObject Torch, Fire, Explosion;
    public bool go = false;

    void Start()
    {
        StartCoroutine(Run());
        StartCoroutine(Anim());
    }

    IEnumerator Run()
    {
        Torch.transform.DOScale(new Vector3(1.0f, 1.0f, 1.0f), 0.3f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(1.2f);

        // The target is captured once, after the 1.2 s wind-up, so the torch flies to where the
        // character was then, not to where it moves later.
        Vector2 targetPosition = new Vector2(Config.Character.transform.position.x, Config.Character.transform.position.y);

        // Arc height grows with distance: 12 units away gives 12 / 3 - 2.4 = 1.6, while anything
        // closer than 7.2 units gives 0 and a flat path.
        float curve = (Vector3.Distance(Torch.transform.position, Config.Character.transform.position) / 3) - 2.4f;
        if (curve < 0f) { curve = 0f; }

        Vector3[] waypoints = {
            Torch.transform.position,
            new Vector3((Torch.transform.position.x + targetPosition.x) / 2, Torch.transform.position.y + curve, 0f),
            new Vector3(targetPosition.x, 7f, 0f)
        };

        sfx_throw.Play();

        Torch.transform.Find("Square").transform.DORotate(new Vector3(0f, 0f, 1200f), 1.0f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // SetSpeedBased makes 14 a speed in units per second, so longer throws take longer to
        // land.
        Torch.transform.DOPath(waypoints, 14f, PathType.CatmullRom, PathMode.Ignore).SetEase(Ease.Linear).SetSpeedBased().OnComplete(() => {
            Torch.transform.position = new Vector2(-9999f, -9999f);

            sfx_boom.Play();
            sfx_burning.Play();

            Fire.transform.position = new Vector2(targetPosition.x, 6.0f);
            StartCoroutine(ExplosionAnim());
            go = true;

            Fire.transform.DOMoveY(7f, 0.6f).SetEase(Ease.OutQuad);
        });

        while (!go) { yield return new WaitForFixedUpdate(); }

        // The attack flag is released as soon as the torch lands, while the fire keeps burning for
        // another 9.5 seconds.
        Nanofive_core.isAttacking = false;

        yield return new WaitForSeconds(8.5f);

        Fire.transform.DOScale(new Vector3(0f, 0f, 0f), 1f).SetEase(Ease.OutQuad);
        Fire.transform.DOMoveY(5.5f, 1.0f).SetEase(Ease.OutQuad);

        yield return new WaitForSeconds(1.05f);

        Destroy(gameObject);
    }

    IEnumerator Anim()
    {
        while (true)
        {
            Fire.GetComponent<SpriteRenderer>().sprite = anim[0];
            yield return new WaitForSeconds(0.06f);
            Fire.GetComponent<SpriteRenderer>().sprite = anim[1];
            yield return new WaitForSeconds(0.06f);
            Fire.GetComponent<SpriteRenderer>().sprite = anim[2];
            yield return new WaitForSeconds(0.06f);
        }
    }

    IEnumerator ExplosionAnim()
    {
        Explosion.SetActive(true);
        Explosion.transform.position = new Vector2(Fire.transform.position.x, 8.0f);

        GamePad.SetVibration(PlayerIndex.One, 0.3f, 0.3f);

        // With an empty explosionAnim the loop is skipped, and the vibration stops as soon as it
        // starts.
        for (int i = 0; i < explosionAnim.Length; i++)
        {
            Explosion.GetComponent<SpriteRenderer>().sprite = explosionAnim[i];
            yield return new WaitForSeconds(0.06f);
        }

        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

        yield return new WaitForFixedUpdate();

        Destroy(Explosion);
    }
}
