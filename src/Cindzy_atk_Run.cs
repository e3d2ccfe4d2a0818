/*
 * Runs a two-fighter slash attack as one coroutine. This object teleports to the right edge, and a
 * partner spawned from _SubCore appears on the left. Both draw swords, then each dashes across the
 * top of the arena in turn. The shared line, flash and hitbox objects are repositioned and reused
 * for each dash. When the partner has been destroyed, the coroutine clears
 * Cindzy_core.isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using XInputDotNetPure;

public class Cindzy_atk_Run : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] namePlate;

    public GameObject line;
    public GameObject hitbox;
    public GameObject flash;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;

    public AudioSource slash;

    private void Execute()
    {
        // Starts the attack coroutine; nothing inside Run stops an earlier run, so a second call
        // would run two sequences at once.
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        // Fixes the attacker at the right edge of the top row (x 9, y 8); the partner is later
        // spawned at the mirrored point (-9, 8).
        transform.position = new Vector2(9, 8);
        // Teleport effects at both ends play before either fighter shows a sprite, and the 0.3 s
        // wait below lets them play first.
        Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity);
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        GameObject _Symphony = Instantiate(_SubCore, new Vector2(-9, 8), Quaternion.identity);
        GetComponent<SpriteRenderer>().sprite = anim[0];
        _Symphony.GetComponent<SpriteRenderer>().sprite = anim[1];
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        _Symphony.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];
        // Opposite flipX values make the two fighters mirror each other across the arena.
        GetComponent<SpriteRenderer>().flipX = true;
        _Symphony.GetComponent<SpriteRenderer>().flipX = false;

        transform.Find("Sword").gameObject.transform.localPosition = new Vector3(-0.312f, -0.656f, 0f);
        // A negative X scale mirrors this fighter's sword to match its flipped sprite; the
        // partner's sword below uses +0.75.
        transform.Find("Sword").gameObject.transform.DOScale(new Vector3(-0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);
        _Symphony.transform.Find("Sword").gameObject.transform.localPosition = new Vector3(0.312f, -0.656f, 0f);
        _Symphony.transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0.75f, 0.75f, 1), 0.4f).SetEase(Ease.InOutBack);
        // The wind-up before the first slash is 0.7 s while Cindzy_core.bossHP is above 100 and
        // 0.5 s at 100 or below.
        if (Cindzy_core.bossHP > 100)
        {
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
        }

        GamePad.SetVibration(PlayerIndex.One, 0.2f, 0.2f);
        slash.Play();
        line.transform.position = new Vector3(9, 7.54f, 0);
        // The line starts with zero width so the X tween below can grow it across the arena.
        line.transform.localScale = new Vector3(0, 0.4f, 0);
        line.SetActive(true);
        // Scaling X to -152 grows the line toward negative X, away from its start at x 9, while
        // the 0.4 s Y tween thins it to nothing.
        line.transform.DOScaleX(-152, 0.1f).SetEase(Ease.Linear);
        line.transform.DOScaleY(0, 0.4f).SetEase(Ease.Linear);
        flash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.4f);
        flash.GetComponent<SpriteRenderer>().DOFade(0, 1).SetEase(Ease.Linear);
        // The hitbox is on only while the 0.1 s dash to x -10 runs; the OnComplete callback turns
        // it off, snaps the position and stops the vibration.
        hitbox.SetActive(true);
        transform.DOMoveX(-10, 0.1f).SetEase(Ease.Linear).OnComplete(() => { hitbox.SetActive(false); transform.position = new Vector3(-10, 8, 0); GamePad.SetVibration(PlayerIndex.One, 0, 0); });

        yield return new WaitForSeconds(0.6f);
        transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InOutBack);
        // Uses this object's y, which the dash callback left at 8, so the effect sits at y 7.5.
        Instantiate(TeleportPrefab, new Vector2(-10, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);
        // Clearing the sprite and name plate hides this fighter without destroying it, since the
        // coroutine runs on this object.
        GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        yield return new WaitForSeconds(0.3f);


        // The second slash mirrors the first from x -9 with scale +152, and the partner dashes to
        // x 10.
        slash.Play();
        line.transform.position = new Vector3(-9, 7.54f, 0);
        line.transform.localScale = new Vector3(0, 0.4f, 0);
        line.SetActive(true);
        line.transform.DOScaleX(152, 0.1f).SetEase(Ease.Linear);
        line.transform.DOScaleY(0, 0.4f).SetEase(Ease.Linear);
        flash.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.4f);
        flash.GetComponent<SpriteRenderer>().DOFade(0, 1).SetEase(Ease.Linear);
        hitbox.SetActive(true);
        _Symphony.transform.DOMoveX(10, 0.1f).SetEase(Ease.Linear).OnComplete(() => { hitbox.SetActive(false); _Symphony.transform.position = new Vector3(10, 8, 0); GamePad.SetVibration(PlayerIndex.One, 0, 0); });

        yield return new WaitForSeconds(0.6f);
        // Sheathes the partner's sword before it is removed by Destroy after the teleport.
        _Symphony.transform.Find("Sword").gameObject.transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InOutBack);
        Instantiate(TeleportPrefab, new Vector2(10, transform.position.y - 0.5f), Quaternion.identity);
        yield return new WaitForSeconds(0.3f);

        // Destroy comes only after the partner's sword tween and teleport effect have had 0.6 s
        // and 0.3 s to play.
        Destroy(_Symphony);
        Cindzy_core.isAttacking = false;
        yield return null;
    }
}
