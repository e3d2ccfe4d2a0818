/*
 * Runs a boss attack that places a fan object at the boss's x and then fires plasma projectiles
 * from that column. DarkMoony_core.bossHP sets how many are fired, and DarkMoony_core.isAttacking
 * is cleared when done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class DarkMoony_atk_PlasmaFan : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject _Fan;
    public GameObject _Projectile;

    float speed;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        GetComponent<SpriteRenderer>().sprite = anim[0];
        yield return new WaitForSeconds(0.5f);
        Instantiate(_Fan, new Vector2(transform.position.x, 7.75f), Quaternion.identity);

        // Above 150 HP two projectiles fire; at 150 or less three fire with shorter gaps. Both
        // branches last 8.1 s in total (0.5 + 2.75 + 1.65 + 3.2 versus 0.5 + 2.6 + 1.5 + 1.5 + 2).
        // The boss's x is read anew at each spawn.
        if(DarkMoony_core.bossHP > 150)
        {
            yield return new WaitForSeconds(2.75f);
            Instantiate(_Projectile, new Vector2(transform.position.x, 7.75f), Quaternion.identity);
            yield return new WaitForSeconds(1.65f);
            Instantiate(_Projectile, new Vector2(transform.position.x, 7.75f), Quaternion.identity);
            yield return new WaitForSeconds(3.2f);
        }
        else
        {
            yield return new WaitForSeconds(2.6f);
            Instantiate(_Projectile, new Vector2(transform.position.x, 7.75f), Quaternion.identity);
            yield return new WaitForSeconds(1.5f);
            Instantiate(_Projectile, new Vector2(transform.position.x, 7.75f), Quaternion.identity);
            yield return new WaitForSeconds(1.5f);
            Instantiate(_Projectile, new Vector2(transform.position.x, 7.75f), Quaternion.identity);
            yield return new WaitForSeconds(2f);
        }
        
        

        DarkMoony_core.isAttacking = false;
        yield return null;
    }
}
