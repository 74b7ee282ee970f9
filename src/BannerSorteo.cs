/*
 * Shows one of two lottery-banner texts: a "ready" text at 100 coins or more, or, below that, a
 * template with "###" replaced by the coins still missing (70 coins gives 30).
 */
using UnityEngine;
using UnityEngine.UI;

public class BannerSorteo : MonoBehaviour {
    public Text si;
    public Text no;
    public Text templateNo;

    private void OnEnable() {
        no.text = templateNo.text.Replace("###", (100 - GameController.instance.monedas).ToString());
        si.gameObject.SetActive(GameController.instance.monedas >= 100);
        no.gameObject.SetActive(GameController.instance.monedas < 100);

    }
}
