/*
 * Loading screen that sets its logo sprite, loads build scene 1 in the background with a progress
 * bar and percentage, and asks the platform social service to sign in the local user.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using UnityEngine.SceneManagement;

public class VentanaCarga : MonoBehaviour {

    public Image image;
    public Sprite iosSprite;
    public Sprite androidSprite;


    public Slider loadingBar;
    public Text porciento;

    static System.Action<bool> ps;

	void Start () {

        image.sprite = androidSprite;
        StartCoroutine(LevelCoroutine());

        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) => { });
        }
    }

    IEnumerator LevelCoroutine()
    {
        yield return null;

        AsyncOperation async = SceneManager.LoadSceneAsync(1);

        while (!async.isDone)
        {
            // Unity reports progress up to 0.9 while loading, so dividing by 0.9 fills the bar;
            // 0.45 shows 50%.
            loadingBar.value = async.progress / .9f;

            porciento.text = (loadingBar.value * 100f).ToString("0") + "%";
            yield return new WaitForEndOfFrame();
        }

        Destroy(gameObject);
    }
}
