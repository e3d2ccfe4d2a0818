/*
 * Drives a boss that stays pinned left of the camera, eases vertically toward the character, and
 * loops a charge-and-laser attack. Start launches a one-off floor drop and the attack cycle. The
 * cycle sets isCharging and isShooting. Update reads them to freeze tracking, and FixedUpdate
 * reads them to pick the sprite. Clearing bossIsAlive ends the cycle at its next check, stops
 * movement and shows moveset[4].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DarkMoony : MonoBehaviour
{
    public GameObject[] floors;
    public GameObject chargeCircle;
    public GameObject laser;

    public Sprite[] moveset;

    public AudioSource sfx;

    public float lastY;
    /// <summary>
    /// Smoothed vertical position. The boss's y is taken from this rather than from the character
    /// directly.
    /// </summary>
    private float cachedY;
    public bool isCharging;
    public bool isShooting;
    public bool bossIsAlive = true;

    void Start()
    {
        cachedY = transform.position.y;
        StartCoroutine(FallingFloor());
        StartCoroutine(ChargeAndShoot());
    }

    void FixedUpdate()
    {
        if (!bossIsAlive)
        {
            GetComponent<SpriteRenderer>().sprite = moveset[4];
            return;
        }

        if (isCharging)
        {
            GetComponent<SpriteRenderer>().sprite = moveset[1];
            return;
        }

        if (isShooting)
        {
            GetComponent<SpriteRenderer>().sprite = moveset[1];
            return;
        }


        // lastY only moves once the boss drifts more than 0.05 from it, so tiny lerp steps don't
        // flicker the sprite. With lastY at 2.0, the descending sprite appears only below 1.95.
        if (transform.position.y < lastY - 0.05f)
        {
            GetComponent<SpriteRenderer>().sprite = moveset[3];
            lastY = transform.position.y;
            return;
        }

        if (transform.position.y > lastY + 0.05f)
        {
            GetComponent<SpriteRenderer>().sprite = moveset[4];
            lastY = transform.position.y;
        }
    }

    void Update()
    {
        if (!bossIsAlive) return;
        if (GameObject.Find("/Character/Main Camera") == null) return;

        Transform camTransform = GameObject.Find("/Character/Main Camera").transform;
        Transform charTransform = Config.Character.transform;

        float fixedX = camTransform.position.x - 9f;
        float followSpeed = 1.9f;

        // Each frame closes followSpeed*deltaTime of the gap, about 3% at 60 fps. Tracking freezes
        // while charging or shooting, so the laser leaves from a fixed height.
        if (!isCharging && !isShooting)
        {
            cachedY = Mathf.Lerp(cachedY, charTransform.position.y, followSpeed * Time.deltaTime);
        }

        transform.position = new Vector3(fixedX, cachedY, transform.position.z);
    }

    IEnumerator FallingFloor()
    {
        yield return new WaitForSeconds(0.3f);
        for(int i = 0; i < floors.Length; i ++)
        {
            // Floor i starts falling at 0.3 + i*0.15 s (the fourth floor at 0.75 s) and drops 15
            // units over 1.5 s.
            floors[i].transform.DOMoveY(floors[i].transform.position.y - 15, 1.5f).SetEase(Ease.InSine).SetDelay(i * 0.15f);
        }
    }

    IEnumerator ChargeAndShoot()
    {
        while (bossIsAlive)
        {
            yield return new WaitForSeconds(4f);
            isCharging = true;
            if (!bossIsAlive) yield break;
            StartCoroutine(BuildCharge());
            // Waits slightly longer than BuildCharge's flicker, 25 loops of 0.04 s = 1.0 s, so the
            // shot follows the charge.
            yield return new WaitForSeconds(1.02f);
            isShooting = true;
            isCharging = false;
            if (!bossIsAlive) yield break;
            chargeCircle.transform.GetComponent<SpriteRenderer>().DOFade(1f, 0.1f);
            // The laser spawns 1 unit right of and 0.3 below the boss's pivot.
            Instantiate(laser, new Vector3(transform.position.x + 1, transform.position.y - 0.3f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.6f);
            if (!bossIsAlive) yield break;
            isShooting = false;
            chargeCircle.transform.GetComponent<SpriteRenderer>().DOFade(0f, 0.1f);
        }
    }

    IEnumerator BuildCharge()
    {
        if (!bossIsAlive)
        {
            yield break;
        }
        sfx.Play();
        chargeCircle.transform.GetComponent<SpriteRenderer>()
        .DOFade(1f, 0.04f).SetLoops(25, LoopType.Yoyo).OnComplete(() => {
        // Full opacity is not restored if the boss died during the flicker.
        if(bossIsAlive == false) return;
        chargeCircle.transform.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);});
        yield return null;
    }
}
