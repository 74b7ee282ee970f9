// Stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour (lifecycle, coroutines, Invoke) and Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's GameObject, Component, Behaviour, MonoBehaviour and Transform, keeping each
    /// object's components in a list and driving Awake, OnEnable, OnDisable, coroutines and Invoke
    /// through Engine as activity, enabling and parenting change.
    /// </summary>
    public class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        bool _active = true;
        internal bool prefab;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            transform.go = this;
            comps.Add(transform);
            Engine.objects.Add(this);
        }

        public bool activeSelf => _active;
        public bool activeInHierarchy => _active && (transform.parent is null || transform.parent.go.activeInHierarchy);
        internal bool isPrefab => prefab || (!(transform.parent is null) && transform.parent.go.isPrefab);
        internal bool inScene => activeInHierarchy && !destroyed && !isPrefab;

        public void SetActive(bool value)
        {
            if (_active == value) return;
            _active = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (c is Behaviour b) b.Sync();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => comps.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed);
        public T[] GetComponents<T>() => comps.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            void Walk(GameObject g) { if (!includeInactive && !g.activeInHierarchy) return; r.AddRange(g.GetComponents<T>()); foreach (var ch in g.transform.children) Walk(ch.go); }
            Walk(this);
            return r.ToArray();
        }

        // Calls the named method (any visibility, no arguments) on every MonoBehaviour of this object.
        public void SendMessage(string methodName)
        {
            foreach (var c in comps.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) Engine.Call(mb, methodName);
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, running;
        public bool enabled { get => m_Enabled; set { if (m_Enabled == value) return; m_Enabled = value; Sync(); } }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;

        // Brings the lifecycle in line with the object's state: Awake once, then OnEnable/OnDisable on changes.
        internal void Sync()
        {
            if (destroyed) return;
            if (!go.inScene)
            {
                (this as MonoBehaviour)?.StopAllCoroutines();
                if (running) { running = false; Engine.Call(this, "OnDisable"); }
                return;
            }
            if (!awoken) { awoken = true; Engine.Call(this, "Awake"); if (destroyed) return; }
            bool want = m_Enabled && go.inScene;
            if (want != running) { running = want; Engine.Call(this, want ? "OnEnable" : "OnDisable"); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.inScene)
            {
                Debug.LogWarning($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            coroutines.Add(c);
            Engine.coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToArray()) c.Stop(); }

        public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, time = Time.time + time, frame = Time.frameCount });
    }

    public class Transform : Component, IEnumerable
    {
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;
        Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        /// <summary>
        /// Multiplies local scales axis by axis and ignores rotation, unlike Unity, whose
        /// lossyScale comes from the world matrix and skews when a rotated child sits under a
        /// non-uniformly scaled parent; SetParent with worldPositionStays and InverseTransformPoint
        /// inherit this.
        /// </summary>
        public Vector3 lossyScale => _parent is null ? ls : Vector3.Scale(_parent.lossyScale, ls);
        public Quaternion rotation
        {
            get => _parent is null ? lr : _parent.rotation * lr;
            set => lr = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }
        public Vector3 position
        {
            get => _parent is null ? lp : _parent.TransformPoint(lp);
            set => lp = _parent is null ? value : _parent.InverseTransformPoint(value);
        }
        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, _parent)) return;
            Vector3 wp = position, wsc = lossyScale; Quaternion wr = rotation;
            _parent?.children.Remove(this);
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                Vector3 s = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(s.x == 0 ? 0 : wsc.x / s.x, s.y == 0 ? 0 : wsc.y / s.y, s.z == 0 ? 0 : wsc.z / s.z);
            }
            Engine.Refresh(go);
        }
        internal void Detach() { _parent?.children.Remove(this); _parent = null; }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/')) { t = t.children.FirstOrDefault(c => c.name == part); if (t is null) return null; }
            return t;
        }
        public void Rotate(Vector3 eulers) => lr = lr * Quaternion.Euler(eulers);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }
}
