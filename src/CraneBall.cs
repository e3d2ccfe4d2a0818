/*
 * Keeps a crane-game ball's position, rotation and trophy picture across sessions by saving them
 * in PlayerPrefs. Start reads the saved values and shows the matching trophy sprite on the ball's
 * first child. FixedUpdate can re-roll the trophy at random while the shared fnc_UpdateBall flag
 * is set. It also calls SaveBall on a step counter shared by every ball. SaveBall writes the same
 * keys Start reads, unless CraneClaw.activated is true.
 */
using UnityEngine;

public class CraneBall : MonoBehaviour
{
    /// <summary>
    /// The 21 trophy sprites are picked by number: value n in TrophyNumber or the saved "_trophy"
    /// key selects trophyChoiceN.
    /// </summary>
    public Sprite trophyChoice1;
    public Sprite trophyChoice2;
    public Sprite trophyChoice3;
    public Sprite trophyChoice4;
    public Sprite trophyChoice5;
    public Sprite trophyChoice6;
    public Sprite trophyChoice7;
    public Sprite trophyChoice8;
    public Sprite trophyChoice9;
    public Sprite trophyChoice10;
    public Sprite trophyChoice11;
    public Sprite trophyChoice12;
    public Sprite trophyChoice13;
    public Sprite trophyChoice14;
    public Sprite trophyChoice15;
    public Sprite trophyChoice16;
    public Sprite trophyChoice17;
    public Sprite trophyChoice18;
    public Sprite trophyChoice19;
    public Sprite trophyChoice20;
    public Sprite trophyChoice21;

    /// <summary>
    /// Holds the sprite picked in FixedUpdate before it is put on the child renderer.
    /// </summary>
    Sprite Trophy;

    public GameObject TrophyContainer;

    /// <summary>
    /// Forms the PlayerPrefs key prefix, so ball 3 uses "ball3_x", "ball3_y", "ball3_z" and
    /// "ball3_trophy". Two balls with the same number read and overwrite one saved state.
    /// </summary>
    public int ballNumber;

    /// <summary>
    /// Stays 1 when no saved trophy number from 1 to 21 is found at Start. The next save then
    /// stores 1.
    /// </summary>
    public int TrophyNumber = 1;

    /// <summary>
    /// Static, so one value drives every CraneBall at once. FixedUpdate only reads it and never
    /// clears it, so each ball keeps re-rolling for as long as it stays true.
    /// </summary>
    public static bool fnc_UpdateBall = false;
    /// <summary>
    /// Static step counter shared by all balls. Each ball's FixedUpdate adds 1, so with 3 balls it
    /// rises by 3 per physics step.
    /// </summary>
    public static int count;

