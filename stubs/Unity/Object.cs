// Stand-in for the Unity engine: UnityEngine.Object (Unity's null, Instantiate with hierarchy cloning, Destroy) and inspector attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Imitates UnityEngine.Object: destroyed objects compare equal to null and test false, and
    /// Instantiate clones a GameObject tree, then copies public and [SerializeField] fields,
    /// pointing references into the copied tree at their clones.
    /// </summary>
    public class Object
    {
        static int nextId;
        int id = ++nextId;
        string _name = "";
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value; }
        public int GetInstanceID() => id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public override int GetHashCode() => id;
        public override bool Equals(object o) => o is Object x ? this == x : o is null && destroyed;
        static bool Dead(Object o) => o is null || o.destroyed;
        public static implicit operator bool(Object o) => !Dead(o);
        public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj, float t = 0) { if (!(obj is null)) Engine.QueueDestroy(obj, t); }
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindAll<T>(false);

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

        internal virtual Object CloneAsset() { var o = (Object)MemberwiseClone(); o.id = ++nextId; return o; }

        static Object Clone(Object original, Transform parent)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src is null) { var a = original.CloneAsset(); a.name = original.name + "(Clone)"; return a; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            foreach (var (s, d) in pairs) CopyFields(s, d, map, 0);
            Transform st = src.transform, rt = root.transform;
            if (parent is null) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            else rt.SetParent(parent, false);
            root.SetActive(src.activeSelf);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var d = new GameObject(s.name);
            if (parent is null) d.SetActive(false); else { d.SetActive(s.activeSelf); d.transform.SetParent(parent, false); }
            Transform st = s.transform, dt = d.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            map[s] = d; map[st] = dt;
            foreach (var c in s.comps)
            {
                if (c is Transform) continue;
                var n = d.AddComponent(c.GetType());
                map[c] = n; pairs.Add((c, n));
            }
            foreach (var ch in st.children) CloneTree(ch.gameObject, dt, map, pairs);
            return d;
        }

        static void CopyFields(object s, object d, Dictionary<object, object> map, int depth)
        {
            for (var t = s.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        f.SetValue(d, Map(f.GetValue(s), map, depth));
        }

        static object Map(object v, Dictionary<object, object> map, int depth)
        {
            // A null field of a custom [Serializable] class stays null on the clone here, whereas
            // Unity's serializer gives such a field a new instance.
            if (v is null) return null;
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : o;
            var t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Delegate del)
                return del.Target != null && map.TryGetValue(del.Target, out var nt) ? Delegate.CreateDelegate(t, nt, del.Method) : del;
            if (depth > 10) return null;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Map(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) l.Add(Map(x, map, depth + 1));
                return l;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch (MissingMethodException) { n = RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, depth + 1);
                return n;
            }
            // Other reference values, such as dictionaries, end up shared with the original here,
            // whereas Unity does not serialize them and the clone keeps whatever its own field
            // initializer set.
            return v;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    public class PropertyAttribute : Attribute { }
    public class SpaceAttribute : PropertyAttribute { }
    public class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    public class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ContextMenu : Attribute { public readonly string menuItem; public ContextMenu(string itemName) { menuItem = itemName; } }
    public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
}
