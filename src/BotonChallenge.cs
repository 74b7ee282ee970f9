/*
 * Hides the challenge button whenever it should not be offered. This happens when every character
 * is owned, no game has been played, there is no internet, or the challenge ad is not ready. The
 * start flag keeps the checks from running on the first OnEnable, which comes before Start. The
 * button never shows itself again; Banners turns it back on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotonChallenge : MonoBehaviour {
    public static BotonChallenge instance;
    /// <summary>
    /// False until Start has run, so that OnEnable's check is skipped before the Shop and
    /// GameController references are used.
    /// </summary>
    private bool start;

    private void OnEnable() {
        Check();
    }

    private void Start() {
        if (instance == null) instance = this;

        if (Shop.instance.ownedNbr == Shop.instance.characters.Count) {
            gameObject.SetActive(false);
        }

        start = true;

        Check();
    }

    void Check() {
        // Set before the guard: Banners reads the instance as soon as it shows the challenge banner.
        if (instance == null) instance = this;

        if (!start) return;

        if (Shop.instance.ownedNbr == Shop.instance.characters.Count) {
            gameObject.SetActive(false);
        }

        if (GameController.instance.totalPartidas < 1) {
            gameObject.SetActive(false);
        }

        if (Application.internetReachability == NetworkReachability.NotReachable) {
            gameObject.SetActive(false);
        }

        if (!UnityEngine.Advertisements.Advertisement.IsReady("challengeVideo")){
            gameObject.SetActive(false);
        }

    }
}
