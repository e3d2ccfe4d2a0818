/*
 * Runs a two-phase icicle attack whose sides all follow one coin flip stored in random. This
 * object teleports to x = -9 or 9, shows its sprite and name plate, then drops nine icicles from
 * that side every 0.5 s. A sub-core is spawned at (99,10), moved to the opposite side, and this
 * object hides and moves to x = 99. The sub-core then drops nine icicles from its side before it
 * is teleported out and destroyed, and Cindzy_core.isAttacking is cleared.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Cindzy_atk_Icicle : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] namePlate;

    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Icicle;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        int random = UnityEngine.Random.Range(0, 2);
        if (random == 0)
        {
            transform.position = new Vector2(-9, 8);
            Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        }
        else
        {
            transform.position = new Vector2(9, 8);
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
        }

        yield return new WaitForSeconds(0.3f);

        GetComponent<SpriteRenderer>().sprite = anim[0];
        if (random == 0)
            GetComponent<SpriteRenderer>().flipX = false;
        else
            GetComponent<SpriteRenderer>().flipX = true;

        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        yield return new WaitForSeconds(0.5f);

        float posX = -9f;
        if (random != 0)
            posX = 9f;

        for (int i = 0; i < 9; i++) // 0.5초 단일 공격
        {
            // The int overload excludes the maximum, so height is 8, 9 or 10.
            float height = UnityEngine.Random.Range(8, 11);
            Instantiate(_Icicle, new Vector2(posX, height), Quaternion.identity);
            yield return new WaitForSeconds(0.5f);
        }

        // The spawn point is replaced at once by the opposite side's position below.
        GameObject Rockdet = Instantiate(_SubCore, new Vector2(99, 10), Quaternion.identity);
        if (random == 0)
            Rockdet.transform.position = new Vector2(9, 8);
        else
            Rockdet.transform.position = new Vector2(-9, 8);

        // Effects appear on both sides at y 7.5, since this object is still at y 8.
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);

        yield return new WaitForSeconds(0.3f);
        GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        // y stays 8, so the later effect offset still gives 7.5.
        transform.position = new Vector2(99, 8);

        Rockdet.GetComponent<SpriteRenderer>().sprite = anim[1];
        if (random == 0)
            Rockdet.GetComponent<SpriteRenderer>().flipX = true;
        else
            Rockdet.GetComponent<SpriteRenderer>().flipX = false;

        Rockdet.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];
        Rockdet.transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        yield return new WaitForSeconds(0.5f);

        // The second phase fires from the opposite side to the first.
        posX = 9f;
        if (random != 0)
            posX = -9f;

        for (int i = 0; i < 9; i++) // 0.5초 단일 공격
        {
            float height = UnityEngine.Random.Range(8, 11);
            Instantiate(_Icicle, new Vector2(posX, height), Quaternion.identity);
            yield return new WaitForSeconds(0.5f);
        }

        // This effect marks the sub-core's side before it is destroyed.
        if (random == 0)
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
        else
            Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        Destroy(Rockdet);
        Cindzy_core.isAttacking = false;
        yield return null;
    }
}
