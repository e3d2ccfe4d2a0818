/*
 * Summons a separate _WatsonCindzy object at a random top edge, keeps it for two seconds, then
 * removes it with a teleport effect and clears Cindzy_core.isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cindzy_atk_WatsonCharge : MonoBehaviour
{
    public GameObject TeleportPrefab;
    public GameObject _WatsonCindzy;

    private void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // This object is moved to the origin, while the summoned object appears at x ±9.
        transform.position = new Vector2(0, 0);

        GameObject Core;

        if (Random.Range(0, 2) == 0)
        {
            // The teleport effect is doubled in scale, and the spawn waits 0.3 s so the effect
            // appears first.
            Instantiate(TeleportPrefab, new Vector2(9, 9), Quaternion.identity).transform.localScale = new Vector3(2, 2, 2);
            yield return new WaitForSeconds(0.3f);
            Core = Instantiate(_WatsonCindzy, new Vector2(9, 9.5f), Quaternion.identity);
        }
        else
        {
            Instantiate(TeleportPrefab, new Vector2(-9, 9), Quaternion.identity).transform.localScale = new Vector3(2, 2, 2);
            yield return new WaitForSeconds(0.3f);
            Core = Instantiate(_WatsonCindzy, new Vector2(-9, 9.5f), Quaternion.identity);
        }

        yield return new WaitForSeconds(2f);

        // Reads the summoned object's current position, so the exit effect follows it if it has
        // moved during the 2 s wait.
        Instantiate(TeleportPrefab, new Vector2(Core.transform.position.x, Core.transform.position.y - 0.5f), Quaternion.identity).transform.localScale = new Vector3(2, 2, 2);
        yield return new WaitForSeconds(0.25f);
        Destroy(Core);
        Cindzy_core.isAttacking = false;
        yield return null;
    }
}
