/*
 * Plays background music through one AudioSource taken in Awake, using static entry points that
 * all reach the single instance. Each track change first cancels running coroutines, then picks a
 * random clip from main or shop, or the single other clip, and fades the volume in. PlayMain fades
 * the old track out before switching, while PlayShop and PlayOther cut it at once. FinPartida
 * slows and fades the current track together and, if no game is running when it ends, switches to
 * shop music. _vol mirrors the source volume during fades.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicController : MonoBehaviour {

    public static MusicController instance;

    public AudioClip[] main;
    public AudioClip[] shop;
    public AudioClip other;

    AudioSource aus;

    public float _vol;
    public float maxVol;

    public float vol
    {
        get { return _vol; }
        // Assigning vol is capped at maxVol; the fade coroutines write _vol directly and set
        // aus.volume themselves, clamping only to 0..1.
        set { _vol = Mathf.Min(value, maxVol); aus.volume = _vol; }
    }

    void Awake () {
        instance = this;
        aus = GetComponent<AudioSource>();
    }

    public static void PlayMain()
    {
        // A fade still running from the last change would fight this one.
        instance.StopAllCoroutines();
        instance.StartCoroutine(instance.CO_PlayMain());
    }

    public IEnumerator CO_PlayMain()
    {
        yield return CO_Stop();
        // Integer Random.Range excludes its upper bound, so any index of main can be picked; an
        // empty array would give index 0 and fail.
        instance.aus.clip = instance.main[Random.Range(0, instance.main.Length)];
        instance.aus.Play();
        instance.StartCoroutine(instance.FadeIn());
    }

    public static void PlayShop()
    {
        Stop();        
        instance.aus.clip = instance.shop[Random.Range(0, instance.shop.Length)];
        instance.StartCoroutine(instance.FadeIn());
        instance.aus.Play();
    }

    public static void PlayOther()
    {
        Stop();        
        instance.aus.clip = instance.other;
        instance.StartCoroutine(instance.FadeIn());
        instance.aus.Play();
    }

    public static void Stop()
    {
        // Stopping all coroutines also cancels a pending CO_PlayMain or CO_FinPartida, so an older
        // fade cannot keep changing volume or pitch after the new clip starts.
        instance.StopAllCoroutines();
        instance.aus.pitch = 1f;
        if (instance.aus.isPlaying)
            instance.aus.Stop();
    }

    public IEnumerator CO_Stop()
    {
        instance.aus.pitch = 1f;
        // Waits for the whole fade-out before stopping, so a caller yielding on CO_Stop resumes
        // only once volume is at or below 0.02.
        yield return StartCoroutine(FadeOut());
        if (instance.aus.isPlaying)
            instance.aus.Stop();
    }

    public static void FinPartida()
    {
        instance.StartCoroutine(instance.CO_FinPartida());
    }

    public static void Sorteo()
    {
        // Only fades out and stops the current track; no new clip is started.
        instance.StartCoroutine(instance.CO_Stop());
    }

    public IEnumerator FadeIn()
    {
        _vol = 0f;
        // Starting from 0, volume rises by about one unit per second of frame time, so with maxVol
        // 1 the fade takes roughly a second.
        while (vol < maxVol)
        {
            _vol = Mathf.Clamp01(vol + Time.deltaTime);
            aus.volume = vol;
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    public IEnumerator FadeOut()
    {
        _vol = aus.volume;
        // Volume falls one unit per second, so from 1 it crosses the 0.02 threshold after about
        // 0.98 seconds.
        while (vol > 0.02f)
        {
            _vol = Mathf.Clamp01(vol - Time.deltaTime);            
            aus.volume = vol;
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }

    public IEnumerator CO_FinPartida()
    {
        // Starting just below 1 lets the loop run, since a pitch of exactly 1 is the signal that
        // another clip took over.
        float pitch = 0.99f;
        AudioClip init = aus.clip;
        // Volume and pitch fall at half speed. If another clip starts meanwhile, pitch resets to 1
        // so the new track isn't slowed, and the fade ends.
        while (vol > 0.02f && pitch != 1f)
        {
            _vol= Mathf.Clamp01(vol - Time.deltaTime/2);
            pitch = Mathf.Clamp01(pitch - Time.deltaTime/2);
            aus.volume = vol;            
            aus.pitch = pitch;
            if (aus.clip != init)
            {
                pitch = 1f;
                aus.pitch = pitch;
            }
            yield return new WaitForEndOfFrame();
        }
        // Without a game in progress the shop track follows; if a game is running again, the music
        // is left as it is.
        if (!GameController.instance.inGame)
            PlayShop();
        yield return null;
    }

    public IEnumerator CO_Sorteo()
    {

        // Tracks volume from 1 down over about two seconds while the source plays at half the
        // tracked value.
        _vol = 1f;
        while (vol > 0.01f)
        {
            _vol = Mathf.Clamp01(vol - Time.deltaTime / 2);
            aus.volume = vol/2;
            yield return new WaitForEndOfFrame();
        }


        yield return null;
    }    
}
