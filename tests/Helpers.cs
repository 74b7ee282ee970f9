/*
 * Gives each test a fresh GameHost with its own temporary data directory, a prefs.txt written from
 * the given lines, a fixed seed, an offline flag and a language. Tests drive the host through
 * command strings and taps, and read the saved prefs back from that file. GameController and
 * ArrayControl are reached through static instances, so tests run one after another. Dispose stops
 * the host and deletes the directory.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh game a test: its own data dir, fixed seed, output kept out of the console.
public abstract class GameTest : IDisposable
{
    protected GameHost h;
    protected string dir;
    protected static GameController GC => GameController.instance;
    protected static ArrayControl AC => ArrayControl.instance;
    protected static PlayerControl P => ArrayControl.instance.player;
    protected static string Today => DateTime.Now.ToString("g", CultureInfo.InvariantCulture);
    protected static AnimationCurve K(float v) => new AnimationCurve(new Keyframe(0, v));

    /// <summary>
    /// With again set, the last directory and its saved prefs are kept and prefs is ignored, so a
    /// restart sees what the previous game wrote.
    /// </summary>
    protected void Start(int seed = 1, bool offline = false, string lang = "English", bool again = false, params string[] prefs)
    {
        h?.Stop();
        if (!again)
        {
            // The previous test's directory is deleted before a new one is made.
            Wipe();
            dir = Path.Combine(Path.GetTempPath(), "climbtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllLines(Path.Combine(dir, "prefs.txt"), prefs);
        }
        h = new GameHost(new GameHost.Options { data = dir, seed = seed, offline = offline, lang = lang }, s => { });
        h.Wait(1);
    }

    protected string Run(params string[] cmds) => string.Concat(cmds.Select(h.Run));
    protected string Scr => h.Run("screen");
    /// <summary>
    /// Gives the text after "key=" on the first matching line, or null if there is none;
    /// "playerid=abc" gives "abc".
    /// </summary>
    protected string Pref(string key) => File.ReadAllLines(Path.Combine(dir, "prefs.txt"))
        .Where(l => l.StartsWith(key + "=")).Select(l => l.Substring(key.Length + 1)).FirstOrDefault();
    protected string ServerLog => string.Join("\n", h.server.Log);

    // Only Normal holds from now on; Play builds the wall with it.
    protected void Easy()
    {
        var c = AC.dificultad.generacionAgarres;
        c.giratorio = c.rompible = c.vacio = K(0);
    }

    protected void Play(float time = 10)
    {
        Easy();
        GC.maxTime = time;
        Run("press Play");
    }

    // Taps towards the middle of the wall, one climb a tap.
    protected void Climb(int n)
    {
        // Tap(true) aims up-left, as Miss relies on: right of the middle the tap goes left,
        // otherwise right.
        for (int i = 0; i < n; i++) { h.Tap(P.spot > AC.ancho / 2); h.Wait(0.3f); }
    }

    protected Agarre Hold(int line, int col) => AC.parrilla[line].agarres[col];

    // The hold up-left goes, the tap misses, the run ends after the fall.
    protected void Miss()
    {
        Hold(P.line + 1, P.spot - 1).tipo = Agarre.Type.Vacio;
        h.Tap(true);
        h.Wait(1.5f);
    }

    protected Premio Put(Agarre a, string type)
    {
        return a.item.premio = (Premio)PoolManager.Spawn(type, a.item.transform.position, Quaternion.identity);
    }

    protected void Menu()
    {
        h.Wait(3);
        Run("press Menu");
    }

    void Wipe()
    {
        // A failed delete is ignored.
        try { if (dir != null) Directory.Delete(dir, true); } catch (Exception) { }
    }

    public void Dispose()
    {
        h?.Stop();
        Wipe();
    }
}
