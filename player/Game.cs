// Boots the game the way the host does (Setup) and turns typed commands into touches, button
// presses and keys (Execute). The tests drive the game through these same calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Jalrara;

namespace JalraraPlayer
{
    /// <summary>
    /// Drives a running game from text commands. Setup resets the engine host, points it at a data
    /// folder, optionally seeds the random generator, sets the config URL and language, registers
    /// the scenes once per process and loads "pv". Execute splits a line into words and hands it to
    /// Drag, Tap, Choose, Back, State or a direct engine call, then runs SecondsAfterCommand of
    /// game time unless the app has quit. The lookup helpers (HandPanel, OpenDialog, DialogButtons,
    /// TopLayer, TextOf) read the live object tree, so what they find depends on what the last Step
    /// or Run left active.
    /// </summary>
    public static class Game
    {
        /// <summary>Game time run after every command but help and quit.</summary>
        public static float SecondsAfterCommand = 3f;
        /// <summary>Frames of a drag between the touch and the release.</summary>
        public const int DragFrames = 20;

        /// <summary>
        /// Setup, and EngineHost.Reset with it, may run many times; this flag keeps
        /// Scenes.RegisterAll to the first call in the process.
        /// </summary>
        static bool registered;

        public const string Help =
@"commands:
  state                       board, hand, next colour, score/best/stars/turn, dialog, views, menu
  drag left|center|right C R  drag a hand panel onto cell column C, row R (0-4; a column past the sides or row -1 lands on the edge; other rows drop off)
  tap NAME [N]                press the N-th active button named NAME (default the first)
  choose N                    press the N-th button of the open dialog (1-based)
  back                        the Android back key for one frame
  wait SECONDS                run that much game time
  pause | resume              OnApplicationPause(true | false)
  quit                        OnApplicationQuit, then exit
  help                        this text
after each command but help and quit the game runs 3 s of game time.";

        // ------------------------------------------------------------------ boot

        /// <summary>
        /// Starts the game: engine reset, data folder, seed, config URL, language, scenes and
        /// prefabs, then the first scene "pv".
        /// </summary>
        public static void Setup(string dataDir, int? seed = null, string configUrl = null, string lang = null)
        {
            // A null folder falls back to ./player-data under the current working directory;
            // GetFullPath makes it absolute, and CreateDirectory does nothing if the folder
            // already exists.
            dataDir = Path.GetFullPath(dataDir ?? "./player-data");
            Directory.CreateDirectory(dataDir);
            EngineHost.DataPath = dataDir;
            EngineHost.Reset();

            // Without a seed the random state is left untouched, so two runs need not repeat.
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Define.NETWORK_CONFIG_URL = configUrl ?? DefaultConfigUrl();
            // An unknown code throws ArgumentException out of Setup before any scene loads; Setup
            // has no catch of its own.
            if (lang != null) Application.systemLanguage = Language(lang);

            if (!registered)
            {
                Scenes.RegisterAll();
                registered = true;
            }
            EngineHost.LoadScene("pv");
        }

        /// <summary>
        /// Accepts exactly the six codes that LanguageView in Prefabs names its buttons with; note
        /// "kr", not "ko".
        /// </summary>
        public static SystemLanguage Language(string code)
        {
            switch (code)
            {
                case "ja": return SystemLanguage.Japanese;
                case "en": return SystemLanguage.English;
                case "zh_Hans": return SystemLanguage.ChineseSimplified;
                case "zh_Hant": return SystemLanguage.ChineseTraditional;
                case "kr": return SystemLanguage.Korean;
                case "de": return SystemLanguage.German;
                default: throw new ArgumentException("unknown language code: " + code + " (ja, en, zh_Hans, zh_Hant, kr, de)");
            }
        }

