/*
 * Builds the arenas of the Boss 4 and Boss 5 scenes from bare objects, wires every attack script
 * through the Wire extension, and checks each boss's intro, the rotation of its seven attacks, how
 * hits are counted, what defeat removes and which scene is requested after the victory.
 * FinalBossTest holds the shared state: player from Arena, killed from Killed<T>, and prefabs,
 * which Prefab fills by name and SpawnAndAssertCleared reads, so a name can be spawned only after
 * Prefab has registered it. The bosses keep flags such as bossIntro, bossHP and isAttacking in
 * statics, so tests set them directly before building the boss or while it runs. Attacks and Seen
 * step the fight frame by frame and sample what happened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;
using XInputDotNetPure;
using Xunit;
using Obj = UnityEngine.Object;

static class FinalWiring
{
    /// <summary>
    /// Runs the setter on t and returns the same t, so a component can be added, configured and
    /// stored in one expression; unlike reflection-based wiring it sets only the fields the lambda
    /// names.
    /// </summary>
    public static T Wire<T>(this T t, Action<T> set) { set(t); return t; }
}

/// <summary>The arenas of Boss 4 (Tashiro) and Boss 5 (DarkMoony) as their scenes hold them.</summary>
public abstract class FinalBossTest : GameTest
{
    /// <summary>
    /// player is set by Arena and killed by Killed&lt;T&gt;; both must be built before the helpers
    /// that read them run.
    /// </summary>
    protected GameObject player, killed;
    /// <summary>
    /// Keyed by prefab name; registering the same name again replaces the earlier entry.
    /// </summary>
    protected readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    protected FinalBossTest(string scene) : base(scene) { }

    /// <summary>
    /// Returns n new sprites named s0 to s(n-1); tests that need a specific frame compare by
    /// reference, as with moveset[4].
    /// </summary>
    protected static Sprite[] S(int n) => Enumerable.Range(0, n).Select(i => new Sprite("s" + i)).ToArray();
    /// <summary>
    /// transform.Find takes a slash-separated path; when nothing matches, reading gameObject
    /// throws.
    /// </summary>
    protected static GameObject Child(GameObject go, string path) => go.transform.Find(path).gameObject;
    /// <summary>
    /// Each call adds a new AudioSource, so several sound fields on one object get separate sources
    /// and their played counts stay apart.
    /// </summary>
    protected static AudioSource Src(GameObject go) => go.AddComponent<AudioSource>();
    protected static GameObject Off(GameObject go) { go.SetActive(false); return go; }

    protected GameObject Prefab(string name, params string[] children)
    {
        // Every prefab and each named child gets a SpriteRenderer, since the attack scripts
        // animate them by swapping sprites.
        var p = prefabs[name] = Host.Prefab(name);
        p.AddComponent<SpriteRenderer>();
        foreach (var c in children) Make(c, p).AddComponent<SpriteRenderer>();
        return p;
    }

    /// <summary>
    /// The player stands at (0, 7) without gravity; the camera sits under the player's parent,
    /// which later lookups reach as /Character/Main Camera, and the Flash and LightningWall objects
    /// exist so defeat can be checked to remove them.
    /// </summary>
    protected void Arena()
    {
        player = Player(new Vector3(0, 7, 0));
        player.GetComponent<Rigidbody2D>().gravityScale = 0;
        var cam = Make("Main Camera", player.transform.parent.gameObject);
        cam.AddComponent<CameraFollow>();
        Make("Component", cam).AddComponent<PixelPerfectCamera>();
        Make("TransitionTo", Globals().gameObject).AddComponent<SpriteRenderer>();
        Make("Flash").AddComponent<SpriteRenderer>();
        Make("LightningWall", new Vector3(0, 18.5f, 0));
    }

    protected static GameObject Boss(string name)
    {
        // Bosses start at (9, 20); Tashiro's intro is expected to bring it down to y 8.
        var b = Make(name, new Vector3(9, 20, 0));
        b.AddComponent<SpriteRenderer>(); b.AddComponent<Animator>(); Src(b); b.AddComponent<BoxCollider2D>();
        return b;
    }

    protected static GameObject Ui()
    {
        var ui = Make("BossUI");
        // The health bar is BossUI/Mask/Health, and its width is checked as 200 × HP / 220; the UI
        // starts inactive.
        Make("Health", Make("Mask", ui)).AddComponent<RectTransform>();
        return Off(ui);
    }

    /// <summary>
    /// The defeat object is kinematic and starts inactive; wire receives both the new component and
    /// the object so its sound sources can be added there. Defeat is expected to activate it at the
    /// boss's last position.
    /// </summary>
    protected GameObject Killed<T>(Action<T, GameObject> wire) where T : MonoBehaviour
    {
        killed = Make("KilledBoss");
        killed.AddComponent<SpriteRenderer>();
        killed.AddComponent<Rigidbody2D>().isKinematic = true;
        wire(killed.AddComponent<T>(), killed);
        return Off(killed);
    }

    protected GameObject SubCore() { var p = Prefab("SubCore", "Name"); p.AddComponent<_SubCore>(); return p; }
    protected GameObject Beam() { var p = Prefab("Beam"); p.AddComponent<_Beam>(); return p; }

    /// <summary>Steps the fight until each of count attacks has started and cleared the flag; the attacks ended, in order.</summary>
    protected static List<int> Attacks(Func<bool> attacking, Func<int> current, int count, float seconds)
    {
        // cur is captured on the frame attacking turns on and added to ended on the frame it turns
        // off, so ended lists each finished attack in order, repeats included. The loop allows
        // seconds / 0.02 frames, 150 s giving 7500, and stops early once count different attacks
        // have ended.
        var ended = new List<int>();
        bool was = false; int cur = -1;
        for (int f = 0; f < seconds / 0.02f && ended.Distinct().Count() < count; f++)
        {
            Host.Frame();
            if (attacking() && !was) cur = current();
            if (!attacking() && was) ended.Add(cur);
            was = attacking();
        }
        return ended;
    }

    /// <summary>The T objects alive at some frame within the next seconds.</summary>
    protected static HashSet<T> Seen<T>(float seconds) where T : Obj
    {
        // Taking the union at every frame counts each object that existed at any sampled frame, so
        // short-lived projectiles are counted even after they are destroyed; 10 s gives 500
        // frames.
        var seen = new HashSet<T>();
        for (int f = 0; f < seconds / 0.02f; f++) { Host.Frame(); seen.UnionWith(Obj.FindObjectsOfType<T>()); }
        return seen;
    }

    protected static void HitUntilDead(GameObject boss, Func<int> hp)
    {
        // One grenade is reused for every hit, since grenade hits leave it in place; the loop runs
        // until hp() is at most 0.
        var nade = Make("Nade", tag: "BurgerNade");
        while (hp() > 0) { Touch(boss, nade); Host.Frame(); }
    }

    /// <summary>
    /// One shuriken hit, then the expected HP and whether the shuriken was consumed are both
    /// checked after a single frame.
    /// </summary>
    protected static void Shuriken(GameObject boss, Func<int> hp, int expected, bool destroyed)
    {
        var shuriken = Make("Shuriken", tag: "PacaneShuriken");
        Touch(boss, shuriken);
        Host.Frame();
        Assert.Equal(expected, hp());
        Assert.Equal(destroyed, shuriken == null);
    }

    protected void SpawnAndAssertCleared(string[] names, Transform boss, Action kill)
    {
        // Each listed prefab is copied once and the copies must still exist 0.3 s later, so their
        // removal can only come from the defeat.
        foreach (var n in names) Obj.Instantiate(prefabs[n]);
        Host.Run(0.3f);
        Assert.All(names, n => Assert.NotNull(GameObject.Find(n + "(Clone)")));
        // The boss position is recorded before kill runs; one frame later every copy must be gone
        // and the defeat object active at that position, with the root LightningWall and
        // QuickDash_line removed.
        var at = boss.position;
        kill();
        Host.Frame();
        Assert.All(names, n => Assert.Null(GameObject.Find(n + "(Clone)")));
        Assert.True(killed.activeSelf);
        Assert.Equal(at, killed.transform.position);
        Assert.Null(GameObject.Find("/LightningWall"));
        Assert.Null(GameObject.Find("/QuickDash_line"));
    }
}

public class TashiroTests : FinalBossTest
{
    /// <summary>
    /// Builds against the Boss 4 scene.
    /// </summary>
    public TashiroTests() : base("Boss 4") { }

    GameObject Hand()
    {
        var hand = Prefab("MasterHand", "Hand");
        // The hand's crack sprite is named "crack", which the slam test reads back from the Hand
        // child.
        hand.AddComponent<_MasterHand>().Wire(h => { h.anim = S(3); h.bang = Src(hand); h.handCrack = new Sprite("crack"); });
        return hand;
    }

    Tashiro_core Tashiro()
    {
        Arena();
        var scenery = Make("Scenery");
        // Two saws sit at the root and two under Scenery, each with a Blade collider; defeat must
        // disable all four.
        foreach (var s in new[] { Make("Saw"), Make("Saw2"), Make("Saw3", scenery), Make("Saw4", scenery) })
            Make("Blade", s).AddComponent<CircleCollider2D>();
        var boss = Boss("Tashiro");
        Make("Sword", boss);
        var tele = Prefab("Teleport");

        var bomb = Prefab("Bomb", "Explosion");
        bomb.AddComponent<BoxCollider2D>();
        // Both the bomb's explosion and the kill sword's paths start inactive, for the attack
        // scripts to switch on.
        Off(Child(bomb, "Explosion")).AddComponent<BoxCollider2D>();
        bomb.AddComponent<_BombFest>().Wire(b => { b.anim = S(2); b.boomAnim = S(16); b.explosion = Child(bomb, "Explosion"); });

        var sword = Prefab("KillSword", "boute", "manche", "stick");
        var paths = Enumerable.Range(0, 2).Select(i =>
        {
            var path = Make("Path" + i, sword);
            foreach (var k in new[] { "InstaKill", "InstaKill2" })
            {
                var kill = Make(k, path);
                kill.AddComponent<SpriteRenderer>(); kill.AddComponent<BoxCollider2D>(); kill.AddComponent<InstaKill>();
            }
            return Off(path);
        }).ToArray();
        sword.AddComponent<_KillSword>().Wire(k => { k.paths = paths; k.sfx = Src(sword); });

        var hand = Hand();
        Prefab("Minion").AddComponent<_Minions>();
        Prefab("SpiralSaw").AddComponent<_SpiralSaw>();
        Prefab("Projectile").AddComponent<_Projectile>();
        var fade = Off(Make("TilemapFade")); fade.AddComponent<TilemapRenderer>();
        var script = Off(Make("TilemapScript"));

        // The array order defines the action numbers read back through currentAction: 0 BombFest,
        // 1 Friends, 2 KillSword, 3 MasterHand, 4 Minions, 5 Run, 6 SpiralSaw.
        MonoBehaviour[] attacks =
        {
            boss.AddComponent<Tashiro_atk_BombFest>().Wire(a => a.Bomb = bomb),
            boss.AddComponent<Tashiro_atk_Friends>().Wire(a => { a.anim = S(5); a.namePlate = S(5); a.BeamPrefab = Beam(); a.ProjectilePrefab = prefabs["Projectile"]; a.TeleportPrefab = tele; a._SubCore = SubCore(); }),
            boss.AddComponent<Tashiro_atk_KillSword>().Wire(a => { a.anim = S(1); a._KillSword = sword; }),
            boss.AddComponent<Tashiro_atk_MasterHand>().Wire(a => { a.TeleportPrefab = tele; a._MasterHand = hand; }),
            boss.AddComponent<Tashiro_atk_Minions>().Wire(a => { a.TeleportPrefab = tele; a._Minion = prefabs["Minion"]; a.TilemapFade = fade; a.TilemapScript = script; }),
            boss.AddComponent<Tashiro_atk_Run>().Wire(a => { a.anim = S(1); a.line = Off(Make("QuickDash_line")); a.hitbox = Off(Make("QuickDash_hitbox")); a.flash = GameObject.Find("/Flash"); a.slash = Src(boss); }),
            boss.AddComponent<Tashiro_atk_SpiralSaw>().Wire(a => { a.slash = Src(boss); a.Saw = prefabs["SpiralSaw"]; }),
        };
        Killed<_TashiroKilled>((k, go) => { k.pouet = Src(go); k.kirbymusic = Src(go); k.herewego = Src(go); });

        return boss.AddComponent<Tashiro_core>().Wire(c =>
        {
            c.attackList = attacks; c.tashiro_sr = boss.GetComponent<SpriteRenderer>(); c.protect_audio = Src(boss);
            c.UIcontainer = Ui(); c.TeleportPrefab = tele; c.TilemapFade = fade; c.TilemapScript = script; c.KilledBoss = killed;
        });
    }

    [Fact]
    public void Tashiro_IntroEveryAttackHitsKillAndWorldMap()
    {
        // With bossIntro not set, the intro plays: after 2 s the player has no control and the
        // boss has come down to y 8; by 6.3 s the intro flag, control and weapons are all on.
        var core = Tashiro();
        Host.Run(2f);
        Assert.False(Movement.haveControl);
        Assert.Equal(8f, core.transform.position.y, 3);
        Host.Run(4.3f);
        Assert.True(Tashiro_core.bossIntro && Movement.haveControl && Config.WeaponActivated);

        // A fixed seed makes the attack order repeatable. All seven attacks must finish within 150
        // s, and no attack may follow itself.
        UnityEngine.Random.InitState(1);
        var ended = Attacks(() => Tashiro_core.isAttacking, () => core.currentAction, 7, 150f);
        Assert.Equal(Enumerable.Range(0, 7), ended.Distinct().OrderBy(i => i));
        Assert.All(ended.Zip(ended.Skip(1)), p => Assert.NotEqual(p.First, p.Second));

        // A shuriken takes HP from 220 to 218 and shrinks the bar to 200 × 218 / 220, about
        // 198.18.
        Shuriken(core.gameObject, () => Tashiro_core.bossHP, 218, true);
        Assert.Equal(200 * 218 / 220f, core.UIcontainer.transform.Find("Mask/Health").GetComponent<RectTransform>().sizeDelta.x, 3);
        // After the killing hit, one frame destroys the boss, shows the defeat object, disables
        // the saw blades and stores boss4_completed; 11 s later the world map has been requested
        // with all three defeat sounds playing.
        HitUntilDead(core.gameObject, () => Tashiro_core.bossHP);
        Host.Frame();
        Assert.True(core == null && killed.activeSelf);
        Assert.False(GameObject.Find("/Scenery/Saw4/Blade").GetComponent<CircleCollider2D>().enabled);
        Assert.Equal(1, PlayerPrefs.GetInt("boss4_completed"));
        var k = killed.GetComponent<_TashiroKilled>();
        Host.Run(11f);
        Assert.Equal(new[] { "Scenes/Adventure/World Map" }, SceneManager.requested);
        Assert.True(k.pouet.isPlaying && k.kirbymusic.isPlaying && k.herewego.isPlaying);
    }

    [Fact]
    public void Tashiro_RetryFightsAtOnce_ProtectedHitsBounce_HitsWaitForALivingPlayer()
    {
        // Presetting bossIntro skips the intro: on the first frame the boss is already at (9, 8)
        // with the player in control, and it is attacking within 0.5 s.
        Tashiro_core.bossIntro = true;
        var core = Tashiro();
        Host.Frame();
        Assert.Equal(new Vector3(9, 8, 0), core.transform.position);
        Assert.True(Movement.haveControl);
        Host.Run(0.5f);
        Assert.True(Tashiro_core.isAttacking);

        // While protected a hit neither lowers HP nor consumes the shuriken, and plays the protect
        // sound once.
        Tashiro_core.damageProtected = true;
        Shuriken(core.gameObject, () => Tashiro_core.bossHP, 220, false);
        Assert.Single(core.protect_audio.played);
        Tashiro_core.damageProtected = false;
        // With the player at 0 health the shuriken is consumed but HP stays 220; once health is
        // back, the next frame applies the deferred hit and HP drops to 218.
        Config.Health = 0;
        Shuriken(core.gameObject, () => Tashiro_core.bossHP, 220, true);
        Config.Health = 3;
        Host.Frame();
        Assert.Equal(218, Tashiro_core.bossHP);
    }

    [Fact]
    public void Tashiro_DefeatRemovesWhatTheAttacksSpawned()
    {
        Tashiro_core.bossIntro = true;
        var core = Tashiro();
        // Setting bossHP to 0 is the kill; besides the spawned copies, all four saw blades must
        // lose their colliders and /Flash must be gone.
        SpawnAndAssertCleared(new[] { "Bomb", "KillSword", "MasterHand", "Minion", "SpiralSaw", "Projectile", "Beam" }, core.transform, () => Tashiro_core.bossHP = 0);
        Assert.All(new[] { "/Saw/Blade", "/Saw2/Blade", "/Scenery/Saw3/Blade", "/Scenery/Saw4/Blade" },
            b => Assert.False(GameObject.Find(b).GetComponent<CircleCollider2D>().enabled));
        Assert.Null(GameObject.Find("/Flash"));
    }

    [Fact]
    public void Tashiro_MasterHandTracksThePlayerWithinTheArenaAndSlamsWithAShake()
    {
        // Only the arena is built; the hand is copied at (0, 23) while the player stands far right
        // at x 20.
        Arena();
        var cam = GameObject.Find("/Character/Main Camera").transform;
        player.transform.position = new Vector3(20, 7, 0);
        var hand = Obj.Instantiate(Hand(), new Vector3(0, 23, 0), Quaternion.identity);
        Host.Run(2.6f);
        // After 2.6 s the hand hovers at (7.1, 13) rather than above the player, and the camera
        // sits at the player plus CameraFollow.offset.
        Assert.Equal(new Vector3(7.1f, 13, 0), hand.transform.position);
        Assert.Equal(player.transform.position + CameraFollow.offset, cam.position);
        // 0.12 s later the slam has landed at y 8.18 with the crack sprite, full left-motor rumble
        // and the camera displaced from its follow point; the rumble stops within 0.3 s and the
        // hand is destroyed 2.8 s after that.
        Host.Run(0.12f);
        Assert.Equal(8.18f, hand.transform.position.y, 3);
        Assert.Equal("crack", hand.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(1f, GamePad.LeftMotor(PlayerIndex.One));
        Assert.NotEqual(player.transform.position + CameraFollow.offset, cam.position);
        Host.Run(0.3f);
        Assert.Equal(0f, GamePad.LeftMotor(PlayerIndex.One));
        Host.Run(2.8f);
        Assert.True(hand == null);
    }
}

public class DarkMoonyTests : FinalBossTest
{
    /// <summary>
    /// Builds against the Boss 5 scene.
    /// </summary>
    public DarkMoonyTests() : base("Boss 5") { }

    GameObject chase;

    DarkMoony_core DarkMoony()
    {
        Arena();
        Make("Wall1"); Make("Wall2");
        var boss = Boss("Boss5");
        // The boss starts with its collider off and scale zero; the intro is expected to enable
        // the collider, and a preset bossIntro enables it at once.
        boss.GetComponent<BoxCollider2D>().enabled = false;
        boss.transform.localScale = Vector3.zero;
        Make("Particles", Make("Sword", boss)).AddComponent<ParticleSystem>();
        var tele = Prefab("Teleport");

        // The chasing DarkMoony is a separate object from the boss core, starting at (-9, 7) with
        // two floors at y 5 and a Laser prefab for its shots.
        chase = Make("DarkMoony", new Vector3(-9, 7, 0));
        chase.AddComponent<SpriteRenderer>();
        Prefab("Laser").AddComponent<_Beamz>();
        chase.AddComponent<DarkMoony>().Wire(d =>
        {
            d.floors = new[] { Make("Floor0", new Vector3(0, 5, 0)), Make("Floor1", new Vector3(4, 5, 0)) };
            d.chargeCircle = Make("Charge", chase); d.chargeCircle.AddComponent<SpriteRenderer>();
            d.laser = prefabs["Laser"]; d.moveset = S(5); d.sfx = Src(chase);
        });

        var projectile = Prefab("Projectilez", "Ball", "Static");
        projectile.AddComponent<_Projectilez>().Wire(p => { p.Ball = Child(projectile, "Ball"); p.Static = Child(projectile, "Static"); p.BallAnim = S(6); p.StaticAnim = S(5); });

        var bang = Prefab("BigBang", "Cast", "Explosion", "Left", "Right");
        Child(bang, "Cast").AddComponent<ParticleSystem>();
        foreach (var e in new[] { "Explosion", "Left", "Right" }) Off(Child(bang, e)).AddComponent<BoxCollider2D>();
        bang.AddComponent<_BigBangz>().Wire(b =>
        {
            b.Cast = Child(bang, "Cast"); b.Explosion = Child(bang, "Explosion"); b.ExplosionSideLeft = Child(bang, "Left"); b.ExplosionSideRight = Child(bang, "Right");
            b.Explosion_sfx = Src(bang); b.CastON_sfx = Src(bang); b.CastOFF_sfx = Src(bang); b.lightAnim = S(2); b.explosionAnim = S(12);
        });

        var fan = Prefab("Fan");
        foreach (var side in new[] { "PushTopRight", "PushTopLeft" }) Off(Make(side, fan)).AddComponent<AreaEffector2D>();
        fan.AddComponent<_PlasmaFan>().Wire(f => { f.anim = S(8); f.animLoop = S(7); f.PushTopRight = Child(fan, "PushTopRight"); f.PushTopLeft = Child(fan, "PushTopLeft"); });

        Prefab("FireZ").AddComponent<_PlasmaBallFirez>().anim = S(3);
        Prefab("Fire").AddComponent<_PlasmaShootFire>().anim = S(3);
        var ballZ = Shot<_PlasmaBallz>("PlasmaBallz").Wire(b => { b.Fire = prefabs["FireZ"]; b.sfx_charge = Src(b.gameObject); b.sfx_shock = Src(b.gameObject); b.sfx_wave = Src(b.gameObject); b.BallAnim = S(6); b.StaticAnim = S(5); });
        var shot = Shot<_PlasmaShoot>("PlasmaShoot").Wire(b => { b.Fire = prefabs["Fire"]; b.sfx_charge = Src(b.gameObject); b.sfx_shock = Src(b.gameObject); b.sfx_wave = Src(b.gameObject); b.BallAnim = S(6); b.StaticAnim = S(5); });
        var forced = Shot<_PlasmaShootSideForced>("PlasmaSide", "Ball2").Wire(b => { b.Ball2 = Child(b.gameObject, "Ball2"); b.Fire = prefabs["Fire"]; b.sfx_charge = Src(b.gameObject); b.sfx_shock = Src(b.gameObject); b.sfx_wave = Src(b.gameObject); b.BallAnim = S(6); b.StaticAnim = S(5); });

        // The array order defines the action numbers: 0 Clone, 1 Explosion, 2 PlasmaFan, 3
        // PlasmaPull, 4 PlasmaShoot, 5 PlasmaShootSideForced, 6 Run; the HP-scaling test indexes 2
        // and 4 directly.
        MonoBehaviour[] attacks =
        {
            boss.AddComponent<DarkMoony_atk_Clone>().Wire(a => { a.anim = S(1); a.BeamPrefab = Beam(); a.ProjectilePrefab = projectile; a.TeleportPrefab = tele; a._SubCore = SubCore(); }),
            boss.AddComponent<DarkMoony_atk_Explosion>().Wire(a => { a.anim = S(3); a.BigBang = bang; a.WalkAnim = S(6); a.jump_sfx = Src(boss); a.sfx_explosion = Src(boss); }),
            boss.AddComponent<DarkMoony_atk_PlasmaFan>().Wire(a => { a.anim = S(1); a._Fan = fan; a._Projectile = ballZ.gameObject; }),
            boss.AddComponent<DarkMoony_atk_PlasmaPull>().Wire(a => { a.anim = S(3); a.plasma = Prefab("Plasma", "Ball"); a.sfx = Src(boss); a.jump_sfx = Src(boss); a.WalkAnim = S(6); a.sfx_bzz = new AudioClip("bzz"); a.sfx_brreshshshhhhh = new AudioClip("brr"); }),
            boss.AddComponent<DarkMoony_atk_PlasmaShoot>().Wire(a => { a.anim = S(2); a.PlasmaBall = shot.gameObject; }),
            boss.AddComponent<DarkMoony_atk_PlasmaShootSideForced>().Wire(a => { a.anim = S(2); a.sfx_die = Src(boss); a.PlasmaBall = forced.gameObject; a.TeleportPrefab = tele; a.ClonePrefab = Prefab("Clone", "Name"); }),
            boss.AddComponent<DarkMoony_atk_Run>().Wire(a => { a.anim = S(1); a.line = Off(Make("QuickDash_line")); a.hitbox = Off(Make("QuickDash_hitbox")); a.flash = GameObject.Find("/Flash"); a.slash = Src(boss); }),
        };

        // The canvas images, the Globals volume with a 0.4 vignette and the two walls exist for
        // the boss scripts to find; a preset intro is expected to remove Wall1.
        var canvas = Make("Canvas");
        foreach (var n in new[] { "Life", "WeaponUnlocked2", "Timer_3", "Timer_2", "Timer_1", "Timer" }) Make(n, canvas).AddComponent<Image>();
        var profile = ScriptableObject.CreateInstance<VolumeProfile>();
        profile.components.Add(ScriptableObject.CreateInstance<Vignette>().Wire(v => v.intensity.value = 0.4f));
        Make("Post-Processing", GameObject.Find("/Globals")).AddComponent<Volume>().profile = profile;
        Killed<_DarkMoonyKilled>((k, go) => { k.chialage = Src(go); k.kirbymusic = Src(go); k.herewego = Src(go); });

        return boss.AddComponent<DarkMoony_core>().Wire(c =>
        {
            c.attackList = attacks; c.darkmoony_sr = boss.GetComponent<SpriteRenderer>(); c.protect_audio = Src(boss); c.sfx_laugh = Src(boss);
            c.UIcontainer = Ui(); c.TeleportPrefab = tele; c.KilledBoss = killed;
        });
    }

    /// <summary>A plasma shot prefab: Ball and Static lights, its script wired to them.</summary>
    T Shot<T>(string name, params string[] more) where T : MonoBehaviour
    {
        // Ball and Static always come first, so any extra child names follow them. Ball and Static
        // are set by reflection because T differs per shot type; GetField finds public fields only
        // and fails if either is absent.
        var p = Prefab(name, new[] { "Ball", "Static" }.Concat(more).ToArray());
        foreach (var c in new[] { "Ball", "Static" }) Child(p, c).AddComponent<Light2D>();
        var t = p.AddComponent<T>();
        typeof(T).GetField("Ball").SetValue(t, Child(p, "Ball"));
        typeof(T).GetField("Static").SetValue(t, Child(p, "Static"));
        return t;
    }

    [Fact]
    public void DarkMoony_ChaseIntroEveryAttackHitsKillAndFinalWorldMap()
    {
        // Without a preset intro the chase runs first: at 13 s the player has control, the intro
        // flag is still off and the chaser has fired two lasers. Within 9.6 s more the boss is
        // active with its collider on, one laugh and Config.Timer at 600.
        var core = DarkMoony();
        Host.Run(13f);
        Assert.True(Movement.haveControl);
        Assert.False(DarkMoony_core.bossIntro);
        Assert.Equal(2, Obj.FindObjectsOfType<_Beamz>().Length);
        Host.Run(9.6f);
        Assert.True(DarkMoony_core.bossIntro && core.GetComponent<BoxCollider2D>().enabled);
        Assert.Single(core.sfx_laugh.played);
        Assert.Equal(600f, GameObject.Find("/Globals").GetComponent<Config>().Timer);

        // Seed 5 makes the order repeatable; all seven attacks must finish within 150 s and leave
        // at least one _Projectilez behind.
        UnityEngine.Random.InitState(5);
        var ended = Attacks(() => DarkMoony_core.isAttacking, () => core.currentAction, 7, 150f);
        Assert.Equal(Enumerable.Range(0, 7), ended.Distinct().OrderBy(i => i));
        Assert.NotEmpty(Obj.FindObjectsOfType<_Projectilez>());

        // A shuriken takes HP from 240 to 238. After the killing hit, one frame removes the boss
        // and every _Projectilez, shows the defeat object and stores boss5_completed; 11.5 s later
        // the final world map has been requested.
        Shuriken(core.gameObject, () => DarkMoony_core.bossHP, 238, true);
        HitUntilDead(core.gameObject, () => DarkMoony_core.bossHP);
        Host.Frame();
        Assert.True(core == null && killed.activeSelf);
        Assert.Empty(Obj.FindObjectsOfType<_Projectilez>());
        Assert.Equal(1, PlayerPrefs.GetInt("boss5_completed"));
        var k = killed.GetComponent<_DarkMoonyKilled>();
        Host.Run(11.5f);
        Assert.Equal(new[] { "Scenes/Adventure/World Map FIN" }, SceneManager.requested);
        Assert.True(k.chialage.isPlaying);
    }

    [Fact]
    public void DarkMoony_RetryFightsAtOnceAndTheFirstPickIsNeverAttackZeroOrSix()
    {
        var firsts = new HashSet<int>();
        // Each seed starts from a fresh Boss 5 scene with the intro preset. The boss appears at
        // (9, 7.75) with its collider on, Wall1 removed and the player in control, and it is
        // attacking within 0.5 s.
        for (int seed = 1; seed <= 20; seed++)
        {
            Host.Reset("Boss 5");
            UnityEngine.Random.InitState(seed);
            DarkMoony_core.bossIntro = true;
            var core = DarkMoony();
            Host.Frame();
            Assert.Equal(new Vector3(9, 7.75f, 0), core.transform.position);
            Assert.True(core.GetComponent<BoxCollider2D>().enabled && Movement.haveControl);
            Assert.Null(GameObject.Find("Wall1"));
            Host.Run(0.5f);
            Assert.True(DarkMoony_core.isAttacking);
            firsts.Add(core.currentAction);
        }
        // Across the 20 seeds the first attack must cover exactly 1 to 5: Clone and Run never open
        // the fight, and each of the others opens at least once.
        Assert.Equal(new[] { 1, 2, 3, 4, 5 }, firsts.OrderBy(i => i));
    }

    [Fact]
    public void DarkMoony_DefeatRemovesWhatTheAttacksSpawned()
    {
        DarkMoony_core.bossIntro = true;
        var core = DarkMoony();
        // Explosion is registered only here, so it can be spawned and checked for removal
        // alongside the attack prefabs.
        var ex = Prefab("Explosion", "Boom");
        Child(ex, "Boom").AddComponent<BoxCollider2D>();
        ex.AddComponent<_Explosion>().Wire(e => { e.Explosion = Child(ex, "Boom"); e.Explosion_sfx = Src(ex); e.explosionAnim = S(12); });
        SpawnAndAssertCleared(new[] { "BigBang", "Fan", "PlasmaBallz", "FireZ", "PlasmaShoot", "Fire", "PlasmaSide", "Projectilez", "Beam", "Explosion" },
            core.transform, () => DarkMoony_core.bossHP = 0);
    }

    [Fact]
    public void DarkMoony_ChaseKeepsLeftOfTheCameraEasesToThePlayerAndFiresOnItsCycle()
    {
        DarkMoony();
        var d = chase.GetComponent<DarkMoony>();
        var sr = chase.GetComponent<SpriteRenderer>();
        // The player is moved to (5, 12) before any frame.
        player.transform.position = new Vector3(5, 12, 0);
        Host.Run(0.5f);
        // After 0.5 s the chaser holds at x -4 and has eased from y 7 to between 9 and 11 on its
        // way to the player's y, showing moveset[4].
        Assert.Equal(-4f, chase.transform.position.x, 3);
        Assert.InRange(chase.transform.position.y, 9f, 11f);
        Assert.Same(d.moveset[4], sr.sprite);
        // 3.6 s later it is charging with moveset[1] and one sound, and the second floor has
        // dropped to y -10.
        Host.Run(3.6f);
        Assert.True(d.isCharging);
        Assert.Same(d.moveset[1], sr.sprite);
        Assert.Single(d.sfx.played);
        Assert.Equal(-10f, d.floors[1].transform.position.y, 3);
        var y = chase.transform.position.y;
        // The player is moved down before the shot; the chaser's y must stay put while shooting,
        // with the laser one unit to its right and 0.3 below.
        player.transform.position = new Vector3(5, 2, 0);
        Host.Run(1f);
        Assert.True(d.isShooting);
        Assert.Equal(y, chase.transform.position.y);
        Assert.Equal(new Vector3(-3, y - 0.3f, 0), Obj.FindObjectOfType<_Beamz>().transform.position);
        // 0.6 s later shooting has ended and the chaser resumes easing down toward the player,
        // showing moveset[3].
        Host.Run(0.6f);
        Assert.False(d.isShooting);
        Assert.True(chase.transform.position.y < y);
        Assert.Same(d.moveset[3], sr.sprite);
    }

    [Fact]
    public void DarkMoony_ShotsAndFanProjectilesGrowAsHpDrops()
    {
        var core = DarkMoony();
        // Disabling the core keeps its own rotation from running, so only the directly invoked
        // attacks spawn shots.
        core.enabled = false;
        Host.Frame();
        MonoBehaviour fan = core.attackList[2], shoot = core.attackList[4];
        // Select is lazy, so Assert.Equal runs the cases in order, each setting bossHP before
        // invoking Execute and counting what spawns over 10 s. PlasmaShoot fires 2 shots at 240
        // and 3 at 200; PlasmaFan launches 2 balls at 151 and 3 at 150, so the fan's step lies
        // exactly at 150.
        Assert.Equal(new[] { 2, 3, 2, 3 }, new[] { (shoot, 240), (shoot, 200), (fan, 151), (fan, 150) }.Select(c =>
        {
            DarkMoony_core.bossHP = c.Item2;
            c.Item1.Invoke("Execute", 0);
            return c.Item1 == shoot ? Seen<_PlasmaShoot>(10f).Count : Seen<_PlasmaBallz>(10f).Count;
        }));
    }
}
