/*
 * Drives one entry in the scenario list: a normal scenario or the special "RANDOM" entry. Refresh
 * shows the lock, price and unlock requirement for locked scenarios, or the selection mark for
 * owned ones. For the active scenario it tints the central panel and scrolls the list toward the
 * entry. Click switches random mode, opens the confirm dialog or coin shop, or selects an owned
 * scenario.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BotonEscenarios : MonoBehaviour {
    public Text plantillaTexto;
    public Text texto;
    public GameObject candado;
    public Text precio;
    public GameObject selected;
    public GameObject btn1;
    public GameObject btn2;
    public string nombreEscenario;
    /// <summary>
    /// Looked up by nombreEscenario on the first Refresh and cached. It stays null for the "RANDOM"
    /// entry, because that entry returns before the lookup.
    /// </summary>
    private Escenario escenario;
    public Text nombreMostrar;
    public Image background;
    public Image subir;
    public Image videos;
    public Text requisito;
    /// <summary>
    /// Found on each enable as the grandparent's ScrollRect. Co_Center needs it, so OnEnable must
    /// run before any centering.
    /// </summary>
    private ScrollRect sr;

    public Escenario Escenario {
        get { return escenario; }
    }

    private void OnEnable() {
        sr = transform.parent.parent.GetComponent<ScrollRect>();

        Refresh();
    }

    public void Refresh() {
        
        if (nombreEscenario == "RANDOM") {
            selected.SetActive(GameController.instance.escenarios.random);
            btn1.SetActive(false);
            btn2.SetActive(false);
            return;
        }

        if (escenario == null) {
            escenario = GameController.instance.escenarios.Get(nombreEscenario);
        }

        if (!escenario.owned) {
            candado.SetActive(true);
            precio.gameObject.SetActive(true);
            precio.text = escenario.precio.ToString();
            btn1.SetActive(true);
            btn2.SetActive(true);
            // Scenarios that need videos show how many remain (vids minus vidscount). The others
            // show how much climbing height is still needed to reach altura.
            if (escenario.vids > 0) {
                requisito.text = (escenario.vids - escenario.vidscount).ToString();
                videos.gameObject.SetActive(true);
                subir.gameObject.SetActive(false);

            } else {
                requisito.text = (escenario.altura - GameController.instance.totalAltura).ToString();
                videos.gameObject.SetActive(false);
                subir.gameObject.SetActive(true);
            }
        }
        else {
            texto.text = string.Empty;
            candado.SetActive(false);
            precio.gameObject.SetActive(false);
            selected.SetActive(escenario.activo && !GameController.instance.escenarios.random);
            btn1.SetActive(false);
            btn2.SetActive(false);

           

            if (escenario.activo) {
                Shop.instance.panelCentral.GetComponent<Image>().material.color = escenario.color3;

                // Finds this entry's index among its siblings to work out how far down the list it
                // sits.
                int childCount = transform.parent.childCount;
                float position = 0f;
                for (int i = 0; i < childCount; i++) {
                    if (transform.parent.GetChild(i) == transform) {
                        if (i <= 3) position = 0f;
                        if (i > (childCount - 3)) position = 1f;
                        // The value passed on is 1 in random mode and otherwise i / childCount;
                        // for example, entry 5 of 10 gives 0.5.
                        if (GameController.instance.escenarios.random) position = 1f; //Forced bottom
                        else position = (float)i / childCount;
                        StartCoroutine(Co_Center(position));
                    }
                }
            }
        }
    }

    /// <summary>
    /// For half a second, moves the scroll position each frame by a 4·deltaTime share of the
    /// remaining distance toward the target. The y value is 1 - pos because a normalized y of 1 is
    /// the top of the list.
    /// </summary>
    private IEnumerator Co_Center(float pos) {
        float init = Time.time;

        while (init + 0.5f > Time.time) {
            sr.normalizedPosition = Vector2.Lerp(sr.normalizedPosition, new Vector2(0f, 1f - pos), 4f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    public void Click() {
        
        // Choosing "RANDOM" saves the random flag and returns to the main menu. Choosing any other
        // entry clears the flag first, so random mode ends.
        if (nombreEscenario == "RANDOM") {

            GameController.instance.escenarios.random = true;
            PlayerPrefs.SetInt("randomscene", 1);
            GameController.instance.audios.TapSorteo();
            InterfaceControl.instance.MainMenu();

        } else {
            GameController.instance.escenarios.random = false;
            PlayerPrefs.DeleteKey("randomscene");
        }

        if (escenario != null) {
            if (!escenario.owned) {
                // Too few diamonds opens the coin shop instead of the confirm dialog.
                if (escenario.precio > GameController.instance.diamantes) {
                    InterfaceControl.instance.OpenCoinShop();
                }
                else {
                    ConfirmEscenario.instance.gameObject.SetActive(true);
                    ConfirmEscenario.instance.Display(escenario, nombreMostrar.text);
                }

            }
            else {
                GameController.instance.escenarios.Set(escenario.name);
                GameController.instance.audios.TapSorteo();
                InterfaceControl.instance.MainMenu();
            }


        }
    }

    /// <summary>
    /// Only scenarios unlocked by videos play the rewarded ad; this entry is passed along so it can
    /// be credited.
    /// </summary>
    public void VideoClick() {
        if (escenario.vids > 0) {
            Ads.instance.ShowRewardedEs("challengeVideo", this);
        }
    }
}
