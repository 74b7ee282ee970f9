/*
 * Each test launches the game through Start, optionally seeding saved values as "key=type:value"
 * lines in the format the PlayerPrefs stub reads, then drives it with taps, waits and named
 * commands. Results are read from the screen text in Scr, from stored values through Pref, which
 * gives the raw "i:"/"s:" form and null for an absent key, from the server log and from fields of
 * game objects. With no seeded prefs a game starts at 70 coins and 5 diamonds, the figure the
 * balance checks build on. Start(again: true) is used after changes to check which values survive
 * a fresh launch.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using GooglePlayGames;
using Xunit;

// One test a job of DESIGN.md, through the example's scene and host.
public class JobTests : GameTest
{
    [Fact]
    public void StartUp_ReadsProgressAndPlacesLines()
    {
        // sesionesfecha is seeded with today's date, so the session count carries on from 2 and is
        // saved as 3.
        Start(prefs: new[] { "monedas=i:150", "diamantes=i:7", "maxaltura=i:12", "totalaltura=i:40", "totalpartidas=i:4",
            "maxdia=i:8", "sesiones=i:2", "sesionesfecha=s:" + Today, "lang=s:Spanish" });
        string s = Scr;
        // With best 12, a total height of 40 over 4 games and today's best 8, the record, average
        // and today lines sit at 11.5, 10.5 and 7.5.
        foreach (string t in new[] { "Coins: 150", "Diamonds: 7", "Best: 12", "PlayLabel: JUGAR",
            "RecordLine: MEJOR (at height 11.5)", "AverageLine: MEDIA (at height 10.5)", "TodayLine: HOY (at height 7.5)" })
            Assert.Contains(t, s);
        Assert.Equal("i:3", Pref("sesiones"));
    }

    [Fact]
    public void Run_TapsClimbDiagonallyAndAMissEndsIt()
    {
        Start();
        Play();
        h.Tap(true);
        h.Wait(0.3f);
        Assert.Equal((1, 3), (P.line, P.spot));
        Assert.Contains("Height: 1", Scr);
        // Each of these five taps climbs one line and moves one spot, taking (1,3) to (6,8).
        for (int i = 0; i < 5; i++) { h.Tap(false); h.Wait(0.3f); }
        Assert.Equal((6, 8), (P.line, P.spot));
        Assert.Empty(AC.parrilla[1].agarres);
        Assert.True(AC.parrilla.Count >= 18);
        // This tap misses, ending the run at height 6, which becomes the record, the total height
        // and the first counted game.
        h.Tap(false);
        h.Wait(1.5f);
        string s = Scr;
        Assert.False(GC.inGame);
        foreach (string t in new[] { "EndHeight: 6", "NEW RECORD!", "scream_low" })
            Assert.Contains(t, s);
        Assert.Equal(new[] { "i:6", "i:6", "i:1" }, new[] { Pref("maxaltura"), Pref("totalaltura"), Pref("totalpartidas") });
    }

    [Fact]
    public void Pickups_AreCollectedOnEnteringTheirHold()
    {
        Start();
        // itemsChance is raised through K(100); the loop then expects at least three of the six
        // holds to carry a prize.
        AC.dificultad.generacionAgarres.itemsChance = K(100);
        Play();
        int coins = 0, dias = 0, got = 0;
        for (int i = 0; i < 6; i++)
        {
            // The next hold is one line up and one spot to the right, or to the left once the spot
            // is above 4.
            Agarre next = Hold(P.line + 1, P.spot + (P.spot > 4 ? -1 : 1));
            Premio p = next.item.premio;
            Climb(1);
            if (p == null) continue;
            got++;
            // Moneda counts 1 coin, Cofre 10 coins and Diamante 1 diamond, for example two Moneda
            // and one Cofre make 70 + 12 = 82 coins.
            coins += p.tipo == Premio.Type.Moneda ? 1 : p.tipo == Premio.Type.Cofre ? 10 : 0;
            dias += p.tipo == Premio.Type.Diamante ? 1 : 0;
            Assert.Null(next.item.premio);
        }
        Assert.True(got >= 3);
        Assert.Equal((70 + coins, 5 + dias), (GC.monedas, GC.diamantes));
        Miss();
        Assert.Contains("EndCoins: " + coins, Scr);
    }

    // Climbs two lines with a power that charges in two, then starts it.
    void Power(string who)
    {
        Start(prefs: new[] { who + "=i:1", "active=s:" + who });
        Play(60);
        // Setting carga before the two climbs lets the special be pressed straight away.
        P.player.power.carga = 2;
        Climb(2);
        Run("press Special");
    }

    [Fact]
    public void Powers_ClimbFlyAndIman()
    {
        Power("Flush");
        float t = GC.tiempo;
        h.Wait(0.5f);
        Assert.True(P.player.power.IsActive() && P.line > 3);
        Assert.Equal(t, GC.tiempo);
        h.Wait(3);
        Assert.Equal(12, P.line);
        Assert.False(P.player.power.IsActive());

        Power("Slender");
        h.Wait(0.4f);
        Assert.Contains("SlenderFog=slender_fog", Scr);
        h.Wait(1);
        Assert.Equal(12, P.line);
        Assert.Contains("Height: 12", Scr);
        Assert.False(P.player.power.IsActive());

        Power("Timmy");
        Assert.True(P.player.power.IsActive());
        // A coin is placed on hold (5,1) while Timmy's power is active; after the climb it is
        // counted (70 + 1 = 71) and its object is switched off.
        Premio coin = Put(Hold(5, 1), "Moneda");
        Climb(1);
        h.Wait(2);
        Assert.Equal(71, GC.monedas);
        Assert.False(coin.gameObject.activeSelf);
    }

    [Fact]
    public void CharacterShop_DragSelectBuyAndTooFew()
    {
        Start(prefs: "diamantes=i:12");
        // Dragging by -486 lands the carousel on Flush, priced at 10, so buying it takes 12
        // diamonds down to 2.
        Run("press OpenShop", "drag -486", "wait 3");
        Assert.Equal("Flush", Shop.instance.NearestName());
        Assert.Contains("Price: 10", Scr);
        Run("press Select", "wait 3");
        Assert.Equal(new[] { "i:1", "s:Flush", "i:2" }, new[] { Pref("Flush"), Pref("active"), Pref("diamantes") });
        Assert.Contains("char purchase Flush", ServerLog);
        Assert.Contains("PlayLabel: PLAY", Scr);
        Run("press OpenShop", "drag -486", "wait 3");
        Assert.Equal("Slender", Shop.instance.NearestName());
        // With only 2 diamonds left, selecting Slender opens the coin shop instead and Slender
        // stays unowned.
        Run("press Select", "wait 1");
        Assert.Contains("CloseCoinShop", Scr);
        Assert.Null(Pref("Slender"));
        // Dragging by 1000 goes back to Timmy, who is selected for free and logged to the server.
        Run("press CloseCoinShop", "drag 1000", "wait 3", "press Select", "wait 3");
        Assert.Equal("s:Timmy", Pref("active"));
        Assert.Contains("char select Timmy", ServerLog);
        Run("press Play");
        Assert.Contains("Body=climber_timmy", Scr);
    }

    [Fact]
    public void Draw_100CoinsGiveAnUnownedCharacter()
    {
        Start(prefs: "monedas=i:100");
        // Drawing costs the full 100 coins; after about 8 seconds the draw gives a character other
        // than Timmy and makes it active.
        Run("press OpenShop", "press Draw", "wait 0.5");
        Assert.Equal(0, GC.monedas);
        h.Wait(8);
        string won = Shop.instance.active._name, s = Scr;
        Assert.NotEqual("Timmy", won);
        Assert.Equal(new[] { "i:1", "s:" + won }, new[] { Pref(won), Pref("active") });
        foreach (string t in new[] { "A new climber!", won + " is yours!", "Continue", "draw_tick", "draw_win" })
            Assert.Contains(t, s);
        Assert.Contains("char earn " + won, ServerLog);
    }

    [Fact]
    public void Challenge_ReachingTheLineWinsTheCharacter()
    {
        Start(seed: 2, prefs: "totalpartidas=i:1");
        Shop.instance.characters.ForEach(c => c.desbloqueo = 4);
        Easy();
        string s = Run("press Challenge") + Scr;
        string who = Shop.instance.active._name;
        Assert.NotEqual("Timmy", who);
        foreach (string t in new[] { "challengeVideo watched", "ChallengeGoal: Reach line", "ChallengeLine: 4", "challenge_theme" })
            Assert.Contains(t, s);
        Climb(4);
        h.Wait(1);
        s = Scr;
        foreach (string t in new[] { who + " is yours!", "challenge_won", "Continue" })
            Assert.Contains(t, s);
        Assert.Equal("i:1", Pref(who));
        Assert.Contains("char earn " + who, ServerLog);
    }

    [Fact]
    public void Sceneries_ChooseBuyAfterConfirmVideosAndRandom()
    {
        Start(prefs: "diamantes=i:5");
        string s = Run("press Maps") + Scr;
        foreach (string t in new[] { "Chosen_Vacio: SELECTED", "Need_Bosque: 50", "Need_Nieve: 2", "MapPrice_Desierto: 5" })
            Assert.Contains(t, s);
        // Desierto costs exactly the 5 diamonds held, so after confirming, the balance is 0.
        s = Run("press Buy_Desierto") + Scr;
        Assert.Contains("ConfirmText: Buy this map for 5 diamonds?", s);
        Run("press Confirm");
        Assert.Equal(new[] { "i:1", "s:Desierto", "i:0" }, new[] { Pref("es_Desierto"), Pref("escenario"), Pref("diamantes") });
        Assert.Contains("PlayLabel", Scr);
        // Nieve needs two videos: after one it shows 1 left, and after the second the map can be
        // chosen.
        Run("press Maps", "press Video_Nieve");
        Assert.Contains("Need_Nieve: 1", Scr);
        Run("press Video_Nieve", "press Map_Nieve");
        Assert.Equal(new[] { "i:1", "s:Nieve" }, new[] { Pref("es_Nieve"), Pref("escenario") });
        Assert.Contains("map purchase Desierto", ServerLog);
        Assert.Contains("map unlock Nieve", ServerLog);
        // RANDOM sets the random-scenery flag and saves it as randomscene.
        Run("press Maps", "press Map_RANDOM");
        Assert.True(GC.escenarios.random);
        Assert.Equal("i:1", Pref("randomscene"));
    }

    [Fact]
    public void Gift_ServerCountdownBoxCoinsAndNextCountdown()
    {
        Start();
        // The gift shows as ready only after visiting the coin shop and the maps and waiting half
        // a second.
        Run("press CoinShop", "wait 0.5", "press CloseCoinShop", "press Maps", "press CloseMaps", "wait 0.5");
        Assert.Contains("GiftReady: Your gift is ready!", Scr);
        Assert.Contains("Tap to open your gift", Run("press Gift") + Scr);
        // Two presses open the box; the prize is between 25 and 89 coins above the 70 start and
        // the server logs it exactly once.
        string s = Run("press GiftBox", "press GiftBox", "wait 2") + Scr;
        int won = GC.monedas - 70;
        Assert.InRange(won, 25, 89);
        Assert.Contains("Prize: +" + won, s);
        Assert.Contains("gift_open", s);
        Assert.Single(h.server.Log, l => l == "gift p1 " + won + " coins");
        // The next gift is due 290 to 300 seconds after the server time, and a third press on the
        // box returns to the menu.
        Assert.InRange(GC.nextreward - GC.servertime, 290, 300);
        Assert.Contains("PlayLabel", Run("press GiftBox") + Scr);
        Assert.Equal("i:" + GC.monedas, Pref("monedas"));
    }

    [Fact]
    public void CoinStore_OfflineServerStoreAndUnpaidPurchase()
    {
        Start(offline: true);
        // While offline, the store shows only a no-internet notice; just after "network on" it
        // first shows a connecting notice and is ready half a second later.
        Assert.Contains("NoInternet: No internet connection", Run("press CoinShop") + Scr);
        Run("press CloseCoinShop", "network on");
        Assert.Contains("NoServer: Connecting to the server...", Run("press CoinShop") + Scr);
        Run("wait 0.5", "press CloseCoinShop");
        Assert.Contains("StoreTitle: Coins and diamonds", Run("press CoinShop") + Scr);
        Assert.Contains("purchase of coins_100 not paid", Run("press Buy100"));
        IAPButton b = Object.FindObjectsOfType<IAPButton>().First(x => x.productId == "coins_100");
        string log = "";
        h.Out = l => log += l + "\n";
        // A purchase completed with a receipt holding only a Store field is rejected: coins stay
        // at 70 and nothing about iap reaches the server.
        b.CompletePurchaseForTest("{\"Store\":\"GooglePlay\"}");
        h.Wait(0.5f);
        Assert.Contains("Invalid receipt, not unlocking content", log);
        Assert.Equal(70, GC.monedas);
        Assert.DoesNotContain("iap", ServerLog);
    }

    [Fact]
    public void SignIn_LeaderboardAchievementsAndEvents()
    {
        // Seeding totalmonedas at 100 lets the climb report ACH_COINS_100 as complete and remember
        // it in ach_ACH_COINS_100.
        Start(prefs: "totalmonedas=i:100");
        Assert.True(Social.localUser.authenticated);
        Play();
        Climb(3);
        Assert.Equal(100.0, Social.achievements["ACH_COINS_100"]);
        Assert.Equal("i:1", Pref("ach_ACH_COINS_100"));
        // The miss submits height 3 to the leaderboard and counts one game played event.
        Miss();
        Assert.Equal(3, Social.scores["LEADERBOARD_MAX_HEIGHT_ID"]);
        Assert.Equal(1UL, PlayGamesPlatform.Instance.Events.counts["EVENT_GAMES_PLAYED_ID"]);
        Menu();
        Assert.Contains("Leaderboard LEADERBOARD_MAX_HEIGHT_ID: player-1 3", Run("press Ranking"));
    }

    [Fact]
    public void Share_ScreenshotWithReferralLink()
    {
        Start();
        // The share text carries a referral link built from the server URL and the player id p1,
        // and the screenshot file lands in dir.
        Run("press CoinShop", "wait 0.5", "press CloseCoinShop");
        string s = Run("press Share", "wait 0.3");
        Assert.Contains("Share: \"I'm climbing! Climb with me: " + h.server.url + "ref/p1\" with ", s);
        Assert.Contains("screenshot.png (image/png)", s);
        Assert.True(File.Exists(Path.Combine(dir, "screenshot.png")));
    }

    [Fact]
    public void Options_LanguageKeptAcrossLaunches()
    {
        Start();
        Assert.Contains("OptionsTitle: OPTIONS", Scr);
        // Switching to Spanish relabels the menu and options at once and is stored in lang, which
        // the relaunch reads back.
        string s = Run("press Spanish") + Scr;
        Assert.Contains("PlayLabel: JUGAR", s);
        Assert.Contains("OptionsTitle: OPCIONES", s);
        Assert.Equal("s:Spanish", Pref("lang"));
        Start(again: true);
        Assert.Contains("PlayLabel: JUGAR", Scr);
        Assert.Contains("PlayLabel: PLAY", Run("press Options", "press English") + Scr);
    }

    [Fact]
    public void MusicAndSounds_MenuShopRunTickingRingAndSlowdown()
    {
        Start();
        h.Wait(1);
        Assert.Contains("Music: menu_theme", Scr);
        Assert.Contains("Music: shop_theme", Run("press OpenShop", "wait 2") + Scr);
        Run("press CloseShop", "wait 2");
        Assert.Contains("Music: menu_theme", Scr);
        Play();
        Climb(1);
        string s = Scr;
        Assert.Contains("ClimberVoice: effort", s);
        Assert.Contains("Holds: hit_low", s);
        // Near the end of the time the ticking sound plays; by ten seconds the run is over, music
        // pitch has dropped below 1 and the ring has played.
        h.Wait(8);
        Assert.Contains("Time: tictac", Scr);
        h.Wait(2);
        AudioSource music = MusicController.instance.GetComponent<AudioSource>();
        Assert.False(GC.inGame);
        Assert.True(music.pitch < 1);
        Assert.Contains("Effects: ring", Scr);
        // About three seconds after the run ends the shop theme takes over.
        h.Wait(3);
        Assert.Contains("Music: shop_theme", Scr);
    }

    [Fact]
    public void MenuBanners_RateAndDrawAndTheirTaps()
    {
        // With 150 coins the menu shows both the rate banner and the draw banner.
        Start(prefs: "monedas=i:150");
        string s = Scr;
        Assert.Contains("RateText: Do you like the game? Rate it!", s);
        Assert.Contains("DrawYes: Draw a new climber for 100 coins!", s);
        // Rating opens the store page and stores rateus, so the banner stays hidden, even after a
        // relaunch.
        Assert.Contains("OpenURL market://details?id=", Run("press Rate"));
        Assert.Equal("s:1", Pref("rateus"));
        Assert.DoesNotContain("RateText", Scr);
        // The draw banner spends 100 coins, 150 down to 50, and opens the character shop.
        Run("press BannerDraw", "wait 0.5");
        Assert.Equal(50, GC.monedas);
        Assert.True(Shop.instance.gameObject.activeSelf);
        Start(again: true);
        Assert.DoesNotContain("RateText", Scr);
    }

    [Fact]
    public void AdRewards_EndScreenButtonAndExtraBannerOncePerRun()
    {
        Start();
        Play();
        // The coin taken on hold (1,3) makes 71, and the end-screen Reward brings it to 72.
        Put(Hold(1, 3), "Moneda");
        h.Tap(true);
        h.Wait(0.3f);
        Miss();
        h.Wait(3);
        Assert.Contains("Reward", Scr);
        Run("press Reward");
        Assert.Equal(72, GC.monedas);
        Assert.DoesNotContain("RewardLabel", Scr);
        Run("press Menu");
        Ads.instance.extra.SetActive(true);
        // Extra gives nothing in a run whose reward was already taken, so coins stay at 72.
        Run("press Extra");
        Assert.Equal(72, GC.monedas);
        Play();
        // In the next run a Cofre raises coins to 82, and Extra then adds 10 more for 92 and hides
        // its banner.
        Put(Hold(1, 3), "Cofre");
        h.Tap(true);
        h.Wait(0.3f);
        Miss();
        Menu();
        Ads.instance.extra.SetActive(true);
        Assert.Contains("plusVideo watched", Run("press Extra"));
        Assert.Equal(92, GC.monedas);
        Assert.False(Ads.instance.extra.activeSelf);
    }

    [Fact]
    public void TextEffects_SpacingAndOutlineChangeTheTitleMesh()
    {
        Start();
        Text title = Object.FindObjectsOfType<Text>().First(t => t.name == "Title");
        // The six-letter title is 36 vertices as plain quads, and nine times that with the outline
        // enabled.
        Assert.Equal(6 * 6 * 9, title.vertices.Count);
        float wide = title.vertices.Max(v => v.position.x) - title.vertices.Min(v => v.position.x);
        title.GetComponent<UnityEngine.UI.Extensions.NicerOutline>().enabled = false;
        title.GetComponent<UnityEngine.UI.Extensions.LetterSpacing>().spacing = 0;
        h.Frame();
        Assert.Equal(36, title.vertices.Count);
        float narrow = title.vertices.Max(v => v.position.x) - title.vertices.Min(v => v.position.x);
        // Dropping the letter spacing narrows the title by more than 48 units.
        Assert.True(wide - narrow > 5 * 12 * 80 / 100f);
        Run("press Spanish");
        // The Spanish title has eight letters, and with the outline still off that gives 8 × 6
        // vertices.
        Assert.Equal(8 * 6, title.vertices.Count);
    }

    [Fact]
    public void EditorMenu_SorteoLimpiarBorrarDatos()
    {
        Start(prefs: new[] { "monedas=i:500", "Flush=i:1", "active=s:Flush" });
        // With 500 coins and Flush owned, the editor draw gives Slender.
        Run("menu SORTEO", "wait 8");
        Assert.Equal(new[] { "i:1", "s:Slender" }, new[] { Pref("Slender"), Pref("active") });
        Assert.Contains("Slender is yours!", Scr);
        // Limpiar removes every owned character and sets Timmy active again.
        Run("press Continue", "menu Limpiar");
        Assert.Null(Pref("Flush"));
        Assert.Null(Pref("Slender"));
        Assert.Equal("s:Timmy", Pref("active"));
        // BORRAR DATOS leaves the prefs file empty, so a relaunch starts again from 70 coins.
        Run("menu BORRAR DATOS");
        Assert.Empty(File.ReadAllText(Path.Combine(dir, "prefs.txt")).Trim());
        Start(again: true);
        Assert.Contains("Coins: 70", Scr);
    }
}
