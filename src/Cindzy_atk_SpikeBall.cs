/*
 * Runs a chasing spike-ball attack. Run teleports the object to a random edge and sets the running
 * flag. While the flag is set, FixedUpdate steers the object along x toward the player, and
 * Animate cycles the sprite frames. After six seconds Run lowers the flag, stops the body, hides
 * the object and clears Cindzy_core.isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cindzy_atk_SpikeBall : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite namePlate;
    public GameObject TeleportPrefab;
    private float speed = 4;
    /// <summary>
    /// Holds the sign of the horizontal velocity, +1 or -1; FixedUpdate flips it.
    /// </summary>
    public int direction = 1;
    /// <summary>
    /// Shared by Run, FixedUpdate and Animate; setting it false stops the chase and ends the
    /// animation loop.
    /// </summary>
    private bool running;

    private void Execute()
    {
        StartCoroutine(Run());
    }

    void FixedUpdate()
    {
        if (running)
        {
            // Direction only flips once the object is more than 4 units past the player, so it
            // overshoots and patrols back and forth; for example, with the player at 0 and the
            // ball at 5, it moves left at 4 units/s until x drops below -4.
            if (transform.position.x > Config.Character.transform.position.x + 4)
            {
                direction = -1;
                GetComponent<SpriteRenderer>().flipX = true;
            }
            else if (transform.position.x < Config.Character.transform.position.x - 4)
            {
                direction = 1;
                GetComponent<SpriteRenderer>().flipX = false;
            }
            // Velocity is reassigned every physics step, so it stays at exactly 4 units/s along x.
            GetComponent<Rigidbody2D>().linearVelocity = new Vector2(direction * speed, 0);

            // Left Right Wall Colider
            if (transform.position.x > 9)
            {
                // Clamps x to [-9, 9] by moving the position directly; the velocity is left
                // unchanged and is set again on the next step.
                transform.position = new Vector2(9, transform.position.y);
            }
            else if (transform.position.x < -9)
            {
                transform.position = new Vector2(-9, transform.position.y);
            }
        }
    }

    IEnumerator Run()
    {
        // Random.Range with integer bounds excludes the upper bound, so each side is chosen with
        // equal odds.
        if (Random.Range(0, 2) == 0)
        {
            transform.position = new Vector2(9, 8);
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
            GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            transform.position = new Vector2(-9, 8);
            Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
            GetComponent<SpriteRenderer>().flipX = false;
        }
        yield return new WaitForSeconds(0.3f);
        // Must be set before Animate starts, or its while loop would exit at once.
        running = true;
        StartCoroutine(Animate());
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate;
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        transform.Find("SpikeBall").gameObject.transform.localPosition = new Vector3(0, -0.5f, 0);
        transform.Find("SpikeBall").gameObject.transform.DOScale(new Vector3(1, 1, 1), 0.4f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(6);
        transform.Find("SpikeBall").gameObject.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InOutBack);
        yield return new WaitForSeconds(0.4f);
        // Lowered only after the 0.4 s shrink, so the chase continues while the spike ball scales
        // away.
        running = false;
        // Needed because FixedUpdate no longer writes velocity once running is false, and the body
        // would otherwise keep drifting.
        GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Instantiate(TeleportPrefab, new Vector2(transform.position.x, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        Cindzy_core.isAttacking = false;
        yield return null;
    }
    IEnumerator Animate()
    {
        while (running)
        {
            for (int i = 0; i < anim.Length; i++)
            {
                // Checked inside the frame loop so animation stops within one 0.05 s frame instead
                // of finishing the cycle.
                if (!running) break;
                GetComponent<SpriteRenderer>().sprite = anim[i];
                yield return new WaitForSeconds(0.05f);
            }
        }
    }
}
