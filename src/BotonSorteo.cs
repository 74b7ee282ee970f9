/*
 * Drives the lottery button, whose look and action depend on having 100 coins. Below 100 it is
 * grey and shows how many coins are missing. At or above 100 its colour pulses and a click starts
 * the draw. Like the challenge button, it hides itself once every character is owned, and uses a
 * start flag so the first OnEnable comes before Start.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BotonSorteo : MonoBehaviour {
    public Image image;
    public Image icono;
    public Text number;
    public Text textos;
    public GameObject fijo;
    public Color activoColor = Color.red;
    public Color inactivoColor = Color.grey;

    private bool start;

    private void OnEnable() {
        if (!start) return;

        if (Shop.instance.ownedNbr == Shop.instance.characters.Count) {
            gameObject.SetActive(false);
        }
    }

    private void Start() {

        if (Shop.instance.ownedNbr == Shop.instance.characters.Count) {
            gameObject.SetActive(false);
        }

        start = true;
    }

    /// <summary>
    /// Checked every frame, so the button switches state as soon as the coin count crosses 100.
    /// </summary>
    private void Update() {
        if (GameController.instance.monedas < 100) {
            image.color = inactivoColor;
            textos.transform.parent.gameObject.SetActive(true);
            icono.transform.localScale = Vector3.one;
            number.text = (100 - GameController.instance.monedas).ToString();
            fijo.SetActive(false);
        }
        else {
            image.color = activoColor;
            // The sine maps to 0..1, so the colour swings between the two colours about once every
            // 1.05 seconds (2π/6).
            image.color = Color.Lerp(activoColor, inactivoColor, (Mathf.Sin(Time.time * 6f) + 1f) / 2f);
            textos.transform.parent.gameObject.SetActive(false);
            fijo.SetActive(true);
        
        }
        
    }

    public void Click () {
        if (GameController.instance.monedas < 100) {
            InterfaceControl.instance.OpenCoinShop();
        }
        else {
            Debug.Log("SORTEAR");
            StartCoroutine(Sortea());
        }
    }

    /// <summary>
    /// Waits 0.2 seconds before asking the shop to run the draw. The draw is lost if the object is
    /// disabled during the wait.
    /// </summary>
    IEnumerator Sortea() {
        yield return new WaitForSeconds(0.2f);
        Shop.instance.Sortea();
    }
}
