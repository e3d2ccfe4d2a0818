/*
 * Runs a coin-operated claw-machine minigame with a physics-driven ball pit. Update reads buttons
 * and spends the stored coin count to start either a grab or a shuffle. While a grab is running,
 * control and the prize result move through coroutines: DoCrane hands off to CalculatePrice, and
 * CalculatePrice leads to ResetPrize either directly or through a later button press. Update also
 * keeps the balls inside the pit bounds, and FixedUpdate moves the claw and redraws the coin
 * counter. The static activated flag locks input for the whole sequence, and calculating and
 * waitingForReset carry the result phase across frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using XInputDotNetPure;
/// <summary>
/// The seventeen ball fields are the only balls that are clamped and searched for a winner. Each
/// trophies_n sprite is paired with trophies_n_text, and the coins_0 to coins_9 sprites are the
/// digits used by the counter.
/// </summary>
public class CraneClaw : MonoBehaviour
{
    /// <summary>
    /// World units per physics step for horizontal claw movement, so speed depends on the fixed
    /// timestep rather than on the frame rate.
    /// </summary>
    private float moveSpeed = 0.025f;
    public GameObject leftHandle;
    public GameObject rightHandle;
    /// <summary>
    /// Static, so every instance shares this one lock and other classes can read it without a
    /// reference. It stays true from the start of a grab or shuffle until that sequence hands
    /// control back.
    /// </summary>
    public static bool activated;
    /// <summary>
    /// Set synchronously by CalculatePrice before its first yield, so DoCrane sees it in the same
    /// frame and leaves activated true for the prize phase.
    /// </summary>
    public bool calculating;
    /// <summary>
    /// Raised every physics step that a tagged ball overlaps the claw trigger, and cleared when any
    /// collider leaves the trigger. DoCrane reads it once, after the claw is back at the top.
    /// </summary>
    public bool gotSomething;
    /// <summary>
    /// True only between a win being shown and the player pressing Jump to collect it.
    /// </summary>
    public bool waitingForReset;
    //Balls
    public GameObject ball_1;
    public GameObject ball_2;
    public GameObject ball_3;
    public GameObject ball_4;
    public GameObject ball_5;
    public GameObject ball_6;
    public GameObject ball_7;
    public GameObject ball_8;
    public GameObject ball_9;
    public GameObject ball_10;
    public GameObject ball_11;
    public GameObject ball_12;
    public GameObject ball_13;
    public GameObject ball_14;
    public GameObject ball_15;
    public GameObject ball_16;
    public GameObject ball_17;
    //Trophies
    public Sprite trophies_0;
    public Sprite trophies_1;
    public Sprite trophies_2;
    public Sprite trophies_3;
    public Sprite trophies_4;
    public Sprite trophies_5;
    public Sprite trophies_6;
    public Sprite trophies_7;
    public Sprite trophies_8;
    public Sprite trophies_9;
    public Sprite trophies_10;
    public Sprite trophies_11;
    public Sprite trophies_12;
    public Sprite trophies_13;
    public Sprite trophies_14;
    public Sprite trophies_15;
    public Sprite trophies_16;
    public Sprite trophies_17;
    public Sprite trophies_18;
    public Sprite trophies_19;
    public Sprite trophies_20;

    /// <summary>
    /// Text sprites shown with the trophy sprite of the same index. CalculatePrice matches
    /// trophies_n to the save key lottery(n+1)_obtained, so trophies_0 sets lottery1_obtained.
    /// </summary>
    public Sprite trophies_0_text;
    public Sprite trophies_1_text;
    public Sprite trophies_2_text;
    public Sprite trophies_3_text;
    public Sprite trophies_4_text;
    public Sprite trophies_5_text;
    public Sprite trophies_6_text;
    public Sprite trophies_7_text;
    public Sprite trophies_8_text;
    public Sprite trophies_9_text;
    public Sprite trophies_10_text;
    public Sprite trophies_11_text;
    public Sprite trophies_12_text;
    public Sprite trophies_13_text;
    public Sprite trophies_14_text;
    public Sprite trophies_15_text;
    public Sprite trophies_16_text;
    public Sprite trophies_17_text;
    public Sprite trophies_18_text;
    public Sprite trophies_19_text;
    public Sprite trophies_20_text;
    //Coins
    public Sprite coins_0;
    public Sprite coins_1;
    public Sprite coins_2;
    public Sprite coins_3;
    public Sprite coins_4;
    public Sprite coins_5;
    public Sprite coins_6;
    public Sprite coins_7;
    public Sprite coins_8;
    public Sprite coins_9;

    /// <summary>
    /// Shown when a prize is won and hidden again by ResetPrize.
    /// </summary>
    public GameObject Splishh;
    public AudioClip bgm_kirby;
    public AudioClip sfx_miss;
    public AudioClip sfx_got;
    public AudioClip sfx_hit;
    /// <summary>
    /// One source plays the music and all three effects in turn, so each effect replaces the music
    /// until the music clip is started again.
    /// </summary>
    public AudioSource audioSource;
    /// <summary>
    /// Set by CalculatePrice to the first ball found below the drop line, or null on a miss.
    /// </summary>
    private GameObject winnerBall;
    /// <summary>
    /// If a winning ball's sprite matches no trophy, this keeps whatever text an earlier win left
    /// in it.
    /// </summary>
    private Sprite winnerText;

    private void OnTriggerStay2D(Collider2D coll)
	{
		// Only tagged objects count as a catch. Because Stay fires on every physics step, the flag
		// is raised again even after an exit from some other collider has cleared it.
		if (coll.gameObject.tag == "Lottery Ball")
        {
            gotSomething = true;
        }

	}

    private void OnTriggerExit2D(Collider2D coll)
	{
		// Any collider leaving the trigger clears the flag, tagged or not.
		gotSomething = false;
	}

    //Controls
    void Update()
    {
        // A grab costs 10 coins. With 12 coins the saved value drops to 2, and a second press is
        // then refused both by the coin check and by activated, which DoCrane sets at its first
        // step.
        if (Input.GetButtonDown("Jump") && activated == false && PlayerPrefs.GetInt("available_coins") >= 10){
            int available_coins = PlayerPrefs.GetInt("available_coins", 0);
            available_coins -= 10;
            PlayerPrefs.SetInt("available_coins", available_coins);
            StartCoroutine(DoCrane());
        }

        // A shuffle costs 25 coins and takes the same lock as a grab, so the two can't overlap.
        if (Input.GetButtonDown("Y") && activated == false && PlayerPrefs.GetInt("available_coins") >= 25)
        {
            int available_coins = PlayerPrefs.GetInt("available_coins", 0);
            available_coins -= 25;
            PlayerPrefs.SetInt("available_coins", available_coins);
            StartCoroutine(Shuffle());
        }

        // Leaving is only allowed while no sequence is running.
        if (Input.GetButtonDown("Cancel") && activated == false)
        {
            SceneManager.LoadScene("TitleScreen");
        }

        // Checked after the grab check on purpose. During the wait activated is still true, so
        // this Jump press can't also start a new grab. The press pans the camera back to the pit
        // and hands off to ResetPrize, which releases the lock.
        if (waitingForReset == true && Input.GetButtonDown("Jump")){
            iTween.MoveTo( GameObject.Find("/Main Camera"), iTween.Hash ("position", new Vector3(0f, 0f, -10f), "time", 2f, "easeType", iTween.EaseType.linear));
            calculating = false;
            waitingForReset = false;
            StartCoroutine(ResetPrize());
        }

        //Fix ball overflow issues
        if (transform.position.x > -1.5f){
            // Balls are clamped into the box from -1.7 to 4.7 on x and -1.7 to 2.6 on y, but only
            // while the claw is right of -1.5. When DoCrane carries a catch left to -3.2 the clamp
            // stops, which lets the dropped ball fall out past the door and below the y = -5 line
            // that CalculatePrice checks. A ball at x = -2.0 is pulled back to -1.7 on the next
            // frame once the claw returns.
            if (ball_1.transform.position.x < -1.7f){
                ball_1.transform.position = new Vector2(-1.7f,ball_1.transform.position.y);
            }
            if (ball_2.transform.position.x < -1.7f){
                ball_2.transform.position = new Vector2(-1.7f,ball_2.transform.position.y);
            }
            if (ball_3.transform.position.x < -1.7f){
                ball_3.transform.position = new Vector2(-1.7f,ball_3.transform.position.y);
            }
            if (ball_4.transform.position.x < -1.7f){
                ball_4.transform.position = new Vector2(-1.7f,ball_4.transform.position.y);
            }
            if (ball_5.transform.position.x < -1.7f){
                ball_5.transform.position = new Vector2(-1.7f,ball_5.transform.position.y);
            }
            if (ball_6.transform.position.x < -1.7f){
                ball_6.transform.position = new Vector2(-1.7f,ball_6.transform.position.y);
            }
            if (ball_7.transform.position.x < -1.7f){
                ball_7.transform.position = new Vector2(-1.7f,ball_7.transform.position.y);
            }
            if (ball_8.transform.position.x < -1.7f){
                ball_8.transform.position = new Vector2(-1.7f,ball_8.transform.position.y);
            }
            if (ball_9.transform.position.x < -1.7f){
                ball_9.transform.position = new Vector2(-1.7f,ball_9.transform.position.y);
            }
            if (ball_10.transform.position.x < -1.7f){
                ball_10.transform.position = new Vector2(-1.7f,ball_10.transform.position.y);
            }
            if (ball_11.transform.position.x < -1.7f){
                ball_11.transform.position = new Vector2(-1.7f,ball_11.transform.position.y);
            }
            if (ball_12.transform.position.x < -1.7f){
                ball_12.transform.position = new Vector2(-1.7f,ball_12.transform.position.y);
            }
            if (ball_13.transform.position.x < -1.7f){
                ball_13.transform.position = new Vector2(-1.7f,ball_13.transform.position.y);
            }
            if (ball_14.transform.position.x < -1.7f){
                ball_14.transform.position = new Vector2(-1.7f,ball_14.transform.position.y);
            }
            if (ball_15.transform.position.x < -1.7f){
                ball_15.transform.position = new Vector2(-1.7f,ball_15.transform.position.y);
            }
            if (ball_16.transform.position.x < -1.7f){
                ball_16.transform.position = new Vector2(-1.7f,ball_16.transform.position.y);
            }
            if (ball_17.transform.position.x < -1.7f){
                ball_17.transform.position = new Vector2(-1.7f,ball_17.transform.position.y);
            }

            // Right wall. Only x is replaced, so a ball keeps its height.
            if (ball_1.transform.position.x > 4.7f){
                ball_1.transform.position = new Vector2(4.7f,ball_1.transform.position.y);
            }
            if (ball_2.transform.position.x > 4.7f){
                ball_2.transform.position = new Vector2(4.7f,ball_2.transform.position.y);
            }
            if (ball_3.transform.position.x > 4.7f){
                ball_3.transform.position = new Vector2(4.7f,ball_3.transform.position.y);
            }
            if (ball_4.transform.position.x > 4.7f){
                ball_4.transform.position = new Vector2(4.7f,ball_4.transform.position.y);
            }
            if (ball_5.transform.position.x > 4.7f){
                ball_5.transform.position = new Vector2(4.7f,ball_5.transform.position.y);
            }
            if (ball_6.transform.position.x > 4.7f){
                ball_6.transform.position = new Vector2(4.7f,ball_6.transform.position.y);
            }
            if (ball_7.transform.position.x > 4.7f){
                ball_7.transform.position = new Vector2(4.7f,ball_7.transform.position.y);
            }
            if (ball_8.transform.position.x > 4.7f){
                ball_8.transform.position = new Vector2(4.7f,ball_8.transform.position.y);
            }
            if (ball_9.transform.position.x > 4.7f){
                ball_9.transform.position = new Vector2(4.7f,ball_9.transform.position.y);
            }
            if (ball_10.transform.position.x > 4.7f){
                ball_10.transform.position = new Vector2(4.7f,ball_10.transform.position.y);
            }
            if (ball_11.transform.position.x > 4.7f){
                ball_11.transform.position = new Vector2(4.7f,ball_11.transform.position.y);
            }
            if (ball_12.transform.position.x > 4.7f){
                ball_12.transform.position = new Vector2(4.7f,ball_12.transform.position.y);
            }
            if (ball_13.transform.position.x > 4.7f){
                ball_13.transform.position = new Vector2(4.7f,ball_13.transform.position.y);
            }
            if (ball_14.transform.position.x > 4.7f){
                ball_14.transform.position = new Vector2(4.7f,ball_14.transform.position.y);
            }
            if (ball_15.transform.position.x > 4.7f){
                ball_15.transform.position = new Vector2(4.7f,ball_15.transform.position.y);
            }
            if (ball_16.transform.position.x > 4.7f){
                ball_16.transform.position = new Vector2(4.7f,ball_16.transform.position.y);
            }
            if (ball_17.transform.position.x > 4.7f){
                ball_17.transform.position = new Vector2(4.7f,ball_17.transform.position.y);
            }

            //Down
            if (ball_1.transform.position.y < -1.7f){
                ball_1.transform.position = new Vector2(ball_1.transform.position.x, -1.7f);
            }
            if (ball_2.transform.position.y < -1.7f){
                ball_2.transform.position = new Vector2(ball_2.transform.position.x, -1.7f);
            }
            if (ball_3.transform.position.y < -1.7f){
                ball_3.transform.position = new Vector2(ball_3.transform.position.x, -1.7f);
            }
            if (ball_4.transform.position.y < -1.7f){
                ball_4.transform.position = new Vector2(ball_4.transform.position.x, -1.7f);
            }
            if (ball_5.transform.position.y < -1.7f){
                ball_5.transform.position = new Vector2(ball_5.transform.position.x, -1.7f);
            }
            if (ball_6.transform.position.y < -1.7f){
                ball_6.transform.position = new Vector2(ball_6.transform.position.x, -1.7f);
            }
            if (ball_7.transform.position.y < -1.7f){
                ball_7.transform.position = new Vector2(ball_7.transform.position.x, -1.7f);
            }
            if (ball_8.transform.position.y < -1.7f){
                ball_8.transform.position = new Vector2(ball_8.transform.position.x, -1.7f);
            }
            if (ball_9.transform.position.y < -1.7f){
                ball_9.transform.position = new Vector2(ball_9.transform.position.x, -1.7f);
            }
            if (ball_10.transform.position.y < -1.7f){
                ball_10.transform.position = new Vector2(ball_10.transform.position.x, -1.7f);
            }
            if (ball_11.transform.position.y < -1.7f){
                ball_11.transform.position = new Vector2(ball_11.transform.position.x, -1.7f);
            }
            if (ball_12.transform.position.y < -1.7f){
                ball_12.transform.position = new Vector2(ball_12.transform.position.x, -1.7f);
            }
            if (ball_13.transform.position.y < -1.7f){
                ball_13.transform.position = new Vector2(ball_13.transform.position.x, -1.7f);
            }
            if (ball_14.transform.position.y < -1.7f){
                ball_14.transform.position = new Vector2(ball_14.transform.position.x, -1.7f);
            }
            if (ball_15.transform.position.y < -1.7f){
                ball_15.transform.position = new Vector2(ball_15.transform.position.x, -1.7f);
            }
            if (ball_16.transform.position.y < -1.7f){
                ball_16.transform.position = new Vector2(ball_16.transform.position.x, -1.7f);
            }
            if (ball_17.transform.position.y < -1.7f){
                ball_17.transform.position = new Vector2(ball_17.transform.position.x, -1.7f);
            }

            //Up
            if (ball_1.transform.position.y > 2.6f){
                ball_1.transform.position = new Vector2(ball_1.transform.position.x, 2.6f);
            }
            if (ball_2.transform.position.y > 2.6f){
                ball_2.transform.position = new Vector2(ball_2.transform.position.x, 2.6f);
            }
            if (ball_3.transform.position.y > 2.6f){
                ball_3.transform.position = new Vector2(ball_3.transform.position.x, 2.6f);
            }
            if (ball_4.transform.position.y > 2.6f){
                ball_4.transform.position = new Vector2(ball_4.transform.position.x, 2.6f);
            }
            if (ball_5.transform.position.y > 2.6f){
                ball_5.transform.position = new Vector2(ball_5.transform.position.x, 2.6f);
            }
            if (ball_6.transform.position.y > 2.6f){
                ball_6.transform.position = new Vector2(ball_6.transform.position.x, 2.6f);
            }
            if (ball_7.transform.position.y > 2.6f){
                ball_7.transform.position = new Vector2(ball_7.transform.position.x, 2.6f);
            }
            if (ball_8.transform.position.y > 2.6f){
                ball_8.transform.position = new Vector2(ball_8.transform.position.x, 2.6f);
            }
            if (ball_9.transform.position.y > 2.6f){
                ball_9.transform.position = new Vector2(ball_9.transform.position.x, 2.6f);
            }
            if (ball_10.transform.position.y > 2.6f){
                ball_10.transform.position = new Vector2(ball_10.transform.position.x, 2.6f);
            }
            if (ball_11.transform.position.y > 2.6f){
                ball_11.transform.position = new Vector2(ball_11.transform.position.x, 2.6f);
            }
            if (ball_12.transform.position.y > 2.6f){
                ball_12.transform.position = new Vector2(ball_12.transform.position.x, 2.6f);
            }
            if (ball_13.transform.position.y > 2.6f){
                ball_13.transform.position = new Vector2(ball_13.transform.position.x, 2.6f);
            }
            if (ball_14.transform.position.y > 2.6f){
                ball_14.transform.position = new Vector2(ball_14.transform.position.x, 2.6f);
            }
            if (ball_15.transform.position.y > 2.6f){
                ball_15.transform.position = new Vector2(ball_15.transform.position.x, 2.6f);
            }
            if (ball_16.transform.position.y > 2.6f){
                ball_16.transform.position = new Vector2(ball_16.transform.position.x, 2.6f);
            }
            if (ball_17.transform.position.y > 2.6f){
                ball_17.transform.position = new Vector2(ball_17.transform.position.x, 2.6f);
            }
        }
        
    }

    //Fixed Update
    void FixedUpdate()
    {
        // Moves the claw only when no sequence is running. The checks on x < 4 and x > -1 stop
        // input from pushing the claw further out.
        if (activated == false && Input.GetAxis("Horizontal") > 0 && transform.position.x < 4){
            // The clamp plus one step gives the reach. At x = 3.99 it becomes 4.015, and then the
            // x < 4 test blocks further right moves. The y value is pinned to the claw's resting
            // height of 2.28.
            transform.position = new Vector2( Mathf.Clamp(transform.position.x, -1f, 4f) + moveSpeed, 2.28f);
            GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f);
        } else if (activated == false && Input.GetAxis("Horizontal") < 0 && transform.position.x > -1) {
            transform.position = new Vector2(Mathf.Clamp(transform.position.x, -1f, 4f) - moveSpeed, 2.28f);
            GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f);
        }
        else if (activated == false)
        {
            // Stopping the rumble only when idle leaves coroutines in charge of vibration while a
            // sequence runs.
            GamePad.SetVibration(PlayerIndex.One, 0, 0);
        }
        //Update Counters
        int available_coins = PlayerPrefs.GetInt("available_coins", 0);
        // The display has four digits, so larger totals are shown as 9999 without changing the
        // saved value.
        if (available_coins > 9999){
            available_coins = 9999;
        }

        // Zero-padded to four characters, so 42 becomes "0042". Digit positions 0 to 3 then map to
        // the objects named 1 to 4 under Coins.
        string stringed = available_coins.ToString("0000");
        string[] subs = new string[stringed.Length];

        for (int count = 0; count < stringed.Length; count++)
        {
            subs[count] = stringed[count].ToString();

            if (subs[count] == "9"){
                // Each character is compared with every digit, and exactly one branch matches. The
                // object is looked up by scene path on every physics step.
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_9;
            }
            if (subs[count] == "8"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_8;
            }
            if (subs[count] == "7"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_7;
            }
            if (subs[count] == "6"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_6;
            }
            if (subs[count] == "5"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_5;
            }
            if (subs[count] == "4"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_4;
            }
            if (subs[count] == "3"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_3;
            }
            if (subs[count] == "2"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_2;
            }
            if (subs[count] == "1"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_1;
            }
            if (subs[count] == "0"){
                GameObject.Find("/lottery_machine/Coins/" + (count + 1) ).GetComponent<SpriteRenderer>().sprite = coins_0;
            }

        }
    }

    /// <summary>
    /// Runs a full grab: lower, close, raise, then either deliver a catch or come back empty. Each
    /// loop advances one step per physics update, and the final positions are snapped so that
    /// overshoot can't build up.
    /// </summary>
    IEnumerator DoCrane()
    {
        activated = true;
        // At 0.02 per step, going from 2.28 down to 0.65 takes about 82 steps.
        while (transform.position.y > 0.65f)
        {
            transform.position = new Vector2(transform.position.x, transform.position.y - 0.02f);
            yield return new WaitForFixedUpdate();
        }
        transform.position = new Vector2(transform.position.x, 0.65f);

        yield return new WaitForSeconds(0.5f);

        // Both handles turn by the same amount in opposite directions. Only the left angle is
        // tested, so the two stay mirrored. Going from 0 to 16.8 at 0.2 per step takes about 84
        // steps.
        while (leftHandle.transform.eulerAngles.z < 16.8f)
        {
            leftHandle.transform.Rotate(0, 0, 0.2f);
            rightHandle.transform.Rotate(0, 0, -0.2f);
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.3f);

        // Rising back to 2.28 is what lets FixedUpdate's pinned y match the claw again once
        // control returns.
        while (transform.position.y < 2.28f)
        {
            transform.Translate(0, 0.025f, 0);
            yield return new WaitForFixedUpdate();
        }
        transform.position = new Vector2(transform.position.x, 2.28f);

        // The catch is judged only here, after the rise. A ball that slipped out on the way up has
        // already cleared the flag through the exit trigger.
        if (gotSomething == true){
            //Apply changes
            GameObject.Find("/lottery_machine/UltraCollider Door").GetComponent<BoxCollider2D>().enabled = false;
            GamePad.SetVibration(PlayerIndex.One, 0.1f, 0.1f);

            // Carries the catch left to -3.2, past the -1.5 point where Update stops clamping
            // balls. The door collider was just disabled so the ball can pass.
            while (transform.position.x > -3.2f)
            {
                transform.Translate(-0.025f, 0, 0);
                yield return new WaitForFixedUpdate();
            }
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);

            // The camera pans down to the drop area while the ball falls, and CalculatePrice waits
            // 4 seconds for the result.
            iTween.MoveTo( GameObject.Find("/Main Camera"), iTween.Hash ("position", new Vector3(0f, -7.3f, -10f), "time", 2f, "easeType", iTween.EaseType.linear));

            // Started before the handles open. It sets calculating at once, and that keeps
            // activated true below.
            StartCoroutine (CalculatePrice());

        }
        // Opening happens wherever the claw now is. After a catch that is at -3.2, so this is
        // where the ball is released.
        while (leftHandle.transform.eulerAngles.z > 0.1f)
        {
            leftHandle.transform.Rotate(0, 0, -0.25f);
            rightHandle.transform.Rotate(0, 0, 0.25f);
            yield return new WaitForFixedUpdate();
        }
        // Sets a static value on CraneBall after every grab, whether or not anything was caught.
        CraneBall.count = 99;

        // Both handles are snapped to exactly zero, because the stepped rotation stops near zero
        // but not on it.
        leftHandle.transform.eulerAngles = new Vector3(0, 0, 0);
        rightHandle.transform.eulerAngles = new Vector3(0, 0, 0);

        //Apply other changes

        
        GameObject.Find("/lottery_machine/UltraCollider Door").GetComponent<BoxCollider2D>().enabled = true;
        // On an empty grab the claw is still at the top, so control returns here. After a catch
        // the lock is left for ResetPrize to clear.
        if (calculating == false){
            activated = false;
        }

        GameObject.Find("/lottery_machine/UltraCollider Door").GetComponent<BoxCollider2D>().enabled = true;
    }

    /// <summary>
    /// Decides the grab's result once the falling ball has had time to land. It then plays the win
    /// or miss sequence and ends either in waitingForReset or in a direct call to ResetPrize.
    /// </summary>
    IEnumerator CalculatePrice()
    {
        calculating = true;
        // The fixed 4 second wait stands in for watching the ball. A ball still falling after that
        // counts as a miss.
        yield return new WaitForSeconds(4f);
        // Balls are checked in field order, and the first one below y = -5 wins. If two have
        // fallen, the lower-numbered one is taken.
        if (ball_1.transform.position.y < -5){
            winnerBall = ball_1;
        } else if (ball_2.transform.position.y < -5){
            winnerBall = ball_2;
        } else if (ball_3.transform.position.y < -5){
            winnerBall = ball_3;
        } else if (ball_4.transform.position.y < -5){
            winnerBall = ball_4;
        } else if (ball_5.transform.position.y < -5){
            winnerBall = ball_5;
        } else if (ball_6.transform.position.y < -5){
            winnerBall = ball_6;
        } else if (ball_7.transform.position.y < -5){
            winnerBall = ball_7;
        } else if (ball_8.transform.position.y < -5){
            winnerBall = ball_8;
        } else if (ball_9.transform.position.y < -5){
            winnerBall = ball_9;
        } else if (ball_10.transform.position.y < -5){
            winnerBall = ball_10;
        } else if (ball_11.transform.position.y < -5){
            winnerBall = ball_11;
        } else if (ball_12.transform.position.y < -5){
            winnerBall = ball_12;
        } else if (ball_13.transform.position.y < -5){
            winnerBall = ball_13;
        } else if (ball_14.transform.position.y < -5){
            winnerBall = ball_14;
        } else if (ball_15.transform.position.y < -5){
            winnerBall = ball_15;
        } else if (ball_16.transform.position.y < -5){
            winnerBall = ball_16;
        } else if (ball_17.transform.position.y < -5){
            winnerBall = ball_17;
        } else {
            winnerBall = null;

        }

        if (winnerBall != null){
            // The trophy is identified by the sprite on the ball's first child, so every ball
            // needs at least one child with a SpriteRenderer.
            Sprite winner = winnerBall.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().sprite;

            // Each trophy sets its own save key to 1 and picks its text. Winning the same trophy
            // again just writes 1 again.
            if (winner == trophies_0){ PlayerPrefs.SetInt("lottery1_obtained", 1); winnerText = trophies_0_text;}
            if (winner == trophies_1){ PlayerPrefs.SetInt("lottery2_obtained", 1); winnerText = trophies_1_text;}
            if (winner == trophies_2){ PlayerPrefs.SetInt("lottery3_obtained", 1); winnerText = trophies_2_text;}
            if (winner == trophies_3){ PlayerPrefs.SetInt("lottery4_obtained", 1); winnerText = trophies_3_text;}
            if (winner == trophies_4){ PlayerPrefs.SetInt("lottery5_obtained", 1); winnerText = trophies_4_text;}
            if (winner == trophies_5){ PlayerPrefs.SetInt("lottery6_obtained", 1); winnerText = trophies_5_text;}
            if (winner == trophies_6){ PlayerPrefs.SetInt("lottery7_obtained", 1); winnerText = trophies_6_text;}
            if (winner == trophies_7){ PlayerPrefs.SetInt("lottery8_obtained", 1); winnerText = trophies_7_text;}
            if (winner == trophies_8){ PlayerPrefs.SetInt("lottery9_obtained", 1); winnerText = trophies_8_text;}
            if (winner == trophies_9){ PlayerPrefs.SetInt("lottery10_obtained", 1); winnerText = trophies_9_text;}
            if (winner == trophies_10){ PlayerPrefs.SetInt("lottery11_obtained", 1); winnerText = trophies_10_text;}
            if (winner == trophies_11){ PlayerPrefs.SetInt("lottery12_obtained", 1); winnerText = trophies_11_text;}
            if (winner == trophies_12){ PlayerPrefs.SetInt("lottery13_obtained", 1); winnerText = trophies_12_text;}
            if (winner == trophies_13){ PlayerPrefs.SetInt("lottery14_obtained", 1); winnerText = trophies_13_text;}
            if (winner == trophies_14){ PlayerPrefs.SetInt("lottery15_obtained", 1); winnerText = trophies_14_text;}
            if (winner == trophies_15){ PlayerPrefs.SetInt("lottery16_obtained", 1); winnerText = trophies_15_text;}
            if (winner == trophies_16){ PlayerPrefs.SetInt("lottery17_obtained", 1); winnerText = trophies_16_text;}
            if (winner == trophies_17){ PlayerPrefs.SetInt("lottery18_obtained", 1); winnerText = trophies_17_text;}
            if (winner == trophies_18){ PlayerPrefs.SetInt("lottery19_obtained", 1); winnerText = trophies_18_text;}
            if (winner == trophies_19){ PlayerPrefs.SetInt("lottery20_obtained", 1); winnerText = trophies_19_text;}
            if (winner == trophies_20){ PlayerPrefs.SetInt("lottery21_obtained", 1); winnerText = trophies_20_text;}

            GamePad.SetVibration(PlayerIndex.One, 0.6f, 0.6f);
            Splishh.SetActive(true);

            audioSource.loop = false;
            audioSource.clip = sfx_hit;
            audioSource.Play();

            // The winning ball is put back into the pit at a random x between -1.5 and 4.5 and at
            // y 2.2, so it can be won again.
            winnerBall.transform.position = new Vector2(Random.Range(-1.5f, 4.5f), 2.2f);
            GameObject.Find("/lottery_machine/TextWinnerTrophy").GetComponent<SpriteRenderer>().sprite = winnerText;
            GameObject.Find("/lottery_machine/PreTextWinnerTrophy").GetComponent<SpriteRenderer>().enabled = true;

            GameObject.Find("/lottery_machine/WinnerTrophy").GetComponent<SpriteRenderer>().sprite = winner;
            yield return new WaitForSeconds(0.3f);
            GamePad.SetVibration(PlayerIndex.One, 0f, 0f);
            yield return new WaitForSeconds(1.2f);

            audioSource.clip = sfx_got;
            audioSource.Play();

            yield return new WaitForSeconds(3.4f);
            audioSource.loop = true;
            audioSource.clip = bgm_kirby;
            audioSource.Play();

            yield return new WaitForSeconds(0.5f);

            // From here the next Jump press in Update pans back and starts ResetPrize, so the win
            // stays on screen until the player confirms.
            waitingForReset = true;
        }
        else
        {
            // On a miss no ball is returned to the pit and no save key changes. The sequence then
            // resets itself without waiting for input.
            audioSource.loop = false;
            audioSource.clip = sfx_miss;
            audioSource.Play();
            yield return new WaitForSeconds(3.4f);
            audioSource.loop = true;
            audioSource.clip = bgm_kirby;
            audioSource.Play();

            yield return new WaitForSeconds(1f);

            //Stop
            iTween.MoveTo( GameObject.Find("/Main Camera"), iTween.Hash ("position", new Vector3(0f, 0f, -10f), "time", 2f, "easeType", iTween.EaseType.linear));
            // Cleared before ResetPrize runs, so Update's Jump handler can't start a second reset.
            calculating = false;
            waitingForReset = false;

            yield return new WaitForSeconds(0.5f);
            StartCoroutine (ResetPrize());

        }
    }

    /// <summary>
    /// Pushes the balls around for a short time, then restores the claw. The whole sequence takes
    /// about 3.27 seconds, and activated is held for all of it.
    /// </summary>
    IEnumerator Shuffle()
    {
        activated = true;
        // The effector acts only while enabled, so the push lasts the 0.27 seconds until it is
        // turned off below.
        GameObject.Find("/ShuffleZone").GetComponent<AreaEffector2D>().enabled = true;
        // Handle colliders are turned off so the pushed balls pass through the claw instead of
        // catching on it.
        leftHandle.GetComponent<PolygonCollider2D>().enabled = false;
        rightHandle.GetComponent<PolygonCollider2D>().enabled = false;

        // Raised for 1.27 seconds in total, covering the push and the time after it, and read by
        // CraneBall.
        CraneBall.fnc_UpdateBall = true;
        GameObject.Find("/ShuffleZone").GetComponent<AreaEffector2D>().forceAngle = 90f;
        yield return new WaitForSeconds(0.27f);
        GameObject.Find("/ShuffleZone").GetComponent<AreaEffector2D>().enabled = false;
        yield return new WaitForSeconds(1f);
        CraneBall.fnc_UpdateBall = false;
        yield return new WaitForSeconds(2f);
        leftHandle.GetComponent<PolygonCollider2D>().enabled = true;
        rightHandle.GetComponent<PolygonCollider2D>().enabled = true;
        // Released only after the extra 2 seconds, so a grab can't start while balls are still
        // settling.
        activated = false;
    }

    /// <summary>
    /// Returns the claw to the pit and clears the prize display, and it is the one place where the
    /// lock is released after a catch.
    /// </summary>
    IEnumerator ResetPrize()
    {
        // At 0.05 per step, going from -3.2 to past 0.01 takes 65 steps and stops near x = 0.05.
        // Once the claw passes -1.5, the ball clamping in Update starts again.
        while (transform.position.x < 0.01f)
        {
            transform.Translate(0.05f, 0, 0);
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.4f);


        // FixedUpdate takes over movement again from here. Its clamp keeps the returned x inside
        // the -1 to 4 range.
        activated = false;
        Splishh.SetActive(false);
        GameObject.Find("/lottery_machine/TextWinnerTrophy").GetComponent<SpriteRenderer>().sprite = null;
        GameObject.Find("/lottery_machine/PreTextWinnerTrophy").GetComponent<SpriteRenderer>().enabled = false;

        GameObject.Find("/lottery_machine/WinnerTrophy").GetComponent<SpriteRenderer>().sprite = null;
    }
}
