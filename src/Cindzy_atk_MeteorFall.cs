using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Runs once per spawn: two allies teleport in, shield the boss for about 2.45 s while twelve
/// meteors fall, then leave and hand control back through Cindzy_core.isAttacking.
/// </summary>
public class Cindzy_atk_MeteorFall : MonoBehaviour
{
    public Sprite[] anim;
    public Sprite[] namePlate;
    public GameObject TeleportPrefab;
    public GameObject _SubCore;
    public GameObject _Meteor;
    public GameObject _Saiyen;

    public AudioSource sfx_saiyen;

    // Array de positions possibles
    private float[] meteorPositions = {-9f, -7f, -5f, -3f, -1f, 1f, 3f, 5f, 7f, 9f};

    // This method is called when this prefab was spawned from another script
    void Execute()
    {
        StartCoroutine(Run());
    }

    // Main sequence for this animation, it will be called once when this prefab was spawned
    IEnumerator Run()
    {
        // Set start position
        transform.position = new Vector2(-2, 8);
        
        // Spawn teleport vfx
        Instantiate(TeleportPrefab, new Vector2(-2, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()
        Instantiate(TeleportPrefab, new Vector2(2, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()

		// Wait before next step
		yield return new WaitForSeconds(0.3f);

        // In this script, i need double spawn for the prefab
        GameObject Benshowsly = Instantiate(_SubCore, new Vector2(2, 8), Quaternion.identity) as GameObject;

        // Now we have to change the parameter of the prefabs (the main activator and the spawned from the main)
        gameObject.GetComponent<SpriteRenderer>().sprite = anim[0];
        Benshowsly.GetComponent<SpriteRenderer>().sprite = anim[1];
        gameObject.GetComponent<SpriteRenderer>().flipX = false;
        Benshowsly.GetComponent<SpriteRenderer>().flipX = true;

        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[0];
        transform.Find("Name").transform.localPosition = new Vector2(0, 0.75f);
        Benshowsly.transform.Find("Name").GetComponent<SpriteRenderer>().sprite = namePlate[1];

        yield return new WaitForSeconds(0.6f);

        // Instantiate saiyen
        CameraFollow.ShakeForce = 3; // min 1 max 1000000
        CameraFollow.ShakeCamera = true;
        GameObject SaiyenOne = Instantiate(_Saiyen, new Vector2(-2, 6), Quaternion.identity) as GameObject;
        GameObject SaiyenTwo = Instantiate(_Saiyen, new Vector2(2, 6), Quaternion.identity) as GameObject;
        sfx_saiyen.Play();

        // Stays set until the saiyens have shrunk halfway, 2.45 s later; any change to the waits
        // below moves this window.
        Cindzy_core.damageProtected = true; // protected boss from attack. main character can't attack

        // start fall meteor
        StartCoroutine(LetsSpawnMeteorForSixSeconds());

        // wait before action
        yield return new WaitForSeconds(2.3f);
        
        // shrink saiyen
        SaiyenOne.transform.DOScale(new Vector3(0f,0f,0f), 0.3f).SetEase(Ease.OutBack);
        SaiyenTwo.transform.DOScale(new Vector3(0f,0f,0f), 0.3f).SetEase(Ease.OutBack);

        // attack enabled
        yield return new WaitForSeconds(0.15f);
        // Lifted partway through the 0.3 s shrink, so the boss can be hit again before the saiyens
        // are destroyed.
        Cindzy_core.damageProtected = false;

        yield return new WaitForSeconds(0.15f);
        // destroy saiyen
        Destroy(SaiyenOne);
        Destroy(SaiyenTwo);


        // wait before remove character
        yield return new WaitForSeconds(1.7f);

        Instantiate(TeleportPrefab, new Vector2(-2, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()
        Instantiate(TeleportPrefab, new Vector2(2, transform.position.y - 0.5f), Quaternion.identity); // spawn vfx ()

		// Wait before next step
		yield return new WaitForSeconds(0.3f);

		// Hide the characters when the animation is done
		transform.position = new Vector2(0, 0);
        gameObject.GetComponent<SpriteRenderer>().sprite = null;
        transform.Find("Name").GetComponent<SpriteRenderer>().sprite = null;
        Destroy(Benshowsly);

        // The meteor coroutine runs on this object, so this wait keeps the object in place until
        // well after the last meteor has spawned.
        yield return new WaitForSeconds(4.1f);

        // End of the attack
        Cindzy_core.isAttacking = false;
        yield return null;
	}

    // Sequence for Spawning Meteor
    IEnumerator LetsSpawnMeteorForSixSeconds()
    {
        // 99 is far from every column, so the first meteor always passes the spacing check on its
        // first draw.
        float lastPositionX = 99f; // Position initiale impossible
        float minDistance = 6f;    // Écart minimal en x

        // Twelve meteors at 0.6 s each spread over about 7.2 s, so the last ones are still falling
        // after the shields are gone.
        for (int i = 0; i < 12; i++) 
        {
            float positionX;
            int attempts = 0;

            // Créer une position X aléatoire qui respecte l'écart
            do 
            {
                // Random.Range with ints excludes the upper bound, so every index of
                // meteorPositions can be picked and none falls outside it.
                positionX = meteorPositions[Random.Range(0, meteorPositions.Length)];
                attempts++;
            } 
            while (attempts <= 20 && System.Math.Abs(positionX - lastPositionX) < minDistance); // Recommence si l'écart est trop petit

            // Instancier un météore à cette position X
            Instantiate(_Meteor, new Vector2(positionX, 24f), Quaternion.identity);

            // Mettre à jour la dernière position
            lastPositionX = positionX;

            // Attendre un certain temps avant de spawn un autre météore
            yield return new WaitForSeconds(0.6f); // Ajuste l'intervalle
        }
    }
}
