/*
 * Drives world-map and story scripts frame by frame: NPC dialog, wandering NPCs with depth
 * sorting, a scripted blocker, bonus-stage portals, unlock pop-ups after adventure progress, and
 * the ending sequence. Each test builds the objects a script needs by hand, links them through its
 * public fields, then uses simulated Jump, Submit and X presses with trigger messages and timed
 * runs to walk through the sequence. Assertions read static control flags such as haveControl,
 * sprite flips, RectTransform sizes, played clips, PlayerPrefs keys and requested scenes.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using Xunit;

public class WorldEventsTests : GameTest
{
    /// <summary>
    /// Every test in this class starts in the "World Map" scene.
    /// </summary>
    public WorldEventsTests() : base("World Map") { }

    /// <summary>
    /// Gravity is set to zero because the world map is top-down and the player must not fall.
    /// </summary>
    static GameObject TopDownPlayer(float x, float y)
    {
        var p = Player(new Vector3(x, y, 0));
        p.GetComponent<Rigidbody2D>().gravityScale = 0f;
        return p;
    }

    /// <summary>
    /// The box starts inactive and gets a RectTransform so its animated height can be read.
    /// </summary>
    static GameObject DialogBox(out TextMeshProUGUI text)
    {
        var box = Make("DialogBox", Make("Canvas"));
        box.AddComponent<RectTransform>();
        text = Make("Text", box).AddComponent<TextMeshProUGUI>();
        box.SetActive(false);
        return box;
    }

    /// <summary>
    /// Places a talking NPC at (x, 0) with its dialog lines; the frame at the end lets the script
    /// run its first update before the test interacts.
    /// </summary>
    static DisplayText Talker(GameObject player, float x, params string[] lines)
    {
        var npc = Make("OldMan", new Vector3(x, 0, 0));
        npc.AddComponent<SpriteRenderer>();
        var talk = Make("Talk", npc).AddComponent<DisplayText>();
        talk.Player = player;
        talk.DialogBox = DialogBox(out talk.textComponent);
        talk.audiosource = npc.AddComponent<AudioSource>();
        talk.lines = lines;
        Host.Frame();
        return talk;
    }

    /// <summary>
    /// A press followed by two frames so the dialog script sees the input once.
    /// </summary>
    static void Jump() { Input.Press("Jump"); Host.Frame(2); }

    static float Height(GameObject box) => box.GetComponent<RectTransform>().sizeDelta.y;

    [Fact]
    public void NpcTalk_FacesBothTypesLinesAdvancesAndGivesControlBack()
    {
        var player = TopDownPlayer(0, 0);
        // The player starts facing left while the NPC stands to the right at x 5.
        player.GetComponent<SpriteRenderer>().flipX = true;
        var talk = Talker(player, 5, "Hi you", "Bye");
        Touch(talk.gameObject, player, "OnTriggerStay2D");
        Jump();
        Assert.False(MovementTopDown.haveControl);
        Assert.True(talk.DialogBox.activeSelf);
        // Opening the dialog turns the player right (facingDirection 1, flipX false) and flips the
        // NPC to face back left.
        Assert.Equal(1, MovementTopDown.facingDirection);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(talk.transform.root.GetComponent<SpriteRenderer>().flipX);

        Host.Run(1f);
        Assert.Equal("Hi you", talk.textComponent.text);
        // Open, the box is 234.375 high; closed, it shrinks back to 0.
        Assert.Equal(234.375f, Height(talk.DialogBox));
        // Typing "Hi you" plays five clips.
        Assert.Equal(5, talk.audiosource.played.Count);
        Jump();
        Host.Run(0.5f);
        Assert.Equal("Bye", talk.textComponent.text);
        // The last Jump gives control back at once, but the box takes up to half a second to
        // close.
        Jump();
        Assert.True(MovementTopDown.haveControl);
        Host.Run(0.5f);
        Assert.False(talk.DialogBox.activeSelf);
        Assert.Equal(0f, Height(talk.DialogBox));
    }

    [Fact]
    public void NpcTalk_AdvancesOnlyOnAFullyTypedLine()
    {
        var player = TopDownPlayer(0, 0);
        var talk = Talker(player, 5, "Hello there", "Bye");
        Touch(talk.gameObject, player, "OnTriggerStay2D");
        Jump();
        while (talk.textComponent.text.Length < 3) Host.Frame();
        Jump();
        Host.Run(0.5f);
        Assert.Equal("Hello there", talk.textComponent.text);

        Jump();
        while (talk.textComponent.text.Length < 2) Host.Frame();
        Jump();
        Host.Run(0.5f);
        Assert.Equal("Bye", talk.textComponent.text);
        Assert.False(MovementTopDown.haveControl);
    }

    [Fact]
    public void NpcTalk_OpensOnlyInTheTriggerWithControl_FacingEitherSide()
    {
        // The player stands right of the NPC this time, so opening should face them the other way.
        var player = TopDownPlayer(9, 0);
        var talk = Talker(player, 5, "Hi");
        // Jump outside the trigger, after leaving it, and inside it without control must all leave
        // the dialog closed.
        Jump();
        Touch(talk.gameObject, player, "OnTriggerStay2D");
        Touch(talk.gameObject, player, "OnTriggerExit2D");
        Jump();
        MovementTopDown.haveControl = false;
        Touch(talk.gameObject, player, "OnTriggerStay2D");
        Jump();
        Assert.False(talk.DialogBox.activeSelf);

        // With control restored the player is still in the trigger from the last Stay message, so
        // Jump now opens it, facing left (-1).
        MovementTopDown.haveControl = true;
        Jump();
        Assert.True(talk.DialogBox.activeSelf);
        Assert.Equal(-1, MovementTopDown.facingDirection);
        Assert.True(player.GetComponent<SpriteRenderer>().flipX);
        Assert.False(talk.transform.root.GetComponent<SpriteRenderer>().flipX);
    }

    /// <summary>
    /// Builds an NPC with no gravity, a disabled animator and an idle sprite; the visible flag
    /// sends OnBecameVisible, since NPCs only act while on screen.
    /// </summary>
    static NPCwalk Walker(GameObject player, float x, bool visible, bool oldMan = false)
    {
        var npc = Make("Npc", new Vector3(x, 0, 0));
        var walk = npc.AddComponent<NPCwalk>();
        walk.Player = player;
        walk.rb = npc.AddComponent<Rigidbody2D>();
        walk.rb.gravityScale = 0f;
        walk.sr = npc.AddComponent<SpriteRenderer>();
        walk.animator = npc.AddComponent<Animator>();
        walk.animator.enabled = false;
        walk.idle_sprite = new Sprite("idle");
        walk.isOldMan = oldMan;
        if (visible) npc.SendMessage("OnBecameVisible");
        return walk;
    }

    [Fact]
    public void NpcWalk_WandersWhileThePlayerHasControl_AndNpcsSortByY()
    {
        var player = TopDownPlayer(0, 5);
        var walker = Walker(player, 0, true);
        var oldMan = Walker(player, 10, true, true);
        var hidden = Walker(player, 20, true);
        // This one is made visible and then invisible, so it must never move.
        hidden.SendMessage("OnBecameInvisible");
        var tree = Make("Tree", new Vector3(0, 3, 0));
        tree.AddComponent<SpriteRenderer>();
        // The tree gets the same Y-based sorting as the NPCs, relative to the player.
        tree.AddComponent<ZIndex>().Player = player;

        // A walker waits 100 frames standing still, then starts moving at speed 1 with its
        // animator on.
        Host.Frame(100);
        Assert.Equal(Vector2.zero, walker.rb.linearVelocity);
        Host.Frame(2);
        Assert.True(walker.animator.enabled);
        Assert.Equal(1f, walker.rb.linearVelocity.magnitude);
        // After 1.5 seconds it has gone about 1.15 units, stopped, shows the idle sprite and turns
        // its animator off.
        Host.Run(1.5f);
        Assert.InRange(walker.transform.position.magnitude, 1.13f, 1.17f);
        Assert.Equal("idle", walker.sr.sprite.name);
        Assert.False(walker.animator.enabled);
        // With the player at y 5 above both objects, the walker and the tree each get sorting
        // order 5.
        Assert.Equal(5, walker.sr.sortingOrder);
        Assert.Equal(5, tree.GetComponent<SpriteRenderer>().sortingOrder);

        // Without player control no walker moves, and the old man and the off-screen NPC stay
        // where they were placed.
        MovementTopDown.haveControl = false;
        var at = walker.transform.position;
        player.transform.position = new Vector3(0, -5, 0);
        Host.Run(10f);
        Assert.Equal(at, walker.transform.position);
        Assert.Equal(new Vector3(10, 0, 0), oldMan.transform.position);
        Assert.Equal(new Vector3(20, 0, 0), hidden.transform.position);
        // Moving the player to y -5, below both, lowers their sorting order to 3.
        Assert.Equal(3, walker.sr.sortingOrder);
        Assert.Equal(3, tree.GetComponent<SpriteRenderer>().sortingOrder);
    }

    [Fact]
    public void TuResteIcitte_PopsUpPushesThePlayerBackAndGivesControlBack()
    {
        // The player and blocker are placed at fixed world coordinates around the spot the script
        // watches.
        var player = TopDownPlayer(30, -72);
        var oldMan = Make("OldMan", new Vector3(31.5f, -69.62282f, 0));
        var sprite = oldMan.AddComponent<SpriteRenderer>();
        // The blocker's sprite starts hidden and must pop into view flipped, then hide again at
        // the end.
        sprite.enabled = false;
        var block = Make("Block", oldMan).AddComponent<TuResteIcitte>();
        block.Player = player;
        block.Player_anim = player.GetComponent<Animator>();
        block.Player_rb = player.GetComponent<Rigidbody2D>();
        block.audiosource = oldMan.AddComponent<AudioSource>();
        block.sfx_pop = new AudioClip("pop");
        block.sfx_youshallnotpass = new AudioClip("no");
        block.Player_anim.SetBool("isRunning", true);
        Host.Frame();

        // Touching the blocker takes control away and stops the running animation at once.
        Touch(block.gameObject, player);
        Assert.False(MovementTopDown.haveControl);
        Assert.False(block.Player_anim.GetBool("isRunning"));
        Host.Run(1.3f);
        Assert.True(sprite.enabled && sprite.flipX);
        // A second touch during the sequence must not restart it; the clip list below shows only
        // one full run.
        Touch(block.gameObject, player);
        // The push back runs the player animation and sets an upward speed of 230.
        Host.Run(4.6f);
        Assert.True(block.Player_anim.GetBool("isRunning"));
        Assert.Equal(230f, block.Player_rb.linearVelocity.y);
        Assert.False(MovementTopDown.haveControl);
        // Control returns only after the push ends, with the player moved above y -60 and the old
        // man unmoved.
        Host.Run(2.6f);
        Assert.True(MovementTopDown.haveControl);
        Assert.False(sprite.enabled);
        Assert.False(block.Player_anim.GetBool("isRunning"));
        Assert.True(player.transform.position.y > -60f);
        Assert.Equal(new Vector3(31.5f, -69.62282f, 0), oldMan.transform.position);
        Assert.Equal(new[] { "pop", "no", "pop" }, block.audiosource.played.Select(c => c.name));
    }

    static BonusStagePortal BonusPortal(int id)
    {
        var portal = Make("BonusPortal" + id).AddComponent<BonusStagePortal>();
        portal.BonusStageID = id;
        portal.gameObject.AddComponent<AudioSource>();
        return portal;
    }

    /// <summary>
    /// Builds what a portal needs: the camera as a sibling of the player under the same parent, a
    /// PixelPerfectCamera on a child, a transparent TransitionTo sprite under Globals, and music
    /// kept across scene loads so its removal can be seen.
    /// </summary>
    static (GameObject player, SpriteRenderer fade, PixelPerfectCamera ppu, GameObject music) BonusScene()
    {
        var player = TopDownPlayer(0, 0);
        var camera = Make("Main Camera", player.transform.parent.gameObject);
        var ppu = Make("Component", camera).AddComponent<PixelPerfectCamera>();
        var globals = Globals();
        var fade = Make("TransitionTo", globals.gameObject);
        var music = Make("GameMusic", tag: "GameMusic");
        UnityEngine.Object.DontDestroyOnLoad(music);
        var sr = fade.AddComponent<SpriteRenderer>();
        sr.color = new Color(1, 1, 1, 0);
        return (player, sr, ppu, music);
    }

    [Fact]
    public void BonusPortal_FadesZoomsDropsTheMusicAndLoadsTheBonusStage()
    {
        var (player, fade, ppu, music) = BonusScene();
        var portal = BonusPortal(2);
        Host.Frame();
        // Health is dropped to 1 to check that entering a portal sets it to 3.
        Config.Health = 1;
        player.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(3, 0);

        // The touch freezes the player, takes control, plays the portal sound and puts the camera
        // under the fade object.
        Touch(portal.gameObject, player);
        Assert.Equal(3, Config.Health);
        Assert.True(player.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Equal(Vector2.zero, player.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.False(Movement.haveControl);
        Assert.Equal(fade.transform, ppu.transform.parent.parent);
        Assert.True(portal.GetComponent<AudioSource>().isPlaying);
        // Over 66 frames the fade reaches full alpha and the pixels-per-unit zoom reaches 167, but
        // no scene is requested yet.
        Host.Frame(66);
        Assert.Empty(SceneManager.requested);
        Assert.InRange(fade.color.a, 1f, 1.01f);
        Assert.Equal(167, ppu.assetsPPU);
        Host.Frame();
        // On the next frame the kept music object is destroyed and the bonus stage matching the
        // portal ID 2 is loaded.
        Assert.True(music == null);
        Assert.Equal(new[] { "Scenes/Adventure/StageBonus2" }, SceneManager.requested);
    }

    [Fact]
    public void BonusPortal_ASecondPortalCannotStartAnother()
    {
        var (player, _, _, _) = BonusScene();
        var first = BonusPortal(1).GetComponent<AudioSource>();
        var second = BonusPortal(3).GetComponent<AudioSource>();
        Host.Frame();
        // A touch by something other than the player is ignored.
        Touch(first.gameObject, Make("Rock"));
        Touch(first.gameObject, player);
        Host.Frame();
        // Once one portal has started, touches on the other or again on the same must not play
        // sounds or start a second load.
        Touch(second.gameObject, player);
        Touch(first.gameObject, player);
        Host.Run(2f);
        Assert.Empty(second.played);
        Assert.Single(first.played);
        Assert.Equal(new[] { "Scenes/Adventure/StageBonus1" }, SceneManager.requested);
    }

    static Unlock UnlockScene(int progress)
    {
        // A negative value leaves adventure_progress unset, which is how the fallback case without
        // the key is tested.
        if (progress >= 0) PlayerPrefs.SetInt("adventure_progress", progress);
        var canvas = Make("Canvas");
        var unlock = canvas.AddComponent<Unlock>();
        unlock.pop_btt = Make("pop_btt", canvas);
        unlock.pop_fd = Make("pop_fd", canvas);
        unlock.pop_btt.AddComponent<RectTransform>();
        unlock.pop_fd.AddComponent<RectTransform>();
        Host.Frame();
        return unlock;
    }

    static float PopX(GameObject pop) => pop.GetComponent<RectTransform>().anchoredPosition.x;

    [Fact]
    public void Unlock_AtProgress4_UnlocksBreakTheTarget_SlidesInAndAButtonLoadsTheWorldMap()
    {
        var unlock = UnlockScene(4);
        Assert.Equal(1, PlayerPrefs.GetInt("global_breakTheTarget_unlocked"));
        // The break-the-target pop-up starts off-screen at x 1200 and slides to 0 within 24
        // frames.
        Assert.Equal(1200f, PopX(unlock.pop_btt));
        Host.Frame(24);
        Assert.Equal(0f, PopX(unlock.pop_btt));
        // Submit at 0.4 seconds is still ignored; by 0.6 seconds skipping is allowed and Submit
        // loads the world map.
        Input.Press("Submit");
        Host.Run(0.4f);
        Assert.Empty(SceneManager.requested);
        Host.Run(0.2f);
        Input.Press("Submit");
        Host.Frame();
        Assert.Equal(new[] { "Scenes/Adventure/World Map" }, SceneManager.requested);
    }

    [Fact]
    public void Unlock_AtProgress6_UnlocksFinalDestinationAndBoss5_AndGoesToTheTitleScreen()
    {
        var unlock = UnlockScene(6);
        Assert.Equal(1, PlayerPrefs.GetInt("global_finalDestination_unlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("boss5_completed"));
        // At progress 6 only the final-destination pop-up slides in; the other stays at 0.
        Assert.Equal(1200f, PopX(unlock.pop_fd));
        Assert.Equal(0f, PopX(unlock.pop_btt));
        Host.Run(1.1f);
        Assert.Equal(0f, PopX(unlock.pop_fd));
        // X after the slide goes to the title screen instead of the world map.
        Input.Press("X");
        Host.Frame();
        Assert.Equal(new[] { "Scenes/TitleScreen" }, SceneManager.requested);
    }

    [Fact]
    public void Unlock_AtAnyOtherProgressLoadsTheWorldMapAtOnce()
    {
        // Unset progress and progress 5 both load the world map straight away, set no unlock keys
        // and never allow skipping.
        foreach (var progress in new[] { -1, 5 })
        {
            // Each case needs a fresh scene because the first one already requested a load.
            Host.Reset("UnlockScene");
            var unlock = UnlockScene(progress);
            Assert.Equal(new[] { "Scenes/Adventure/World Map" }, SceneManager.requested);
            Assert.False(unlock.canSkip);
            Assert.False(PlayerPrefs.HasKey("global_breakTheTarget_unlocked") || PlayerPrefs.HasKey("boss5_completed"));
        }
    }

    static EndingScene Ending(out GameObject moony)
    {
        var ending = Make("Overlay").AddComponent<EndingScene>();
        // The overlay sprite starts transparent and the sound on it is already playing, so the
        // test can see it stop at the end.
        ending.gameObject.AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        ending.sfx = ending.gameObject.AddComponent<AudioSource>();
        ending.sfx_audiosource = Make("Sfx").AddComponent<AudioSource>();
        ending.sfx_hereWeGo = new AudioClip("hereWeGo");
        ending.sfx_dialog = new AudioClip("blip");
        ending.DialogBox = DialogBox(out ending.textComponent);
        moony = Make("Moony", new Vector3(0, -30, 0));
        // Moony starts at y -30 rotated 90 degrees; the intro moves it to y -41.5, turns it
        // upright and flips it.
        moony.transform.eulerAngles = new Vector3(0, 0, 90);
        moony.AddComponent<SpriteRenderer>();
        ending.sfx.Play();
        return ending;
    }

    [Fact]
    public void Ending_SavesCompletion_TypesEveryBatchWithJump_AndLoadsTheCredits()
    {
        var ending = Ending(out var moony);
        // Completion is saved on the first frame, before any dialog.
        Host.Frame();
        Assert.Equal(1, PlayerPrefs.GetInt("global_finalDestination_completed"));
        // 7.3 seconds in, the dialog has not opened yet.
        Host.Run(7.3f);
        Assert.False(ending.DialogBox.activeSelf);
        Assert.Equal(0f, ending.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(-41.5f, moony.transform.position.y, 3);
        Assert.Equal(0f, moony.transform.eulerAngles.z, 3);
        Assert.True(moony.GetComponent<SpriteRenderer>().flipX);

        int presses = 0;
        // Presses Jump only when the box shows a whole line of EndingScene.lines, so every line is
        // fully typed first; the 5000-frame cap stops the loop if credits never load.
        for (int i = 0; i < 5000 && SceneManager.requested.Count == 0; i++)
        {
            if (ending.DialogBox.activeSelf && EndingScene.lines.Contains(ending.textComponent.text)) { Input.Press("Jump"); presses++; }
            Host.Frame();
        }
        // Twelve presses are expected before the credits load, with the overlay sound stopped and
        // hereWeGo played last at normal pitch.
        Assert.Equal(12, presses);
        Assert.Equal(new[] { "Scenes/Adventure/Credits" }, SceneManager.requested);
        Assert.False(ending.sfx.isPlaying);
        Assert.Equal("hereWeGo", ending.sfx_audiosource.played.Last().name);
        Assert.Equal(1f, ending.sfx_audiosource.pitch);
    }

    [Fact]
    public void Ending_JumpMidLineDoesNotAdvance()
    {
        var ending = Ending(out _);
        // By 7.6 seconds the first line is typing.
        Host.Run(7.6f);
        Assert.True(ending.DialogBox.activeSelf);
        while (ending.textComponent.text.Length < 5) Host.Frame();
        Jump();
        Host.Run(0.5f);
        Assert.Equal(EndingScene.lines[0], ending.textComponent.text);
        // With the first line complete, Jump moves on, and two frames later the box reads "..".
        Jump();
        Assert.Equal("..", ending.textComponent.text);
    }
}
