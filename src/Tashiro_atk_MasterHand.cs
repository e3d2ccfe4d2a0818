/*
 * Moves the boss to the opposite side of the arena around a spawned _MasterHand object. The boss
 * teleports out from its current spot and waits off-screen at (99, 99), _MasterHand is spawned at
 * (0, 23), and 0.5 s later the boss reappears at x = -9 if it started right of centre, or at x = 9
 * otherwise. The two branches differ only in that target and in flipX, which is true on the right
 * side. Tashiro_core.isAttacking is cleared 3 s after the reappearance, 4.8 s after Run starts.
 */
using System.Collections;
using UnityEngine;


public class Tashiro_atk_MasterHand : MonoBehaviour
{
    public GameObject TeleportPrefab;
    public GameObject _MasterHand;
    void Execute()
    {
        StartCoroutine(Run());
    }

    IEnumerator Run()
    {
        


        if (transform.position.x > 0)
        {
            var teleport = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);

            transform.position = new Vector3(99f, 99f, 0);
            yield return new WaitForSeconds(1.0f);


            Instantiate(_MasterHand, new Vector3(0, 23f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.5f);
            transform.position = new Vector3(-9, 8f, 0);
            GetComponent<SpriteRenderer>().flipX = false;

            // This arrival effect is created after the move, so it reads the boss's new position.
            teleport = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
        }
        else
        {
            var teleport = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.3f);

            transform.position = new Vector3(99f, 99f, 0);
            yield return new WaitForSeconds(1.0f);


            Instantiate(_MasterHand, new Vector3(0, 23f, 0), Quaternion.identity);
            yield return new WaitForSeconds(0.5f);

            transform.position = new Vector3(9, 8f, 0);
            GetComponent<SpriteRenderer>().flipX = true;

            teleport = Instantiate(TeleportPrefab, new Vector3(this.transform.position.x, this.transform.position.y, 0), Quaternion.identity);
        }
        
        yield return new WaitForSeconds(3.0f);
        
        Tashiro_core.isAttacking = false;
        yield return null;

    }
}
