// Stand-in for Unity's engine (UnityEngine): the player loop, which Unity runs itself and the host
// calls here. It sends Unity's messages (found by name up the class chain, private ones too), runs
// coroutines, invokes and destroys, and steps frames of Time.fixedDeltaTime kept to the real clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        /// <summary>
        /// Fixed at 0.02 with no setter, where Unity lets scripts change it.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get { return (float)PlayerLoop.clock.Elapsed.TotalSeconds; } }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public static class PlayerLoop
    {
        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator root;
            public readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float until;
            public int frame;
            public bool done;
        }

        private class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float time;
            public float repeatRate;
        }

        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _pendingAwake = new List<MonoBehaviour>();
        private static readonly List<Routine> _routines = new List<Routine>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<Object, float>> _destroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
        private static int _loading;
        private static int _frame;
        private static float _fixedTime;

        /// <summary>
        /// Runs frames for the given game seconds, waiting whenever the frames run ahead of the real
        /// clock.
        /// </summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.RoundToInt(seconds / Time.fixedDeltaTime);
            TimeSpan start = clock.Elapsed;
            for (int i = 1; i <= frames; i++)
            {
                Step();
                TimeSpan ahead = start + TimeSpan.FromSeconds(i * Time.fixedDeltaTime) - clock.Elapsed;
                if (ahead > TimeSpan.Zero)
                    Thread.Sleep(ahead);
            }
        }

        /// <summary>
        /// One frame: Start, the fixed step, Update, coroutines, invokes, OnGUI, then destroys.
        /// </summary>
        public static void Step()
        {
            _frame++;
            Time.unscaledDeltaTime = Time.fixedDeltaTime;
            // Every frame lasts exactly one fixed step of game time, where Unity measures the real
            // time between frames; with timeScale 1 this gives one FixedUpdate per Step.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;

            foreach (MonoBehaviour mb in Live())
                EnsureStarted(mb);
            _fixedTime += Time.deltaTime;
            while (_fixedTime >= Time.fixedDeltaTime * 0.999f)
            {
                _fixedTime -= Time.fixedDeltaTime;
                SendAll("FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
                Resume(true);
            }
            // No LateUpdate is sent, where Unity calls it on each behaviour after Update and the
            // coroutines.
            SendAll("Update");
            Resume(false);
            RunInvokes();
            GUI.labels.Clear();
            SendAll("OnGUI");
            UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.EndFrame();
            RunDestroys();
        }

        private static List<MonoBehaviour> Live()
        {
            return _behaviours.Where(mb => !mb.destroyed && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy).ToList();
        }

        /// <summary>
        /// Start comes before a behaviour's first FixedUpdate, Update or OnGUI, also when it was
        /// enabled earlier in the same frame.
        /// </summary>
        private static void SendAll(string message)
        {
            foreach (MonoBehaviour mb in Live())
            {
                if (!mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                {
                    EnsureStarted(mb);
                    Send(mb, message);
                }
            }
        }

        private static void EnsureStarted(MonoBehaviour mb)
        {
            if (mb.started)
                return;
            mb.started = true;
            Send(mb, "Start");
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message, args.Length);
            if (method == null)
                return;
            try
            {
                method.Invoke(mb, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name, int parameters)
        {
            string key = type.FullName + "." + name;
            MethodInfo found;
            if (_methods.TryGetValue(key, out found))
                return found;
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
            _methods[key] = found;
            return found;
        }

        /// <summary>
        /// While a scene is built or an object cloned, new components wait for Awake and OnEnable
        /// until the whole of it stands, as with Unity's loader.
        /// </summary>
        internal static void BeginLoad()
        {
            _loading++;
        }

        internal static void EndLoad()
        {
            if (--_loading > 0)
                return;
            List<MonoBehaviour> pending = _pendingAwake.ToList();
            _pendingAwake.Clear();
            foreach (MonoBehaviour mb in pending)
            {
                if (!mb.destroyed && !mb.awoken && mb.gameObject.activeInHierarchy)
                {
                    mb.awoken = true;
                    Send(mb, "Awake");
                }
            }
            foreach (MonoBehaviour mb in pending)
                Activate(mb);
        }

        internal static void Added(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb == null)
                return;
            _behaviours.Add(mb);
            if (_loading > 0)
                _pendingAwake.Add(mb);
            else
                Activate(mb);
        }

        private static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy)
                return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Send(mb, "OnEnable");
            }
        }

        private static void Deactivate(MonoBehaviour mb)
        {
            foreach (Routine routine in _routines.Where(r => r.owner == mb))
                routine.done = true;
            if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            if (_loading > 0)
                return;
            foreach (Transform t in go.transform.SelfAndDescendants())
                foreach (MonoBehaviour mb in t.gameObject.components.OfType<MonoBehaviour>().ToList())
                    if (active)
                        Activate(mb);
                    else
                        Deactivate(mb);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || _loading > 0)
                return;
            if (mb.enabled)
                Activate(mb);
            else if (mb.enableCalled)
            {
                mb.enableCalled = false;
                Send(mb, "OnDisable");
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Routine r = new Routine { owner = owner, root = routine };
            r.stack.Push(routine);
            _routines.Add(r);
            Advance(r);
            // The returned Coroutine holds no link to the routine, so it cannot be used to stop
            // it; StopCoroutine here matches only the IEnumerator passed to StartCoroutine.
            return new Coroutine();
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Routine r in _routines.Where(r => r.owner == owner && r.root == routine))
                r.done = true;
        }

        private static void Advance(Routine r)
        {
            while (true)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    r.done = true;
                    return;
                }
                if (!more)
                {
                    r.stack.Pop();
                    if (r.stack.Count == 0)
                    {
                        r.done = true;
                        return;
                    }
                    continue;
                }
                if (top.Current is IEnumerator)
                {
                    r.stack.Push((IEnumerator)top.Current);
                    continue;
                }
                // A Coroutine from StartCoroutine is not an IEnumerator, so yielding one gets
                // until 0 and resumes on the next frame, whereas Unity waits until that coroutine
                // finishes.
                r.wait = top.Current;
                r.frame = _frame;
                WaitForSeconds seconds = r.wait as WaitForSeconds;
                r.until = seconds != null ? Time.time + seconds.seconds : 0f;
                return;
            }
        }

        private static void Resume(bool fixedStep)
        {
            foreach (Routine r in _routines.ToList())
            {
                if (!r.done && (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy))
                    r.done = true;
                if (r.done)
                    continue;
                bool ready;
                if (fixedStep)
                    ready = r.wait is WaitForFixedUpdate;
                else if (r.wait is WaitForFixedUpdate || r.frame >= _frame)
                    ready = false;
                else if (r.wait is AsyncOperation)
                    ready = ((AsyncOperation)r.wait).isDone;
                else
                    ready = Time.time >= r.until;
                if (ready)
                    Advance(r);
            }
            _routines.RemoveAll(r => r.done);
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            _invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.time + time, repeatRate = repeatRate });
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in _invokes.ToList())
            {
                if (invoke.owner.destroyed)
                    _invokes.Remove(invoke);
                else if (Time.time >= invoke.time)
                {
                    if (invoke.repeatRate > 0f)
                        invoke.time += invoke.repeatRate;
                    else
                        _invokes.Remove(invoke);
                    Send(invoke.owner, invoke.method);
                }
            }
        }

        internal static void ScheduleDestroy(Object obj, float time)
        {
            _destroys.Add(new KeyValuePair<Object, float>(obj, time));
        }

        private static void RunDestroys()
        {
            foreach (KeyValuePair<Object, float> pending in _destroys.ToList())
            {
                if (Time.time < pending.Value)
                    continue;
                _destroys.Remove(pending);
                DestroyNow(pending.Key);
            }
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component component = (Component)obj;
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            List<Transform> tree = go.transform.SelfAndDescendants().ToList();
            foreach (Transform t in tree)
                foreach (Component component in t.gameObject.components.ToList())
                    DestroyComponent(component);
            go.transform.SetParent(null, false);
            foreach (Transform t in tree)
            {
                t.gameObject.destroyed = true;
                GameObject.all.Remove(t.gameObject);
            }
        }

        private static void DestroyComponent(Component component)
        {
            MonoBehaviour mb = component as MonoBehaviour;
            if (mb != null)
            {
                Deactivate(mb);
                if (mb.awoken)
                    Send(mb, "OnDestroy");
                _behaviours.Remove(mb);
            }
            component.destroyed = true;
        }
    }
}
