// Stand-in for the Unity engine's player loop: messages, frames, coroutines, Invoke, destroys and
// scene loads. The host program drives it one frame at a time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        /// <summary>Game time that one frame advances, before Time.timeScale.</summary>
        public static float step = 0.05f;
        public static int frameCount;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Delayed> invokes = new List<Delayed>();
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string sceneToLoad;
        internal static string activeScene = string.Empty;
        static bool building;

        class Routine { public MonoBehaviour owner; public string name; public IEnumerator it; public float until; public int frame; public Routine waitFor; public bool done; }

        class Delayed { public MonoBehaviour owner; public string name; public float due; }

        public static void RegisterScene(string name, Action build) { builders[name] = build; }

        internal static void RequestLoad(string name) { sceneToLoad = name; }

        /// <summary>True while a Start, a coroutine, an Invoke, a tween or a scene load is still to come.</summary>
        public static bool Pending
        {
            get
            {
                return routines.Any(r => !r.done) || invokes.Count > 0 || DG.Tweening.TweenRunner.Active || sceneToLoad != null
                    || Behaviours().Any(b => Live(b) && b.enabled && !b.started);
            }
        }

        /// <summary>Every object of the scene, active or not, in hierarchy order (prefabs left out).</summary>
        public static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(g => g.transform.parent == null && !g.isPrefab).ToList().SelectMany(g => g.Tree());
        }

        internal static void Created(GameObject go) { objects.AddRange(go.Tree()); }

        internal static void Added(MonoBehaviour b)
        {
            if (!building && b.gameObject.activeInHierarchy && !b.gameObject.transform.root.gameObject.isPrefab) Awake(b);
        }

        internal static void Activated(GameObject go)
        {
            if (building || go.transform.root.gameObject.isPrefab || !objects.Contains(go)) return;
            foreach (MonoBehaviour b in go.Tree().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList())
                if (!b.awoken && Live(b)) Awake(b);
        }

        /// <summary>
        /// Only Awake is sent here. There is no OnEnable, which Unity sends right after Awake and
        /// on each enabling.
        /// </summary>
        static void Awake(MonoBehaviour b) { b.awoken = true; Send(b, "Awake"); }

        static List<MonoBehaviour> Behaviours() { return SceneObjects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList(); }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.gameObject.activeInHierarchy; }

        static void WakeAndStart()
        {
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour b in Behaviours())
                {
                    if (!Live(b)) continue;
                    if (!b.awoken) { Awake(b); again = true; }
                    if (b.enabled && !b.started && Live(b)) { b.started = true; Send(b, "Start"); again = true; }
                }
            }
        }

        public static void Frame()
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            frameCount++;
            WakeAndStart();
            foreach (MonoBehaviour b in Behaviours())
                if (Live(b) && b.enabled && b.started) Send(b, "Update");
            foreach (Routine r in routines.ToList())
            {
                if (r.done) continue;
                // Only destroying the owner ends a coroutine. Unity also stops all of a
                // behaviour's coroutines when its GameObject is deactivated.
                if (r.owner.destroyed) { r.done = true; continue; }
                if ((r.waitFor != null && !r.waitFor.done) || frameCount < r.frame || Time.time < r.until) continue;
                Advance(r);
            }
            routines.RemoveAll(r => r.done);
            foreach (Delayed d in invokes.ToList())
            {
                if (d.owner.destroyed) { invokes.Remove(d); continue; }
                if (Time.time < d.due) continue;
                invokes.Remove(d);
                Call(d.owner, d.name, null, false);
            }
            DG.Tweening.TweenRunner.Step(Time.deltaTime);
            foreach (Object o in toDestroy.ToList()) DestroyNow(o);
            toDestroy.Clear();
            if (sceneToLoad != null) LoadNow();
        }

        static void LoadNow()
        {
            string name = sceneToLoad;
            sceneToLoad = null;
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.keepOnLoad && !g.isPrefab).ToList()) DestroyNow(g);
            activeScene = name;
            building = true;
            try { builders[name](); }
            finally { building = false; }
            foreach (MonoBehaviour b in Behaviours()) if (!b.awoken && Live(b)) Awake(b);
        }

        /// <summary>Sends OnApplicationQuit to every behaviour, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours()) Send(b, "OnApplicationQuit");
        }

        /// <summary>Destroys every object and pending call at once, so a test starts from nothing.</summary>
        public static void Reset()
        {
            foreach (GameObject g in objects.ToList()) DestroyNow(g);
            objects.Clear();
            toDestroy.Clear();
            routines.Clear();
            invokes.Clear();
            DG.Tweening.TweenRunner.Clear();
            sceneToLoad = null;
            Time.time = 0f;
            Time.timeScale = 1f;
            frameCount = 0;
        }

        internal static void ScheduleDestroy(Object o) { toDestroy.Add(o); }

        static void DestroyNow(Object o)
        {
            // No OnDisable or OnDestroy message is sent to the destroyed components, unlike Unity.
            if (o is GameObject go)
            {
                foreach (GameObject g in go.Tree().ToList())
                {
                    foreach (Component c in g.components) c.destroyed = true;
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.Attach(null, -1);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static MethodInfo Method(Type t, string name)
        {
            for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                if (m != null) return m;
            }
            return null;
        }

        internal static void Send(MonoBehaviour b, string message)
        {
            MethodInfo m = Method(b.GetType(), message);
            // A message whose method takes parameters is skipped, where Unity still calls methods
            // such as OnApplicationPause(bool) with their argument.
            if (m != null && m.GetParameters().Length == 0 && Call(b, message, null, false) is IEnumerator e) StartCoroutine(b, e, message);
        }

        static object Call(MonoBehaviour b, string name, object arg, bool hasArg)
        {
            MethodInfo m = Method(b.GetType(), name);
            if (m == null) { Debug.LogError("Method " + name + " not found on " + b.GetType().Name); return null; }
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Select(p => p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            if (hasArg && args.Length > 0) args[0] = arg;
            try
            {
                return m.Invoke(b, args);
            }
            catch (TargetInvocationException e) { LogException(e.InnerException); }
            catch (ArgumentException e) { LogException(e); }
            return null;
        }

        /// <summary>Logs like Unity's console: the exception and its stack, on stderr; the frame goes on.</summary>
        public static void LogException(Exception e) { Console.Error.WriteLine(e); }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, string name, object arg, bool hasArg)
        {
            if (Call(owner, name, arg, hasArg) is IEnumerator e) return StartCoroutine(owner, e, name);
            return null;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it, string name)
        {
            var r = new Routine { owner = owner, it = it, name = name };
            routines.Add(r);
            Advance(r);
            return new Coroutine { routine = r };
        }

        /// <summary>Runs the coroutine up to its next yield and notes what it waits for.</summary>
        static void Advance(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) { r.done = true; return; }
            }
            catch (Exception e) { r.done = true; LogException(e); return; }
            object y = r.it.Current;
            r.frame = frameCount + 1;
            r.until = y is WaitForSeconds w ? Time.time + w.seconds : 0f;
            r.waitFor = y is Coroutine c ? (Routine)c.routine : y is IEnumerator n ? (Routine)StartCoroutine(r.owner, n, null).routine : null;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines) if (r.owner == owner && r.name == name) r.done = true;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add(new Delayed { owner = owner, name = name, due = Time.time + delay });
        }
    }

    public class Coroutine { internal object routine; }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
