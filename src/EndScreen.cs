/*
 * End-of-game screen that ignores input for three seconds after it appears. It also shows the
 * reward-ad button only when the ads manager exists and says a reward is available.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndScreen : MonoBehaviour {
    public static EndScreen instance;
    public GameObject rewardbtn;
    private CanvasGroup cg;

    private void Awake() {
        instance = this;
        cg = GetComponent<CanvasGroup>();
    }

    private void OnEnable() {
        cg.interactable = false;
        Check();
        Invoke("Unlock", 3f);
    }

    /// <summary>
    /// Static so it can be called from elsewhere; it uses the instance set in Awake.
    /// </summary>
    public static void Check() {
        if (Ads.instance != null) {
            instance.rewardbtn.SetActive(Ads.instance.RewardButton());
        } else {
            instance.rewardbtn.SetActive(false);
        }
    }

    public void Unlock() {
        cg.interactable = true;
    }
}