        /// <summary>file:// URL of stubs/server/config.json, found by walking up from the program's folder.</summary>
        public static string DefaultConfigUrl()
        {
            // Walks from the program's folder up to the filesystem root; the nearest ancestor
            // holding stubs/server/config.json wins. For example, from a build folder three levels
            // below the repository root, the fourth folder checked is the root itself.
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string path = Path.Combine(dir.FullName, "stubs", "server", "config.json");
                if (File.Exists(path)) return new Uri(path).AbsoluteUri;
            }
            Debug.LogWarning("stubs/server/config.json not found above " + AppContext.BaseDirectory);
            // Nothing here writes no-config.json; only its URL inside the data folder is returned.
            return new Uri(Path.Combine(EngineHost.DataPath, "no-config.json")).AbsoluteUri;
        }

        // ------------------------------------------------------------------ commands

        /// <summary>Runs one command line; false when the game should stop (quit or Application.Quit).</summary>
        public static bool Execute(string line, TextWriter output)
        {
            // A null separator splits on any whitespace, and RemoveEmptyEntries drops the empty
            // words between runs of it; a null line counts as empty.
            string[] w = (line ?? "").Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Checked before the blank-line test, so once the app has quit every line, blank or
            // not, reports it and returns false.
            if (EngineHost.QuitRequested) { output.WriteLine("the application has quit"); return false; }
            // Blank lines and lines starting with # return at once and do not advance game time.
            if (w.Length == 0 || w[0].StartsWith("#")) return true;
            try
            {
                // Only the command word is case-insensitive; arguments are passed on as typed.
                switch (w[0].ToLowerInvariant())
                {
                    case "help": output.WriteLine(Help); return true;
                    // quit sends OnApplicationQuit and returns false without running game time.
                    case "quit":
                        EngineHost.SendToAll("OnApplicationQuit");
                        output.WriteLine("quit");
                        return false;
                    // The state is read before the time run, so it shows what the previous command
                    // left, and the game still advances 3 s afterwards.
                    case "state": output.Write(State()); break;
                    case "drag":
                        if (w.Length < 4) throw new ArgumentException("drag left|center|right COL ROW");
                        // int.Parse throws FormatException for text, caught below with a short
                        // message; a number too big for int throws OverflowException, which falls
                        // to the general catch and prints the whole exception.
                        output.WriteLine(Drag(Slot(w[1]), int.Parse(w[2]), int.Parse(w[3])));
                        break;
                    case "tap":
                        if (w.Length < 2) throw new ArgumentException("tap NAME [N]");
                        output.WriteLine(Tap(w[1], w.Length > 2 ? int.Parse(w[2]) : 1));
                        break;
                    case "choose":
                        if (w.Length < 2) throw new ArgumentException("choose N");
                        output.WriteLine(Choose(int.Parse(w[1])));
                        break;
                    case "back": Back(); break;
                    case "wait":
                        // InvariantCulture makes "0.5" parse under any locale; with no argument 1
                        // s runs. The time run after the switch adds to it, so "wait 2" advances 5
                        // s at the default setting.
                        EngineHost.Run(w.Length > 1 ? float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture) : 1f);
                        break;
                    case "pause": EngineHost.SendToAll("OnApplicationPause", true); break;
                    case "resume": EngineHost.SendToAll("OnApplicationPause", false); break;
                    // An unknown command returns before the time run.
                    default: output.WriteLine("unknown command: " + w[0] + " (try help)"); return true;
                }
                // Skipped when the command itself made the app quit, for example through a button
                // that calls Application.Quit.
                if (!EngineHost.QuitRequested) EngineHost.Run(SecondsAfterCommand);
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException)
            {
                output.WriteLine("error: " + e.Message);
            }
            catch (Exception e)
            {
                output.WriteLine("error: " + e);
            }
            // Catches a quit the game requested during the command or during its time run.
            if (EngineHost.QuitRequested)
            {
                // Application.Quit: Unity sends OnApplicationQuit before the app goes (GameService saves then)
                EngineHost.SendToAll("OnApplicationQuit");
                output.WriteLine("application quit");
            }
            return !EngineHost.QuitRequested;
        }

        /// <summary>
        /// Case-insensitive, and takes the British spelling "centre" too; anything else throws
        /// ArgumentException, which Execute reports as an error line.
        /// </summary>
        public static Panel.HAND_POS Slot(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "left": return Panel.HAND_POS.LEFT;
                case "center": case "centre": return Panel.HAND_POS.CENTER;
                case "right": return Panel.HAND_POS.RIGHT;
                default: throw new ArgumentException("slot must be left, center or right: " + name);
            }
        }

        /// <summary>The Android back key (GameService and DialogManager read KeyCode.Escape) for one frame.</summary>
        public static void Back()
        {
            // Holding the key for exactly one Step lets one frame see it down; left down, every
            // later frame would see it too.
            EngineHost.SetKey(KeyCode.Escape, true);
            EngineHost.Step();
            EngineHost.SetKey(KeyCode.Escape, false);
        }

        /// <summary>
        /// Touches the hand panel and drags it so that the panel itself ends over cell (col, row).
        /// PanelMover lifts the panel above the finger by hover_y, which starts at 0.01 and grows
        /// 0.1 a drag frame up to 1.8, and clamps it to x ±3, y ±5; the finger allows for that.
        /// </summary>
        public static string Drag(Panel.HAND_POS slot, int col, int row)
        {
            // The Jalrara property runs GameObject.Find on each read, so it is read once here.
            var jalrara = Jalrara;
            if (jalrara == null) return "no board in this scene";
            Panel panel = HandPanel(slot);
            if (panel == null) return "no panel in the " + slot + " slot";

            Vector3 start = panel.transform.position;
            // aim a little beside the centre, as a finger does
            Vector3 goal = jalrara.position.convertPosition(col, row) + new Vector3(0.03f, 0.04f, 0);
            // The press gets its own Step so the game sees the touch before the first drag frame.
            EngineHost.MouseDown(panel.gameObject, ToScreen(start));
            EngineHost.Step();
            float hover = 0.01f;
            Vector3 finger = start;
            for (int i = 1; i <= DragFrames; i++)
            {
                hover = Mathf.Clamp(hover + 0.1f, 0.03f, 1.8f);
                // The finger goes hover below the interpolated point p, so the panel lifted by
                // hover lands on p; on frame 20 p equals goal and the finger is 1.8 below it.
                Vector3 p = Vector3.Lerp(start, goal, (float)i / DragFrames);
                finger = new Vector3(p.x, p.y - hover, 0);
                EngineHost.MouseDrag(panel.gameObject, ToScreen(finger));
                EngineHost.Step();
            }
            // Read before the release, so the reply shows where the panel was held, not where the
            // game puts it afterwards.
            Vector3 at = panel.transform.position;
            // No frame is stepped after the release here; when called from Execute, the time run
            // that follows lets the game react to it.
            EngineHost.MouseUp(panel.gameObject, ToScreen(finger));
            return string.Format("dragged {0} panel to ({1:0.00}, {2:0.00}) for cell {3},{4}", slot, at.x, at.y, col, row);
        }

        static Vector3 ToScreen(Vector3 world)
        {
            var cam = Camera.main;
            // Without a main camera this assumes 100 pixels per world unit around the screen
            // centre: world (1, -2) on a 640x1136 screen gives (420, 368).
            if (cam != null) return cam.WorldToScreenPoint(world);
            return new Vector3(world.x * 100f + Screen.width / 2f, world.y * 100f + Screen.height / 2f, 0);
        }

        /// <summary>
        /// Presses the n-th (1-based) active Button named name ("(Clone)" may be left off) among
        /// those on the screen.
        /// </summary>
        public static string Tap(string name, int n = 1)
        {
            // Matches the name exactly or with Unity's "(Clone)" suffix added.
            var named = ActiveButtons().Where(b => b.name == name || b.name == name + "(Clone)").ToList();
            var reachable = named.Where(b => OnScreen(b.transform.position)).ToList();
            // The top layer is consulted only when some named button is on the screen; a match
            // outside that layer is reported as covered rather than pressed.
            var top = TopLayer();
            if (top != null && reachable.Count > 0)
            {
                reachable = reachable.Where(b => b.transform == top || Descendants(top).Contains(b.transform)).ToList();
                if (reachable.Count == 0) return name + " is covered by " + top.name;
            }
            // An N of zero, below zero or past the count falls through to the messages below.
            if (n >= 1 && n <= reachable.Count) return Press(reachable[n - 1]);
            // Buttons with the name exist but none is reachable as the N-th, so their positions
            // are listed to show where they are.
            if (named.Count > 0)
                return name + (n > 1 ? " #" + n : "") + " is not on the screen (" +
                       string.Join(", ", named.Select(b => string.Format("at {0:0},{1:0}", b.transform.position.x, b.transform.position.y))) + ")";
            // With no match at all, the distinct names of the on-screen active buttons are listed
            // instead.
            return "no active button " + name + "; on the screen: " +
                   string.Join(", ", ActiveButtons().Where(b => OnScreen(b.transform.position)).Select(b => b.name).Distinct());
        }

        /// <summary>
        /// The open dialog or view drawn on top (the last active child of DialogCanvas): its
        /// backdrop takes every tap outside it, as a modal does in Unity. Null when none is open.
        /// </summary>
        public static Transform TopLayer()
        {
            var canvas = GameObject.Find("Canvases/DialogCanvas");
            Transform top = null;
            if (canvas != null)
                foreach (Transform t in canvas.transform)
                    if (t.gameObject.activeSelf) top = t;
            return top;
        }

        /// <summary>
        /// UI is laid out in canvas pixels from the screen centre (the menu slides buttons 610 px
        /// in and out of view); a finger reaches only what lies on the 640x1136 screen.
        /// </summary>
        public static bool OnScreen(Vector3 uiPos) =>
            Mathf.Abs(uiPos.x) <= Screen.width / 2f + 40f && Mathf.Abs(uiPos.y) <= Screen.height / 2f + 40f;

        /// <summary>Presses the n-th (1-based) button of the open dialog.</summary>
        public static string Choose(int n)
        {
            var dialog = OpenDialog();
            if (dialog == null) return "no dialog is open";
            var buttons = DialogButtons(dialog);
            // N is 1-based and counts the buttons in the order DialogButtons returns them, which
            // is the order State prints.
            if (n < 1 || n > buttons.Count) return "the dialog has " + buttons.Count + " buttons";
            return Press(buttons[n - 1], ButtonLabel(buttons[n - 1]));
        }

        /// <summary>EngineHost.Press: a tap on an active, enabled, interactable Button.</summary>
        static string Press(Button b, string label = null) =>
            EngineHost.Press(b.gameObject) ? "pressed " + (label ?? b.name) : (label ?? b.name) + " is not interactable";

        // ------------------------------------------------------------------ looking at the game

        public static IEnumerable<Button> ActiveButtons() =>
            EngineHost.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Button>()).Where(b => b != null);

        /// <summary>
        /// Each read runs GameObject.Find and yields null when the scene lacks the object or the
        /// component.
        /// </summary>
        public static CommonClasses Common => Find<CommonClasses>("CommonClasses");
        public static JalraraClasses Jalrara => Find<JalraraClasses>("JalraraClasses");

        static T Find<T>(string name) where T : Component
        {
            var go = GameObject.Find(name);
            return go == null ? null : go.GetComponent<T>();
        }

        public static Panel HandPanel(Panel.HAND_POS slot)
        {
            // Only direct children of HandPanelList are searched; the first active one in sibling
            // order whose hand_pos matches is returned.
            var list = GameObject.Find("HandPanelList");
            if (list == null) return null;
            foreach (Transform t in list.transform)
            {
                var p = t.GetComponent<Panel>();
                if (p != null && p.param.hand_pos == slot && p.gameObject.activeSelf) return p;
            }
            return null;
        }

        /// <summary>The open dialog (the oldest live DialogUI), or null.</summary>
        public static DialogUI OpenDialog() =>
            EngineHost.AllObjects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<DialogUI>()).FirstOrDefault(d => d != null);

        public static List<Button> DialogButtons(DialogUI dialog)
        {
            var list = new List<Button>();
            // Only direct, active children of Container with a Button count, so inactive templates
            // under Container drop out.
            var container = dialog.transform.Find("Container");
            if (container == null) return list;
            foreach (Transform t in container)
            {
                var b = t.GetComponent<Button>();
                if (b != null && t.gameObject.activeSelf) list.Add(b);
            }
            return list;
        }

        public static string TextOf(Transform t, string path)
        {
            // Null when the transform is null, the path finds nothing, the child is inactive
            // itself or it has no Text.
            var c = t == null ? null : t.Find(path);
            if (c == null || !c.gameObject.activeSelf) return null;
            var text = c.GetComponent<Text>();
            return text == null ? null : text.text;
        }

        static string Cell(Panel.Param p)
        {
            // A WILD_TYPE of NUMBER_AND_COLOR prints "WILD*", NUMBER prints the colour with "*",
            // and any other type prints colour and level, so colour C at level 3 prints "C3".
            string color = p.color == Panel.COLOR.WILD ? "WILD" : p.color.ToString();
            switch (p.wild_type)
            {
                case Panel.WILD_TYPE.NUMBER_AND_COLOR: return "WILD*";
                case Panel.WILD_TYPE.NUMBER: return color + "*";
                default: return color + p.level;
            }
        }

        /// <summary>What the player sees, read from the game's own model.</summary>
        public static string State()
        {
            var s = new StringBuilder();
            if (EngineHost.ActiveSceneName == "pv")
            {
                s.AppendLine("scene: pv (logo)");
                // The logo scene is shown as the sprites logo_spell01 to logo_spell06, each with
                // its alpha and x scale.
                for (int i = 1; i <= 6; i++)
                {
                    var logo = GameObject.Find("logo_spell0" + i);
                    if (logo != null)
                        s.AppendFormat("  {0} alpha {1:0.00} scale {2:0.00}\n", logo.name,
                            logo.GetComponent<SpriteRenderer>().color.a, logo.transform.localScale.x);
                }
                return s.ToString();
            }
            var jalrara = Jalrara;
            var common = Common;
            if (jalrara == null || common == null) return "scene: (no game objects)\n";

            s.AppendFormat("scene: main  state: {0}  playable: {1}  time: {2:0.0}s\n",
                GameService.state, GameService.is_avalable, Time.time);
            var board = new string[PositionManager.MAX_COL, PositionManager.MAX_ROW];
            if (jalrara.panel.fixedPanelList != null)
                foreach (Transform t in jalrara.panel.fixedPanelList.transform)
                {
                    var p = t.GetComponent<Panel>();
                    // Panels with a column or row outside 0-4 are left off the grid.
                    if (p != null && p.param.col_pos >= 0 && p.param.col_pos < 5 && p.param.row_pos >= 0 && p.param.row_pos < 5)
                        board[p.param.col_pos, p.param.row_pos] = Cell(p.param);
                }
            s.AppendLine("board (row 4 at the top):");
            // Rows print from the top down; each cell is padded to 8 characters so the column
            // footer lines up.
            for (int row = PositionManager.MAX_ROW - 1; row >= 0; row--)
            {
                s.Append("  " + row + " |");
                for (int col = 0; col < PositionManager.MAX_COL; col++) s.Append(" " + (board[col, row] ?? ".").PadRight(8));
                s.AppendLine();
            }
            s.AppendLine("      0        1        2        3        4");

            s.Append("hand:");
            foreach (var slot in new[] { Panel.HAND_POS.LEFT, Panel.HAND_POS.CENTER, Panel.HAND_POS.RIGHT })
            {
                var p = HandPanel(slot);
                s.Append("  " + slot.ToString().ToLowerInvariant() + ": ");
                if (p == null) { s.Append("-"); continue; }
                s.Append(Cell(p.param));
                // Wild type and any state other than HAND are added only when they differ from a
                // plain hand panel.
                if (p.param.wild_type != Panel.WILD_TYPE.NONE) s.Append(" (wild " + p.param.wild_type + ")");
                if (p.param.state != Panel.STATE.HAND) s.Append(" [" + p.param.state + "]");
                s.AppendFormat(" at ({0:0.00}, {1:0.00})", p.transform.position.x, p.transform.position.y);
            }
            s.AppendLine();
            s.AppendFormat("next: {0}\n", jalrara.deck.nextPanelColor);
            s.AppendFormat("score {0}  best {1}  stars {2}  turn {3}\n",
                ScoreModel.current_score, ScoreModel.best_score, PointModel.current_point, GameService.current_turn);

            var dialog = OpenDialog();
            if (dialog != null)
            {
                var c = dialog.transform.Find("Container");
                // Numbered from 1, the same numbering Choose takes.
                var labels = DialogButtons(dialog).Select((b, i) => (i + 1) + ":" + ButtonLabel(b));
                s.AppendFormat("dialog: \"{0}\" {1}  buttons [{2}]\n", TextOf(c, "TitleText"), Quote(TextOf(c, "MessageText")),
                    string.Join(" ", labels));
            }
            else s.AppendLine("dialog: none");

            var views = new List<string>();
            var dialogCanvas = GameObject.Find("Canvases/DialogCanvas");
            if (dialogCanvas != null)
                foreach (Transform v in dialogCanvas.transform)
                    if (v.gameObject.activeSelf && v.GetComponent<DialogUI>() == null)
                    {
                        var shown = Descendants(v).Where(t => t.gameObject.activeInHierarchy).ToList();
                        // Texts inside a button are left out, because the button list at the end
                        // already names those buttons.
                        var texts = shown.Where(t => t.GetComponent<Text>() != null && !string.IsNullOrEmpty(t.GetComponent<Text>().text)
                                                     && t.GetComponentInParent<Button>() == null)
                                         .Select(t => t.name + "=" + Quote(t.GetComponent<Text>().text));
                        views.Add(v.name + " " + string.Join(" ", texts) + " [" +
                                  string.Join(" ", shown.Where(t => t.GetComponent<Button>() != null).Select(t => t.name)) + "]");
                    }
            s.AppendLine("views: " + (views.Count == 0 ? "none" : string.Join("  ", views)));
            s.AppendLine("menu: " + (common.ui != null && common.ui.is_menu_on ? "open" : "closed"));
            // Only balloons on the screen are listed, each as its PointCount text.
            var balloons = EngineHost.AllObjects.Where(o => o.activeInHierarchy && o.GetComponent<PointBalloon>() != null
                                                            && OnScreen(o.transform.position))
                                                .Select(o => TextOf(o.transform, "PointCount")).ToList();
            if (balloons.Count > 0) s.AppendLine("balloons: " + string.Join(" ", balloons));

            var tutorial = GameObject.Find("TutorialObjects");
            // Tutorial markers are listed with their world positions only while TutorialObjects
            // has children.
            if (tutorial != null && tutorial.transform.childCount > 0)
            {
                var names = new List<string>();
                foreach (Transform t in tutorial.transform)
                    names.Add(string.Format("{0} at ({1:0.00}, {2:0.00})", t.name, t.position.x, t.position.y));
                s.AppendLine("tutorial: " + string.Join(", ", names));
            }
            return s.ToString();
        }

        /// <summary>
        /// Depth-first and pre-order: each child comes before its own children; inactive ones are
        /// included and the root itself is not.
        /// </summary>
        public static IEnumerable<Transform> Descendants(Transform root)
        {
            foreach (Transform t in root)
            {
                yield return t;
                foreach (var d in Descendants(t)) yield return d;
            }
        }

        /// <summary>
        /// Newlines become " / " so each entry stays on one line; null yields an empty string with
        /// no quotes.
        /// </summary>
        static string Quote(string text) => text == null ? "" : "\"" + text.Replace("\n", " / ") + "\"";

        public static string ButtonLabel(Button b)
        {
            // The label is looked for in order: the Text child, then the Icon sprite (icon_ok
            // reads as OK, icon_ng as CANCEL, any other name as itself), then the button's name.
            string text = TextOf(b.transform, "Text");
            if (!string.IsNullOrEmpty(text)) return text;
            var icon = b.transform.Find("Icon");
            var image = icon == null ? null : icon.GetComponent<Image>();
            if (image != null && image.sprite != null)
            {
                string n = image.sprite.name ?? "";
                if (n.Contains("icon_ok")) return "OK";
                if (n.Contains("icon_ng")) return "CANCEL";
                if (n.Length > 0) return n;
            }
            return b.name;
        }
    }
}
