// Scene 1's canvas: InterfaceControl and every panel, button and text of the game's screens.
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public static partial class Scenes
{
    /// <summary>
    /// Runs inside BuildGame after gc, ac and ads are set. InterfaceControl is added first because
    /// every builder below fills its fields, and Background is made first so it leads Screen's
    /// hierarchy order.
    /// </summary>
    static void BuildUI(Transform g)
    {
        Transform c = Obj("Canvas", g).transform;
        ic = c.gameObject.AddComponent<InterfaceControl>();
        // The store link is built from the app identifier.
        ic.urlStore = "market://details?id=" + Application.identifier;
        gc.escenarios.fondo = Img("Background", c, "background");
        Menu(c);
        Options(c);
        Hud(c);
        End(c);
        ShopUI(c);
        Maps(c);
        Confirm(c);
        GiftUI(c);
        CoinStore(c);
    }

    /// <summary>
    /// Every panel starts inactive.
    /// </summary>
    static GameObject Panel(string name, Transform parent)
    {
        return Off(Obj(name, parent));
    }

    static void Menu(Transform c)
    {
        Transform t = (ic.menu = Panel("MenuPanel", c)).transform;
        Image back = Img("TitleBack", t, "title_back");
        back.material = Mat("title_mask");
        OffsetX ox = back.gameObject.AddComponent<OffsetX>();
        // OffsetX works on the same material object the image was given.
        ox.mat = back.material;
        ox.speed = 0.1f;
        Text title = Txt("Title", t, "CLIMB!", "¡ESCALA!");
        title.fontSize = 80;
        title.alignment = TextAnchor.MiddleCenter;
        title.gameObject.AddComponent<LetterSpacing>().spacing = 12;
        title.gameObject.AddComponent<NicerOutline>().effectDistance = new Vector2(3, -3);

        Transform wallet = Obj("Wallet", t, typeof(EntradaLateral)).transform;
        Img("CoinIcon", wallet, "coin");
        ic.monedasText = Txt("Coins", wallet, "0");
        Img("DiamondIcon", wallet, "diamond");
        ic.diamantesText = Txt("Diamonds", wallet, "0");
        // The label is "+" in both languages, so switching language changes nothing visible here.
        Btn("CoinShop", wallet, ic.OpenCoinShop, "+", "+");
        Txt("BestLabel", t, "BEST", "MEJOR");
        ic.alturaMaxText = Txt("Best", t, "0");

        // Btn has made just one child so far, the label, so GetChild(0) puts EscaladoSin on the
        // PLAY text.
        Btn("Play", t, ic.Play, "PLAY", "JUGAR").transform.GetChild(0).gameObject.AddComponent<EscaladoSin>();
        // Entrance gives both buttons a scale-in and hands its TransicionElemento to gc.
        gc.botonPersonajes = Entrance(Btn("OpenShop", t, ic.OpenShop, "CLIMBERS", "ESCALADORES"));
        gc.botonMapas = Entrance(Btn("Maps", t, ic.OpenMapas, "MAPS", "MAPAS"));
        Btn("Options", t, ic.ToogleOptions, "OPTIONS", "OPCIONES");
        // Created without a click so the ScoreBtn can be added first and its Click wired as the
        // listener; Share, DrawButton, MapButton and GiftUI follow the same pattern.
        Button rank = Btn("Ranking", t, null, "RANKING", "RANKING");
        rank.onClick.AddListener(rank.gameObject.AddComponent<ScoreBtn>().Click);
        rank.gameObject.AddComponent<HideOnIos>();
        Share("Share", t);

        // The new-map banner starts hidden.
        Transform nm = (gc.bannerEscenario = Off(Obj("NewMapBanner", t))).transform;
        Txt("NewMapText", nm, "New map unlocked!", "¡Nuevo mapa desbloqueado!");
        Btn("NewMap", nm, ic.OpenMapas, "SEE", "VER");

        Banners b = Obj("Banners", t).AddComponent<Banners>();
        Transform bt = b.transform;
        // One object is held by both Banners and Ads.
        Transform x = (b.extra = ads.extra = Obj("ExtraBanner", bt)).transform;
        Txt("ExtraText", x, "Watch a video: your last coins again!", "Mira un vídeo: ¡otra vez tus últimas monedas!");
        Btn("Extra", x, ads.ShowExtra, "WATCH", "VER");

        x = (b.coins = Obj("GiftBanner", bt)).transform;
        BannerPremio bp = x.gameObject.AddComponent<BannerPremio>();
        // Kept inactive as a template, with ### as a placeholder in its text; DrawNoTemplate does
        // the same.
        bp.platillaTimer = Off(Txt("GiftTimerTemplate", x, "Next gift in ###", "Próximo regalo en ###"));
        bp.premio = Txt("GiftReady", x, "Your gift is ready!", "¡Tu regalo está listo!").gameObject;
        bp.cuenta = Obj("GiftCountdown", x);
        bp.timer = Txt("GiftTimer", bp.cuenta.transform, "");
        bp.server = Txt("GiftServer", x, "Connect to get gifts", "Conéctate para recibir regalos").gameObject;
        Btn("Gift", x, bp.Click, "OPEN", "ABRIR");

        x = (b.sorteo = Obj("DrawBanner", bt)).transform;
        BannerSorteo bs = x.gameObject.AddComponent<BannerSorteo>();
        bs.templateNo = Off(Txt("DrawNoTemplate", x, "### coins more for a draw", "Faltan ### monedas para un sorteo"));
        bs.si = Txt("DrawYes", x, "Draw a new climber for 100 coins!", "¡Sortea un escalador por 100 monedas!");
        bs.no = Txt("DrawNo", x, "");
        DrawButton("BannerDraw", x);

        // One object is shared by Banners and InterfaceControl.
        x = (b.rate = ic.rateBanner = Obj("RateBanner", bt)).transform;
        Txt("RateText", x, "Do you like the game? Rate it!", "¿Te gusta el juego? ¡Valóralo!");
        Btn("Rate", x, ic.Rate, "RATE", "VALORAR");

        x = (b.ctw = Obj("CtwBanner", bt)).transform;
        Txt("CtwText", x, "Climb the world!", "¡Escala el mundo!");

        x = (b.challenge = Obj("ChallengeBanner", bt)).transform;
        Txt("ChallengeText", x, "Challenge: win a new climber!", "Desafío: ¡gana un escalador!");
        // BotonChallenge has a static instance, which GameHost clears for each new game.
        Btn("Challenge", x, ads.ShowChallenge, "TRY", "PROBAR").gameObject.AddComponent<BotonChallenge>();
    }

    static TransicionElemento Entrance(Button b)
    {
        // Scales from nothing to full size over 0.4.
        TransicionElemento te = b.gameObject.AddComponent<TransicionElemento>();
        te.scaleInit = Vector3.zero;
        te.scaleEnd = Vector3.one;
        te.time = 0.4f;
        return te;
    }

    static void Share(string name, Transform parent)
    {
        // Built for both the menu and the end screen, as "Share" and "ShareEnd", so Press can tell
        // them apart.
        Button b = Btn(name, parent, null, "SHARE", "COMPARTIR");
        ShareBtn s = b.gameObject.AddComponent<ShareBtn>();
        s.text = "I'm climbing! Climb with me:";
        s.ScreenshotName = "screenshot.png";
        b.onClick.AddListener(s.ShareScreen);
    }

    /// <summary>
    /// Built twice, as "BannerDraw" and "Draw"; every child name carries that prefix, so the two
    /// copies stay distinct for Press and Screen.
    /// </summary>
    static void DrawButton(string name, Transform parent)
    {
        Button b = Btn(name, parent, null);
        BotonSorteo s = b.gameObject.AddComponent<BotonSorteo>();
        b.onClick.AddListener(s.Click);
        // BotonSorteo gets the button's own Image.
        s.image = b.GetComponent<Image>();
        s.icono = Img(name + "Icon", b.transform, "draw_icon");
        Transform missing = Obj(name + "Missing", b.transform).transform;
        s.number = Txt(name + "Number", missing, "");
        s.textos = Txt(name + "MissingText", missing, "coins missing", "monedas faltan");
        s.fijo = Txt(name + "Ready", b.transform, "DRAW! 100", "¡SORTEO! 100").gameObject;
    }

    static void Options(Transform c)
    {
        Transform t = (ic.options = Panel("OptionsPanel", c)).transform;
        Txt("OptionsTitle", t, "OPTIONS", "OPCIONES");
        // These call static Traduccion switches; the button labels are translated themselves.
        Btn("English", t, Traduccion.SetEnglish, "English", "Inglés");
        Btn("Spanish", t, Traduccion.SetSpanish, "Spanish", "Español");
        Btn("CloseOptions", t, ic.ToogleOptions, "CLOSE", "CERRAR");
    }

    static void Hud(Transform c)
    {
        Transform t = (ic.hud = Panel("HUD", c)).transform;
        Txt("HeightLabel", t, "HEIGHT", "ALTURA");
        ic.alturaText = Txt("Height", t, "0");
        // One object carries the tick sound, the time bar and TicTac.
        GameObject time = Obj("Time", t, typeof(AudioSource), typeof(Slider), typeof(TicTac));
        time.GetComponent<AudioSource>().clip = Clip("tictac");
        ic.tiempoSlider = time.GetComponent<Slider>();
        // The bar spans gc.maxTime, which is 10.
        ic.tiempoSlider.maxValue = gc.maxTime;

        Button sp = Btn("Special", t, ac.Special);
        // A CanvasGroup on the button itself: while its interactable flag is off, GameHost refuses
        // to press Special and leaves it out of the button list.
        sp.gameObject.AddComponent<CanvasGroup>();
        SpecialButton sb = sp.gameObject.AddComponent<SpecialButton>();
        sb.fill = Img("SpecialFill", sp.transform, "special_fill");
        sb.icon = Img("SpecialIcon", sp.transform, "power_climb");
        sb.red = Color.red;
        sb.blue = new Color(0.2f, 0.4f, 1f);
        sb.neutral = Color.white;

        Transform ch = (ic.challengeInfo = Off(Obj("ChallengeInfo", t))).transform;
        Txt("ChallengeGoal", ch, "Reach line", "Llega a la línea");
        // Starts with an empty text, with ReachLabel on the same object.
        Txt("ChallengeLine", ch, "").gameObject.AddComponent<ReachLabel>();
    }

    static void End(Transform c)
    {
        GameObject e = ic.endScreen = Panel("EndScreen", c);
        Transform t = e.transform;
        // Its interactable flag decides, for GameHost's Press, whether any button on the end
        // screen can be pressed.
        e.AddComponent<CanvasGroup>();
        EndScreen es = e.AddComponent<EndScreen>();
        Txt("EndTitle", t, "GAME OVER", "FIN DE LA PARTIDA");
        Txt("EndHeightLabel", t, "HEIGHT", "ALTURA");
        ic.alturaFinText = Txt("EndHeight", t, "0");
        Txt("EndCoinsLabel", t, "COINS", "MONEDAS");
        ic.monedasFinText = Txt("EndCoins", t, "0");
        NewRecord nr = Obj("Record", t).AddComponent<NewRecord>();
        nr.bestLabel = Txt("EndBestLabel", nr.transform, "BEST", "MEJOR").gameObject;
        // The best-height text is both InterfaceControl's record text and NewRecord's amount
        // object.
        nr.ammount = (ic.recordFinText = Txt("EndBest", nr.transform, "0")).gameObject;
        nr.newRecordLabel = Txt("NewRecord", nr.transform, "NEW RECORD!", "¡NUEVO RÉCORD!").gameObject;
        es.rewardbtn = Btn("Reward", t, ads.ShowReward, "VIDEO: YOUR COINS AGAIN", "VÍDEO: OTRA VEZ TUS MONEDAS").gameObject;
        Share("ShareEnd", t);
        Btn("Menu", t, ic.MainMenu, "MENU", "MENÚ");
    }

    static void ShopUI(Transform c)
    {
        Transform t = Panel("Shop", c).transform;
        // The Shop is kept both in the static shop field, which BuildGame fills after BuildUI, and
        // in InterfaceControl.
        shop = ic.shop = t.gameObject.AddComponent<Shop>();
        shop.panelCentral = Img("ShopPanel", t, "shop_panel");
        shop.panelCentral.material = Mat("shop_panel");
        shop.spriteFly = Spr("power_fly");
        shop.spriteClimb = Spr("power_climb");
        shop.spriteMagnet = Spr("power_magnet");
        // Shadow and Stand are prefabs that never wake; the shop is given their transforms.
        shop.sombra = Prefab("Shadow").transform;
        Transform st = Prefab("Stand").transform;
        Soporte so = st.gameObject.AddComponent<Soporte>();
        so.nombre = Txt("StandName", st, "");
        Transform powers = Obj("StandPowers", st).transform;
        so.extraUp = Img("PowerUp", powers, "power_up").gameObject;
        so.extraMagnet = Img("PowerMagnet", powers, "power_magnet").gameObject;
        shop.soporte = st;

        Transform ui = (shop.shopInterface = Obj("ShopUI", t)).transform;
        Button b = Btn("Select", ui, shop.SelectCurrent);
        // SelectButton gets the button's Image and a new CanvasGroup; its select, selected, buy
        // and undefined objects all start inactive.
        SelectButton sel = shop.selectButton = b.gameObject.AddComponent<SelectButton>();
        sel.img = b.GetComponent<Image>();
        sel.cGroup = b.gameObject.AddComponent<CanvasGroup>();
        sel.select = Off(Txt("SelectLabel", b.transform, "SELECT", "ELEGIR")).gameObject;
        sel.selected = Off(Txt("SelectedLabel", b.transform, "SELECTED", "ELEGIDO")).gameObject;
        Transform buy = (sel.buy = Off(Obj("BuyLabel", b.transform))).transform;
        Txt("BuyText", buy, "BUY", "COMPRAR");
        sel.precio = Txt("Price", buy, "");
        Img("PriceIcon", buy, "diamond");
        sel.undefined = Off(Obj("Undefined", b.transform));
        // sColor and bColor are two different colours, for the select and buy states.
        sel.sColor = new Color(0.2f, 0.8f, 0.3f);
        sel.bColor = new Color(0.2f, 0.4f, 1f);
        DrawButton("Draw", ui);
        Btn("CloseShop", ui, ic.CloseShop, "BACK", "VOLVER");

        // The draw result screen starts hidden; its Continue closes the shop, just as BACK does.
        Transform du = (shop.sorteoInterface = Off(Obj("DrawUI", t))).transform;
        Txt("DrawUIText", du, "A new climber!", "¡Un nuevo escalador!");
        Btn("Continue", du, ic.CloseShop, "CONTINUE", "CONTINUAR");
    }

    static void Maps(Transform c)
    {
        Transform t = (ic.mapas = Panel("MapsPanel", c)).transform;
        Txt("MapsTitle", t, "MAPS", "MAPAS");
        // The map buttons sit in a Content object under the ScrollRect.
        Transform content = Obj("Content", Add<ScrollRect>("MapList", t).transform).transform;
        MapButton(content, "Vacio", "Plain", "Llano");
        MapButton(content, "Bosque", "Forest", "Bosque");
        MapButton(content, "Nieve", "Snow", "Nieve");
        MapButton(content, "Desierto", "Desert", "Desierto");
        // RANDOM is not among the scenarios BuildGame defines.
        MapButton(content, "RANDOM", "Random", "Aleatorio");
        Btn("CloseMaps", t, ic.MainMenu, "BACK", "VOLVER");
    }

    static void MapButton(Transform content, string id, string en, string es)
    {
        // Every child name carries the id, for example "Buy_Nieve" or "Video_Desierto", so Press
        // can reach each map's own controls.
        Button b = Btn("Map_" + id, content, null);
        Transform t = b.transform;
        BotonEscenarios be = t.gameObject.AddComponent<BotonEscenarios>();
        b.onClick.AddListener(be.Click);
        be.nombreEscenario = id;
        be.background = b.GetComponent<Image>();
        // Uses the lowercased id, for example "map_random".
        be.background.sprite = Spr("map_" + id.ToLower());
        be.nombreMostrar = Txt("MapName_" + id, t, en, es);
        // One Text serves as both the template and the live text.
        be.plantillaTexto = be.texto = Txt("MapInfo_" + id, t, "Locked", "Bloqueado");
        // What is still needed (height or videos) shows with the lock.
        Transform lck = (be.candado = Img("Lock_" + id, t, "lock").gameObject).transform;
        be.subir = Img("ClimbNeed_" + id, lck, "climb_icon");
        be.videos = Img("VideoNeed_" + id, lck, "video_icon");
        be.requisito = Txt("Need_" + id, lck, "");
        be.precio = Txt("MapPrice_" + id, t, "");
        be.selected = Off(Txt("Chosen_" + id, t, "SELECTED", "ELEGIDO")).gameObject;
        // The buy button and the map button itself both call be.Click; the video button calls
        // VideoClick.
        be.btn1 = Btn("Buy_" + id, t, be.Click, "BUY", "COMPRAR").gameObject;
        be.btn2 = Btn("Video_" + id, t, be.VideoClick, "VIDEO", "VÍDEO").gameObject;
        // RANDOM hides its info text, lock and price.
        if (id == "RANDOM")
        {
            be.texto.gameObject.SetActive(false);
            be.candado.SetActive(false);
            be.precio.gameObject.SetActive(false);
        }
    }

    static void Confirm(Transform c)
    {
        Transform t = Panel("ConfirmMap", c).transform;
        ConfirmEscenario ce = ic.confirmEscenario = t.gameObject.AddComponent<ConfirmEscenario>();
        // An inactive template with ## as the price placeholder.
        ce.template = Off(Txt("ConfirmTemplate", t, "Buy this map for ## diamonds?", "¿Comprar este mapa por ## diamantes?"));
        ce.mapname = Txt("ConfirmName", t, "");
        ce.text = Txt("ConfirmText", t, "");
        // Yes and no both go to ConfirmEscenario.
        Btn("Confirm", t, ce.Purchase, "YES", "SÍ");
        Btn("Cancel", t, ce.Cancel, "NO", "NO");
    }

    static void GiftUI(Transform c)
    {
        Transform s = (ic.giftScreen = Panel("GiftScreen", c)).transform;
        Button b = Btn("GiftBox", s, null);
        Transform t = b.transform;
        Gift gift = t.gameObject.AddComponent<Gift>();
        // Taps on the box go to Gift.OnClick.
        b.onClick.AddListener(gift.OnClick);
        gift.tapToCollect = Txt("TapToCollect", t, "Tap to open your gift", "Toca para abrir tu regalo");
        gift.tapToContinue = Txt("TapToContinue", t, "Tap to continue", "Toca para continuar");
        gift.premio = Txt("Prize", t, "");
        gift.Box = Img("Box", t, "gift_box");
        gift.BoxOpen = Img("BoxOpen", t, "gift_box_open");
        gift.particles = Add<ParticleSystem>("Confetti", t);
    }

    static void CoinStore(Transform c)
    {
        Transform t = (ic.coinShop = Panel("CoinStore", c)).transform;
        TiendaCoins tc = t.gameObject.AddComponent<TiendaCoins>();
        Transform store = (tc.tienda = Obj("Store", t)).transform;
        Txt("StoreTitle", store, "Coins and diamonds", "Monedas y diamantes");
        // coins_100 carries 100 coins and no diamonds; diamonds_10 carries the reverse.
        Product("Buy100", store, "coins_100", 100, 0, "100 coins", "100 monedas");
        Product("Buy10Diamonds", store, "diamonds_10", 0, 10, "10 diamonds", "10 diamantes");
        // Both notices, for no internet and for no server, start active.
        tc.avisoInet = Txt("NoInternet", t, "No internet connection", "Sin conexión a internet").gameObject;
        tc.avisoServer = Txt("NoServer", t, "Connecting to the server...", "Conectando con el servidor...").gameObject;
        Btn("CloseCoinShop", t, ic.CloseCoinShop, "CLOSE", "CERRAR");
    }

    static void Product(string name, Transform parent, string id, int coins, int diamonds, string en, string es)
    {
        // No click listener is added: IAPButton's completed purchase calls Purchases.Purchased,
        // which holds the amounts set here.
        GameObject go = Btn(name, parent, null, en, es).gameObject;
        Purchases p = go.AddComponent<Purchases>();
        p.coins = coins;
        p.diamonds = diamonds;
        IAPButton iap = go.AddComponent<IAPButton>();
        iap.productId = id;
        iap.onPurchaseComplete.AddListener(p.Purchased);
    }
}
