/*
 * Ends a level. When a living player touches this trigger and the level is not yet complete,
 * FinishAnimation takes away control and runs the character right while darkening both tilemaps
 * and shifting the camera offset. It then stops the music, freezes the character, plays two sounds
 * and fades the sprite to black. Last, it loads either the unlock scene or the world map,
 * depending on saved progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine;

public class FinishLine : MonoBehaviour
{
    public AudioSource audiosource;
    public AudioClip sfx_hereWeGo;

    public Tilemap tilemap;
    public Tilemap tilemap_frontLayer;
    // Start is called before the first frame update
    void Start()
    {
        // Overwrites any inspector value with the scene's /Grid/FrontLayer tilemap.
        tilemap_frontLayer = GameObject.Find("/Grid/FrontLayer").GetComponent<Tilemap>();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (Config.Health > 0 && other.gameObject.tag == "Player" && !Config.levelCompleted)
        {
            StartCoroutine(FinishAnimation());
        }
    }

    IEnumerator FinishAnimation()
    {
        GameObject.Find("/Character/Sprite/EfouerringCheck").SetActive(false);
        // Health is restored to 3 on completion. levelCompleted keeps OnTriggerEnter2D from
        // starting a second copy while the animation runs.
        Config.Health = 3;
        Config.levelCompleted = true;
        Movement.haveControl = false;
        float distance = 0;
        float color = 1;

        Config.Character.GetComponent<Animator>().SetBool("isRolling", false);
        Config.Character.GetComponent<Animator>().SetBool("isJumping", false);
        Config.Character.GetComponent<Animator>().SetBool("isRunning", true);

        if (GameObject.Find("/Canvas/Glitch") != null)
        {
            Destroy(GameObject.Find("/Canvas/Glitch"));
        }

        // Runs about 143 physics steps (5 / 0.035). The tint drops 0.008 per step and passes 0
        // after about 125 steps. The camera offset moves by roughly -1.7 on x and -0.44 on y in
        // total.
        while (distance < 5)
        {
            Config.Character.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(6.9f, Config.Character.GetComponent<Rigidbody2D>().linearVelocity.y);

            tilemap.color = new Color(color, color, color, 1);
            tilemap_frontLayer.color = new Color(color, color, color, 1);
            color = color - 0.008f;

            distance += 0.035f;

            CameraFollow.offset = new Vector3(CameraFollow.offset.x - 0.012f, CameraFollow.offset.y - 0.0031f, CameraFollow.offset.z);
            yield return new WaitForFixedUpdate();
        }

        GameObject.Find("/GameMusic").GetComponent<AudioSource>().enabled = false;

        if (GameObject.Find("/GameMusic2") != null)
        {
            GameObject.Find("/GameMusic2").GetComponent<AudioSource>().enabled = false;
        }

        Config.Character.GetComponent<SpriteRenderer>().sortingOrder = 99;
        Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
        Config.Character.GetComponent<Animator>().SetBool("isLevelCompleted", true);
        // With the body kinematic and the collider off, the character no longer falls or collides
        // during the fade.
        Config.Character.GetComponent<Rigidbody2D>().isKinematic = true;
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        Config.Character.GetComponent<BoxCollider2D>().enabled = false;

        audiosource.Play();
        yield return new WaitForSeconds(2.8f);

        audiosource.clip = sfx_hereWeGo;
        audiosource.Play();

        yield return new WaitForSeconds(0.6f);

        color = 1;

        // Takes 100 steps of 0.01. Each wait lasts at least one frame, so the fade takes at least
        // 100 frames.
        while (color > 0)
        {
            Config.Character.GetComponent<SpriteRenderer>().color = new Color(color, color, color, 1);
            color = color - 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(1f);

        // GetInt returns 0 when the key was never saved, which leads to the world map.
        if (PlayerPrefs.GetInt("adventure_progress") == 4)
        {
            SceneManager.LoadScene("Scenes/UnlockScene");
        }
        else
        {
            SceneManager.LoadScene("Scenes/Adventure/World Map");
        }
    }
}
