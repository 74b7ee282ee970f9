/*
 * Confirm dialog for buying a scenario. Display must be called first, because it stores the
 * scenario that Purchase later buys, selects and leaves for the main menu. The "##" in the
 * template is replaced by the price.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmEscenario : MonoBehaviour {
    public static ConfirmEscenario instance;
    public Text template;
    public Text text;
    public Text mapname;
    private Escenario esc;

    public void Display(Escenario escenario, string nombre) {
        esc = escenario;
        gameObject.SetActive(true);
        mapname.text = nombre;
        text.text = template.text.Replace("##", escenario.precio.ToString());
    }

    public void Purchase() {
        esc.Purchase();
        GameController.instance.escenarios.Set(esc.name);
        InterfaceControl.instance.MainMenu();
        gameObject.SetActive(false);
    }

    public void Cancel() {
        gameObject.SetActive(false);
    }
}
