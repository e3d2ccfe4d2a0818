using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Stage state on /Globals: the player object, lives, coins and the request flags other scripts
/// set. Update watches the flags and runs the damage, death and level completion.
/// </summary>
public class Config : MonoBehaviour
{
    /// <summary>
    /// The player, /Character/Sprite: it holds the Rigidbody2D, Animator, SpriteRenderer,
    /// BoxCollider2D and the EfouerringCheck child. Set in Awake so other scripts can use it in
    /// their Start.
    /// </summary>
    public static GameObject Character;
    /// <summary>
    /// The player's lives. At 0 or below the death runs, which puts it back to 3.
    /// </summary>
    public static int Health = 3;
    public static int Coin = 0;
    public static int WatsonCoin = 0;
    /// <summary>
    /// 1 once the Watson coin with that number is collected, 0 otherwise.
    /// </summary>
    public static int WatsonCoin_nb1 = 0;
    public static int WatsonCoin_nb2 = 0;
    public static int WatsonCoin_nb3 = 0;
    /// <summary>
    /// Set when the coin counts change, for a coin display to pick up and clear.
    /// </summary>
    public static bool fnc_UpdateCoin = false;
    public static bool fnc_UpdateWatsonCoin = false;

    public static bool canPause = true;
    /// <summary>
    /// Set when the stage is won. The completion is saved once, on the next Update.
    /// </summary>
    public static bool levelCompleted = false;
    public static bool SwitchState = false;
    public static bool antiGravity = false;
    public static bool WeaponActivated = false;

    /// <summary>
    /// Damage request: it costs one Health and is cleared on the next Update.
    /// </summary>
    public static bool GetDamaged = false;
    /// <summary>
    /// True while a hit is being handled; requests made meanwhile cost nothing.
    /// </summary>
    public static bool fnc_GetDamaged = false;
    /// <summary>
    /// True while the death runs, so it runs only once.
    /// </summary>
    public static bool fnc_DeadCoroutine = false;
    public static bool firstArrivalInStage = true;

    /// <summary>
    /// The player's normal gravity scale, always positive; GravityFlip uses its negative.
    /// </summary>
    public static float base_gravityScale = 1f;

    public static int Weapon_PacaneShuriken_Damage = 2;
    public static int Weapon_BurgerGrenade_Damage = 4;

    /// <summary>
    /// -1234 marks a play test started from the level editor.
    /// </summary>
    public int LevelId;
    public Vector3 playTestSpawnPos;
    public float Timer;

    /// <summary>
    /// Keeps the completion from being saved twice in this stage.
    /// </summary>
    private bool completionSaved = false;

    void Awake()
    {
        // Statics outlive the scene, so the last stage's completion must not carry over.
        levelCompleted = false;

        Character = GameObject.Find("/Character/Sprite");
        if (Character != null && Character.GetComponent<Rigidbody2D>() != null)
        {
            base_gravityScale = Mathf.Abs(Character.GetComponent<Rigidbody2D>().gravityScale);
        }
    }

    void Update()
    {
        if (GetDamaged)
        {
            GetDamaged = false;
            if (!fnc_GetDamaged)
            {
                Health--;
                StartCoroutine(GetDamagedCoroutine());
            }
        }

        if (Health <= 0 && !fnc_DeadCoroutine)
        {
            StartCoroutine(DeadCoroutine());
        }

        if (levelCompleted && !completionSaved)
        {
            completionSaved = true;
            SaveCompletion();
        }
    }

    IEnumerator GetDamagedCoroutine()
    {
        fnc_GetDamaged = true;
        yield return new WaitForSeconds(1f);
        fnc_GetDamaged = false;
    }

    IEnumerator DeadCoroutine()
    {
        fnc_DeadCoroutine = true;
        Movement.haveControl = false;

        // Leaves time for the hazard's sound before the stage restarts.
        yield return new WaitForSeconds(1f);

        Health = 3;
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);

        // The load happens at the end of the frame; the flags are handed back for the reloaded
        // stage, since nothing else clears them there.
        fnc_DeadCoroutine = false;
        Movement.haveControl = true;
    }

    /// <summary>
    /// "Stage 3" is saved as stage3_completed and "Boss 2" as boss2_completed, the keys the world
    /// map reads. The first stage also moves adventure_progress from 3 to 4.
    /// </summary>
    void SaveCompletion()
    {
        string sceneName = SceneManager.GetActiveScene().name;

        if (sceneName.StartsWith("Stage ") || sceneName.StartsWith("Boss "))
        {
            PlayerPrefs.SetInt(sceneName.ToLower().Replace(" ", "") + "_completed", 1);
        }

        if (sceneName == "Stage 1" && PlayerPrefs.GetInt("adventure_progress") == 3)
        {
            PlayerPrefs.SetInt("adventure_progress", 4);
        }
    }
}
