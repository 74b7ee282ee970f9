/*
 * Slides a UI element in from x = -1050 to 0 along GameController's bounce curve. It starts after
 * a random 0.2–1.1 second delay, at a random speed of 1–1.5 times.
 */
using UnityEngine;

public class EntradaLateral : MonoBehaviour {
    private float delay;
    private Vector3 posin;
    private float speed = 250f;

    private void OnEnable() {
        posin = transform.localPosition;
        posin.x = -1050f;

        speed = Random.Range(1f, 1.5f);

        transform.localPosition = posin;
        delay = Time.time + Random.Range(0.2f, 1.1f);
    }

    private void Update() {
        // Curve time is scaled by speed, so a speed of 1.5 plays the curve 1.5 times as fast.
        posin.x = -1050 + 1050 * GameController.instance.bounce.Evaluate((Time.time - delay) * speed);
        transform.localPosition = posin;
    }
}
