// Stand-in for the engine's player loop (not an engine API): the hooks a host program uses to
// register and build scenes, queue input and run frames, and the life-cycle calls (Awake,
// OnEnable, Start, Update, coroutines, physics, OnGUI, OnDisable, destroys) it drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameStep = 1f / 30;
        public static Action<string> Output = Console.WriteLine;
        /// <summary>Called with each scene's name once it is built.</summary>
        public static Action<string> SceneLoaded = _ => { };

        internal static string pendingLevel;
        internal static bool quitRequested;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<GameObject> roots = new List<GameObject>();
        static readonly Dictionary<Object, float> pendingDestroys = new Dictionary<Object, float>();
        static readonly List<Touch> queuedTouches = new List<Touch>();
        static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int suspended;

        public static bool QuitRequested => quitRequested;

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetPrefsFile(string path) => PlayerPrefs.Open(path);

        /// <summary>Takes a builder's object out of the scene, to serve as a prefab for Instantiate.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go.isPrefab = true;
            RemoveRoot(go);
            return go;
        }

        public static void QueueTouch(int fingerId, TouchPhase phase, float x, float y) =>
            queuedTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = new Vector2(x, y) });
        public static void QueueKey(KeyCode key) => queuedKeys.Add(key);

        /// <summary>Every object of the scene, depth first, inactive ones included.</summary>
        public static IEnumerable<GameObject> SceneObjects() =>
            roots.ToList().SelectMany(r => r.transform.SelfAndDescendants()).Select(t => t.gameObject);

        /// <summary>The components of a type on the scene's active objects, destroyed ones left out.</summary>
        public static IEnumerable<T> ActiveComponents<T>() where T : Component =>
            SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).Where(c => !c.destroyed);

        /// <summary>Ends the current scene and builds the named one, then wakes its objects.</summary>
        public static void LoadScene(string name)
        {
            pendingLevel = null;
            foreach (var r in roots.ToList()) DestroyNow(r);
            roots.Clear();
            pendingDestroys.Clear();
            Physics.Reset();
            Time.timeSinceLevelLoad = 0;
            Application.loadedLevelName = name;
            suspended++;
            try { scenes[name](); }
            finally { suspended--; }
            foreach (var go in SceneObjects().ToList())
                if (go.activeInHierarchy)
                    foreach (var b in go.components.OfType<MonoBehaviour>().ToList()) Wake(b);
            SceneLoaded(name);
        }

        /// <summary>One frame: time, input, Start and Update, coroutines, physics, OnGUI, destroys, a level load.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame lasts exactly FrameStep (scaled by timeScale for deltaTime), and
            // realtimeSinceStartup moves by the same fixed step, unlike the engine, where both
            // follow the real clock.
            Time.deltaTime = FrameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtimeSinceStartup += FrameStep;
            // A queued touch is seen in one frame only; unlike the engine, a finger held down is
            // not reported again in later frames unless it is queued again.
            Input.touches = queuedTouches.ToArray();
            Input.keys = new HashSet<KeyCode>(queuedKeys);
            queuedTouches.Clear();
            queuedKeys.Clear();

            var live = LiveBehaviours().ToList();
            foreach (var b in live)
                if (!b.started && IsLive(b)) { b.started = true; Call(b, "Start", null); }
            foreach (var b in live)
                if (IsLive(b)) Call(b, "Update", null);

            foreach (var b in ActiveComponents<MonoBehaviour>().ToList())
                foreach (var c in b.coroutines.ToList())
                    if (!c.done && Time.frameCount >= c.resumeFrame && Time.time >= c.resumeTime && b.owner.activeInHierarchy && !b.destroyed) Step(c);

            // Physics steps once, after Update and the coroutines, while the engine runs
            // fixed-step physics before Update; FixedUpdate and LateUpdate are never called here.
            Physics.Simulate();
            // OnGUI runs once per frame, where the engine calls it several times a frame, once per
            // GUI event such as layout and repaint.
            foreach (var b in LiveBehaviours().ToList())
                if (b.started) Call(b, "OnGUI", null);

            foreach (var kv in pendingDestroys.Where(kv => kv.Value <= Time.time).ToList())
            {
                pendingDestroys.Remove(kv.Key);
                DestroyNow(kv.Key);
            }
            Input.touches = new Touch[0];
            Input.keys.Clear();
            if (pendingLevel != null) LoadScene(pendingLevel);
        }

        /// <summary>The app goes to the background or comes back: OnApplicationPause on the active scripts.</summary>
        public static void ApplicationPause(bool pause)
        {
            foreach (var b in ActiveComponents<MonoBehaviour>().ToList()) Call(b, "OnApplicationPause", pause);
        }

        /// <summary>Runs frames for the given seconds of real (unscaled) time.</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, n = Math.Max(1, (int)Math.Round(seconds / FrameStep)); i < n && !quitRequested; i++) Frame();
        }

        /// <summary>Forgets every scene, object and pending input, and restarts the clocks.</summary>
        public static void Reset()
        {
            roots.Clear(); pendingDestroys.Clear(); queuedTouches.Clear(); queuedKeys.Clear(); scenes.Clear();
            Physics.Reset();
            pendingLevel = null; quitRequested = false;
            Time.time = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = Time.deltaTime = 0;
            Time.frameCount = 0; Time.timeScale = 1;
            Application.loadedLevelName = "";
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            ActiveComponents<MonoBehaviour>().Where(b => b.enabled && b.awoken);

        static bool IsLive(MonoBehaviour b) => !b.destroyed && b.enabled && b.owner.activeInHierarchy && InScene(b.owner);

        static bool InScene(GameObject go)
        {
            var root = go.transform.root.gameObject;
            return !root.isPrefab && !root.destroyed && roots.Contains(root);
        }

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }
        internal static void RemoveRoot(GameObject go) => roots.Remove(go);

        internal static GameObject Find(string name)
        {
            var active = SceneObjects().Where(g => g.activeInHierarchy);
            if (!name.Contains('/')) return active.FirstOrDefault(g => g.name == name);
            var parts = name.Trim('/').Split('/');
            return active.FirstOrDefault(g =>
            {
                var t = g.transform;
                for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                    if (t == null || t.name != parts[i]) return false;
                return !name.StartsWith("/") || t == null;
            });
        }

        internal static void Wake(MonoBehaviour b)
        {
            if (b.awoken) return;
            b.awoken = true;
            Call(b, "Awake", null);
            if (b.enabled && !b.destroyed) Call(b, "OnEnable", null);
        }

        internal static void ComponentAdded(Component c)
        {
            if (suspended == 0 && c is MonoBehaviour b && c.owner.activeInHierarchy && InScene(c.owner)) Wake(b);
        }

        internal static HashSet<MonoBehaviour> ActiveBehaviours(GameObject go) =>
            new HashSet<MonoBehaviour>(go.transform.SelfAndDescendants().Where(t => t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.OfType<MonoBehaviour>()));

        internal static void ActivationChanged(GameObject go, HashSet<MonoBehaviour> before)
        {
            if (suspended > 0 || !InScene(go)) return;
            var after = ActiveBehaviours(go);
            foreach (var b in before.Where(b => !after.Contains(b)))
            {
                if (b.awoken && b.enabled) Call(b, "OnDisable", null);
                b.coroutines.Clear();
            }
            foreach (var b in after.Where(b => !before.Contains(b)))
            {
                if (!b.awoken) Wake(b);
                else if (b.enabled) Call(b, "OnEnable", null);
            }
        }

        internal static void ScheduleDestroy(Object obj, float when)
        {
            if (!pendingDestroys.TryGetValue(obj, out var at) || when < at) pendingDestroys[obj] = when;
        }

        internal static void DestroyNow(Object obj)
        {
            // No OnDestroy message is sent on either path, unlike the engine; enabled, awoken
            // scripts only get OnDisable before they are removed.
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && InScene(go))
                    foreach (var b in ActiveBehaviours(go))
                        if (b.awoken && b.enabled) Call(b, "OnDisable", null);
                foreach (var t in go.transform.SelfAndDescendants().ToList())
                {
                    t.gameObject.destroyed = true;
                    foreach (var c in t.gameObject.components) { c.destroyed = true; if (c is MonoBehaviour m) m.coroutines.Clear(); }
                }
                if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
                RemoveRoot(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour m && m.awoken && m.enabled && c.owner.activeInHierarchy) Call(m, "OnDisable", null);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        /// <summary>Calls a script's method by name, as the engine's messages do; false when it has none.</summary>
        internal static bool Call(MonoBehaviour b, string name, object value)
        {
            var m = FindMethod(b.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType) };
            try
            {
                var result = m.Invoke(b, args);
                if (result is IEnumerator routine) b.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Error(e.InnerException); }
            return true;
        }

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static void Step(Coroutine c)
        {
            bool more;
            try { more = c.routine.MoveNext(); }
            catch (Exception e) { Error(e); more = false; }
            if (!more) { c.done = true; c.owner.coroutines.Remove(c); return; }
            c.resumeFrame = Time.frameCount + 1;
            // Only WaitForSeconds delays past the next frame; any other yielded value, a nested
            // coroutine included, resumes one frame later, whereas the engine waits for a yielded
            // coroutine to finish.
            c.resumeTime = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
        }

        static void Error(Exception e) => Output("Exception: " + e);

        /// <summary>Instantiate: copies the hierarchy with its components and serialized fields.</summary>
        internal static Object Clone(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            suspended++;
            try
            {
                copy = CloneObject(source, null, map);
                copy.name = source.name + "(Clone)";
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                foreach (var kv in map.Where(kv => kv.Key is Component && !(kv.Key is Transform)).ToList())
                    CopyFields((Component)kv.Key, (Component)kv.Value, map);
                foreach (var c in map.Values.OfType<Component>()) c.OnCloned();
            }
            finally { suspended--; }
            if (copy.activeInHierarchy)
                foreach (var b in ActiveBehaviours(copy)) Wake(b);
            return map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelfFlag = source.activeSelfFlag };
            if (parent != null) copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in source.transform.children.ToList()) CloneObject(child.gameObject, copy.transform, map);
            return copy;
        }

        // Scripts keep their public fields, as the engine serializes them; the engine's own
        // components keep all their state.
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            if (source is Behaviour sb) ((Behaviour)copy).SetEnabledQuietly(sb.enabled);
            for (var t = source.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Host).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (engine || (f.IsPublic && (f.Attributes & FieldAttributes.NotSerialized) == 0)))
                        f.SetValue(copy, Remap(f.GetValue(source), map));
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (value is Array a)
            {
                var b = (Array)a.Clone();
                for (int i = 0; i < b.Length; i++)
                    if (b.GetValue(i) is Object e && map.TryGetValue(e, out var ce)) b.SetValue(ce, i);
                return b;
            }
            // Any other value, such as a List or a serializable class instance, is returned as is,
            // so copy and original share it, whereas the engine's serializer gives the copy its
            // own.
            return value;
        }
    }
}
