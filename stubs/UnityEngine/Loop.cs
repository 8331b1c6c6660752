// A stand-in for the Unity engine, written for this project; it is not Unity's code.
// This file: the frame loop (Engine, host side), activation and destruction, coroutines, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// HOST SIDE, not a Unity API: the program that stands in for Unity's player (the example, the tests) drives the game
    /// through this class. Game time advances only here, by a fixed step, so an hour of play runs in seconds.
    ///
    /// One Frame(): the pending LoadSceneAsync and store callbacks, then Time advances by deltaTime, then Start for the
    /// behaviours awaiting it, Update on every active and enabled behaviour (creation order), the coroutines that are due
    /// (WaitForSeconds whose time has come, then those waiting for the next frame), LateUpdate, the WaitForEndOfFrame
    /// coroutines, the deferred Destroys, and the key presses are cleared. Exceptions from game code are logged (as
    /// Unity does) and counted in exceptionCount; the frame goes on.
    /// </summary>
    public static class Engine
    {
        public const float deltaTime = 0.05f;
        const double Epsilon = 1e-5;

        /// <summary>Game time in seconds (0 before the first frame).</summary>
        public static double time { get { return now; } }
        public static int frameCount { get; private set; }
        /// <summary>Exceptions thrown by game code and logged since the start (or the last Reset), and the last one.</summary>
        public static int exceptionCount { get; private set; }
        public static Exception lastException { get; private set; }

        internal static double now;
        internal static bool inFrame;
        static int deferDepth;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        static List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static List<Action> posted = new List<Action>();
        static bool needCompact;
        internal static string pendingScene;
        internal static AsyncOperation pendingSceneOperation;

        // Coroutine queues.
        static readonly PriorityQueue<Coroutine, (double, long)> timed = new PriorityQueue<Coroutine, (double, long)>();
        static long sequence;
        static List<Coroutine> nextFrame = new List<Coroutine>(), nextFrameSpare = new List<Coroutine>();
        static List<Coroutine> endOfFrame = new List<Coroutine>(), endOfFrameSpare = new List<Coroutine>();
        static readonly List<Coroutine> due = new List<Coroutine>();

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Frame()
        {
            if (inFrame) throw new InvalidOperationException("Engine.Frame() called from inside a frame");
            inFrame = true;
            try
            {
                if (pendingScene != null)
                {
                    string scene = pendingScene; AsyncOperation op = pendingSceneOperation;
                    pendingScene = null; pendingSceneOperation = null;
                    SceneManager.LoadNow(scene);
                    if (op != null) op.isDone = true;
                }
                if (posted.Count > 0)
                {
                    List<Action> actions = posted; posted = new List<Action>();
                    foreach (Action a in actions) Safe(a);
                }

                frameCount++;
                now = frameCount * (double)deltaTime;
                Input.BeginFrame();

                if (pendingStart.Count > 0)
                {
                    List<MonoBehaviour> starting = pendingStart; pendingStart = new List<MonoBehaviour>();
                    foreach (MonoBehaviour b in starting)
                    {
                        if (b.started || !b.isActiveAndEnabled) continue;   // re-queued by its next OnEnable
                        b.started = true;
                        if (b.messages.Start != null) Call(b.messages.Start, b);
                    }
                }

                List<MonoBehaviour> list = updaters;
                for (int i = 0, n = list.Count; i < n; i++)
                {
                    MonoBehaviour b = list[i];
                    if (b.started && b.isActiveAndEnabled) Call(b.messages.Update, b);
                }

                ResumeDue();

                list = lateUpdaters;
                for (int i = 0, n = list.Count; i < n; i++)
                {
                    MonoBehaviour b = list[i];
                    if (b.started && b.isActiveAndEnabled) Call(b.messages.LateUpdate, b);
                }

                if (endOfFrame.Count > 0)
                {
                    List<Coroutine> current = endOfFrame;
                    endOfFrame = endOfFrameSpare;
                    foreach (Coroutine c in current) Resume(c);
                    current.Clear();
                    endOfFrameSpare = current;
                }

                FlushDestroys();
                if (needCompact) Compact();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
        }

        /// <summary>Runs frames until that much game time has passed (stops early once Application.Quit was called).</summary>
        public static void Run(double seconds)
        {
            double end = now + seconds;
            while (now + Epsilon < end && !Application.quitRequested) Frame();
        }

        /// <summary>The app goes to the background (true) or comes back (false): OnApplicationPause on every active behaviour.</summary>
        public static void Pause(bool paused)
        {
            Deferred(() => ForEachActiveBehaviour(b =>
            {
                Action<object, bool> m = b.messages.OnApplicationPause;
                if (m != null) { try { m(b, paused); } catch (Exception e) { LogException(e); } }
            }));
        }

        /// <summary>For tests: destroys every object, drops all coroutines and pending work, game time back to 0, input
        /// cleared, store and ads stand-ins uninitialised. PlayerPrefs and registered scenes stay.</summary>
        public static void Reset()
        {
            inFrame = false; deferDepth = 0;
            DestroyAll();
            roots.Clear(); cameras.Clear(); updaters.Clear(); lateUpdaters.Clear();
            pendingStart.Clear(); pendingDestroy.Clear(); posted.Clear();
            pendingScene = null; pendingSceneOperation = null;
            timed.Clear(); nextFrame.Clear(); endOfFrame.Clear();
            needCompact = false;
            frameCount = 0; now = 0;
            exceptionCount = 0; lastException = null;
            Input.Clear();
            SceneManager.active = "";
            Application.quitRequested = false;
            AudioListener.pause = false;
            Purchasing.UnityPurchasing.ResetState();
            Advertisements.Advertisement.ResetState();
        }

        // ---- internal: posting, logging, deferral ----

        internal static void Post(Action action) { posted.Add(action); }

        internal static void LogException(Exception e)
        {
            exceptionCount++;
            lastException = e;
            Debug.LogException(e);
        }

        static void Call(Action<object> message, object target)
        {
            try { message(target); } catch (Exception e) { LogException(e); }
        }

        internal static void Safe(Action action)
        {
            try { action(); } catch (Exception e) { LogException(e); }
        }

        /// <summary>Runs host-triggered game code (a tap, a pause) as Unity would inside a frame: Destroy calls made
        /// meanwhile take effect when it ends.</summary>
        internal static void Deferred(Action action)
        {
            deferDepth++;
            try { action(); }
            finally
            {
                deferDepth--;
                if (deferDepth == 0 && !inFrame) FlushDestroys();
            }
        }

        internal static void ForEachActiveBehaviour(Action<MonoBehaviour> action)
        {
            foreach (GameObject root in roots.ToArray()) Walk(root, action);
        }

        static void Walk(GameObject go, Action<MonoBehaviour> action)
        {
            if (go.destroyed || !go.aih) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour b && b.isActiveAndEnabled) action(b);
            foreach (Transform child in go.transformField.children.ToArray()) Walk(child.go, action);
        }

        // ---- components: registration, activation, messages ----

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour b)
            {
                b.messages = Messages.For(b.GetType());
                if (b.messages.Update != null) updaters.Add(b);
                if (b.messages.LateUpdate != null) lateUpdaters.Add(b);
            }
            else if (c is Camera cam) cameras.Add(cam);
        }

        /// <summary>Brings a GameObject and its children to the state their activeSelf and parents call for: Awake (once)
        /// then OnEnable per component when they become active, pre-order; OnDisable and coroutines stopped when they
        /// become inactive.</summary>
        internal static void RefreshActive(GameObject go)
        {
            if (go.destroyed) return;
            Transform parent = go.transformField.parentT;
            bool should = go.activeSelfField && (parent is null ? go.live : parent.go.aih);
            if (should == go.aih) return;
            go.aih = should;
            List<Component> comps = go.components;
            if (should)
            {
                for (int i = 0; i < comps.Count && go.aih; i++)
                    if (!comps[i].destroyed) AwakeAndEnable(comps[i]);
            }
            else
            {
                foreach (Component c in comps.ToArray())
                {
                    if (c is Behaviour b) NotifyDisable(b);
                    if (c is MonoBehaviour m) StopAllCoroutines(m);
                }
            }
            List<Transform> kids = go.transformField.children;
            if (kids.Count == 0) return;
            foreach (Transform child in kids.ToArray())
                if (ReferenceEquals(child.parentT, go.transformField)) RefreshActive(child.go);
        }

        internal static void AwakeAndEnable(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                if (c is MonoBehaviour m && m.messages.Awake != null) Call(m.messages.Awake, m);
            }
            if (c is Behaviour b && b.enabled && !b.destroyed && b.go.aih) NotifyEnable(b);
        }

        internal static void NotifyEnable(Behaviour b)
        {
            if (b.notified) return;
            b.notified = true;
            if (b is MonoBehaviour m)
            {
                if (!m.started && m.messages.needsStart) pendingStart.Add(m);
                if (m.messages.OnEnable != null) Call(m.messages.OnEnable, m);
            }
        }

        internal static void NotifyDisable(Behaviour b)
        {
            if (!b.notified) return;
            b.notified = false;
            if (b is MonoBehaviour m && m.messages.OnDisable != null) Call(m.messages.OnDisable, m);
        }

        // ---- destruction ----

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj is null || obj.destroyed) return;
            if (!immediate && (inFrame || deferDepth > 0))
            {
                if (!obj.destroyPending) { obj.destroyPending = true; pendingDestroy.Add(obj); }
                return;
            }
            DestroyNow(obj);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                Object[] batch = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (Object o in batch) { o.destroyPending = false; DestroyNow(o); }
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the Transform component is not allowed; destroy its GameObject");
            else if (obj is Component c) DestroyComponent(c);
            else obj.destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            DisableTree(go);
            DestroyTree(go);
            Transform parent = go.transformField.parentT;
            if (parent is null) roots.Remove(go);
            else parent.children.Remove(go.transformField);
            needCompact = true;
        }

        static void DisableTree(GameObject go)
        {
            go.aih = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is Behaviour b) NotifyDisable(b);
                if (c is MonoBehaviour m) StopAllCoroutines(m);
            }
            foreach (Transform child in go.transformField.children.ToArray()) DisableTree(child.go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && c is MonoBehaviour m && m.messages.OnDestroy != null) Call(m.messages.OnDestroy, m);
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (Transform child in go.transformField.children.ToArray()) DestroyTree(child.go);
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b) NotifyDisable(b);
            if (c is MonoBehaviour m)
            {
                StopAllCoroutines(m);
                if (m.awoken && m.messages.OnDestroy != null) Call(m.messages.OnDestroy, m);
            }
            c.destroyed = true;
            c.go.components.Remove(c);
            needCompact = true;
        }

        /// <summary>Destroys every object at once (scene change, Reset).</summary>
        internal static void DestroyAll()
        {
            // Objects that OnDisable/OnDestroy create meanwhile go too (a few passes at most).
            for (int pass = 0; pass < 10 && roots.Count > 0; pass++)
                foreach (GameObject root in roots.ToArray()) if (!root.destroyed) DestroyGameObject(root);
        }

        static void Compact()
        {
            needCompact = false;
            updaters.RemoveAll(b => b.destroyed);
            lateUpdaters.RemoveAll(b => b.destroyed);
            cameras.RemoveAll(c => c.destroyed);
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: the routine is null"); return null; }
            if (owner.destroyed || !owner.go.aih)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            owner.running.Add(c);
            Resume(c);
            return c;
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            List<Coroutine> list = owner.running;
            if (list.Count == 0) return;
            foreach (Coroutine c in list) c.stopped = true;
            list.Clear();
        }

        static void ResumeDue()
        {
            Coroutine c;
            (double, long) key;
            while (timed.TryPeek(out c, out key) && key.Item1 <= now + Epsilon)
            {
                timed.Dequeue();
                if (!c.stopped) due.Add(c);
            }
            List<Coroutine> current = nextFrame;
            nextFrame = nextFrameSpare;
            if (due.Count > 0)
            {
                Coroutine[] batch = due.ToArray();
                due.Clear();
                foreach (Coroutine d in batch) Resume(d);
            }
            foreach (Coroutine n in current) Resume(n);
            current.Clear();
            nextFrameSpare = current;
        }

        static void Resume(Coroutine c)
        {
            if (c.stopped) return;
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { LogException(e); more = false; }
            if (c.stopped) return;   // stopped from inside: it ends at this yield
            if (!more)
            {
                c.stopped = true;
                c.owner.running.Remove(c);
                return;
            }
            object yielded = c.routine.Current;
            if (yielded is WaitForSeconds w) timed.Enqueue(c, (now + w.seconds, sequence++));
            else if (yielded is WaitForEndOfFrame) endOfFrame.Add(c);
            else nextFrame.Add(c);
        }
    }

    public class YieldInstruction { }

    /// <summary>Returned by StartCoroutine.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool stopped;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
    }

    /// <summary>Resumes the coroutine once that much game time has passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes the coroutine at the end of the frame, after LateUpdate (the next frame's end if that point has passed).</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public static class Time
    {
        /// <summary>The fixed step of Engine.Frame.</summary>
        public static float deltaTime { get { return Engine.deltaTime; } }
        /// <summary>Game time in seconds since the start (or the last Engine.Reset).</summary>
        public static float time { get { return (float)Engine.now; } }
    }
}
