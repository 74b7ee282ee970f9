/*
 * Entry animation for a UI element: each OnEnable restarts a coroutine that waits a delay (random
 * up to half a second unless manualDelay is set), eases scale, and position when start and end
 * differ, along GameController's bounce curve over time seconds, then snaps to the end values; if
 * pulse is on, Update then oscillates the scale around scaleEnd.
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

public class TransicionElemento : MonoBehaviour
{

    public Vector3 posInit;
    public Vector3 scaleInit;
    public Vector3 posEnd;
    public Vector3 scaleEnd;
    public float delay = .3f;
    public float time;

    public bool manualDelay;

    [Space]
    public bool pulse;
    public float pulsespeed = 3f;
    public float pulseammount = .1f;
    float startpulse;
    bool init;

    void OnEnable()
    {
        // Cleared so Update does not pulse while the entry animation is running.
        init = false;
        StartCoroutine(In());
    }

    IEnumerator In()
    {
        bool animpos = false;
        if (posInit != posEnd)
        {
            animpos = true;
        }

        if (animpos)
        {
            transform.localPosition = posInit;
        }
        transform.localScale = scaleInit;
        if (!manualDelay) delay = UnityEngine.Random.Range(0f, .5f);
        yield return new WaitForSeconds(delay);
        float initTime = Time.time;
        // With time at zero the loop is skipped and the end values are set at once.
        while (initTime + time > Time.time)
        {
            if (animpos)
                transform.localPosition = Vector3.LerpUnclamped(posInit, posEnd, GameController.instance.bounce.Evaluate((Time.time - initTime) / time));
            transform.localScale = Vector3.LerpUnclamped(scaleInit, scaleEnd, GameController.instance.bounce.Evaluate((Time.time - initTime) / time));
            yield return new WaitForEndOfFrame();
        }
        if (animpos)
        {
            transform.localPosition = posEnd;
        }
        transform.localScale = scaleEnd;
        startpulse = Time.time;
        init = true;

    }

    void Update()
    {
        if (pulse && init)
        {
            transform.localScale = scaleEnd + Mathf.Sin((Time.time - startpulse) * pulsespeed) * Vector3.one * pulseammount;
        }
    }
}
