using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Gives n distinct sprites named s0 upward, so facts can check by reference which frame a
    /// renderer shows.
    /// </summary>
    static Sprite[] Sprites(int n) => Enumerable.Range(0, n).Select(i => new Sprite("s" + i)).ToArray();
    /// <summary>
    /// Each call adds a fresh AudioSource, so several sounds on one object stay apart and each
    /// one's played list can be checked on its own.
    /// </summary>
    static AudioSource Sfx(GameObject go) => go.AddComponent<AudioSource>();
    static SpriteRenderer Sr(GameObject go) => go.AddComponent<SpriteRenderer>();

    // The stage around a boss; a reload of the same scene builds it again on the running engine.
    static GameObject Stage(string scene)
    {
        // Host.Reset runs only when the active scene has another name. Building a second boss in
        // one fact therefore switches scenes, while the sceneLoaded handler in the retry fact
        // builds on the scene that was just reloaded.
        if (SceneManager.GetActiveScene().name != scene) Host.Reset(scene);
        var player = Player(new Vector3(0, 7, 0));
        // Kinematic, so the stub's gravity does not pull the player down from y 7 when there is no
        // collision to stop it.
        player.GetComponent<Rigidbody2D>().isKinematic = true;
        Make("Main Camera", player.transform.parent.gameObject).AddComponent<CameraFollow>();
        Sr(Make("TransitionTo", Globals().gameObject));
        Make("GameMusic"); Make("DeathPit");
        return player;
    }

    static GameObject Bar()
    {
        // The bar's width is the sizeDelta.x of BossUI/Mask/Health, which AssertHits reads: 200 at
        // full HP, so 144 of 150 HP gives 192.
        var ui = Make("BossUI");
        Make("Health", Make("Mask", ui)).AddComponent<RectTransform>();
        return ui;
    }

    /// <summary>
    /// Builds the inactive KilledBoss object with its script T. Each name in sounds must be a
    /// public field of T and gets its own AudioSource; a misspelt name makes GetField return null
    /// and SetValue throw.
    /// </summary>
    static GameObject Killed<T>(params string[] sounds) where T : MonoBehaviour
    {
        var killed = Make("KilledBoss");
        killed.SetActive(false);
        var k = killed.AddComponent<T>();
        Sr(killed); killed.AddComponent<Rigidbody2D>().isKinematic = true;
        foreach (var s in sounds) typeof(T).GetField(s).SetValue(k, Sfx(killed));
        return killed;
    }

    static Watson_core Watson()
    {
        Stage("Boss 1");
        // Starts at y 20; the Watson fact expects it at y 9 after 16 s of intro.
        var boss = Make("Boss1 - Watson", new Vector3(9, 20, 0));
        var core = boss.AddComponent<Watson_core>();
        core.watson_sr = Sr(boss); boss.AddComponent<Animator>(); boss.AddComponent<BoxCollider2D>(); Sfx(boss);
        core.protect_audio = Sfx(boss);
        core.idle_anim = Sprites(2);
        core.UIcontainer = Bar();
        var run = boss.AddComponent<Watson_atk_Run>(); run.anim = Sprites(4);
        var yarn = boss.AddComponent<Watson_atk_TinyYarn>(); yarn.anim = new Sprite("yarn"); yarn.ProtectYarn = Host.Prefab("ProtectYarn");
        var house = boss.AddComponent<Watson_atk_createExplosionHouse>(); house.anim = new Sprite("jump"); house.jump_sfx = Sfx(boss);
        // ExplodingHouse is added so facts can count live houses with FindObjectsOfType, both
        // after the attacks and after the kill.
        house.prefab_house = Host.Prefab("ExplodingHouse"); house.prefab_house.AddComponent<ExplodingHouse>();
        core.attackList = new MonoBehaviour[] { run, yarn, house };
        var balls = Make("YarnContainer");
        // Four yarn balls, numbered 1 to 4, are parked at x 99 under YarnContainer. Each has its
        // own AudioSource, and the Watson fact expects each to have played exactly once by the end
        // of the three attacks.
        for (int i = 1; i <= 4; i++)
        {
            var b = Make("YarnTinyBall" + i, new Vector3(99, 0, 0), balls);
            var ball = b.AddComponent<YarnTinyBall>();
            ball.ballID = i; ball.baseLocalCoordonate = new Vector2(-8, 9); ball.ballColor = Sprites(4);
            b.AddComponent<Rigidbody2D>(); Sr(b); Sfx(b);
        }
        // Scenery/House exists at the start; the Watson fact expects it gone once 16 s of intro
        // have passed.
        Make("House", Make("Scenery"));
        core.KilledBoss = Killed<_Killed>("pouet", "kirbymusic", "herewego");
        return core;
    }

    /// <summary>
    /// Sets a public field by name through reflection; a name that is not a public field makes
    /// GetField return null and the call throw.
    /// </summary>
    static void Set(object o, string field, object value) => o.GetType().GetField(field).SetValue(o, value);

    // A prefab with its script, its children (renderer and collider each) and its sounds, wired by field name.
    static T Asset<T>(string name, string children, string sounds) where T : MonoBehaviour
    {
        var go = Host.Prefab(name);
        var c = go.AddComponent<T>();
        Sr(go);
        // children and sounds are space-separated field names; RemoveEmptyEntries lets an empty
        // string add none, as for PlasmaFire.
        foreach (var n in children.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            var child = Make(n, go);
            Sr(child); child.AddComponent<BoxCollider2D>();
            // Each child is named after the field it fills, so the GameObject goes into the
            // script's field of that name.
            Set(c, n, child);
        }
        foreach (var n in sounds.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Set(c, n, Sfx(go));
        return c;
    }

    static GameObject Bang<T>(string children) where T : MonoBehaviour
    {
        // The prefab name drops the type's first character: _BigBang gives BigBang. Cast is always
        // a child, and the names in children are the explosion objects, which start inactive.
        var b = Asset<T>(typeof(T).Name.Substring(1), "Cast " + children, "Explosion_sfx CastON_sfx CastOFF_sfx");
        Set(b, "lightAnim", Sprites(2)); Set(b, "explosionAnim", Sprites(24));
        foreach (var n in children.Split(' ')) b.transform.Find(n).gameObject.SetActive(false);
        return b.gameObject;
    }

    static Nanofive_core Nanofive()
    {
        Stage("Boss 2");
        var boss = Make("Boss", new Vector3(9, 20, 0));
        var core = boss.AddComponent<Nanofive_core>();
        core.nanofive_sr = Sr(boss); boss.AddComponent<Animator>(); boss.AddComponent<BoxCollider2D>(); Sfx(boss);
        core.protect_audio = Sfx(boss);
        core.UIcontainer = Bar();
        // Sword, the quick-dash line and hitbox, and Flash are looked for by the fight; after the
        // kill the fact expects Flash and QuickDash_hitbox destroyed.
        Make("Sword", boss);
        var line = Make("QuickDash_line"); line.SetActive(false);
        var hitbox = Make("QuickDash_hitbox"); hitbox.SetActive(false);
        var flash = Make("Flash"); Sr(flash);
        // Spîke's two squares and the blades of Saw and Saw2 carry the colliders the kill is
        // expected to switch off; the fact checks Saw2/Blade and Spîke/Square (1).
        var spike = Make("Spîke", Make("Scenery"));
        Make("Square", spike).AddComponent<BoxCollider2D>(); Make("Square (1)", spike).AddComponent<BoxCollider2D>();
        Make("Blade", Make("Saw")).AddComponent<CircleCollider2D>(); Make("Blade", Make("Saw2")).AddComponent<CircleCollider2D>();

        var run = boss.AddComponent<Nanofive_atk_Run>();
        run.anim = Sprites(2); run.line = line; run.hitbox = hitbox; run.flash = flash; run.slash = Sfx(boss);
        var bang = boss.AddComponent<Nanofive_atk_BigBang>();
        bang.anim = Sprites(3); bang.WalkAnim = Sprites(6); bang.jump_sfx = Sfx(boss);
        bang.BigBang = Bang<_BigBang>("Explosion"); bang.DoubleBang = Bang<_DoubleBang>("Explosion Explosion2");
        var zig = boss.AddComponent<Nanofive_atk_DoubleZigZag>();
        zig.anim = Sprites(1);
        var zz = Asset<_DoubleZigZag>("DoubleZigZag", "Sword1 Sword2 Preparation1 Preparation2", "spin_sfx throw_sfx");
        // Both swords start inactive, like the explosions of the bang prefabs.
        zz.Sword1.SetActive(false); zz.Sword2.SetActive(false);
        zig.DoubleZigZag = zz.gameObject;
        var gaz = boss.AddComponent<Nanofive_atk_GazTorch>();
        gaz.anim = Sprites(1);
        var torch = Asset<_GazTorch>("GazTorch", "Torch Fire Explosion", "sfx_throw sfx_boom sfx_burning");
        Make("Square", torch.Torch); torch.anim = Sprites(3); torch.explosionAnim = Sprites(5);
        gaz.GazTorch = torch.gameObject;
        var fire = Asset<_PlasmaBallFire>("PlasmaFire", "", ""); fire.anim = Sprites(3);
        var ball = Asset<_PlasmaBall>("PlasmaBall", "Ball Static", "sfx_charge sfx_shock sfx_wave");
        // Ball and Static each get a Light2D for the plasma attack to drive.
        ball.Ball.AddComponent<UnityEngine.Rendering.Universal.Light2D>(); ball.Static.AddComponent<UnityEngine.Rendering.Universal.Light2D>();
        ball.BallAnim = Sprites(6); ball.StaticAnim = Sprites(5); ball.Fire = fire.gameObject;
        var plasma = boss.AddComponent<Nanofive_atk_PlasmaFire>();
        plasma.anim = Sprites(2); plasma.PlasmaBall = ball.gameObject;
        // Five attacks, the count that the Nanofive fact's Attacks call waits to see.
        core.attackList = new MonoBehaviour[] { run, bang, zig, gaz, plasma };
        core.KilledBoss = Killed<_NanoKilled>("chialage", "kirbymusic", "herewego");
        return core;
    }

    static Cindzy_core Cindzy()
    {
        Stage("Boss 3");
        var boss = Make("Boss3 - Cindzy", new Vector3(0, 8, 0));
        var core = boss.AddComponent<Cindzy_core>();
        // The sprite is set so the Cindzy fact can see it cleared (null) once the intro ends.
        core.cindzy_sr = Sr(boss); core.cindzy_sr.sprite = new Sprite("cindzy"); boss.AddComponent<BoxCollider2D>(); boss.AddComponent<Rigidbody2D>().isKinematic = true; Sfx(boss);
        core.protect_audio = Sfx(boss);
        core.UIcontainer = Bar();
        Make("Collider", boss).AddComponent<BoxCollider2D>();
        Sr(Make("Name", boss)); Make("Sword", boss); Make("SpikeBall", boss);
        var line = Make("QuickDash_line"); line.SetActive(false);
        var hitbox = Make("QuickDash_hitbox"); hitbox.SetActive(false);
        var flash = Make("Flash"); Sr(flash);
        // Array elements are built left to right, so the /Scenery that Saw4 finds is the one made
        // for Saw3 just before. All four saws get a Blade with a circle collider.
        foreach (var saw in new[] { Make("Saw"), Make("Saw2"), Make("Saw3", Make("Scenery")), Make("Saw4", GameObject.Find("/Scenery")) })
            Make("Blade", saw).AddComponent<CircleCollider2D>();
        var tp = core.TeleportPrefab = Host.Prefab("Teleport");
        // The partner prefab has _DamageCaller with its own sound; the hits fact spawns it and
        // expects one shuriken to cost the boss 2 HP and play that sound once.
        var partner = Host.Prefab("SubCore");
        partner.AddComponent<_SubCore>(); Sr(partner); Sr(Make("Name", partner)); Make("Sword", partner);
        partner.AddComponent<_DamageCaller>().dmg_audio = Sfx(partner);
        // A prefab with a renderer, for the objects the attacks spawn.
        GameObject Thing(string name) { var t = Host.Prefab(name); Sr(t); return t; }

        var run = boss.AddComponent<Cindzy_atk_Run>();
        run.anim = Sprites(2); run.namePlate = Sprites(2); run.line = line; run.hitbox = hitbox; run.flash = flash; run.slash = Sfx(boss);
        run.TeleportPrefab = tp; run._SubCore = partner;
        var fan = boss.AddComponent<Cindzy_atk_Fan>();
        fan.anim = Sprites(3); fan.namePlate = Sprites(2); fan.TeleportPrefab = tp; fan._SubCore = partner; fan._Fan = Thing("Fan");
        var icicle = boss.AddComponent<Cindzy_atk_Icicle>();
        icicle.anim = Sprites(2); icicle.namePlate = Sprites(2); icicle.TeleportPrefab = tp; icicle._SubCore = partner; icicle._Icicle = Thing("Icicle");
        var meteor = boss.AddComponent<Cindzy_atk_MeteorFall>();
        meteor.anim = Sprites(2); meteor.namePlate = Sprites(2); meteor.TeleportPrefab = tp; meteor._SubCore = partner;
        meteor._Meteor = Thing("Meteor"); meteor._Saiyen = Thing("Saiyen"); meteor.sfx_saiyen = Sfx(boss);
        var wall = boss.AddComponent<Cindzy_atk_PushWall>();
        // The chained assignment makes the three anim fields share one array of three sprites.
        wall.anim_mrzeneas = wall.anim_marthsr = wall.anim_ttimberwolf = Sprites(3); wall.namePlate = Sprites(3);
        wall.TeleportPrefab = tp; wall._SubCore = partner; wall._Wall = Thing("Wall");
        var spike = boss.AddComponent<Cindzy_atk_SpikeBall>();
        spike.anim = Sprites(3); spike.namePlate = new Sprite("spike"); spike.TeleportPrefab = tp;
        var torches = boss.AddComponent<Cindzy_atk_Torches>();
        torches.anim = Sprites(2); torches.namePlate = Sprites(2); torches.TeleportPrefab = tp; torches._SubCore = partner; torches._Torches = Thing("Torches");
        var charge = boss.AddComponent<Cindzy_atk_WatsonCharge>();
        charge.TeleportPrefab = tp; charge._WatsonCindzy = Thing("WatsonCindzy");
        // Eight attacks, the count that the Cindzy fact's Attacks call waits to see.
        core.attackList = new MonoBehaviour[] { run, fan, icicle, meteor, wall, spike, torches, charge };
        core.KilledBoss = Killed<_CindzyKilled>("chialage", "kirbymusic", "herewego");
        core.KilledBoss.GetComponent<_CindzyKilled>().TeleportPrefab = tp;
        return core;
    }

    // Steps the fight until done holds for the picks so far and no attack runs; returns the picks.
    static List<int> Picks(Func<bool> attacking, Func<int> current, Func<List<int>, bool> done, float seconds)
    {
        var picks = new List<int>();
        // The frame budget is seconds / 0.02, so 40 s allows 2000 frames. The loop stops early
        // once done holds and no attack runs; running out of frames leaves the assert below to
        // fail.
        for (int f = 0; f < seconds / 0.02f && (!done(picks) || attacking()); f++)
        {
            // A pick is recorded only on the frame where attacking turns from false to true,
            // reading current then, so each attack start counts once however long it lasts.
            bool was = attacking();
            Host.Frame();
            if (attacking() && !was) picks.Add(current());
        }
        Assert.True(done(picks) && !attacking());
        return picks;
    }

    /// <summary>
    /// Stops once count different attacks have been seen. Repeats among the picks made before that
    /// are allowed.
    /// </summary>
    static List<int> Attacks(Func<bool> attacking, Func<int> current, int count, float seconds)
        => Picks(attacking, current, p => p.Distinct().Count() == count, seconds);

    // Weapon hits, one per frame, until the boss is gone.
    static void Kill(Component boss)
    {
        // One BurgerNade-tagged object is reused for every hit.
        var nade = Make("Nade", tag: "BurgerNade");
        // Touches happen only while the boss's collider is enabled, for up to 3000 frames; the
        // loop ends as soon as boss reads as null after its object is destroyed.
        for (int f = 0; f < 3000 && boss != null; f++)
        {
            if (boss.GetComponent<Collider2D>().enabled) Touch(boss.gameObject, nade);
            Host.Frame();
        }
        Assert.True(boss == null);
    }

    /// <summary>
    /// Passes only if the world map was the sole scene requested, is now active, and the given
    /// completion key in PlayerPrefs is 1.
    /// </summary>
    static void AssertWon(string key)
    {
        Assert.Equal(new[] { "Scenes/Adventure/World Map" }, SceneManager.requested);
        Assert.Equal("World Map", SceneManager.GetActiveScene().name);
        Assert.Equal(1, PlayerPrefs.GetInt(key));
    }

    [Fact]
    public void Watson_IntroAttacksHitsKillLoadWorldMap()
    {
        var core = Watson();
        // After 16 s the intro still holds the player's control and the boss has come down from y
        // 20 to 9; 1.3 s later the fight is on.
        Host.Run(16f);
        Assert.False(Movement.haveControl);
        Assert.Equal(9f, core.transform.position.y);
        Assert.Null(GameObject.Find("/Scenery/House"));
        Host.Run(1.3f);
        Assert.True(Watson_core.bossIntro && Movement.haveControl && Config.WeaponActivated && core.coreEnabled);

        Attacks(() => Watson_core.isAttacking, () => core.currentAction, 3, 40);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<ExplodingHouse>());
        Assert.All(GameObject.Find("/YarnContainer").GetComponentsInChildren<AudioSource>(), a => Assert.Single(a.played));

        Touch(core.gameObject, Make("Nade", tag: "BurgerNade"));
        Host.Frame();
        // One nade costs 4 HP: 150 down to 146.
        Assert.Equal(146, Watson_core.bossHP);
        Kill(core);
        Assert.True(core.KilledBoss.activeSelf);
        // The kill removes every exploding house and the whole yarn container.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<ExplodingHouse>());
        Assert.Null(GameObject.Find("/YarnContainer"));
        // About 11 s after the kill the world map has loaded.
        Host.Run(11f);
        AssertWon("boss1_completed");
    }

    [Fact]
    public void Nanofive_IntroAttacksHitsKillLoadWorldMap()
    {
        var core = Nanofive();
        // The Nanofive intro keeps control for at least 9.5 s and brings the boss down to y 8; 0.7
        // s more starts the fight.
        Host.Run(9.5f);
        Assert.False(Movement.haveControl);
        Assert.Equal(8f, core.transform.position.y);
        Host.Run(0.7f);
        Assert.True(Nanofive_core.bossIntro && Movement.haveControl && core.coreEnabled);

        Attacks(() => Nanofive_core.isAttacking, () => core.currentAction, 5, 90);
        Assert.Equal(9.5f, GameObject.Find("/Saw").transform.position.x);

        Touch(core.gameObject, Make("Nade", tag: "BurgerNade"));
        Host.Frame();
        // A nade costs 4 here too: 220 down to 216.
        Assert.Equal(216, Nanofive_core.bossHP);
        Kill(core);
        Assert.True(core.KilledBoss.activeSelf);
        Assert.Null(GameObject.Find("/Flash"));
        Assert.Null(GameObject.Find("/QuickDash_hitbox"));
        Assert.False(GameObject.Find("/Saw2/Blade").GetComponent<CircleCollider2D>().enabled);
        Assert.False(GameObject.Find("/Scenery/Spîke/Square (1)").GetComponent<BoxCollider2D>().enabled);
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<_GazTorch>());
        Host.Run(15f);
        AssertWon("boss2_completed");
    }

    [Fact]
    public void Cindzy_IntroAttacksHitsKillLoadWorldMap()
    {
        var core = Cindzy();
        Host.Run(7f);
        Assert.False(Movement.haveControl);
        // The boss faces flipped during the intro; afterwards its sprite is null and its own box
        // collider is off.
        Assert.True(core.cindzy_sr.flipX);
        Host.Run(0.7f);
        Assert.True(Cindzy_core.bossIntro && Movement.haveControl && core.coreEnabled);
        Assert.Null(core.cindzy_sr.sprite);
        Assert.False(core.GetComponent<BoxCollider2D>().enabled);

        Attacks(() => Cindzy_core.isAttacking, () => core.currentAction, 8, 150);
        // No partner is left once all eight attacks have run.
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<_SubCore>());

        // Half a second passes before the hit.
        Host.Run(0.5f);
        Touch(core.gameObject, Make("Nade", tag: "BurgerNade"));
        Host.Frame();
        Assert.Equal(216, Cindzy_core.bossHP);
        Kill(core);
        Assert.True(core.KilledBoss.activeSelf);
        Assert.False(GameObject.Find("/Scenery/Saw4/Blade").GetComponent<CircleCollider2D>().enabled);
        Host.Run(3f);
        // Three seconds after the kill, no root object named Wall or Fan remains.
        Assert.DoesNotContain(SceneManager.GetActiveScene().GetRootGameObjects(), g => g.name.StartsWith("Wall") || g.name.StartsWith("Fan"));
        Host.Run(8f);
        AssertWon("boss3_completed");
    }

    [Fact]
    public void Kill_WithAnOptionalSawMissing_StillEndsTheFight()
    {
        // The intros count as seen, so the fights start at once and Kill can hit right away.
        Nanofive_core.bossIntro = Cindzy_core.bossIntro = true;
        foreach (Func<MonoBehaviour> boss in new Func<MonoBehaviour>[] { Cindzy, Nanofive })
        {
            var core = boss();
            UnityEngine.Object.Destroy(GameObject.Find("/Saw2"));
            // A frame passes so that Saw2 is gone before the kill's cleanup runs.
            Host.Frame();
            Kill(core);
            Assert.NotNull(GameObject.Find("/KilledBoss"));
            Assert.False(GameObject.Find("/Saw/Blade").GetComponent<CircleCollider2D>().enabled);
        }
    }

    [Fact]
    public void Watson_RetryAfterDeathSkipsIntroAtFullHP_DeadPlayerHitsDontCount()
    {
        var core = Watson();
        // Every load of a scene rebuilds the Watson stage and points core at the new boss, so the
        // checks after the reload read the rebuilt one.
        SceneManager.sceneLoaded += (s, m) => core = Watson();
        // 17.3 s is the 16 s intro plus the 1.3 s before the fight starts.
        Host.Run(17.3f);
        var nade = Make("Nade", tag: "BurgerNade");
        Touch(core.gameObject, nade);
        Host.Frame();
        Assert.Equal(146, Watson_core.bossHP);
        // With the player at 0 health, the second hit with the same nade must not count.
        Config.Health = 0;
        Touch(core.gameObject, nade);
        Host.Run(0.98f);
        Assert.Equal(146, Watson_core.bossHP);
        // Around a second after the death, Boss 1 is the only scene requested; one frame later HP
        // is back to 150 and the core is not yet enabled.
        Host.Run(0.04f);
        Assert.Equal(new[] { "Boss 1" }, SceneManager.requested);
        Host.Frame();
        Assert.Equal(150, Watson_core.bossHP);
        Assert.False(core.coreEnabled);
        // The retry skips the intro: 0.2 s later the boss is active at (9, 9, 0), the house is
        // already gone, and 1.2 s after that it attacks.
        Host.Run(0.2f);
        Assert.True(core.coreEnabled && Movement.haveControl);
        Assert.Equal(new Vector3(9, 9, 0), core.transform.position);
        Assert.Null(GameObject.Find("/Scenery/House"));
        Host.Run(1.2f);
        Assert.True(Watson_core.isAttacking);
    }

    [Fact]
    public void Watson_IdleShowsEachFrameOfItsCycle()
    {
        var core = Watson();
        Host.Frame();
        // The core is switched on by hand, and the fact then checks the sprite at 7.1 s, at 13.9 s
        // and at 14.1 s to see that both idle frames are shown.
        core.coreEnabled = true;
        Host.Run(7.1f);
        Assert.Same(core.idle_anim[1], core.watson_sr.sprite);
        Host.Run(6.8f);
        Assert.Same(core.idle_anim[1], core.watson_sr.sprite);
        Host.Run(0.2f);
        Assert.Same(core.idle_anim[0], core.watson_sr.sprite);
    }

    /// <summary>
    /// A shuriken and a nade in the same frame cost 6, so a shuriken costs 2 on top of the nade's
    /// 4. The spent shuriken is destroyed and the bar shrinks in proportion: at full 220, 214 HP
    /// gives 200 × 214 / 220 ≈ 194.545, compared to 3 decimal places. With protection on, a further
    /// shuriken costs nothing, survives and plays the protect sound once.
    /// </summary>
    static void AssertHits(MonoBehaviour core, Func<int> hp, Action<bool> protect, AudioSource protectAudio, int full)
    {
        Host.Frame();
        var star = Make("Star", tag: "PacaneShuriken");
        Touch(core.gameObject, star);
        Touch(core.gameObject, Make("Nade", tag: "BurgerNade"));
        Host.Frame();
        Assert.Equal(full - 6, hp());
        Assert.True(star == null);
        Assert.Equal(200f * (full - 6) / full, GameObject.Find("/BossUI/Mask/Health").GetComponent<RectTransform>().sizeDelta.x, 3);
        protect(true);
        star = Make("Star", tag: "PacaneShuriken");
        Touch(core.gameObject, star);
        Host.Frame();
        Assert.Equal(full - 6, hp());
        Assert.False(star == null);
        Assert.Single(protectAudio.played);
    }

    [Fact]
    public void Hits_OfAStepAddUp_ShurikenSpent_NoneWhileProtected_PartnersHitThrough()
    {
        // The intros count as seen, so the three bosses can be hit right after they are built.
        Watson_core.bossIntro = Nanofive_core.bossIntro = Cindzy_core.bossIntro = true;
        var watson = Watson();
        AssertHits(watson, () => Watson_core.bossHP, p => Watson_core.damageProtected = p, watson.protect_audio, 150);
        var nano = Nanofive();
        AssertHits(nano, () => Nanofive_core.bossHP, p => Nanofive_core.damageProtected = p, nano.protect_audio, 220);
        var cindzy = Cindzy();
        AssertHits(cindzy, () => Cindzy_core.bossHP, p => Cindzy_core.damageProtected = p, cindzy.protect_audio, 220);

        // A spawned partner takes hits for Cindzy: after AssertHits left 214, one shuriken brings
        // it to 212.
        var partner = UnityEngine.Object.Instantiate(cindzy.GetComponent<Cindzy_atk_Run>()._SubCore);
        Host.Frame();
        Touch(partner, Make("Star", tag: "PacaneShuriken"));
        Host.Frame();
        Assert.Equal(212, Cindzy_core.bossHP);
        Assert.Single(partner.GetComponent<_DamageCaller>().dmg_audio.played);
    }

    [Fact]
    public void Picks_NeverRepeat_NanofiveAndCindzyUseEachOnceBeforeTheyReset()
    {
        Watson_core.bossIntro = Nanofive_core.bossIntro = Cindzy_core.bossIntro = true;
        // No two picks in a row may match, and each run of bag picks, counted from the first, must
        // hold no duplicate. With bag 4, picks 0–3, 4–7 and 8–11 each name four different attacks.
        static void NoRepeat(List<int> p, int bag)
        {
            Assert.All(p.Zip(p.Skip(1)), x => Assert.NotEqual(x.First, x.Second));
            Assert.All(p.Chunk(bag), c => Assert.Equal(c.Length, c.Distinct().Count()));
        }
        var watson = Watson();
        // With bag 1 only the rule against a repeat in a row applies to Watson's picks.
        NoRepeat(Picks(() => Watson_core.isAttacking, () => watson.currentAction, p => p.Count == 10, 60), 1);
        var nano = Nanofive();
        NoRepeat(Picks(() => Nanofive_core.isAttacking, () => nano.currentAction, p => p.Count == 12, 90), 4);
        var cindzy = Cindzy();
        // Fourteen picks make two runs of 7 drawn from Cindzy's eight attacks.
        NoRepeat(Picks(() => Cindzy_core.isAttacking, () => cindzy.currentAction, p => p.Count == 14, 150), 7);
    }
}
