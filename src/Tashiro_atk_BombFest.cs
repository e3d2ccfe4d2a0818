/*
 * Drops bombs on the character in two waves and then clears the Tashiro_core attack flag. Run
 * first spawns twelve bombs one at a time at random x near the character's current x. After a
 * short pause it spawns a sweep of ten bombs spaced 1.5 apart, starting on whichever side of x = 0
 * this object is on and crossing toward the other. Every bomb appears at y = 23. From start to
 * flag release the coroutine waits 12 × 0.56 + 0.5 + 9 × 0.08 + 2.55 = 10.49 seconds.
 */
using System.Collections;
using UnityEngine;

public class Tashiro_atk_BombFest : MonoBehaviour
{
    public GameObject Bomb;
    private float destinationX;

    private void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        for (int i = 0; i < 12 ; i++) {
            // The character's x is read again on every pass, so each bomb aims at where the
            // character is at that moment; for x = 4 the range is -1 to 9.
            float randomVar = Random.Range(Config.Character.transform.position.x - 5f, Config.Character.transform.position.x + 5f);

            // Clamping keeps each bomb within -7.5..7.5, so 8.6 from the example above becomes
            // 7.5; rounding then keeps two decimals, so 3.14159 becomes 3.14.
            destinationX = Mathf.Clamp(randomVar, -7.5f, 7.5f);
            destinationX = Mathf.Round(destinationX * 100f) / 100f;

            Instantiate(Bomb, new Vector2(destinationX, 23.0f), Quaternion.identity);

            yield return new WaitForSeconds(0.56f);
        }

        yield return new WaitForSeconds(0.5f);

        // With this object at positive x the sweep runs from 8.0 down to -5.5; otherwise it is
        // mirrored, from -8.0 up to 5.5.
        if(transform.position.x > 0) {

            Instantiate(Bomb, new Vector2(8.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(6.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(5.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(3.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(2.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(0.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-1.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-2.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-4.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-5.5f, 23.0f), Quaternion.identity);
        } else {

            Instantiate(Bomb, new Vector2(-8.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-6.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-5.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-3.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-2.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(-0.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(1.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(2.5f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(4.0f, 23.0f), Quaternion.identity);
            yield return new WaitForSeconds(0.08f);

            Instantiate(Bomb, new Vector2(5.5f, 23.0f), Quaternion.identity);
        }

        // Tashiro_core.isAttacking stays true until 2.55 seconds after the last sweep bomb is
        // spawned.
        yield return new WaitForSeconds(2.55f);

        Tashiro_core.isAttacking = false;

        yield return null;
    }
}
