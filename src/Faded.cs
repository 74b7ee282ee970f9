/*
 * Animates a grip that repeatedly shrinks and regrows on a one-second cycle. It plays a sound at
 * two points in each cycle. If the player is holding it while it is too small, and nothing is
 * buffered sideways, the player falls. IsUsable reports whether it can be held now, and the
 * overload with a time argument predicts whether it can be held that many seconds ahead.
 */
using UnityEngine;

public class Faded : MonoBehaviour {
    public AnimationCurve curva;
    public Transform grafico;
    public float tiempoCiclo;
    public float currValue;

    public AudioClip flip;
    public AudioClip flop;
    public AudioSource aud;

    private float initTime;
    public bool _playerin;
    private float prevtime;

    [Range(0, 1f)]
    public float agarrable = 0.1f;
    [Range(0, 1)]
    public float s1 = 0.12f;
    [Range(0, 1)]
    public float s2 = 0.7f;

    private float enterTime;

    public bool playerin {
        get { return _playerin; }
        set {
            // Entering starts a 0.2-second grace period during which the grip always counts as
            // usable.
            if (value) enterTime = Time.time + 0.2f;
            _playerin = value;
        }
    }

    /// <summary>
    /// Offsets the phase by a quarter of tiempoCiclo per row, plus a little random jitter. With 8
    /// rows and tiempoCiclo 1, the offset is 2 to 2.1, so neighbouring rows pulse out of step.
    /// </summary>
    public void Reset() {
        initTime = ArrayControl.instance.parrilla.Count * tiempoCiclo * 0.25f + Random.Range(0f, 0.1f) * tiempoCiclo;
    }

    void Update() {
        // The cycle is one second whatever tiempoCiclo is. The +5 keeps the remainder non-negative
        // while initTime is less than five seconds ahead of Time.time.
        float value = (5f + Time.time - initTime) % 1f;

        // The sounds play when the phase crosses s1 and s2 between this frame and the last.
        if (prevtime < s1 && value > s1) {
            aud.clip = flip;
            aud.Play();
        }

        if (prevtime < s2 && value > s2) {
            aud.clip = flop;
            aud.Play();
        }

        currValue = curva.Evaluate(value);
        grafico.localScale = Vector3.one * currValue;

        if (playerin && !IsUsable() && ArrayControl.instance.buffer.side.Count == 0) {
            playerin = false;
            ArrayControl.instance.player.player.SetFall();
        }
        prevtime = value;
    }

    public bool IsUsable() {
        // Climb autopilot and the entry grace period override the size check.
        if ((ArrayControl.instance.player.player.power.IsActive() && ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Climb) || enterTime > Time.time) return true;

        return currValue > agarrable;
    }

    /// <summary>
    /// Predicts the size after time seconds with no grace period, and does not change the stored
    /// currValue.
    /// </summary>
    public bool IsUsable(float time) {
        if (ArrayControl.instance.player.player.power.IsActive() && ArrayControl.instance.player.player.power.tipo == Autopilot.Type.Climb) return true;

        float value = (5f + Time.time - initTime + time) % 1f;
        float currValue = curva.Evaluate(value);
        return currValue > agarrable;
    }

}
