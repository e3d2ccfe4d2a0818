using System.Collections;
using UnityEngine;

public class Tashiro_atk_KillSword : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject _KillSword;
    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];
        // Tashiro_core.farther stays true for 1.85 or 1.95 seconds, depending on HP.
        Tashiro_core.farther = true;
        // The sword spawns on the boss's own side, at x = ±9.
        if (transform.position.x > 0)
        {
            Instantiate(_KillSword, new Vector3(9f, 7.5f, 0), Quaternion.identity);            
        }
        else
        {
            Instantiate(_KillSword, new Vector3(-9f, 7.5f, 0), Quaternion.identity);
        }

        // Lower boss HP leaves less time to dodge: at 150 or below the wait drops from 1.35 to
        // 1.25 seconds.
        if (Tashiro_core.bossHP > 150) yield return new WaitForSeconds(1.35f); //ŕyrrkaij czas ataku, im mniej HP bossa tym zostaje mniej czasu na unik
        else yield return new WaitForSeconds(1.25f);
        yield return new WaitForSeconds(0.6f);
        Tashiro_core.farther = false;
        yield return new WaitForSeconds(0.4f);
        Tashiro_core.isAttacking = false;
        yield return null;
    }
}
