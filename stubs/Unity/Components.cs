// Stand-in for the Unity engine: Animator (timed animation events), audio, Material, Renderer, Rigidbody, ParticleSystem, Camera, Sprite.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // No clips: the host sets, per trigger, which methods of this object are called after how long (scaled by speed).
    public class Animator : Behaviour
    {
        [SerializeField] Dictionary<string, List<(string method, float delay)>> events = new Dictionary<string, List<(string, float)>>();
        [SerializeField] float m_Speed = 1;
        List<(string method, float delay)> pending = new List<(string, float)>();
        float clock;
        internal static readonly List<Animator> animating = new List<Animator>();

        public float speed { get => m_Speed; set => m_Speed = value; }
        public void AddEvent(string trigger, string method, float delay)
        {
            if (!events.TryGetValue(trigger, out var l)) events[trigger] = l = new List<(string, float)>();
            l.Add((method, delay));
        }
        public void SetTrigger(string name)
        {
            pending = events.TryGetValue(name, out var l) ? new List<(string, float)>(l) : new List<(string, float)>();
            clock = 0;
            if (pending.Count > 0 && !animating.Contains(this)) animating.Add(this);
        }
        // A trigger acts at once, so none is left waiting to be reset.
        public void ResetTrigger(string name) { }
        /// <summary>
        /// Parameters are discarded here, unlike Unity, whose Animator stores them for its
        /// transitions.
        /// </summary>
        public void SetFloat(string name, float value) { }
        void OnDisable() => pending.Clear();

        internal static void Tick()
        {
            foreach (var a in animating.ToArray())
            {
                if (a.destroyed || a.pending.Count == 0) { animating.Remove(a); continue; }
                if (!a.running) continue;
                a.clock += Time.deltaTime * a.speed;
                while (!a.destroyed && a.running)
                {
                    var list = a.pending;
                    int i = list.FindIndex(p => p.delay <= a.clock + 1e-5f);
                    if (i < 0) break;
                    var e = list[i];
                    list.RemoveAt(i);
                    a.gameObject.SendMessage(e.method);
                }
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    // Makes no sound: records "objectName: clipName" in played for the host to print.
    public class AudioSource : Behaviour
    {
        public static List<string> played = new List<string>();
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1;
        [field: SerializeField] public float pitch { get; set; } = 1;
        /// <summary>
        /// Stays true after a clip would have ended, until Stop or disabling, unlike Unity, which
        /// clears it when playback finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        void Record(AudioClip c) => played.Add(name + ": " + (c is null ? "null" : c.name));
        public void Play() { if (!isActiveAndEnabled) return; isPlaying = true; Record(clip); }
        /// <summary>
        /// The delay is ignored and the clip is recorded at once, unlike Unity, which starts it
        /// after delay seconds.
        /// </summary>
        public void PlayDelayed(float delay) => Play();
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { if (isActiveAndEnabled) Record(c); }
        public void Stop() => isPlaying = false;
        void OnDisable() => isPlaying = false;
    }

    public class Texture : Object { }

    public class Sprite : Object
    {
        public Sprite() { }
        public Sprite(string name) { this.name = name; }
    }

    // Colours and texture offsets are kept in dictionaries; floats are not kept (no shader reads them).
    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        internal override Object CloneAsset() => new Material(this);
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void SetColor(string n, Color c) => colors[n] = c;
        public Color GetColor(string n) => colors.TryGetValue(n, out var c) ? c : Color.white;
        public void SetFloat(string n, float v) { }
        public void SetTextureOffset(string n, Vector2 v) => offsets[n] = v;
        public Vector2 GetTextureOffset(string n) => offsets.TryGetValue(n, out var v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Material;
        bool instanced;
        public Material sharedMaterial { get => m_Material; set { m_Material = value; instanced = false; } }
        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get { if (!instanced) { m_Material = m_Material is null ? new Material() : Instantiate(m_Material); instanced = true; } return m_Material; }
            set { m_Material = value; instanced = true; }
        }
    }
    public class MeshRenderer : Renderer { }

    // No physics: forces are ignored.
    public class Rigidbody : Component
    {
        [field: SerializeField] public bool isKinematic { get; set; }
        public void AddExplosionForce(float force, Vector3 position, float radius) { }
    }

    // No rendering: nothing is emitted.
    public class ParticleSystem : Component
    {
        public void Play() { }
        public void Stop() { }
    }

    // A plain invertible perspective mapping looking along +z from the camera's position (rotation ignored).
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public Camera() => all.Add(this);
        [field: SerializeField] public float fieldOfView { get; set; } = 60;
        /// <summary>
        /// Returns the first active, enabled camera in the scene whatever its tag, unlike Unity,
        /// which looks for a camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { all.RemoveAll(c => c.destroyed); return all.FirstOrDefault(c => c.isActiveAndEnabled && c.gameObject.inScene); } }
        float Scale(float depth) => Screen.height / (2 * MathF.Max(depth, 0.01f) * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2));
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var d = p - transform.position; float k = Scale(d.z);
            return new Vector3(Screen.width / 2f + d.x * k, Screen.height / 2f + d.y * k, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            float k = Scale(s.z);
            return transform.position + new Vector3((s.x - Screen.width / 2f) / k, (s.y - Screen.height / 2f) / k, s.z);
        }
    }
}
