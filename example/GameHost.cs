// The host's part: sets the platform up, loads scene 0, runs frames and carries out the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Runs one game in this process: the constructor builds the world, Run turns a typed command into
/// frames and clicks, and Screen and Wall print the scene back as lines.
/// </summary>
public class GameHost
{
    public class Options
    {
        public string data = "data";
        /// <summary>
        /// Changes with every start, so a run repeats only when a seed is given; the constructor
        /// feeds it to UnityEngine.Random.InitState.
        /// </summary>
        public int seed = Environment.TickCount;
        public bool offline;
        public string lang = "English";
        /// <summary>
        /// Handed to server.Start; Program's usage line gives it in seconds.
        /// </summary>
        public double gift = 300;
    }

    /// <summary>
    /// Only one host is live at a time: each new host stops the previous one and takes its place.
    /// </summary>
    public static GameHost Current { get; private set; }
    public readonly Options options;
    public readonly GameServer server = new GameServer();
    // Where each printed line goes (standard output by default).
    public Action<string> Out;
    /// <summary>
    /// Holds every line printed since the last Run began, so Run can return them even when Out is
    /// null.
    /// </summary>
    readonly StringBuilder said = new StringBuilder();
    /// <summary>
    /// The simulated mouse that Frame passes to Input.SimulateMouse on every frame; Tap and Drag
    /// change it between frames.
    /// </summary>
    bool held;
    Vector2 pointer;

