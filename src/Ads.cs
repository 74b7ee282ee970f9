using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded videos: scenery unlocks, the challenge, and the last run's coins once more (end screen
/// button or the menu's extra banner), once per run.
/// </summary>
public class Ads : MonoBehaviour {
    public static Ads instance;
    public GameObject extra;
    private bool premiado;

    private void Awake() {
        instance = this;
    }

    // A new run can be rewarded again.
    private void Update() {
        if (GameController.instance.inGame) premiado = false;
    }

    public void ShowRewardedEs(string placement, BotonEscenarios boton) {
        Show(placement, () => {
            boton.Escenario.ViewedVid();
            boton.Refresh();
        });
    }

    public bool RewardButton() {
        return !premiado && GameController.instance.monedasPartida > 0 && Advertisement.IsReady("rewardedVideo");
    }

    public void ShowReward() {
        Show("rewardedVideo", () => {
            DarPremio();
            EndScreen.Check();
        });
    }

    public void ShowExtra() {
        Show("plusVideo", () => {
            DarPremio();
            extra.SetActive(false);
        });
    }

    public void ShowChallenge() {
        Show("challengeVideo", () => InterfaceControl.instance.Challenge());
    }

    // The setter adds the coins to monedasPartida too, so the run's own value is put back.
    void DarPremio() {
        if (premiado) return;
        int partida = GameController.instance.monedasPartida;
        GameController.instance.monedas += partida;
        GameController.instance.monedasPartida = partida;
        premiado = true;
    }

    void Show(string placement, System.Action finished) {
        Advertisement.Show(placement, new ShowOptions {
            resultCallback = (ShowResult result) => {
                if (result == ShowResult.Finished) finished();
            }
        });
    }
}
