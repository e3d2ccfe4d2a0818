/*
 * Runs the ending after this boss is beaten: it freezes the player, strips the level's hazards,
 * music and HUD, then fades the scene out and loads the world map. Start launches KilledAnimation,
 * which works through timed steps. Meanwhile Update pins Config.Health at 3 every frame, so
 * nothing can kill the player during the sequence. VignetteFade runs alongside as its own
 * coroutine.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using XInputDotNetPure;

public class _DarkMoonyKilled : MonoBehaviour
{

    public AudioSource chialage;
    public AudioSource kirbymusic;
    public AudioSource herewego;

    void Start()
    {
        StartCoroutine(KilledAnimation());
    }

    void Update()
    {
        Config.Health = 3;
    }

    IEnumerator KilledAnimation()
    {
        Config.Health = 3;
        Config.levelCompleted = true;

        Destroy(GameObject.Find("/DeathPit"));
        Destroy(GameObject.Find("/DeathPit2"));

        // Removing CameraFollow and unparenting the camera stops it tracking the player; as a root
        // object it is then reachable through the "/Main Camera/Component" path used for the shake
        // below.
        Destroy(GameObject.Find("/Character/Main Camera").GetComponent<CameraFollow>());
        GameObject.Find("/Character/Main Camera").transform.parent = null;

        GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

        // Faces this sprite toward the player: when this object is to the right of the character,
        // flipX turns it left.
        if (transform.position.x > Config.Character.transform.position.x)
            GetComponent<SpriteRenderer>().flipX = true;
        else GetComponent<SpriteRenderer>().flipX = false;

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
        // Zeroing velocity along with the movement flags keeps the player from sliding on leftover
        // momentum.
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity =
            new Vector2(0f, 0f);

        yield return new WaitForSeconds(0.5f);

        Destroy(GameObject.Find("/GameMusic"));

        // Setting alpha to 0 hides these HUD images without deactivating their objects.
        GameObject.Find("/Canvas/Life").GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        GameObject.Find("/Canvas/WeaponUnlocked2").GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        GameObject.Find("/Canvas/Timer_3").GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        GameObject.Find("/Canvas/Timer_2").GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        GameObject.Find("/Canvas/Timer_1").GetComponent<Image>().color = new Color(1, 1, 1, 0f);
        GameObject.Find("/Canvas/Timer").GetComponent<Image>().color = new Color(1, 1, 1, 0f);

        yield return new WaitForSeconds(0.8f);

        chialage.Play();

        Vignette vig;
        // The fade only runs if the post-processing profile holds a Vignette override; otherwise
        // that step is skipped and the rest of the sequence continues.
        if (GameObject.Find("/Globals/Post-Processing")
            .GetComponent<Volume>()
            .profile.TryGet(out vig))
        {
            StartCoroutine(VignetteFade(vig, 5f, 0f));
        }

        // Shakes for 8s with 0.2 units on x and y, vibrato 20 and randomness 90; the two false
        // arguments turn off snapping and fade-out.
        GameObject.Find("/Main Camera/Component").transform.DOShakePosition(
            8f,
            new Vector3(0.2f, 0.2f, 0f),
            20,
            90,
            false,
            false,
            ShakeRandomnessMode.Full);


        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0f);
        // The flash reaches full opacity after 4.85s, well inside the 10s wait, so the screen is
        // covered before the scene loads.
        GameObject.Find("/Flash").GetComponent<SpriteRenderer>().DOFade(1f, 4.85f)
            .SetEase(Ease.Linear);

        yield return new WaitForSeconds(10f);

        SceneManager.LoadScene("Scenes/Adventure/World Map FIN");
    }

    IEnumerator VignetteFade(Vignette vignette, float duration, float target)
    {
        // Lerps from the current intensity toward target by elapsed/duration each frame; with
        // duration 5 and a start of 0.4, intensity is 0.2 at 2.5s. The last pass ends short of 1,
        // so the value is set to target afterward, and a duration of 0 or less goes straight to
        // that.
        float start = vignette.intensity.value;
        float timer = 0f;
        while (timer < duration)
        {
            vignette.intensity.value = Mathf.Lerp(start, target, timer / duration);
            timer += Time.deltaTime;
            yield return null;
        }
        vignette.intensity.value = target;
    }
}