    // A fresh game in this process: the engine, the services and the game's statics start over.
    public GameHost(Options options, Action<string> output = null)
    {
        // Stops the old host's server before this one starts its own.
        Current?.Stop();
        Current = this;
        this.options = options;
        Out = output ?? Console.WriteLine;
        Engine.Reset();
        Social.Reset();
        // These statics outlive a scene, so they are cleared here; otherwise a second game in the
        // same process would start with the first one's translation state and challenge button.
        Traduccion.init = false;
        BotonChallenge.instance = null;
        // Game log lines go through Print, so they also end up in the text Run returns.
        Engine.Log = Print;
        Directory.CreateDirectory(options.data);
        // The directory is created first, and the path is made absolute against the current
        // working directory at this moment.
        Application.persistentDataPath = Path.GetFullPath(options.data);
        UnityEngine.Random.InitState(options.seed);
        Network(!options.offline);
        // Matched without regard to case, so "spanish" works; a name that is not a SystemLanguage
        // member makes Enum.Parse throw here.
        Application.systemLanguage = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), options.lang, true);
        // Must come before any scene is built, because BuildGame copies Scenes.serverUrl into
        // APICom.
        Scenes.serverUrl = server.Start(options.gift);
        Engine.RegisterScene(0, Scenes.BuildLoader);
        Engine.RegisterScene(1, Scenes.BuildGame);
        // Both builders are registered before the first load, so a load of either index finds its
        // builder.
        Engine.LoadScene(0);
    }

    public void Stop()
    {
        server.Stop();
        // Stopping an older host leaves a newer Current alone.
        if (Current == this) Current = null;
    }

    public void Print(string line)
    {
        // The line is appended before Out runs, so it stays in said even if Out throws or is null.
        said.AppendLine(line);
        Out?.Invoke(line);
    }

    // Runs one typed command; returns what it printed (the game's log included).
    public string Run(string command)
    {
        // Run returns only this command's lines, including log lines from the frames it runs.
        said.Clear();
        // Splits into at most two parts, the verb and the whole rest. For example, "menu Reset
        // All" gives the verb "menu" and the arg "Reset All"; an empty or blank command gives no
        // parts and does nothing.
        string[] w = command.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        string arg = w.Length > 1 ? w[1].Trim() : "";
        try
        {
            // Only the verb is lowercased; the argument keeps its case, so button names and menu
            // labels must match exactly.
            switch (w.Length == 0 ? "" : w[0].ToLowerInvariant())
            {
                case "": break;
                // Parsed in the invariant culture, so "0.5" works on any machine; a missing or
                // non-numeric argument throws FormatException, which is caught below.
                case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                // Any argument other than "left" taps the right side; in the same way, network
                // turns off for anything but "on".
                case "tap": Tap(arg == "left"); break;
                case "drag": Drag(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "press": Press(arg); break;
                case "screen": Screen(); break;
                case "network": Network(arg == "on"); break;
                case "menu": Menu(arg); break;
                default: Print("unknown command: " + command + " (wait S, tap left|right, drag DX, press NAME, screen, network on|off, menu LABEL, quit)"); break;
            }
        }
        catch (FormatException)
        {
            // Only parse failures are caught here; any other exception from a command reaches the
            // caller.
            Print("not a number: " + arg);
        }
        return said.ToString();
    }

    // One frame: web answers that arrived are in, the pointer is set, the engine steps.
    public void Frame()
    {
        UnityWebRequest.WaitPending();
        Input.SimulateMouse(held, pointer);
        Engine.Step();
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames: with a frame time of 0.02, "wait 1" runs 50 frames and "wait
        // 0.005" runs none.
        for (int i = (int)Math.Round(seconds / Engine.FrameTime); i > 0; i--) Frame();
    }

    public void Tap(bool left)
    {
        // Taps the left or right quarter of the screen at mid height, for example x 200 or 600 on
        // an 800-wide screen.
        pointer = new Vector2(UnityEngine.Screen.width * (left ? 0.25f : 0.75f), UnityEngine.Screen.height / 2f);
        held = true;
        // Two held frames and then a released one, so the game sees the press begin, continue and
        // end.
        Frame();
        Frame();
        held = false;
        Frame();
    }

    public void Drag(float dx)
    {
        pointer = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
        held = true;
        Frame();
        // Ten equal steps: "drag 100" moves the pointer 10 a frame and ends 100 to the right of
        // the centre.
        for (int i = 0; i < 10; i++)
        {
            pointer.x += dx / 10;
            Frame();
        }
        held = false;
        Frame();
    }

    // The first active object named so with a Button; refused when it or a CanvasGroup above it is not interactable.
    public void Press(string name)
    {
        // FindObjectsOfType returns only active objects, and the first exact, case-sensitive name
        // match wins, so button names need to be unique.
        Button b = UnityEngine.Object.FindObjectsOfType<Button>().FirstOrDefault(x => x.name == name);
        string why = b == null ? "no active button named " + name : Blocked(b);
        if (why != null)
        {
            Print("cannot press " + name + ": " + why);
            return;
        }
        b.onClick.Invoke();
        // One frame after the click lets what it started take effect before the command returns.
        Frame();
    }

    static string Blocked(Button b)
    {
        if (!b.interactable) return "it is not interactable";
        // Walks from the button up to the root; only enabled CanvasGroups count, and the first
        // non-interactable one found gives the reason.
        for (Transform t = b.transform; t != null; t = t.parent)
            foreach (CanvasGroup g in t.GetComponents<CanvasGroup>())
                if (g.enabled && !g.interactable) return "the CanvasGroup on " + t.name + " is not interactable";
        return null;
    }

    // Active texts in hierarchy order, shown sprites, pressable buttons and the sounds since the last screen.
    public void Screen()
    {
        List<string> sprites = new List<string>(), buttons = new List<string>();
        // Starts at each root object and lets Show descend, so children print in hierarchy order
        // under their root.
        foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<GameObject>().Where(o => o.transform.parent == null))
            Show(root.transform, sprites, buttons);
        Wall();
        Print("sprites: " + string.Join(", ", sprites));
        Print("buttons: " + string.Join(", ", buttons));
        // Groups sounds by name with repeat counts, so coin, coin, ring prints "coin x2, ring";
        // the list is then cleared so the next screen shows only new sounds.
        Print("sounds: " + string.Join(", ", AudioSource.played.GroupBy(s => s).Select(s => s.Count() > 1 ? s.Key + " x" + s.Count() : s.Key)));
        AudioSource.played.Clear();
    }

    void Show(Transform t, List<string> sprites, List<string> buttons)
    {
        // An inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf) return;
        Text text = t.GetComponent<Text>();
        if (text != null && text.enabled && text.text != "")
        {
            string line = "  " + t.name + ": " + text.text.Replace("\n", " / ");
            // Border lines also report their world height, with at most two decimals.
            if (t.GetComponent<PlaceAtBorder>() != null)
                line += " (at height " + t.position.y.ToString("0.##", CultureInfo.InvariantCulture) + ")";
            // Texts with a mesh effect also report their generated vertex count and horizontal
            // extent.
            if (t.GetComponent<BaseMeshEffect>() != null && text.vertices.Count > 0)
                line += string.Format(CultureInfo.InvariantCulture, " [mesh: {0} vertices, x {1:0.#} to {2:0.#}]",
                    text.vertices.Count, text.vertices.Min(v => v.position.x), text.vertices.Max(v => v.position.x));
            Print(line);
        }
        Slider slider = t.GetComponent<Slider>();
        if (slider != null && slider.enabled)
            Print(string.Format(CultureInfo.InvariantCulture, "  {0}: {1:0.##} of {2:0.##}", t.name, slider.value, slider.maxValue));
        Image img = t.GetComponent<Image>();
        if (img != null && img.enabled && img.sprite != null) sprites.Add(t.name + "=" + img.sprite.name);
        Button b = t.GetComponent<Button>();
        // A button is listed only when Blocked finds no reason, the same test Press applies.
        if (b != null && Blocked(b) == null) buttons.Add(t.name);
        foreach (Transform child in t) Show(child, sprites, buttons);
    }

    // What the camera shows of the wall during a run: the lines around the climber (@), a cell a column.
    void Wall()
    {
        ArrayControl a = ArrayControl.instance;
        // Prints nothing outside a run or before the grid has any lines.
        if (a == null || !GameController.instance.inGame || a.parrilla.Count == 0) return;
        PlayerControl p = a.player;
        Print("wall (line " + p.line + ", column " + p.spot + "; N normal, G spinning, g spun away, R breakable, F fake; m coin, t time, c chest, d diamond):");
        for (int l = Math.Min(p.line + 5, a.parrilla.Count - 1); l >= Math.Max(p.line - 1, 0); l--)
        {
            List<Agarre> row = a.parrilla[l].agarres;
            if (row.Count == 0) continue;
            // The line number is right-aligned in six characters, followed by three characters for
            // each cell.
            StringBuilder sb = new StringBuilder(l.ToString().PadLeft(6) + " ");
            for (int c = 0; c < row.Count; c++)
                sb.Append(l == p.line && c == p.spot ? " @ " : Cell(row[c]));
            Print(sb.ToString().TrimEnd());
        }
    }

    static string Cell(Agarre h)
    {
        if (h.tipo == Agarre.Type.Vacio || h.item == null) return " . ";
        string k = h.tipo.ToString().Substring(0, 1);
        Faded faded = h.item.GetComponent<Faded>();
        // A spinning hold whose Faded value is at or below agarrable shows as g; SpinHold gives
        // every Giratorio pool item a Faded.
        if (h.tipo == Agarre.Type.Giratorio && faded.currValue <= faded.agarrable) k = "g";
        // The prize letter comes from indexing "mtcd" by the prize type's numeric value, so that
        // enum's order must follow the legend Wall prints.
        return " " + k + (h.item.premio == null ? " " : "mtcd"[(int)h.item.premio.tipo].ToString());
    }

    public void Network(bool on)
    {
        Application.internetReachability = on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    // Runs a scene component's [ContextMenu(label)] method, as the editor's context menu would.
    public void Menu(string label)
    {
        // Active components come first, then everything loaded, including inactive objects and
        // prefabs, so a component can be visited twice; only parameterless methods, private ones
        // included, whose ContextMenu label matches exactly count, and only the first match is
        // invoked.
        foreach (MonoBehaviour mb in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Concat(Resources.FindObjectsOfTypeAll<MonoBehaviour>()))
            foreach (MethodInfo m in mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (m.GetParameters().Length == 0 && m.GetCustomAttributes<ContextMenu>().Any(a => a.menuItem == label))
                {
                    m.Invoke(mb, null);
                    Frame();
                    return;
                }
        Print("no context menu item " + label);
    }
}
