// Stand-in for the engine's player loop: scene loading, the lifecycle calls (Awake, OnEnable,
// Start, FixedUpdate, Update, LateUpdate, OnDisable), coroutines, the physics step and the tweens'
// update, one 1/60 s frame at a time. The host drives it; nothing runs while a scene is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> toStart = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static float fixedAccumulator;
        internal static bool building;

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => g.inScene).ToArray();

        /// <summary>Registers a new hierarchy and, outside a scene build, wakes what is active.</summary>
        internal static void Created(GameObject root)
        {
            Register(root);
            if (!building)
                Refresh(root);
        }

        static void Register(GameObject go)
        {
            if (!objects.Contains(go))
                objects.Add(go);
            foreach (Transform child in go.transform.children)
                Register(child.gameObject);
        }

        /// <summary>Brings every behaviour under go in line with its active and enabled state.</summary>
        internal static void Refresh(GameObject go)
        {
            if (building || !go.inScene) return;
            bool active = go.activeInHierarchy;
            foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
            {
                if (active && !b.awoken)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                if (active && b.enabled && !b.onEnabled && !b.destroyed)
                {
                    b.onEnabled = true;
                    Call(b, "OnEnable");
                    if (!b.started && !toStart.Contains(b))
                        toStart.Add(b);
                }
                else if ((!active || !b.enabled) && b.onEnabled)
                    Deactivate(b);
            }
            foreach (Transform child in go.transform.children.ToArray())
                Refresh(child.gameObject);
        }

        internal static void Deactivate(Behaviour b)
        {
            if (!b.onEnabled) return;
            b.onEnabled = false;
            Call(b, "OnDisable");
        }

        /// <summary>Calls a behaviour's method of that name, public or not, if it has one.</summary>
        internal static void Call(Behaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name), out MethodInfo method))
            {
                for (Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                methods[(type, name)] = method;
            }
            try
            {
                method?.Invoke(b, args);
            }
            catch (TargetInvocationException e)
            {
                // Unlike Unity, which logs an exception thrown by a message such as Update and
                // goes on with the frame, this stub rethrows the inner exception with its own
                // stack trace. One failing behaviour therefore ends the whole frame and reaches
                // the host.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            coroutines.Remove(c);
            if (!c.routine.MoveNext()) return;
            c.waitingOn = c.routine.Current;
            if (c.waitingOn is WaitForSeconds w)
                c.resumeAt = Time.time + w.seconds;
            coroutines.Add(c);
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!coroutines.Contains(c)) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                    continue;
                }
                bool ready = endOfFrame ? c.waitingOn is WaitForEndOfFrame
                    : !(c.waitingOn is WaitForEndOfFrame) && (!(c.waitingOn is WaitForSeconds) || Time.time >= c.resumeAt - 1e-4f);
                if (ready)
                    Step(c);
            }
        }

        static void RunStarts()
        {
            while (toStart.Count > 0)
            {
                Behaviour b = toStart[0];
                toStart.RemoveAt(0);
                if (b.started || !b.isActiveAndEnabled || b.destroyed) continue;
                b.started = true;
                Call(b, "Start");
            }
        }

        static void CallAll(string name)
        {
            foreach (GameObject go in SceneObjects())
                foreach (Behaviour b in go.components.OfType<Behaviour>().ToArray())
                    if (b.started && b.isActiveAndEnabled)
                        Call(b, name);
        }

        internal static void LoadScene(string name, Action build)
        {
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
                go.DestroyHierarchy();
            objects.Clear();
            toStart.Clear();
            coroutines.Clear();
            building = true;
            try
            {
                build();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.Where(g => g.transform.parent == null).ToArray())
                Refresh(go);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            SceneManager.LoadPending();
            Time.unscaledDeltaTime = FrameTime;
            Time.unscaledTime += FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            RunStarts();

            fixedAccumulator += Time.deltaTime;
            while (fixedAccumulator >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                Time.inFixedStep = true;
                CallAll("FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
            }

            Time.time += Time.deltaTime;
            RunStarts();
            CallAll("Update");
            LeanTween.update();
            RunCoroutines(false);
            CallAll("LateUpdate");
            RunCoroutines(true);
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of unscaled time.</summary>
        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0 && !Application.quitRequested; i--)
                Frame();
        }

        /// <summary>Calls a message on every active behaviour of the scene, as the engine does for application events.</summary>
        public static void Broadcast(string name, object value)
        {
            foreach (GameObject go in SceneObjects())
                if (go.activeInHierarchy)
                    go.SendMessage(name, value);
        }

        /// <summary>Starts the engine afresh: no scene, no tweens, time and input at zero.</summary>
        public static void Reset()
        {
            LoadScene("", () => { });
            LeanTween.cancelAll();
            LeanTween.init();
            Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            fixedAccumulator = 0f;
            Input.EndFrame();
            Application.quitRequested = false;
        }
    }
}
