// Stand-in for Unity's player loop: the host's part runs frames here. It calls the life cycle
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), resumes coroutines, fires
// Invoke, sends visibility messages, and destroys objects at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Each Step advances game time by one fixed sixtieth of a second, and runs pending Starts
    /// twice, once before Update and again before LateUpdate. It resumes ordinary coroutines after
    /// Update and the due Invokes, and end-of-frame coroutines after LateUpdate, then destroys
    /// anything due only after all of these. Build holds back every Awake until the whole tree
    /// exists, and Reset clears all of this shared static state between runs.
    /// </summary>
    public static class Engine
    {
        /// <summary>Game time step of one frame.</summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        class InvokeEntry { public MonoBehaviour owner; public string method; public float at, rate; }
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static Action endOfFrame;
        public static int FrameCount { get; private set; }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Step()
        {
            Time.time += FrameTime;
            // Time.deltaTime is always FrameTime, and Time.time grows by it whatever timeScale
            // holds. In Unity both scale with Time.timeScale, so here WaitForSeconds and Invoke
            // timings ignore it as well.
            Time.deltaTime = FrameTime;
            FrameCount++;
            Input.BeginFrame();
            SceneManagement.SceneManager.Tick();
            RunStarts();
            EventSystems.EventSystem.current?.Process();
            // No FixedUpdate is ever called in this stub's frame, unlike Unity, which calls it on
            // its fixed time step.
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "Update", null);
            RunInvokes();
            ResumeCoroutines(false);
            RunStarts();
            foreach (var mb in Behaviours()) if (mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate", null);
            Renderer.CheckVisibility();
            ResumeCoroutines(true);
            var eof = endOfFrame; endOfFrame = null; eof?.Invoke();
            RunDestroys();
        }

        /// <summary>Runs frames for that much game time.</summary>
        public static void Run(float seconds)
        {
            int n = Mathf.CeilToInt(seconds / FrameTime - 1e-3f);
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>Forgets every object, coroutine and timer: a fresh player.</summary>
        public static void Reset()
        {
            foreach (var go in GameObject.all.ToArray())
            {
                go.destroyed = true;
                foreach (var c in go.components) c.destroyed = true;
            }
            GameObject.all.Clear();
            coroutines.Clear(); destroyQueue.Clear(); invokes.Clear(); startQueue.Clear();
            endOfFrame = null;
            Time.time = 0; Time.deltaTime = 0; FrameCount = 0; building = 0;
            Input.ResetState();
            EventSystems.EventSystem.current = null;
        }

        static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb && !mb.destroyed) list.Add(mb);
            return list;
        }

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var mb in batch)
                {
                    if (mb.destroyed || mb.started) continue;
                    if (!mb.isActiveAndEnabled) { mb.startQueued = false; continue; }
                    mb.started = true;
                    var r = Call(mb, "Start", null);
                    if (r is IEnumerator e) StartCoroutine(mb, e);
                }
            }
        }

        internal static MethodInfo Find(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var x = t; x != null && x != typeof(MonoBehaviour); x = x.BaseType)
            {
                m = x.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethod)
                    .OrderBy(mi => mi.GetParameters().Length).FirstOrDefault();
                if (m != null) break;
            }
            return methods[(t, name)] = m;
        }

        /// <summary>Calls a message method by name, as Unity does, passing the argument when the
        /// method takes one.</summary>
        internal static object Call(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return null;
            try
            {
                var ps = m.GetParameters();
                return m.Invoke(mb, ps.Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object arg)
        {
            var m = Find(mb.GetType(), name);
            if (m == null) return false;
            if (m.GetParameters().Length == 1 && arg != null && !m.GetParameters()[0].ParameterType.IsInstanceOfType(arg)) return false;
            Call(mb, name, arg);
            return true;
        }

        static int building;

        /// <summary>Host: builds objects as a scene file would hold them. Fields are set before
        /// anything wakes; then every active object gets Awake and OnEnable, in creation order.</summary>
        public static void Build(Action build)
        {
            int first = GameObject.all.Count;
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            foreach (var go in GameObject.all.Skip(first).ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        /// <summary>Host: makes an object built inside Build a prefab asset: out of the scene,
        /// never woken, only cloned by Instantiate.</summary>
        public static GameObject AsPrefab(GameObject go)
        {
            foreach (var t in go.GetComponentsInChildren<Transform>(true)) GameObject.all.Remove(t.gameObject);
            return go;
        }

        internal static void ComponentAdded(Component c)
        {
            if (building == 0 && c is MonoBehaviour mb && c.gameObject.activeInHierarchy) Awake(mb);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake", null);
                if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            }
            if (mb.enabled)
            {
                Call(mb, "OnEnable", null);
                QueueStart(mb);
            }
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.started && !mb.startQueued) { mb.startQueued = true; startQueue.Add(mb); }
        }

        /// <summary>Awake and OnEnable for a freshly built tree, as Instantiate does.</summary>
        internal static void Awaken(GameObject root)
        {
            if (building > 0 || !root.activeInHierarchy) return;
            foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(false))
                if (!mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (building > 0) return;
            var all = new List<MonoBehaviour>();
            Gather(go.transform, all);
            foreach (var mb in all)
            {
                if (mb.destroyed) continue;
                if (nowActive)
                {
                    if (mb.gameObject.activeInHierarchy) Awake(mb);
                }
                else
                {
                    StopAll(mb);
                    if (mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
                }
            }
        }

        static void Gather(Transform t, List<MonoBehaviour> list)
        {
            // Children whose own activeSelf is off are not affected.
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.gameObject.components.ToArray()) if (c is MonoBehaviour mb) list.Add(mb);
            foreach (var ch in t.children.ToArray()) Gather(ch, list);
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy) return;
            if (value) Awake(mb);
            else if (mb.awoken) Call(mb, "OnDisable", null);
        }

        // Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            var c = new Coroutine { owner = mb, root = routine };
            if (routine == null) { c.done = true; return c; }
            if (!mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                c.done = true;
                return c;
            }
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static bool Alive(Coroutine c) => !c.stopped && !c.done && !c.owner.destroyed && c.owner.gameObject != null && c.owner.gameObject.activeInHierarchy;

        static void Advance(Coroutine c)
        {
            while (true)
            {
                if (!Alive(c)) { c.done = true; return; }
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); c.done = true; return; }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waiting = y;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.seconds - 1e-5f;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            var w = c.waiting;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (w)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done || other.stopped;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (!Alive(c)) { c.done = true; continue; }
                if (Ready(c, endOfFrame)) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb && c.root == routine) c.stopped = true;
        }
        internal static void StopCoroutine(MonoBehaviour mb, string method)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb && c.root != null && c.root.GetType().Name.Contains("<" + method + ">")) c.stopped = true;
        }
        internal static void StopAll(MonoBehaviour mb)
        {
            foreach (var c in coroutines) if (c.owner == (object)mb) c.stopped = true;
        }

        // Invoke
        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = mb, method = method, at = Time.time + time - 1e-5f, rate = rate });
        internal static void CancelInvoke(MonoBehaviour mb, string method) =>
            invokes.RemoveAll(i => i.owner == (object)mb && (method == null || i.method == method));
        internal static bool IsInvoking(MonoBehaviour mb, string method) => invokes.Any(i => i.owner == (object)mb && i.method == method);

        static void RunInvokes()
        {
            foreach (var i in invokes.ToArray())
            {
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                if (Time.time < i.at || !i.owner.gameObject.activeInHierarchy) continue;
                if (i.rate >= 0) i.at += i.rate; else invokes.Remove(i);
                Call(i.owner, i.method, null);
            }
        }

        // Destroy
        internal static void ScheduleDestroy(Object o, float t) => destroyQueue.Add((o, Time.time + t));

        static void RunDestroys()
        {
            foreach (var d in destroyQueue.ToArray())
            {
                if (d.at > Time.time + 1e-5f) continue;
                destroyQueue.Remove(d);
                if (!d.obj.destroyed) DestroyNow(d.obj);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject go)
            {
                foreach (var ch in go.transform.children.ToArray()) DestroyNow(ch.gameObject);
                bool active = go.activeInHierarchy;
                foreach (var c in go.components.ToArray()) if (c is MonoBehaviour mb) Dispose(mb, active);
                foreach (var c in go.components) c.destroyed = true;
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                go.transform.parentT = null;
                go.destroyed = true;
                GameObject.all.Remove(go);
            }
            else if (o is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb) Dispose(mb, c.gameObject.activeInHierarchy);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Dispose(MonoBehaviour mb, bool active)
        {
            if (mb.destroyed) return;
            StopAll(mb);
            if (active && mb.awoken && mb.enabled) Call(mb, "OnDisable", null);
            if (mb.awoken) Call(mb, "OnDestroy", null);
        }

        /// <summary>Removes every object that is not kept across a scene load.</summary>
        internal static void UnloadScene()
        {
            foreach (var go in GameObject.all.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// timeScale can be set, but nothing in this stub reads it; in Unity, setting it to 0 stops
        /// Time.time and Time.deltaTime.
        /// </summary>
        public static float timeScale { get; set; } = 1;
        public static float unscaledTime => time;
        /// <summary>
        /// realtimeSinceStartup follows the simulated game time here, unlike Unity, where it is
        /// real clock time that keeps running even when timeScale is 0.
        /// </summary>
        public static float realtimeSinceStartup => time;
        /// <summary>
        /// timeSinceLevelLoad is not reset when a scene loads in this stub, unlike Unity, where it
        /// counts from the last level load.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.FrameCount;
    }
}
