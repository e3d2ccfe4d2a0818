/*
 * Covers the gameplay pieces of a stage: coin pickups, the finish line and saved progress, damage
 * and death, traps, key doors, switch blocks, gravity flips and door teleports. Tests build
 * objects with Make and the helpers below, advance Host, send Touch or Hit, and assert on the
 * Config, Movement and GroundCheck statics, on PlayerPrefs, and on SceneManager.requested, which
 * lists the scenes a flow asks to load. Goal stores the tilemap and music in fields so the
 * finish-line tests can inspect them once the goal has run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// Every test starts in "Stage 1", the name the death and goal flows are expected to request
    /// when the stage restarts.
    /// </summary>
    public StageTests() : base("Stage 1") { }

    /// <summary>
    /// Builds a trigger collectable with a sprite named after the object, a light and an audio
    /// source; the coin tests check each of these after collection.
    /// </summary>
    static GameObject Pickup(string name)
    {
        var go = Make(name);
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        go.AddComponent<CircleCollider2D>().isTrigger = true;
        go.AddComponent<SpriteRenderer>().sprite = new Sprite(name);
        go.AddComponent<Light2D>();
        go.AddComponent<AudioSource>();
        return go;
    }

    [Fact]
    public void Coins_CoinAndWatsonCoinAreCollectedOnce()
    {
        var player = Player();
        var coin = Pickup("Coin");
        coin.AddComponent<Coin>();
        var watson = Pickup("WatsonCoin");
        watson.AddComponent<WatsonCoin>().coinNumber = 2;
        Host.Frame();

        // The coin brings Config.Coin to 6. The WatsonCoin with coinNumber 2 raises WatsonCoin to
        // 1 and sets only WatsonCoin_nb2, and both update flags are raised.
        Touch(coin, player);
        Touch(watson, player);
        Assert.Equal((6, 1, 0, 1, 0), (Config.Coin, Config.WatsonCoin, Config.WatsonCoin_nb1, Config.WatsonCoin_nb2, Config.WatsonCoin_nb3));
        Assert.True(Config.fnc_UpdateCoin && Config.fnc_UpdateWatsonCoin);
        // One frame later the coin's collider and the WatsonCoin's rigidbody are removed and the
        // coin light is at 1.2 to 1.4. After a second both sprites are cleared, the lights are
        // off, both are parked at (30000, 30000, 0) with one sound each, and the WatsonCoin's
        // alpha is 0.2.
        Host.Frame();
        Assert.Null(coin.GetComponent<CircleCollider2D>());
        Assert.Null(watson.GetComponent<Rigidbody2D>());
        Assert.InRange(coin.GetComponent<Light2D>().intensity, 1.2f, 1.4f);
        Host.Run(1f);
        foreach (var c in new[] { coin, watson })
        {
            Assert.Null(c.GetComponent<SpriteRenderer>().sprite);
            Assert.True(c.GetComponent<Light2D>().intensity <= 0f);
            Assert.Equal(new Vector3(30000, 30000, 0), c.transform.position);
            Assert.Single(c.GetComponent<AudioSource>().played);
        }
        Assert.Equal(0.2f, watson.GetComponent<SpriteRenderer>().color.a);
    }

    /// <summary>
    /// Touches from objects named "Enemy" and "Box" collect nothing and leave the collider in
    /// place. W3 starts dimmed to 0.2 because WatsonCoin_nb3 was already 1 before its first frame,
    /// while W1, whose number is never set, stays at full alpha.
    /// </summary>
    [Fact]
    public void Coins_OnlyThePlayerCollectsAndOnlyItsOwnWatsonCoinIsDimmed()
    {
        var coin = Pickup("Coin");
        coin.AddComponent<Coin>();
        var first = Pickup("W1");
        first.AddComponent<WatsonCoin>();
        var third = Pickup("W3");
        third.AddComponent<WatsonCoin>().coinNumber = 3;
        Config.WatsonCoin_nb3 = 1;
        Touch(coin, Make("Enemy"));
        Touch(first, Make("Box"));
        Host.Frame();

        Assert.Equal((0, 0), (Config.Coin, Config.WatsonCoin));
        Assert.NotNull(coin.GetComponent<CircleCollider2D>());
        Assert.Equal(1f, first.GetComponent<SpriteRenderer>().color.a);
        Assert.Equal(0.2f, third.GetComponent<SpriteRenderer>().color.a);
    }

    Tilemap tiles;
    AudioSource music;

    /// <summary>
    /// Creates the tilemap handed to the finish line, a second tilemap at /Grid/FrontLayer, and a
    /// source named "GameMusic". The goal is never given the front layer, yet the goal test expects
    /// it tinted too.
    /// </summary>
    FinishLine Goal()
    {
        tiles = Make("Tiles").AddComponent<Tilemap>();
        Make("FrontLayer", Make("Grid")).AddComponent<Tilemap>();
        music = Make("GameMusic").AddComponent<AudioSource>();
        var goal = Make("FinishLine").AddComponent<FinishLine>();
        goal.tilemap = tiles;
        goal.audiosource = goal.gameObject.AddComponent<AudioSource>();
        goal.sfx_hereWeGo = new AudioClip("hereWeGo");
        return goal;
    }

    [Fact]
    public void Goal_LivingPlayerWalksOffSavesStageOneAndOpensUnlockScene()
    {
        // Progress starts at 3 so the test can see it advance to 4 when stage 1 is completed.
        PlayerPrefs.SetInt("adventure_progress", 3);
        var player = Player();
        Globals();
        var goal = Goal();
        Host.Frame();

        // Touching the goal sets levelCompleted, removes control, deactivates the player's child
        // "EfouerringCheck", and saves stage1_completed = 1. After 3 s the player has walked to
        // about x = 20, both tilemaps have a negative red, the music is disabled, the animator
        // flag is set, the box collider is off, and the sorting order is 99.
        Touch(goal.gameObject, player);
        Host.Frame();
        Assert.True(Config.levelCompleted);
        Assert.False(Movement.haveControl);
        Assert.False(player.transform.Find("EfouerringCheck").gameObject.activeSelf);
        Assert.Equal((1, 4), (PlayerPrefs.GetInt("stage1_completed"), PlayerPrefs.GetInt("adventure_progress")));
        Host.Run(3f);
        Assert.InRange(player.transform.position.x, 19f, 21f);
        Assert.True(tiles.color.r < 0 && GameObject.Find("/Grid/FrontLayer").GetComponent<Tilemap>().color.r < 0);
        Assert.False(music.enabled);
        Assert.True(player.GetComponent<Animator>().GetBool("isLevelCompleted"));
        Assert.False(player.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(99, player.GetComponent<SpriteRenderer>().sortingOrder);
        Host.Run(7f);
        // The first played entry has no clip, and "hereWeGo" follows; after 10 s the only
        // requested scene is Scenes/UnlockScene.
        Assert.Equal(new[] { null, "hereWeGo" }, goal.audiosource.played.Select(c => c?.name));
        Assert.Equal(new[] { "Scenes/UnlockScene" }, SceneManager.requested);
    }

    /// <summary>
    /// With Health at 0, touching the goal leads to "Stage 1" being requested within 10 s, and
    /// nothing is saved.
    /// </summary>
    [Fact]
    public void Goal_DeadPlayerRestartsAndLaterProgressGoesToWorldMap()
    {
        var player = Player();
        Globals();
        var goal = Goal();
        Config.Health = 0;
        Host.Frame();
        Touch(goal.gameObject, player);
        Host.Run(10f);
        Assert.Equal(new[] { "Stage 1" }, SceneManager.requested);
        Assert.False(PlayerPrefs.HasKey("stage1_completed"));

        // Host.Reset restarts in "Boss 2". There, with progress 5, the goal saves boss2_completed
        // = 1 and leaves progress at 5. The key is deleted right after it appears, and its absence
        // 10 s later shows it is written only once before World Map is requested.
        Host.Reset("Boss 2");
        PlayerPrefs.SetInt("adventure_progress", 5);
        player = Player();
        Globals();
        goal = Goal();
        Host.Frame();
        Touch(goal.gameObject, player);
        Host.Frame();
        Assert.Equal((1, 5), (PlayerPrefs.GetInt("boss2_completed"), PlayerPrefs.GetInt("adventure_progress")));
        PlayerPrefs.DeleteKey("boss2_completed");
        Host.Run(10f);
        Assert.False(PlayerPrefs.HasKey("boss2_completed"));
        Assert.Equal(new[] { "Scenes/Adventure/World Map" }, SceneManager.requested);
    }

    [Fact]
    public void HurtAndDie_BurgerExplosionCostsOneHealthAndInstaKillReloadsStageOnce()
    {
        var player = Player();
        Globals();
        var blast = Make("Explosion");
        blast.AddComponent<BurgerExplosion>();
        var lava = Make("Lava");
        lava.AddComponent<SpriteRenderer>();
        lava.AddComponent<AudioSource>();
        lava.AddComponent<InstaKill>();
        Host.Frame();

        // Two touches in one frame and a third one frame later leave Health at 2, so a burst of
        // explosion contacts costs one point.
        Touch(blast, player);
        Touch(blast, player);
        Host.Frame();
        Touch(blast, player);
        Host.Frame();
        Assert.Equal(2, Config.Health);

        // Two lava hits in the same frame start the death flow and remove control. Both hits play
        // a sound, but after 1.2 s only one reload of "Stage 1" has been requested, with Health
        // reset to 3 and control restored.
        Hit(lava, player);
        Hit(lava, player);
        Host.Frame();
        Assert.True(Config.fnc_DeadCoroutine);
        Assert.False(Movement.haveControl);
        Assert.Equal(2, lava.GetComponent<AudioSource>().played.Count);
        Host.Run(1.2f);
        Assert.Equal(new[] { "Stage 1" }, SceneManager.requested);
        Assert.Equal(3, Config.Health);
        Assert.True(Movement.haveControl);
    }

    /// <summary>
    /// Raising GetDamaged on two consecutive frames costs one point, and the flag ends cleared.
    /// After a second the handling flag fnc_GetDamaged is off, and a new request costs another
    /// point. At Health 1 no scene is requested.
    /// </summary>
    [Fact]
    public void HurtAndDie_RequestDuringHandledHitCostsNothingAndLaterOneCosts()
    {
        Globals();
        Host.Frame();
        Config.GetDamaged = true;
        Host.Frame();
        Config.GetDamaged = true;
        Host.Frame();
        Assert.Equal(2, Config.Health);
        Assert.False(Config.GetDamaged);
        Host.Run(1f);
        Assert.False(Config.fnc_GetDamaged);
        Config.GetDamaged = true;
        Host.Frame();
        Assert.Equal(1, Config.Health);
        Assert.Empty(SceneManager.requested);
    }

    [Fact]
    public void HurtAndDie_SpikeTrapSpringsOnceAndLavaRisesPast558()
    {
        var player = Player(new Vector3(600, 0, 0));
        Globals();
        var trap = Make("Trap");
        trap.AddComponent<AudioSource>();
        var spike = trap.AddComponent<spikeTrap>();
        spike.Spike = Make("Spike", trap);
        spike.Spike.transform.localScale = Vector3.zero;
        var lava = Make("Lava", new Vector3(3, 40.5f, 0));
        lava.AddComponent<LavaRaise>();
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        Host.Frame();

        // The first touch arms the trap, but the spike is still at zero scale after 0.3 s. A
        // second touch in that window adds no sound. By 1.3 s the spike is at full scale. With the
        // player at x = 600, the lava rises from 40.5 to 40.8–40.9 by 0.3 s and stops at 41.
        Touch(trap, player);
        Host.Run(0.3f);
        Assert.Equal(Vector3.zero, spike.Spike.transform.localScale);
        Assert.InRange(lava.transform.position.y, 40.8f, 40.9f);
        Touch(trap, player);
        Host.Run(1f);
        Assert.Equal(Vector3.one, spike.Spike.transform.localScale);
        Assert.Single(trap.GetComponent<AudioSource>().played);
        Assert.Equal(41f, lava.transform.position.y);

        // Moving the player back to x = 500 snaps the lava to (3, -5.5, 0) within one frame.
        player.transform.position = new Vector3(500, 0, 0);
        Host.Frame();
        Assert.Equal(new Vector3(3, -5.5f, 0), lava.transform.position);
    }

    [Fact]
    public void KeyDoor_ThreeKeysOpenDoorOne()
    {
        // The player here is a bare object tagged "Player"; the key switches need only that tag.
        var player = Make("Sprite", tag: "Player");
        var doorObject = Make("KeyDoor");
        var door = doorObject.AddComponent<KeyDoor>();
        door.KeyDoorID = 1;
        door.door = Make("Door", new Vector3(10, 2, 0));
        door.doorSlideSfx = doorObject.AddComponent<AudioSource>();
        door.sfx_doorSlide = new AudioClip("slide");
        door.sfx_doorCompleted = new AudioClip("completed");
        var keys = Enumerable.Range(0, 3).Select(i =>
        {
            var key = Make("Key" + i).AddComponent<KeyDoorSwitch>();
            key.keyDoorSfx = key.gameObject.AddComponent<AudioSource>();
            return key;
        }).ToList();
        Host.Frame();

        // Key 0 touched twice plus key 1 leaves the door at y = 2 after a second, so a repeated
        // key counts once and two keys do not open door 1.
        Touch(keys[0].gameObject, player);
        Touch(keys[0].gameObject, player);
        Touch(keys[1].gameObject, player);
        Host.Run(1f);
        Assert.Equal(2f, door.door.transform.position.y);

        // The third key starts the door rising: 2.5 to 3.5 after 1 s, and 6 to 6.05 after 7 s. All
        // keys are destroyed, and the slide clip and then the completed clip are recorded.
        Touch(keys[2].gameObject, player);
        Host.Run(1f);
        Assert.InRange(door.door.transform.position.y, 2.5f, 3.5f);
        Host.Run(6f);
        Assert.True(keys.All(k => k == null));
        Assert.InRange(door.door.transform.position.y, 6f, 6.05f);
        Assert.Equal(new[] { "slide", "completed" }, door.doorSlideSfx.played.Select(c => c.name));
    }

    [Fact]
    public void SwitchBlocks_FollowSwitchState()
    {
        Sprite on = new Sprite("on"), off = new Sprite("off");
        // Adds a renderer and a collider before the block component, so the block finds both
        // already on its object.
        GameObject Block<T>() where T : Component
        {
            var go = Make(typeof(T).Name);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<BoxCollider2D>();
            go.AddComponent<T>();
            return go;
        }
        var red = Block<SwitchBlockRed>();
        var purple = Block<SwitchBlockPurple>();
        red.GetComponent<SwitchBlockRed>().switchBlock_state_on = purple.GetComponent<SwitchBlockPurple>().switchBlock_state_on = on;
        red.GetComponent<SwitchBlockRed>().switchBlock_state_off = purple.GetComponent<SwitchBlockPurple>().switchBlock_state_off = off;
        (Sprite, bool, Sprite, bool) State() => (red.GetComponent<SpriteRenderer>().sprite, red.GetComponent<BoxCollider2D>().enabled,
            purple.GetComponent<SpriteRenderer>().sprite, purple.GetComponent<BoxCollider2D>().enabled);

        // With SwitchState false, after 0.4 s red shows the off sprite with its collider disabled,
        // and purple shows on and is solid. Within five frames of setting the state true they
        // swap, and both rotate together with red's z between 90 and 330.
        Host.Run(0.4f);
        Assert.Equal((off, false, on, true), State());
        Config.SwitchState = true;
        Host.Frame(5);
        Assert.Equal((on, true, off, false), State());
        Assert.InRange(red.transform.eulerAngles.z, 90f, 330f);
        Assert.Equal(red.transform.eulerAngles.z, purple.transform.eulerAngles.z, 3);
        Host.Run(0.3f);
        // Adding 180 and taking mod 360 maps angles just above 0 and just below 360 both next to
        // 180 (0.05 → 180.05, 359.95 → 179.95), so purple settling on 0 passes despite
        // wrap-around.
        Assert.InRange((purple.transform.eulerAngles.z + 180) % 360, 179.9f, 180.1f);
    }

    [Fact]
    public void GravityFlip_InvertsGravityAndAnimatorThenRestores()
    {
        var player = Player();
        Globals();
        var pickup = Make("GravityFlip");
        pickup.AddComponent<SpriteRenderer>();
        var collider = pickup.AddComponent<CircleCollider2D>();
        var flip = pickup.AddComponent<GravityFlip>();
        flip.ball = Make("Ball", pickup);
        flip.arrow = Make("Arrow", pickup);
        flip.ball.AddComponent<SpriteRenderer>();
        flip.arrow.AddComponent<SpriteRenderer>();
        flip.anim = Make("Anim", pickup).AddComponent<SpriteRenderer>();
        flip.audiosource = pickup.AddComponent<AudioSource>();
        flip.normalGravityAnimation = new RuntimeAnimatorController();
        flip.flippedGravityAnimation = new RuntimeAnimatorController();
        flip.anim_1 = new Sprite("1");
        Host.Frame();

        // The first touch sets the player's gravity scale to -3, swaps in the flipped animator,
        // sets antiGravity, disables the pickup collider, hides the ball and shows anim_1. After
        // 1.4 s the collider is back, the anim sprite is cleared and the arrow is fully visible.
        Touch(pickup, player);
        var body = player.GetComponent<Rigidbody2D>();
        Assert.Equal(-3f, body.gravityScale);
        Assert.Same(flip.flippedGravityAnimation, player.GetComponent<Animator>().runtimeAnimatorController);
        Assert.True(Config.antiGravity);
        Assert.False(collider.enabled);
        Assert.Equal(0f, flip.ball.GetComponent<SpriteRenderer>().color.a);
        Assert.Same(flip.anim_1, flip.anim.sprite);
        Host.Run(1.4f);
        Assert.True(collider.enabled);
        Assert.Null(flip.anim.sprite);
        Assert.Equal(1f, flip.arrow.GetComponent<SpriteRenderer>().color.a);

        // A second touch restores gravity 3 and the normal animator, for two recorded sounds in
        // total.
        Touch(pickup, player);
        Assert.Equal(3f, body.gravityScale);
        Assert.Same(flip.normalGravityAnimation, player.GetComponent<Animator>().runtimeAnimatorController);
        Assert.False(Config.antiGravity);
        Assert.Equal(2, flip.audiosource.played.Count);
    }

    /// <summary>
    /// Builds the teleport with two trigger boxes on its root. The source door is at (10, 0, 0) and
    /// the destination at (50, 8, 0); both are returned through out parameters so tests can compare
    /// the player's final position with them.
    /// </summary>
    DoorTeleport Doors(out GameObject source, out GameObject destination)
    {
        var go = Make("DoorTeleport");
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        var doors = go.AddComponent<DoorTeleport>();
        doors.doorSource = source = Make("Source", new Vector3(10, 0, 0), go);
        doors.doorDestination = destination = Make("Destination", new Vector3(50, 8, 0), go);
        source.AddComponent<SpriteRenderer>();
        destination.AddComponent<SpriteRenderer>();
        doors.audioDoor = go.AddComponent<AudioSource>();
        doors.sfx_open = new AudioClip("open");
        doors.sfx_close = new AudioClip("close");
        doors.door_0 = new Sprite("door_0");
        return doors;
    }

    /// <summary>
    /// Turns off gravity and sends a stay from a Ground-layer object to a GroundCheck child, so
    /// GroundCheck.isGrounded is already set before the door is approached.
    /// </summary>
    GameObject GroundedPlayer(Vector3 position)
    {
        var player = Player(position);
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        var feet = Make("GroundCheck", player);
        feet.AddComponent<GroundCheck>();
        var ground = Make("Ground");
        ground.layer = LayerMask.NameToLayer("Ground");
        Touch(feet, ground, "OnTriggerStay2D");
        return player;
    }

    [Fact]
    public void DoorTeleport_UpAtSourceDoorWalksInAndComesOutOfTheOther()
    {
        var player = GroundedPlayer(new Vector3(9, 0, 0));
        Globals();
        var doors = Doors(out var source, out var destination);
        Host.Frame();

        // Full upward tilt plus a stay removes control immediately, and a second stay during the
        // animation changes nothing. After 1.3 s the player has walked to x 9.95–10 at the source
        // door, with one "open".
        Input.SetAxis("Vertical", 1f);
        Touch(doors.gameObject, player, "OnTriggerStay2D");
        Assert.False(Movement.haveControl);
        Touch(doors.gameObject, player, "OnTriggerStay2D");
        Host.Run(1.3f);
        Assert.InRange(player.transform.position.x, 9.95f, 10f);
        Assert.Equal(new[] { "open" }, doors.audioDoor.played.Select(c => c.name));
        // By 4.3 s the player stands exactly at the destination after open, close, open, close.
        // The destination sprite is door_0, control and pausing are back, and inAnimation is
        // false.
        Host.Run(3f);
        Assert.Equal(destination.transform.position, player.transform.position);
        Assert.Equal(new[] { "open", "close", "open", "close" }, doors.audioDoor.played.Select(c => c.name));
        Assert.Same(doors.door_0, destination.GetComponent<SpriteRenderer>().sprite);
        Assert.True(Movement.haveControl && Config.canPause);
        Assert.False(DoorTeleport.inAnimation);
    }

    [Fact]
    public void DoorTeleport_NeedsGroundedStandingPlayerAndFullTiltAndWorksBackwards()
    {
        // The player starts beside the destination door to show the teleport also works from that
        // side.
        var player = GroundedPlayer(new Vector3(49, 8, 0));
        Globals();
        var doors = Doors(out var source, out _);
        Host.Frame();
        // Sends one stay and runs a frame, so each rejected attempt gets a chance to start the
        // animation.
        void Stay() { Touch(doors.gameObject, player, "OnTriggerStay2D"); Host.Frame(); }

        // A tilt of 0.7, rolling at full tilt, and a full tilt while not grounded each leave
        // control on, so no teleport begins.
        Input.SetAxis("Vertical", 0.7f);
        Stay();
        Input.SetAxis("Vertical", 1f);
        Movement.isRolling = true;
        Stay();
        Movement.isRolling = false;
        GroundCheck.isGrounded = false;
        Stay();
        Assert.True(Movement.haveControl);

        // Grounded, standing and at full tilt, the player ends exactly at the source position
        // after 5 s.
        GroundCheck.isGrounded = true;
        Stay();
        Host.Run(5f);
        Assert.Equal(source.transform.position, player.transform.position);
    }
}
