/*
 * Shows the daily-reward banner in one of three states: reward ready, countdown, or server
 * unavailable. It re-evaluates every frame from the server connection status and from
 * GameController's server time and next-reward time. A click either claims the gift or, if the
 * server banner is showing and the connection is inactive, tries to register with the server
 * again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BannerPremio : MonoBehaviour {
    public Text platillaTimer;
    public Text timer;
    public GameObject premio;
    public GameObject cuenta;
    public GameObject server;

    /// <summary>
    /// Runs the check on enable as well as every frame, so the banner is already correct on the
    /// first frame it is visible.
    /// </summary>
    private void OnEnable() {
        CheckDisplay();
    }

    /// <summary>
    /// A nextreward of 0 is treated like having no connection: only the server object is shown, and
    /// the countdown text is left unchanged.
    /// </summary>
    private void CheckDisplay() {
        if (APICom.instance.status != APICom.Status.Connected || GameController.instance.nextreward == 0) {
            premio.SetActive(false);
            cuenta.SetActive(false);
            server.SetActive(true);
            return;
        }

        server.SetActive(false);
        // The reward counts as ready once servertime is past nextreward; the countdown object is
        // shown exactly when the reward object is not.
        premio.SetActive(GameController.instance.servertime > GameController.instance.nextreward);
        timer.text = platillaTimer.text.Replace("###", SecondsToTime((float)(GameController.instance.nextreward - GameController.instance.servertime)));
        cuenta.SetActive(!premio.activeSelf);
    }

    private void Update() {
        CheckDisplay();
    }

    /// <summary>
    /// Chooses a format by size, dropping leading units. For example, 3725 seconds gives
    /// "1h:02m:05s", 650 gives "10m:50s" and 7 gives "7s". From 36000 seconds up it uses
    /// TotalHours, so a 30-hour wait shows "30h" rather than wrapping into days.
    /// </summary>
    string SecondsToTime(float seconds) {
        TimeSpan ts = TimeSpan.FromSeconds(seconds);

        if (seconds >= 36000f) {
            return string.Format("{0:D2}h:{1:D2}m:{2:D2}s", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        } else if (seconds >= 3600f) {
            return string.Format("{0:D1}h:{1:D2}m:{2:D2}s", ts.Hours, ts.Minutes, ts.Seconds);
        } else if (seconds >= 600f) {
            return string.Format("{0:D2}m:{1:D2}s", ts.Minutes, ts.Seconds);
        } else if (seconds >= 60f) {
            return string.Format("{0:D1}m:{1:D2}s", ts.Minutes, ts.Seconds);
        } else if (seconds >= 10f) {
            return string.Format("{0:D2}s", ts.Seconds);
        } else {
            return string.Format("{0:D1}s", ts.Seconds);
        }        
    }

    public void Click() {
        if (premio.activeSelf) {
            InterfaceControl.instance.Gift();
        } else if (server.activeSelf && APICom.instance.status == APICom.Status.Inactive) {
            APICom.instance.RegisterServer();
        }
    }
}
