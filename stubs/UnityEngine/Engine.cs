// Stand-in for Unity's player loop and scene (engine not available here); host API, not Unity API
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static int building;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Coroutine> nextFrame = new List<Coroutine>(), endOfFrame = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly (string, string)[] sceneComponents =
        {
            ("Canvas/recharge", "Recharge"), ("Canvas/recharge_en", "Recharge"), ("Canvas/award", "Award"), ("Canvas/award_en", "Award")
        };
        static bool seeded;

        public static string ResourcesRoot { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        public static int FrameCount { get; private set; }
        public static bool QuitRequested { get; internal set; }

        public static void Frame()
        {
            var snap = behaviours.ToArray();
            foreach (var b in snap)
                if (!b.destroyed && !b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            EventSystems.InputModule.Process();
            foreach (var b in snap)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "Update");
            var run = nextFrame;
            nextFrame = new List<Coroutine>();
            foreach (var c in run) Step(c);
            foreach (var b in snap)
                if (!b.destroyed && b.started && b.isActiveAndEnabled) Send(b, "LateUpdate");
            run = endOfFrame;
            endOfFrame = new List<Coroutine>();
            foreach (var c in run) Step(c);
            var dead = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (var o in dead) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
            UI.HorizontalOrVerticalLayoutGroup.LayoutAll();
            Input.EndFrame();
            Time.Advance();
            FrameCount++;
        }

        public static void Reset()
        {
            var all = new List<GameObject>();
            foreach (var g in roots) Walk(g, all);
            Drop(all);
            roots.Clear(); behaviours.Clear(); pendingDestroy.Clear(); nextFrame.Clear(); endOfFrame.Clear();
            Resources.cache.Clear();
            seeded = false; QuitRequested = false; FrameCount = 0;
            Time.Reset(); Input.Reset(); PlayerPrefs.Forget(); AndroidJavaObject.Calls.Clear(); AndroidJavaObject.NextPayPaid = false;
        }

        public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

        internal static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            Broadcast("OnApplicationQuit");
        }

        static void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.isActiveAndEnabled) Send(b, message, args);
        }

        internal static void Send(Object target, string message, params object[] args)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
            {
                var types = Array.ConvertAll(args, a => a.GetType());
                for (var t = key.Item1; m == null && t != null && t != typeof(Component); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, types, null);
                methods[key] = m;
            }
            if (m == null) return;
            try { if (m.Invoke(target, args) is IEnumerator e && target is MonoBehaviour b) StartCoroutine(b, e); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static void Live(Component c)
        {
            if (c is MonoBehaviour m) behaviours.Add(m);
            if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy) Send(c, "OnEnable");
        }

        internal static void Activate(GameObject g, bool on, bool root)
        {
            if (!root && !g.activeSelf) return;
            foreach (var c in g.components.ToArray())
            {
                if (c.destroyed) continue;
                if (on) Wake(c);
                else if (c.awoken && c is Behaviour b && b.enabled) Send(c, "OnDisable");
            }
            foreach (var t in g.transform.children.ToArray()) Activate(t.gameObject, on, false);
        }

        internal static void GoLive(GameObject root)
        {
            var all = new List<GameObject>();
            Walk(root, all);
            foreach (var g in all) g.template = false;
            roots.Add(root);
            foreach (var g in all)
                foreach (var c in g.components)
                    if (c is MonoBehaviour m) behaviours.Add(m);
            foreach (var g in all)
                if (!g.destroyed && g.activeInHierarchy)
                    foreach (var c in g.components.ToArray()) if (!c.destroyed) Wake(c);
        }

        internal static void Walk(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (var t in g.transform.children) Walk(t.gameObject, all);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.destroyed) return;
            if (o is GameObject g)
            {
                if (!g.template && g.activeInHierarchy) Activate(g, false, true);
                var all = new List<GameObject>();
                Walk(g, all);
                foreach (var x in all)
                    foreach (var c in x.components.ToArray())
                        if (c.awoken) Send(c, "OnDestroy");
                g.transform.parent?.children.Remove(g.transform);
                roots.Remove(g);
                Drop(all);
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                if (c.awoken && c is Behaviour b && b.isActiveAndEnabled) Send(c, "OnDisable");
                if (c.awoken) Send(c, "OnDestroy");
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void Drop(List<GameObject> all)
        {
            foreach (var g in all)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner);
            c.stack.Push(routine);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) return;
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception x) { Debug.LogException(x); return; }
                if (!more) { c.stack.Pop(); continue; }
                if (e.Current is IEnumerator inner) { c.stack.Push(inner); continue; }
                (e.Current is WaitForEndOfFrame ? endOfFrame : nextFrame).Add(c);
                return;
            }
        }

        static void AttachSceneComponent(string path, string typeName)
        {
            var t = Scene.Resolve(typeName);
            if (t == null) return;
            var parts = path.Split('/');
            var g = Search(parts[0], false) ?? new GameObject(parts[0]);
            if (parts.Length > 1) g = g.transform.Find(path.Substring(parts[0].Length + 1)).gameObject;
            if (g.Find(t) == null) g.AddComponent(t);
        }

        internal static GameObject Find(string name)
        {
            Seed();
            var parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            var g = Search(parts[0], true) ?? new GameObject(parts[0]);
            return parts.Length == 1 ? g : g.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
        }

        static GameObject Search(string name, bool activeOnly)
        {
            var all = new List<GameObject>();
            foreach (var r in roots.ToArray()) Walk(r, all);
            foreach (var g in all) if (g.name == name && !g.destroyed && (!activeOnly || g.activeInHierarchy)) return g;
            return null;
        }

        internal static void Seed()
        {
            if (seeded) return;
            seeded = true;
            building++;
            var made = Scene.Build();
            building--;
            foreach (var r in made) GoLive(r);
            foreach (var (p, t) in sceneComponents) AttachSceneComponent(p, t);
        }
    }
}
