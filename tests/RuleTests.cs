/*
 * Checks the game's rules by driving it through the GameTest harness and reading the results back.
 * Start loads a prefs file, Play, Climb and Miss run a climb, and Run sends scripted presses and
 * waits. Results come from three places: the screen dump Scr, stored prefs read by Pref as typed
 * strings such as "i:30", and the server log. Some tests stop the host, edit prefs.txt and call
 * Start(again: true) to launch again against the same stored prefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the jobs rest on; related cases grouped.
public class RuleTests : GameTest
{
    [Fact]
    public void CoinAndDiamondSetters_TotalsOnlyGrowAndClampAtZero()
    {
        Start();
        // Spending lowers monedas, but totalMonedas and monedasPartida keep only the 30 gained.
        GC.monedas += 30;
        GC.monedas -= 50;
        Assert.Equal((50, 30, 30), (GC.monedas, GC.totalMonedas, GC.monedasPartida));
        // Negative assignments clamp to zero without lowering the running totals, and the prefs
        // and screen mirror the clamped values.
        GC.monedas = -5;
        GC.diamantes += 3;
        GC.diamantes = -1;
        Assert.Equal((0, 30, 0, 3), (GC.monedas, GC.totalMonedas, GC.diamantes, GC.totalDiamantes));
        string s = Scr;
        Assert.Contains("Coins: 0", s);
        Assert.Contains("Diamonds: 0", s);
        Assert.Equal(new[] { "i:0", "i:30", "i:0", "i:3" }, new[] { Pref("monedas"), Pref("totalmonedas"), Pref("diamantes"), Pref("totaldiamantes") });
    }

    [Fact]
    public void EndOfRun_RecordDailyBestTotalsAndLines()
    {
        // Stored best 10, total height 40 over 3 runs and a daily best of 2 dated today, so the
        // daily counter is not reset on launch.
        Start(prefs: new[] { "maxaltura=i:10", "totalaltura=i:40", "totalpartidas=i:3", "maxdia=i:2", "sesionesfecha=s:" + Today });
        Play();
        Climb(3);
        Miss();
        string s = Scr;
        foreach (string t in new[] { "EndBestLabel: BEST", "EndBest: 10", "RecordLine: BEST (at height 9.5)",
            "AverageLine: AVERAGE (at height 10.5)", "TodayLine: TODAY (at height 2.5)" })
            Assert.Contains(t, s);
        Assert.DoesNotContain("NEW RECORD", s);
        GC.inGame = false;
        // A run of 3 does not beat 10, so only the daily best rises to 3, while the totals become
        // 40+3=43 and 3+1=4 runs.
        Assert.Equal(new[] { "i:10", "i:3", "i:43", "i:4" }, new[] { Pref("maxaltura"), Pref("maxdia"), Pref("totalaltura"), Pref("totalpartidas") });
        Menu();
        Play();
        // Climbing 11 beats 10, which sets both bests to 11, moves the record line up, raises the
        // totals to 54 and 5 runs, and counts one achievement run.
        Climb(11);
        Miss();
        s = Scr;
        Assert.Contains("NEW RECORD!", s);
        Assert.Contains("RecordLine: BEST (at height 10.5)", s);
        Assert.Equal(new[] { "i:11", "i:11", "i:54", "i:5", "i:1" },
            new[] { Pref("maxaltura"), Pref("maxdia"), Pref("totalaltura"), Pref("totalpartidas"), Pref("partidasach") });
    }

    [Fact]
    public void Sessions_CountedEachLaunchDaysOncePerDay()
    {
        // The date is two days back, written in the same invariant "g" form, so the launch sees a
        // new day.
        string old = DateTime.Now.AddDays(-2).ToString("g", CultureInfo.InvariantCulture);
        Start(prefs: new[] { "sesiones=i:5", "sesionesfecha=s:" + old, "sesionesach=i:3", "maxdia=i:9" });
        // Every launch adds a session, while a new day adds a session day and resets the daily
        // best to 0.
        Assert.Equal(new[] { "i:6", "i:4", "i:0" }, new[] { Pref("sesiones"), Pref("sesionesach"), Pref("maxdia") });
        Assert.NotEqual("s:" + old, Pref("sesionesfecha"));
        // The daily best is restored so that a same-day relaunch can be shown to keep it.
        GC.maxDia = 9;
        PlayerPrefs.SetInt("maxdia", 9);
        Start(again: true);
        Assert.Equal(new[] { "i:7", "i:4", "i:9" }, new[] { Pref("sesiones"), Pref("sesionesach"), Pref("maxdia") });
        // The host is stopped before prefs.txt is rewritten, so the next Start reads the edited
        // file.
        h.Stop();
        string f = Path.Combine(dir, "prefs.txt");
        File.WriteAllLines(f, File.ReadAllLines(f).Select(l => l.StartsWith("sesionesfecha=") ? "sesionesfecha=s:garbage" : l));
        Start(again: true);
        // An unparseable stored date is treated as a new day, so the day count still rises from 4
        // to 5.
        Assert.Equal(new[] { "i:8", "i:5" }, new[] { Pref("sesiones"), Pref("sesionesach") });
    }

    [Fact]
    public void HoldGeneration_FirstLineAndWeights()
    {
        Start();
        var c = AC.dificultad.generacionAgarres;
        // Only breakable holds carry weight, so every non-empty cell outside the fixed start holds
        // must come out Rompible.
        c.normal = c.giratorio = c.vacio = K(0);
        c.rompible = K(1);
        Run("press Play");
        for (int l = 0; l < 12; l++)
            for (int col = 0; col < AC.ancho; col++)
            {
                Agarre.Type t = Hold(l, col).tipo;
                bool normal = (l == 0 && col == 4) || (l == 1 && (col == 3 || col == 5));
                // The first 12 rows form a checkerboard: cells with an odd row+column sum are
                // empty, and the start holds at (0,4), (1,3) and (1,5) are Normal.
                Assert.Equal((l + col) % 2 == 1 ? Agarre.Type.Vacio : normal ? Agarre.Type.Normal : Agarre.Type.Rompible, t);
            }
        c.rompible = K(0);
        c.giratorio = K(1);
        Assert.Equal(Agarre.Type.Giratorio, c.GetType(5, false));
        c.giratorio = K(0);
        c.vacio = K(1);
        // The second argument gates Fake: with only the empty weight set, true yields Fake and
        // false never does.
        Assert.Equal(Agarre.Type.Fake, c.GetType(5, true));
        Assert.NotEqual(Agarre.Type.Fake, c.GetType(5, false));
        c.normal = K(0.01f);
        c.giratorio = K(1);
        Agarre a = new Agarre(Agarre.Type.Vacio, 20, 0, true);
        Func<int> normals = () => Enumerable.Range(0, 100).Count(i => c.GetType(20, false, a) == Agarre.Type.Normal);
        // The counters are cleared before sampling, so the 0.01 normal weight against 1 for
        // rotating gives at most 10 Normal in 100.
        Agarre.ResetCounters();
        Assert.InRange(normals(), 0, 10);
        // Three rotating holds are created in row 20; after that nearly every draw turns Normal.
        for (int i = 0; i < 3; i++) new Agarre(Agarre.Type.Giratorio, 20, 2 * i);
        Assert.InRange(normals(), 90, 100);
    }

    [Fact]
    public void PickupValues_CoinChestTimeDiamond()
    {
        Start();
        Play();
        Func<string, Premio> p = t => (Premio)PoolManager.Spawn(t, Vector3.zero, Quaternion.identity);
        p("Moneda").Get();
        p("Cofre").Get();
        p("Diamante").Get();
        // One coin, one chest and one diamond together give 81 coins and 6 diamonds.
        Assert.Equal((81, 6), (GC.monedas, GC.diamantes));
        GC.tiempo = 2;
        // A time pickup adds 3 seconds, from 2 to 5, but from 9 it stops at a cap of 10.
        p("Tiempo").Get();
        Assert.Equal(5, GC.tiempo, 3);
        GC.tiempo = 9;
        p("Tiempo").Get();
        Assert.Equal(10, GC.tiempo, 3);
        P.line = 700;
        GC.tiempo = 5;
        p("Tiempo").Get();
        Assert.Equal(6, GC.tiempo, 3);
    }

    [Fact]
    public void Sceneries_UnlockAboveHeightAndTooFewDiamondsOpenTheCoinStore()
    {
        Start(prefs: new[] { "totalaltura=i:48", "diamantes=i:4" });
        // A stored height of 48 leaves Bosque shown as 2 short.
        Assert.Contains("Need_Bosque: 2", Run("press Maps") + Scr);
        // With too few diamonds, buying opens the coin shop instead of the confirm dialog.
        string s = Run("press Buy_Desierto") + Scr;
        Assert.Contains("CloseCoinShop", s);
        Assert.DoesNotContain("ConfirmText", s);
        // Setting a locked map leaves the active scenery at Vacio.
        GC.escenarios.Set("Desierto");
        Assert.Equal("Vacio", GC.escenarios.activo.name);
        Run("press CloseCoinShop", "press CloseMaps");
        Play();
        Climb(2);
        Miss();
        Assert.False(GC.bannerEscenario.activeSelf);
        Menu();
        Play();
        Climb(1);
        Miss();
        Menu();
        // The unlock appears only after the second run. Pressing NewMap clears it, stores
        // es_Bosque and logs the unlock to the server.
        Assert.Contains("NewMapText: New map unlocked!", Scr);
        Assert.DoesNotContain("NewMapText", Run("press NewMap", "press CloseMaps") + Scr);
        Assert.Equal("i:1", Pref("es_Bosque"));
        Assert.Contains("map unlock Bosque", ServerLog);
    }

    [Fact]
    public void CharacterPurchaseAndDrawPool_OnlyUnownedNothingWhenAllOwned()
    {
        Start(prefs: new[] { "monedas=i:200", "diamantes=i:30", "Flush=i:1" });
        // Flush is already owned, so Purchase refuses and no diamonds are spent.
        Assert.False(Shop.instance.GetCharacter("Flush").Purchase());
        Assert.Equal(30, GC.diamantes);
        Run("press OpenShop", "press Draw", "wait 8");
        Assert.Equal(new[] { "i:1", "s:Slender" }, new[] { Pref("Slender"), Pref("active") });
        Run("press Continue", "press OpenShop");
        // Once every character is owned, the Draw button is dropped from the button row.
        Assert.DoesNotContain("Draw", Scr.Split('\n').First(l => l.StartsWith("buttons")));
        Run("menu SORTEO", "wait 8");
        Assert.Equal("Slender", Shop.instance.active._name);
        // A second draw through the SORTEO menu keeps the active character and logs no second
        // earn.
        Assert.Single(h.server.Log, l => l.StartsWith("char earn"));
    }

    [Fact]
    public void Challenge_LostGivesTheSavedCharacterBack()
    {
        Start(seed: 2, prefs: "totalpartidas=i:1");
        Easy();
        Run("press Challenge");
        string who = Shop.instance.active._name;
        // The challenge sets a goal line, and losing at height 2 ends the run below it.
        Assert.Contains("GoalLine: GOAL (at height 29.5)", Scr);
        Climb(2);
        Miss();
        Assert.Contains("EndHeight: 2", Scr);
        Menu();
        // Losing returns the character saved before the challenge and removes the challenge
        // character's pref.
        Assert.Equal("Timmy", Shop.instance.active._name);
        Assert.Null(Pref(who));
        Assert.Contains("Body=climber_timmy", Scr);
    }

    [Fact]
    public void MultiKeyDictionary_IndexerAddsContainsKeyDoesNot()
    {
        var d = new MultiKeyDictionary<string, int, string>();
        Assert.False(d.ContainsKey("a", 1));
        Assert.Empty(d);
        // The outer indexer creates the inner entry for "a", while ContainsKey never adds one.
        d["a"][1] = "x";
        Assert.True(d.ContainsKey("a", 1));
        Assert.False(d.ContainsKey("a", 2));
        // Just reading d["b"] adds an empty inner entry, so Count becomes 2.
        Assert.Empty(d["b"]);
        Assert.Equal(2, d.Count);
    }

    [Fact]
    public void GiftTimer_TextAndStates()
    {
        Start();
        BannerPremio b = Resources.FindObjectsOfTypeAll<BannerPremio>()[0];
        b.gameObject.SetActive(true);
        Assert.True(b.server.activeSelf);
        APICom.instance.status = APICom.Status.Connected;
        var cases = new Dictionary<double, string> { { 3725, "1h:02m:05s" }, { 45, "45s" }, { 36000, "10h:00m:00s" }, { 600, "10m:00s" }, { 61, "1m:01s" }, { 5, "5s" } };
        foreach (var c in cases)
        {
            // The extra half second must not change the display, so partial seconds are dropped.
            // Hours show as h:mm:ss, minutes as m:ss, and anything under a minute as plain
            // seconds.
            GC.nextreward = GC.servertime + c.Key + 0.5;
            h.Frame();
            Assert.Equal("Next gift in " + c.Value, b.timer.text);
            Assert.True(b.cuenta.activeSelf && !b.premio.activeSelf);
        }
        // Once the reward time is past, the gift panel replaces the countdown.
        GC.nextreward = GC.servertime - 1;
        h.Frame();
        Assert.True(b.premio.activeSelf && !b.cuenta.activeSelf);
    }

    [Fact]
    public void Autopilot_ChargesWithLinesAndRunsOut()
    {
        Start();
        Play(60);
        Autopilot a = P.player.power;
        // A charge and duration of 4 mean each 2 lines climbed fill the power by 0.5.
        a.carga = a.duracion = 4;
        Climb(2);
        Assert.Equal(0.5f, a.Remaining());
        Run("press Special");
        // At half charge neither Special nor Apply can start the power.
        a.Apply();
        Assert.False(a.IsActive());
        Climb(2);
        Assert.Equal(1f, a.Remaining());
        Run("press Special");
        Assert.True(a.IsActive());
        // While active, climbing drains the power at the same rate, and it turns off when empty.
        Climb(2);
        Assert.Equal(0.5f, a.Remaining());
        Climb(2);
        Assert.False(a.IsActive());
        Assert.Equal(0f, a.Remaining());
    }

    [Fact]
    public void PoolManager_ReusesRecycledItems()
    {
        Start();
        PoolItem a = PoolManager.Spawn("Moneda", Vector3.zero, Quaternion.identity);
        a.Recycle();
        // A second Recycle must not queue the item twice, so only b reuses a and c is new.
        a.Recycle();
        PoolItem b = PoolManager.Spawn("Moneda", Vector3.one, Quaternion.identity);
        PoolItem c = PoolManager.Spawn("Moneda", Vector3.one, Quaternion.identity);
        Assert.Same(a, b);
        Assert.NotSame(b, c);
        Assert.True(b.gameObject.activeSelf);
        // An unknown prefix falls back to a pool whose name starts with Vacio.
        Assert.StartsWith("Vacio", PoolManager.SpawnRandom("Nope", Vector3.zero).pool);
        Assert.Equal("Bosque1", PoolManager.SpawnRandom("Bosque", Vector3.zero).pool);
        // ReciclePool deactivates every live item of that pool.
        PoolManager.ReciclePool("Moneda");
        Assert.False(b.gameObject.activeSelf || c.gameObject.activeSelf);
    }

    [Fact]
    public void SwipeManager_TapsAndSwipesApart()
    {
        Start();
        var got = new List<string>();
        SwipeManager.instance.onTap += x => got.Add("tap");
        SwipeManager.instance.onSwipe += x => got.Add(x.direction.ToString());
        h.Tap(true);
        h.Drag(300);
        h.Drag(-300);
        // One tap and two 300-unit drags are reported in order, as a tap, then Right, then Left.
        Assert.Equal(new[] { "tap", "Right", "Left" }, got);
        Play();
        // During play a horizontal drag must not climb a line.
        h.Drag(300);
        h.Wait(0.3f);
        Assert.Equal(0, P.line);
    }
}
