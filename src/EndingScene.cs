/*
 * Plays the scripted ending. PlayEnding records completion in PlayerPrefs, fades this sprite,
 * animates the Moony object with DOTween, and then shows four batches of dialog, waiting after
 * each one until the box has closed. Finally it plays a jingle and loads the Credits scene. For
 * the dialog, OpenDialogBox grows the box and starts typing, Update advances on Jump once the
 * current line is fully shown, NextLine types the next line or closes, and CloseDialogBox shrinks
 * the box and sets continueCoroutine, which PlayEnding polls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;

public class EndingScene : MonoBehaviour
{
    // Public Variables
    public AudioSource sfx;
    public AudioSource sfx_audiosource;
    public AudioClip sfx_hereWeGo;

    [Header("Player Reference")]
    public GameObject Player;
    public Rigidbody2D Player_rb;
    public SpriteRenderer Player_sr;
    public Animator Player_anim;

    [Header("Dialog System Reference")]
    public GameObject DialogBox;
    public TextMeshProUGUI textComponent;
    IEnumerator typeLine;
    static int index;
    public static string[] lines;
    public AudioClip sfx_dialog;

    [Header("Progress System Reference")]
    public bool continueCoroutine = false;
    public bool storyCutscene = false;

    // Public Static Variables
    public static bool fnc_updateQuestUI;
    public static bool fnc_hideUI;
    public static bool fnc_showUI;
    public static bool fnc_isPaused;

    private void Start()
    {
        StartCoroutine(PlayEnding());
    }

    // Update is called once per frame
    void Update()
    {
        // Show Dialog > On click => Close dialogBox
        if (storyCutscene == true && Input.GetButtonDown("Jump") && DialogBox.activeSelf)
        {
            DialogBox.GetComponent<RectTransform>().sizeDelta = new Vector2(1125f, 234.375f);

            // There is no typing flag here: the text only equals the full line once TypeLine has
            // finished, so earlier presses just snap the box size.
            if (textComponent.text == lines[index])
            {
                
                NextLine();
            }
        }
    }

    IEnumerator PlayEnding()
    {
        PlayerPrefs.SetInt("global_finalDestination_completed", 1);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
        // DOFade runs over 5 seconds while the coroutine moves on after 4, so the next steps
        // overlap the fade's last second.
        GetComponent<SpriteRenderer>().DOFade(0, 5).SetEase(Ease.InCubic);
        yield return new WaitForSeconds(4);

        GameObject.Find("/Moony").transform.DOMoveY(-41.5f, 1f, false).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.95f);
        sfx_audiosource.Play();
        yield return new WaitForSeconds(1f);
        GameObject.Find("/Moony").transform.DORotate(new Vector3(0,0,0), 0.25f, RotateMode.Fast).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.4f);
        GameObject.Find("/Moony").GetComponent<SpriteRenderer>().flipX = true;
        yield return new WaitForSeconds(1f);

        storyCutscene = true;
        lines = new string[]
        {
            "Vieil homme : Hé ben!",
            "...",
            "Vieil homme : Tu nous a sauvé!",
        };
        // StartCoroutine runs OpenDialogBox up to its first yield straight away, which sets
        // continueCoroutine to false before the wait loop below reads it. For later batches this
        // clears the true left by the previous close.
        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(1f);

        lines = new string[]
        {
            "Moony : On dirait bien.",
        };
        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(3f);
        lines = new string[]
        {
            "Moony : J'ai ... J'ai tu une récompense, quelque chose !?",
        };
        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(3f);

        lines = new string[]
        {
            "Vieil Homme : Ben là... Je pensais pas que tu réussirais.. Donc.. Non, j'ai rien prévu.",
            "Vieil Homme : Maiiis, si tu veux, tu as peut-être encore le 100% à obtenir dans le jeu!",
            "Vieil Homme : Tu vas essayer de finir le jeu à 100% hein!?",
            "Moony : Attends, je vais tu être renvoyé chez moi si je ne le fais pas?",
            "Vieil Homme : Je sais pas! ... C'était pas dans le contrat!",
            "Moony : Quel contrat?",
            "Vieil Homme : Un ptit Credit Roll pour fêter ta victoire et ensuite let's go!",
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        sfx.Stop();
        sfx_audiosource.clip = sfx_hereWeGo;
        // TypeLine left the pitch at 3 and the clip set to the dialog blip, so both are reset
        // before the jingle.
        sfx_audiosource.pitch = 1;
        sfx_audiosource.Play();

        yield return new WaitForSeconds(2f);

        // Aller sur la scene Credit Roll
        SceneManager.LoadScene("Scenes/Adventure/Credits");
    }

    void NextLine()
    {
        if (storyCutscene == true)
        {
            if (index < lines.Length - 1)
            {
                index++;
                textComponent.text = string.Empty;
                typeLine = TypeLine();
                StartCoroutine(typeLine);
            }
            else
            {
                StartCoroutine(CloseDialogBox());
            }
        }
    }

    IEnumerator OpenDialogBox()
    {
        continueCoroutine = false;
        index = 0;
        textComponent.text = string.Empty;

        DialogBox.SetActive(true);
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();
        float sizeDeltaY = 0f;

        const float Size = 25f;

        // Same growth as the talk box: eleven physics steps from 0 to 250, then the height is set
        // to 234.375.
        while (DialogBoxRT.sizeDelta.y < 234f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);

            sizeDeltaY += Size;

            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 234.375f);

        typeLine = TypeLine();
        StartCoroutine(typeLine);
    }

    IEnumerator CloseDialogBox()
    {
        textComponent.text = string.Empty;
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();
        float sizeDeltaY = 234.375f;

        // Short pause before shrinking. continueCoroutine is set only after the box is fully
        // hidden.
        yield return new WaitForSeconds(0.2f);

        const float Size = 25f;
        while (DialogBoxRT.sizeDelta.y > 0f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);

            sizeDeltaY -= Size;

            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 0f);

        DialogBox.SetActive(false);

        continueCoroutine = true;
    }

    IEnumerator TypeLine()
    {
        if (storyCutscene == true)
        {
            textComponent.text = string.Empty;

            foreach (char c in lines[index].ToCharArray())
            {
                if (c.ToString() != " ")
                {
                    // Clip and pitch are set again for each letter because sfx_audiosource also
                    // plays the cutscene sounds with other settings.
                    sfx_audiosource.clip = sfx_dialog;
                    sfx_audiosource.pitch = 3;
                    sfx_audiosource.Play();
                }

                textComponent.text += c;
                yield return new WaitForFixedUpdate();
            }
        }
    }


}
