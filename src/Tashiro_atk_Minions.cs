/*
 * Summons three _Minion objects while the arena's tilemap is swapped under a fading cover. The
 * TilemapFade material fades in over 0.3 s, TilemapScript is switched on, and the cover fades out
 * again. The same steps run in reverse near the end. In between, the boss teleports to (99, 99),
 * and minions appear at x = -9.5, 0 and 9.5, each 0.3 s after a teleport effect at that spot and
 * 1.6 s apart. At the end the boss teleports to a random side.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Tilemaps;


public class Tashiro_atk_Minions : MonoBehaviour
{
    public GameObject TeleportPrefab;
    public GameObject _Minion;
    public GameObject TilemapFade;
    public GameObject TilemapScript;
    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {

        // The zero-length fade sets the cover's alpha to 0 before the object is activated, so the
        // cover starts invisible and then fades in.
        TilemapFade.GetComponent<TilemapRenderer>().material.DOFade(0f, 0f);
        yield return new WaitForFixedUpdate();
        TilemapFade.SetActive(true);
        TilemapFade.GetComponent<TilemapRenderer>().material.DOFade(1f, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // TilemapScript is activated at the moment the 0.3 s fade-in has had its full time.
        TilemapScript.SetActive(true);
        TilemapFade.GetComponent<TilemapRenderer>().material.DOFade(0f, 0.5f);


        var teleport = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        transform.position = new Vector3(99f, 99f, 0);
        yield return new WaitForSeconds(0.5f);


        Instantiate(TeleportPrefab, new Vector3(-9.5f, 14f, 0f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        Instantiate(_Minion, new Vector3(-9.5f, 13.5f, 0), Quaternion.identity);
        yield return new WaitForSeconds(1.3f);
        Instantiate(TeleportPrefab, new Vector3(0, 14f, 0f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        Instantiate(_Minion, new Vector3(0f, 13.5f, 0), Quaternion.identity);
        yield return new WaitForSeconds(1.3f);
        Instantiate(TeleportPrefab, new Vector3(9.5f, 14f, 0f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        Instantiate(_Minion, new Vector3(9.5f, 13.5f, 0), Quaternion.identity);

        // Wait after the last minion: 6 s above 150 HP, 5 s at 150 or below.
        if (Tashiro_core.bossHP > 150) yield return new WaitForSeconds(6f); //ŕyrrkaij czas ataku, im mniej HP bossa tym zostaje mniej czasu na unik
        else yield return new WaitForSeconds(5f);


        TilemapFade.GetComponent<TilemapRenderer>().material.DOFade(1f, 0.5f);
        yield return new WaitForSeconds(0.3f);

        TilemapScript.SetActive(false);
        TilemapFade.GetComponent<TilemapRenderer>().material.DOFade(0f, 0.3f);

        yield return new WaitForSeconds(0.3f);
        TilemapFade.SetActive(false);
        // Random.Range(0, 2) picks 0 or 1 with even odds. flipX is true only at the right-hand
        // spot, as in the other attacks.
        if (Random.Range(0,2) == 0)
        {
            var teleportSpawn = Instantiate(TeleportPrefab, new Vector3(-9, 8f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            transform.position = new Vector3(-9f, 8f, 0);
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            var teleportSpawn = Instantiate(TeleportPrefab, new Vector3(9, 8f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            transform.position = new Vector3(9f, 8f, 0);
            GetComponent<SpriteRenderer>().flipX = true;
        }
        

        Tashiro_core.isAttacking = false;
        yield return null;

    }
}
