/*
 * Runs a two-sword attack. It picks one of two path layouts, mirrored by which side of x = 0 the
 * Boss object stands on, and grows the preparation sprites. These are then swapped for spinning
 * swords that sweep along Catmull-Rom paths across the arena. Each sword is then aimed at
 * Config.Character and flown straight, the second 1.05 s after the first, and the object destroys
 * itself 2 s after the second throw.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using XInputDotNetPure;

public class _DoubleZigZag : MonoBehaviour
{
    public GameObject Sword1, Sword2;
    public GameObject Preparation1, Preparation2;
    Vector3[] Sword1Pos, Sword2Pos;
    public AudioSource spin_sfx, throw_sfx;

    void Start()
    {
        StartCoroutine(ZipZapZipZap());
    }

    IEnumerator ZipZapZipZap()
    {
        // animation depend sur la pos x du boss
        int swordsMode = Random.Range(0, 2);
        // With the boss on the left, the paths run left to right, away from it; the else branch
        // mirrors every x.
        if (GameObject.Find("/Boss").transform.position.x < 0)
        {
            // sword1Pos suit une trajectoire, sword2Pos suit une trajectoire inverse
            if (swordsMode == 0)
            {
                Sword1Pos = new Vector3[] { new Vector3(-5, 5, 0), new Vector3(-1, 11, 0), new Vector3(3, 5, 0), new Vector3(7, 11, 0) };
                Sword2Pos = new Vector3[] { new Vector3(-5, 11, 0), new Vector3(-1, 5, 0), new Vector3(3, 11, 0), new Vector3(7, 5, 0) };
            }
            else
            {
                Sword1Pos = new Vector3[] { new Vector3(-7, 8, 0), new Vector3(-3, 5, 0), new Vector3(1, 11, 0), new Vector3(5, 5, 0) };
                Sword2Pos = new Vector3[] { new Vector3(-7, 8, 0), new Vector3(-3, 11, 0), new Vector3(1, 5, 0), new Vector3(5, 11, 0) };
            }
        }
        else
        {
            if (swordsMode == 0)
            {
                Sword1Pos = new Vector3[] { new Vector3(5, 5, 0), new Vector3(1, 11, 0), new Vector3(-3, 5, 0), new Vector3(-7, 11, 0) };
                Sword2Pos = new Vector3[] { new Vector3(5, 11, 0), new Vector3(1, 5, 0), new Vector3(-3, 11, 0), new Vector3(-7, 5, 0) };
            }
            else
            {
                Sword1Pos = new Vector3[] { new Vector3(7, 8, 0), new Vector3(3, 5, 0), new Vector3(-1, 11, 0), new Vector3(-5, 5, 0) };
                Sword2Pos = new Vector3[] { new Vector3(7, 8, 0), new Vector3(3, 11, 0), new Vector3(-1, 5, 0), new Vector3(-5, 11, 0) };
            }
        }

        // préparation
        if (GameObject.Find("/Boss").transform.position.x < 0)
        {
            Preparation1.transform.localPosition = new Vector3(0.5f, -0.25f, 0f);
            // A negative x scale mirrors the preparation sprites when the boss is on the left.
            Preparation1.transform.DOScale(new Vector3(-0.75f, 0.75f, 1f), 0.4f).SetEase(Ease.InOutBack);
            Preparation2.transform.DOScale(new Vector3(-0.75f, 0.75f, 1f), 0.4f).SetEase(Ease.InOutBack);
        }
        else
        {
            Preparation1.transform.localPosition = new Vector3(-0.5f, -0.25f, 0f);
            Preparation1.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.4f).SetEase(Ease.InOutBack);
            Preparation2.transform.DOScale(new Vector3(0.75f, 0.75f, 1f), 0.4f).SetEase(Ease.InOutBack);
        }

        yield return new WaitForSeconds(0.6f);

        Preparation1.SetActive(false);
        Preparation2.SetActive(false);
        Sword1.SetActive(true);
        Sword2.SetActive(true);

        spin_sfx.Play();

        // 7920 degrees over 4 s is 22 turns; Incremental infinite loops keep the spin going until
        // DOKill.
        Sword1.transform.DORotate(new Vector3(0, 0, 7920), 4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        Sword2.transform.DORotate(new Vector3(0, 0, 7920), 4, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);

        // Both paths last 1.85 s, so each sword sits spinning at its last waypoint for about 0.5 s
        // before the first throw at 2.33 s.
        Sword1.transform.DOPath(Sword1Pos, 1.85f, PathType.CatmullRom, PathMode.Sidescroller2D, 15).SetEase(Ease.Linear);
        Sword2.transform.DOPath(Sword2Pos, 1.85f, PathType.CatmullRom, PathMode.Sidescroller2D, 15).SetEase(Ease.Linear);


        yield return new WaitForSeconds(2.33f);

        // Kills the spin tween so that it does not overwrite the aim set next.
        Sword1.transform.DOKill();
        TurnTowardsPlayer(Sword1.transform);
        StartCoroutine(MoveForward(Sword1.transform));
        throw_sfx.Play();

        yield return new WaitForSeconds(1.05f);


        Sword2.transform.DOKill();
        TurnTowardsPlayer(Sword2.transform);
        StartCoroutine(MoveForward(Sword2.transform));
        throw_sfx.Play();
        yield return new WaitForSeconds(2f);

        Destroy(gameObject);
    }

    // Fonction pour orienter l'épée vers le joueur en utilisant Quaternion.Euler
    void TurnTowardsPlayer(Transform swordTransform)
    {
        // Calcul de la direction vers le joueur
        Vector3 direction = Config.Character.transform.position - swordTransform.position;

        // Calcul de l'angle de rotation en degrés
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        // The extra 90 degrees points the sword's local down axis, which MoveForward travels
        // along, at the player. With the player straight to the right, Atan2 gives 0, the rotation
        // is 90 and local down faces +x.
        angle += 90;

        // Application de la rotation autour de l'axe z
        swordTransform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
    }

    IEnumerator MoveForward(Transform swordTransform)
    {
        int distance = 0;
        // Moves 0.8 units along local down per physics step for 50 steps, 40 units in all, toward
        // where the player stood when the sword was aimed.
        while (distance < 50)
        {
            swordTransform.Translate(Vector3.up * -0.8f);
            distance++;
            yield return new WaitForFixedUpdate();
        }
    }
}
