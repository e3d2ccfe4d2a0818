/*
 * Runs one sword strike. It shows one randomly chosen path, zooms the camera out, grows the sword
 * and winds up, then swings it toward the arena centre with a sound and a shake. After that the
 * sword fades, the chosen path's InstaKill hazards are made harmless, the zoom returns to normal
 * and the object destroys itself. Pausing is turned off for the whole strike.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Rendering.Universal;

public class _KillSword : MonoBehaviour
{
    public GameObject[] paths;
    public AudioSource sfx;

    private int randomPath;

    /// <summary>
    /// These are PixelPerfectCamera PPU values: fewer pixels per unit shows more of the world, so
    /// 40 is a wider view than 58. The 58 matches the value Tashiro_core sets in Awake.
    /// </summary>
    private int CameraNormalZoom = 58;
    private int CameraLargerZoom = 40;

    private float CameraNormalY = 0.9780264f;
    private float CameraLargerY = 7f;

    PixelPerfectCamera cameraZoom;
    GameObject cameraContainer;

    void Start()
    {
        cameraContainer = GameObject.Find("/Character/Main Camera");
        if (GameObject.Find("/Character/Main Camera/Component") != null)
            cameraZoom = GameObject.Find("/Character/Main Camera/Component").GetComponent<UnityEngine.Rendering.Universal.PixelPerfectCamera>();

        // The int Range excludes its upper bound, so any path index can be picked.
        randomPath = UnityEngine.Random.Range(0, paths.Length);
        paths[randomPath].SetActive(true);

        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        Config.canPause = false;

        // The int PPU is tweened through a getter and setter, widening the view over 0.3 s.
        DOTween.To(() => cameraZoom.assetsPPU,
                x => cameraZoom.assetsPPU = x,
                CameraLargerZoom,
                0.3f).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.3f);

        // The scale tween runs alongside the wait below; it does not delay the swing.
        transform.DOScale(new Vector3(1f, 1f, 1f), 0.5f).SetEase(Ease.OutBack);

        // The wind-up is shorter once the boss is at 150 HP or less. The swing starts 1.57 s after
        // the zoom begins, or 1.43 s in the later phase.
        if (Tashiro_core.bossHP > 150)
        {
            yield return new WaitForSeconds(1.27f);
        }
        else
        {
            yield return new WaitForSeconds(1.13f);
        }

        // A boss on the right (x > 0) rotates the sword +90°, and one on the left rotates it -90°.
        if (transform.position.x > 0)
        {
            transform.DORotate(new Vector3(0, 0, 90f), 0.35f).SetEase(Ease.InSine);
        }
        else
        {
            transform.DORotate(new Vector3(0, 0, -90), 0.35f).SetEase(Ease.InSine);
        }

        yield return new WaitForSeconds(0.35f);

        sfx.Play();

        //shake
        CameraFollow.ShakeForce = 3;
        CameraFollow.ShakeCamera = true;

        yield return new WaitForSeconds(0.3f);

        transform.Find("boute").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
        transform.Find("manche").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
        transform.Find("stick").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);

        // Removing InstaKill and disabling the colliders makes the path harmless while its sprites
        // fade out.
        Destroy(paths[randomPath].transform.Find("InstaKill").GetComponent<InstaKill>());
        Destroy(paths[randomPath].transform.Find("InstaKill2").GetComponent<InstaKill>());
        paths[randomPath].transform.Find("InstaKill").GetComponent<SpriteRenderer>().DOFade(0, 0.4f);
        paths[randomPath].transform.Find("InstaKill2").GetComponent<SpriteRenderer>().DOFade(0, 0.4f);
        paths[randomPath].transform.Find("InstaKill").GetComponent<BoxCollider2D>().enabled = false;
        paths[randomPath].transform.Find("InstaKill2").GetComponent<BoxCollider2D>().enabled = false;

        DOTween.To(() => cameraZoom.assetsPPU,
                x => cameraZoom.assetsPPU = x,
                CameraNormalZoom,
                0.3f).SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.3f);
        // Pausing comes back once the zoom has returned, 0.2 s before the object is removed.
        Config.canPause = true;
        yield return new WaitForSeconds(0.2f);

        Destroy(this.gameObject);
    }
}
