// Stand-in for the Unity player: scenes built by registered builders, the frame loop, messages
// found by reflection, coroutines, Invoke, Instantiate of prefabs, and end-of-frame Destroy and
// scene change. The host (the example program or a test) drives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Runs the scripts' lifecycle for the host: scene builders fill the roots, Frame sends Start,
    /// Update, due Invoke calls, coroutine steps and OnGUI in that order, then ends the frame with
    /// destroys and a quit or a pending scene load.
    /// </summary>
    public static class Player
    {
        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator it;
            public object wait;
            public float until;
            public int frame;
            public bool stopped;
            public Coroutine handle = new Coroutine();
        }

        class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int quiet, frame;
        static string pendingScene;
        static bool quitRequested;

        /// <summary>Exceptions thrown by the scripts' messages and coroutines, logged as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static string ActiveScene { get; private set; }
        public static bool Running { get; private set; }

        public static void Register(string scene, Action build) { scenes[scene] = build; }

        /// <summary>Marks an object made by a builder as an asset: it belongs to no scene and gets no messages.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.asset = true;
            roots.Remove(go);
            return go;
        }

        /// <summary>Loads a scene at once: the old scene's objects get OnDisable and go.</summary>
        public static void Load(string scene)
        {
            Unload();
            quiet++;
            try { scenes[scene](); }
            finally { quiet--; }
            ActiveScene = scene;
            Running = true;
            foreach (GameObject root in roots.ToList()) Wake(root);
            // The argument is always 0, unlike Unity, which passes the loaded scene's build index.
            foreach (MonoBehaviour mb in LiveBehaviours()) Send(mb, "OnLevelWasLoaded", 0);
        }

        /// <summary>Ends the scene and clears the player, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            Unload();
            invokes.Clear();
            Errors.Clear();
            pendingScene = null;
            quitRequested = false;
            Running = false;
            Input.Release();
            GUIUtility.systemCopyBuffer = "";
        }

        /// <summary>One frame; input (a tap, a key) is handled after the pending Starts, as the event system does in its Update.</summary>
        public static void Frame(Action input = null)
        {
            frame++;
            Time.time += Time.deltaTime;
            RunStarts();
            if (input != null) input();
            RunStarts();
            // Only Update and OnGUI run each frame; LateUpdate and FixedUpdate are never sent,
            // unlike Unity.
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
                if (mb.started && mb.enabledSent && !mb.destroyed) Send(mb, "Update");
            foreach (Invocation call in invokes.Where(c => c.due <= Time.time).ToList())
            {
                invokes.Remove(call);
                if (!call.owner.destroyed) Send(call.owner, call.method);
            }
            foreach (Routine r in routines.ToList())
                if (!r.stopped && r.frame != frame && Ready(r)) Step(r);
            // OnGUI runs once a frame, unlike Unity, which calls it for each GUI event, at least
            // for layout and repaint.
            foreach (MonoBehaviour mb in LiveBehaviours().ToList())
                if (mb.enabledSent && !mb.destroyed) Send(mb, "OnGUI");
            Input.Release();

            foreach (Object obj in pendingDestroy.ToList()) DestroyNow(obj);
            pendingDestroy.Clear();
            if (quitRequested)
            {
                // Objects get no OnDisable or OnDestroy on quit, unlike Unity.
                foreach (MonoBehaviour mb in LiveBehaviours().ToList()) Send(mb, "OnApplicationQuit");
                Running = false;
            }
            else if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                Load(scene);
            }
        }

        static void RunStarts()
        {
            while (pendingStart.Count > 0)
            {
                List<MonoBehaviour> starting = pendingStart.ToList();
                pendingStart.Clear();
                foreach (MonoBehaviour mb in starting)
                    if (!mb.started && mb.enabledSent && !mb.destroyed)
                    {
                        mb.started = true;
                        Send(mb, "Start");
                    }
            }
        }

        /// <summary>Runs frames without pacing until the condition holds or the real time runs out.</summary>
        public static bool RunUntil(Func<bool> condition, double seconds = 20)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (Running && !condition())
            {
                if (DateTime.UtcNow > end) return false;
                Frame();
                Thread.Yield();
            }
            return condition();
        }

        /// <summary>Runs frames for a span of game time.</summary>
        public static void Wait(float seconds)
        {
            float end = Time.time + seconds;
            while (Running && Time.time < end) Frame();
        }

        public static void Pause(bool paused)
        {
            foreach (MonoBehaviour mb in LiveBehaviours().ToList()) Send(mb, "OnApplicationPause", paused);
        }

        internal static void Quit() { quitRequested = true; }

        internal static void LoadScene(string scene) { pendingScene = scene; }

        public static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject root in roots.ToList())
                foreach (GameObject go in Tree(root, true)) yield return go;
        }

        static IEnumerable<GameObject> Tree(GameObject go, bool liveOnly)
        {
            if (liveOnly && !go.activeInHierarchy) yield break;
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject c in Tree(child.gameObject, liveOnly)) yield return c;
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return LiveObjects().SelectMany(go => go.components.OfType<MonoBehaviour>());
        }

        static void Wake(GameObject go)
        {
            foreach (GameObject g in Tree(go, false).ToList())
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToList()) Refresh(mb);
        }

        static void Refresh(MonoBehaviour mb)
        {
            if (quiet > 0 || mb.destroyed || mb.gameObject.asset) return;
            if (mb.gameObject.activeInHierarchy && !mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            bool live = mb.gameObject.activeInHierarchy;
            if (live && mb.enabled && !mb.enabledSent)
            {
                mb.enabledSent = true;
                Send(mb, "OnEnable");
                if (!mb.started) pendingStart.Add(mb);
            }
            else if ((!live || !mb.enabled) && mb.enabledSent)
            {
                mb.enabledSent = false;
                Send(mb, "OnDisable");
            }
            if (!live) StopCoroutines(mb, null);
        }

        internal static void ChangeHierarchy(GameObject go, Action change)
        {
            change();
            if (quiet == 0) Wake(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb) Refresh(mb);
        }

        internal static void EnabledChanged(MonoBehaviour mb) { Refresh(mb); }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            quiet++;
            try
            {
                copy = CloneTree(source, null, map);
                copy.name = source.name + "(Clone)";
                foreach (KeyValuePair<Object, Object> pair in map)
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
            }
            finally { quiet--; }
            Wake(copy);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag };
            copy.active = source.active;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.localPosition = source.transform.localPosition;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType(), true);
                clone.owner = copy;
                if (c is Behaviour b) ((Behaviour)clone).enabled = b.enabled;
                copy.components.Add(clone);
                map[c] = clone;
            }
            if (parent != null) copy.transform.SetParent(parent);
            foreach (Transform child in source.transform.children) CloneTree(child.gameObject, copy.transform, map);
            return copy;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Members))
                    if (IsSerialized(f)) f.SetValue(target, CloneValue(f.GetValue(source), f.FieldType, map));
        }

        /// <summary>The fields Unity would serialize: public or [SerializeField], of a serializable type.</summary>
        internal static bool IsSerialized(FieldInfo f)
        {
            return !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        static object CloneValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || value is string) return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), element, map), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in list) copy.Add(CloneValue(item, type.GetGenericArguments()[0], map));
                return copy;
            }
            object result = Activator.CreateInstance(type, true);
            CopyFields(value, result, type, map);
            return result;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null && !pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                var c = (Component)obj;
                if (c is MonoBehaviour one) Gone(one);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (GameObject g in Tree(go, false).ToList())
            {
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>()) Gone(mb);
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            Transform parent = go.transform.parentT;
            if (parent != null) parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        /// <summary>
        /// Sends OnDisable only; OnDestroy is never sent, unlike Unity.
        /// </summary>
        static void Gone(MonoBehaviour mb)
        {
            if (mb.enabledSent)
            {
                mb.enabledSent = false;
                Send(mb, "OnDisable");
            }
            StopCoroutines(mb, null);
            invokes.RemoveAll(c => c.owner == (object)mb);
        }

        static void Unload()
        {
            foreach (GameObject root in roots.ToList()) DestroyNow(root);
            roots.Clear();
            pendingDestroy.Clear();
            pendingStart.Clear();
            routines.Clear();
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo known)) return known;
            for (Type t = type; t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethods(Members).FirstOrDefault(x => x.Name == name);
                if (m != null) return methods[(type, name)] = m;
            }
            return methods[(type, name)] = null;
        }

        internal static object Call(object target, MethodInfo method, object[] args)
        {
            try { return method.Invoke(target, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
        }

        static void Send(MonoBehaviour mb, string message, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            if (m == null) return;
            try { Call(mb, m, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (Exception e) { Fail(e); }
        }

        static void Fail(Exception e)
        {
            Errors.Add(e);
            Console.WriteLine(e);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator it, string name)
        {
            var r = new Routine { owner = owner, it = it, name = name };
            routines.Add(r);
            Step(r);
            return r.handle;
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case null: return true;
                case WaitForSeconds _: return Time.time >= r.until;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case WWW www: return www.isDone;
                case Coroutine c: return c.done;
                default: return true;
            }
        }

        static void Step(Routine r)
        {
            r.frame = frame;
            bool more;
            try { more = r.it.MoveNext(); }
            catch (Exception e)
            {
                Fail(e);
                more = false;
            }
            if (!more || r.stopped)
            {
                r.stopped = true;
                r.handle.done = true;
                routines.Remove(r);
                return;
            }
            r.wait = r.it.Current;
            if (r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string name)
        {
            foreach (Routine r in routines.Where(r => r.owner == (object)owner && (name == null || r.name == name)).ToList())
            {
                r.stopped = true;
                r.handle.done = true;
                routines.Remove(r);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time });
        }
    }
}
