// The objects of the scene "Scenes/Adventure/World Map" that AdventureProgress, the quest triggers and the portal
// are wired to or look up, with blank sprites and silent clips.
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Handles that the example host keeps so it can drive the scene and read it back.
/// </summary>
public class WorldMap
{
    public AdventureProgress story;
    public portal portal;
    public GameObject player, quest1, quest2, worldSelection;
    public GameObject[] portals;
}

public static class WorldMapScene
{
    /// <summary>
    /// The parent is set with worldPositionStays false, so the new object keeps its local
    /// transform. The active flag is applied only after parenting.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Creates a child object and returns its new Image, so callers can set enabled or colour
    /// directly.
    /// </summary>
    static Image MakeImage(string name, GameObject parent, bool active = true) => Make(name, parent, active).AddComponent<Image>();

    /// <summary>Builds the scene; its behaviours wake on the first frame.</summary>
    public static WorldMap Build()
    {
        var map = new WorldMap();
        var player = map.player = Make("Character");
        // Tags the character "Player" so the scene can find it by tag as well as by reference.
        player.tag = "Player";
        player.AddComponent<AudioSource>();
        var body = player.AddComponent<Rigidbody2D>();
        // With gravityScale at zero, gravity does not pull the body, so the map is treated as
        // top-down.
        body.gravityScale = 0f;
        player.AddComponent<SpriteRenderer>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Animator>();
        Make("Main Camera").AddComponent<Camera>().tag = "MainCamera";
        // This second camera starts inactive and is handed to AdventureProgress below.
        var newCamera = Make("NewCamera", active: false);
        newCamera.AddComponent<Camera>();
        Make("NewMusic").AddComponent<AudioSource>();

        var globals = Make("Globals");
        // Gives the hierarchy Globals/Quests/Quest_1, and the path points are created under
        // Quest_1.
        var path = Make("Quest_1", Make("Quests", globals));
        var points = Enumerable.Range(1, 10).Select(i =>
        {
            var point = Make("path" + i, path);
            // Point i sits at (6i, -4i): path1 at (6, -4) and path10 at (60, -40).
            point.transform.position = new Vector3(i * 6f, -i * 4f, 0);
            return point.transform;
        }).ToArray();

        var canvas = Make("Canvas");
        var questSubject = Make("Quest Subject", canvas);
        var questText = Make("Quest", canvas);
        // Creates seven images, quest_0_text to quest_6_text, all disabled. The quest readout in
        // Program shows the first enabled one, so it starts empty.
        for (int i = 0; i <= 6; i++) MakeImage("quest_" + i + "_text", questText).enabled = false;
        // Dialog starts hidden; its Text child is the component whose changes Program prints.
        var dialog = Make("Dialog", canvas, false);
        dialog.AddComponent<RectTransform>();
        var text = Make("Text", dialog).AddComponent<TextMeshProUGUI>();
        var pause = Make("Pause", canvas, false);
        // Created inactive; Program prints the world menu and cursor only while this object is
        // active.
        var world = map.worldSelection = Make("World Selection", canvas, false);
        var background = Make("Background", world);
        // This image is World Selection's first grandchild, the one whose sprite Program reports.
        MakeImage("World", background);
        var options = Enumerable.Range(1, 3).Select(i =>
        {
            // Creates Stage 1 to Stage 3, each with a "completed" child image. Program names the
            // parent of every enabled marker.
            var option = MakeImage("Stage " + i, background);
            MakeImage("completed", option.gameObject);
            return option;
        }).ToArray();

        var scenery = Make("Scenery");
        // Creates Portal_w1 to Portal_w5. Only the first gets a trigger collider and, further
        // down, the portal component.
        map.portals = Enumerable.Range(1, 5).Select(i => Make("Portal_w" + i, scenery)).ToArray();
        map.portals[0].AddComponent<BoxCollider2D>().isTrigger = true;
        // quest1 keeps the default position at the origin.
        map.quest1 = Make("quest_1_trigger", scenery);
        map.quest1.AddComponent<quest_1_trigger>();
        map.quest2 = Make("quest_2_trigger", scenery);
        // Places quest2 at (72, -38), away from the path points, which end at (60, -40).
        map.quest2.transform.position = new Vector3(72f, -38f, 0);
        map.quest2.AddComponent<quest_2_trigger>();

        var oldman = Make("Old Man");
        // Places the old man at (4, -6), near the first path point at (6, -4).
        oldman.transform.position = new Vector3(4f, -6f, 0);
        oldman.AddComponent<SpriteRenderer>();
        oldman.AddComponent<Animator>();

        var mixer = new AudioMixer();
        // Builds a mixer with a single group named "Master".
        mixer.groups.Add(new AudioMixerGroup { name = "Master", audioMixer = mixer });

        // AdventureProgress lives on Globals, next to the quest path.
        var s = map.story = globals.AddComponent<AdventureProgress>();
        s.Player = player;
        s.Player_rb = body;
        s.Player_sr = player.GetComponent<SpriteRenderer>();
        s.Player_anim = player.GetComponent<Animator>();
        s.pauseMenu = pause;
        s.opt_yes = MakeImage("opt_yes", pause);
        s.opt_no = MakeImage("opt_no", pause);
        s.quest3_tree = Make("Tree", scenery);
        s.quest_oldman = oldman;
        s.quest_oldman_idle = new Sprite("oldman_idle");
        s.quest2_mushroom = Make("Mushroom", scenery);
        s.Quest_Subject = questSubject;
        s.Quest_Text = questText;
        s.Quest_1_positionPoint = points;
        // Array index i holds portal i+1, so portal_w1 is portals[0] and portal_w5 is portals[4].
        s.portal_w1 = map.portals[0];
        s.portal_w2 = map.portals[1];
        s.portal_w3 = map.portals[2];
        s.portal_w4 = map.portals[3];
        s.portal_w5 = map.portals[4];
        s.portal_w2_locked = Make("Portal_w2_locked", scenery);
        s.portal_w3_locked = Make("Portal_w3_locked", scenery);
        s.portal_w4_locked = Make("Portal_w4_locked", scenery);
        // Both AudioSources sit on Globals: the first is given for music, the second for effects,
        // and Program prints only what the second plays.
        s.bgm_audiosource = globals.AddComponent<AudioSource>();
        s.sfx_audiosource = globals.AddComponent<AudioSource>();
        s.audioMixer = mixer;
        s.audioMixerEndOfTime = new AudioMixer();
        s.blackbox = MakeImage("BlackBox", canvas);
        s.NewCamera = newCamera;
        s.DialogBox = dialog;
        s.textComponent = text;
        // Each clip is named after its field, so Program's "sound:" lines give recognisable names.
        s.sfx_pause = new AudioClip("sfx_pause");
        s.sfx_move = new AudioClip("sfx_move");
        s.sfx_select = new AudioClip("sfx_select");
        s.sfx_pop = new AudioClip("sfx_pop");
        s.sfx_dialog = new AudioClip("sfx_dialog");
        s.sfx_ahCrap = new AudioClip("sfx_ahCrap");
        s.sfx_fuckyou = new AudioClip("sfx_fuckyou");

        // The portal component shares Portal_w1 with its trigger collider. It takes the story's
        // pause, move and select clips, so both report the same clip objects.
        var p = map.portal = map.portals[0].AddComponent<portal>();
        p.Player = player;
        p.WorldSelection = world;
        p.world1 = new Sprite("world1");
        p.world2 = new Sprite("world2");
        p.world3 = new Sprite("world3");
        p.world4 = new Sprite("world4");
        p.world5 = new Sprite("world5");
        // The portal has its own AudioSource, which Program reads alongside the story's effects
        // source.
        p.pauseSfx = map.portals[0].AddComponent<AudioSource>();
        p.sfx_pause = s.sfx_pause;
        p.sfx_move = s.sfx_move;
        p.sfx_select = s.sfx_select;
        p.sfx_error = new AudioClip("sfx_error");
        // Option order matches the stage names: opt_stage1 is "Stage 1".
        p.opt_stage1 = options[0];
        p.opt_stage2 = options[1];
        p.opt_stage3 = options[2];
        return map;
    }
}
