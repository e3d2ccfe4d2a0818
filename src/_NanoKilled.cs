/*
 * Plays the boss defeat sequence and then returns to the world map. KilledAnimation marks the
 * level complete, removes the death pits and the camera follow, and freezes the player through
 * Movement's static flags. It then runs a timed chain: the music stops, a sound plays, the boss
 * falls away from the player, the player plays its level-complete animation, and the screen fades
 * to black before the scene loads.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class _NanoKilled : MonoBehaviour
{
    public AudioSource chialage;
    public AudioSource kirbymusic;
    public AudioSource herewego;

    void Start()
    {
        StartCoroutine(KilledAnimation());
    }

    IEnumerator KilledAnimation()
    {
        Config.Health = 3;
        Config.levelCompleted = true;

        Destroy(GameObject.Find("/DeathPit"));
        Destroy(GameObject.Find("/DeathPit2"));
        Destroy(GameObject.Find("/Character/Main Camera").GetComponent<CameraFollow>());
        // Removing CameraFollow and then detaching the camera leaves it fixed in place instead of
        // following the character.
        GameObject.Find("/Character/Main Camera").transform.parent = null;

        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

        if (transform.position.x > Config.Character.transform.position.x) { GetComponent<SpriteRenderer>().flipX = true; }
        else { GetComponent<SpriteRenderer>().flipX = false; }

        Movement.haveControl = false;
        Movement.canMove = false;
        Movement.canJump = false;
        Movement.canRoll = false;
        Movement.isRolling = false;
        Movement.isJumping = false;
        Config.canPause = false;

        Config.Character.GetComponent<Animator>().SetBool("isJumping", false);
        Config.Character.GetComponent<Animator>().SetBool("isRolling", false);
        Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0f, 0f);

        yield return new WaitForSeconds(0.5f);
        Destroy(GameObject.Find("/GameMusic"));
        yield return new WaitForSeconds(0.8f);
        chialage.Play();
        yield return new WaitForSeconds(5.1f);

        Vector3[] waypoints = {
            transform.position,
            new Vector2(), new Vector2()
        };

        GetComponent<SpriteRenderer>().sortingOrder = 99;

        // The boss falls away from the character and faces the opposite way from the earlier flip.
        // For example, from x = 0 with the character to its left, it rises to (2.0, y + 1.2) and
        // then drops to (3.1, y - 8.0).
        if (transform.position.x > Config.Character.transform.position.x)
        {
            waypoints[1] = new Vector2(transform.position.x + 2.0f, transform.position.y + 1.2f);
            waypoints[2] = new Vector2(transform.position.x + 3.1f, transform.position.y - 8.0f);
            GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            waypoints[1] = new Vector2(transform.position.x - 2.0f, transform.position.y + 1.2f);
            waypoints[2] = new Vector2(transform.position.x - 3.1f, transform.position.y - 8.0f);
            GetComponent<SpriteRenderer>().flipX = true;
        }

        // SetSpeedBased makes 11 a speed in units per second, and 7 is the resolution used to
        // sample the curved path.
        transform.DOPath(waypoints, 11, PathType.CatmullRom, PathMode.Ignore, 7).SetEase(Ease.Linear).SetSpeedBased();

        yield return new WaitForSeconds(1.0f);

        Config.Character.GetComponent<SpriteRenderer>().sortingOrder = 99;
        Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
        Config.Character.GetComponent<Animator>().SetBool("isLevelCompleted", true);
        // A kinematic body with zero velocity and no collider keeps physics from moving or hitting
        // the character for the rest of the sequence.
        Config.Character.GetComponent<Rigidbody2D>().isKinematic = true;
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        Config.Character.GetComponent<BoxCollider2D>().enabled = false;

        kirbymusic.Play();

        yield return new WaitForSeconds(2.8f);
        herewego.Play();
        yield return new WaitForSeconds(0.6f);

        float alpha = 0f;

        // Alpha rises by 0.01 per fixed update, taking about 100 steps. The colour is written
        // before each increment, so the last value applied is just under 1.
        while(alpha < 1f)
        {
            GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, alpha);
            alpha += 0.01f;
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1.0f);
        SceneManager.LoadScene("Scenes/Adventure/World Map");
    }
}
