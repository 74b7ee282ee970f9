/*
 * Picks at most a few promotional banners each time the panel is enabled. It hides all six, then
 * runs three selection passes. Each pass tries the candidates in a fixed order with random rolls
 * and conditions, and the shared count stops most candidates once two are shown.
 */
using UnityEngine;

public class Banners : MonoBehaviour {
    public GameObject extra;
    public GameObject coins;
    public GameObject sorteo;
    public GameObject rate;
    public GameObject ctw;
    public GameObject challenge;
    /// <summary>
    /// Number of banners switched on since the last OnEnable; it is reset there.
    /// </summary>
    private int count;

    private void OnEnable() {
        extra.SetActive(false);
        coins.SetActive(false);
        sorteo.SetActive(false);
        rate.SetActive(false);
        ctw.SetActive(false);
        challenge.SetActive(false);
        count = 0;

        // Three passes give the random rolls further chances. The activeSelf checks stop a banner
        // from being counted twice.
        for (int i = 0; i < 3; i++) {
            SelectActive();
        }
    }

    void SelectActive() {
        // The rate banner is checked before the count limit is tested. It appears every 20th game
        // while no "rateus" preference has been saved.
        if (!rate.activeSelf && GameController.instance.totalPartidas % 20 == 0 && PlayerPrefs.GetString("rateus", string.Empty) == string.Empty) {
            rate.SetActive(true);
            count++;
        }

        if (!sorteo.activeSelf && count < 2 && GameController.instance.monedas >= 100 && Shop.instance.ownedNbr < Shop.instance.characters.Count && UnityEngine.Random.Range(0f, 1f) > 0.5f) {
            sorteo.SetActive(true);
            count++;
        }

        if (!extra.activeSelf && count < 2 && UnityEngine.Random.Range(0f, 1f) > 0.95f && UnityEngine.Advertisements.Advertisement.IsReady("plusVideo")) {
            extra.SetActive(true);
            count++;
        }

        else if (!coins.activeSelf && count < 2 && UnityEngine.Random.Range(0f, 1f) > 0.5f) {

            if (APICom.instance.status != APICom.Status.Connected || GameController.instance.nextreward == 0)
            {
                if (APICom.instance.status == APICom.Status.Inactive)
                {
                    APICom.instance.RegisterServer();
                }
            }
            else
            {
                coins.SetActive(true);
                count++;

            }
        }

        if (!challenge.activeSelf && count < 2 && UnityEngine.Random.Range(0f, 1f) > 0.5f && Shop.instance.ownedNbr < Shop.instance.characters.Count && UnityEngine.Advertisements.Advertisement.IsReady("challengeVideo")) {
            challenge.SetActive(true);
            // Activates the challenge button singleton, which must already be set when this banner
            // is chosen.
            if (!BotonChallenge.instance.gameObject.activeInHierarchy) BotonChallenge.instance.gameObject.SetActive(true);
            count++;
        }
    }
}
