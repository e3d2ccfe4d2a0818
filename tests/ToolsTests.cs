/*
 * Checks, through scripted frames and simulated input, three game tools plus a small string-list
 * helper. The crane lottery machine charges coins for grabs and shakes, awards trophies and saves
 * ball state. The debug panel unlocks from a typed key sequence and then edits game values. The
 * level loader rebuilds a play-tested level from a session and a database. The crane and level
 * tests first build their scene by hand in a helper, then drive frames and assert on PlayerPrefs,
 * static flags, sprites and requested scenes.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Tilemaps;
using Xunit;

public class ToolsTests : GameTest
{
    /// <summary>
    /// Twenty-one trophy sprites shared by the claw and every ball, so a ball showing trophy number
    /// n must hold the same instance as trophies[n - 1].
    /// </summary>
    readonly Sprite[] trophies = Enumerable.Range(0, 21).Select(i => new Sprite("trophy" + i)).ToArray();
    /// <summary>
    /// Digit sprites are named "0" to "9", so the coin display can be read back by joining sprite
    /// names.
    /// </summary>
    readonly Sprite[] digits = Enumerable.Range(0, 10).Select(i => new Sprite(i.ToString())).ToArray();
    /// <summary>
    /// Filled by Crane(); index i holds the ball whose ballNumber is i + 1.
    /// </summary>
    GameObject[] balls;

    /// <summary>
    /// Assigns public fields by name through reflection, which lets the numbered fields such as
    /// trophies_0 to trophies_20 and ball_1 to ball_17 be filled in loops.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);
    static T Get<T>(string path) => GameObject.Find(path).GetComponent<T>();
    /// <summary>
    /// Joins the sprite names of coin slots 1 to 4, left to right, so 42 coins reads as "0042".
    /// </summary>
    static string Display() => string.Concat(Enumerable.Range(1, 4).Select(i => Get<SpriteRenderer>("/lottery_machine/Coins/" + i).sprite.name));

    /// <summary>
    /// Builds the whole lottery machine: door collider, winner sprites, four coin slots, camera at
    /// z -10, a disabled shuffle effector, the claw at y 2.28 with two handles, four sounds, 21
    /// trophy and text sprites, ten digits and 17 tagged balls.
    /// </summary>
    CraneClaw Crane()
    {
        var machine = Make("lottery_machine");
        Make("UltraCollider Door", machine).AddComponent<BoxCollider2D>();
        foreach (var n in new[] { "TextWinnerTrophy", "PreTextWinnerTrophy", "WinnerTrophy" }) Make(n, machine).AddComponent<SpriteRenderer>();
        var coins = Make("Coins", machine);
        for (int i = 1; i <= 4; i++) Make(i.ToString(), coins).AddComponent<SpriteRenderer>();
        Make("Main Camera").transform.position = new Vector3(0, 0, -10);
        Make("ShuffleZone").AddComponent<AreaEffector2D>().enabled = false;
        var go = Make("Claw", new Vector3(0, 2.28f, 0));
        var claw = go.AddComponent<CraneClaw>();
        claw.leftHandle = Make("LeftHandle", go);
        claw.rightHandle = Make("RightHandle", go);
        claw.leftHandle.AddComponent<PolygonCollider2D>();
        claw.rightHandle.AddComponent<PolygonCollider2D>();
        claw.Splishh = Make("Splishh");
        claw.Splishh.SetActive(false);
        claw.audioSource = go.AddComponent<AudioSource>();
        (claw.bgm_kirby, claw.sfx_miss, claw.sfx_got, claw.sfx_hit) = (new AudioClip("kirby"), new AudioClip("miss"), new AudioClip("got"), new AudioClip("hit"));
        // The text sprites are named "text" plus the index, which is how the win test tells which
        // caption was shown.
        for (int i = 0; i < 21; i++) { Set(claw, "trophies_" + i, trophies[i]); Set(claw, $"trophies_{i}_text", new Sprite("text" + i)); }
        for (int i = 0; i < 10; i++) Set(claw, "coins_" + i, digits[i]);
        balls = Enumerable.Range(1, 17).Select(i =>
        {
            var b = Make("Ball" + i, tag: "Lottery Ball");
            b.AddComponent<SpriteRenderer>();
            b.AddComponent<CircleCollider2D>();
            Make("Trophy", b).AddComponent<SpriteRenderer>();
            var cb = b.AddComponent<CraneBall>();
            cb.ballNumber = i;
            // Every ball maps trophyChoice1 to trophyChoice21 onto trophies[0] to trophies[20], so
            // any rerolled TrophyNumber n resolves to trophies[n - 1].
            for (int n = 1; n <= 21; n++) Set(cb, "trophyChoice" + n, trophies[n - 1]);
            Set(claw, "ball_" + i, b);
            return b;
        }).ToArray();
        return claw;
    }

    /// <summary>
    /// Stops after 2000 frames even if the condition stays true, so a stuck state makes the
    /// following assertions fail instead of hanging the test.
    /// </summary>
    static void RunWhile(Func<bool> cond) { for (int i = 0; i < 2000 && cond(); i++) Host.Frame(); }

    [Fact]
    public void Crane_GrabCarriesBallToChuteAndWinsItsPrize()
    {
        PlayerPrefs.SetInt("available_coins", 42);
        var claw = Crane();
        // One frame lets the claw read the saved coins into the display before anything is
        // pressed.
        Host.Frame();
        Assert.Equal("0042", Display());
        // Holding right for 40 frames moves the claw from x 0 to x 1.
        Input.SetAxis("Horizontal", 1);
        Host.Frame(40);
        Input.SetAxis("Horizontal", 0);
        Assert.Equal(1f, claw.transform.position.x, 3);

        // Ball 5 is given trophy 7's sprite (index 6), which is why the win later sets
        // lottery7_obtained.
        var ball = balls[4];
        ball.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = trophies[6];
        // A grab costs 10 coins, so 42 becomes 32 and the activated flag stays on while the claw
        // works.
        Input.Press("Jump");
        Host.Run(2f);
        Assert.Equal(32, PlayerPrefs.GetInt("available_coins"));
        Assert.True(CraneClaw.activated);
        // Sending OnTriggerStay2D from the ball makes the claw treat it as held.
        Touch(claw.gameObject, ball, "OnTriggerStay2D");
        RunWhile(() => claw.transform.position.x > -1.6f);
        // The ball is put straight at (-3.2, -6), the spot where a carried ball counts as dropped
        // into the prize chute.
        ball.transform.position = new Vector3(-3.2f, -6f);
        Host.Run(11f);
        Assert.Equal(1, PlayerPrefs.GetInt("lottery7_obtained"));
        Assert.Equal("trophy6", Get<SpriteRenderer>("/lottery_machine/WinnerTrophy").sprite.name);
        Assert.Equal("text6", Get<SpriteRenderer>("/lottery_machine/TextWinnerTrophy").sprite.name);
        Assert.True(claw.Splishh.activeSelf);
        Assert.Equal(2.2f, ball.transform.position.y);
        // During the prize scene the camera moves down from y 0 to y -7.3; the reset below brings
        // it back to 0.
        Assert.Equal(-7.3f, GameObject.Find("/Main Camera").transform.position.y, 3);
        // Sounds must come in exactly this order; the miss clip is never played on a successful
        // grab.
        Assert.Equal(new[] { "hit", "got", "kirby" }, claw.audioSource.played.Select(c => c.name));
        Assert.True(claw.waitingForReset);

        // While waitingForReset is set, a second Jump only resets the machine and charges nothing,
        // so the count stays at 32.
        Input.Press("Jump");
        Host.Run(4f);
        Assert.False(CraneClaw.activated);
        Assert.False(claw.Splishh.activeSelf);
        Assert.Null(Get<SpriteRenderer>("/lottery_machine/WinnerTrophy").sprite);
        Assert.Equal(0f, GameObject.Find("/Main Camera").transform.position.y, 3);
        // The claw comes back close to x 0, within 0.01 to 0.07, not exactly onto its start.
        Assert.InRange(claw.transform.position.x, 0.01f, 0.07f);
        Assert.Equal(32, PlayerPrefs.GetInt("available_coins"));
    }

    [Fact]
    public void Crane_TooFewCoinsDoNothingAndDisplayCapsAt9999()
    {
        // Nine coins is below both the grab cost of 10 and the shake cost of 25, so neither Jump
        // nor Y may start anything.
        PlayerPrefs.SetInt("available_coins", 9);
        var claw = Crane();
        Input.Press("Jump");
        Input.Press("Y");
        Host.Run(1f);
        Assert.False(CraneClaw.activated);
        Assert.Equal(2.28f, claw.transform.position.y);
        Assert.Equal("0009", Display());

        // 24 is still one short of the shake cost, so the shuffle zone stays off and no coins are
        // taken.
        PlayerPrefs.SetInt("available_coins", 24);
        Input.Press("Y");
        Host.Run(1f);
        Assert.False(GameObject.Find("/ShuffleZone").GetComponent<AreaEffector2D>().enabled);
        Assert.Equal(24, PlayerPrefs.GetInt("available_coins"));

        // The display is capped at four digits, 123456 shows as "9999", while the stored count
        // stays untouched.
        PlayerPrefs.SetInt("available_coins", 123456);
        Host.Frame();
        Assert.Equal("9999", Display());
        Assert.Equal(123456, PlayerPrefs.GetInt("available_coins"));
    }

    [Fact]
    public void Crane_EmptyGrabLocksInputUntilItEndsThenCancelLeaves()
    {
        PlayerPrefs.SetInt("available_coins", 100);
        var claw = Crane();
        Input.Press("Jump");
        Host.Run(1f);
        // Cancel, Y and movement are all pressed mid-grab; none may act, so no scene is requested,
        // only the grab's 10 coins are gone and x stays 0.
        Input.Press("Cancel");
        Input.Press("Y");
        Input.SetAxis("Horizontal", 1);
        Host.Run(1f);
        Input.SetAxis("Horizontal", 0);
        Assert.Empty(UnityEngine.SceneManagement.SceneManager.requested);
        Assert.Equal(90, PlayerPrefs.GetInt("available_coins"));
        Assert.Equal(0f, claw.transform.position.x);
        // Once the grab ends the claw must be back at its start (0, 2.28, 0) with the left handle
        // unrotated, and an empty grab plays no sound.
        RunWhile(() => CraneClaw.activated);
        Assert.Equal(new Vector3(0, 2.28f, 0), claw.transform.position);
        Assert.Equal(0f, claw.leftHandle.transform.eulerAngles.z);
        Assert.Empty(claw.audioSource.played);
        // With the claw idle again, Cancel leaves for the title screen.
        Input.Press("Cancel");
        Host.Frame();
        Assert.Equal(new[] { "TitleScreen" }, UnityEngine.SceneManagement.SceneManager.requested);
    }

    [Fact]
    public void Crane_ShakePays25AndRerollsTrophiesThenUnlocks()
    {
        PlayerPrefs.SetInt("available_coins", 30);
        var claw = Crane();
        var zone = GameObject.Find("/ShuffleZone").GetComponent<AreaEffector2D>();
        // A shake costs 25 coins (30 becomes 5), turns the effector on pushing at 90 degrees and
        // turns the handle colliders off while it lasts.
        Input.Press("Y");
        Host.Frame();
        Assert.Equal(5, PlayerPrefs.GetInt("available_coins"));
        Assert.True(zone.enabled);
        Assert.Equal(90f, zone.forceAngle);
        Assert.False(claw.leftHandle.GetComponent<PolygonCollider2D>().enabled);
        // After 0.3 seconds the push is over and every ball has rerolled; each child sprite must
        // match trophies[TrophyNumber - 1].
        Host.Run(0.3f);
        Assert.False(zone.enabled);
        Assert.True(CraneBall.fnc_UpdateBall);
        Assert.All(balls, b => Assert.Same(trophies[b.GetComponent<CraneBall>().TrophyNumber - 1], b.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite));
        // With 17 balls, at least two different trophy numbers are expected after the reroll.
        Assert.True(balls.Select(b => b.GetComponent<CraneBall>().TrophyNumber).Distinct().Count() > 1);
        // Three more seconds clear the update and activated flags and turn the handle colliders
        // back on.
        Host.Run(3f);
        Assert.False(CraneBall.fnc_UpdateBall);
        Assert.False(CraneClaw.activated);
        Assert.True(claw.rightHandle.GetComponent<PolygonCollider2D>().enabled);
    }

    [Fact]
    public void Crane_BallsRestoreTheirSavedStateAndSaveItOnlyWhileIdle()
    {
        // Ball i is saved at x = i * 0.2 - 1 (ball 1 at -0.8, ball 17 at 2.4), y 1, rotated 30
        // degrees, with trophy i.
        for (int i = 1; i <= 17; i++)
        {
            PlayerPrefs.SetFloat($"ball{i}_x", i * 0.2f - 1f);
            PlayerPrefs.SetFloat($"ball{i}_y", 1f);
            PlayerPrefs.SetFloat($"ball{i}_z", 30f);
            PlayerPrefs.SetInt($"ball{i}_trophy", i);
        }
        Crane();
        Host.Frame();
        for (int i = 1; i <= 17; i++)
        {
            var b = balls[i - 1];
            // The saved z value is a rotation angle, not depth, so position z must stay 0 and
            // eulerAngles.z must be 30.
            Assert.Equal(new Vector3(i * 0.2f - 1f, 1f, 0), b.transform.position);
            Assert.Equal(30f, b.transform.eulerAngles.z, 3);
            Assert.Same(trophies[i - 1], b.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            Assert.Equal(i, b.GetComponent<CraneBall>().TrophyNumber);
        }

        // While the machine is idle, moving a ball is written back to PlayerPrefs within 20
        // frames.
        balls[0].transform.position = new Vector3(2f, -1f);
        Host.Frame(20);
        Assert.Equal(2f, PlayerPrefs.GetFloat("ball1_x"));
        Assert.Equal(-1f, PlayerPrefs.GetFloat("ball1_y"));

        // With the claw marked active, a moved ball must not be saved, so ball1_x keeps the idle
        // value 2.
        CraneClaw.activated = true;
        balls[0].transform.position = new Vector3(3f, 0f);
        Host.Frame(40);
        Assert.Equal(2f, PlayerPrefs.GetFloat("ball1_x"));
    }

    // Debug mode

    GameObject DebugScene()
    {
        // The player's body is not simulated, so its position stays at (5, 1) for the coordinate
        // save and restore checks.
        Player(new Vector3(5, 1, 0)).GetComponent<Rigidbody2D>().simulated = false;
        Globals();
        var canvas = Make("Canvas");
        var panel = Make("DebugMode", canvas);
        foreach (var n in new[] { "Framerate", "TimeScale", "Health", "VelocityX", "VelocityY", "Coins", "WatsonCoins", "WeaponUnlocked" })
            Make(n, panel).AddComponent<TMPro.TextMeshProUGUI>();
        // The panel starts hidden; only the unlock sequence may show it.
        panel.SetActive(false);
        var debug = canvas.AddComponent<DebugMode>();
        debug.DebugModeGo = panel;
        debug.Character = GameObject.Find("/Character/Sprite");
        return panel;
    }

    /// <summary>
    /// Two frames after each press let every key register on its own frame.
    /// </summary>
    static void Type(params string[] keys) { foreach (var k in keys) { Input.Press(k); Host.Frame(2); } }
    static string Label(string name) => Get<TMPro.TextMeshProUGUI>("/Canvas/DebugMode/" + name).text;

    [Fact]
    public void Debug_UnlockSequenceOpensPanelAndKeysWork()
    {
        var panel = DebugScene();
        // Typing s, a, u, c, e and then F5 unlocks debug mode, shows the panel and stores the
        // player's current position as the saved coordinate.
        Type("s", "a", "u", "c", "e", "f5");
        Assert.True(DebugMode.activated);
        Assert.True(panel.activeSelf);
        Assert.Equal(new Vector2(5, 1), DebugMode.SavedCoordonate);

        // After unlock these keys, plus holding 0 for three frames, together set frame rate 120,
        // health 4, coins 3, one Watson coin, weapon unlocked, half time scale, the boss HP values
        // below and an upward jump over 14.
        Type("1", "equals", "8", "6", "f2", "i", "backspace");
        Input.Hold("0", true);
        Host.Frame(3);
        Input.Hold("0", false);
        Assert.Equal(120, Application.targetFrameRate);
        Assert.Equal("Framerate : 120", Label("Framerate"));
        Assert.Equal((4, 3, 1, 1), (Config.Health, Config.Coin, Config.WatsonCoin, Config.WatsonCoin_nb1));
        Assert.True(Config.fnc_UpdateCoin && Config.fnc_UpdateWatsonCoin && Config.WeaponActivated);
        Assert.Equal(0.5f, Time.timeScale);
        Assert.Equal("Timescale : 50%", Label("TimeScale"));
        Assert.Equal((25, 30, 37, 66, 80), (Watson_core.bossHP, Nanofive_core.bossHP, Cindzy_core.bossHP, Tashiro_core.bossHP, DarkMoony_core.bossHP));
        Assert.True(Config.Character.GetComponent<Rigidbody2D>().linearVelocity.y > 14f);
        Assert.Equal(("Health : 4", "Coins : 3", "Watson Coins : 1", "Weapons Unlocked : True"),
            (Label("Health"), Label("Coins"), Label("WatsonCoins"), Label("WeaponUnlocked")));

        // F7 teleports the player back to the coordinate saved at unlock, (5, 1).
        Config.Character.transform.position = new Vector3(9, 9, 0);
        Type("f7");
        Assert.Equal(new Vector3(5, 1, 0), Config.Character.transform.position);
    }

    [Fact]
    public void Debug_KeysDoNothingBeforeUnlockAndWrongKeysKeepProgress()
    {
        // Set to -1 first so any change by a locked debug key would show.
        Application.targetFrameRate = -1;
        var panel = DebugScene();
        // Before the unlock sequence these same keys must change nothing: health 3, no coins, no
        // weapon, normal time scale, boss HP 150 and no saved coordinate.
        Type("1", "equals", "8", "6", "p", "f2", "f5");
        Input.Hold("0", true);
        Host.Frame(2);
        Input.Hold("0", false);
        Assert.Equal(-1, Application.targetFrameRate);
        Assert.Equal((3, 0, 0, false), (Config.Health, Config.Coin, Config.WatsonCoin, Config.WeaponActivated));
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(150, Watson_core.bossHP);
        Assert.Equal(Vector2.zero, DebugMode.SavedCoordonate);

        // The wrong key x does not reset the sequence: s, a and u still count, so the counter
        // reads 3.
        Type("s", "a", "x", "u");
        Assert.Equal(3, DebugMode.DebugMode_u);
        Assert.Equal(150, Watson_core.bossHP);
        // c and e complete the letters, but the panel only appears once F5 is pressed.
        Type("c", "e");
        Assert.False(panel.activeSelf);
        Type("f5");
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void Debug_WatsonCoinKeysMarkAndClearSlotsAndUnlockLastsIntoNextScene()
    {
        // Setting the static flag before the scene is built stands in for an unlock from an
        // earlier scene; one frame is enough to show the panel.
        DebugMode.activated = true;
        var panel = DebugScene();
        Host.Frame();
        Assert.True(panel.activeSelf);
        // Each 8 fills the next Watson coin slot in order, nb1, nb2, then nb3.
        Type("8", "8", "8");
        Assert.Equal((1, 1, 1), (Config.WatsonCoin_nb1, Config.WatsonCoin_nb2, Config.WatsonCoin_nb3));
        // Each 7 clears the last filled slot, so two presses leave only nb1 set and a count of 1.
        Type("7", "7");
        Assert.Equal((1, 1, 0, 0), (Config.WatsonCoin, Config.WatsonCoin_nb1, Config.WatsonCoin_nb2, Config.WatsonCoin_nb3));
        // 9 takes one coin from 0, and the count goes to -1 without stopping at zero.
        Type("9");
        Assert.Equal(-1, Config.Coin);
    }

    // Level playback

    readonly Tile[] tiles = { ScriptableObject.CreateInstance<Tile>(), ScriptableObject.CreateInstance<Tile>() };
    readonly AudioClip[] music = { new AudioClip("m0"), new AudioClip("m1") };
    GameObject spike;

    /// <summary>
    /// Builds a loader with a database whose second tile and prefab entries are empty, so the
    /// session's entries test every kind of bad index: out of range (2), negative (-1) and pointing
    /// at an empty entry (1).
    /// </summary>
    LevelLoader Loader(bool withSession = true, bool withDatabase = true, int levelId = -1234)
    {
        Player(new Vector3(3, 4, 0));
        Globals().LevelId = levelId;
        spike = Host.Prefab("Spike");
        var db = ScriptableObject.CreateInstance<LevelDatabase>();
        db.tiles = new[] { new LevelDatabase.TileEntry { tile = tiles[0] }, new LevelDatabase.TileEntry() };
        db.prefabs = new[] { new LevelDatabase.PrefabEntry { prefab = spike }, new LevelDatabase.PrefabEntry() };
        db.music = music;
        // Of four tiles only the one at (1, 2) with index 0 is valid, and of five prefabs only the
        // two with index 0 are, so playback should give one tile and two spikes.
        if (withSession)
            LevelSession.current = new LevelData
            {
                musicIndex = 1,
                tiles = { new() { x = 1, y = 2, tileIndex = 0 }, new() { x = 3, tileIndex = 2 }, new() { x = 4, tileIndex = -1 }, new() { x = 5, tileIndex = 1 } },
                prefabs = { new() { prefabIndex = 0, posX = 1.5f, posY = 2.5f, rotation = 90 }, new() { prefabIndex = 2 }, new() { prefabIndex = -1 }, new() { prefabIndex = 1 }, new() { prefabIndex = 0, posX = -2 } },
            };
        var loader = Make("LevelLoader").AddComponent<LevelLoader>();
        loader.tilemap = Make("Tilemap").AddComponent<Tilemap>();
        loader.database = withDatabase ? db : null;
        loader.musicSource = loader.gameObject.AddComponent<AudioSource>();
        return loader;
    }

    /// <summary>
    /// Finds the loader's spawned spikes by the "(Clone)" suffix that instantiated objects carry in
    /// their names.
    /// </summary>
    static GameObject[] Spikes() => UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject).Where(g => g.name == "Spike(Clone)").ToArray();

    [Fact]
    public void Level_PlayTestBuildsTheLevelAndEscapeReturnsToEditor()
    {
        var music = Make("Music", tag: "GameMusic").AddComponent<AudioSource>();
        var loader = Loader();
        Host.Frame();
        // Play-test playback turns pausing off and plays track 1 looped on the object tagged
        // GameMusic, leaving the loader's own source unused.
        Assert.False(Config.canPause);
        Assert.Same(tiles[0], loader.tilemap.GetTile(new Vector3Int(1, 2, 0)));
        Assert.Equal(1, loader.tilemap.tileCount);
        Assert.Same(this.music[1], music.clip);
        Assert.True(music.isPlaying && music.loop);
        Assert.Empty(loader.musicSource.played);
        var spikes = Spikes();
        Assert.Equal(2, spikes.Length);
        Assert.Equal(new Vector3(1.5f, 2.5f, 0), spikes[0].transform.position);
        Assert.Equal(90f, spikes[0].transform.eulerAngles.z, 3);
        // The player's start position (3, 4) is recorded as the play-test spawn point.
        Assert.Equal(new Vector3(3, 4, 0), GameObject.Find("/Globals").GetComponent<Config>().playTestSpawnPos);

        // Escape stops time and returns to the build-mode scene.
        Input.Press(KeyCode.Escape);
        Host.Frame();
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(new[] { "BuildModeTest" }, UnityEngine.SceneManagement.SceneManager.requested);
    }

    [Fact]
    public void Level_ResetPrefabsRespawnsOnlyWhatItSpawned()
    {
        var loader = Loader();
        Host.Frame();
        // A spike made outside the loader must survive ResetPrefabs, while the loader's own spikes
        // are destroyed and recreated.
        var other = UnityEngine.Object.Instantiate(spike);
        var first = Spikes().Where(s => s != other).ToArray();
        first[0].transform.position = new Vector3(9, 9, 0);
        // One spawned spike is moved and one destroyed; the reset must still bring back exactly
        // two at their saved positions, (1.5, 2.5) and (-2, 0).
        UnityEngine.Object.Destroy(first[1]);
        Host.Frame();
        loader.ResetPrefabs();
        Host.Frame();
        Assert.True(first[0] == null);
        Assert.True(other != null);
        var now = Spikes().Where(s => s != other).ToArray();
        Assert.Equal(2, now.Length);
        Assert.Equal(new Vector3(1.5f, 2.5f, 0), now[0].transform.position);
        Assert.Equal(new Vector3(-2, 0, 0), now[1].transform.position);
    }

    [Fact]
    public void Level_WithoutSessionOrDatabaseOrPlayTestNothingHappens()
    {
        // Each case uses levelId 3 and lacks either the session or the database; neither may place
        // tiles, spawn spikes, play music, react to Escape or request a scene.
        foreach (var (session, db) in new[] { (false, true), (true, false) })
        {
            Host.Reset();
            LevelSession.current = null;
            var loader = Loader(session, db, levelId: 3);
            Host.Frame();
            loader.ResetPrefabs();
            Input.Press(KeyCode.Escape);
            Host.Frame();
            Assert.Equal(0, loader.tilemap.tileCount);
            Assert.Empty(Spikes());
            Assert.Empty(loader.musicSource.played);
            Assert.Equal(1f, Time.timeScale);
            Assert.Empty(UnityEngine.SceneManagement.SceneManager.requested);
        }
    }

    [Fact]
    public void Level_MusicFallsBackToLocalSourceAndIsNotRestartedWhenPlaying()
    {
        // No object is tagged GameMusic here, so the loader plays track 1 on its own source.
        var loader = Loader();
        Host.Frame();
        Assert.Equal(new[] { music[1] }, loader.musicSource.played);

        var again = Make("Loader2").AddComponent<LevelLoader>();
        again.database = loader.database;
        again.tilemap = loader.tilemap;
        again.musicSource = loader.musicSource;
        // A second loader sharing the source must not restart music already playing, so the clip
        // stays played once and needRetrigger is left set.
        MusicLoop.needRetrigger = true;
        Host.Frame();
        Assert.Single(loader.musicSource.played);
        Assert.True(MusicLoop.needRetrigger);
    }

    // StringInList

    public static class Choices
    {
        public static string[] Names() => new[] { "Stage 1", "Boss 1" };
        /// <summary>
        /// Returns an int instead of a string array, to check that a method with the wrong result
        /// type leaves the list null.
        /// </summary>
        public static int Count() => 2;
    }

    [Fact]
    public void StringInList_FromListAndFromStaticMethod()
    {
        Assert.Equal(new[] { "a", "b" }, new StringInList("a", "b").List);
        Assert.Equal(new[] { "Stage 1", "Boss 1" }, new StringInList(typeof(Choices), "Names").List);
    }

    [Fact]
    public void StringInList_MissingMethodLogsErrorAndWrongResultLeavesListNull()
    {
        // Console.Error is redirected to catch the logged message and is always restored in
        // finally so later tests do not write into this writer.
        var error = new StringWriter();
        var old = Console.Error;
        Console.SetError(error);
        try
        {
            Assert.Null(new StringInList(typeof(Choices), "Missing").List);
            Assert.Null(new StringInList(typeof(Choices), "Count").List);
        }
        finally { Console.SetError(old); }
        // Only the missing method is logged; a method that exists but returns the wrong type gives
        // no message.
        Assert.Contains("NO SUCH METHOD Missing FOR " + typeof(Choices), error.ToString());
        Assert.DoesNotContain("Count", error.ToString());
    }
}
