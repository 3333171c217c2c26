// Stand-in for Unity's player loop, run by the host (the example or a test). Holds the scene's
// objects and runs the frame: posted actions, Start, held network messages, Update, coroutines,
// InvokeRepeating, DOTween tweens, particle time, OnWillRenderObject, OnGUI, the frame's destroys, then time advances by a fixed Step.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static partial class Engine
    {
        /// <summary>Fixed frame time in seconds.</summary>
        public const float Step = 1f / 30f;

        /// <summary>The active scene's name (SceneManager.GetActiveScene().name).</summary>
        public static string SceneName { get; set; } = "Main";

        /// <summary>The texts GUILayout.Label drew in the last frame's OnGUI.</summary>
        public static readonly List<string> Labels = new List<string>();

        static readonly List<GameObject> s_Objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Invocation> s_Invokes = new List<Invocation>();
        static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly HashSet<ParticleSystem> s_Particles = new HashSet<ParticleSystem>();
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();
        internal static bool s_BuildingAsset;
        static bool s_InFrame;
        static int s_LoopThread = -1;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public float rate;
            public bool cancelled;
        }

        internal static bool OnLoopThread
        {
            get { return s_LoopThread == -1 || s_LoopThread == Thread.CurrentThread.ManagedThreadId; }
        }

        /// <summary>Destroys every object (OnDisable/OnDestroy run), clears coroutines, invokes, tweens, posted
        /// actions and loaded assets, sets time to 0 and the scene name to "Main".</summary>
        public static void Reset()
        {
            s_LoopThread = Thread.CurrentThread.ManagedThreadId;
            // OnDestroy may make new objects (a singleton created on demand): those go too.
            for (int pass = 0; pass < 5 && s_Objects.Exists(g => !g.m_Destroyed); pass++)
            {
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed && ReferenceEquals(go.transform.m_Parent, null)) DestroyNow(go);
                foreach (GameObject go in s_Objects.ToArray())
                    if (!go.m_Destroyed) DestroyNow(go);
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_Particles.Clear();
            Labels.Clear();
            while (s_Posted.TryDequeue(out _)) { }
            DG.Tweening.TweenRunner.Clear();
            Resources.ClearCache();
            Network.ResetState();
            Time.s_Time = 0;
            Time.s_FrameCount = 0;
            Time.s_DeltaTime = Step;
            SceneName = "Main";
            Application.quitRequested = false;
        }

        /// <summary>Runs an action on the player loop at the start of the next frame (any thread may call).</summary>
        public static void Post(Action a)
        {
            s_Posted.Enqueue(a);
        }

        /// <summary>Runs frames for the given game seconds (a millisecond of real time each, so socket threads
        /// can answer).</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / Step - 1e-4);
            for (int i = 0; i < frames; i++) { Frame(); Thread.Sleep(1); }
        }

        /// <summary>Runs frames until done() is true (checked before each frame) or maxSeconds of game time
        /// pass; returns done().</summary>
        public static bool RunUntil(Func<bool> done, float maxSeconds = 30f)
        {
            int frames = (int)Math.Ceiling(maxSeconds / Step - 1e-4);
            for (int i = 0; i < frames; i++)
            {
                if (done()) return true;
                Frame();
                Thread.Sleep(1);
            }
            return done();
        }

        /// <summary>One frame of Step seconds.</summary>
        public static void Frame()
        {
            s_LoopThread = Thread.CurrentThread.ManagedThreadId;
            s_InFrame = true;
            try
            {
                // Every frame lasts exactly Step here: deltaTime is fixed, and once the frame ends
                // the time becomes the frame count times Step, whatever real time passed; Unity's
                // deltaTime and time follow the real length of each frame.
                Time.s_DeltaTime = Step;
                while (s_Posted.TryDequeue(out Action a)) Guard(a);

                s_Behaviours.RemoveAll(b => b.m_Destroyed);
                s_Objects.RemoveAll(g => g.m_Destroyed);
                MonoBehaviour[] list = s_Behaviours.ToArray();
                foreach (MonoBehaviour b in list)
                {
                    if (Live(b) && !b.m_Started)
                    {
                        b.m_Started = true;
                        CallMessage(b, "Start");
                    }
                }
                NetworkView.DeliverHeld();
                // This frame calls Start, Update, OnWillRenderObject and OnGUI, but never the
                // FixedUpdate or LateUpdate that Unity's loop also sends.
                foreach (MonoBehaviour b in list)
                    if (Live(b) && b.m_Started) CallMessage(b, "Update");

                RunCoroutines();
                RunInvokes();
                DG.Tweening.TweenRunner.Update(Step);
                RunParticles();
                RenderPass();
                Labels.Clear();
                // OnGUI is called once per live script per frame here; Unity may call it several
                // times a frame, once for each GUI event, such as layout and repaint.
                foreach (MonoBehaviour b in list)
                    if (Live(b)) CallMessage(b, "OnGUI");
                // Destroys queued during the frame take place only after the render pass and
                // OnGUI; Unity destroys such objects after the current Update loop, before
                // rendering.
                ProcessDestroys();
            }
            finally
            {
                s_InFrame = false;
                Time.s_FrameCount++;
                Time.s_Time = Time.s_FrameCount * (double)Step;
            }
        }

        static bool Live(MonoBehaviour b)
        {
            return !b.m_Destroyed && b.m_Enabled && b.m_GameObject.activeInHierarchy;
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            Debug.Write(e.ToString(), LogType.Exception);
        }

        // The time and frame a wait counts from: between frames that is the frame just run.
        static double Now { get { return s_InFrame || Time.s_FrameCount == 0 ? Time.s_Time : Time.s_Time - Step; } }
        static int FrameNow { get { return s_InFrame ? Time.s_FrameCount : Time.s_FrameCount - 1; } }

        // ---- registry ----
        internal static void Register(GameObject go) { s_Objects.Add(go); }

        internal static void RegisterComponent(Component c)
        {
            if (c is MonoBehaviour mb) s_Behaviours.Add(mb);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject go in s_Objects.ToArray())
                if (!go.m_Destroyed) yield return go;
        }

        internal static Component CreateComponent(Type t)
        {
            return (Component)Activator.CreateInstance(t, true);
        }

        internal static Object CreateInstanceRaw(Type t)
        {
            return (Object)Activator.CreateInstance(t, true);
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Methods = new Dictionary<(Type, string), MethodInfo[]>();

        static MethodInfo[] FindMethods(Type t, string name)
        {
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue((t, name), out MethodInfo[] found)) return found;
                found = new MethodInfo[0];
                for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
                {
                    var ms = new List<MethodInfo>();
                    foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) ms.Add(m);
                    if (ms.Count > 0) { found = ms.ToArray(); break; }
                }
                s_Methods[(t, name)] = found;
                return found;
            }
        }

        internal static bool HasMethod(Type t, string name) { return FindMethods(t, name).Length > 0; }

        /// <summary>Calls the script method of this name (Unity's message rule: any access, one argument or
        /// none); a returned IEnumerator starts as a coroutine. Exceptions are logged as Unity does.</summary>
        internal static object CallMessage(Object target, string name, object value = null, bool withValue = false, bool asCoroutineCall = false)
        {
            MethodInfo[] ms = FindMethods(target.GetType(), name);
            if (ms.Length == 0) return null;
            bool wantArg = withValue || value != null;
            MethodInfo m = null;
            foreach (MethodInfo k in ms) if ((k.GetParameters().Length == 1) == wantArg) { m = k; break; }
            if (m == null) m = ms[0];
            ParameterInfo[] ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                args = new[] { value ?? (pt.IsValueType ? Activator.CreateInstance(pt) : null) };
            }
            object r;
            int peer = Network.s_Peer;
            if (target is Component tc) Network.s_Peer = tc.m_GameObject.m_Peer;
            try { r = m.Invoke(target, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
            catch (ArgumentException e) { LogException(e); return null; }
            finally { Network.s_Peer = peer; }
            if (!asCoroutineCall && r is IEnumerator en && target is MonoBehaviour mb) StartCoroutine(mb, en);
            return r;
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                if (c is MonoBehaviour) CallMessage(c, "Awake");
            }
            if (c.m_Destroyed || !c.m_GameObject.activeInHierarchy) return;
            if (c is Behaviour b && b.m_Enabled && c is MonoBehaviour) CallMessage(c, "OnEnable");
        }

        /// <summary>Sends a message to every active script of the server's peer (Unity's network messages).</summary>
        internal static void Broadcast(string name, object value)
        {
            foreach (MonoBehaviour b in s_Behaviours.ToArray())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy && b.m_GameObject.m_Peer == Network.s_Server) CallMessage(b, name, value, value != null);
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (true)
            {
                bool moved;
                int peer = Network.s_Peer;
                Network.s_Peer = c.m_Owner.m_GameObject.m_Peer;
                try { moved = c.m_Routine.MoveNext(); }
                catch (Exception e) { LogException(e); c.m_Done = true; return; }
                finally { Network.s_Peer = peer; }
                if (!moved || c.m_Done) { c.m_Done = true; return; }
                object y = c.m_Routine.Current;
                c.m_YieldFrame = FrameNow;
                c.m_Wait = y;
                if (y is WaitForSeconds w) { c.m_ResumeAt = Now + w.m_Seconds; return; }
                if (y is Coroutine k) { if (k.m_Done) continue; return; }
                if (y is IEnumerator e2)
                {
                    Coroutine child = StartCoroutine(c.m_Owner, e2);
                    c.m_Wait = child;
                    if (child == null || child.m_Done) continue;
                    return;
                }
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.s_FrameCount > c.m_YieldFrame && Time.s_Time >= c.m_ResumeAt - 1e-9;
                case Coroutine k: return k.m_Done;
                // Any other yielded value, null included, resumes on the next frame's coroutine
                // pass; Unity resumes a WaitForEndOfFrame in the same frame, after rendering.
                default: return Time.s_FrameCount > c.m_YieldFrame;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (Ready(c) && !c.m_Done) Advance(c);
            }
            // A coroutine waiting on one that ended in this pass goes on in the same frame.
            for (bool moved = true; moved;)
            {
                moved = false;
                foreach (Coroutine c in s_Coroutines.ToArray())
                    if (!c.m_Done && !c.m_Owner.m_Destroyed && c.m_Wait is Coroutine k && k.m_Done) { Advance(c); moved = true; }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void StopCoroutinesOf(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
                if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }

        // ---- Invoke ----
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_Invokes.Add(new Invocation { owner = owner, method = method, at = Now + time, rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner)
        {
            foreach (Invocation i in s_Invokes)
                if (ReferenceEquals(i.owner, owner)) i.cancelled = true;
        }

        static void RunInvokes()
        {
            foreach (Invocation i in s_Invokes.ToArray())
            {
                if (i.cancelled) continue;
                if (i.owner.m_Destroyed) { i.cancelled = true; continue; }
                if (Time.s_Time < i.at - 1e-9 || !i.owner.m_GameObject.activeInHierarchy) continue;
                i.at += Math.Max(i.rate, 1e-5f);
                CallMessage(i.owner, i.method);
            }
            s_Invokes.RemoveAll(i => i.cancelled);
        }

        // ---- particles and rendering ----
        static void RunParticles()
        {
            foreach (ParticleSystem ps in new List<ParticleSystem>(s_Particles))
            {
                if (ps.m_Destroyed || !ps.m_Playing) { s_Particles.Remove(ps); continue; }
                ps.m_Elapsed += Step;
                if (ps.m_Elapsed >= ps.duration) { ps.m_Playing = false; s_Particles.Remove(ps); }
            }
        }

        /// <summary>OnWillRenderObject for each active object that is drawn: it has an enabled Renderer, or no
        /// Renderer and a script that defines the message.</summary>
        static void RenderPass()
        {
            foreach (GameObject go in SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                bool hasRenderer = false, drawn = false;
                foreach (Component c in go.m_Components)
                    if (c is Renderer r) { hasRenderer = true; drawn |= r.enabled; }
                // An active object with no Renderer at all still gets OnWillRenderObject, once per
                // frame, if a script defines it; Unity sends it only for a visible Renderer, once
                // for each camera that renders it.
                if (hasRenderer && !drawn) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is MonoBehaviour b && !b.m_Destroyed && b.m_Enabled && HasMethod(b.GetType(), "OnWillRenderObject"))
                        CallMessage(b, "OnWillRenderObject");
            }
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj)
        {
            if (!s_DestroyQueue.Contains(obj)) s_DestroyQueue.Add(obj);
        }

        static void ProcessDestroys()
        {
            while (s_DestroyQueue.Count > 0)
            {
                Object[] batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (Object o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (obj is Component c) DestroyComponent(c);
            else
            {
                if (obj is ScriptableObject) { CallMessage(obj, "OnDisable"); CallMessage(obj, "OnDestroy"); }
                obj.m_Destroyed = true;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.m_Enabled && c.m_Awoken && c.m_GameObject.activeInHierarchy && c is MonoBehaviour)
                CallMessage(c, "OnDisable");
            if (c.m_Awoken && c is MonoBehaviour) CallMessage(c, "OnDestroy");
            if (c is MonoBehaviour mb) { StopCoroutinesOf(mb); CancelInvokes(mb); }
            c.m_GameObject.m_Components.Remove(c);
            c.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            Subtree(go, all);
            foreach (GameObject g in all)
                if (g.activeInHierarchy) g.SendDisable();
            foreach (GameObject g in all)
                foreach (Component c in g.m_Components.ToArray())
                    if (c.m_Awoken && c is MonoBehaviour && !c.m_Destroyed) CallMessage(c, "OnDestroy");
            Transform p = go.transform.m_Parent;
            if (!ReferenceEquals(p, null)) p.m_Children.Remove(go.transform);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    if (c is MonoBehaviour mb) { StopCoroutinesOf(mb); CancelInvokes(mb); }
                }
                g.m_Destroyed = true;
            }
        }

        internal static void Subtree(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform c in go.transform.m_Children.ToArray()) Subtree(c.m_GameObject, list);
        }
    }
}
