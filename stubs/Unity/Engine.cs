// Stand-in for the Unity engine: the host side (frame loop, scenes, prefabs, destroy), Time, coroutine types, SceneManager, Resources, Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1f / 60f;
        public static Action<string> Log = Console.WriteLine;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<(Object obj, float time)> destroys = new List<(Object, float)>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly List<(AsyncOperation op, int index)> loads = new List<(AsyncOperation, int)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal class Pending { public MonoBehaviour owner; public string method; public float time; public int frame; }

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        public static void LoadScene(int index) { Unload(); scenes[index](); }

        internal static AsyncOperation LoadAsync(int index)
        {
            if (!scenes.ContainsKey(index)) throw new ArgumentException($"Scene with build index {index} is not registered");
            var op = new AsyncOperation();
            loads.Add((op, index));
            return op;
        }

        // As a single-mode load does: the scene objects there were (not prefabs) are destroyed first.
        static void Unload()
        {
            foreach (var g in objects.ToArray())
                if (!g.destroyed && g.transform.parent is null && !g.isPrefab) Kill(g);
        }

        public static void MarkPrefab(GameObject go) { go.prefab = true; Refresh(go); }

        public static void Reset()
        {
            foreach (var g in objects) foreach (var c in g.comps) c.destroyed = g.destroyed = true;
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); loads.Clear();
            Time.frameCount = 0; Time.time = Time.deltaTime = 0;
            Animator.animating.Clear(); Graphic.dirty.Clear(); Graphic.defaultMaterial = null; AudioSource.played.Clear(); ScreenCapture.pending.Clear();
            Input.Reset();
        }

        public static void Step()
        {
            Time.frameCount++;
            // Time advances a fixed 1/60 s per Step, so frame 30 gives 0.5 s, unlike Unity, whose
            // deltaTime is the measured frame time.
            Time.time = (float)(Time.frameCount * (double)FrameTime);
            Time.deltaTime = FrameTime;
            Input.NewFrame();
            foreach (var l in loads.ToArray())
            {
                // A load reports 0.9 on the first Step after it is queued and completes on the
                // next, replacing the scene at once, whereas in Unity the timing depends on the
                // real loading work.
                if (l.op.progress < 0.9f) { l.op.progress = 0.9f; continue; }
                loads.Remove(l);
                Unload();
                scenes[l.index]();
                l.op.Complete();
            }
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = behaviours.Where(b => b.running && !b.started).ToArray();
                if (todo.Length == 0) break;
                foreach (var b in todo)
                    if (b.running && !b.started) { b.started = true; if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e); }
            }
            Each("Update");
            Resume(false);
            foreach (var p in invokes.ToArray())
            {
                if (p.owner.destroyed) { invokes.Remove(p); continue; }
                if (Time.time >= p.time - 1e-5f && p.frame < Time.frameCount) { invokes.Remove(p); Call(p.owner, p.method); }
            }
            Animator.Tick();
            Each("LateUpdate");
            Resume(true);
            Graphic.RebuildDirty();
            foreach (var d in destroys.ToArray())
                if (d.time <= Time.time + 1e-5f) { destroys.Remove(d); DestroyNow(d.obj); }
            ScreenCapture.Flush();
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Each(string message)
        {
            foreach (var b in behaviours.ToArray()) if (b.running && b.started) Call(b, message);
        }

        internal static void Refresh(GameObject g)
        {
            if (g.destroyed) return;
            foreach (var c in g.comps.ToArray()) if (c is Behaviour b) b.Sync();
            foreach (var t in g.transform.children.ToArray()) Refresh(t.gameObject);
        }

        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(Behaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 0);
            return methods[(type, name)] = m;
        }

        internal static object Call(Behaviour b, string name)
        {
            var m = Find(b.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(b, null); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.Stop(); return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count > 0) continue;
                    c.Stop();
                    foreach (var p in coroutines.ToArray()) if (p.wait == c && !p.done && p.frame < Time.frameCount) Advance(p);
                    return;
                }
                var y = top.Current;
                if (y is IEnumerator inner) { c.stack.Push(inner); continue; }
                c.wait = y; c.frame = Time.frameCount;
                c.until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
                return;
            }
        }

        static void Resume(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                bool ready = c.wait is WaitForEndOfFrame ? endOfFrame : !endOfFrame && c.frame < Time.frameCount && c.wait switch
                {
                    WaitForSeconds _ => Time.time >= c.until - 1e-5f,
                    Coroutine o => o.done,
                    AsyncOperation op => op.isDone,
                    _ => true
                };
                if (ready) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj, float t) => destroys.Add((obj, Time.time + t));

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g) Kill(g);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c) { c.gameObject.comps.Remove(c); KillComponent(c); }
            else obj.destroyed = true;
        }

        static void Kill(GameObject g)
        {
            g.transform.Detach();
            void Walk(GameObject x)
            {
                foreach (var c in x.comps.ToArray()) KillComponent(c);
                x.destroyed = true;
                foreach (var t in x.transform.children.ToArray()) Walk(t.gameObject);
            }
            Walk(g);
        }

        static void KillComponent(Component c)
        {
            if (c is Behaviour b)
            {
                (b as MonoBehaviour)?.StopAllCoroutines();
                if (b.running) { b.running = false; Call(b, "OnDisable"); }
                if (b.awoken) Call(b, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static T[] FindAll<T>(bool includeHidden) where T : Object
        {
            var r = new List<T>();
            foreach (var g in objects)
            {
                if (g.destroyed || !includeHidden && !g.inScene) continue;
                if (g is T t) r.Add(t);
                foreach (var c in g.comps) if (c is T ct && !c.destroyed) r.Add(ct);
            }
            return r.ToArray();
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal float until;
        internal bool done;
        internal void Stop() { done = true; owner.coroutines.Remove(this); }
    }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone { get; internal set; }
        public virtual float progress { get; internal set; }
        internal void Complete() { progress = 1; isDone = true; }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Log(message?.ToString() ?? "Null");
        /// <summary>
        /// Warnings and errors become prefixed text lines through Engine.Log, whereas Unity records
        /// them in its console with a log type.
        /// </summary>
        public static void LogWarning(object message) => Engine.Log("Warning: " + message);
        public static void LogError(object message) => Engine.Log("Error: " + message);
        public static void LogException(Exception e) => Engine.Log("Exception: " + e);
    }

    public static class Resources
    {
        /// <summary>
        /// Searches only game objects and their live components, not assets such as materials or
        /// textures, which Unity also returns.
        /// </summary>
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Engine.FindAll<T>(true);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Only the build-index overload exists here; Unity also loads scenes by name.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Engine.LoadAsync(sceneBuildIndex);
    }
}
