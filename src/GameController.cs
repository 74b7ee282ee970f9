/*
 * Keeps the player's saved currencies and statistics, runs the timed climbing round, and places
 * the record, average, daily and challenge marker lines in the world. Most of the work happens in
 * property setters. Assigning monedas or diamantes updates the lifetime and per-run totals, the UI
 * and PlayerPrefs. Toggling inGame starts or ends a round, saves records, reports to Google Play
 * Games and picks the end screen. Start loads the saved values, counts the session and then
 * assigns inGame false so the lines get placed; Update runs the countdown. AudioManager,
 * Escenarios and Escenario are serializable helpers for sound effects and for unlocking, buying
 * and applying scenery colors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using SimpleJSON;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Events;
public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened component; other classes and
    /// the static helper reach the game through it.
    /// </summary>
    public static GameController instance;
    public Color[] gamaColores;

    [Space]
    public Escenarios escenarios;

    [Space]
    public AnimationCurve scalecurve;
    public AnimationCurve sorteoTiming, bounce, purchaseAnim, flycurve;
    [Space]
    public float atrezzoLateral = 0.5f;
    public TransicionElemento botonPersonajes;
    public TransicionElemento botonMapas;
    public GameObject bannerEscenario;
    public Transform lineaRecord;
    public Transform lineaMedia;
    public Transform lineaDia;
    public Transform lineaChallenge;

    public static UnityEngine.Color GetRandomColor()
    {
        // The integer Range excludes its maximum, so every entry can be picked; with an empty
        // gamaColores array, index 0 is out of range.
        return instance.gamaColores[UnityEngine.Random.Range(0, instance.gamaColores.Length)];
    }

    /// <summary>
    /// Available from the component's context menu and wipes every PlayerPrefs key, not only the
    /// ones this class writes.
    /// </summary>
    [ContextMenu("BORRAR DATOS")]
    public void BorrarDatos()
    {
        PlayerPrefs.DeleteAll();
    }

    public int _monedas;

    public int monedas
    {
        get
        {
            return _monedas;
        }
        set
        {
            // Only increases feed the lifetime total and this run's count, so spending does not
            // reduce them. Example: going from 70 to 95 adds 25 to both totalMonedas and
            // monedasPartida.
            if (value > _monedas)
            {
                totalMonedas += value - _monedas;
                monedasPartida += value - _monedas;
                PlayerPrefs.SetInt("totalmonedas", totalMonedas);
            }
            // Negative results clamp to zero, so spending more than is held leaves 0.
            if (value >= 0)
            {

                _monedas = value;
            }
            else
            {
                _monedas = 0;
            }
            InterfaceControl.instance.UpdateCoins(_monedas);
            PlayerPrefs.SetInt("monedas", monedas);
        }
    }
    public int _diamantes;

    public int diamantes
    {
        get
        {
            return _diamantes;
        }
        set
        {
            // Same rules as monedas: gains go to totalDiamantes and diamantesPartida, negatives
            // clamp to 0, and then the UI and PlayerPrefs are updated.
            if (value > _diamantes)
            {
                totalDiamantes += value - _diamantes;
                diamantesPartida += value - _diamantes;
                PlayerPrefs.SetInt("totaldiamantes", totalDiamantes);
            }
            if (value >= 0)
            {
                _diamantes = value;
            }
            else
            {
                _diamantes = 0;
            }
            InterfaceControl.instance.UpdateDiamonds(_diamantes);
            PlayerPrefs.SetInt("diamantes", diamantes);
        }
    }
    public float _tiempo;
    public float tiempo
    {
        get
        {
            return _tiempo;
        }
        set
        {
            // A negative time is stored as it is and ends the round through inGame. This is how
            // the countdown in Update finishes a game; the end logic then resets the time to 0.
            if (value >= 0)
            {
                _tiempo = value;
            }
            else
            {
                _tiempo = value;
                inGame = false;
            }
            InterfaceControl.instance.UpdateTime(_tiempo);
        }
    }
    public float tiempoPartida;
    public float maxTime;
    /// <summary>
    /// Advances by frame time in Update, whether or not a round is running.
    /// </summary>
    public double servertime;
    public double nextreward;
    private float _metros;
    private int _altura;
    public int altura
    {
        get
        {
            return _altura;
        }
        set
        {
            _altura = value;
            InterfaceControl.instance.UpdateAltura(value);
        }
    }
    public bool Initialized;
    public int monedasPartida;
    public int diamantesPartida;
    [HideInInspector]
    public bool b_escenario;
    public bool newRecord;
    public bool _inGame;
    public bool inGame
    {
        get
        {
            return _inGame;
        }
        set
        {
            // A change from false to true starts a round: it refills tiempo to maxTime and zeroes
            // the run clock and the per-run counters.
            if (value && value != _inGame)
            {
                tiempo = maxTime;
                tiempoPartida = 0;
                diamantesPartida = 0;
                monedasPartida = 0;
            }
            else
            {
                // Only a change from true to false runs the end-of-round logic. Assigning false
                // while already false skips it and just zeroes the time and places the lines,
                // which is what Start relies on.
                if (value != _inGame)
                {
                    // A new best height is saved and shown, and it is submitted to the leaderboard
                    // when the user is signed in.
                    if (altura > maxAltura)
                    {
                        maxAltura = altura;
                        this.newRecord = true;
                        PlayerPrefs.SetInt("maxaltura", maxAltura);
                        InterfaceControl.instance.UpdateAlturaMax(maxAltura);

                        if (Social.localUser.authenticated)
                        {
                            Social.ReportScore(maxAltura, "LEADERBOARD_MAX_HEIGHT_ID", (bool success) =>
                            {

                            });

                        }

                    }
                    // maxDia is the best height of the current day period; the totalSesiones
                    // setter resets it when a new day starts.
                    if (altura > maxDia)
                    {
                        maxDia = altura;
                        PlayerPrefs.SetInt("maxdia", maxDia);

                    }

                    // The running sum of heights over all runs, used for the average line and for
                    // the height-based scene unlocks.
                    totalAltura += altura;
                    PlayerPrefs.SetInt("totalaltura", totalAltura);
                    if (Social.localUser.authenticated)
                    {
                        PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_GAMES_PLAYED_ID", 1);
                        if (diamantesPartida > 0)
                            PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_DIAMONDS_EARNED_ID", (uint)diamantesPartida);
                        if (monedasPartida > 0)
                            PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_COINS_EARNED_ID", (uint)monedasPartida);

                    }
                    // Time below zero here means the countdown ran out, so the bell plays; leaving
                    // a round with time left plays nothing.
                    if (tiempo <= 0)
                        audios.Ring();
                    // This is the same challenge test Update uses to end the round early, so
                    // reaching the target row leads to the success screen rather than the normal
                    // end screen.
                    if (InterfaceControl.instance.challenge && ArrayControl.instance.player.line >= Shop.instance.active.desbloqueo)
                    {
                        InterfaceControl.instance.ChallengeSuccess();
                    }
                    else
                    {
                        InterfaceControl.instance.EndGame();
                    }

                    // CheckUnlock returns true at once while b_escenario is already true;
                    // otherwise it tries to unlock one scene.
                    b_escenario = escenarios.CheckUnlock();
                    botonMapas.pulse = b_escenario;
                    bannerEscenario.SetActive(b_escenario);

                    // The characters button pulses when the balance is at least 100 coins.
                    botonPersonajes.pulse = (monedas >= 100);
                }

                tiempo = 0;
            }

            float posLine = maxAltura;

            // A zero record is moved to -10 before scaling, well below the start. With spacing 2
            // the line lands at -10 * 2 - 1 = -21.
            if (posLine == 0)
                posLine = -10;

            // Half a spacing below the height. With spacing 2 and maxAltura 10 it lands at
            // 10 * 2 - 1 = 19.
            posLine = posLine * ArrayControl.instance.distanciaAgarres.y - 0.5f * ArrayControl.instance.distanciaAgarres.y;
            lineaRecord.position = new Vector3(lineaRecord.position.x, posLine, lineaRecord.position.z);

            int partidas = totalPartidas;
            // Avoids dividing by zero before any run has been counted.
            if (partidas == 0)
                partidas++;

            // Like the record line, this value is in world units. For example
            // totalAltura 50, spacing 2 and 4 runs give 25, which floors to 25.5.
            posLine = totalAltura * ArrayControl.instance.distanciaAgarres.y / partidas;
            // Averages under 5 world units hide the line. They become -10, which floors to -10 and
            // then gives -9.5.
            if (posLine < 5)
                posLine = -10;
            posLine = Mathf.Floor(posLine) + 0.5f;

            lineaMedia.position = new Vector3(lineaMedia.position.x, posLine, lineaMedia.position.z);
            posLine = maxDia;
            // With no height yet today, the daily line is hidden the same way as the record line.
            if (posLine < 1)
                posLine = -10;

            posLine = posLine * ArrayControl.instance.distanciaAgarres.y - 0.5f * ArrayControl.instance.distanciaAgarres.y;
            lineaDia.position = new Vector3(lineaDia.position.x, posLine, lineaDia.position.z);

            // _inGame changes only after the end-of-round checks above have compared against the
            // old value.
            _inGame = value;

            posLine = -10;

            // Outside a challenge the line sits at -10 minus half a spacing. In a challenge it
            // sits half a spacing below the target row; for example, row 30 with spacing 2 gives
            // 59.
            if (InterfaceControl.instance.challenge)
            {
                posLine = Shop.instance.active.desbloqueo * ArrayControl.instance.distanciaAgarres.y;
            }

            posLine = posLine - 0.5f * ArrayControl.instance.distanciaAgarres.y;
            lineaChallenge.position = new Vector3(lineaChallenge.position.x, posLine, lineaChallenge.position.z);
        }
    }
    public int _totalPartidas;
    public int totalPartidas
    {
        get
        {
            return _totalPartidas;
        }
        set
        {
            // Accepts only an increase of exactly one, and ignores any other assignment. A run in
            // which the player's line passed 10 also counts toward partidasAch.
            if (value == _totalPartidas + 1)
            {
                _totalPartidas = value;
                if (ArrayControl.instance.player.line > 10)
                {
                    PlayerPrefs.SetInt("partidasach", ++partidasAch);
                }

                PlayerPrefs.SetInt("totalpartidas", value);
            }

        }

    }
    public int partidasAch;

    public int totalMonedas;
    public int totalDiamantes;
    public int totalAltura;
    public int maxAltura;
    public int maxDia;

    public int _totalSesiones;
    public int totalSesiones
    {
        get
        {
            return _totalSesiones;
        }
        set
        {

            // The assigned value is ignored. Each assignment, including totalSesiones++ in Start,
            // adds exactly one and saves the count.
            _totalSesiones++;

            PlayerPrefs.SetInt("sesiones", _totalSesiones);
            DateTime last = UnbiasedTime.Instance.Now().AddDays(-1);

            // last starts as one day ago. If sesionesfecha parses, last takes its value. If
            // parsing fails, TryParseExact sets last to DateTime.MinValue, which then counts as a
            // new day.
            DateTime.TryParseExact(sesionesfecha, "g", provider, System.Globalization.DateTimeStyles.None, out last);
            // More than 24 hours after the stored stamp counts as a new day: it adds to
            // sesionesAch, stores the current time and resets maxDia. Example: a stamp at 10:00
            // yesterday qualifies at 11:00 today but not at 09:00.
            if (DateTime.Now > last.AddDays(1))
            {

                sesionesAch++;
                sesionesfecha = UnbiasedTime.Instance.Now().ToString("g", provider);
                PlayerPrefs.SetString("sesionesfecha", sesionesfecha);
                PlayerPrefs.SetInt("sesionesach", sesionesAch);
                maxDia = 0;
                PlayerPrefs.SetInt("maxdia", maxDia);
            }

        }
    }
    /// <summary>
    /// The invariant culture makes the "g" stamp write and parse the same way whatever the device
    /// locale is.
    /// </summary>
    System.Globalization.CultureInfo provider = System.Globalization.CultureInfo.InvariantCulture;

    public string sesionesfecha;
    public int sesionesAch;

    [Space]
    public AudioManager audios;
    /// <summary>
    /// Sets the singleton before any Start runs, caps the game at 60 frames per second and keeps
    /// the screen awake.
    /// </summary>
    void Awake()
    {
        instance = this;
        Traduccion.Init();
        Application.targetFrameRate = 60;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    void Start()
    {
        // The saved counters must be loaded before the session count, the menu and the line
        // placement read them.
        LoadLocal();
        escenarios.Start();

        Traduccion.ChangeLang();
        
        // Checked before totalSesiones writes "sesiones", so a first launch opens the options.
        if (!PlayerPrefs.HasKey("sesiones"))
        {
                InterfaceControl.instance.ToogleOptions();
        }
        this.totalSesiones++;
        InterfaceControl.instance.MainMenu(true);
        // These are first placements; the inGame = false below moves them again, adding the
        // half-spacing offset and the rules that hide the lines.
        lineaRecord.position = new Vector3(lineaRecord.position.x, this.maxAltura * ArrayControl.instance.distanciaAgarres.y, lineaRecord.position.z);

        int partidas = totalPartidas;
        if (partidas == 0)
            partidas++;
        lineaMedia.position = new Vector3(lineaMedia.position.x, totalAltura * ArrayControl.instance.distanciaAgarres.y / partidas, lineaMedia.position.z);
        lineaDia.position = new Vector3(lineaDia.position.x, maxDia * ArrayControl.instance.distanciaAgarres.y, lineaDia.position.z);
        inGame = false;
    }
    void Update()
    {
        // While a Climb or Fly power is active the countdown pauses, but the run clock
        // tiempoPartida keeps counting.
        if (inGame)
        {
            if ((ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Climb || ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Fly) && ArrayControl.instance.player.player.power.IsActive())
            {

            }
            else
                tiempo -= Time.deltaTime;
            tiempoPartida += Time.deltaTime;
            // Reaching the challenge row ends the round at once; the inGame setter then shows the
            // challenge success screen.
            if (InterfaceControl.instance.challenge && ArrayControl.instance.player.line >= Shop.instance.active.desbloqueo)
            {
                this.inGame = false;
                audios.ChallengeSuccess();
            }

        }
        servertime += Time.deltaTime;
    }

    private void LoadLocal()
    {
        // Writes the backing fields directly so that the setters do not push to the UI or save
        // again. A first launch starts with 70 coins and 5 diamonds.
        _monedas = PlayerPrefs.GetInt("monedas", 70);
        _diamantes = PlayerPrefs.GetInt("diamantes", 5);
        _totalPartidas = PlayerPrefs.GetInt("totalpartidas", 0);
        totalMonedas = PlayerPrefs.GetInt("totalmonedas", 0);
        totalDiamantes = PlayerPrefs.GetInt("totaldiamantes", 0);
        totalAltura = PlayerPrefs.GetInt("totalaltura", 0);
        maxAltura = PlayerPrefs.GetInt("maxaltura", 0);
        partidasAch = PlayerPrefs.GetInt("partidasach", 0);
        sesionesfecha = PlayerPrefs.GetString("sesionesfecha", UnbiasedTime.Instance.Now().AddDays(-1).ToString("g", provider));
        sesionesAch = PlayerPrefs.GetInt("sesionesach", 0);
        maxDia = PlayerPrefs.GetInt("maxdia", 0);
        _totalSesiones = PlayerPrefs.GetInt("sesiones", 0);

    }


    private void GetNext()
    {
    }

    void LoadRemote()
    {

    }

    /// <summary>
    /// Only reports the purchased amounts as Play Games events when the user is signed in; the
    /// reply's rewards are not added to the balances here.
    /// </summary>
    public void ApplyPurchase(JSONNode reply)
    {
        if (Social.localUser.authenticated)
        {
            if (reply["creward"].AsInt > 0)
                PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_COINS_PURCHASED_ID", (uint)reply["creward"].AsInt);
            if (reply["dreward"].AsInt > 0)
                PlayGamesPlatform.Instance.Events.IncrementEvent("EVENT_DIAMONDS_PURCHASED_ID", (uint)reply["dreward"].AsInt);
        }
    }


}
/// <summary>
/// Each method plays one random clip from its array as a one-shot on one of three sources; an empty
/// array makes the index invalid.
/// </summary>
[System.Serializable]
public class AudioManager
{
    public AudioSource emisorPlayer, emisorSuelo, emisorGlobal;

    [Space]
    public AudioClip[] esfuerzos;
    public AudioClip[] gritoBajo;
    public AudioClip[] gritoAlto;
    public AudioClip[] golpeBajo;
    public AudioClip[] golpeAlto;
    public AudioClip[] audioTapSorteo;
    public AudioClip[] sorteoEnd;
    public AudioClip[] ring;
    public AudioClip[] challengeSuccess;
    public AudioClip[] getGift;
    [Space]
    public float alturaCambio = 15;

    public void Esfuerzo()
    {
        // Effort sounds get a random volume from 0 to 0.9.
        emisorPlayer.PlayOneShot(esfuerzos[UnityEngine.Random.Range(0, esfuerzos.Length)], UnityEngine.Random.Range(0.0f, 0.9f));
    }
    public void Golpe()
    {
        if (ArrayControl.instance.player.line > alturaCambio)
        {
            emisorSuelo.PlayOneShot(golpeAlto[UnityEngine.Random.Range(0, golpeAlto.Length)]);
        }
        else
        {
            emisorSuelo.PlayOneShot(golpeBajo[UnityEngine.Random.Range(0, golpeBajo.Length)]);
        }

    }
    public void Grito()
    {
        if (ArrayControl.instance.player.line > alturaCambio)
        {
            emisorPlayer.PlayOneShot(gritoAlto[UnityEngine.Random.Range(0, gritoAlto.Length)]);
        }
        else
        {
            emisorPlayer.PlayOneShot(gritoBajo[UnityEngine.Random.Range(0, gritoBajo.Length)]);
        }

    }

    public void TapSorteo()
    {
        emisorGlobal.PlayOneShot(audioTapSorteo[UnityEngine.Random.Range(0, audioTapSorteo.Length)]);
    }

    public void SorteoEnd()
    {
        emisorGlobal.PlayOneShot(sorteoEnd[UnityEngine.Random.Range(0, sorteoEnd.Length)]);
    }

    public void Ring()
    {
        emisorGlobal.PlayOneShot(ring[UnityEngine.Random.Range(0, ring.Length)]);
    }

    public void ChallengeSuccess()
    {
        emisorGlobal.PlayOneShot(challengeSuccess[UnityEngine.Random.Range(0, challengeSuccess.Length)]);
    }
    public void GetGift()
    {
        emisorGlobal.PlayOneShot(getGift[UnityEngine.Random.Range(0, getGift.Length)]);
    }
}

/// <summary>
/// Holds every scene and the active one. Set applies a scene's colors to the shared materials and
/// the background.
/// </summary>
[System.Serializable]
public class Escenarios
{
    public List<Escenario> escenarios;
    public Escenario _activo;
    public Escenario activo
    {
        get
        {
            // When no scene is chosen, reading activo tries Set("Vacio"). If that scene is missing
            // or not owned, the result stays null.
            if (_activo == null)
            {
                this.Set("Vacio");
            }
            return _activo;
        }
        set
        {
            // Marks as active each scene whose name matches the new value and clears the flag on
            // all the others.
            foreach (Escenario e in escenarios)
            {
                if (value.name != e.name)
                {
                    e.activo = false;
                }
                else
                {
                    e.activo = true;
                }
            }
            _activo = value;
        }
    }

    public bool random;
    public Material MaterialSuelo, MaterialPared, MaterialBase;
    public UnityEngine.UI.Image fondo;
    public void PickRand()
    {
        // Chooses only among owned scenes, so at least one must be owned for the index to be
        // valid.
        if (random)
        {
            List<Escenario> ownedones = new List<Escenario>();
            foreach (Escenario e in escenarios)
            {
                if (e.owned)
                {
                    ownedones.Add(e);
                }
            }
            this.Set(ownedones[UnityEngine.Random.Range(0, ownedones.Count)].name);
        }
    }
    public void Start()
    {
        foreach (Escenario e in escenarios)
        {
            e.Load();
        }
        // Load must mark ownership first, because Set ignores scenes that are not owned. The
        // random mode depends only on whether its key exists.
        this.Set(PlayerPrefs.GetString("escenario", "Vacio"));
        random = PlayerPrefs.HasKey("randomscene");
    }
    /// <summary>
    /// Unlocks at most one scene per call, stopping at the first one that succeeds in list order.
    /// </summary>
    public bool CheckUnlock()
    {
        if (GameController.instance.b_escenario)
        {
            return true;
        }
        foreach (Escenario e in escenarios)
        {
            if (e.Unlock())
            {

                return true;
            }
        }
        return false;
    }
    public void Set(string name)
    {
        foreach (Escenario e in escenarios)
        {
            // A name that is missing or not owned changes nothing. A match is saved as the chosen
            // scene and recolors the walls, base, floor (through its "_color" property) and
            // background.
            if (e.name == name && (e.owned))
            {
                activo = e;
                PlayerPrefs.SetString("escenario", e.name);
                MaterialPared.SetColor("_Color", e.color);
                MaterialPared.SetFloat("_intensity", e.intensidad);
                MaterialBase.SetColor("_Color", e.color);
                MaterialBase.SetFloat("_intensity", e.intensidad);
                MaterialBase.SetColor("_Color", e.color);
                MaterialSuelo.SetColor("_color", e.color2);
                this.fondo.color = e.color3;


            }
        }
    }
    /// <summary>
    /// Ignores ownership, and returns null when no scene has that name.
    /// </summary>
    public Escenario Get(string name)
    {
        foreach (Escenario e in escenarios)
        {
            if (e.name == name)
                return e;
        }
        return null;
    }
}

/// <summary>
/// Ownership is saved under "es_" plus the name, and the count of watched videos under that key
/// plus "_vid".
/// </summary>
[System.Serializable]
public class Escenario
{
    public string name;
    public float intensidad = 1;
    public float atrezzo;

    public UnityEngine.Color color;
    public UnityEngine.Color color2;
    public UnityEngine.Color color3;
    public bool owned, activo;
    public int precio;
    public int altura;
    public int vids;
    public int vidscount;

    public void Load()
    {
        // Only the key's presence counts; its stored value is not read.
        if (PlayerPrefs.HasKey("es_" + name))
        {
            owned = true;
        }
        vidscount = PlayerPrefs.GetInt("es_" + name + "_vid", 0);
    }
    public bool Unlock()
    {
        // There are two unlock paths. Scenes with no video requirement unlock when totalAltura is
        // strictly greater than altura, so altura 500 needs 501. Video scenes unlock once
        // vidscount reaches vids. Each unlock is saved and reported through APICom.
        if (!owned && GameController.instance.totalAltura > altura && vids == 0)
        {
            owned = true;
            PlayerPrefs.SetInt("es_" + name, 1);
            APICom.instance.UnlockMap(name);
            return true;
        }
        if (!owned && vidscount >= vids && vids > 0)
        {
            owned = true;
            PlayerPrefs.SetInt("es_" + name, 1);
            APICom.instance.UnlockMap(name);
            return true;
        }
        return false;
    }
    public void Purchase()
    {
        // The price is taken through the diamantes setter, which saves and updates the UI. Without
        // enough diamonds the coin shop opens instead. A scene that is already owned does nothing.
        if (!owned && GameController.instance.diamantes >= precio)
        {
            owned = true;
            PlayerPrefs.SetInt("es_" + name, 1);
            GameController.instance.audios.SorteoEnd();

            GameController.instance.diamantes = GameController.instance.diamantes - precio;
            APICom.instance.PurchaseMap(name);

        }
        else if (!owned)
        {
            InterfaceControl.instance.OpenCoinShop();
        }
    }
    public void ViewedVid()
    {
        vidscount++;
        PlayerPrefs.SetInt("es_" + name + "_vid", vidscount);

        // Tries to unlock once enough videos have been watched; Unlock still checks ownership, so
        // extra views do nothing.
        if (vidscount >= vids)
        {
            this.Unlock();
        }
    }
    public int RemainingVids()
    {
        // Not clamped: 4 views against a requirement of 3 gives -1.
        return vids - vidscount;
    }

}
