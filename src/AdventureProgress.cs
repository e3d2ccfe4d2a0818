/*
 * Runs the top-down hub scene: scripted story cutscenes, a dialog box with typed text, the quest
 * caption and a pause menu. On load, Awake and Start reset static flags shared with other scripts
 * and read the saved story step from PlayerPrefs "adventure_progress". They then place the
 * characters, lock or unlock the world portals from the boss-completion keys, and fade in from
 * black. Each frame, Update starts the coroutine named "Quest_" plus the step whenever
 * RefreshQuest is set, and lets Jump advance dialog lines. Each quest coroutine fills the static
 * lines array, calls OpenDialogBox and polls continueCoroutine until CloseDialogBox sets it after
 * the last line. It then hands control back and saves the next step.
 */
using System.Collections;
using UnityEngine.Audio;
using XInputDotNetPure;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class AdventureProgress : MonoBehaviour
{
    /// <summary>
    /// Cached copy of the "adventure_progress" key; Start, the RefreshQuest branch and the
    /// quest-caption refresh all re-read it from PlayerPrefs rather than trusting this copy. The
    /// quest coroutines write steps 1, 2, 3 and 5.
    /// </summary>
    public static int Progress;
    /// <summary>
    /// Consumed by Update: while true, the next frame starts the matching Quest_ coroutine and
    /// clears the flag, so each setting starts one cutscene.
    /// </summary>
    public static bool RefreshQuest;

    [Header("Player Reference")]
    public GameObject Player;
    public Rigidbody2D Player_rb;
    public SpriteRenderer Player_sr;
    public Animator Player_anim;

    [Header("Pause Menu")] 
    public GameObject pauseMenu;
    public Image opt_yes;
    public Image opt_no;
    public AudioClip sfx_pause;
    public AudioClip sfx_move;
    public AudioClip sfx_select;

    /// <summary>
    /// Pause choice: 0 highlights the "yes" option (leave to the title screen), 1 the "no" option
    /// (resume). Update clamps it to 0..1 and resets it to 1 each time the menu opens.
    /// </summary>
    public int menuPausePosition = 1;
    /// <summary>
    /// Edge latch for the vertical axis: one menu step per push, re-armed only once the axis reads
    /// exactly 0 again.
    /// </summary>
    public bool canMove = true;

    [Header("Quest Object Reference")]
    public GameObject quest3_tree;
    public GameObject quest_oldman;
    public Sprite quest_oldman_idle;
    public GameObject quest2_mushroom;
    public GameObject Quest_Subject;
    public GameObject Quest_Text;

    [Header("Quest Helper Reference")]
    public Transform[] Quest_1_positionPoint;
    [Range(0f, 1f)]
    public float Quest_1_pathProgress;

    [Header("Portal Reference")]
    public GameObject portal_w1;
    public GameObject portal_w2;
    public GameObject portal_w3;
    public GameObject portal_w4;
    public GameObject portal_w5;
    public GameObject portal_w2_locked;
    public GameObject portal_w3_locked;
    public GameObject portal_w4_locked;

    [Header("Audio Reference")]
    public AudioSource bgm_audiosource;
    public AudioSource sfx_audiosource;
    public AudioClip sfx_pop;
    public AudioClip sfx_dialog;
    public AudioClip sfx_ahCrap;
    public AudioClip sfx_fuckyou;

    public AudioMixer audioMixer;
    public AudioMixer audioMixerEndOfTime;
    /// <summary>
    /// Overwritten in Start with the first mixer group that matches "Master"; only its mixer is
    /// used, to set exposed parameters.
    /// </summary>
    public AudioMixerGroup exposedParameter;

    [Header("Misc. Reference")]
    public Image blackbox;
    public GameObject NewCamera;

    [Header("Dialog System Reference")]
    public GameObject DialogBox;
    public TextMeshProUGUI textComponent;
    /// <summary>
    /// Enumerator of the typing coroutine for the current line; a fresh TypeLine() is made for each
    /// line because a finished enumerator cannot be restarted.
    /// </summary>
    IEnumerator typeLine;
    /// <summary>
    /// Index into lines of the line being typed; OpenDialogBox resets it to 0 and NextLine advances
    /// it.
    /// </summary>
    static int index;
    /// <summary>
    /// Dialog lines for the next OpenDialogBox call; each quest coroutine replaces the whole array
    /// before each dialog.
    /// </summary>
    public static string[] lines;
    

    [Header("Progress System Reference")]
    public bool continueCoroutine;
    /// <summary>
    /// True while a quest cutscene runs: it hides the quest caption, lets Jump advance dialog, and
    /// lets TypeLine and NextLine act at all.
    /// </summary>
    public bool storyCutscene;
    public static bool fnc_updateQuestUI;
    public static bool fnc_hideUI;
    public static bool fnc_showUI;
    public static bool fnc_isPaused;

    void Awake()
    {

        // When all four boss keys are 1 and "global_finalDestination_completed" is 0, the scene
        // switches to the NewMusic source and to NewCamera. Disabling Main Camera here is what
        // makes the later Find("/Main Camera") in Start return null, because Find skips inactive
        // objects.
        if (PlayerPrefs.GetInt("boss1_completed") == 1 && PlayerPrefs.GetInt("boss2_completed") == 1 &&
            PlayerPrefs.GetInt("boss3_completed") == 1 && PlayerPrefs.GetInt("boss4_completed") == 1 &&
            PlayerPrefs.GetInt("global_finalDestination_completed") == 0)
        {
            Destroy(GameObject.Find("/Character").GetComponent<AudioSource>());
            GameObject.Find("/NewMusic").GetComponent<AudioSource>().Play();
            GameObject.Find("/Main Camera").SetActive(false);
            NewCamera.SetActive(true);
        }

        // Clears the static boss-intro flag of each of the five boss scripts whenever this scene
        // loads.
        Watson_core.bossIntro = false;
        Nanofive_core.bossIntro = false;
        Cindzy_core.bossIntro = false;
        Tashiro_core.bossIntro = false;
        DarkMoony_core.bossIntro = false;

    }

    void Start()
    {
        if (GameObject.Find("/GameMusic2") != null)
        {
            Destroy(GameObject.Find("/GameMusic2"));
        }
        
        Spaceship.onSpaceship = false;
        Movement.canMove = true;
        BonusStagePortal.toBonusStageBool = false;
    
        // Indexes the first match without checking, so a mixer with no group matching "Master"
        // throws here and the rest of Start does not run.
        exposedParameter = audioMixer.FindMatchingGroups("Master")[0];

        // Puts the exposed mixer parameters back to neutral: a 22000 Hz low-pass cutoff leaves the
        // audible range unfiltered, and an echo wet mix of 0 removes the echo.
        exposedParameter.audioMixer.SetFloat("LowPass Cutoff", 22000);
        exposedParameter.audioMixer.SetFloat("Echo Wetmix", 0f);

        // "global_volume" defaults to 1 when the key is absent; the pause menu halves this value
        // and later restores it from the same key.
        AudioListener.volume = PlayerPrefs.GetFloat("global_volume", 1f);
        bgm_audiosource.volume = 0.64f;
        Config.firstArrivalInStage = true;
        CameraFollow.offset = new Vector3(0, 0, -2);
        CameraFollow.newOffset = new Vector3(0, 0, -2);
        Destroy(GameObject.FindGameObjectWithTag("GameMusic"));

        continueCoroutine = false;
        fnc_isPaused = false;
        storyCutscene = false;
        // Only creates the enumerator; typing starts when OpenDialogBox runs it.
        typeLine = TypeLine();
        MovementTopDown.haveControl = true;
        Config.fnc_DeadCoroutine = false;
        ConfigBreakTheTarget.fnc_RetryCoroutine = false;
        Progress = PlayerPrefs.GetInt("adventure_progress", 0);

        // Only steps 0 and 4 start their cutscene as soon as the scene loads; for any other step,
        // Update starts a quest only once RefreshQuest becomes true.
        if (Progress == 0 || Progress == 4)
        {
            RefreshQuest = true;
        }

        // Forces the first Update to show the caption image for the loaded step.
        fnc_updateQuestUI = true;

        // Quest_1 saves step 2 before the old man's path walk ends, so a reload during that walk
        // would otherwise leave him at his scene position rather than the path's end.
        if (Progress == 2)
        {
            // On place mr vieux au bon endroit au cas où
            quest_oldman.transform.position = GameObject.Find("/Globals/Quests/Quest_1/path10").transform.position;
        }

        // From step 3 on, the old man and the player are placed at fixed spots next to each other,
        // and the camera jumps there at z = -100.
        if (Progress >= 3)
        {
            quest_oldman.transform.position = new Vector2(64f, -41f);
            Player.transform.position = new Vector2(66f, -40.41745f);
            // Null here when Awake disabled Main Camera for the final-destination setup, in which
            // case NewCamera is the one moved.
            if(GameObject.Find("/Main Camera") != null)
            {
                GameObject.Find("/Main Camera").transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -100);
            }
            else
            {
                NewCamera.transform.position = new Vector3(Player.transform.position.x, Player.transform.position.y, -100);
            }
            
        }

        // Rumble OFF
        GamePad.SetVibration(PlayerIndex.One, 0.0f, 0.0f);

        //Blocage des portails
        if (PlayerPrefs.GetInt("boss1_completed") == 1)
        {
            portal_w2.SetActive(true);
            portal_w2_locked.SetActive(false);
        }
        else
        {
            portal_w2.SetActive(false);
            portal_w2_locked.SetActive(true);
        }

        if (PlayerPrefs.GetInt("boss2_completed") == 1)
        {
            portal_w3.SetActive(true);
            portal_w3_locked.SetActive(false);
        }
        else
        {
            portal_w3.SetActive(false);
            portal_w3_locked.SetActive(true);
        }

        if (PlayerPrefs.GetInt("boss3_completed") == 1)
        {
            portal_w4.SetActive(true);
            portal_w4_locked.SetActive(false);
        }
        else
        {
            portal_w4.SetActive(false);
            portal_w4_locked.SetActive(true);
        }

        if (PlayerPrefs.GetInt("boss4_completed") == 1)
        {
            portal_w5.SetActive(true);
        }
        else
        {
            portal_w5.SetActive(false);
        }

        // Fades the black overlay from opaque over 200 fixed updates (1 divided by 0.005).
        StartCoroutine(FadeBlackBox());
    }

    void Update()
    {
        // Start of cutscene -------------------------------------

        if (storyCutscene && !MovementTopDown.haveControl)
        {   
            // Jump only acts during a cutscene while top-down control is withheld, and only while
            // the dialog box is shown.
            if (Input.GetButtonDown("Jump"))
            {
                if (DialogBox.activeSelf == true)
                {
                    // Snapping the box to full height ends OpenDialogBox's grow loop early,
                    // because its check (height below 234) then fails.
                    DialogBox.GetComponent<RectTransform>().sizeDelta = new Vector2(1125f, 234.375f);

                    // Advances only once the line is fully typed, since TypeLine builds the text
                    // character by character. A press while a line is still typing does nothing
                    // more than the resize above.
                    if (textComponent.text == lines[index])
                    {
                        NextLine();
                    }
                }
            }
        }

        if (RefreshQuest)
        {
            // Re-reads the saved step so that a value written by another script is used; for
            // example, step 4 starts the coroutine "Quest_4" by name.
            Progress = PlayerPrefs.GetInt("adventure_progress", 0);
            StartCoroutine("Quest_" + Progress.ToString());
            RefreshQuest = false;
            fnc_updateQuestUI = true;
        }

        // Start of QuestUI -------------------------------------

        if (storyCutscene)
        {
            // Runs every frame, so the caption is hidden for the whole cutscene and shown again on
            // the first frame after storyCutscene clears.
            Quest_Subject.SetActive(false);
            Quest_Text.SetActive(false);
        }
        else
        {
            Quest_Subject.SetActive(true);
            Quest_Text.SetActive(true);
        }

        if (fnc_updateQuestUI == true)
        {
            // Because the block above just set the caption's active state from storyCutscene, this
            // only refreshes outside a cutscene. The flag below is cleared either way, which is
            // why the quests raise it only after clearing storyCutscene.
            if (Quest_Text.activeSelf == true)
            {
                Progress = PlayerPrefs.GetInt("adventure_progress", 0);
                
                // Hides the seven caption images (steps 0 to 6) and then shows only the one for
                // the current step; for example, step 3 enables "quest_3_text".
                GameObject.Find("/Canvas/Quest/quest_0_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_1_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_2_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_3_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_4_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_5_text").GetComponent<Image>().enabled = false;
                GameObject.Find("/Canvas/Quest/quest_6_text").GetComponent<Image>().enabled = false;

                GameObject.Find("/Canvas/Quest/quest_" + Progress.ToString() + "_text").GetComponent<Image>().enabled = true;
            }

            fnc_updateQuestUI = false;
        }

        // Start of Dialog/Pause logic -------------------------------------
        
        if(fnc_isPaused == false && MovementTopDown.haveControl == true && Input.GetButtonDown("Start"))
        {
            sfx_audiosource.clip = sfx_pause;
            sfx_audiosource.Play();
            // With timeScale at 0, the coroutines waiting on WaitForSeconds or WaitForFixedUpdate
            // stop advancing, so cutscene timing, typing and fades freeze too.
            Time.timeScale = 0f;
            Movement.haveControl = false;
            fnc_isPaused = true;
            pauseMenu.SetActive(true);
            // Halves the current volume, for example 0.8 to 0.4; resuming reloads it from
            // PlayerPrefs rather than doubling it.
            AudioListener.volume = AudioListener.volume / 2;
            menuPausePosition = 1;
        }
        else if(fnc_isPaused == true && Input.GetButtonDown("Start"))
        {
            sfx_audiosource.clip = sfx_pause;
            sfx_audiosource.Play();
            Time.timeScale = 1f;            
            pauseMenu.SetActive(false);
            AudioListener.volume = PlayerPrefs.GetFloat("global_volume", 1f);
            fnc_isPaused = false;
            // Movement control comes back after a 0.1 s delay rather than in the same frame; the
            // Submit path further down restores it at once.
            StartCoroutine(DelayFrameHaveControl());
        }

        if(fnc_isPaused == true)
        {
            // Up lowers the position and down raises it. The clamp below undoes moves past either
            // end, so pressing down at 1 goes to 2, is clamped back to 1, and still plays the move
            // sound.
            if (Input.GetAxisRaw("Vertical") > 0f && canMove == true)
            {
                menuPausePosition -= 1;
                canMove = false;
                sfx_audiosource.clip = sfx_move;
                sfx_audiosource.Play();
                
            }
            if (Input.GetAxisRaw("Vertical") < 0f && canMove == true)
            {
                menuPausePosition += 1;
                canMove = false;
                sfx_audiosource.clip = sfx_move;
                sfx_audiosource.Play();
            }

            if (menuPausePosition < 0)
            {
                menuPausePosition = 0;
            }
            if (menuPausePosition > 1)
            {
                menuPausePosition = 1;
            }

            if(Input.GetAxisRaw("Vertical") == 0f && canMove == false){
                canMove = true;
            }

            if (menuPausePosition == 0)
            {
                opt_yes.color = new Color(0,1,0.78f,1);
                opt_no.color = new Color(1, 1, 1, 1);
            }
            else if (menuPausePosition == 1)
            {
                opt_yes.color = new Color(1, 1, 1, 1);
                opt_no.color = new Color(0, 1, 0.78f, 1);
            }
            // The option is chosen on the Submit press of the current frame, after that frame's
            // move and clamp.
            if (Input.GetButtonDown("Submit"))
            {
                if (menuPausePosition == 1)
                {
                    sfx_audiosource.clip = sfx_select;
                    sfx_audiosource.Play();
                    Time.timeScale = 1f;
                    pauseMenu.SetActive(false);
                    AudioListener.volume = PlayerPrefs.GetFloat("global_volume", 1f);
                    fnc_isPaused = false;
                    Movement.haveControl = true;
                }
                else if (menuPausePosition == 0)
                {
                    sfx_audiosource.clip = sfx_select;
                    sfx_audiosource.Play();
                    // timeScale is restored before the scene change because it is global and would
                    // otherwise carry over to the title screen at 0.
                    Time.timeScale = 1f;
                    fnc_isPaused = false;
                    SceneManager.LoadScene("TitleScreen");
                }
            }

        }

        



    }

    /// <summary>
    /// With 9 lines, index 0 through 7 advances and types the next line; at index 8 (the last) the
    /// box closes instead, which later releases the waiting quest.
    /// </summary>
    void NextLine()
    {
        if (storyCutscene == true)
        {
            if (index < lines.Length - 1)
            {
                index++;
                // Cleared before typing so that the completion check in Update compares only the
                // new line.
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

    /// <summary>
    /// Restores control of the side-view Movement script after the resume press; the top-down
    /// control flag is not touched.
    /// </summary>
    IEnumerator DelayFrameHaveControl()
    {
        yield return new WaitForSeconds(0.1f);
        Movement.haveControl = true;
    }

    /// <summary>
    /// Prepares the dialog: it clears the handshake and index, stops the player's body and run
    /// animation (which also halts the downward run in Quest_0), then grows the box and types the
    /// first line.
    /// </summary>
    IEnumerator OpenDialogBox()
    {
        continueCoroutine = false;
        index = 0;
        textComponent.text = string.Empty;
        Player.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Player.GetComponent<Animator>().SetBool("isRunning", false);

        DialogBox.SetActive(true);
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();

        float sizeDeltaY = 0f;

        // Height is set before the step is added: 0, 25, ..., 225, then 250, which ends the loop
        // after 11 fixed updates; the line below snaps the overshoot back to full height.
        while (DialogBoxRT.sizeDelta.y < 234f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);
            sizeDeltaY = sizeDeltaY + 25f;            
            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 234.375f);                
        typeLine = TypeLine();
        StartCoroutine(typeLine);
    }

    /// <summary>
    /// Called by NextLine after the last line; it is the only place that sets continueCoroutine to
    /// true.
    /// </summary>
    IEnumerator CloseDialogBox()
    {
        textComponent.text = string.Empty;
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();
        float sizeDeltaY = 234.375f;
        // Waits 0.2 s before shrinking. The heights then go 234.375, 209.375, ... 9.375, -15.625
        // over 11 fixed updates before being snapped to 0 and the box disabled.
        yield return new WaitForSeconds(0.2f);

        while (DialogBoxRT.sizeDelta.y > 0f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);
            sizeDeltaY = sizeDeltaY - 25f;
            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 0f);
        DialogBox.SetActive(false);
        continueCoroutine = true;
    }

    /// <summary>
    /// Types the current line one character per fixed update, playing the dialog sound at pitch 3
    /// for each non-space character. The pitch stays at 3 afterward, so the quests set it back to 1
    /// before other clips.
    /// </summary>
    IEnumerator TypeLine()
    {   
        if (storyCutscene == true)
        {
            textComponent.text = string.Empty;
            // Reads lines[index] as it stands when the coroutine starts, so index must be set
            // before each call.
            foreach (char c in lines[index].ToCharArray())
            {
                if (c != ' ')
                {
                    sfx_audiosource.clip = sfx_dialog;
                    sfx_audiosource.pitch = 3f;
                    sfx_audiosource.Play();
                }
                textComponent.text += c;
                yield return new WaitForFixedUpdate();
            }
        }
    }

    IEnumerator FadeBlackBox()
    {

        float opacity = 1f;

        // Lowers alpha by 0.005 per fixed update, from 1 to about 0 in roughly 200 steps.
        while (opacity > 0f)
        {
            opacity -= 0.005f;
            blackbox.color = new Color(0, 0, 0, opacity);
            yield return new WaitForFixedUpdate();
        }

        yield return null;

    }

    // Versus démo!
    IEnumerator Quest_0()
    {

        // Withholds control and hides the player for 4 s, then shows the player with a sound and
        // flips the sprite left and right at 0.55 s intervals before the first dialog.
        storyCutscene = true;
        MovementTopDown.haveControl = false;
        Player.GetComponent<SpriteRenderer>().enabled = false;

        yield return new WaitForSeconds(4f);

        sfx_audiosource.clip = sfx_pop;
        // Resets the pitch, which TypeLine may have left at 3.
        sfx_audiosource.pitch = 1f;
        sfx_audiosource.Play();
        Player.GetComponent<SpriteRenderer>().enabled = true;

        yield return new WaitForSeconds(2f);

        Player.GetComponent<SpriteRenderer>().flipX = true;

        yield return new WaitForSeconds(0.55f);

        Player.GetComponent<SpriteRenderer>().flipX = false;

        yield return new WaitForSeconds(0.55f);

        Player.GetComponent<SpriteRenderer>().flipX = true;

        yield return new WaitForSeconds(0.55f);

        Player.GetComponent<SpriteRenderer>().flipX = false;

        lines = new string[]{
            "Mais...",
            "Qu'est-ce que je fais ici?",
            "...",
            "Watson!?",
            "...",
            "Je serais-tu ... dans un autre monde!?",
            "Je suis dans un isekai!",
            "...",
            "Ok! Ne paniquons pas.. Il y a surement quelqu'un ici qui pourra me dire où je suis."
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        float distanceMoved = 0;
        Player_anim.SetBool("isRunning", true);

        // Runs 58 fixed updates (57 steps of 0.0175 reach only 0.9975), pushing the body downward
        // at a set velocity each step. The velocity is not zeroed here; the OpenDialogBox call
        // below zeroes it.
        while (distanceMoved < 1f)
        {
            distanceMoved = distanceMoved + 0.0175f;
            Player_rb.linearVelocity = new Vector2(0f, -250f);
            yield return new WaitForFixedUpdate();
        }

        Player_anim.SetBool("isRunning", false);

        lines = new string[]{
            "On va juste espérer qu'on est pas rendu dans Resident Evil..."
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        MovementTopDown.haveControl = true;
        storyCutscene = false;
        // Step 1 is saved only after both dialogs end, so leaving mid-cutscene replays step 0 on
        // the next load.
        PlayerPrefs.SetInt("adventure_progress", 1);
        fnc_updateQuestUI = true;

    }

    // Versus l'accueil!
    IEnumerator Quest_1()
    {

        storyCutscene = true;
        MovementTopDown.haveControl = false;
        Player_anim.SetBool("isRunning", false);

        yield return new WaitForSeconds(0.5f);

        // Makes the player and the old man face each other, depending on who is further right.
        if (Player.transform.position.x > quest_oldman.transform.position.x)
        {            
            Player.GetComponent<SpriteRenderer>().flipX = true;
            quest_oldman.GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            Player.GetComponent<SpriteRenderer>().flipX = false;
            quest_oldman.GetComponent<SpriteRenderer>().flipX = true;
        }

        yield return new WaitForSeconds(0.5f);

        lines = new string[]{
            "Vieil homme : Hé, toi!",
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        quest_oldman.GetComponent<Animator>().enabled = true;

        // The old man walks toward the player at 0.08 units per fixed update. Only the vertical
        // gap is tested, so the loop stops when he is within 1.5 units below the player's height,
        // whatever the horizontal distance.
        while (Player.transform.position.y - quest_oldman.transform.position.y > 1.5f)
        {
            quest_oldman.transform.position = Vector2.MoveTowards(quest_oldman.transform.position, Player.transform.position, 0.08f);
            yield return new WaitForFixedUpdate();
        }

        quest_oldman.GetComponent<Animator>().enabled = false;
        quest_oldman.GetComponent<SpriteRenderer>().sprite = quest_oldman_idle;

        lines = new string[]{
            "Vieil homme : D'où tu viens habillé comme ça?",
            "...",
            "Vieil homme : Mais attends...",
            "Vieil homme : Tu ne serais pas Moony!?",
            "Moony : Oui?",
            "Vieil homme : Mais tu es notre sauveur!!!",
            "Moony : Comment ça?",
            "Vieil homme : Comment ça!? Mais parce que ton nom est dans le titre du jeu, voyons!",
            "Moony : Le titre du jeu?",
            "Vieil homme : Bien sur! Notre créateur t'attendais afin que tu puisse nous délivrer!",
            "Moony : ... Vous délivrer de quoi exactement?",
            "Vieil homme : ON LE SAIT PAS!",
            "Vieil homme : Notre créateur est pas bon avec les scénario, il préfère voir les gens crever à répétition.",
            "Vieil homme : Nous avons donc besoin de toi pour vaincre le vilain Boss!",
            "Moony : Il y a un boss à la toute fin?",
            "Vieil homme : Aucune idée! Mais notre créateur aime pas les dialogues non plus. Alors vient que je te montre quelque chose!"
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Moves the first path waypoint to the old man's current spot, so the path walk starts
        // where he stands instead of jumping.
        GameObject.Find("/Globals/Quests/Quest_1/path1").transform.position = new Vector2(quest_oldman.transform.position.x, quest_oldman.transform.position.y);        
        quest_oldman.GetComponent<Animator>().enabled = true;
        quest_oldman.GetComponent<SpriteRenderer>().flipX = false;
        // Control and step 2 are given back before the path walk, so the player can move while the
        // old man walks away.
        MovementTopDown.haveControl = true;
        storyCutscene = false;
        PlayerPrefs.SetInt("adventure_progress", 2);
        yield return new WaitForSeconds(0.1f);
        fnc_updateQuestUI = true;

        // Places him along the path each fixed update; from 0 this takes 334 steps, and he then
        // switches to his idle sprite.
        while (Quest_1_pathProgress < 1f)
        {
            iTween.PutOnPath(quest_oldman, Quest_1_positionPoint, Quest_1_pathProgress);
            Quest_1_pathProgress += 0.003f;
            yield return new WaitForFixedUpdate();
        }

        quest_oldman.GetComponent<Animator>().enabled = false;
        quest_oldman.GetComponent<SpriteRenderer>().sprite = quest_oldman_idle;

    }

    // Versus le village!
    IEnumerator Quest_2()
    {

        storyCutscene = true;
        MovementTopDown.haveControl = false;
        Player_anim.SetBool("isRunning", false);

        yield return new WaitForSeconds(0.5f);

        // Same facing logic as in Quest_1, based on the two horizontal positions.
        if (Player.transform.position.x > quest_oldman.transform.position.x)
        {            
            Player.GetComponent<SpriteRenderer>().flipX = true;
            quest_oldman.GetComponent<SpriteRenderer>().flipX = false;
        }
        else
        {
            Player.GetComponent<SpriteRenderer>().flipX = false;
            quest_oldman.GetComponent<SpriteRenderer>().flipX = true;
        }

        yield return new WaitForSeconds(0.5f);

        lines = new string[]{
            "Vieil homme : Tu vois ça?",
            "Moony : Oui?",
            "Vieil homme : Il est là ton scénario!",
            "Moony : Donc ce portail me téléportera dans un RPG!?",
            "Vieil homme : Non. Dans un platformer comme tu les aimes!",
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Plays a reaction clip between the two dialogs, with the pitch reset from the typing
        // sound and 1.2 s left for it to play.
        sfx_audiosource.clip = sfx_ahCrap;
        sfx_audiosource.pitch = 1f;
        sfx_audiosource.Play();

        yield return new WaitForSeconds(1.2f);

        lines = new string[]{
            "Vieil homme : Il faut que tu nous sauves alors tu n'as pas le choix",
            "Moony : Et si je le fait... Je vais être renvoyé chez moi?",
            "Vieil homme : Bin oui !",
            "Vieil homme : ...... ça doit!",
            "Moony : Bon, de toute façon, aussi bien se rendre utile!",
            "Vieil homme : C'est bon ça! Allez! Va dans le portail et commence ton aventure!"
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        MovementTopDown.haveControl = true;
        storyCutscene = false;
        // Saves step 3, which on the next load puts both characters at their fixed spots in Start.
        PlayerPrefs.SetInt("adventure_progress", 3);
        yield return new WaitForSeconds(0.1f);
        fnc_updateQuestUI = true;        

    }    

    // 2e partie du village
    IEnumerator Quest_4()
    {

        storyCutscene = true;
        MovementTopDown.haveControl = false;
        Player_anim.SetBool("isRunning", false);        

        yield return new WaitForSeconds(0.5f);

        lines = new string[]{
            "Vieil homme : Tu nous a enfin sauvé!"
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Between the first two dialogs, the player's sprite is flipped to face the other way
        // after a 0.5 s pause.
        yield return new WaitForSeconds(0.5f);                
        Player.GetComponent<SpriteRenderer>().flipX = true;        

        yield return new WaitForSeconds(0.5f);

        lines = new string[]{
            "Vieil homme : Ah.. Non...",
            "Vieil homme : C'était juste le premier niveau...",
            "Vieil homme : Je me disais bien que c'était trop rapide..."
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        // Reaction clip at normal pitch, with 1.2 s before the long explanation dialog.
        sfx_audiosource.clip = sfx_fuckyou;
        sfx_audiosource.pitch = 1f;
        sfx_audiosource.Play();

        yield return new WaitForSeconds(1.2f);

        lines = new string[]{
            "Vieil homme : Bon! Une voix divine m'a transmise des informations importante pendant ton absence.",
            "Moony : Ah bon?",
            "Vieil homme : Elle disait que puisque tu as complété le premier niveau, le pouvoir de la pacane t'es maintenant attribué dans ce niveau.",
            "Moony : C'est-à-dire ?",
            "Vieil homme : Que lorsque tu refais un niveau que tu as déjà complété, tu pourras utiliser des armes, ce qui rendra le niveau évidemment plus facile afin d'obtenir les collectables qui y sont cachés.",
            "Moony : Pourquoi je les ai pas directement dès le début?",
            "Vieil homme : ... Pour pas que ça soit trop facile!",
            "Vieil homme : La première fois où tu traverse un niveau, tu devras le compléter en te méfiant des ennemis, des pièges, etc.",
            "Vieil homme : Mais ensuite, quand tu débloques les armes, tu pourras détruire les ennemis! Ça t'aidera à obtenir les pièces de Watson qui sont cachées sans subir des morts à répétition causée par les ennemis.",
            "Moony : C'est génial! J'ai l'impression que le but de ce jeu n'est pas juste de me faire crever 2000 fois, le créateur est vraiment gentil cette fois!",
            "Moony : Mais qu'est-ce qu'une pièce de Watson?",
            "Vieil homme : Ce sont des grosses pièces qui sont caché dans les niveaux. Il y en a trois par niveau.",
            "Moony : Qu'est-ce qui arrive quand je ramasse les trois?",
            "Vieil homme : Alors, accroche-toi bien!",
            "Vieil homme : ... Quand tu obtiens les 3 pièces de Watson d'un niveau ... Tu auras obtenu les 3 pièces du niveau!",
            "Moony : ... C'est tout? Ça fait rien?",
            "Vieil homme : Rien pentoute!",
            "Vieil homme : Mais si tu veux nous sauver à 100%, c'est primordial!!!",
            "Vieil homme : T'es Moony quand même! Tu vas faire le jeu à 100% hein!? Bin oui bin oui!",
            "Moony : J'imagine!",
            "Vieil homme : WOOHOO!",
            "Vieil homme : Sinon, pour revenir aux armes, avant que tu demandes comment les utiliser... Tu peux voir le contrôle du jeu quand tu pèses sur START dans un niveau.",
            "Vieil homme : Tu remarqueras donc qu'il est aussi possible de fixer ta direction. Ça aidera si tu veux attaquer d'un côté tout en te dirigeant de l'autre côté!",
            "Vieil homme : Tu remarqueras aussi que tu peux figer dans les airs. Ça n'empêche pas le damage, mais c'est primordial pour esquiver certaines attaques vaincre les boss!",
            "Vieil homme : Donc voilà! J'ai cru entendre que d'autres secrets sont cachés partout! Les autres villageois auraient peut-être des informations là-dessus!",
            "Vieil homme : Maintenant sauves-nous !",
            "Vieil homme : ... Même si on sait pas de quoi!"
        };

        StartCoroutine(OpenDialogBox());

        while (continueCoroutine == false)
        {
            yield return new WaitForSeconds(0.3f);
        }

        MovementTopDown.haveControl = true;
        storyCutscene = false;
        // Saves step 5, not 4; step 4 is only ever read, in Start, where it starts this cutscene
        // on load.
        PlayerPrefs.SetInt("adventure_progress", 5);
        yield return new WaitForSeconds(0.1f);
        fnc_updateQuestUI = true;

    }

}
