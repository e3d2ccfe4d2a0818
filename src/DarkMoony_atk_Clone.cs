/*
 * Runs a boss attack in four stages. The boss teleports away, and six stationary copies appear at
 * fixed points around the top of the arena. In a random order, each copy charges a flashing beam,
 * then fires a projectile in that same order. The copies are removed, and the boss reappears at
 * one of two side positions. Execute starts Run, which drives every stage with timed waits, starts
 * FlashBeam for each beam, and at the end clears the shared DarkMoony_core.isAttacking flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DarkMoony_atk_Clone : MonoBehaviour
{
    public Sprite[] anim;
    public GameObject BeamPrefab;
    public GameObject ProjectilePrefab;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;

    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // The teleport effect plays at the boss's spot, and 0.3 s later the boss is moved to (99,
        // 99), which takes it off the arena while the copies act.
        Instantiate(TeleportPrefab, new Vector3(transform.position.x, transform.position.y, 0f), Quaternion.identity);
        yield return new WaitForSeconds(.3f);
        transform.position = new Vector3(99f, 99f, 0f);
        yield return new WaitForSeconds(.7f);
        // These six positions match the six copy spawn points below and the six teleport effects
        // near the end, so an effect plays wherever a copy appears or vanishes; changing one set
        // means changing all three.
        Instantiate(TeleportPrefab, new Vector2(-8f, 8f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(-8f,11f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(-4f, 14f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(4, 14f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(8f, 11f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(8f, 8f), Quaternion.identity);
        yield return new WaitForSeconds(.3f);
        GameObject Miale = Instantiate(_SubCore, new Vector2(-8f,8f), Quaternion.identity);
        GameObject Sam = Instantiate(_SubCore, new Vector2(-8f, 11f), Quaternion.identity);
        GameObject Milie = Instantiate(_SubCore, new Vector2(-4, 14f), Quaternion.identity);
        GameObject Bla = Instantiate(_SubCore, new Vector2(4, 14f), Quaternion.identity);
        GameObject Destroc = Instantiate(_SubCore, new Vector2(8f, 11f), Quaternion.identity);
        GameObject Hud = Instantiate(_SubCore, new Vector2(8f, 8f), Quaternion.identity);
        // Each copy is made non-damageable, shows the first sprite in front at sorting order 1 and
        // loses its child named Name; if the prefab has no such child, Find returns null and
        // reading .gameObject throws.
        Miale.GetComponent<SpriteRenderer>().sprite = anim[0];
        Miale.GetComponent<_SubCore>().damageable = false;
        Miale.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Miale.transform.Find("Name").gameObject);

        Sam.GetComponent<SpriteRenderer>().sprite = anim[0];
        Sam.GetComponent<_SubCore>().damageable = false;
        Sam.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Sam.transform.Find("Name").gameObject);

        Milie.GetComponent<SpriteRenderer>().sprite = anim[0];
        Milie.GetComponent<_SubCore>().damageable = false;
        Milie.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Milie.transform.Find("Name").gameObject);

        Bla.GetComponent<SpriteRenderer>().sprite = anim[0];
        Bla.GetComponent<_SubCore>().damageable = false;
        Bla.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Bla.transform.Find("Name").gameObject);

        Destroc.GetComponent<SpriteRenderer>().sprite = anim[0];
        Destroc.GetComponent<_SubCore>().damageable = false;
        // Only the two copies on the right side, at x = 8, are flipped horizontally.
        Destroc.GetComponent<SpriteRenderer>().flipX = true;
        Destroc.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Destroc.transform.Find("Name").gameObject);

        Hud.GetComponent<SpriteRenderer>().sprite = anim[0];
        Hud.GetComponent<_SubCore>().damageable = false;
        Hud.GetComponent<SpriteRenderer>().flipX = true;
        Hud.GetComponent<SpriteRenderer>().sortingOrder = 1;
        Destroy(Hud.transform.Find("Name").gameObject);

        // This array order differs from spawn order, but the shuffle below makes the starting
        // order irrelevant.
        GameObject[] clones = { Miale, Sam, Milie, Destroc, Hud, Bla };

        // Shuffle the clones to create a random order for shooting
        List<GameObject> randomOrder = new List<GameObject>(clones);
        for (int i = 0; i < randomOrder.Count; i++)
        {
            // Integer Random.Range excludes the upper bound, so step i swaps in an element from
            // positions i through Count-1, a Fisher-Yates shuffle where every ordering can occur.
            int randomIndex = Random.Range(i, randomOrder.Count);
            GameObject temp = randomOrder[i];
            randomOrder[i] = randomOrder[randomIndex];
            randomOrder[randomIndex] = temp;
        }

        List<GameObject> activeBeams = new List<GameObject>();

        for (int i = 0; i < randomOrder.Count; i++)
        {
            GameObject clone = randomOrder[i];

            // The beam is parented to its copy so it stays on it, and activeBeams keeps the same
            // index as randomOrder; the projectile loop relies on that to destroy the matching
            // beam.
            GameObject beam = Instantiate(BeamPrefab, clone.transform.position, Quaternion.identity, clone.transform);
            SpriteRenderer beamRenderer = beam.GetComponent<SpriteRenderer>();

            beam.SetActive(true);
            activeBeams.Add(beam);

            // FlashBeam runs on its own for 4 s (20 cycles of 0.2 s), so later beams overlap
            // earlier ones. The first beam is destroyed at about 3.5 s (six 0.5 s waits plus 0.5
            // s), before its flashing ends.
            StartCoroutine(FlashBeam(beamRenderer)); // Flash White <-> Red

            yield return new WaitForSeconds(.5f); // delay before next clone fires
        }

        yield return new WaitForSeconds(.5f); // wait after all flashes before projectiles

        // Shoot projectiles and destroy beams in same order
        for (int i = 0; i < randomOrder.Count; i++)
        {
            GameObject clone = randomOrder[i];

            // Destroy corresponding beam
            Destroy(activeBeams[i]);

            // Projectiles are spawned at each copy's position 0.64 s apart; the copies still exist
            // here because they are only destroyed after this loop.
            GameObject projectile = Instantiate(ProjectilePrefab, clone.transform.position, Quaternion.identity);
            Vector3 direction = (Config.Character.transform.position - clone.transform.position).normalized;


            yield return new WaitForSeconds(.64f); // delay before next projectile
        }

        // End of attack
        yield return new WaitForSeconds(.5f);

        Instantiate(TeleportPrefab, new Vector2(-8f, 8f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(-8f, 11f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(-4f, 14f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(4, 14f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(8f, 11f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(8f, 8f), Quaternion.identity);
        yield return new WaitForSeconds(.3f);
        // Copies are destroyed 0.3 s after the teleport effects, the same delay used when they
        // appeared.
        Destroy(Miale);
        Destroy(Sam);
        Destroy(Milie);
        Destroy(Bla);
        Destroy(Destroc);
        Destroy(Hud);

        yield return new WaitForSeconds(.5f);
        // Random.Range(0, 2) returns 0 or 1, so the boss returns to the left (x = -9) or right (x
        // = 9) side with equal chance, at height 7.75.
        if(Random.Range(0, 2) == 0)
        {
            Instantiate(TeleportPrefab, new Vector3(-9f, 7.75f, 0), Quaternion.identity);
            yield return new WaitForSeconds(.3f);
            transform.position = new Vector2(-9f, 7.75f);
        }
        else
        {
            Instantiate(TeleportPrefab, new Vector3(9f, 7.75f, 0), Quaternion.identity);
            yield return new WaitForSeconds(.3f);
            transform.position = new Vector2(9f, 7.75f);
        }

        yield return new WaitForSeconds(.12f);

        // Clearing this shared flag signals the end of the attack; the waits before it add up to
        // about 10.4 s (1.3 + 3.0 + 0.5 + 3.84 + 0.5 + 0.3 + 0.5 + 0.3 + 0.12).
        DarkMoony_core.isAttacking = false;
        yield return null;
    }

    /// <summary>
    /// Alternates the beam between white and red every 0.1 s for 20 cycles, then leaves it white.
    /// The null checks stop it once the SpriteRenderer is destroyed, because Unity's equality
    /// operator treats destroyed objects as null.
    /// </summary>
    private IEnumerator FlashBeam(SpriteRenderer beam)
    {
        int flashCount = 20;

        for (int i = 0; i < flashCount; i++)
        {
            if (beam == null) yield break;
            beam.color = Color.white;
            yield return new WaitForSeconds(0.1f);

            if (beam == null) yield break;
            beam.color = Color.red;
            yield return new WaitForSeconds(.1f);
        }

        if (beam == null) yield break;
        beam.color = Color.white;
    }
}
