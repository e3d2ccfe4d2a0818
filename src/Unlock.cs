/*
 * Shows an unlock popup based on the saved adventure progress. At 4 it sets the break-the-target
 * unlock key, and at 6 it sets the final-destination and boss 5 keys. Any other value goes
 * straight to the world map. The popup slides in, and after a short wait any of four buttons
 * leaves the scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Unlock : MonoBehaviour
{
    public GameObject pop_btt, pop_fd;
    private GameObject pop;
    public bool canSkip = false;
    void Start()
    {
        if (PlayerPrefs.GetInt("adventure_progress") == 4)
        {
            PlayerPrefs.SetInt("global_breakTheTarget_unlocked", 1);
            StartCoroutine(Anim());
        }
        else if (PlayerPrefs.GetInt("adventure_progress") == 6)
        {
            PlayerPrefs.SetInt("global_finalDestination_unlocked", 1);
            PlayerPrefs.SetInt("boss5_completed", 1);
            StartCoroutine(Anim());
        }
        else SceneManager.LoadScene("Scenes/Adventure/World Map");
    }

    IEnumerator Anim()
    {
        if (PlayerPrefs.GetInt("adventure_progress") == 4) pop = pop_btt;
        else pop = pop_fd;
        // Starting at x 1300 and moving 50 left per fixed step, the popup reaches 0 after 26
        // steps. The position is then set to exactly 0.
        pop.GetComponent<RectTransform>().anchoredPosition = new Vector2(1300, 0);
        while (pop.GetComponent<RectTransform>().anchoredPosition.x > 0)
        {
            pop.GetComponent<RectTransform>().anchoredPosition = new Vector2(pop.GetComponent<RectTransform>().anchoredPosition.x - 50, 0);
            yield return new WaitForFixedUpdate();
        }
        pop.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        yield return new WaitForSeconds(0.5f);
        canSkip = true;
    }

    void Update()
    {
        if (canSkip)
        {
            if (Input.GetButtonDown("Submit") || Input.GetButtonDown("Cancel") || Input.GetButtonDown("Y") || Input.GetButtonDown("X"))
            {
                // Progress 4 returns to the world map. Otherwise only 6 can reach here, and it
                // goes to the title screen.
                if (PlayerPrefs.GetInt("adventure_progress") == 4)
                    SceneManager.LoadScene("Scenes/Adventure/World Map");
                else SceneManager.LoadScene("Scenes/TitleScreen");
            }
        }
    }
}
