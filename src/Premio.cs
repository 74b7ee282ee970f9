/*
 * A pooled pickup that grants a coin, time, a chest's ten coins or a diamond when collected, then
 * plays its sound, shrinks away and returns to the pool. Spawn resets the picked flag and scale
 * for reuse, and while unpicked Update pulses the scale. Iman pulls the pickup toward the player
 * with an accelerating slerp and collects it on arrival with a shorter shrink.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Premio : PoolItem {
    public enum Type { Moneda, Tiempo, Cofre, Diamante, Ninguno }
    public int valor;
    bool picked;
    public Premio.Type tipo;
    public float tamanio = 0.8f;

    public override void Spawn(float lifeTime, Vector3 position, Quaternion rotation)
    {
        base.Spawn(lifeTime, position, rotation);
        picked = false;
        transform.localScale = Vector3.one;
    }

    public void Get()
    {
        Get(false);
    }

    public void Get(bool iman)
    {
        if (tipo == Type.Moneda)
            GameController.instance.monedas++;
        if (tipo == Type.Tiempo)
        {
            float time = valor - Mathf.Clamp( ArrayControl.instance.player.line / 350f, 0f, 2f);
            GameController.instance.tiempo = Mathf.Clamp(GameController.instance.tiempo + time, 0, GameController.instance.maxTime);
        }
        if (tipo == Type.Cofre)
            GameController.instance.monedas+=10;
        if (tipo == Type.Diamante)
            GameController.instance.diamantes++;
        StartCoroutine(Co_Get(iman));
    }

    IEnumerator Co_Get(bool iman)
    {
        picked = true;
        GetComponent<AudioSource>().Play();
        yield return StartCoroutine(Fade(iman));
        // Recycle runs only after the fade finishes, so the object is not reused mid-animation.
        Recycle();
    }

    public void Iman()
    {
        StartCoroutine(Co_Iman());
    }

    IEnumerator Co_Iman()
    {
        float mult = 1f;
        // The loop ends within about 0.22 units of the player (squared distance 0.05); mult grows
        // 5% per frame so the approach speeds up.
        while (Vector3.SqrMagnitude(transform.position - ArrayControl.instance.player.player.transform.position) > 0.05f)
        {
            transform.position = Vector3.Slerp(transform.position, ArrayControl.instance.player.player.transform.position, Time.deltaTime * 2f * mult);
            yield return new WaitForEndOfFrame();
            mult *= 1.05f;
        }
        Get(true);
    }

	void Update () {
        if (!picked)
            transform.localScale = Vector3.one * (1 + Mathf.Sin(Time.time * 7) * 0.09f) * tamanio;
        
    }

    IEnumerator Fade(bool iman)
    {
        if (!iman)
        {
            // A uniform scale s has magnitude s·√3, so with tamanio 0.8 growth toward 3.5 stops
            // near s ≈ 1.39 before the fast shrink begins.
            while (transform.localScale.magnitude < 3f * tamanio)
            {
                transform.localScale = Vector3.Slerp(transform.localScale, Vector3.one * 3.5f, Time.deltaTime);
                yield return new WaitForEndOfFrame();
            }

            while (transform.localScale.magnitude > 0.05f)
            {
                transform.localScale = Vector3.Slerp(transform.localScale, Vector3.zero, Time.deltaTime * 6f);
                yield return new WaitForEndOfFrame();
            }
        }
        else
        {
            while (transform.localScale.magnitude > 0.05f)
            {
                transform.localScale = Vector3.Slerp(transform.localScale, Vector3.zero, Time.deltaTime * 7f);
                yield return new WaitForEndOfFrame();
            }
            transform.localScale = Vector3.zero;
            // Hidden at zero scale, the pickup waits half a second before being recycled.
            yield return new WaitForSeconds(0.5f);
        }
        yield return null;
    }
}
