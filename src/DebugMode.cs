/*
 * Hidden developer panel: holding s, a, u, c, e and then F5 unlocks it. After that, number,
 * function and letter keys change the frame rate, time scale, health, coins, weapons, boss health
 * and the player's position, and the panel's labels are refreshed every frame. The unlock flag and
 * the sequence counter are static, so once unlocked the panel stays on in later scenes, where
 * Start shows it again. The values it edits are static fields of Config and the boss classes, so
 * any code reading those fields sees the changes.
 */
using UnityEngine;

public class DebugMode : MonoBehaviour
{
    public static bool activated = false;
    /// <summary>
    /// Position in the unlock sequence, from 0 to 6. This code only ever increments it and never
    /// resets it on a wrong key, so progress from earlier frames or scenes carries on.
    /// </summary>
    public static int DebugMode_u = 0;
    public GameObject DebugModeGo;
    public GameObject Character;
    /// <summary>
    /// Position stored by F5 and restored by F7. It is static, so it survives scene loads, and it
    /// stays (0, 0) until something is saved.
    /// </summary>
    public static Vector2 SavedCoordonate;

    // Start is called before the first frame update
    void Start()
    {
        if (activated)
        {
            DebugModeGo.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (activated == false)
        {
            // The else-if chain lets at most one step advance per frame. GetKey tests held keys,
            // so holding s and then a advances two steps over two frames. A step whose key is not
            // held simply waits.
            if (DebugMode_u == 0 && Input.GetKey("s"))
            {
                DebugMode_u++;
            }
            else if (DebugMode_u == 1 && Input.GetKey("a"))
            {
                DebugMode_u++;
            }
            else if (DebugMode_u == 2 && Input.GetKey("u"))
            {
                DebugMode_u++;
            }
            else if (DebugMode_u == 3 && Input.GetKey("c"))
            {
                DebugMode_u++;
            }
            else if (DebugMode_u == 4 && Input.GetKey("e"))
            {
                DebugMode_u++;
            }
            else if (DebugMode_u == 5 && Input.GetKey("f5"))
            {
                DebugMode_u++;
            }
            // This is checked in the same frame as the last step, so the F5 that unlocks the panel
            // also reaches the F5 handler below in that frame and saves the current position.
            if (DebugMode_u == 6)
            {
                activated = true;
                DebugModeGo.SetActive(true);
            }
        }

        if (activated == true)
        {
            if (Input.GetKeyDown("1"))
            {
                Application.targetFrameRate = 120;
                GameObject.Find("/Canvas/DebugMode/Framerate").GetComponent<TMPro.TextMeshProUGUI>().text = "Framerate : 120";
            }

            if (Input.GetKeyDown("2"))
            {
                Application.targetFrameRate = 60;
                GameObject.Find("/Canvas/DebugMode/Framerate").GetComponent<TMPro.TextMeshProUGUI>().text = "Framerate : 60";
            }

            if (Input.GetKeyDown("3"))
            {
                Application.targetFrameRate = 45;
                GameObject.Find("/Canvas/DebugMode/Framerate").GetComponent<TMPro.TextMeshProUGUI>().text = "Framerate : 45";
            }

            if (Input.GetKeyDown("4"))
            {
                Application.targetFrameRate = 30;
                GameObject.Find("/Canvas/DebugMode/Framerate").GetComponent<TMPro.TextMeshProUGUI>().text = "Framerate : 30";
            }

            if (Input.GetKeyDown(KeyCode.Equals))
            {
                Config.Health++;
            }

            if (Input.GetKeyDown(KeyCode.Minus))
            {
                Config.Health--;
            }

            // GetKey repeats every frame while the key is held, unlike the GetKeyDown keys. The
            // coin count therefore moves by one per frame, about 60 a second at the 60 cap.
            if (Input.GetKey("0"))
            {
                Config.Coin++;
                Config.fnc_UpdateCoin = true;
            }

            if (Input.GetKey("9"))
            {
                Config.Coin--;
                Config.fnc_UpdateCoin = true;
                
            }

            if (Input.GetKeyDown("8"))
            {
                // The flags follow the new count: going from 1 to 2 sets WatsonCoin_nb2. The 7 key
                // clears the flag of the count it leaves, so going from 2 to 1 clears
                // WatsonCoin_nb2. Counts above 3 or below 0 are not clamped and touch no flag.
                Config.WatsonCoin++;
                if (Config.WatsonCoin == 1) { Config.WatsonCoin_nb1 = 1; }
                if (Config.WatsonCoin == 2) { Config.WatsonCoin_nb2 = 1; }
                if (Config.WatsonCoin == 3) { Config.WatsonCoin_nb3 = 1; }
                Config.fnc_UpdateWatsonCoin = true;
            }

            if (Input.GetKeyDown("7"))
            {
                Config.WatsonCoin--;
                if (Config.WatsonCoin == 0) { Config.WatsonCoin_nb1 = 0; }
                if (Config.WatsonCoin == 1) { Config.WatsonCoin_nb2 = 0; }
                if (Config.WatsonCoin == 2) { Config.WatsonCoin_nb3 = 0; }
                Config.fnc_UpdateWatsonCoin = true;
            }

            if (Input.GetKeyDown("6"))
            {
                Config.WeaponActivated = !Config.WeaponActivated;
            }

            if (Input.GetKeyDown(KeyCode.Backspace))
            {
                // Keeps the horizontal speed and sets the upward speed to 15, with no ground
                // check, so it also works in mid-air.
                Character.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(Character.GetComponent<Rigidbody2D>().linearVelocity.x, 15f);
            }

            if (Input.GetKeyDown("f1"))
            {
                Time.timeScale = 1f;
                GameObject.Find("/Canvas/DebugMode/TimeScale").GetComponent<TMPro.TextMeshProUGUI>().text = "Timescale : 100%";
            }

            if (Input.GetKeyDown("f2"))
            {
                Time.timeScale = 0.5f;
                GameObject.Find("/Canvas/DebugMode/TimeScale").GetComponent<TMPro.TextMeshProUGUI>().text = "Timescale : 50%";
            }

            if (Input.GetKeyDown("f3"))
            {
                Time.timeScale = 0.25f;
                GameObject.Find("/Canvas/DebugMode/TimeScale").GetComponent<TMPro.TextMeshProUGUI>().text = "Timescale : 25%";
            }

            if (Input.GetKeyDown("f4"))
            {
                Time.timeScale = 0.1f;
                GameObject.Find("/Canvas/DebugMode/TimeScale").GetComponent<TMPro.TextMeshProUGUI>().text = "Timescale : 10%";
            }

            if (Input.GetKeyDown("f5"))
            {
                // Reads Config.Character, not the Character field that feeds the velocity labels.
                // A Vector2 drops z, so F7 puts the character back with z set to 0.
                SavedCoordonate = Config.Character.transform.position;
            }

            if (Input.GetKeyDown("f7"))
            {
                Config.Character.transform.position = SavedCoordonate;
            }

            if (Input.GetKeyDown("p"))
            {
                // Four presets set every boss's static health at once, with p giving the highest
                // values and u leaving each boss at 1.
                Watson_core.bossHP = 100;
                Nanofive_core.bossHP = 120;
                Cindzy_core.bossHP = 125;
                Tashiro_core.bossHP = 135;
                DarkMoony_core.bossHP = 160;
            }

            if (Input.GetKeyDown("o"))
            {
                Watson_core.bossHP = 50;
                Nanofive_core.bossHP = 60;
                Cindzy_core.bossHP = 75;
                Tashiro_core.bossHP = 90;
                DarkMoony_core.bossHP = 106;
            }

            if (Input.GetKeyDown("i"))
            {
                Watson_core.bossHP = 25;
                Nanofive_core.bossHP = 30;
                Cindzy_core.bossHP = 37;
                Tashiro_core.bossHP = 66;
                DarkMoony_core.bossHP = 80;
            }

            if (Input.GetKeyDown("u"))
            {
                Watson_core.bossHP = 1;
                Nanofive_core.bossHP = 1;
                Cindzy_core.bossHP = 1;
                Tashiro_core.bossHP = 1;
                DarkMoony_core.bossHP = 1;
            }

            // Labels are looked up by hierarchy path every frame. If a path is missing, Find
            // returns null and the GetComponent call throws.
            GameObject.Find("/Canvas/DebugMode/Health").GetComponent<TMPro.TextMeshProUGUI>().text = "Health : " + Config.Health.ToString();
            GameObject.Find("/Canvas/DebugMode/VelocityX").GetComponent<TMPro.TextMeshProUGUI>().text = "Velocity X : " + Character.GetComponent<Rigidbody2D>().linearVelocity.x;
            GameObject.Find("/Canvas/DebugMode/VelocityY").GetComponent<TMPro.TextMeshProUGUI>().text = "Velocity Y : " + Character.GetComponent<Rigidbody2D>().linearVelocity.y;
            GameObject.Find("/Canvas/DebugMode/Coins").GetComponent<TMPro.TextMeshProUGUI>().text = "Coins : " + Config.Coin.ToString();
            GameObject.Find("/Canvas/DebugMode/WatsonCoins").GetComponent<TMPro.TextMeshProUGUI>().text = "Watson Coins : " + Config.WatsonCoin.ToString();
            GameObject.Find("/Canvas/DebugMode/WeaponUnlocked").GetComponent<TMPro.TextMeshProUGUI>().text = "Weapons Unlocked : " + Config.WeaponActivated.ToString();
        }
    }
}
