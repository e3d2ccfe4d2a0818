// The example host: plays the world map from standard input, one command a line (Jump, Start, Submit, Cancel;
// Vertical+ / Vertical- / Horizontal+ / Horizontal-; "enter portal", "enter quest1", "enter quest2"; "wait SECONDS"),
// and prints what a player would see change. Saved progress comes from an optional file of key=value lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    /// <summary>
    /// The scene built once in Main; Step reads its behaviours and objects after every frame.
    /// </summary>
    static WorldMap map;
    /// <summary>
    /// Holds the last value printed for each label, so Show writes a line only when a value
    /// changes. A label not yet shown counts as empty, so an empty value is never printed first.
    /// </summary>
    static readonly Dictionary<string, string> last = new();

    static void Main(string[] args)
    {
        // Reset has to come before the prefs are loaded, because it deletes every saved pref and
        // would wipe them.
        Host.Reset("World Map");
        if (args.Length > 0)
            foreach (var line in File.ReadAllLines(args[0]).Where(l => l.Contains('=')))
            {
                // The line is split at its first '=' only, so a value may contain '=': "name =
                // a=b" gives key "name" and value "a=b". Lines with no '=' were already filtered
                // out.
                string key = line[..line.IndexOf('=')].Trim(), value = line[(line.IndexOf('=') + 1)..].Trim();
                // The first parse that succeeds picks the pref type: "3" is stored as an int,
                // "0.5" as a float (invariant culture, so the decimal mark is a dot), and anything
                // else, such as "yes", as a string.
                if (int.TryParse(value, out int i)) PlayerPrefs.SetInt(key, i);
                else if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) PlayerPrefs.SetFloat(key, f);
                else PlayerPrefs.SetString(key, value);
            }
        // The prefs are in place before the scene is built, so they are already set when its
        // behaviours wake on the first frame.
        map = WorldMapScene.Build();
        string command;
        // Stops at the end of input or as soon as any scene load has been requested, since later
        // commands would act on a scene that is being left.
        while (SceneManager.requested.Count == 0 && (command = Console.ReadLine()) != null)
        {
            var words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "wait")
                for (int n = (int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / 0.02f - 1e-4); n > 0 && SceneManager.requested.Count == 0; n--) Step();
            else if (words[0] == "enter")
            {
                // Any word other than "portal" or "quest1" selects quest2, so "enter foo" enters
                // quest2.
                var target = words[1] == "portal" ? map.portal.gameObject : words[1] == "quest1" ? map.quest1 : map.quest2;
                // Calls the trigger handler directly with the player's collider, so no physics
                // contact is needed.
                target.SendMessage("OnTriggerEnter2D", map.player.GetComponent<Collider2D>());
                Step();
            }
            else if (words[0].EndsWith("+") || words[0].EndsWith("-"))
            {
                // The axis name is the command without its sign: "Vertical+" holds Vertical at 1
                // for one frame and then at 0 for one frame, which reads as a single tap.
                Input.SetAxis(words[0][..^1], words[0].EndsWith("+") ? 1f : -1f);
                Step();
                Input.SetAxis(words[0][..^1], 0f);
                Step();
            }
            else
            {
                // Any other word is pressed as a button for one frame, e.g. "Submit".
                Input.Press(words[0]);
                Step();
            }
        }
    }

    // One frame, then what changed on screen.
    static void Step()
    {
        // The dialog text is read before the frame runs so that a change made during the frame can
        // be detected afterwards.
        var text = map.story.textComponent.text;
        Host.Frame();
        var s = map.story;
        var p = map.portal;
        foreach (var source in new[] { s.sfx_audiosource, p.pauseSfx })
        {
            // Prints and clears every clip the story and portal sources played this frame, except
            // the dialog clip.
            foreach (var clip in source.played.Where(c => c != s.sfx_dialog)) Console.WriteLine("sound: " + clip.name);
            source.played.Clear();
        }
        foreach (var scene in SceneManager.requested) Console.WriteLine("load: " + scene);
        // Once a load has been requested, none of the readouts are printed.
        if (SceneManager.requested.Count > 0) return;
        // Text is printed only when it changed this frame and is one of AdventureProgress.lines.
        if (s.textComponent.text != text && AdventureProgress.lines != null && AdventureProgress.lines.Contains(s.textComponent.text))
            Console.WriteLine("dialog: " + s.textComponent.text);
        // Shows the name of the first enabled image under Quest_Text, e.g. "quest_2_text", or
        // nothing while Quest_Text is hidden.
        Show("quest", s.Quest_Text.activeInHierarchy ? s.Quest_Text.GetComponentsInChildren<Image>().FirstOrDefault(i => i.enabled)?.name ?? "" : "");
        Show("progress", PlayerPrefs.GetInt("adventure_progress").ToString());
        // The highlighted option is the one whose colour is not white.
        Show("pause", s.pauseMenu.activeSelf ? new[] { s.opt_yes, s.opt_no }.FirstOrDefault(o => o.color != Color.white)?.name ?? "" : "");
        // The first grandchild of World Selection is the "World" image under "Background". Its
        // sprite name is followed by ", completed Stage N" for each enabled "completed" marker.
        Show("world menu", map.worldSelection.activeSelf ? p.WorldSelection.transform.GetChild(0).GetChild(0).GetComponent<Image>().sprite?.name
            + string.Concat(map.worldSelection.GetComponentsInChildren<Image>().Where(i => i.name == "completed" && i.enabled).Select(i => ", completed " + i.transform.parent.name)) : "");
        Show("world cursor", map.worldSelection.activeSelf ? new[] { p.opt_stage1, p.opt_stage2, p.opt_stage3 }.FirstOrDefault(o => o.color != Color.white)?.name ?? "" : "");
    }

    static void Show(string label, string value)
    {
        if ((last.TryGetValue(label, out var was) ? was : "") == value) return;
        last[label] = value;
        // An empty value prints as "-".
        Console.WriteLine(label + ": " + (value == "" ? "-" : value));
    }
}