    void Start()
    {
        int intRandom;
        intRandom = Random.Range(1, 22);

        // PlayerPrefs.GetFloat returns 0 for a missing key, so a ball with no saved data is placed
        // at the origin with zero rotation.
        this.transform.position = new Vector2(PlayerPrefs.GetFloat("ball" + ballNumber.ToString() + "_x"),
            PlayerPrefs.GetFloat("ball" + ballNumber.ToString() + "_y"));
        this.transform.eulerAngles = new Vector3(0, 0, PlayerPrefs.GetFloat("ball" + ballNumber.ToString() + "_z"));

        // Only saved values 1 to 21 match a branch. A missing key reads as 0 and matches none, so
        // the child keeps the sprite it already has and TrophyNumber keeps its default.
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 1)
        {
            // The trophy image is drawn by the first child's SpriteRenderer, not the ball's own.
            // Child index 0 must exist and carry a SpriteRenderer.
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice1;
            TrophyNumber = 1;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 2)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice2;
            TrophyNumber = 2;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 3)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice3;
            TrophyNumber = 3;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 4)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice4;
            TrophyNumber = 4;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 5)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice5;
            TrophyNumber = 5;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 6)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice6;
            TrophyNumber = 6;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 7)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice7;
            TrophyNumber = 7;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 8)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice8;
            TrophyNumber = 8;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 9)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice9;
            TrophyNumber = 9;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 10)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice10;
            TrophyNumber = 10;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 11)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice11;
            TrophyNumber = 11;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 12)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice12;
            TrophyNumber = 12;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 13)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice13;
            TrophyNumber = 13;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 14)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice14;
            TrophyNumber = 14;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 15)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice15;
            TrophyNumber = 15;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 16)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice16;
            TrophyNumber = 16;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 17)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice17;
            TrophyNumber = 17;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 18)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice18;
            TrophyNumber = 18;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 19)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice19;
            TrophyNumber = 19;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 20)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice20;
            TrophyNumber = 20;
        }
        if (PlayerPrefs.GetInt("ball" + ballNumber.ToString() + "_trophy") == 21)
        {
            this.GetComponent<SpriteRenderer>().transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = trophyChoice21;
            TrophyNumber = 21;
        }
    }

    void FixedUpdate()
    {
        if (fnc_UpdateBall == true)
        {
            int intRandom;
            // Random.Range with int arguments leaves out the upper bound, so this yields 1 to 21.
            // Exactly one branch below matches each result.
            intRandom = Random.Range(1, 22);

            if (intRandom == 1) { Trophy = trophyChoice1; }
            if (intRandom == 2) { Trophy = trophyChoice2; }
            if (intRandom == 3) { Trophy = trophyChoice3; }
            if (intRandom == 4) { Trophy = trophyChoice4; }
            if (intRandom == 5) { Trophy = trophyChoice5; }
            if (intRandom == 6) { Trophy = trophyChoice6; }
            if (intRandom == 7) { Trophy = trophyChoice7; }
            if (intRandom == 8) { Trophy = trophyChoice8; }
            if (intRandom == 9) { Trophy = trophyChoice9; }
            if (intRandom == 10) { Trophy = trophyChoice10; }
            if (intRandom == 11) { Trophy = trophyChoice11; }
            if (intRandom == 12) { Trophy = trophyChoice12; }
            if (intRandom == 13) { Trophy = trophyChoice13; }
            if (intRandom == 14) { Trophy = trophyChoice14; }
            if (intRandom == 15) { Trophy = trophyChoice15; }
            if (intRandom == 16) { Trophy = trophyChoice16; }
            if (intRandom == 17) { Trophy = trophyChoice17; }
            if (intRandom == 18) { Trophy = trophyChoice18; }
            if (intRandom == 19) { Trophy = trophyChoice19; }
            if (intRandom == 20) { Trophy = trophyChoice20; }
            if (intRandom == 21) { Trophy = trophyChoice21; }

            // Recording the number keeps the saved "_trophy" value in step with the sprite on
            // screen, so Start can show the same trophy after a reload.
            TrophyNumber = intRandom;
            // Runs on every physics step while the flag is set, so the visible trophy can change
            // each step.
            transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite = Trophy;
        }
        // Because the counter is shared, the save falls to whichever ball pushes it past 15. With
        // one ball that is every 16th step. With 4 balls the count goes 4, 8, 12, 16, so only the
        // fourth ball to run in that step saves and resets it. Which balls get saved depends on
        // the order in which their FixedUpdates run.
        count += 1;
        if (count > 15)
        {
            SaveBall();
            // The reset happens after the save, so the next save needs another 16 increments in
            // total across all balls.
            count = 0;
        }
    }
    private void SaveBall()
    {
        // While the claw is active nothing is written. A ball being carried is then not stored at
        // a mid-grab position, and it is saved on a later count once the flag is false again.
        if (CraneClaw.activated == false)
        {
            // The keys match the ones Start reads: x and y for position, z for the rotation angle
            // about the z axis.
            PlayerPrefs.SetFloat("ball" + ballNumber.ToString() + "_x", this.transform.position.x);
            PlayerPrefs.SetFloat("ball" + ballNumber.ToString() + "_y", this.transform.position.y);
            PlayerPrefs.SetFloat("ball" + ballNumber.ToString() + "_z", this.transform.eulerAngles.z);
            // Stores the trophy number rather than the sprite. It only restores correctly while
            // the trophyChoice fields keep the same order.
            PlayerPrefs.SetInt("ball" + ballNumber.ToString() + "_trophy", TrophyNumber);
        }
    }
}
