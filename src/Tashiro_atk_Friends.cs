/*
 * Runs a boss attack in which the boss vanishes, five copies of the _SubCore prefab appear in an
 * arc above the arena and fire one after another, and the boss then reappears at one side. Execute
 * only starts Run, and Run drives the whole timeline with fixed waits. FlashBeam runs alongside
 * Run for each beam and blinks it until the beam is destroyed. The beams are stored in a list in
 * the same order as the shuffled helper list, so the second loop removes each helper's own beam
 * before firing from that helper. The only state shared with other code is the static
 * Tashiro_core.isAttacking flag, which is cleared at the end.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class Tashiro_atk_Friends : MonoBehaviour
{
    /// <summary>
    /// Indexes 0 to 4 are read from this array and from namePlate, so each needs at least five
    /// entries.
    /// </summary>
    public Sprite[] anim;
    public Sprite[] namePlate;
    public GameObject BeamPrefab;
    public GameObject ProjectilePrefab;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Torches;

    void Execute()
    {
        StartCoroutine(Run());
    }

    /// <summary>
    /// Tashiro_core.isAttacking is cleared only at the very end, so the core is blocked for the
    /// whole sequence, about 9 seconds.
    /// </summary>
    IEnumerator Run()
    {
        // The effect is spawned at the boss's current spot before the boss moves. After 0.3 s the
        // boss is parked at (99, 99), outside the arena, while the helpers act.
        var TeleportEffect = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        transform.position = new Vector3(99f, 99f, 0);
        yield return new WaitForSeconds(0.7f);

        // These effects use the same coordinates as the five helpers spawned 0.3 s later: a
        // symmetric arc from (-8, 9) up to (0, 14) and down to (8, 9).
        var TeleportLeft = Instantiate(TeleportPrefab, new Vector2(-8f, 9f), Quaternion.identity);
        var TeleportMidLeft = Instantiate(TeleportPrefab, new Vector2(-5f, 12.5f), Quaternion.identity);
        var TeleportMidCenter = Instantiate(TeleportPrefab, new Vector2(0f, 14f), Quaternion.identity);
        var TeleportMidRight = Instantiate(TeleportPrefab, new Vector2(5f, 12.5f), Quaternion.identity);
        var TeleportRight = Instantiate(TeleportPrefab, new Vector2(8f, 9f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        GameObject Miale = Instantiate(_SubCore, new Vector2(-8f, 9f), Quaternion.identity);
        GameObject Sam = Instantiate(_SubCore, new Vector2(-5f, 12.5f), Quaternion.identity);
        GameObject Milie = Instantiate(_SubCore, new Vector2(0f, 14f), Quaternion.identity);
        GameObject Destroc = Instantiate(_SubCore, new Vector2(5f, 12.5f), Quaternion.identity);
        GameObject Hud = Instantiate(_SubCore, new Vector2(8f, 9f), Quaternion.identity);

        //Miale
        Miale.GetComponent<SpriteRenderer>().sprite = anim[0];
        Miale.GetComponent<_SubCore>().damageable = false;
        Miale.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        Miale.GetComponent<SpriteRenderer>().sortingOrder = 1;

        //Sam
        Sam.GetComponent<SpriteRenderer>().sprite = anim[1];
        Sam.GetComponent<_SubCore>().damageable = false;
        Sam.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];
        Sam.GetComponent<SpriteRenderer>().sortingOrder = 1;

        //Milie
        Milie.GetComponent<SpriteRenderer>().sprite = anim[4];
        Milie.GetComponent<_SubCore>().damageable = false;
        Milie.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[4];
        Milie.GetComponent<SpriteRenderer>().sortingOrder = 1;

        //Destroc
        Destroc.GetComponent<SpriteRenderer>().sprite = anim[2];
        Destroc.GetComponent<_SubCore>().damageable = false;
        Destroc.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[2];
        // Only the two helpers right of centre are flipped, which mirrors the left pair.
        Destroc.GetComponent<SpriteRenderer>().flipX = true;
        Destroc.GetComponent<SpriteRenderer>().sortingOrder = 1;

        //Hud
        Hud.GetComponent<SpriteRenderer>().sprite = anim[3];
        Hud.GetComponent<_SubCore>().damageable = false;
        Hud.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[3];
        Hud.GetComponent<SpriteRenderer>().flipX = true;
        Hud.GetComponent<SpriteRenderer>().sortingOrder = 1;


        GameObject[] friends = { Miale, Sam, Milie, Destroc, Hud };
        //Random order
        List<GameObject> randomOrder = new List<GameObject>(friends);


        // In-place Fisher–Yates shuffle. Random.Range with int arguments excludes its upper bound,
        // so randomIndex lies between i and Count−1 (0 to 4 when i is 0), and an element may swap
        // with itself.
        for (int i = 0; i < randomOrder.Count; i++)
        {
            int randomIndex = Random.Range(i, randomOrder.Count);
            GameObject temp = randomOrder[i];
            randomOrder[i] = randomOrder[randomIndex];
            randomOrder[randomIndex] = temp;
        }

        List<GameObject> activeBeams = new List<GameObject>();

        // Fire beams
        for (int i = 0; i < randomOrder.Count; i++)
        {
            var friend = randomOrder[i];
            // The beam is parented to its helper, so it moves with the helper and is removed if
            // the helper is destroyed. activeBeams[i] stays paired with randomOrder[i].
            GameObject beam = Instantiate(BeamPrefab, friend.transform.position, Quaternion.identity, friend.transform);
            SpriteRenderer beamSprite = beam.GetComponent<SpriteRenderer>();
            beam.SetActive(true);

            activeBeams.Add(beam);
            // Beams start 0.5 s apart. Each FlashBeam would run for 4 s, but the first beam is
            // destroyed about 3.0 s after it appears (created at 1.3 s, destroyed at 4.3 s) and
            // the last about 3.56 s after (created at 3.3 s, destroyed at 6.86 s), so the null
            // checks end every flash early.
            StartCoroutine(FlashBeam(beamSprite));
            yield return new WaitForSeconds(0.5f);
        }

        yield return new WaitForSeconds(0.5f);



        // beams'
        for (int i = 0; i < randomOrder.Count; i++)
        {
            var friend = randomOrder[i];

            // Beams are removed in the same shuffled order they appeared, one every 0.64 s, each
            // just as its helper spawns a projectile at its own position.
            Destroy(activeBeams[i]);



            GameObject projectile= Instantiate(ProjectilePrefab, friend.transform.position, Quaternion.identity);


            Vector2 direction = (Config.Character.transform.position - friend.transform.position).normalized;

            yield return new WaitForSeconds(0.64f);

        }

        yield return new WaitForSeconds(0.5f);

        // The return effects reuse the five arc positions, and the helpers are destroyed 0.3 s
        // later while the effects cover them.
        var TeleportLeftReturn = Instantiate(TeleportPrefab, new Vector2(-8f, 9f), Quaternion.identity);
        var TeleportMidLeftReturn = Instantiate(TeleportPrefab, new Vector2(-5f, 12.5f), Quaternion.identity);
        var TeleportMidCenterReturn = Instantiate(TeleportPrefab, new Vector2(0f, 14f), Quaternion.identity);
        var TeleportMidRightReturn = Instantiate(TeleportPrefab, new Vector2(5f, 12.5f), Quaternion.identity);
        var TeleportRightReturn = Instantiate(TeleportPrefab, new Vector2(8f, 9f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        Destroy(Miale);
        Destroy(Sam);
        Destroy(Milie);
        Destroy(Destroc);
        Destroy(Hud);

        yield return new WaitForSeconds(0.5f);

        //Move Core
        if (Random.Range(0, 2) == 0)
        {
            var Teleport = Instantiate(TeleportPrefab, new Vector3(-9, 8f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            transform.position = new Vector2(-9f, 8f);

        }
        else
        {
            var Teleport = Instantiate(TeleportPrefab, new Vector3(9, 8f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);
            transform.position = new Vector2(9f, 8f);
        }

        yield return new WaitForSeconds(0.12f);

        // Summing every wait gives 1.3 + 2.5 + 0.5 + 3.2 + 0.5 + 0.3 + 0.5 + 0.3 + 0.12 = 9.22 s
        // from the start of Run to this line.
        Tashiro_core.isAttacking = false;
        yield return null;
        
    }

    /// <summary>
    /// Alternates the beam's colour between white and red every 0.1 s for 20 cycles, 4 s in all,
    /// and leaves it white. Unity's overloaded null check turns true once the renderer is
    /// destroyed, which is why it is tested after every wait.
    /// </summary>
    IEnumerator FlashBeam(SpriteRenderer beam)
    {
        const int flashCount = 20;
        for (int i = 0; i < flashCount; i++)
        {
            if (beam == null) yield break;


            beam.color = UnityEngine.Color.white;
            yield return new WaitForSeconds(0.1f);

            if (beam == null) yield break;
            beam.color = UnityEngine.Color.red;
            yield return new WaitForSeconds(0.1f);
        }

        if (beam == null) yield break;

        beam.color = UnityEngine.Color.white;

    }


}
