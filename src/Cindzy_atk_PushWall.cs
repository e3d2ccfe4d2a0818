/*
 * Runs a timed attack in which three characters cross the screen from x=-9 to x=9 at height 8,
 * each followed by a wall that slides to x=10 and then shrinks. Run picks the speed from the boss
 * HP, uses this object as the first character, and spawns the other two from _SubCore, each 1.3s
 * after the one before. Each character has its own coroutine that swaps sprite frames every 0.05s
 * until that character finishes: the first stops when a flag is cleared in its move callback, the
 * others when their object is destroyed. Run waits 2.7s after the last wall launches, then clears
 * Cindzy_core.isAttacking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Cindzy_atk_PushWall : MonoBehaviour
{
    public Sprite[] anim_mrzeneas;
    public Sprite[] anim_marthsr;
    public Sprite[] anim_ttimberwolf;
    /// <summary>
    /// Keeps Animate_MrZeneas looping. It is cleared when this object's move finishes, so the frame
    /// loop stops and does not overwrite the null sprite set in that callback.
    /// </summary>
    bool animMrZeneas_oui = false;
    public Sprite[] namePlate;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Wall;
    /// <summary>
    /// A rate in units per second, because every move uses SetSpeedBased. For example, the 18-unit
    /// crossing from -9 to 9 takes about 2.25s at 8 and about 2.57s at 7.
    /// </summary>
    private float speed;

    // This method is called when this prefab was spawned from another script
    void Execute()
    {
        StartCoroutine(Run());
    }

    // Main sequence for this animation, it will be called once when this prefab was spawned
    IEnumerator Run()
    {
        // Boss HP at or below 100 gives the faster speed of 8; anything above gives 7.
        if (Cindzy_core.bossHP <= 100)
        {
            speed = 8;
        }
        else
        {
            speed = 7;
        }
        // Set start position
        transform.position = new Vector2(-9, 8);
        
        // Spawn teleport vfx
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()

		// Wait before next step
		yield return new WaitForSeconds(0.3f);

        // Now we have to change the parameter of the prefabs (the main activator and the spawned from the main)
        gameObject.GetComponent<SpriteRenderer>().sprite = anim_mrzeneas[0];
        
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        gameObject.GetComponent<SpriteRenderer>().flipX = false;

        // This object is not destroyed at the end of its run, because it also hosts the running
        // coroutines. Its sprite and name plate are set to null instead, which hides it.
        transform.DOMoveX(9, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()
            animMrZeneas_oui = false;
            gameObject.GetComponent<SpriteRenderer>().sprite = null;
            transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        });

        // Set after the tween is created and before the coroutine starts, so the coroutine's while
        // loop runs at least once.
        animMrZeneas_oui = true;
        StartCoroutine(Animate_MrZeneas());

        // The wall starts at x=-8.3, just ahead of the character at -9. It ends at 10, one unit
        // past where the character stops, and then scales to zero over 0.3s.
        GameObject WallA = Instantiate(_Wall, new Vector2(-8.3f, 8), Quaternion.identity) as GameObject;
        WallA.transform.DOMoveX(10, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            WallA.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InBack);
        });


        yield return new WaitForSeconds(1f);

        // Instantiate second character
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()

		// Wait before next step
		yield return new WaitForSeconds(0.3f);
        // Each extra character appears 0.3s after its teleport effect, matching the delay used for
        // the first one.
        GameObject MarthSR = Instantiate(_SubCore, new Vector2(-9, 8), Quaternion.identity) as GameObject;
        MarthSR.GetComponent<SpriteRenderer>().sprite = anim_marthsr[0];
        MarthSR.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];
        MarthSR.GetComponent<SpriteRenderer>().flipX = false;

        MarthSR.transform.DOMoveX(9, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            // The effect uses this object's y rather than the spawned character's. Both stay at 8,
            // so it appears at the same height.
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()
            // Destroying the character is what ends Animate_MarthSR. That coroutine checks the
            // reference against null, and Unity treats a destroyed object as null.
            Destroy(MarthSR);
        });

        StartCoroutine(Animate_MarthSR(MarthSR));

        GameObject WallB = Instantiate(_Wall, new Vector2(-8.3f, 8), Quaternion.identity) as GameObject;
        WallB.transform.DOMoveX(10, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            WallB.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InBack);
        });

        yield return new WaitForSeconds(1f);

        // Instantiate third character
        Instantiate(TeleportPrefab, new Vector2(-9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()

		// Wait before next step
		yield return new WaitForSeconds(0.3f);
        GameObject Ttimberwolf = Instantiate(_SubCore, new Vector2(-9, 8), Quaternion.identity) as GameObject;
        Ttimberwolf.GetComponent<SpriteRenderer>().sprite = anim_ttimberwolf[0];
        Ttimberwolf.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[2];
        Ttimberwolf.GetComponent<SpriteRenderer>().flipX = false;

        Ttimberwolf.transform.DOMoveX(9, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            Instantiate(TeleportPrefab, new Vector2(9, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()
            Destroy(Ttimberwolf);
        });

        StartCoroutine(Animate_Ttimberwolf(Ttimberwolf));

        GameObject WallC = Instantiate(_Wall, new Vector2(-8.3f, 8), Quaternion.identity) as GameObject;
        WallC.transform.DOMoveX(10, speed).SetEase(Ease.Linear).SetSpeedBased(true).OnComplete(() => {
            WallC.transform.DOScale(new Vector3(0f, 0f, 0f), 0.3f).SetEase(Ease.InBack);
        });

        // wait before end of the attack
        yield return new WaitForSeconds(2.7f);

        // End of the attack
        Cindzy_core.isAttacking = false;
        yield return null;
	}

    // Animate the first character while it moves
    IEnumerator Animate_MrZeneas()
	{
		// The loop runs whole frame cycles while the flag is set.
		while (animMrZeneas_oui)
		{
			for (int i = 0; i < anim_mrzeneas.Length; i++)
			{
                // This check stops the cycle partway through as soon as the flag drops.
                if (!animMrZeneas_oui)
                {
                    break;
                }
                gameObject.GetComponent<SpriteRenderer>().sprite = anim_mrzeneas[i];
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

    /// <summary>
    /// Loops until MarthSR is destroyed. The inner null check stops writes to a destroyed object,
    /// but the rest of that cycle's 0.05s waits still pass before the loop exits.
    /// </summary>
    IEnumerator Animate_MarthSR(GameObject MarthSR)
	{
		while (MarthSR != null)
		{
			for (int i = 0; i < anim_marthsr.Length; i++)
			{
                if (MarthSR != null)
                {
                    MarthSR.GetComponent<SpriteRenderer>().sprite = anim_marthsr[i];
                }
				yield return new WaitForSeconds(0.05f);
			}
		}
	}

    /// <summary>
    /// Works the same way as Animate_MarthSR, but for the third character and its own frames.
    /// </summary>
    IEnumerator Animate_Ttimberwolf(GameObject Ttimberwolf)
	{
		while (Ttimberwolf != null)
		{
			for (int i = 0; i < anim_ttimberwolf.Length; i++)
			{
                if (Ttimberwolf != null)
                {
                    Ttimberwolf.GetComponent<SpriteRenderer>().sprite = anim_ttimberwolf[i];
                }
				yield return new WaitForSeconds(0.05f);
			}
		}
	}
}
