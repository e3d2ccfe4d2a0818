/*
 * Runs a paired torch attack. This object and a partner spawned from _SubCore take opposite edges,
 * which are chosen at random. Four _Torches instances are then spawned, alternating sides and
 * starting from this object's side. The partner is destroyed before Cindzy_core.isAttacking is
 * cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cindzy_atk_Torches : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] namePlate;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Torches;

    private void Execute()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        // A single draw decides this object's edge, the partner's opposite edge, their flipX
        // values and the starting side of the torches, so those four choices always stay
        // consistent.
        int random = Random.Range(0, 2);
        if (random == 0)
        {
            transform.position = new Vector2(-9, 8);
        }
        else
        {
            transform.position = new Vector2(9, 8);
        }

        // Teleport effects play at both edges whichever side was drawn, because both edges are
        // about to be occupied.
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        GameObject GVirus;
        if (random == 0)
        {
            GVirus = Instantiate(_SubCore, new Vector2(9, 8), Quaternion.identity);
        }
        else
        {
            GVirus = Instantiate(_SubCore, new Vector2(-9, 8), Quaternion.identity);
        }
        GetComponent<SpriteRenderer>().sprite = anim[0];
        GVirus.GetComponent<SpriteRenderer>().sprite = anim[1];
        // With random 0 this object sits at -9 unflipped and the partner at 9 flipped, so the two
        // mirror each other across the arena.
        if (random == 0)
        {
            GetComponent<SpriteRenderer>().flipX = false;
            GVirus.GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = true;
            GVirus.GetComponent<SpriteRenderer>().flipX = false;
        }
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        GVirus.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];

        yield return new WaitForSeconds(0.1f);

        // Torches start on this object's side and alternate, spaced 0.8 s apart, with a 1 s pause
        // after the fourth; for random 0 the order is -9, 9, -9, 9.
        if (random == 0)
        {
            Instantiate(_Torches, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(1f);
        }
        else
        {
            Instantiate(_Torches, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(9, 8), Quaternion.identity);
            yield return new WaitForSeconds(0.8f);
            Instantiate(_Torches, new Vector2(-9, 8), Quaternion.identity);
            yield return new WaitForSeconds(1f);
        }
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        // Only the sprite and name plate are cleared here, because this object is still running
        // the coroutine and is not destroyed.
        GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        Destroy(GVirus);
        // The extra 0.6 s after the partner is destroyed delays the end of the attack, so the
        // whole sequence lasts about 4.7 s.
        yield return new WaitForSeconds(0.6f);
        Cindzy_core.isAttacking = false;
        yield return null;
    }
}
