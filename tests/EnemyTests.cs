/*
 * Builds enemies on bare GameObjects with the components their scripts read, fills their public
 * fields by reflection, and steps them frame by frame to check damage, death, movement, attack
 * timing and that they act only while on screen. Body adds the physics and rendering components,
 * Enemy<T> adds the script and calls Wire, and Link assembles a rig whose script lives on a child
 * but reads the root's components. Visibility is driven only through Show, so any enemy that waits
 * to be seen needs Show before frames are stepped. HP is read by reflection because the field may
 * be non-public.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EnemyTests : GameTest
{
    /// <summary>
    /// Tagging the object with the weapon name and giving it a trigger collider is what lets enemy
    /// trigger handlers that compare tags treat it as that weapon.
    /// </summary>
    static GameObject Weapon(string tag)
    {
        var w = Make(tag, tag: tag);
        w.AddComponent<CircleCollider2D>().isTrigger = true;
        return w;
    }

    /// <summary>
    /// Setting isVisible and sending the message together keeps scripts that poll the renderer and
    /// scripts that react to the callbacks in agreement; seen false sends OnBecameInvisible
    /// instead.
    /// </summary>
    static void Show(GameObject go, bool seen = true)
    {
        go.GetComponent<Renderer>().isVisible = seen;
        go.SendMessage(seen ? "OnBecameVisible" : "OnBecameInvisible");
    }

    /// <summary>Fills the inspector fields: the object's own components, a sprite or clip named after each field.</summary>
    static void Wire(object c, GameObject go)
    {
        // Only public instance fields are touched. A Component field gets the first matching
        // component on go, or null when go has none. Sprite and AudioClip fields get new assets
        // named after the field, which is why later asserts compare sprite or clip names with
        // field names such as "DeadSprite". Sprite arrays always get two frames whose names start
        // with "idle". Fields of any other type, such as GameObject, keep their value and must be
        // set by hand.
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            var t = f.FieldType;
            if (typeof(Component).IsAssignableFrom(t)) f.SetValue(c, go.GetComponent(t));
            else if (t == typeof(Sprite)) f.SetValue(c, new Sprite(f.Name));
            else if (t == typeof(Sprite[])) f.SetValue(c, new[] { new Sprite("idle0"), new Sprite("idle1") });
            else if (t == typeof(AudioClip)) f.SetValue(c, new AudioClip(f.Name));
        }
    }

    /// <summary>
    /// When root is given, name and pos are ignored and everything is added to root. Zero gravity
    /// keeps the body at pos unless its script moves it. Children are named Part0, Part1 and so on,
    /// each with its own BoxCollider2D, so GetChild(0) is always Part0.
    /// </summary>
    static GameObject Body(string name, Vector3 pos, int children, GameObject root)
    {
        var go = root ?? Make(name, pos);
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
        go.AddComponent<Animator>();
        go.AddComponent<AudioSource>();
        go.AddComponent<BoxCollider2D>();
        for (int i = 0; i < children; i++) Make("Part" + i, go).AddComponent<BoxCollider2D>();
        return go;
    }

    /// <summary>
    /// The object is named after T, and Wire runs after the component is attached, so the public
    /// fields are filled from components already on the object.
    /// </summary>
    static T Enemy<T>(Vector3 pos = default, int children = 1, GameObject root = null) where T : MonoBehaviour
    {
        var go = Body(typeof(T).Name, pos, children, root);
        var e = go.AddComponent<T>();
        Wire(e, go);
        return e;
    }

    /// <summary>
    /// Public and non-public instance fields named HP are both accepted; the value is cast to int,
    /// and GetValue throws if the type has no such field because GetField returns null.
    /// </summary>
    static int HP(object e) => (int)e.GetType().GetField("HP", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(e);

    /// <summary>
    /// The order of the name array fixes the child indexes used below: 0 Hurt, 1 Core, 2 SwordExt,
    /// 3 SwordBoute, 4 RedEye, so reordering it breaks those lookups. Body with a root puts the
    /// rendering and physics components on the root, and the link script on Core is wired from the
    /// root, so its renderer and rigidbody fields point at the root's.
    /// </summary>
    static link Link(Vector3 pos)
    {
        var root = Make("Link", pos);
        Body(null, pos, 0, root);
        foreach (var n in new[] { "Hurt", "Core", "SwordExt", "SwordBoute", "RedEye" }) Make(n, root);
        var core = root.transform.GetChild(1).gameObject;
        var l = core.AddComponent<link>();
        Wire(l, root);
        // Wire leaves GameObject fields alone, so the root and both sword parts are assigned by
        // hand.
        l.link_go = root;
        l.sword_ext = root.transform.GetChild(2).gameObject;
        l.sword_boute = root.transform.GetChild(3).gameObject;
        l.sword_boute.AddComponent<SpriteRenderer>();
        // Both sword parts start inactive; the thrust tests expect the attack itself to switch
        // them on.
        l.sword_ext.SetActive(false);
        l.sword_boute.SetActive(false);
        // LinkDamage sits on the root, where weapons touch, while the HP being checked belongs to
        // the link script on Core.
        Wire(root.AddComponent<LinkDamage>(), root);
        return l;
    }

    /// <summary>
    /// Zero gravity keeps the player at the given point, so range, facing and aim checks against it
    /// stay fixed; Globals is created after the player.
    /// </summary>
    static GameObject Stand(float x, float y = 0f)
    {
        var p = Player(new Vector3(x, y, 0));
        p.GetComponent<Rigidbody2D>().gravityScale = 0f;
        Globals();
        return p;
    }

    /// <summary>
    /// Object.FindObjectsOfType returns only active objects, so destroyed or disabled instances
    /// drop out of the count.
    /// </summary>
    static T[] All<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectsOfType<T>();

    static GameObject Grenade()
    {
        // The grenade is built on the BurgerEnemy prefab: an inactive Explosion child whose
        // Light2D starts at intensity 0, so the test can see it light up, and an InstaKill child
        // the detonation is expected to remove.
        var g = Host.Prefab("BurgerEnemy");
        g.AddComponent<SpriteRenderer>();
        g.AddComponent<BoxCollider2D>();
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<AudioSource>();
        var blast = Make("Explosion", g);
        blast.SetActive(false);
        blast.AddComponent<CircleCollider2D>();
        blast.AddComponent<BurgerExplosion>();
        blast.AddComponent<UnityEngine.Rendering.Universal.Light2D>().intensity = 0f;
        Make("InstaKill", g);
        var b = g.AddComponent<BurgerEnemy>();
        Wire(b, g);
        // Explosion is a GameObject field, which Wire skips, so it is set after wiring.
        b.Explosion = blast;
        return g;
    }

    static ChompBurgerSideCheck Chomp(float x)
    {
        // ChompBurger gets two parts; the side check goes on Part0 but is wired from the parent,
        // so its rb and anim fields are the ChompBurger's. Callers reach the ChompBurger through
        // GetComponentInParent.
        var c = Enemy<ChompBurger>(new Vector3(x, 0, 0), 2);
        var side = c.transform.GetChild(0).gameObject.AddComponent<ChompBurgerSideCheck>();
        Wire(side, c.gameObject);
        return side;
    }

    static GameObject Ground()
    {
        var g = Make("Ground");
        // Only the named Ground layer counts as floor: DoomZeldaFire ignores a plain "Wall" object
        // later, and a Ground touch is what makes ChompBurger jump.
        g.layer = LayerMask.NameToLayer("Ground");
        return g;
    }

    /// <summary>
    /// For each enemy, one shuriken must remove exactly Config.Weapon_PacaneShuriken_Damage, be
    /// destroyed, and tint the sprite red unless it killed. Grenades then each remove
    /// Config.Weapon_BurgerGrenade_Damage until HP reaches zero and are never consumed. After death
    /// a dead sprite shows, a late shuriken is ignored and survives, and within 250 frames the
    /// alpha falls to 0 and the object is destroyed.
    /// </summary>
    [Fact]
    public void Enemies_LoseWeaponDamage_FlashAndDie()
    {
        Player();
        Globals();
        var slow = Enemy<Slowpoke>(children: 3);
        // Slowpoke is built with three parts and uses the first as its floor.
        slow.floor = slow.transform.GetChild(0).gameObject;
        var core = Link(Vector3.zero);
        var enemies = new MonoBehaviour[] { Enemy<burgerTime>(), Enemy<burgerTime_ad>(), Enemy<burgerTimeGrenade>(), Enemy<ChompBurger>(children: 2),
            core.GetComponentInParent<LinkDamage>(), Enemy<DoomZelda>(), Enemy<Goofy>(), slow, Enemy<Ultramar>(), Enemy<Barney>(children: 0) };
        foreach (var e in enemies)
        {
            Host.Frame();
            var go = e.gameObject;
            var sr = go.GetComponent<SpriteRenderer>();
            // Link's damage lands on the root's LinkDamage, but its HP is read from the link
            // script on Core, so owner switches to core for that one case.
            object owner = e is LinkDamage ? core : e;
            int hp = HP(owner);
            var shuriken = Weapon("PacaneShuriken");
            Touch(go, shuriken);
            Host.Frame();
            Assert.Equal(hp - Config.Weapon_PacaneShuriken_Damage, HP(owner));
            // Unity's overloaded == makes a destroyed object compare equal to null, so this checks
            // the shuriken was destroyed on impact.
            Assert.True(shuriken == null);
            // The red flash is only required when the shuriken left the enemy alive.
            Assert.True(HP(owner) <= 0 || Color.red == sr.color);

            var nade = Weapon("BurgerNade");
            // Each pass must lower HP by exactly one grenade's damage; a hit that does not land
            // fails the Equal instead of looping forever.
            while (HP(owner) > 0)
            {
                hp = HP(owner);
                Touch(go, nade);
                Host.Frame();
                Assert.Equal(hp - Config.Weapon_BurgerGrenade_Damage, HP(owner));
            }
            Assert.False(nade == null);
            Host.Frame();
            // Two names are accepted because enemies show either their DeadSprite or their
            // die_anim field on death.
            Assert.Contains(sr.sprite.name, new[] { "DeadSprite", "die_anim" });

            var late = Weapon("PacaneShuriken");
            Touch(go, late);
            Host.Frame();
            Assert.False(late == null);
            // hp is taken after the late hit, so the final Equal checks that HP no longer changes
            // at all during the fade.
            hp = HP(owner);
            float minAlpha = 1f;
            // The loop stops as soon as the object is destroyed, so the alpha is only read while
            // the renderer still exists; minAlpha keeps the lowest value seen, and the fade must
            // reach exactly 0 before the 250-frame cap.
            for (int i = 0; i < 250 && go != null; i++) { Host.Frame(); minAlpha = Math.Min(minAlpha, sr.color.a); }
            Assert.True(go == null, e.GetType().Name);
            Assert.Equal(0f, minAlpha);
            Assert.Equal(hp, HP(owner));
        }
    }

    /// <summary>
    /// The player stands at x -10, left of the spawner at the origin, so walking and running move
    /// toward negative x and no sprite flip is expected.
    /// </summary>
    [Fact]
    public void BurgerTime_WalksToPlayerAndSpawnsRunners_GrenadeThrowerLobsExplodingGrenades()
    {
        var player = Stand(-10f);
        var bt = Enemy<burgerTime>();
        // The runner prefab itself is a burgerTime_ad, but as an inactive prefab it is not found
        // by All, so the first runner counted is the spawned one.
        bt.projectile_burgertime_ad = Enemy<burgerTime_ad>(root: Host.Prefab("burgerTime_ad")).gameObject;
        Host.Frame();
        Show(bt.gameObject);
        Host.Frame();
        var runner = All<burgerTime_ad>().Single();
        // The first runner appears 0.22 below the spawner one frame after it is seen.
        Assert.Equal(new Vector3(0, -0.22f, 0), runner.transform.position);
        Show(runner.gameObject);
        // After 180 more frames there is still only one runner, moving left at 4, and the spawner
        // has walked to about -7.2, roughly 0.04 per frame; the next frame spawns the second
        // runner, which pins the spawn interval.
        Host.Frame(180);
        Assert.Single(All<burgerTime_ad>());
        Assert.Equal(-4f, runner.rb.linearVelocity.x);
        Assert.True(runner.transform.position.x < bt.transform.position.x);
        Assert.InRange(bt.transform.position.x, -7.25f, -7.15f);
        Assert.False(bt.sr.flipX);
        Host.Frame();
        Assert.Equal(2, All<burgerTime_ad>().Length);

        var thrower = Enemy<burgerTimeGrenade>(new Vector3(0, 5, 0));
        thrower.projectile = Grenade();
        Show(thrower.gameObject);
        // The grenade appears within 21 frames of the thrower being seen; hiding the thrower right
        // after keeps a second grenade from being thrown.
        Host.Frame(21);
        var g = All<BurgerEnemy>().Single();
        Show(thrower.gameObject, false);
        var rb = g.GetComponent<Rigidbody2D>();
        // The lob heads left toward the player with a horizontal speed between 6 and 14, and the
        // throw sound has played once.
        Assert.InRange(rb.linearVelocity.x, -14f, -6f);
        Assert.Single(thrower.audiosource.played);
        // The grenade is still drawn after 0.9 s and has detonated by 1.1 s: explosion on, body
        // kinematic and stopped, InstaKill child removed, sprite and collider off, left motor at
        // 0.4, light above zero and the explode clip loaded.
        Host.Run(0.9f);
        Assert.True(g.GetComponent<SpriteRenderer>().enabled);
        Host.Run(0.2f);
        Assert.True(g.Explosion.activeSelf && rb.isKinematic && g.transform.Find("InstaKill") == null);
        Assert.Equal(Vector2.zero, rb.linearVelocity);
        Assert.False(g.GetComponent<SpriteRenderer>().enabled || g.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(0.4f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
        Assert.True(g.Explosion.GetComponent<UnityEngine.Rendering.Universal.Light2D>().intensity > 0f);
        Assert.Equal("sfx_explode", g.audiosource.clip.name);
        // One explosion touch brings Config.Health to 2.
        Touch(g.Explosion, player);
        Host.Frame();
        Assert.Equal(2, Config.Health);
        // 0.3 s later the rumble has stopped and the blast collider is off; 0.6 s after that the
        // whole grenade is destroyed.
        Host.Run(0.3f);
        Assert.Equal(0f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
        Assert.False(g.Explosion.GetComponent<CircleCollider2D>().enabled);
        Host.Run(0.6f);
        Assert.True(g == null);
        Assert.Empty(All<BurgerEnemy>());
    }

    [Fact]
    public void Chomp_WakesWhenSeen_ChasesAndJumpsAtGround()
    {
        // The player is at x 10, to the right, so the chase must run at +5 with flipX set.
        Stand(10f);
        var side = Chomp(0f);
        var chomp = side.GetComponentInParent<ChompBurger>();
        var rb = chomp.GetComponent<Rigidbody2D>();
        // Before being seen the ChompBurger stays still.
        Host.Run(0.5f);
        Assert.Equal(Vector2.zero, rb.linearVelocity);
        Show(chomp.gameObject);
        // Being seen once is enough: the wake sound plays and the chase continues after it goes
        // off screen again.
        Assert.Single(chomp.audioCore.played);
        Show(chomp.gameObject, false);
        Host.Frame();
        Assert.Equal(5f, rb.linearVelocity.x);
        Assert.True(chomp.GetComponent<SpriteRenderer>().flipX);

        // A Ground touch on the side check launches a jump of (10, 21), twice the chase speed
        // sideways, swaps to JumpSprite and pauses the side animator.
        Touch(side.gameObject, Ground(), "OnTriggerStay2D");
        Assert.Equal(new Vector2(10, 21), rb.linearVelocity);
        Assert.Equal("JumpSprite", chomp.GetComponent<SpriteRenderer>().sprite.name);
        Assert.False(side.anim.enabled);
        Host.Run(0.5f);
        // Velocity is zeroed by hand so a second Ground touch during the same jump can be seen not
        // to relaunch; the jump ends within 0.1 s more, restoring the animator.
        rb.linearVelocity = Vector2.zero;
        Touch(side.gameObject, Ground(), "OnTriggerStay2D");
        Assert.Equal(0f, rb.linearVelocity.y);
        Host.Run(0.1f);
        Assert.True(side.anim.enabled && !side.currentlyJumping);
        // Three seconds on, the ChompBurger has reversed and runs at -5.
        Host.Run(3f);
        Assert.Equal(-1, chomp.direction);
        Assert.Equal(-5f, rb.linearVelocity.x);
    }

    [Fact]
    public void Link_WindsUpAndThrustsAtPlayerInRange()
    {
        // The player stands at x 3, right of Link at the origin, so no flip is expected and the
        // sword grows toward positive x.
        var player = Stand(3f);
        var l = Link(Vector3.zero);
        Host.Frame();
        Touch(l.gameObject, player, "OnTriggerStay2D");
        Host.Frame();
        // A stay contact with the player starts only the wind-up; the thrust begins by 0.5 s later
        // with both sword parts shown, the attack sprite and the throw sound.
        Assert.True(l.prepareAttack && !l.attacking);
        Assert.Equal("link_side", l.sr.sprite.name);
        Assert.False(l.sr.flipX);
        Host.Run(0.5f);
        Assert.True(l.attacking && l.sword_ext.activeSelf && l.sword_boute.activeSelf);
        Assert.Equal("link_side_b", l.sr.sprite.name);
        Assert.Equal("sfx_throw", l.audiosource.clip.name);
        Host.Frame(15);
        // Fifteen frames into the thrust the blade scale is about 6.2 and its tip sits near 6.38
        // local x.
        Assert.InRange(l.sword_ext.transform.localScale.x, 6.19f, 6.21f);
        Assert.InRange(l.sword_boute.transform.localPosition.x, 6.37f, 6.39f);
        Host.Run(1f);
        // One second later the attack has fully reset and Link shows link_bottom.
        Assert.False(l.sword_ext.activeSelf || l.attacking || l.activated || l.fnc_activated);
        Assert.Equal("link_bottom", l.sr.sprite.name);
    }

    [Fact]
    public void DoomZelda_ClosesInAndFiresAimedShots()
    {
        // DoomZelda starts at (0, 5) and the player at x 10, so closing in moves it right and
        // shots are aimed down and right.
        var player = Stand(10f);
        var fire = Host.Prefab("DoomZeldaFire");
        fire.AddComponent<Rigidbody2D>().gravityScale = 0f;
        fire.AddComponent<DoomZeldaFire>();
        var doom = Enemy<DoomZelda>(new Vector3(0, 5, 0));
        doom.Projectile = fire;
        Host.Frame();
        Show(doom.gameObject);
        // Eighty frames after being seen it has not fired but has reached about x 9.8; the 81st
        // frame fires one shot with one sound, and it is hidden at once so no second shot is
        // fired.
        Host.Frame(80);
        Assert.Empty(All<DoomZeldaFire>());
        Assert.InRange(doom.transform.position.x, 9.7f, 9.9f);
        Host.Frame();
        var shot = All<DoomZeldaFire>().Single();
        Show(doom.gameObject, false);
        Assert.Single(doom.audioDoom.played);
        // The aim is taken at the moment the shot exists; three frames later the shot's velocity
        // must point along it to within 0.0001 in the dot product and the left motor reads 0.1.
        var aim = (player.transform.position - shot.transform.position).normalized;
        Host.Frame(3);
        Assert.Equal(0.1f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
        var v = shot.GetComponent<Rigidbody2D>().linearVelocity;
        Assert.True(v.magnitude > 0f);
        Assert.InRange(Vector2.Dot(v.normalized, aim), 0.9999f, 1.0001f);
        // Within 2 s the shot is gone and the rumble it started is back to 0.
        Host.Run(2f);
        Assert.True(shot == null);
        Assert.Equal(0f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
    }

    [Fact]
    public void Goofy_HopsTowardPlayer_UltramarDashes_WhileSeen()
    {
        // The player stands at (10, 1), to the right.
        Stand(10f, 1f);
        var goofy = Enemy<Goofy>();
        Host.Frame();
        Show(goofy.gameObject);
        // About 1.1 s after being seen Goofy hops with (9, 21), sets isJumping and plays one of
        // six clips, each named after its field by Wire.
        Host.Run(1.1f);
        Assert.Equal(new Vector2(9, 21), goofy.rb.linearVelocity);
        Assert.True(goofy.anim.GetBool("isJumping"));
        Assert.Contains(goofy.sfx.clip.name, new[] { "clip_1", "clip_2", "clip_3", "clip_4", "clip_5", "clip_6" });
        // 0.3 s later the horizontal speed is 11.25, 1.25 times the launch speed; 0.9 s after that
        // it has landed, stopped and cleared isJumping.
        Host.Run(0.3f);
        Assert.Equal(11.25f, goofy.rb.linearVelocity.x);
        Host.Run(0.9f);
        Assert.Equal(Vector2.zero, goofy.rb.linearVelocity);
        Assert.False(goofy.anim.GetBool("isJumping"));

        var ultra = Enemy<Ultramar>();
        var sr = ultra.GetComponent<SpriteRenderer>();
        Host.Frame();
        Show(ultra.gameObject);
        // Ultramar waits 64 frames idle at the origin, switches to attack_anim within two more
        // frames with one sound, and after ten frames has dashed 3.2 units along a multiple of 45
        // degrees and is idle again.
        Host.Frame(64);
        Assert.Equal(Vector3.zero, ultra.transform.position);
        Assert.StartsWith("idle", sr.sprite.name);
        Host.Frame(2);
        Assert.Equal("attack_anim", sr.sprite.name);
        Assert.Single(ultra.sfx.played);
        Host.Frame(10);
        var dash = ultra.transform.position;
        Assert.InRange(dash.magnitude, 3.19f, 3.21f);
        Assert.Equal(0f, Mathf.Abs(Mathf.Atan2(dash.y, dash.x) * Mathf.Rad2Deg) % 45f, 2);
        Assert.StartsWith("idle", sr.sprite.name);
    }

    [Fact]
    public void Enemies_ActOnlyWhileSeen()
    {
        // No enemy is shown before the first two seconds, so none may spawn, move, fire or play
        // sounds, and even a ground touch must not make the ChompBurger jump.
        Stand(-10f);
        var bt = Enemy<burgerTime>();
        bt.projectile_burgertime_ad = Enemy<burgerTime_ad>(root: Host.Prefab("burgerTime_ad")).gameObject;
        var thrower = Enemy<burgerTimeGrenade>();
        thrower.projectile = Grenade();
        var doom = Enemy<DoomZelda>(new Vector3(0, 5, 0));
        doom.Projectile = Host.Prefab("Shot");
        var goofy = Enemy<Goofy>();
        var ultra = Enemy<Ultramar>(new Vector3(0, 8, 0));
        var side = Chomp(0f);
        Host.Run(2f);
        Touch(side.gameObject, Ground(), "OnTriggerStay2D");
        Host.Frame();
        Assert.Empty(All<burgerTime_ad>());
        Assert.Empty(All<BurgerEnemy>());
        // Object.Instantiate names copies with the "(Clone)" suffix, which is how DoomZelda's
        // shots are counted here.
        Assert.DoesNotContain(All<Transform>(), t => t.name == "Shot(Clone)");
        Assert.Equal(new Vector3(0, 5, 0), doom.transform.position);
        Assert.Equal(new Vector3(0, 8, 0), ultra.transform.position);
        Assert.Empty(goofy.sfx.played);
        Assert.Equal(Vector2.zero, side.rb.linearVelocity);
        Assert.Equal(Vector2.zero, bt.rb.linearVelocity);

        // Sixty frames of visibility let burgerTime walk and DoomZelda count toward its shot;
        // going off screen must stop the walk and reset waitTimer to 0.
        Show(bt.gameObject);
        Show(doom.gameObject);
        Host.Frame(60);
        Show(bt.gameObject, false);
        Show(doom.gameObject, false);
        Host.Frame();
        Assert.Equal(0f, bt.rb.linearVelocity.x);
        Assert.Equal(0, doom.waitTimer);
        // After being seen again DoomZelda needs the full 81 frames before firing, so the
        // countdown restarts rather than resuming.
        Show(doom.gameObject);
        Host.Frame(80);
        Assert.DoesNotContain(All<Transform>(), t => t.name == "Shot(Clone)");
        Host.Frame();
        Assert.Single(All<Transform>(), t => t.name == "Shot(Clone)");
    }

    [Fact]
    public void Link_ThrustsTowardPlayerSide_StopsWhenKilled()
    {
        // The player is at x -3, left of Link, so the thrust must flip the body and blade tip and
        // give the blade a negative scale.
        var player = Stand(-3f);
        var l = Link(Vector3.zero);
        Touch(l.gameObject, player, "OnTriggerStay2D");
        Host.Run(0.5f);
        Host.Frame(16);
        Assert.True(l.sr.flipX && l.sword_boute.GetComponent<SpriteRenderer>().flipX);
        Assert.InRange(l.sword_ext.transform.localScale.x, -6.21f, -6.19f);
        Host.Run(2f);
        Assert.False(l.fnc_activated || l.sword_ext.activeSelf);

        // The second thrust is interrupted three frames in: four grenade hits kill Link, after
        // which the blade stops growing, the script is disabled, the sword and the Hurt child are
        // off, DeadSprite shows and the damage source carries sfx_diemore.
        Touch(l.gameObject, player, "OnTriggerStay2D");
        Host.Run(0.5f);
        Host.Frame(3);
        var nade = Weapon("BurgerNade");
        for (int i = 0; i < 4; i++) { Touch(l.link_go, nade); Host.Frame(); }
        float reach = l.sword_ext.transform.localScale.x;
        Host.Frame(5);
        Assert.Equal(reach, l.sword_ext.transform.localScale.x);
        Assert.False(l.enabled || l.sword_ext.activeSelf || l.link_go.transform.GetChild(0).gameObject.activeSelf);
        Assert.Equal("DeadSprite", l.sr.sprite.name);
        Assert.Equal("sfx_diemore", l.link_go.GetComponent<LinkDamage>().dmg_audio.clip.name);
        // The whole rig is destroyed within 3.1 s of death.
        Host.Run(3.1f);
        Assert.True(l.link_go == null);
    }

    [Fact]
    public void DoomZeldaFire_EndsOnGround()
    {
        // The shot is made directly, without DoomZelda, to test its own rules: it starts the 0.1
        // rumble, survives a non-Ground touch, and on a Ground touch stops the rumble at once and
        // is destroyed by the next frame.
        Stand(10f);
        var shot = Make("Shot");
        shot.AddComponent<Rigidbody2D>().gravityScale = 0f;
        shot.AddComponent<DoomZeldaFire>();
        Host.Frame(3);
        Assert.Equal(0.1f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
        Touch(shot, Make("Wall"), "OnTriggerStay2D");
        Host.Frame();
        Assert.False(shot == null);
        Touch(shot, Ground(), "OnTriggerStay2D");
        Assert.Equal(0f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
        Host.Frame();
        Assert.True(shot == null);
        Assert.Equal(0f, XInputDotNetPure.GamePad.LeftMotor(XInputDotNetPure.PlayerIndex.One));
    }
}
