/*
 * Runs the game without a screen, driven by typed commands. Main reads the options, and Boot
 * resets the host, registers the built scenes and loads menu. Each input line then goes to
 * Command, which sends button messages, taps EZGUI controls, queues touches and keys, advances
 * time or prints the screen. Send and tap run frames at once through Settle. Touch and key only
 * queue input, and wait runs frames. A bad command is reported and skipped, and reading stops at
 * quit, at end of input or once the game asks to quit.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the engine: builds the scenes, runs frames at a fixed step and plays the
/// commands a person types, one a line.
/// </summary>
public static class Game
{
    /// <summary>
    /// Counts scene loads reported through Host.SceneLoaded. Settle compares the count before and
    /// after a frame to tell whether that frame loaded a scene.
    /// </summary>
    static int loads;

    /// <summary>The scenes' EZGUI buttons: the methods each object's buttons call.</summary>
    static readonly Dictionary<string, string[]> buttons = new Dictionary<string, string[]>
    {
        ["MenuControl"] = new[] { "ClickCircle", "ClickSurvival", "ClickShop", "ShowTu0", "ShowTu1", "ShowTu2", "BackTu", "DeleteData", "MoreGame", "QuitGame" },
        ["MapSelect"] = new[] { "TapMap1", "TapMap2", "TapMap3", "TapMapNew", "TapRank1", "TapRank2", "TapRank3", "TapRank4", "TapRank5", "TapRank6", "TapRank7", "TapRank8", "TapRank9",
            "StartSurvival", "BackMenu", "ShowDialog", "YesBUY", "NoBUY", "YesUnlock", "LaterUnlock", "ShopOut" },
        ["EZguiController"] = new[] { "PauseGame", "Continue", "Retry", "Next", "MainMenu", "OpenShop", "ClickFuHuo", "YesUnlock", "LaterUnlock" },
        ["MissileLauncher"] = new[] { "StartFire", "StopFire" },
        ["shoot"] = new[] { "shootBullet" },
    };

    /// <summary>Buttons that stand on an object the scripts show and hide: the script's field that holds it.</summary>
    static readonly Dictionary<string, string> shownBy = new Dictionary<string, string>
    {
        ["StartSurvival"] = "startButton", ["Next"] = "nextIcon", ["Continue"] = "continueIcon", ["OpenShop"] = "shopIcon", ["ClickFuHuo"] = "fuhuoIcon",
    };

    /// <summary>
    /// Reset comes first so the hooks, screen and save file are set on a fresh host, and the scenes
    /// are registered before menu loads. The 960 by 640 screen is what Scenes splits between the
    /// two sticks.
    /// </summary>
    public static void Boot(string savePath, int? seed = null, bool pads = false, bool tap = false)
    {
        Host.Reset();
        Host.SceneLoaded = name => { loads++; Host.Output("loaded scene " + name); };
        Host.SetScreen(960, 640);
        Host.SetPrefsFile(savePath);
        if (seed.HasValue) UnityEngine.Random.seed = seed.Value;
        Scenes.Register(pads, tap);
        Host.LoadScene("menu");
    }

    /// <summary>Plays one command; false once the game should end.</summary>
    public static bool Command(string line)
    {
        // Words are split on spaces with empty entries dropped, so extra spaces do not matter. A
        // blank line, or one whose first word starts with #, is skipped.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#")) return true;
        switch (words[0])
        {
            case "send":
                // Target throws when no active object has that name, and a missing word throws
                // IndexOutOfRangeException. Main reports both as a bad command.
                var target = Target(words[1]);
                // A send goes through only if buttons lists the method for the target's name. For
                // buttons in shownBy, the object held in the script field must also be active; for
                // example, send EZguiController Next is refused while nextIcon is hidden.
                if (!buttons.TryGetValue(target.name, out var methods) || !methods.Contains(words[2]))
                    Host.Output("no button of " + target.name + " calls " + words[2]);
                else if (shownBy.TryGetValue(words[2], out var field) && !Shown(target, field))
                    Host.Output("the " + words[2] + " button is hidden");
                else
                {
                    // SendMessage calls the method on every script of the target that has it.
                    target.SendMessage(words[2]);
                    Settle();
                }
                break;
            case "tap":
                Tap(Target(words[1]));
                Settle();
                break;
            case "touch":
                // Phase names match TouchPhase ignoring case, as in "touch 0 began 200 300".
                var phase = Enum.Parse<TouchPhase>(words[2], true);
                Host.QueueTouch(int.Parse(words[1]), phase, Number(words[3]), Number(words[4]));
                break;
            case "app":
                // Any word other than pause or resume throws ArgumentException, which Main
                // reports.
                Host.ApplicationPause(words[1] == "pause" ? true : words[1] == "resume" ? false : throw new ArgumentException("app pause or app resume"));
                break;
            case "key":
                Host.QueueKey(Enum.Parse<KeyCode>(words[1], true));
                break;
            case "wait":
                // Only wait, and the Settle after send and tap, advance frames.
                Host.Run(Number(words[1]));
                break;
            case "show":
                Host.Output(Show());
                break;
            case "quit":
                return false;
            default:
                Host.Output("unknown command: " + words[0]);
                break;
        }
        // Every command other than quit continues until the scripts have asked the host to quit.
        return !Host.QuitRequested;
    }

    /// <summary>Runs the frame that takes a tap in; when it loads a scene, one more so that scene has started.</summary>
    static void Settle()
    {
        // Only the count's change matters. A send that loads a scene runs two frames in all, while
        // one that loads nothing runs one.
        int before = loads;
        Host.Frame();
        if (loads != before) Host.Frame();
    }

    /// <summary>
    /// With the invariant culture, "0.5" means one half on any locale. A bad number throws
    /// FormatException, which Main reports.
    /// </summary>
    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    /// <summary>Whether the object that a script's field holds, and a button stands on, is shown.</summary>
    static bool Shown(GameObject target, string field)
    {
        // This takes the first MonoBehaviour on the target, so the field named in shownBy must
        // belong to that script and hold a GameObject.
        var script = target.GetComponent<MonoBehaviour>();
        return ((GameObject)script.GetType().GetField(field).GetValue(script)).activeInHierarchy;
    }

    /// <summary>
    /// GameObject.Find sees only active objects, so a hidden panel cannot be a target.
    /// </summary>
    static GameObject Target(string name) =>
        GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);

    /// <summary>A finger on an EZGUI control: a toggle steps on, a radio button is chosen, a list item is selected.</summary>
    static void Tap(GameObject target)
    {
        // Checks toggle, radio button and list item in that order. A tap on an object with none of
        // these, or on a disabled item, does nothing.
        var toggle = target.GetComponent<UIStateToggleBtn>();
        var radio = target.GetComponent<UIRadioBtn>();
        var item = target.GetComponent<UIListItem>();
        if (toggle) toggle.ToggleState();
        else if (radio) radio.Value = true;
        else if (item && item.controlState != UIButton.CONTROL_STATE.DISABLED)
        {
            // The item's parent must carry the UIScrollList, and the item is chosen by its place
            // in sceneItems; for example, tapping item2 in the shop list selects index 2.
            var list = item.transform.parent.GetComponent<UIScrollList>();
            list.SetSelectedItem(Array.IndexOf(list.sceneItems, target));
        }
    }

    /// <summary>
    /// Gives the full path with a leading slash, such as
    /// /PanelController/EZguiController/panel/Zzanting.
    /// </summary>
    static string Path(Transform t) => (t.parent == null ? "" : Path(t.parent)) + "/" + t.name;

    /// <summary>What the screen shows: texts, toggles, radio buttons, and where the panels stand.</summary>
    public static string Show()
    {
        // Lines go out in a fixed order: the scene, non-empty texts, toggles, radio buttons,
        // disabled items, the screen script's object fields, then the player line.
        var text = new StringBuilder("scene " + Application.loadedLevelName + "\n");
        foreach (var s in Host.ActiveComponents<SpriteText>().Where(s => s.Text != ""))
            text.AppendLine($"text {Path(s.transform)} \"{s.Text}\"");
        foreach (var t in Host.ActiveComponents<UIStateToggleBtn>())
            text.AppendLine($"toggle {Path(t.transform)} {t.StateName}" + (t.Text != "" ? $" \"{t.Text}\"" : ""));
        foreach (var r in Host.ActiveComponents<UIRadioBtn>())
            text.AppendLine($"radio {Path(r.transform)} {(r.Value ? "on" : "off")}");
        foreach (var i in Host.ActiveComponents<UIListItem>().Where(i => i.controlState == UIButton.CONTROL_STATE.DISABLED))
            text.AppendLine($"item {Path(i.transform)} disabled");
        // The screen script is the first active MenuControl, else MapSelect, else EZGUIControler.
        // Each public Transform or GameObject field is listed with its world position, and marked
        // hidden when inactive.
        var screen = (MonoBehaviour)Host.ActiveComponents<MenuControl>().FirstOrDefault() ?? (MonoBehaviour)Host.ActiveComponents<MapSelect>().FirstOrDefault()
            ?? Host.ActiveComponents<EZGUIControler>().FirstOrDefault();
        if (screen)
            foreach (var f in screen.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var go = f.GetValue(screen) is Transform tr ? tr.gameObject : f.GetValue(screen) as GameObject;
                if (go != null)
                    text.AppendLine($"{f.Name} at {go.transform.position}{(go.activeInHierarchy ? "" : " hidden")}");
            }
        var player = Host.ActiveComponents<PlayerCollision>().FirstOrDefault();
        if (player)
            text.AppendLine($"player at {player.transform.position} life {player.playerLife} score {player.score}; enemies {Host.SceneObjects().Count(g => g.activeInHierarchy && g.tag == "enemys" && g.name != "Towers")}");
        // Trimming drops the final newline so that the output ends on its last line.
        return text.ToString().TrimEnd();
    }
}

static class Program
{
    static int Main(string[] args)
    {
        string save = "save.txt";
        int? seed = null;
        bool pads = false, tap = false;
        // Options may come in any order. An unknown option prints the usage and exits with 2.
        for (int i = 0; i < args.Length; i++)
            switch (args[i])
            {
                case "--save": save = args[++i]; break;
                case "--seed": seed = int.Parse(args[++i]); break;
                case "--pads": pads = true; break;
                case "--tap": tap = true; break;
                default:
                    Console.Error.WriteLine("usage: start [--save FILE] [--seed N] [--pads] [--tap] < commands");
                    return 2;
            }
        Game.Boot(save, seed, pads, tap);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // Command returns false on quit, or once the game has requested a quit, and this
                // ends reading.
                if (!Game.Command(line)) break;
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
            }
        }
        // Reports a quit the game requested, whether it stopped the loop or came just before input
        // ran out.
        if (Host.QuitRequested) Console.WriteLine("Application.Quit");
        return 0;
    }
}
