/*
 * Tests for the world-map hub. Each test seeds saved progress, builds the map scene, then steps
 * frames, feeds inputs and checks the opening story, the quest cutscenes, the portal unlocks, the
 * pause menu and the portals' stage menu. Scene has to write PlayerPrefs before building, because
 * the start position and the unlocks depend on those values. Talk, Tilt and QuestShown are the
 * shared helpers: Talk clicks through dialogue, Tilt makes one menu step, and QuestShown reads
 * which quest banner is visible.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class HubTests : GameTest
{
    public HubTests() : base("World Map") { }

    static WorldMap Scene(params string[] prefs)
    {
        // Each argument has the form "key=value" and is stored as an int, so
        // "adventure_progress=4" sets adventure_progress to 4. An argument without '=' throws
        // IndexOutOfRangeException, and a value that is not an integer throws FormatException.
        foreach (var p in prefs) PlayerPrefs.SetInt(p.Split('=')[0], int.Parse(p.Split('=')[1]));
        var map = WorldMapScene.Build();
        // One frame runs before the map is returned, so every test starts from the state after the
        // first update.
        Host.Frame();
        return map;
    }

    // Runs the frames, pressing Jump on each fully typed line; returns the lines read.
    static List<string> Talk(WorldMap m, float seconds)
    {
        var read = new List<string>();
        // The frame count is seconds / 0.02, so 30 seconds gives 1500 frames.
        for (int i = 0; i < seconds / 0.02f; i++)
        {
            var text = m.story.textComponent.text;
            // Jump is pressed only when the box shows a complete entry of AdventureProgress.lines.
            // Text that is still being typed in never counts as a line read.
            if (m.story.DialogBox.activeSelf && AdventureProgress.lines.Contains(text))
            {
                Input.Press("Jump");
                read.Add(text);
            }
            Host.Frame();
        }
        return read;
    }

    /// <summary>
    /// The result is the comma-joined names of the enabled images under Quest_Text, such as
    /// "quest_1_text". It is an empty string when none are enabled.
    /// </summary>
    static string QuestShown(WorldMap m) =>
        string.Join(",", m.story.Quest_Text.GetComponentsInChildren<Image>().Where(i => i.enabled).Select(i => i.name));

    /// <summary>
    /// The axis is held for exactly one frame and then released for one frame. This gives a single
    /// menu move, never a held repeat.
    /// </summary>
    static void Tilt(string axis, float value)
    {
        Input.SetAxis(axis, value);
        Host.Frame();
        Input.SetAxis(axis, 0f);
        Host.Frame();
    }

    [Fact]
    public void HubStory_FreshSavePlaysTheOpeningAndShowsQuestOne()
    {
        // With no saved progress, the player sprite and the quest banner stay hidden until the
        // opening fade has finished.
        var m = Scene();
        var sprite = m.player.GetComponent<SpriteRenderer>();
        Assert.False(sprite.enabled);
        Assert.False(m.story.Quest_Text.activeSelf);
        // After 4.1 seconds the black overlay is fully transparent, the player is visible and the
        // pop sound has played.
        Host.Run(4.1f);
        Assert.True(m.story.blackbox.color.a <= 0f);
        Assert.True(sprite.enabled);
        Assert.Contains(m.story.sfx_pop, m.story.sfx_audiosource.played);

        var read = Talk(m, 30f);

        // The opening has ten lines. Finishing it raises progress to 1, returns control and shows
        // quest 1.
        Assert.Equal(10, read.Count);
        Assert.Equal("Mais...", read[0]);
        Assert.StartsWith("On va juste", read[9]);
        Assert.False(m.story.DialogBox.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("adventure_progress"));
        Assert.True(MovementTopDown.haveControl);
        Assert.Equal("quest_1_text", QuestShown(m));
    }

    [Fact]
    public void HubStory_DialogAdvancesOnlyOnAFullyTypedLine()
    {
        var m = Scene();
        Host.Run(7.5f);
        // The loop waits up to 50 frames for the partly typed text "Mai".
        for (int i = 0; i < 50 && m.story.textComponent.text != "Mai"; i++) Host.Frame();
        Assert.Equal("Mai", m.story.textComponent.text);
        // Pressing Jump on partial text completes the line instead of moving on.
        Input.Press("Jump");
        Host.Frame(5);
        Assert.Equal("Mais...", m.story.textComponent.text);
        Assert.Equal(new Vector2(1125f, 234.375f), m.story.DialogBox.GetComponent<RectTransform>().sizeDelta);
        // Pressing Jump on a fully shown line moves on, and the next line starts typing at "Q".
        Input.Press("Jump");
        Host.Frame();
        Assert.Equal("Q", m.story.textComponent.text);
    }

    [Fact]
    public void HubStory_QuestTriggersRunQuestsOneAndTwoAtTheirProgress()
    {
        var m = Scene("adventure_progress=1");
        var oldman = m.story.quest_oldman;
        // At progress 1 the quest 2 trigger does nothing, so no cutscene starts.
        Touch(m.quest2, m.player);
        Host.Frame();
        Assert.False(m.story.storyCutscene);

        Touch(m.quest1, m.player);
        // Quest 1 has 17 lines and raises progress to 2.
        var read = Talk(m, 50f);
        Assert.Equal(17, read.Count);
        Assert.Equal(2, PlayerPrefs.GetInt("adventure_progress"));
        Assert.Equal("quest_2_text", QuestShown(m));
        // Eight seconds later the old man has reached the last path point, index 9, and shows his
        // idle sprite.
        Host.Run(8f);
        Assert.InRange(Vector3.Distance(m.story.Quest_1_positionPoint[9].position, oldman.transform.position), 0f, 0.1f);
        Assert.Equal(m.story.quest_oldman_idle, oldman.GetComponent<SpriteRenderer>().sprite);

        // At progress 2 touching quest 1 again is ignored. Quest 2 runs instead, reads 11 lines
        // and raises progress to 3.
        Touch(m.quest1, m.player);
        Touch(m.quest2, m.player);
        read = Talk(m, 40f);
        Assert.Equal(11, read.Count);
        Assert.Equal(3, PlayerPrefs.GetInt("adventure_progress"));
        Assert.Equal("quest_3_text", QuestShown(m));
    }

    [Fact]
    public void HubStory_StartPlacesByProgressAndProgressFourRunsQuestFour()
    {
        var m = Scene("adventure_progress=4");
        // At progress 4 the player starts at (66, -40.41745) and the old man at (64, -41). The
        // camera shares the player's x and y at z = -100.
        Assert.Equal(new Vector3(66f, -40.41745f, 0), m.player.transform.position);
        Assert.Equal(new Vector3(64f, -41f, 0), m.story.quest_oldman.transform.position);
        Assert.Equal(new Vector3(66f, -40.41745f, -100), GameObject.Find("/Main Camera").transform.position);

        // 120 seconds is 6000 frames. Quest 4 reads 31 lines and raises progress to 5.
        var read = Talk(m, 120f);
        Assert.Equal(31, read.Count);
        Assert.Equal(5, PlayerPrefs.GetInt("adventure_progress"));
        Assert.Equal("quest_5_text", QuestShown(m));
    }

    [Fact]
    public void HubStory_ProgressTwoPutsTheOldManAtThePathEndAndAStrayQuestTwoTriggerStaysStill()
    {
        var m = Scene("adventure_progress=2");
        // At progress 2 the old man starts on path point 9, where quest 1 left him.
        Assert.Equal(m.story.Quest_1_positionPoint[9].position, m.story.quest_oldman.transform.position);
        // The quest 2 trigger is moved to x 71.9 before being touched. No cutscene starts there,
        // and the banner stays on quest 2.
        m.quest2.transform.position = new Vector3(71.9f, 0, 0);
        Touch(m.quest2, m.player);
        Host.Frame();
        Assert.False(m.story.storyCutscene);
        Assert.Equal("quest_2_text", QuestShown(m));
    }

    [Fact]
    public void HubUnlocks_AllFourBossesOpenThePortalsAndSwapMusicAndCamera()
    {
        // With all four bosses completed, all five portals are active and every lock overlay is
        // hidden. The player's AudioSource is removed, NewMusic plays, and Main Camera is replaced
        // by NewCamera at the start position.
        var m = Scene("adventure_progress=5", "boss1_completed=1", "boss2_completed=1", "boss3_completed=1", "boss4_completed=1");
        Assert.All(m.portals, p => Assert.True(p.activeSelf));
        Assert.All(new[] { m.story.portal_w2_locked, m.story.portal_w3_locked, m.story.portal_w4_locked }, p => Assert.False(p.activeSelf));
        Assert.Null(m.player.GetComponent<AudioSource>());
        Assert.True(GameObject.Find("/NewMusic").GetComponent<AudioSource>().isPlaying);
        Assert.Null(GameObject.Find("/Main Camera"));
        Assert.True(m.story.NewCamera.activeSelf);
        Assert.Equal(new Vector3(66f, -40.41745f, -100), m.story.NewCamera.transform.position);
    }

    [Fact]
    public void HubUnlocks_EachBossOpensItsOwnPortalAndTheFinalKeepsTheMusic()
    {
        // When global_finalDestination_completed is also set, the player's music, Main Camera and
        // NewCamera are all left as they were.
        var m = Scene("adventure_progress=5", "boss1_completed=1", "boss2_completed=1", "boss3_completed=1", "boss4_completed=1",
            "global_finalDestination_completed=1");
        Assert.NotNull(m.player.GetComponent<AudioSource>());
        Assert.NotNull(GameObject.Find("/Main Camera"));
        Assert.False(m.story.NewCamera.activeSelf);

        // The host is reset before the second build, so the second scene does not carry over
        // objects from the first.
        Host.Reset("World Map");
        m = Scene("adventure_progress=5", "boss2_completed=1");
        // With only boss 2 completed, portals 0 and 2 are active. The world 3 lock is hidden,
        // while the world 2 and world 4 locks stay on.
        Assert.Equal(new[] { true, false, true, false, false }, m.portals.Select(p => p.activeSelf));
        Assert.Equal(new[] { true, false, true }, new[] { m.story.portal_w2_locked, m.story.portal_w3_locked, m.story.portal_w4_locked }.Select(p => p.activeSelf));
    }

    [Fact]
    public void HubPause_StartPausesAndSubmitOnQuitLoadsTheTitle()
    {
        // Start sets the time scale to 0, halves the listener volume and puts the cursor on entry
        // 1, the "no" option.
        var m = Scene("adventure_progress=5", "boss1_completed=1");
        var s = m.story;
        Input.Press("Start");
        Host.Frame();
        Assert.Equal(0f, Time.timeScale);
        Assert.True(s.pauseMenu.activeSelf);
        Assert.Equal(0.5f, AudioListener.volume);
        Assert.Equal(1, s.menuPausePosition);
        Assert.NotEqual(Color.white, s.opt_no.color);

        // Moving up puts the cursor on 0, "yes". Submitting there asks for TitleScreen and sets
        // the time scale back to 1.
        Tilt("Vertical", 1f);
        Assert.Equal(0, s.menuPausePosition);
        Assert.NotEqual(Color.white, s.opt_yes.color);
        Assert.Equal(Color.white, s.opt_no.color);
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(new[] { "TitleScreen" }, UnityEngine.SceneManagement.SceneManager.requested);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void HubPause_CursorClampsAtBothEndsAndBothWaysResume()
    {
        var m = Scene("adventure_progress=5");
        var s = m.story;
        // The volume is stored after the scene is built. Resuming must restore the listener volume
        // from this 0.8 value.
        PlayerPrefs.SetFloat("global_volume", 0.8f);
        Input.Press("Start");
        Host.Frame();
        Tilt("Vertical", -1f);
        Assert.Equal(1, s.menuPausePosition);
        s.sfx_audiosource.played.Clear();
        // Holding up for three frames moves the cursor once and plays one move sound.
        Input.SetAxis("Vertical", 1f);
        Host.Frame(3);
        Assert.Equal(0, s.menuPausePosition);
        Assert.Single(s.sfx_audiosource.played, s.sfx_move);
        // Both ends clamp: up stays at 0 and down stays at 1.
        Tilt("Vertical", 1f);
        Assert.Equal(0, s.menuPausePosition);
        Tilt("Vertical", -1f);
        Assert.Equal(1, s.menuPausePosition);

        // Submitting on "no" resumes the game, brings back the stored volume and returns control.
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(1f, Time.timeScale);
        Assert.False(s.pauseMenu.activeSelf);
        Assert.Equal(0.8f, AudioListener.volume);
        Assert.True(Movement.haveControl);

        Input.Press("Start");
        Host.Frame();
        Tilt("Vertical", 1f);
        // Start also resumes while the cursor is on "yes", without quitting. Control comes back
        // only after a short delay.
        Input.Press("Start");
        Host.Frame();
        Assert.False(AdventureProgress.fnc_isPaused);
        Assert.False(s.pauseMenu.activeSelf);
        Assert.False(Movement.haveControl);
        Host.Run(0.1f);
        Assert.True(Movement.haveControl);
        // Opening the menu again puts the cursor back on 1. No scene is ever requested in this
        // test.
        Input.Press("Start");
        Host.Frame();
        Assert.Equal(1, s.menuPausePosition);
        Assert.Empty(UnityEngine.SceneManagement.SceneManager.requested);
    }

    [Fact]
    public void HubPause_NoPauseDuringACutscene()
    {
        // A fresh save is in its opening cutscene, so Start is ignored and time keeps running.
        var m = Scene();
        Input.Press("Start");
        Host.Frame();
        Assert.False(m.story.pauseMenu.activeSelf);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Portal_PullsThePlayerInOpensTheMenuAndLoadsStageTwo()
    {
        var m = Scene("adventure_progress=3", "stage1_completed=1");
        // Touching the portal takes away control and sets the left motor to 0.1.
        Touch(m.portal.gameObject, m.player);
        Host.Frame();
        Assert.False(MovementTopDown.haveControl);
        Assert.Equal(0.1f, GamePad.LeftMotor(PlayerIndex.One));
        // After 4 seconds the player has been drawn to within 0.08 of the portal and the rumble
        // has stopped. The world 1 menu is open, and only the first completed mark is shown.
        Host.Run(4f);
        Assert.InRange(Vector2.Distance(m.player.transform.position, m.portal.transform.position), 0f, 0.08f);
        Assert.Equal(0f, GamePad.LeftMotor(PlayerIndex.One));
        Assert.True(m.worldSelection.activeSelf);
        Assert.Equal("world1", m.worldSelection.GetComponentsInChildren<Image>()[0].sprite.name);
        Assert.Equal(new[] { true, false, false }, m.worldSelection.GetComponentsInChildren<Image>().Where(i => i.name == "completed").Select(i => i.enabled));

        // One step right followed by Submit asks for Stage 2.
        Tilt("Horizontal", 1f);
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(new[] { "Scenes/Adventure/Stage 2" }, UnityEngine.SceneManagement.SceneManager.requested);
    }

    [Fact]
    public void Portal_LockedEntriesPlayTheErrorCursorClampsAndCancelWalksOut()
    {
        // With only stage 2 marked completed, the cursor clamps at 0 on the left. Entries 1 and 2
        // both play the error sound when submitted, and nothing is loaded.
        var m = Scene("adventure_progress=3", "stage2_completed=1");
        var p = m.portal;
        Touch(p.gameObject, m.player);
        Host.Run(4f);
        Tilt("Horizontal", -1f);
        Assert.Equal(0, p.menuSelection);
        Tilt("Horizontal", 1f);
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(p.sfx_error, p.pauseSfx.played.Last());
        Tilt("Horizontal", 1f);
        Tilt("Horizontal", 1f);
        Assert.Equal(2, p.menuSelection);
        Assert.NotEqual(Color.white, p.opt_stage3.color);
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(p.sfx_error, p.pauseSfx.played.Last());
        Assert.Empty(UnityEngine.SceneManagement.SceneManager.requested);

        // Cancel closes the menu and sets the selection back to 0. Over 1.2 seconds the player
        // walks between 2 and 2.05 units down, then regains control.
        float y = m.player.transform.position.y;
        Input.Press("Cancel");
        Host.Frame();
        Assert.False(m.worldSelection.activeSelf);
        Assert.Equal(0, p.menuSelection);
        Host.Run(1.2f);
        Assert.InRange(m.player.transform.position.y, y - 2.05f, y - 2f);
        Assert.True(MovementTopDown.haveControl);
    }

    [Fact]
    public void Portal_WorldFiveLoadsStageNineAtOnce()
    {
        var m = Scene("adventure_progress=5", "boss4_completed=1");
        // A portal is added to the fifth portal at runtime with world 5 and its player and menu
        // references set. The next frame lets it start before it is touched.
        var p = m.portals[4].AddComponent<portal>();
        p.world = 5;
        p.Player = m.player;
        p.WorldSelection = m.worldSelection;
        Host.Frame();
        Touch(p.gameObject, m.player);
        // World 5 asks for Stage 9 straight after the pull-in, and the world menu never opens.
        Host.Run(4f);
        Assert.Equal(new[] { "Scenes/Adventure/Stage 9" }, UnityEngine.SceneManagement.SceneManager.requested);
        Assert.False(m.worldSelection.activeSelf);
    }
}
