using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The screens of the game scene: one panel at a time (menu, HUD, end screen, shop, maps, gift),
/// the menu and HUD texts, and the start of a run, a draw and a challenge.
/// </summary>
public class InterfaceControl : MonoBehaviour
{
    public static InterfaceControl instance;
    public bool challenge;

    [Space]
    public GameObject menu;
    public GameObject hud;
    public GameObject challengeInfo;
    public GameObject endScreen;
    public GameObject options;
    public GameObject mapas;
    public GameObject coinShop;
    public GameObject giftScreen;
    public GameObject rateBanner;
    public Shop shop;
    public ConfirmEscenario confirmEscenario;

    [Space]
    public Text monedasText;
    public Text diamantesText;
    public Text alturaText;
    public Text alturaMaxText;
    public Text alturaFinText;
    public Text monedasFinText;
    public Text recordFinText;
    public Slider tiempoSlider;

    public string urlStore;

    void Awake()
    {
        instance = this;
        // Both objects start inactive, so nothing of theirs would set these in time.
        Shop.instance = shop;
        shop.Init();
        ConfirmEscenario.instance = confirmEscenario;
    }

    public void UpdateCoins(int monedas)
    {
        monedasText.text = monedas.ToString();
    }

    public void UpdateDiamonds(int diamantes)
    {
        diamantesText.text = diamantes.ToString();
    }

    public void UpdateTime(float time)
    {
        tiempoSlider.maxValue = GameController.instance.maxTime;
        tiempoSlider.value = time;
    }

    public void UpdateAltura(int altura)
    {
        alturaText.text = altura.ToString();
    }

    public void UpdateAlturaMax(int altura)
    {
        alturaMaxText.text = altura.ToString();
    }

    // Hides every panel; hiding the shop also stops its coroutines and clears its podium.
    void Ocultar(bool opciones)
    {
        menu.SetActive(false);
        hud.SetActive(false);
        endScreen.SetActive(false);
        shop.gameObject.SetActive(false);
        mapas.SetActive(false);
        coinShop.SetActive(false);
        giftScreen.SetActive(false);
        confirmEscenario.gameObject.SetActive(false);
        if (opciones) options.SetActive(false);
    }

    public void MainMenu()
    {
        MainMenu(false);
    }

    /// <summary>
    /// inicio is true only on the first call (GameController.Start): the options panel it may
    /// have just opened for a first launch stays open.
    /// </summary>
    public void MainMenu(bool inicio)
    {
        Ocultar(!inicio);
        // A challenge only lends its character: the saved one comes back.
        if (challenge)
        {
            challenge = false;
            Shop.ResetActive();
        }
        GameController.instance.escenarios.PickRand();
        ArrayControl.instance.Restart();
        CameraMovement.instance.posicion = CameraMovement.Posicion.InGame;
        UpdateCoins(GameController.instance.monedas);
        UpdateDiamonds(GameController.instance.diamantes);
        UpdateAlturaMax(GameController.instance.maxAltura);
        menu.SetActive(true);
        MusicController.PlayMain();
    }

    public void ToogleOptions()
    {
        options.SetActive(!options.activeSelf);
    }

    public void OpenCoinShop()
    {
        coinShop.SetActive(true);
    }

    public void CloseCoinShop()
    {
        coinShop.SetActive(false);
    }

    public void Gift()
    {
        Ocultar(true);
        giftScreen.SetActive(true);
    }

    public void OpenMapas()
    {
        Ocultar(true);
        // The new-map banner and the pulse that CheckUnlock keeps up end once the maps are seen.
        GameController.instance.b_escenario = false;
        GameController.instance.bannerEscenario.SetActive(false);
        GameController.instance.botonMapas.pulse = false;
        mapas.SetActive(true);
    }

    // Shop.OnEnable populates the podium (as a draw when shop.sorteo is set).
    void AbrirTienda(CameraMovement.Posicion pos)
    {
        Ocultar(true);
        // Like the gift screen: the wall goes while the podium is shown; MainMenu rebuilds it.
        ArrayControl.instance.Destroy();
        shop.gameObject.SetActive(true);
        CameraMovement.instance.posicion = pos;
    }

    public void OpenShop()
    {
        shop.sorteo = false;
        AbrirTienda(CameraMovement.Posicion.Tienda);
        MusicController.PlayShop();
    }

    public void CloseShop()
    {
        shop.gameObject.SetActive(false);
        MainMenu();
    }

    /// <summary>
    /// Called by Shop.Sorteo (shop.sorteo already true): the prize is given first, the spin only
    /// shows it.
    /// </summary>
    public void Sorteo()
    {
        shop.CO_Sortea();
        AbrirTienda(CameraMovement.Posicion.Sorteo);
        shop.StartCoroutine(shop.CO_Sorteo());
    }

    public void Play()
    {
        Ocultar(true);
        ArrayControl.instance.Restart();
        // The last run's height must not count for this one if it ends on the first tap.
        GameController.instance.altura = 0;
        CameraMovement.instance.posicion = CameraMovement.Posicion.InGame;
        challengeInfo.SetActive(challenge);
        hud.SetActive(true);
        GameController.instance.inGame = true;
    }

    /// <summary>
    /// After the challenge video: a run with a random unowned character. challenge is set before
    /// the wall and the run start, as Dificultad and the challenge line read it.
    /// </summary>
    public void Challenge()
    {
        shop.Challenge();
        challenge = true;
        Play();
        CameraMovement.instance.posicion = CameraMovement.Posicion.Challenge;
        MusicController.PlayOther();
    }

    public void Rate()
    {
        PlayerPrefs.SetString("rateus", "1");
        Application.OpenURL(urlStore);
        rateBanner.SetActive(false);
    }

    public void EndGame()
    {
        // Counted first: the count looks at the line the climber reached.
        GameController.instance.totalPartidas++;
        alturaFinText.text = GameController.instance.altura.ToString();
        monedasFinText.text = GameController.instance.monedasPartida.ToString();
        recordFinText.text = GameController.instance.maxAltura.ToString();
        hud.SetActive(false);
        endScreen.SetActive(true);
        MusicController.FinPartida();
    }

    public void ChallengeSuccess()
    {
        GameController.instance.totalPartidas++;
        // The challenge copy is not saved; its prefab entry is the one that becomes owned.
        Character ganado = shop.GetCharacter(shop.active._name);
        ganado.Get();
        shop.active = ganado;
        APICom.instance.EarnChar(ganado._name);
        challenge = false;
        shop.sorteo = false;
        AbrirTienda(CameraMovement.Posicion.Sorteo);
        shop.ChallengeSuccess();
    }
}
