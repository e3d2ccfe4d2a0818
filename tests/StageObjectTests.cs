/*
 * Exercises stage props and effects in a built-up scene: platforms that carry the player, a timed
 * throwable explosive, breakable bricks, ground and wall sensors, music handling, camera follow
 * and shake, and decorative animations. Each test builds its objects with the static builder
 * helpers, advances time through Host.Frame or Host.Run, and sends collision or trigger messages
 * with Hit and Touch. It then asserts on transforms, component flags, animator parameters and the
 * clips recorded in each AudioSource's played list. Several tests read and write statics such as
 * Movement.isRolling, GroundCheck.isGrounded and CameraFollow.ShakeCamera, so order matters: the
 * player and globals come first, and a frame usually runs before any contact is sent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;

public class StageObjectTests : GameTest
{
    /// <summary>
    /// Adds a sprite renderer, an animator and a gravity-free rigidbody before attaching T, so T
    /// lands on an object that already has them. With gravity at zero, the body moves only by what
    /// its own component does, which keeps the position assertions exact.
    /// </summary>
    static T Body<T>(GameObject go) where T : MonoBehaviour
    {
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        go.AddComponent<Rigidbody2D>().gravityScale = 0;
        return go.AddComponent<T>();
    }

    /// <summary>
    /// Puts a new object on a named physics layer; the sensor tests use it to show which layer
    /// names count as ground.
    /// </summary>
    static GameObject Layered(string name, string layer)
    {
        var go = Make(name);
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>
    /// Maps the clips an AudioSource recorded in its played list to their names, so assertions can
    /// compare plain string arrays in play order.
    /// </summary>
    static string[] Played(AudioSource source) => source.played.Select(c => c.name).ToArray();

    /// <summary>
    /// Builds a reusable burger template through Host.Prefab. Its first child is the explosion, and
    /// tests reach it with GetChild(0), so the order of children matters. The explosion starts
    /// inactive, so it only appears when the burger's timer brings it up.
    /// </summary>
    static GameObject BurgerPrefab()
    {
        var go = Host.Prefab("Burger");
        go.AddComponent<Rigidbody2D>();
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<BoxCollider2D>();
        var burger = go.AddComponent<Burger>();
        burger.audiosource = go.AddComponent<AudioSource>();
        burger.sfx_shoot = new AudioClip("shoot");
        burger.sfx_explode = new AudioClip("explode");
        burger.Explosion = Make("Explosion", go, "BurgerNade");
        burger.Explosion.AddComponent<CircleCollider2D>().isTrigger = true;
        // Light intensity starts at 0, so the burger test can measure the peak the explosion
        // reaches and its return to 0.
        burger.Explosion.AddComponent<Light2D>().intensity = 0;
        burger.Explosion.AddComponent<BurgerExplosion>();
        burger.Explosion.SetActive(false);
        return go;
    }

    /// <summary>
    /// Places the bus at x = 10, the same x the bus tests give the player, so a carried player's x
    /// should equal 10 plus however far the bus has driven.
    /// </summary>
    static BusPepsiMan Bus()
    {
        var bus = Body<BusPepsiMan>(Make("Bus", new Vector3(10, 0, 0)));
        bus.rb = bus.GetComponent<Rigidbody2D>();
        bus.audiosource = bus.gameObject.AddComponent<AudioSource>();
        bus.sfx_pepsiman = new AudioClip("pepsiman");
        return bus;
    }

    static Slowpoke Slowpoke()
    {
        var slowpoke = Body<Slowpoke>(Make("Slowpoke"));
        slowpoke.rb = slowpoke.GetComponent<Rigidbody2D>();
        // The floor child is the transform a rider is parented to while standing on the Slowpoke.
        slowpoke.floor = Make("Floor", slowpoke.gameObject);
        return slowpoke;
    }

    /// <summary>
    /// Builds an enemy with a WallCheck on its root and a WallCheckAction on a child named "Side".
    /// action.source points back to the root, which is how the sensor tests reach the WallCheck and
    /// its animator from the returned action.
    /// </summary>
    static WallCheckAction WallEnemy()
    {
        var enemy = Body<WallCheck>(Make("Enemy"));
        enemy.animator = enemy.GetComponent<Animator>();
        var action = Make("Side", enemy.gameObject).AddComponent<WallCheckAction>();
        action.source = enemy.gameObject;
        action.triggerBox = action.gameObject.AddComponent<BoxCollider2D>();
        action.audiosource = action.gameObject.AddComponent<AudioSource>();
        action.dead = new AudioClip("dead");
        return action;
    }

    /// <summary>
    /// Every throw spawns at (0, 1, 0), so the velocity checks depend only on
    /// Movement.facingDirection and not on where the template sits.
    /// </summary>
    static GameObject Throw(GameObject prefab) => Object.Instantiate(prefab, new Vector3(0, 1, 0), Quaternion.identity);

    /// <summary>
    /// The bus must stay at x = 10 for half a second until the player collides with it. In the
    /// following second it must drive between 2.9 and 3.01 units, while the player, who starts at
    /// the same x, moves by exactly that distance to three decimals. The animator's isMoving is set
    /// and the jingle is recorded once.
    /// </summary>
    [Fact]
    public void Bus_DrivesOnceTouchedAndCarriesPlayer()
    {
        var player = Player(new Vector3(10, 1, 0));
        Globals();
        var bus = Bus();
        Host.Run(0.5f);
        Assert.Equal(10f, bus.transform.position.x);

        Hit(bus.gameObject, player);
        Host.Run(1f);
        float driven = bus.transform.position.x - 10;
        Assert.InRange(driven, 2.9f, 3.01f);
        Assert.Equal(10 + driven, player.transform.position.x, 3);
        Assert.True(bus.GetComponent<Animator>().GetBool("isMoving"));
        Assert.Equal(new[] { "pepsiman" }, Played(bus.audiosource));
    }

    /// <summary>
    /// An enter followed at once by an exit leaves the player at x = 10 after a second, so only a
    /// boarded player is carried. Boarding again carries the player by the bus's displacement
    /// measured from that moment. The single played entry shows the second contact does not replay
    /// the jingle.
    /// </summary>
    [Fact]
    public void Bus_CarriesOnlyWhileBoardedAndJinglesOnce()
    {
        var player = Player(new Vector3(10, 1, 0));
        Globals();
        var bus = Bus();
        Host.Frame();
        Hit(bus.gameObject, player);
        Hit(bus.gameObject, player, "OnCollisionExit2D");
        Host.Run(1f);
        Assert.Equal(10f, player.transform.position.x);

        Hit(bus.gameObject, player);
        float busX = bus.transform.position.x;
        Host.Run(0.5f);
        Assert.Equal(10 + bus.transform.position.x - busX, player.transform.position.x, 3);
        Assert.Single(bus.audiosource.played);
    }

    /// <summary>
    /// Contact reparents the player under floor straight away. After one second the Slowpoke has
    /// walked between 1.15 and 1.21, and the player, who started at x = 0, trails it by 1.2 × 0.02
    /// = 0.024 to four decimals. A collision exit moves the player back under the object named
    /// "Character". After that the player stays put while the Slowpoke keeps walking more than one
    /// further unit.
    /// </summary>
    [Fact]
    public void Slowpoke_WalksCarriesAndReparentsRider()
    {
        var player = Player(new Vector3(0, 1, 0));
        Globals();
        var slowpoke = Slowpoke();
        Host.Frame();

        Hit(slowpoke.gameObject, player);
        Assert.Same(slowpoke.floor.transform, player.transform.parent);
        Host.Run(1f);
        float walked = slowpoke.transform.position.x;
        Assert.InRange(walked, 1.15f, 1.21f);
        float carried = player.transform.position.x;
        Assert.Equal(walked - 1.2f * 0.02f, carried, 4);
        Assert.True(slowpoke.GetComponent<Animator>().GetBool("isMoving"));

        Hit(slowpoke.gameObject, player, "OnCollisionExit2D");
        Assert.Equal("Character", player.transform.parent.name);
        Host.Run(1f);
        Assert.Equal(carried, player.transform.position.x);
        Assert.True(slowpoke.transform.position.x > walked + 1);
    }

    /// <summary>
    /// With the Slowpoke moving, 200 frames pass in silence because it has not yet received
    /// OnBecameVisible. After that message, 150 frames still stay silent and the 151st plays the
    /// first cry. A further 301 frames add exactly one more. Both clip fields share one clip, so
    /// the count is the same whichever field is used.
    /// </summary>
    [Fact]
    public void Slowpoke_CriesAfter150StepsSeenThenEvery300()
    {
        var player = Player();
        Globals();
        var slowpoke = Slowpoke();
        slowpoke.audioSlow = slowpoke.gameObject.AddComponent<AudioSource>();
        slowpoke.sfx_slowpoke1 = slowpoke.sfx_slowpoke2 = new AudioClip("cry");
        Host.Frame();
        Hit(slowpoke.gameObject, player);
        Host.Frame(200);
        Assert.Empty(slowpoke.audioSlow.played);

        slowpoke.SendMessage("OnBecameVisible");
        Host.Frame(150);
        Assert.Empty(slowpoke.audioSlow.played);
        Host.Frame();
        Assert.Single(slowpoke.audioSlow.played);
        Host.Frame(301);
        Assert.Equal(2, slowpoke.audioSlow.played.Count);
    }

    /// <summary>
    /// The pieces are frozen children of the stack that jenga.source points at. A touch from a
    /// player who is not rolling leaves every piece frozen. Only after Movement.isRolling is set
    /// does a touch clear the constraints to None, and half a second later each piece has fallen
    /// below y = -1.
    /// </summary>
    [Fact]
    public void Jenga_RollingIntoItFreesThePieces()
    {
        var player = Player();
        var stack = Make("Stack");
        var pieces = Enumerable.Range(0, 3).Select(i => Make("Piece", stack).AddComponent<Rigidbody2D>()).ToList();
        pieces.ForEach(p => p.constraints = RigidbodyConstraints2D.FreezeAll);
        var jenga = Make("Jenga").AddComponent<Jenga>();
        jenga.source = stack;
        Host.Frame();

        Touch(jenga.gameObject, player);
        Assert.All(pieces, p => Assert.Equal(RigidbodyConstraints2D.FreezeAll, p.constraints));
        Movement.isRolling = true;
        Touch(jenga.gameObject, player);
        Host.Run(0.5f);
        Assert.All(pieces, p => Assert.True(p.constraints == RigidbodyConstraints2D.None && p.position.y < -1));
    }

    /// <summary>
    /// With facingDirection -1, the first frame gives x velocity -6.7. The y velocity is 10.72 -
    /// 9.81 × 0.02 = 10.5238, which the assertion matches to four decimals. The throw also plays
    /// "shoot" once.
    /// </summary>
    [Fact]
    public void Burger_ThrownByFacingExplodesAt2sAndIsGoneAt29s()
    {
        var player = Player();
        Movement.facingDirection = -1;
        var burger = Throw(BurgerPrefab());
        var body = burger.GetComponent<Rigidbody2D>();
        var blast = burger.transform.GetChild(0).gameObject;
        var light = blast.GetComponent<Light2D>();
        Host.Frame();
        Assert.Equal(-6.7f, body.linearVelocity.x, 4);
        Assert.Equal(10.72f - 9.81f * 0.02f, body.linearVelocity.y, 4);
        Assert.Equal(new[] { "shoot" }, Played(burger.GetComponent<AudioSource>()));

        // The blast is still inactive after the first frame plus 1.98 s and active one frame
        // later, pinning the timer near 2 s. At that point the sprite and box collider are off,
        // the body is kinematic and stopped, the clip is "explode", the left motor is at 0.4, and
        // touching the blast sets Config.GetDamaged.
        Host.Run(1.98f);
        Assert.False(blast.activeSelf);
        Host.Frame();
        Assert.True(blast.activeSelf);
        Assert.False(burger.GetComponent<SpriteRenderer>().enabled || burger.GetComponent<BoxCollider2D>().enabled);
        Assert.True(body.isKinematic && body.linearVelocity == Vector2.zero);
        Assert.Equal("explode", burger.GetComponent<AudioSource>().clip.name);
        Assert.Equal(0.4f, GamePad.LeftMotor(PlayerIndex.One));
        Touch(blast, player);
        Assert.True(Config.GetDamaged);

        // Over the next 15 frames the light must peak between 1.49 and 1.81. By then the right
        // motor reads 0 and the blast's circle collider is disabled.
        float peak = 0;
        for (int i = 0; i < 15; i++) { Host.Frame(); peak = Mathf.Max(peak, light.intensity); }
        Assert.InRange(peak, 1.49f, 1.81f);
        Assert.Equal(0f, GamePad.RightMotor(PlayerIndex.One));
        Assert.False(blast.GetComponent<CircleCollider2D>().enabled);

        // After 0.58 s more the light is back at 0 and the burger still exists; it is gone one
        // frame later. These checks use Unity's overloaded ==, under which a destroyed object
        // compares equal to null.
        Host.Run(0.58f);
        Assert.Equal(0f, light.intensity);
        Assert.True(burger != null);
        Host.Frame();
        Assert.True(burger == null);
    }

    /// <summary>
    /// A second throw 0.3 s after the first is destroyed in its first frame. A third throw, about
    /// 0.6 s after the first, survives. facingDirection is never set here, and that throw flies
    /// right at 6.7.
    /// </summary>
    [Fact]
    public void Burger_SecondThrowWithinHalfSecondDestroysItself()
    {
        var prefab = BurgerPrefab();
        Throw(prefab);
        Host.Run(0.3f);
        var second = Throw(prefab);
        Host.Frame();
        Assert.True(second == null);

        Host.Run(0.3f);
        var third = Throw(prefab);
        Host.Frame();
        Assert.True(third != null);
        Assert.Equal(6.7f, third.GetComponent<Rigidbody2D>().linearVelocity.x, 4);
    }

    /// <summary>
    /// A touch from the player leaves the brick intact. A touch from the burger's blast child
    /// activates the explosion, hides the sprite, disables the box and plays one sound. Every shard
    /// gets a nonzero velocity with each axis at most 21 in magnitude.
    /// </summary>
    [Fact]
    public void Brick_BreaksOnceOnABurgerNade()
    {
        var player = Player();
        var brick = Make("Brick").AddComponent<Brick>();
        brick.gameObject.AddComponent<SpriteRenderer>();
        var box = brick.gameObject.AddComponent<BoxCollider2D>();
        var sound = brick.gameObject.AddComponent<AudioSource>();
        brick.explosion = Make("Explosion", brick.gameObject);
        var shards = Enumerable.Range(0, 4).Select(i => Make("Shard", brick.explosion).AddComponent<Rigidbody2D>()).ToList();
        brick.explosion.SetActive(false);
        // A burger is thrown only to obtain its blast child. The brick is touched by that child
        // directly, so the burger's timer never has to run.
        var blast = Throw(BurgerPrefab()).transform.GetChild(0).gameObject;
        Host.Frame();

        Touch(brick.gameObject, player);
        Assert.False(brick.explosion.activeSelf);
        Touch(brick.gameObject, blast);
        Assert.True(brick.explosion.activeSelf);
        Assert.False(box.enabled || brick.GetComponent<SpriteRenderer>().enabled);
        Assert.Single(sound.played);
        Assert.All(shards, s => Assert.True(s.linearVelocity != Vector2.zero
            && Mathf.Abs(s.linearVelocity.x) <= 21 && Mathf.Abs(s.linearVelocity.y) <= 21));
    }

    /// <summary>
    /// alreadyJumpedOnce and AirDash.available are set true first, so the stay on a Ground-layer
    /// object can be seen to clear them while setting isGrounded and canJump. An exit clears both.
    /// The enemy's WallCheck sets the animator's "idle" on stay and clears it on exit.
    /// </summary>
    [Fact]
    public void Sensors_GroundAndWallChecks()
    {
        var player = Player();
        var ground = Layered("Ground", "Ground");
        var feet = Make("GroundCheck", player).AddComponent<GroundCheck>();
        Movement.alreadyJumpedOnce = AirDash.available = true;
        Host.Frame();
        Touch(feet.gameObject, ground, "OnTriggerStay2D");
        Assert.True(GroundCheck.isGrounded && Movement.canJump);
        Assert.False(Movement.alreadyJumpedOnce || AirDash.available);
        Touch(feet.gameObject, ground, "OnTriggerExit2D");
        Assert.False(GroundCheck.isGrounded || Movement.canJump);

        var action = WallEnemy();
        var enemy = action.source.GetComponent<WallCheck>();
        Host.Frame();
        Touch(enemy.gameObject, ground, "OnTriggerStay2D");
        Assert.True(enemy.animator.GetBool("idle"));
        Touch(enemy.gameObject, ground, "OnTriggerExit2D");
        Assert.False(enemy.animator.GetBool("idle"));

        // Two stays reach the side sensor: the enemy is marked dead, its trigger box is disabled,
        // and a single "dead" clip is recorded. The enemy object still exists after 0.98 s and is
        // gone one frame later.
        Touch(action.gameObject, ground, "OnTriggerStay2D");
        Touch(action.gameObject, ground, "OnTriggerStay2D");
        Assert.True(enemy.animator.GetBool("dead"));
        Assert.False(action.triggerBox.enabled);
        Assert.Equal(new[] { "dead" }, Played(action.audiosource));
        Host.Run(0.98f);
        Assert.True(enemy != null);
        Host.Frame();
        Assert.True(enemy == null);
    }

    /// <summary>
    /// A Default-layer object does not ground the player, while the "GroundSpecial" layer does.
    /// With isRolling set, an exit leaves isGrounded and canJump true. The enemy's WallCheck does
    /// not go idle on GroundSpecial. A side hit on a Ground object while the enemy moves downward
    /// at -1 kills nothing.
    /// </summary>
    [Fact]
    public void Sensors_OnlyGroundCountsAndRollingOrMovingKeepsState()
    {
        var player = Player();
        var ground = Layered("Ground", "GroundSpecial");
        var feet = Make("GroundCheck", player).AddComponent<GroundCheck>();
        var action = WallEnemy();
        var enemy = action.source.GetComponent<WallCheck>();
        Host.Frame();

        Touch(feet.gameObject, Layered("Wall", "Default"), "OnTriggerStay2D");
        Assert.False(GroundCheck.isGrounded);
        Touch(feet.gameObject, ground, "OnTriggerStay2D");
        Movement.isRolling = true;
        Touch(feet.gameObject, ground, "OnTriggerExit2D");
        Assert.True(GroundCheck.isGrounded && Movement.canJump);

        Touch(enemy.gameObject, ground, "OnTriggerStay2D");
        Assert.False(enemy.animator.GetBool("idle"));
        enemy.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0, -1);
        Touch(action.gameObject, Layered("Floor", "Ground"), "OnTriggerStay2D");
        Assert.False(action.isDead || enemy.animator.GetBool("dead"));
    }

    /// <summary>
    /// Builds a music object tagged "GameMusic" with a MusicLoop that uses its own source and a
    /// DoNotDestroy. The name parameter lets a test add a second track called "GameMusic2".
    /// </summary>
    static AudioSource GameMusic(string name = "GameMusic")
    {
        var music = Make(name, tag: "GameMusic");
        var source = music.AddComponent<AudioSource>();
        music.AddComponent<MusicLoop>().musicSource = source;
        music.AddComponent<DoNotDestroy>();
        return source;
    }

    /// <summary>
    /// A sceneLoaded handler creates a new GameMusic whenever a scene loads. Two frames after
    /// loading "Stage 1", the original still exists and the new one has been destroyed, so only one
    /// copy survives.
    /// </summary>
    [Fact]
    public void Music_OneGameMusicKeptAndSwapperPlaysIntroThenLoop()
    {
        var music = GameMusic();
        AudioSource duplicate = null;
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += (s, m) => duplicate = GameMusic();
        Host.Frame();
        UnityEngine.SceneManagement.SceneManager.LoadScene("Stage 1");
        Host.Frame();
        Host.Frame();
        Assert.True(music != null);
        Assert.True(duplicate == null);

        var player = Player();
        var swapper = Make("Swapper").AddComponent<MusicSwapper>();
        swapper.newIntroToPlay = new AudioClip("intro", 3f);
        swapper.newLoopToPlay = new AudioClip("loop");
        music.clip = new AudioClip("old");
        music.Play();
        Host.Frame();
        // Touching the MusicSwapper stops the current clip. The next frame plays the intro and
        // then the loop, with the loop scheduled at dspTime + 3, the value given to the intro
        // clip. A further frame adds nothing, so the swap happens once.
        Touch(swapper.gameObject, player);
        Assert.False(music.isPlaying);
        Host.Frame();
        Assert.Equal(new[] { "old", "intro", "loop" }, Played(music));
        Assert.Equal(AudioSettings.dspTime + 3, music.scheduledAt, 4);
        Host.Frame();
        Assert.Equal(3, music.played.Count);
    }

    /// <summary>
    /// Metal focus sets the volumes to 0 and 0.64 and tints the hand-built
    /// Globals/StageBackground/W1 sprite red. The second swapper keeps its default focus; it
    /// reverses the volumes and restores white.
    /// </summary>
    [Fact]
    public void Music_DuoSwapperFocusesATrackAndSoundsPlaysOneRandomClip()
    {
        var retro = GameMusic();
        var metal = GameMusic("GameMusic2");
        var background = Make("W1", Make("StageBackground", Make("Globals"))).AddComponent<SpriteRenderer>();
        var player = Player();
        var toMetal = Make("ToMetal").AddComponent<DuoMusicSwapper>();
        toMetal.musicToFocus = DuoMusicSwapper.MusicToFocus.Metal;
        var toRetro = Make("ToRetro").AddComponent<DuoMusicSwapper>();
        var sounds = Make("Voice").AddComponent<Sounds>();
        sounds.sfxVoice = sounds.gameObject.AddComponent<AudioSource>();
        // Reflection fills every public field whose name starts with "sfx_" with a clip named
        // after that field, so the assertions below can test membership without listing the
        // fields.
        var clips = typeof(Sounds).GetFields().Where(f => f.Name.StartsWith("sfx_")).ToList();
        clips.ForEach(f => f.SetValue(sounds, new AudioClip(f.Name)));
        Host.Frame();
        Assert.True(retro != null);
        Assert.True(metal != null);

        Touch(toMetal.gameObject, player);
        Assert.Equal((0f, 0.64f), (retro.volume, metal.volume));
        Assert.Equal(new Color(1, 0, 0, 1), background.color);
        Touch(toRetro.gameObject, player);
        Assert.Equal((0.64f, 0f), (retro.volume, metal.volume));
        Assert.Equal(Color.white, background.color);

        // Thirty rounds of raising playRandomSound and running two frames must give exactly 30
        // voice clips, all taken from sfx_ fields, more than 10 of them distinct, with the flag
        // cleared at the end.
        for (int i = 0; i < 30; i++)
        {
            Sounds.playRandomSound = true;
            Host.Frame(2);
        }
        Assert.False(Sounds.playRandomSound);
        Assert.Equal(30, sounds.sfxVoice.played.Count);
        Assert.All(sounds.sfxVoice.played, c => Assert.Contains(clips, f => f.GetValue(sounds) == c));
        Assert.True(sounds.sfxVoice.played.Distinct().Count() > 10);
    }

    /// <summary>
    /// Places the player at (5, 2, 0) with gravity off and adds the camera as a sibling under the
    /// player's parent. The camera tests expect it at the player's x and y with z = -2.
    /// </summary>
    static GameObject Camera()
    {
        var player = Player(new Vector3(5, 2, 0));
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        Globals();
        var camera = Make("Main Camera", player.transform.parent.gameObject);
        camera.AddComponent<CameraFollow>();
        return camera;
    }

    [Fact]
    public void Camera_FollowsPlayerAtOffsetAndShakesOnRequest()
    {
        var camera = Camera();
        Host.Frame();
        Assert.Equal(new Vector3(5, 2, -2), camera.transform.position);
        Config.Character.transform.position = new Vector3(8, 3, 0);
        Host.Frame();
        Assert.Equal(new Vector3(8, 3, -2), camera.transform.position);

        // With ShakeForce 4, the next frame clears ShakeCamera and moves the camera off the follow
        // point by a nonzero amount, at most 0.4 in x and in y.
        CameraFollow.ShakeForce = 4;
        CameraFollow.ShakeCamera = true;
        Host.Frame();
        Assert.False(CameraFollow.ShakeCamera);
        var offset = camera.transform.position - new Vector3(8, 3, -2);
        Assert.True(offset != Vector3.zero && Mathf.Abs(offset.x) <= 0.4f && Mathf.Abs(offset.y) <= 0.4f);
    }

    /// <summary>
    /// After 0.4 s the camera is still displaced, and by 0.6 s it is back exactly at (5, 2, -2). A
    /// further second leaves it there, so one request produces one shake rather than a repeating
    /// one. ShakeForce is never set in this test.
    /// </summary>
    [Fact]
    public void Camera_ShakeIsServedOnceAndFadesBackOntoPlayer()
    {
        var camera = Camera();
        CameraFollow.ShakeCamera = true;
        Host.Run(0.4f);
        Assert.NotEqual(new Vector3(5, 2, -2), camera.transform.position);
        Host.Run(0.2f);
        Assert.Equal(new Vector3(5, 2, -2), camera.transform.position);
        Host.Run(1f);
        Assert.Equal(new Vector3(5, 2, -2), camera.transform.position);
    }

    [Fact]
    public void Looks_CloudGlitchTorchAndReflection()
    {
        var player = Player(new Vector3(2, 0, 0));
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        var cloud = Make("Cloud", new Vector3(10, 5, 0)).AddComponent<Cloud>();
        var glitch = Make("Glitch");
        glitch.AddComponent<RectTransform>();
        var image = glitch.AddComponent<Image>();
        var glitchScript = glitch.AddComponent<Glitch>();
        var torch = Make("Torch").AddComponent<Torch>();
        var light = torch.gameObject.AddComponent<Light2D>();
        torch.audioSource = torch.gameObject.AddComponent<AudioSource>();
        var mirror = Make("Reflection").AddComponent<CharacterReflection>();
        mirror.gameObject.AddComponent<SpriteRenderer>();
        mirror.Player = player.GetComponent<SpriteRenderer>();
        player.GetComponent<SpriteRenderer>().flipX = true;

        // alphas and turns are parallel lookup tables. In every 4-frame round, the glitch image's
        // alpha and rotation must match the entries at index glitchScript.random.
        var alphas = new[] { 0.05f, 0.02f, 0.1f, 0.02f, 0.01f, 0.02f, 0f };
        var turns = new[] { (0, 0), (0, 180), (180, 0), (180, 180), (0, 0), (0, 180), (0, 180) };
        var intensities = new System.Collections.Generic.List<float>();
        var heights = new System.Collections.Generic.List<float>();
        for (int i = 0; i < 16; i++)
        {
            Host.Frame(4);
            Assert.Equal(alphas[glitchScript.random], image.color.a);
            var (y, z) = turns[glitchScript.random];
            Assert.Equal(Quaternion.Euler(0, y, z), glitch.transform.rotation);
            intensities.Add(light.intensity);
            heights.Add(mirror.transform.localScale.y);
        }
        // Over 16 rounds the torch intensity must take exactly these five values. Its volume
        // depends on the player: 0.7 at x = 2 and 0.5 at x = 4.
        Assert.Equal(new[] { 0.87f, 0.95f, 0.98f, 1f, 1.05f }, intensities.Distinct().OrderBy(v => v));
        Assert.Equal(0.7f, torch.audioSource.volume);
        player.transform.position = new Vector3(4, 0, 0);
        Host.Frame();
        Assert.Equal(0.5f, torch.audioSource.volume);
        // 16 × 4 frames plus the one after the move makes 65 frames, so the cloud has drifted 65 ×
        // 0.009 = 0.585 in x and 65 × 0.001 = 0.065 in y.
        Assert.Equal(65 * 0.009f, cloud.transform.position.x - 10, 3);
        Assert.Equal(5 + 65 * 0.001f, cloud.transform.position.y, 3);
        // The reflection copies the player's flipX. Its width is set within 0.9 to 1.1 but not to
        // 1. Its height peaked between 1.1 and 1.13 and ended below 1.
        Assert.True(mirror.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(mirror.transform.localScale.x, 0.9f, 1.1f);
        Assert.NotEqual(1f, mirror.transform.localScale.x);
        Assert.InRange(heights.Max(), 1.1f, 1.13f);
        Assert.True(heights.Last() < 1f);
    }

    /// <summary>
    /// The shader's _Hue reaches about 180 by 0.5 s and wraps to about 43 by 1.1 s. The sprite
    /// starts red and after 4.5 s is mostly blue. MeshController shows layer 0 until at least 24.5
    /// s and layer 1 from 25.1 s through 81.1 s, and it rotates and stretches the mesh past 40 in
    /// x.
    /// </summary>
    [Fact]
    public void Looks_HueRainbowCyclesAndMeshControllerSwapsLayers()
    {
        var shader = Make("Hue").AddComponent<HueRainbow>();
        shader.isShaderMaterial = true;
        shader.hueMaterial = new Material();
        var sprite = Make("Sprite").AddComponent<HueRainbow>();
        sprite.isGameObject = true;
        var colors = new[] { Color.red, Color.blue };
        // myColors is private, so it is set by reflection with NonPublic | Instance binding flags.
        typeof(HueRainbow).GetField("myColors", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(sprite, colors);
        var renderer = sprite.gameObject.AddComponent<SpriteRenderer>();
        var mesh = Make("Mesh");
        mesh.AddComponent<RectTransform>();
        var controller = mesh.AddComponent<MeshController>();
        controller.Layers = Enumerable.Range(0, 3).Select(i => Make("Layer" + i)).ToArray();
        Host.Frame();
        Assert.Equal(new[] { true, false, false }, controller.Layers.Select(l => l.activeSelf));

        Host.Run(0.5f);
        Assert.InRange(shader.hueMaterial.GetFloat("_Hue"), 170f, 190f);
        Host.Run(0.6f);
        Assert.InRange(shader.hueMaterial.GetFloat("_Hue"), 38f, 48f);
        Assert.True(renderer.color.r == 1 && renderer.color.b < 0.4f);
        Host.Run(3.4f);
        Assert.True(renderer.color.r < 0.2f && renderer.color.b > 0.8f);

        Assert.NotEqual(Quaternion.identity, mesh.transform.localRotation);
        Host.Run(20f);
        Assert.Equal(new[] { true, false, false }, controller.Layers.Select(l => l.activeSelf));
        Host.Run(0.6f);
        Assert.Equal(new[] { false, true, false }, controller.Layers.Select(l => l.activeSelf));
        Assert.True(mesh.transform.localScale.x > 40);
        Host.Run(56f);
        Assert.Equal(new[] { false, true, false }, controller.Layers.Select(l => l.activeSelf));
        Assert.Equal(1, MeshController.currentLayer);
    }

    /// <summary>
    /// A cloud starting at 1367.99 ends within 1368 to 1368.01 after 10 frames instead of drifting
    /// a further 0.09. With no player present the torch volume is 1, and once a player appears at x
    /// = 9 it drops to 0.
    /// </summary>
    [Fact]
    public void Looks_CloudStopsAtTheEdgeAndTorchFallsSilentFarAway()
    {
        var cloud = Make("Cloud", new Vector3(1367.99f, 0, 0)).AddComponent<Cloud>();
        var torch = Make("Torch").AddComponent<Torch>();
        torch.gameObject.AddComponent<Light2D>();
        torch.audioSource = torch.gameObject.AddComponent<AudioSource>();
        Host.Frame(10);
        Assert.Equal(1f, torch.audioSource.volume);
        Assert.InRange(cloud.transform.position.x, 1368f, 1368.01f);

        Player(new Vector3(9, 0, 0)).GetComponent<Rigidbody2D>().gravityScale = 0;
        Host.Frame();
        Assert.Equal(0f, torch.audioSource.volume);
    }
}
