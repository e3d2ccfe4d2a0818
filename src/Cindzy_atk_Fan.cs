/*
 * Runs a timed attack on a randomly chosen side of the arena, spawning a sub-core and a fan next
 * to this object, with teleport effects and name plates. Execute starts Run, and Run starts
 * SpinAway partway through, so both coroutines then run side by side on the same transform.
 * SpinAway detaches the name plate and tweens the body and plate off the opposite edge while
 * spinning. After six seconds Run removes the sub-core, kills the tweens, reattaches and blanks
 * the name plate, hides the sprite and clears Cindzy_core.isAttacking.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Cindzy_atk_Fan : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] namePlate;

    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Fan;
    float speed;

    void Execute()
    {
        StartCoroutine(Run());
    }
    IEnumerator Run()
    {
        // FanDirection is the x of this object, while the sub-core and fan sit further out on the
        // same side. On the right side, for example, this object is at 7.25, the fan at 8.45 and
        // the sub-core at 9.75.
        float FanDirection = 7.25f;
        if (UnityEngine.Random.Range(0, 2) == 0)
            transform.position = new Vector2(7.25f, 8f);
        else
        {
            transform.position = new Vector2(-7.25f, 8f);
            FanDirection = -7.25f;
        }

        float SubCorePosition = 9.75f;
        float FanPosition = 8.45f;
        if (transform.position.x < 0)
        {
            SubCorePosition = -9.75f;
            FanPosition = -8.45f;
        }

        // Both effects appear at y 7.5, which is half a unit below the y of 8 just set.
        Instantiate(TeleportPrefab, new Vector2(FanDirection, transform.position.y - 0.5f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(SubCorePosition, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        GetComponent<SpriteRenderer>().sprite = anim[0];

        GameObject Emeii = Instantiate(_SubCore, new Vector2(SubCorePosition, 8f), Quaternion.identity);
        Emeii.GetComponent<SpriteRenderer>().sprite = anim[1];

        GameObject Fan = Instantiate(_Fan, new Vector2(FanPosition, 7.75f), Quaternion.identity);

        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").localPosition = new Vector2(0, 0.75f);

        Emeii.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];

        // Right side: this object and the sub-core are flipped and the fan is not. Left side: the
        // reverse.
        if (transform.position.x > 0f)
        {
            GetComponent<SpriteRenderer>().flipX = true;
            Fan.GetComponent<SpriteRenderer>().flipX = false;
            Emeii.GetComponent<SpriteRenderer>().flipX = true;
        }
        else
        {
            GetComponent<SpriteRenderer>().flipX = false;
            Fan.GetComponent<SpriteRenderer>().flipX = true;
            Emeii.GetComponent<SpriteRenderer>().flipX = false;
        }

        // SpinAway is started, not yielded, so it runs during the six-second wait below.
        StartCoroutine(SpinAway());

        yield return new WaitForSeconds(6f);

        Instantiate(TeleportPrefab, new Vector2(SubCorePosition, transform.position.y - 0.5f), Quaternion.identity);

        yield return new WaitForSeconds(0.3f);

        Destroy(Emeii);

        // The spin has infinite loops, so this DOKill stops it, and the move if still running,
        // before rotation is reset.
        transform.DOKill();

        transform.localRotation = Quaternion.Euler(0, 0, 0);
        GetComponent<SpriteRenderer>().sprite = null;
        // Reattaches the name plate that was detached during the spin, found by its root path, and
        // stops its move tween in case it has not completed yet.
        GameObject.Find("/Name").transform.parent = transform;
        transform.Find("Name").DOKill();
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;

        Cindzy_core.isAttacking = false;

        yield return null;
    }

    IEnumerator SpinAway()
    {
        // A random float delay of 1.2 to 4 seconds.
        yield return new WaitForSeconds(UnityEngine.Random.Range(1.2f, 4f));
        GameObject nameObject = transform.Find("Name").gameObject;
        // Unparenting keeps the plate from spinning with the body while it is moved separately.
        nameObject.transform.parent = null;
        GetComponent<SpriteRenderer>().sprite = anim[2];

        if (transform.position.x > 0f)
        {
            nameObject.transform.DOMoveX(-40, 3).SetEase(Ease.InSine);
            // On completion, killing the tweens ends the endless rotation and leaves the object
            // upright.
            transform.DOMoveX(-40, 3f).SetEase(Ease.InSine).OnComplete(() =>
            {
                transform.DOKill();

                transform.localRotation = Quaternion.Euler(0, 0, 0);
            });
            // Each loop adds 1840 degrees over 2 s because of Incremental looping, and -1 repeats
            // it forever. The sign is opposite on the other side.
            transform.DORotate(new Vector3(0, 0, 1840), 2, RotateMode.FastBeyond360).SetEase(Ease.InSine).SetLoops(-1, LoopType.Incremental);
        }
        else
        {
            nameObject.transform.DOMoveX(40, 3).SetEase(Ease.InSine);
            transform.DOMoveX(40, 3f).SetEase(Ease.InSine).OnComplete(() =>
            {
                transform.DOKill();

                transform.localRotation = Quaternion.Euler(0, 0, 0);
            });

            transform.DORotate(new Vector3(0, 0, -1840), 2, RotateMode.FastBeyond360).SetEase(Ease.InSine).SetLoops(-1, LoopType.Incremental);
        }

    }
}
