/*
 * When the player enters, freezes the character and removes its control, then fades in a
 * transition sprite while zooming the pixel-perfect camera. It then destroys the music object and
 * loads the bonus stage chosen by BonusStageID.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BonusStagePortal : MonoBehaviour
{
    /// <summary>
    /// Static, so it is shared by every portal and blocks a second transition once any portal has
    /// fired.
    /// </summary>
    public static bool toBonusStageBool;
    [Range(1, 4)] public int BonusStageID = 1;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (!toBonusStageBool)
                StartCoroutine(ToBonusStage());
        }
    }

    IEnumerator ToBonusStage()
    {
        toBonusStageBool = true;
        Config.Health = 3;
        Config.Character.GetComponent<Rigidbody2D>().linearVelocity = Vector3.zero;
        Config.Character.GetComponent<Rigidbody2D>().isKinematic = true;
        Config.Character.GetComponent<Animator>().SetBool("isRunning", false);
        Movement.haveControl = false;
        // Reparenting the camera under the transition object detaches it from the character during
        // the fade.
        GameObject.Find("/Character/Main Camera").transform.parent = GameObject.Find("/Globals/TransitionTo").transform;
        GetComponent<AudioSource>().Play();

        // Alpha rises by 0.015 per fixed step, so from zero about 67 steps pass, each also raising
        // assetsPPU by one.
        while (GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color.a < 1f)
        {
            GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f,
            GameObject.Find("/Globals/TransitionTo").GetComponent<SpriteRenderer>().color.a + 0.015f);
            GameObject.Find("/Globals/TransitionTo/Main Camera/Component").GetComponent<UnityEngine.Rendering.Universal.PixelPerfectCamera>().assetsPPU += 1;
            yield return new WaitForFixedUpdate();
        }

        Destroy(GameObject.FindGameObjectWithTag("GameMusic"));
        // For example, BonusStageID 2 loads Scenes/Adventure/StageBonus2.
        SceneManager.LoadScene("Scenes/Adventure/StageBonus" + BonusStageID);
    }

}
