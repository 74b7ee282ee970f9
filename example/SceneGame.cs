// Scene 0 (the loader) and scene 1 (the game): the objects, prefabs and settings a Unity scene would hold.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // The game server stand-in's address, handed to APICom when scene 1 is built.
    public static string serverUrl = "";

    /// <summary>
    /// These fields are shared between the two builders: BuildGame sets gc, ac and ads before
    /// BuildUI reads them, and BuildUI sets ic and shop for the rest of BuildGame.
    /// </summary>
    static GameController gc;
    static ArrayControl ac;
    static InterfaceControl ic;
    static Ads ads;
    static Shop shop;

    public static void BuildLoader()
    {
        // The root stays inactive while VentanaCarga's fields are wired, so the component first
        // wakes with every reference already set.
        GameObject root = Off(Obj("Loading", null));
        VentanaCarga v = root.AddComponent<VentanaCarga>();
        v.image = Img("Splash", root.transform);
        v.iosSprite = Spr("splash_ios");
        v.androidSprite = Spr("splash_android");
        v.loadingBar = Add<Slider>("LoadingBar", root.transform);
        v.porciento = Txt("Percent", root.transform, "0%");
        root.SetActive(true);
    }

    // Built under an inactive root and switched on at the end, so every Awake runs before any Start.
    public static void BuildGame()
    {
        GameObject game = Off(Obj("Game", null));
        Transform g = game.transform;

        gc = Add<GameController>("GameController", g);
        Transform t = gc.transform;
        gc.gamaColores = new[] { new Color(0.9f, 0.3f, 0.3f), new Color(0.3f, 0.7f, 0.9f), new Color(0.9f, 0.8f, 0.2f), new Color(0.5f, 0.9f, 0.4f) };
        // Also used as the maximum of the HUD time slider.
        gc.maxTime = 10;
        // Curve keys are read in pairs: (0, 0), (0.6, 1.1), (1, 1) overshoots to 1.1 before
        // settling at 1.
        gc.scalecurve = Curve(0, 0, 0.6f, 1.1f, 1, 1);
        gc.sorteoTiming = Curve(0, 0.05f, 1, 0.4f);
        gc.bounce = Curve(0, 0, 0.7f, 1.1f, 1, 1);
        gc.purchaseAnim = Curve(0, 1, 0.5f, 1.3f, 1, 1);
        // Rises from 0 to 1 at the midpoint and falls back to 0 at the end.
        gc.flycurve = Curve(0, 0, 0.5f, 1, 1, 0);
        gc.audios = new AudioManager
        {
            emisorPlayer = Src("ClimberVoice", t), emisorSuelo = Src("Holds", t), emisorGlobal = Src("Effects", t),
            esfuerzos = Clips("effort1", "effort2"), gritoBajo = Clips("scream_low"), gritoAlto = Clips("scream_high"),
            golpeBajo = Clips("hit_low"), golpeAlto = Clips("hit_high"), audioTapSorteo = Clips("draw_tick"),
            sorteoEnd = Clips("draw_win"), ring = Clips("ring"), challengeSuccess = Clips("challenge_won"), getGift = Clips("gift_open")
        };
        // The same names serve as map ids in MapButton and as prefixes of the prop pools below.
        gc.escenarios = new Escenarios
        {
            escenarios = new List<Escenario> {
                Esc("Vacio", 0, 0, 0, 0, new Color(0.6f, 0.6f, 0.6f)),
                Esc("Bosque", 40, 50, 0, 0.6f, new Color(0.3f, 0.6f, 0.3f)),
                Esc("Nieve", 30, 0, 2, 0.6f, new Color(0.9f, 0.9f, 1f)),
                Esc("Desierto", 5, 2000, 0, 0.6f, new Color(0.9f, 0.7f, 0.4f)) },
            MaterialSuelo = Mat("floor"), MaterialPared = Mat("wall"), MaterialBase = Mat("base")
        };

        Transform world = Obj("World", g).transform;
        // Each line is a translated text with PlaceAtBorder, and Screen prints its height.
        gc.lineaRecord = Line("RecordLine", world, "BEST", "MEJOR");
        gc.lineaMedia = Line("AverageLine", world, "AVERAGE", "MEDIA");
        gc.lineaDia = Line("TodayLine", world, "TODAY", "HOY");
        gc.lineaChallenge = Line("GoalLine", world, "GOAL", "META");

        Camera cam = Add<Camera>("Main Camera", g);
        CameraMovement cm = cam.gameObject.AddComponent<CameraMovement>();
        Transform rig = Obj("CameraRig", world).transform;
        cm.InGame = CamPos(rig, V(0, 2, -10), V(0, 3, -9), 60);
        cm.Tienda = CamPos(rig, V(0, -8, 0), V(0, -9, 1), 40);
        cm.Sorteo = CamPos(rig, V(0, -8, 0), V(0, -9, 2), 35);
        cm.Challenge = CamPos(rig, V(0, 0, -12), V(0, 3, -9), 60);

        MusicController mc = Obj("Music", g, typeof(AudioSource)).AddComponent<MusicController>();
        mc.main = Clips("menu_theme");
        mc.shop = Clips("shop_theme");
        mc.other = Clip("challenge_theme");
        mc.maxVol = 1;

        GameObject sys = Obj("Systems", g);
        ac = sys.AddComponent<ArrayControl>();
        // A plain object, not a component; Wall reads its line and spot.
        ac.player = new PlayerControl();
        ac.ancho = 9;
        ac.distanciaAgarres = new Vector2(1, 1);
        // Each curve has two keys, at 0 and 1: normal holds fall from 1 to 0.4 while spinning and
        // breakable ones rise from 0.1 to 0.4.
        ac.dificultad = new Dificultad
        {
            generacionAgarres = new CurvasProgreso
            {
                normal = Curve(0, 1, 1, 0.4f), giratorio = Curve(0, 0.1f, 1, 0.4f), rompible = Curve(0, 0.1f, 1, 0.4f),
                vacio = Curve(0, 0.01f, 1, 0.08f), itemsChance = Curve(0, 0.3f, 1, 0.5f), difCadaLineas = 25,
                posibilidadIncremento = Curve(0, 0.1f, 1, 0.5f), duracionDif = Curve(0, 5, 1, 15), incrementoDif = Curve(0, 1.2f, 1, 2)
            }
        };
        sys.AddComponent<SwipeManager>();
        APICom api = sys.AddComponent<APICom>();
        // GameHost sets serverUrl before any scene is built.
        api.server = serverUrl;
        ads = sys.AddComponent<Ads>();
        Achievement ach = sys.AddComponent<Achievement>();
        ach.logros = new List<Achievement.Logro> {
            Logro("ACH_CLIMB_20", Achievement.Total.Altura, 20),
            Logro("ACH_COINS_100", Achievement.Total.TotalMonedas, 100),
            Logro("ACH_GAMES_5", Achievement.Total.Partidas, 5) };

        PoolManager pm = Obj("Pools", g).AddComponent<PoolManager>();
        // Every prefab here comes from Prefab and never wakes; the live holds, walls and pickups
        // are its instantiated copies.
        pm.pools = new List<PoolManager.Pool> {
            Pool("wall", Prefab("Wall").AddComponent<PoolItem>()),
            Pool("Normal", Prefab("HoldNormal").AddComponent<AgarrePool>()),
            Pool("Giratorio", SpinHold()),
            Pool("Rompible", BreakHold()),
            Pool("Fake", Prefab("HoldFake").AddComponent<AgarrePool>()),
            Pool("Moneda", Pickup("Coin", Premio.Type.Moneda, 1, "coin")),
            Pool("Tiempo", Pickup("Clock", Premio.Type.Tiempo, 3, "time_bonus")),
            Pool("Cofre", Pickup("Chest", Premio.Type.Cofre, 10, "chest")),
            Pool("Diamante", Pickup("Diamond", Premio.Type.Diamante, 1, "diamond")),
            Pool("Vacio1", Prefab("Rock").AddComponent<AgarrePool>()),
            Pool("Vacio2", Prefab("Bush").AddComponent<AgarrePool>()),
            Pool("Bosque1", Prefab("Tree").AddComponent<AgarrePool>()),
            Pool("Nieve1", Prefab("Snowman").AddComponent<AgarrePool>()),
            Pool("Desierto1", Prefab("Cactus").AddComponent<AgarrePool>()) };

        SlenderEffect se = Obj("SlenderEffect", world).AddComponent<SlenderEffect>();
        // The fog image starts inactive.
        se.efecto = Off(Img("SlenderFog", se.transform, "slender_fog")).gameObject;
        // Made before the shop exists and handed to it once BuildUI has created the Shop.
        GameObject shopBg = Off(Img("ShopBackground", world, "shop_background").gameObject);
        Transform podio = Obj("Podium", world).transform;

        // Has to follow the assignments of gc, ac and ads, which BuildUI reads; shop exists only
        // after this call.
        BuildUI(g);
        shop.ShopBackground = shopBg;
        shop.podio = podio;
        // Diamond prices of 0, 10 and 20.
        shop.characters = new List<Character> {
            Char("Timmy", Autopilot.Type.Iman, 0),
            Char("Flush", Autopilot.Type.Climb, 10),
            Char("Slender", Autopilot.Type.Fly, 20) };

        game.SetActive(true);
    }

    /// <summary>
    /// color2 and color3 are the colour darkened by 20% and 40%: Bosque's (0.3, 0.6, 0.3) gives
    /// (0.24, 0.48, 0.24) and (0.18, 0.36, 0.18). Only "Vacio" starts owned.
    /// </summary>
    static Escenario Esc(string name, int precio, int altura, int vids, float atrezzo, Color c)
    {
        return new Escenario
        {
            name = name, owned = name == "Vacio", precio = precio, altura = altura, vids = vids, atrezzo = atrezzo,
            color = c, color2 = Color.Lerp(c, Color.black, 0.2f), color3 = Color.Lerp(c, Color.black, 0.4f)
        };
    }

    /// <summary>
    /// Builds a translated text that also carries PlaceAtBorder; the caller gets its Transform.
    /// </summary>
    static Transform Line(string name, Transform parent, string en, string es)
    {
        Text t = Txt(name, parent, en, es);
        t.gameObject.AddComponent<PlaceAtBorder>();
        return t.transform;
    }

    static CameraPos CamPos(Transform parent, Vector3 init, Vector3 end, float fov)
    {
        // Every camera position tilts from 10 to 12 degrees about x; only the positions and the
        // field of view vary.
        return new CameraPos { parent = parent, initPos = init, endPos = end, initRot = V(10, 0, 0), endRot = V(12, 0, 0), FOV = fov };
    }

    static Achievement.Logro Logro(string id, Achievement.Total total, int threshold)
    {
        return new Achievement.Logro { id = id, total = total, threshold = threshold };
    }

    static PoolManager.Pool Pool(string name, PoolItem prefab)
    {
        return new PoolManager.Pool { name = name, prefab = prefab };
    }

    static PoolItem SpinHold()
    {
        // The AgarrePool is returned as the pool's item; the Faded beside it is what Cell reads to
        // spot a spun-away hold.
        GameObject go = Prefab("HoldSpin");
        AgarrePool item = go.AddComponent<AgarrePool>();
        Faded f = go.AddComponent<Faded>();
        // Gone from just after the flip (0.12) until the flop (0.7) of each one-second cycle.
        f.curva = Curve(0, 1, 0.12f, 1, 0.2f, 0, 0.7f, 0, 0.78f, 1, 1, 1);
        f.grafico = Obj("Graphic", go.transform).transform;
        // A one-second cycle, so the curve's key times read directly as seconds.
        f.tiempoCiclo = 1;
        f.flip = Clip("spin_flip");
        f.flop = Clip("spin_flop");
        f.aud = go.AddComponent<AudioSource>();
        return item;
    }

    static PoolItem BreakHold()
    {
        GameObject go = Prefab("HoldBreak");
        AgarrePool item = go.AddComponent<AgarrePool>();
        Rompible r = go.AddComponent<Rompible>();
        // Switched on by the climber entering it.
        r.enabled = false;
        MeshRenderer rend = Obj("Crack", go.transform).AddComponent<MeshRenderer>();
        rend.sharedMaterial = Mat("crack");
        r.rend = rend;
        r.agarre = Add<Rigidbody>("Piece", go.transform);
        // Kinematic, so gravity and collisions do not move the piece.
        r.agarre.isKinematic = true;
        r.intensidadInicial = 0.2f;
        r.tiempoCiclo = 1.5f;
        r.aud = go.AddComponent<AudioSource>();
        r.aud.clip = Clip("crack_loop");
        r.clank = Clip("clank");
        return item;
    }

    /// <summary>
    /// The Premio itself is the pooled item; valor is 1 for coins, 3 for clocks, 10 for chests and
    /// 1 for diamonds, and each pickup gets its own clip.
    /// </summary>
    static PoolItem Pickup(string name, Premio.Type tipo, int valor, string sound)
    {
        GameObject go = Prefab(name);
        go.AddComponent<AudioSource>().clip = Clip(sound);
        Premio p = go.AddComponent<Premio>();
        p.tipo = tipo;
        p.valor = valor;
        return p;
    }

    // A character prefab: its power, and the animation events its clips would call.
    static Character Char(string name, Autopilot.Type power, int diamantes)
    {
        GameObject go = Prefab(name);
        Animator anim = go.AddComponent<Animator>();
        Character c = go.AddComponent<Character>();
        c._name = name;
        c.diamantes = diamantes;
        // Every character has the same unlock and difficulty values.
        c.desbloqueo = 30;
        c.dificultad = 60;
        Player p = go.AddComponent<Player>();
        // All powers share charge, duration and timing; only tipo differs.
        p.power = new Autopilot { tipo = power, carga = 20, duracion = 10, powerTime = 1.5f, animation = 1 };
        // Stays empty unless the character flies.
        p.aActivar = new GameObject[0];
        Img("Body", go.transform, "climber_" + name.ToLower());
        Off(Txt("Text", go.transform, name + " is yours!", "¡" + name + " es tuyo!"));
        foreach (string side in new[] { "Left", "Right" })
        {
            // Both side clips call Reach at 0.15 and UnSet at 0.25.
            anim.AddEvent(side, "Reach", 0.15f);
            anim.AddEvent(side, "UnSet", 0.25f);
        }
        if (power == Autopilot.Type.Fly)
        {
            // The wings start inactive and are the only object the flying character lists to
            // activate.
            p.aActivar = new[] { Off(Img("Wings", go.transform, "wings")).gameObject };
            anim.AddEvent("specialstart", "Fly", 0.3f);
            anim.AddEvent("special", "FlyEnd", 0.3f);
        }
        // Every character gets the end-of-special events, whatever its power.
        anim.AddEvent("specialend", "ResetAutopilot", 0.2f);
        anim.AddEvent("specialend", "UnSet", 0.25f);
        return c;
    }
}
