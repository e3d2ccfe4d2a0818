/*
 * Turns a trigger into a world portal: when the player touches it, a coroutine takes away movement
 * and eases the player onto the portal object, then either loads Stage 9 at once for world 5 or
 * opens a world selection panel whose completion markers come from PlayerPrefs. While the panel is
 * open, Update moves a cursor over three options (two stages and a boss) with horizontal input,
 * and Submit loads the chosen scene only if its PlayerPrefs unlock keys are set. Cancel hides the
 * panel and walks the player two units down before returning control. The static
 * MovementTopDown.haveControl flag and the inWorldSelection field keep these phases in order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using XInputDotNetPure;

public class portal : MonoBehaviour
{
    // Grab the Platforming Controller
    public GameObject Player;
    /// <summary>
    /// Portal object the player is pulled onto; found once by name in Start and read every physics
    /// step by MoveToCenter, so it must exist when the player enters.
    /// </summary>
    private GameObject worldObject;
    
    // World Sprites reference
    public Sprite world1, world2, world3, world4, world5;
    // World Selection GameObject
    public GameObject WorldSelection;
    // Selected World + Selected Menu Options
    [Range(1, 5)]
    public int world = 1;

    // SFX variables
    public AudioSource pauseSfx;
    /// <summary>
    /// All four clips share the single pauseSfx source; each use assigns the clip and then calls
    /// Play, so a new sound cuts off whatever that source was playing.
    /// </summary>
    public AudioClip sfx_pause, sfx_move, sfx_select, sfx_error;

    /// <summary>
    /// Option images in cursor order: menuSelection 0, 1 and 2 highlight stage1, stage2 and stage3
    /// respectively.
    /// </summary>
    public Image opt_stage1, opt_stage2, opt_stage3;
    /// <summary>
    /// Kept within 0 to 2 by the clamp in Update and reset to 0 when the panel is left, so the
    /// cursor starts on the first option each time.
    /// </summary>
    public int menuSelection;
    /// <summary>
    /// Gates all menu input in Update; set true only at the end of MoveToCenter, after the markers
    /// are drawn, and false at the start of LeaveWorldSelection.
    /// </summary>
    public bool inWorldSelection;
    /// <summary>
    /// Edge latch so one push of the stick moves the cursor by one option: cleared on a move and
    /// set again only when the axis reads exactly 0.
    /// </summary>
    public bool canMove;

    // Start is executed when the component is loaded
    void Start()
    {
        // Builds the path from the world number, so world 3 looks for "/Scenery/Portal_w3"; if
        // nothing has that path, worldObject stays null and MoveToCenter fails when it reads its
        // position.
        worldObject = GameObject.Find("/Scenery/Portal_w" + world.ToString());
    }

    // Detects when player has entered the Trigger
    private void OnTriggerEnter2D(Collider2D other)
    {
        // Only the object tagged Player starts the approach; other colliders entering the trigger
        // are ignored.
        if (other.gameObject.tag == "Player")
        {
            // Call MoveToCenter
            StartCoroutine(MoveToCenter());
        }
    }

    /// <summary>
    /// Runs every frame but does nothing until MoveToCenter has opened the panel, so the cursor
    /// cannot be moved while the player is still sliding in.
    /// </summary>
    void Update()
    {
        if (inWorldSelection == true) {
            // cursor selection
            if (Input.GetAxisRaw("Horizontal") > 0 && canMove == true) {
                // increment selection
                menuSelection += 1;
                // prevent additional input until the axis is released
                canMove = false;
                // play sfx
                pauseSfx.clip = sfx_move;
                pauseSfx.Play();
            } if (Input.GetAxisRaw("Horizontal") < 0 && canMove == true) {
                // decrement selection
                menuSelection -= 1;
                // prevent additional input until the axis is released
                canMove = false;
                // play sfx
                pauseSfx.clip = sfx_move;
                pauseSfx.Play();
            }
            // cursor bounds
            if (menuSelection < 0) {
                // Clamping comes after the move, so holding right from option 2 makes 3, which is
                // set back to 2 here.
                menuSelection = 0;
            } if (menuSelection > 2) {
                menuSelection = 2;
            }
            // allow input again once the axis is released
            if (Input.GetAxisRaw("Horizontal") == 0 && canMove == false) {
                // Needs the raw axis at exactly zero, so a stick resting slightly off center keeps
                // the cursor locked.
                canMove = true;
            }
            
            // color cycle
            if (menuSelection == 0) {
                // Exactly one option is tinted and the other two are reset to white every frame,
                // so the highlight always follows menuSelection.
                opt_stage1.color = new Color(0f, 1f, 0.78f, 1f);    // #00FFC7
                opt_stage2.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
                opt_stage3.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
            } else if (menuSelection == 1) {
                opt_stage1.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
                opt_stage2.color = new Color(0f, 1f, 0.78f, 1f);    // #00FFC7
                opt_stage3.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
            } else if (menuSelection == 2) {
                opt_stage1.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
                opt_stage2.color = new Color(1f, 1f, 1f, 1f);       // #FFFFFF
                opt_stage3.color = new Color(0f, 1f, 0.78f, 1f);    // #00FFC7
            }
            
            // select handling
            if (Input.GetButtonDown("Submit")) {
                // The first option is the first stage of the world, numbered 2n-1: world 2 loads
                // Stage 3. For any world other than 1 to 4 only the select sound plays and no
                // scene loads.
                if (menuSelection == 0) {
                    // play sfx
                    pauseSfx.clip = sfx_select;
                    pauseSfx.Play();
                    
                    // start selection
                    if (world == 1) {
                        SceneManager.LoadScene("Scenes/Adventure/Stage 1");
                    } else if (world == 2) {
                        SceneManager.LoadScene("Scenes/Adventure/Stage 3");
                    } else if (world == 3) {
                        SceneManager.LoadScene("Scenes/Adventure/Stage 5");
                    } else if (world == 4) {
                        SceneManager.LoadScene("Scenes/Adventure/Stage 7");
                    }

                } else if (menuSelection == 1) {
                    // play sfx
                    pauseSfx.clip = sfx_select;
                    // The second stage (2n) needs stage 2n-1 completed. PlayerPrefs.GetInt returns
                    // 0 for a missing key, so a stage never finished counts as locked, and the
                    // select clip set above is swapped for the error clip.
                    if (world == 1 && PlayerPrefs.GetInt("stage1_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Stage 2");
                    } else if (world == 2 && PlayerPrefs.GetInt("stage3_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Stage 4");
                    } else if (world == 3 && PlayerPrefs.GetInt("stage5_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Stage 6");
                    } else if (world == 4 && PlayerPrefs.GetInt("stage7_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Stage 8");
                    } else {
                        // Error
                        pauseSfx.clip = sfx_error;
                        pauseSfx.Play();
                    }
                } else if (menuSelection == 2) {
                    // play sfx
                    pauseSfx.clip = sfx_select;
                    // The boss of world n needs both stage keys of that world equal to 1; for
                    // example world 1 needs stage1_completed and stage2_completed.
                    if (world == 1 && PlayerPrefs.GetInt("stage1_completed") == 1 && PlayerPrefs.GetInt("stage2_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Boss 1");
                    } else if (world == 2 && PlayerPrefs.GetInt("stage3_completed") == 1 && PlayerPrefs.GetInt("stage4_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Boss 2");
                    } else if (world == 3 && PlayerPrefs.GetInt("stage5_completed") == 1 && PlayerPrefs.GetInt("stage6_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Boss 3");
                    } else if (world == 4 && PlayerPrefs.GetInt("stage7_completed") == 1 && PlayerPrefs.GetInt("stage8_completed") == 1) {
                        pauseSfx.Play();
                        SceneManager.LoadScene("Scenes/Adventure/Boss 4");
                    } else {
                        // Error
                        pauseSfx.clip = sfx_error;
                        pauseSfx.Play();
                    }
                }
            }

            // cancel handling
            if (Input.GetButtonDown("Cancel")) {
                // play sfx
                pauseSfx.clip = sfx_select;
                pauseSfx.Play();

                // The select sound starts before the coroutine, and the coroutine at once clears
                // inWorldSelection, so Cancel is handled only once.
                StartCoroutine(LeaveWorldSelection());
            }
        }
    }

    /// <summary>
    /// Reverses the entry: closes the panel and drops menu input, then moves the player straight
    /// down 2 units at 0.04 per physics step (about 50 steps) with the run animation forced on, and
    /// gives control back only once the target height is passed.
    /// </summary>
    private IEnumerator LeaveWorldSelection() {
        // Disable WorldSelection Block
        inWorldSelection = false;
        // Disable controller
		MovementTopDown.haveControl = false;
        // Manually turn 'isRunning' mode on
        Player.GetComponent<Animator>().SetBool("isRunning", true);
        // Set Menu Selection back to Adventure
        menuSelection = 0;

        // Hide UI
        WorldSelection.SetActive(false);

        // Calculates how far down the player should move
        float destinationPlayerPositionY = Player.transform.position.y - 2f;
        // Until player hits marker, move them down
        while (Player.transform.position.y > destinationPlayerPositionY)
        {
            // Constantly move player
            Player.transform.position = new Vector2(Player.transform.position.x, Player.transform.position.y - 0.04f);
            // Move once per physics step
            yield return new WaitForFixedUpdate();
        }
        
        // Return 'isRunning' to normal and return control to player
        Player.GetComponent<Animator>().SetBool("isRunning", false);
		// Control comes back only here, after the walk, so the player cannot move back into the
		// trigger while being pushed out.
		MovementTopDown.haveControl = true;
    }

    /// <summary>
    /// Pulls the player onto worldObject by covering 5% of the remaining distance each physics
    /// step, so from 1 unit away the gap falls below 0.08 after 50 steps (0.95^50 is about 0.077).
    /// Vibration runs only while the player is moving. Afterwards the panel is filled in and
    /// opened, and inWorldSelection is set last so Update starts reading input only when the panel
    /// is ready.
    /// </summary>
    private IEnumerator MoveToCenter()
    {
        // Vibrate controller
        GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f);
        // Disable controller
		MovementTopDown.haveControl = false;
        // Ensure player animator is not playing run animation
        Player.GetComponent<Animator>().SetBool("isRunning", false);

        // move until the player's positon is centered
        while (Vector2.Distance(Player.transform.position, worldObject.transform.position) > 0.08f)
        {
            // Constantly move player
            Player.transform.position = Vector2.Lerp(Player.transform.position, worldObject.transform.position, 0.05f);
            // Move once per physics step
            yield return new WaitForFixedUpdate();
        }

        // Turn off Vibration
        GamePad.SetVibration(PlayerIndex.One, 0, 0);

        // World 5 goes straight to Stage 9
        if (world == 5) {
            // World 5 has no panel: its scene loads straight away, and yield break ends the
            // coroutine so the panel code below does not run.
            SceneManager.LoadScene("Scenes/Adventure/Stage 9");
            yield break;
        }

        // Load World Selection

        // Change picture
        WorldSelection.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = world1;

        // The portrait is the first child of the panel's first child; world1 is assigned above as
        // a default, and these checks replace it for other worlds.
        if (world == 2)
        {
            WorldSelection.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = world2;
        }
        if (world == 3)
        {
            WorldSelection.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = world3;
        }
        if (world == 4)
        {
            WorldSelection.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = world4;
        }
        if (world == 5)
        {
            WorldSelection.transform.GetChild(0).transform.GetChild(0).GetComponent<Image>().sprite = world5;
        }

        // Shows completion markers based on PlayerPrefs
        WorldSelection.SetActive(true);
        // The panel is activated above before these lookups because GameObject.Find only returns
        // active objects. The same three marker slots are reused for every world: slot 1 shows
        // stage 2n-1, slot 2 shows stage 2n and slot 3 shows boss n, each shown or hidden
        // explicitly so no marker is left over from another world.
        if (world == 1) {
            if (PlayerPrefs.GetInt("stage1_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("stage2_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("boss1_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = false;
            }
        } else if (world == 2) {
            if (PlayerPrefs.GetInt("stage3_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("stage4_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("boss2_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = false;
            }
        } else if (world == 3) {
            if (PlayerPrefs.GetInt("stage5_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("stage6_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("boss3_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = false;
            }
        } else if (world == 4) {
            if (PlayerPrefs.GetInt("stage7_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("stage8_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 2/completed").GetComponent<Image>().enabled = false;
            }
            if (PlayerPrefs.GetInt("boss4_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 3/completed").GetComponent<Image>().enabled = false;
            }
        } else if (world == 5) {
            // World 5 has a single marker, in slot 1, driven by boss5_completed.
            if (PlayerPrefs.GetInt("boss5_completed") == 1) {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = true;
            } else {
                GameObject.Find("/Canvas/World Selection/Background/Stage 1/completed").GetComponent<Image>().enabled = false;
            }
        }
            

        // Determine that player is in World Selection for Input Handling
        inWorldSelection = true;
    }

}
