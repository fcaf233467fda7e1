// Plain stand-in for the engine that lets the scripts run, written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Stand-in only: plays frames (Start, FixedUpdate, Update, coroutines, LateUpdate, end of frame, destroys, scene loads) and resets the engine between tests.</summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<ScriptableObject> Assets = new List<ScriptableObject>();
        static readonly List<Coroutine> _routines = new List<Coroutine>();
        static readonly List<Object> _doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> _messages = new Dictionary<(Type, string), MethodInfo>();
        internal static readonly HashSet<Type> Bases = new HashSet<Type> { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };
        static double _fixedTime;

        public static bool QuitRequested { get; internal set; }
        public static event Action Resetting;

        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            Input.BeginFrame();
            foreach (Component c in Live())
                if (!c._started && c._live) { c._started = true; Call(c, "Start"); }
            float deltaTime = Time.deltaTime;
            // Unity caps the time fed to fixed steps by Time.maximumDeltaTime, but this loop runs
            // every fixed step that fits in the frame, however long the frame was.
            for (_fixedTime += deltaTime; _fixedTime >= Time.fixedDeltaTime - 1e-6; _fixedTime -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
            }
            Time.deltaTime = deltaTime;
            Broadcast("Update");
            RunRoutines(false);
            Broadcast("LateUpdate");
            RunRoutines(true);
            DestroyDue();
            SceneManager.LoadPending();
            Input.EndFrame();
        }

        public static void Run(float seconds, float frame = 1f / 60f)
        {
            for (double t = 0; t < seconds - 1e-6 && !QuitRequested; t += frame) Step(frame);
        }

        public static void Reset()
        {
            foreach (GameObject go in Objects.ToArray()) Kill(go);
            foreach (ScriptableObject so in Assets.ToArray()) Kill(so);
            Objects.Clear();
            Assets.Clear();
            _routines.Clear();
            _doomed.Clear();
            _fixedTime = 0;
            Time.Reset();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            SceneManager.Reset();
            Application.Reset();
            Cursor.visible = true;
            QuitRequested = false;
            Resetting?.Invoke();
        }

        // Stand-in only: makes a built object a prefab asset, out of the scene (no messages, not found, kept by scene loads), for Instantiate.
        public static GameObject MakePrefab(GameObject go)
        {
            go._prefab = true;
            Refresh(go);
            return go;
        }

        static List<Component> Live() =>
            Objects.ToArray().Where(go => !go._dead && go.activeInHierarchy).SelectMany(go => go._components.ToArray()).Where(c => c._live).ToList();

        static void Broadcast(string message)
        {
            foreach (Component c in Live())
                if (c._live && c._started) Call(c, message);
        }

        // Awake when first active in the hierarchy; OnEnable/OnDisable when it becomes live or stops; coroutines end with the object's activity.
        internal static void Refresh(GameObject go)
        {
            if (go._dead) return;
            foreach (Component c in go._components.ToArray()) Refresh(c);
            foreach (Transform child in go.transform) Refresh(child.gameObject);
        }

        internal static void Refresh(Component c)
        {
            if (c._dead) return;
            if (c.gameObject.activeInHierarchy && !c._awoken) { c._awoken = true; Call(c, "Awake"); }
            bool active = !c._dead && c.gameObject.activeInHierarchy;
            if (!active && c is MonoBehaviour m) StopRoutines(m);
            bool live = active && c._awoken && (!(c is Behaviour b) || b._enabled);
            if (live == c._live) return;
            c._live = live;
            Call(c, live ? "OnEnable" : "OnDisable");
        }

        internal static void AddAsset(ScriptableObject so)
        {
            Assets.Add(so);
            Call(so, "Awake");
            Call(so, "OnEnable");
        }

        internal static void DestroyLater(Object obj) => _doomed.Add(obj);

        // Destroys what was marked this frame, and what those destroys mark in turn.
        static void DestroyDue()
        {
            while (_doomed.Count > 0)
            {
                Object[] due = _doomed.ToArray();
                _doomed.Clear();
                foreach (Object obj in due) Kill(obj);
            }
        }

        // Destroys now: OnDisable, then OnDestroy (for what woke), children first.
        internal static void Kill(Object obj)
        {
            if (obj is null || obj._dead) return;
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform) Kill(child.gameObject);
                    Component[] parts = go._components.ToArray();
                    foreach (Component c in parts)
                        if (c._live) { c._live = false; Call(c, "OnDisable"); }
                    foreach (Component c in parts)
                    {
                        if (c is MonoBehaviour m) StopRoutines(m);
                        if (c._awoken) Call(c, "OnDestroy");
                        c._dead = true;
                    }
                    go._dead = true;
                    go.transform.Detach();
                    Objects.Remove(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not allowed.");
                    break;
                case Component c:
                    if (c._live) { c._live = false; Call(c, "OnDisable"); }
                    if (c is MonoBehaviour mb) StopRoutines(mb);
                    if (c._awoken) Call(c, "OnDestroy");
                    c._dead = true;
                    c.gameObject._components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    so._dead = true;
                    Assets.Remove(so);
                    break;
                default:
                    obj._dead = true;
                    break;
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            _routines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopRoutine(Coroutine co)
        {
            if (co == null) return;
            co._done = true;
            _routines.Remove(co);
        }

        internal static void StopRoutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in _routines.Where(r => r._owner == (object)owner).ToList()) StopRoutine(co);
        }

        static void RunRoutines(bool endOfFrame)
        {
            foreach (Coroutine co in _routines.ToArray())
            {
                if (co._done) continue;
                object w = co._wait;
                bool ready = w is WaitForEndOfFrame ? endOfFrame
                    : !endOfFrame && co._frame != Time.frameCount && (w is WaitForSeconds ? Time._time >= co._due - 1e-6 : !(w is Coroutine inner) || inner._done);
                if (ready) Advance(co);
            }
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested, a wait is noted for RunRoutines.
        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co._stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogError(e); StopRoutine(co); return; }
                if (!more)
                {
                    co._stack.Pop();
                    if (co._stack.Count > 0) continue;
                    StopRoutine(co);
                    foreach (Coroutine waiting in _routines.Where(r => r._wait == co).ToList()) Advance(waiting);
                    return;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co._stack.Push(nested); continue; }
                co._wait = y;
                co._frame = Time.frameCount;
                if (y is WaitForSeconds s) co._due = Time._time + s._seconds;
                return;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, Func<ParameterInfo[], bool> fits)
        {
            for (Type t = type; !Bases.Contains(t); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.ContainsGenericParameters && fits(m.GetParameters())) return m;
            return null;
        }

        static void Call(Object target, string message)
        {
            if (!_messages.TryGetValue((target.GetType(), message), out MethodInfo m))
                _messages[(target.GetType(), message)] = m = FindMethod(target.GetType(), message, p => p.Length == 0);
            if (m != null) Invoke(target, m, null);
        }

        internal static void Invoke(object target, MethodInfo method, object[] args)
        {
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }
}
