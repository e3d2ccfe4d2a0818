/*
 * Runs a talk zone. While the player stands in this trigger, Jump turns the two characters toward
 * each other, takes away player control and opens a box that grows into view, then types each line
 * one character per physics step. Later Jump presses advance only once a line is fully typed, and
 * after the last line the box shrinks and closes. MovementTopDown.haveControl is cleared on open
 * and restored on close, and it decides which Update branch runs.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class DisplayText : MonoBehaviour
{
    public GameObject Player;
    public GameObject DialogBox;
    public bool canTriggerText = false;
    public bool typingDialog = false;
    public AudioSource audiosource;
    public TextMeshProUGUI textComponent;
    public string[] lines;
    int index;
    IEnumerator typeLine;
    public bool inConversationWait = false;

    // Start is called before the first frame update
    void Start()
    {
        typeLine = TypeLine();
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            canTriggerText = true;
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            canTriggerText = false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (MovementTopDown.haveControl == false && Input.GetButtonDown("Jump") && DialogBox.activeSelf)
        {
            // Jump while the box is open snaps it to full height, cutting the growing animation
            // short. It does not skip the typing.
            DialogBox.GetComponent<RectTransform>().sizeDelta = new Vector2(1125f, 234.375f);

            // Advances only when the whole line is shown and TypeLine has finished.
            if (textComponent.text == lines[index] && typingDialog == false)
            {
                NextLine();
            }
        }

        if (MovementTopDown.haveControl == true && canTriggerText == true
            && Input.GetButtonDown("Jump") && DialogBox.activeSelf == false)
        {
            // A player left of this object faces right and the root sprite is flipped to face
            // back. With equal x neither branch runs, and both facings stay as they were.
            if (Player.transform.position.x < gameObject.transform.position.x)
            {
                MovementTopDown.facingDirection = 1;
                Player.GetComponent<SpriteRenderer>().flipX = false;

                if (transform.root.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    transform.root.gameObject.GetComponent<SpriteRenderer>().flipX = true;
                }    
            }

            if (Player.transform.position.x > gameObject.transform.position.x)
            {
                MovementTopDown.facingDirection = -1;
                Player.GetComponent<SpriteRenderer>().flipX = true;

                if (transform.root.gameObject.GetComponent<SpriteRenderer>() != null)
                {
                    transform.root.gameObject.GetComponent<SpriteRenderer>().flipX = false;
                }
            }

            StartCoroutine(OpenDialogBox());
        }
    }

    void NextLine()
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
            typeLine = TypeLine();
            StopCoroutine(typeLine);
            StartCoroutine(CloseDialogBox());
        }
    }

    IEnumerator OpenDialogBox()
    {
        index = 0;
        textComponent.text = string.Empty;

        MovementTopDown.haveControl = false;
        Player.GetComponent<Rigidbody2D>().linearVelocity = Vector2.zero;
        Player.GetComponent<Animator>().SetBool("isRunning", false);

        DialogBox.SetActive(true);
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();
        float sizeDeltaY = 0f;

        const float Size = 25f;

        // The height goes 0, 25, … 225, 250 over eleven physics steps and stops once it reaches
        // 234. It is then set to exactly 234.375.
        while (DialogBoxRT.sizeDelta.y < 234f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);

            sizeDeltaY += Size;

            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 234.375f);

        yield return new WaitForSeconds(0.1f);

        typeLine = TypeLine();
        StartCoroutine(typeLine);
    }

    IEnumerator CloseDialogBox()
    {
        textComponent.text = string.Empty;
        RectTransform DialogBoxRT = DialogBox.GetComponent<RectTransform>();
        float sizeDeltaY = 234.375f;

        // Control returns before the box shrinks, but reopening needs the box to be inactive, so a
        // new talk cannot start until the shrink ends.
        MovementTopDown.haveControl = true;

        const float Size = 25f;
        while (DialogBoxRT.sizeDelta.y > 0f)
        {
            DialogBoxRT.sizeDelta = new Vector2(1125f, sizeDeltaY);

            sizeDeltaY -= Size;

            yield return new WaitForFixedUpdate();
        }

        DialogBoxRT.sizeDelta = new Vector2(1125f, 0f);

        DialogBox.SetActive(false);
    }

    IEnumerator TypeLine()
    {
        typingDialog = true;

        textComponent.text = string.Empty;

        // Each non-space character restarts the sound, which gives one blip per letter.
        foreach (char c in lines[index].ToCharArray())
        {
            if (c.ToString() != " ")
            {
                audiosource.Play();
            }

            textComponent.text += c;
            yield return new WaitForFixedUpdate();
        }

        // Cleared only after the last character is added, and Update needs this before it will
        // advance.
        typingDialog = false;
    }
}
