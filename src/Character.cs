/*
 * Holds one playable character's ownership, price and difficulty. Ownership and active state are
 * stored in PlayerPrefs, under the character's name and the "active" key. Purchase spends diamonds
 * and reports the purchase; Get grants the character for free. Two coroutines scale the parent
 * transform in or out along GameController's scale curve.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Character : MonoBehaviour {
    public string _name;
    public int id;
    public string alias;
    public int skin;
    public bool owned;
    public bool active;
    public Soporte soporte;
    public int diamantes = 15;
    public int desbloqueo = 150;
    public int dificultad = 200;
    /// <summary>
    /// Difficulty offset used in challenge mode. Start sets it to a random 50–100% of dificultad,
    /// so 200 gives a value from 100 to 200.
    /// </summary>
    public int currentDif = 200;
    public bool noIOS;
    public List<Skin> skins = new List<Skin>();

    public void Start() {
        currentDif = (int)(Random.Range(0.5f, 1f) * dificultad);
    }

    /// <summary>
    /// Returns false, changing nothing, if the character is already owned or costs more than the
    /// diamonds held. Otherwise it deducts the cost and saves ownership. It also makes the
    /// character the shop's active one, reports the spend to Play Games when signed in, and reports
    /// the purchase to the server.
    /// </summary>
    public bool Purchase() {
        if (!owned) {
            if (GameController.instance.diamantes >= diamantes) {

                GameController.instance.diamantes -= diamantes;
                owned = true;

                if (Social.localUser.authenticated) {
                    GooglePlayGames.PlayGamesPlatform.Instance.Events.IncrementEvent("PLAY_GAMES_EVENT_ID", (uint)diamantes);
                }

                PlayerPrefs.SetInt(_name, 1);
                Shop.instance.active = this;
                Debug.Log("COMPRADO");
                APICom.instance.PurchaseChar(_name);
                GameController.instance.audios.SorteoEnd();
                return true;
            }
            return false;
        }
        return false;
    }

    /// <summary>
    /// Grants the character with no diamond cost; returns true only if it was not already owned.
    /// </summary>
    public bool Get() {
        if (!owned) {
            owned = true;
            PlayerPrefs.SetInt(_name, 1);
            return true;
        }
        return false;
    }

    public void Load() {
        // Ownership depends only on whether the key exists, not on its value.
        if (PlayerPrefs.HasKey(_name)) {
            owned = true;
        }
        else owned = false;

        if (PlayerPrefs.GetString("active") == _name) {
            active = true;
        }
        else {
            active = false;
        }
    }

    /// <summary>
    /// Collapses the parent to zero, waits a random 0–0.4 seconds, then grows it along the curve
    /// for one second. It finishes at exactly full scale.
    /// </summary>
    public IEnumerator ScaleUp() {
        transform.parent.localScale = Vector3.zero;
        yield return new WaitForSeconds(Random.Range(0f, 0.4f));

        float time = Time.time;
        while (time > Time.time - 1f) {
            transform.parent.localScale = Vector3.one * GameController.instance.scalecurve.Evaluate(Time.time - time);
            yield return new WaitForEndOfFrame();
        }
        transform.parent.localScale = Vector3.one;
    }

    public IEnumerator ScaleDown() {
        // Runs only from full scale, so a character that is still growing or already hidden is
        // left unchanged.
        if (transform.parent.localScale == Vector3.one) {
            yield return new WaitForSeconds(Random.Range(0f, 0.2f));
            float time = Time.time;
            while (time > Time.time - 1f) {
                transform.parent.localScale = Vector3.one * (1f - GameController.instance.scalecurve.Evaluate(Time.time - time));
                yield return new WaitForEndOfFrame();
            }
            transform.parent.localScale = Vector3.zero;
        }
        yield return null;
    }

    
}
