// Stand-in for Unity's engine (UnityEngine): the player loop (Engine driver for hosts/tests), lifecycle, coroutines, Time, Debug, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Stand-in only (not Unity API): drives frames for the host and tests.</summary>
    public static class Engine
    {
        internal class InvokeTimer { public string name; public float at, rate; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> animations = new List<Behaviour>();   // those playing a clip (Animation.Play, Animator.Play)
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        [ThreadStatic] internal static GameObject constructingOwner;
        static string dataPath, persistentPath;

        static readonly List<KeyValuePair<int, Action>> atFrame = new List<KeyValuePair<int, Action>>();
        static readonly Dictionary<string, List<GameObject>> scenes = new Dictionary<string, List<GameObject>>();

        public static bool QuitRequested { get; internal set; }
        /// <summary>A touch is held down (NGUI's UICamera.Press sets it): Input.anyKey reads it.</summary>
        public static bool TouchHeld { get; set; }
        /// <summary>A key pressed for one frame (Input.GetKeyDown reads it; the frame clears it).</summary>
        public static KeyCode KeyDown { get; set; }
        /// <summary>A key (or mouse button, KeyCode.Mouse0..) let go for one frame (Input.GetKeyUp, GetMouseButtonUp read it).</summary>
        public static KeyCode KeyUp { get; set; }
        /// <summary>The left mouse button held: from the frame KeyDown presses Mouse0 until the frame KeyUp lets it go (Input.GetMouseButton(0)).</summary>
        public static bool MouseHeld { get; private set; }
        /// <summary>Text a test types into an OnGUI text field, and the label of the OnGUI button it clicks once.</summary>
        public static string GuiText { get; set; }
        public static string GuiPress { get; set; }
        /// <summary>Raised when a (blank placeholder) scene finishes loading: its name and its root object. Lets a host put content in it.</summary>
        public static event Action<string, GameObject> SceneLoaded;
        /// <summary>Raised when a prefab (a blank placeholder) is loaded from Resources: its path and its object. Lets a host give it the parts the prefab holds.</summary>
        public static event Action<string, GameObject> PrefabLoaded;
        internal static void OnPrefabLoaded(string path, GameObject prefab) => PrefabLoaded?.Invoke(path, prefab);
        /// <summary>Raised when a game script (IsScript) is added to a blank placeholder, before its Awake. Lets a host give it the parts its art holds.</summary>
        public static event Action<Component> ScriptAdded;
        internal static void OnScriptAdded(Component script) => ScriptAdded?.Invoke(script);
        /// <summary>Raised when the code first shows a copy (Instantiate) of a part of the scene, once the copy stands under a
        /// parent: the copy, its original and whether it was placed before it was shown. Lets a host hold the original as its art does.</summary>
        public static event Action<GameObject, GameObject, bool> CopyShown;
        internal static GameObject waking;
        internal static void CopyPlaced(GameObject copy, bool placedFirst)
        {
            if (copy.transform.parentT == null) return;
            copy.copyState = 2;
            CopyShown?.Invoke(copy, copy.copiedFrom, placedFirst);
        }
        /// <summary>Says which component types are the game's own scripts (the host sets it). A blank placeholder stands in
        /// for any other part of the art, but carries such a script only where one was added: GetComponent answers null for
        /// one it doesn't carry, as Unity does.</summary>
        public static Predicate<Type> IsScript;

        public static string DataPath
        {
            get => dataPath ?? (dataPath = FindDataPath());
            set => dataPath = value;
        }
        public static string PersistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                    persistentPath = !string.IsNullOrEmpty(env) ? env : Path.Combine(Path.GetTempPath(), "game-persistent");
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; PlayerPrefs.Forget(); }
        }
        static string FindDataPath()
        {
            foreach (var start in new[] { Environment.CurrentDirectory, AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources")))
                        return Path.Combine(d.FullName, "Assets").Replace('\\', '/');
            return Path.Combine(Environment.CurrentDirectory, "Assets").Replace('\\', '/');
        }

        // ---- frame loop ----
        public static void Frame(float deltaTime = 1f / 30f)
        {
            Time.Advance(deltaTime);
            if (KeyDown == KeyCode.Mouse0) MouseHeld = true;
            if (KeyUp == KeyCode.Mouse0) MouseHeld = false;
            foreach (var p in atFrame.FindAll(p => p.Key <= Time.frameCount)) { atFrame.Remove(p); p.Value(); }
            // One list for the frame's passes: a behaviour added during the frame has not started, so the later
            // passes would skip it anyway; it starts next frame.
            var frameBehaviours = behaviours.ToArray();
            foreach (var mb in frameBehaviours)
                if (!mb.destroyed && !mb.started && mb.isActiveAndEnabled) RunStart(mb);
            // FixedUpdate runs exactly once per Frame call, whatever Time.fixedDeltaTime holds.
            // Unity instead runs it zero or more times per frame on its fixed timestep.
            foreach (var mb in frameBehaviours)
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
            foreach (var mb in frameBehaviours)
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "Update");
            // Trigger messages go out here, after Update. In Unity they come from the physics
            // step, after FixedUpdate and before Update.
            Triggers();
            Triggers2D();
            RunInvokes();
            foreach (var co in coroutines.ToArray())
                if (!co.done && !co.endOfFrame && Ready(co)) Step(co);
            foreach (var a in animations.ToArray())
                if (a.destroyed || a.isActiveAndEnabled && !a.Advance()) animations.Remove(a);
            foreach (var mb in frameBehaviours)
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            KeyDown = KeyUp = KeyCode.None;
            foreach (var mb in frameBehaviours)
                if (!mb.destroyed && mb.started && mb.isActiveAndEnabled) Call(mb, "OnGUI");
            foreach (var co in coroutines.ToArray())
                if (!co.done && co.endOfFrame && co.yieldedFrame <= Time.frameCount) { co.endOfFrame = false; Step(co); }
            coroutines.RemoveAll(c => c.done);
            ProcessDestroyQueue();
        }
        internal static void Play(Behaviour a) { if (!animations.Contains(a)) animations.Add(a); }
        public static void RunFrames(int n, float deltaTime = 1f / 30f) { for (int i = 0; i < n; i++) Frame(deltaTime); }
        public static bool RunUntil(Func<bool> cond, int maxFrames, float deltaTime = 1f / 30f)
        {
            for (int i = 0; i < maxFrames; i++) { if (cond()) return true; Frame(deltaTime); }
            return cond();
        }

        public static void Reset()
        {
            foreach (var go in objects.ToArray()) if (!go.destroyed && go.transform.parentT == null) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); touching.Clear(); colliders2D.Clear(); touching2D.Clear(); coroutines.Clear(); animations.Clear(); destroyQueue.Clear(); atFrame.Clear(); scenes.Clear();
            Time.Reset();
            PlayerPrefs.Forget();
            Resources.ClearCache();
            QuitRequested = false;
            TouchHeld = MouseHeld = false; Input.mousePosition = Vector3.zero; Input.acceleration = Vector3.zero; KeyDown = KeyUp = KeyCode.None; GuiText = GuiPress = null;
            SceneLoaded = null; PrefabLoaded = null; ScriptAdded = null; CopyShown = null; IsScript = null;
        }

        // Scenes are missing art: loading one makes a blank placeholder root named after it when the operation is done.
        internal static AsyncOperation LoadScene(string name)
        {
            var op = new AsyncOperation();
            atFrame.Add(new KeyValuePair<int, Action>(op.doneFrame, () =>
            {
                // The scene's root is a new empty object named after the scene, made in the frame
                // after the load call. Unity instead loads the scene's saved objects and makes no
                // such root.
                var root = new GameObject(name, false, true);
                if (!scenes.TryGetValue(name, out var l)) scenes[name] = l = new List<GameObject>();
                l.Add(root);
                try { SceneLoaded?.Invoke(name, root); } catch (Exception e) { Debug.LogException(e); }
            }));
            return op;
        }
        internal static AsyncOperation UnloadScene(string name)
        {
            if (scenes.TryGetValue(name, out var l)) { scenes.Remove(name); foreach (var go in l) if (go) DestroyNow(go); }
            return new AsyncOperation();
        }

        static void RunStart(MonoBehaviour mb)
        {
            mb.started = true;
            if (Call(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0) continue;
                foreach (var t in mb.invokes.ToArray())
                {
                    for (int guard = 0; guard < 100 && t.at <= Time.time && mb.invokes.Contains(t) && !mb.destroyed; guard++)
                    {
                        if (t.rate < 0) mb.invokes.Remove(t); else t.at += Math.Max(t.rate, 0.0001f);
                        var m = FindMethod(mb.GetType(), t.name, 0);
                        if (m == null) { Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + t.name + " couldn't be called."); mb.invokes.Remove(t); break; }
                        Invoke(mb, m, null);
                    }
                }
            }
        }

        // ---- object registry ----
        internal static void Register(GameObject go) => objects.Add(go);
        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var go in objects) { if (go.transform == t) return i; if (go.transform.parentT == null) i++; }
            return 0;
        }
        internal static List<GameObject> ActiveObjects() => objects.FindAll(go => !go.destroyed && go.activeInHierarchy);
        internal static List<Component> FindComponents(Type type)
        {
            var l = new List<Component>();
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
                foreach (var go in ActiveObjects()) go.CollectComponents(type, l);
            return l;
        }
        internal static GameObject FindGameObject(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var go in ActiveObjects())
            {
                if (go.name != parts[0] || (rootOnly && go.transform.parentT != null)) continue;
                if (parts.Length == 1) return go;
                var t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
        internal static List<GameObject> Subtree(GameObject root)
        {
            var l = new List<GameObject> { root };
            for (int i = 0; i < l.Count; i++) foreach (var c in l[i].transform.children) l.Add(c.gameObject);
            return l;
        }
        internal static void MakeSceneObject(GameObject root)
        {
            foreach (var go in Subtree(root)) if (go.isAsset) { go.isAsset = false; objects.Add(go); }
        }

        internal static Component Construct(Type type, GameObject owner)
        {
            var prev = constructingOwner;
            constructingOwner = owner;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.go = owner;
                if (c is Collider col) colliders.Add(col);
                if (c is Collider2D col2D) colliders2D.Add(col2D);
                return c;
            }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            finally { constructingOwner = prev; }
        }

        // ---- triggers: two colliders of the scene, one a trigger and one of them with a Rigidbody, start to
        // overlap (their bounds): OnTriggerEnter(the other) goes to the behaviours of both ----
        static readonly List<Collider> colliders = new List<Collider>();
        static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static List<Collider> LiveColliders()
        {
            colliders.RemoveAll(c => c.destroyed || c.gameObject.destroyed);
            return colliders.FindAll(c => c.enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Overlap is tested on the colliders' axis-aligned bounds, not their shapes. Only
        /// OnTriggerEnter is ever sent. Unity tests the real shapes and also sends OnTriggerStay
        /// and OnTriggerExit.
        /// </summary>
        static void Triggers()
        {
            var live = LiveColliders();
            for (int i = 0; i < live.Count; i++)
                for (int j = 0; j < live.Count && live[i].isTrigger; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (j == i || b.isTrigger && j < i || a.gameObject.FindComponent(typeof(Rigidbody)) == null && b.gameObject.FindComponent(typeof(Rigidbody)) == null) continue;
                    if (!a.bounds.Intersects(b.bounds)) { touching.Remove((a, b)); continue; }
                    if (!touching.Add((a, b))) continue;
                    SendMessageTo(a.gameObject, "OnTriggerEnter", b);
                    SendMessageTo(b.gameObject, "OnTriggerEnter", a);
                }
        }

        // ---- 2D triggers: the same in the x-y plane for 2D colliders (one of them with a Rigidbody2D): OnTriggerEnter2D when
        // they start to overlap, OnTriggerStay2D each later frame while they do, OnTriggerExit2D when they stop ----
        static readonly List<Collider2D> colliders2D = new List<Collider2D>();
        static readonly HashSet<(Collider2D, Collider2D)> touching2D = new HashSet<(Collider2D, Collider2D)>();
        static void Triggers2D()
        {
            colliders2D.RemoveAll(c => c.destroyed || c.gameObject.destroyed);
            var live = colliders2D.FindAll(c => c.enabled && c.gameObject.InScene && c.gameObject.activeInHierarchy);
            foreach (var pair in new List<(Collider2D, Collider2D)>(touching2D))
                if (!live.Contains(pair.Item1) || !live.Contains(pair.Item2)) Touch2D(pair.Item1, pair.Item2, false);
            for (int i = 0; i < live.Count; i++)
                for (int j = 0; j < live.Count && live[i].isTrigger; j++)
                {
                    Collider2D a = live[i], b = live[j];
                    if (j == i || b.isTrigger && j < i || a.gameObject.FindComponent(typeof(Rigidbody2D)) == null && b.gameObject.FindComponent(typeof(Rigidbody2D)) == null) continue;
                    Bounds x = a.bounds, y = b.bounds;
                    // Like the 3D pass, this compares bounds rectangles rather than the collider
                    // shapes Unity would test.
                    Touch2D(a, b, x.min.x <= y.max.x && y.min.x <= x.max.x && x.min.y <= y.max.y && y.min.y <= x.max.y);
                }
        }
        static void Touch2D(Collider2D a, Collider2D b, bool overlap)
        {
            string message = overlap ? (touching2D.Add((a, b)) ? "OnTriggerEnter2D" : "OnTriggerStay2D") : touching2D.Remove((a, b)) ? "OnTriggerExit2D" : null;
            if (message == null) return;
            SendMessageTo(a.gameObject, message, b);
            SendMessageTo(b.gameObject, message, a);
        }

        // ---- Physics.Raycast: the live colliders (layer in the mask) whose bounds the ray meets, nearest first ----
        internal static List<RaycastHit> RayHits(Ray ray, float maxDistance, int layerMask)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in LiveColliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                // The ray is tested against each collider's bounds box (slab test), not its shape
                // as Unity does. A collider whose box the origin lies inside reports a hit at
                // distance 0.
                Bounds b = c.bounds;
                float near = 0f, far = maxDistance;
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    float o = ray.origin[a], d = ray.direction[a], lo = b.min[a], hi = b.max[a];
                    if (Math.Abs(d) < 1e-6f) { if (o < lo || o > hi) near = far + 1; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    near = Math.Max(near, Math.Min(t1, t2)); far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) hits.Add(new RaycastHit { collider = c, point = ray.GetPoint(near), distance = near });
            }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits;
        }

        // ---- lifecycle ----
        internal static void Awaken(Component c, bool enable)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                var was = waking; waking = mb.gameObject; // its own Awake showing it runs only where it is shown already
                Call(mb, "Awake");
                waking = was;
            }
            if (enable && mb.enabledFlag && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            if (!go.InScene) return;
            bool after = go.activeInHierarchy;
            if (before == after) return;
            var list = new List<GameObject>();
            CollectActive(go, list);
            foreach (var g in list)
                foreach (var c in g.components.ToArray())
                {
                    if (after) Awaken(c, true);
                    else if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                    {
                        if (mb.enabledFlag) Call(mb, "OnDisable");
                        foreach (var co in mb.coroutines) co.stopped = true;
                    }
                }
        }
        static void CollectActive(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (var c in g.transform.children.ToArray()) if (c.gameObject.activeSelfFlag) CollectActive(c.gameObject, into);
        }

        internal static void EnabledChanged(Behaviour b, bool enabled)
        {
            if (!(b is MonoBehaviour mb)) return;
            if (enabled) Awaken(mb, true);
            else if (mb.awoken) Call(mb, "OnDisable");
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object obj, float t) => destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        static void ProcessDestroyQueue()
        {
            for (int pass = 0; pass < 10 && destroyQueue.Count > 0; pass++)
            {
                var due = destroyQueue.FindAll(p => p.Value <= Time.time);
                if (due.Count == 0) break;
                destroyQueue.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) if (!p.Key.destroyed) DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                var all = Subtree(go);
                if (go.InScene && go.activeInHierarchy)
                    foreach (var g in all)
                        if (g.activeInHierarchy)
                            foreach (var c in g.components.ToArray())
                                if (c is MonoBehaviour mb && mb.awoken && mb.enabledFlag && !mb.destroyed) Call(mb, "OnDisable");
                foreach (var g in all)
                    foreach (var c in g.components.ToArray())
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                go.transform.parentT?.children.Remove(go.transform);
                go.transform.parentT?.gone.Add(go.name);
                go.transform.parentT = null;
                foreach (var g in all)
                {
                    foreach (var c in g.components) Kill(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c)
            {
                if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.isActiveAndEnabled) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.gameObject?.components.Remove(c);
                Kill(c);
            }
            else obj.destroyed = true;
        }
        static void Kill(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                foreach (var co in mb.coroutines) co.stopped = true;
                mb.invokes.Clear();
                behaviours.Remove(mb);
            }
        }

        // ---- reflection calls ----
        internal static MethodInfo FindMethod(Type type, string name, int paramCount)
        {
            var key = (type, name, paramCount);
            if (methodCache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (mi.Name == name && mi.GetParameters().Length == paramCount && !mi.ContainsGenericParameters) { m = mi; break; }
            methodCache[key] = m;
            return m;
        }
        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, 0);
            return m == null ? null : Invoke(mb, m, null);
        }
        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }
        internal static bool SendMessageTo(GameObject go, string name, object value)
        {
            if (go.destroyed || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = FindMethod(mb.GetType(), name, 1);
                if (m != null) { any = true; Invoke(mb, m, new[] { value }); continue; }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null) { any = true; Invoke(mb, m, null); }
            }
            return any;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine, methodName = methodName };
            co.stack.Push(routine);
            owner.coroutines.Add(co);
            coroutines.Add(co);
            Step(co);
            return co;
        }
        static bool Ready(Coroutine co)
        {
            if (co.stopped || co.owner.destroyed) { Finish(co); return false; }
            if (co.yieldedFrame >= Time.frameCount) return false;
            switch (co.wait)
            {
                case WaitForSeconds w: return Time.time >= co.waitUntil;
                case Coroutine n: return n.done;
                case AsyncOperation a: return a.isDone;
                case WWW w: return w.isDone;
                default: return true;
            }
        }
        static void Finish(Coroutine co)
        {
            if (co.done) return;
            co.done = true;
            co.owner.coroutines.Remove(co);
            // a coroutine waiting on this one resumes in the same frame
            foreach (var w in coroutines.ToArray())
                if (!w.done && w.wait == co && w.yieldedFrame < Time.frameCount) { w.wait = null; Step(w); }
        }
        static void Step(Coroutine co)
        {
            while (true)
            {
                if (co.stopped || co.owner.destroyed) { Finish(co); return; }
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                var cur = top.Current;
                if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.wait = cur;
                co.yieldedFrame = Time.frameCount;
                co.endOfFrame = cur is WaitForEndOfFrame;
                if (cur is WaitForSeconds ws) co.waitUntil = Time.time + ws.seconds;
                return;
            }
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float waitUntil;
        internal int yieldedFrame;
        internal bool stopped, done, endOfFrame;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public class AsyncOperation : YieldInstruction
    {
        internal readonly int doneFrame = Time.frameCount + 1;
        public bool isDone => Time.frameCount >= doneFrame;
        /// <summary>
        /// Progress jumps from 0 to 1, with no value in between. Unity reports intermediate
        /// progress, and it holds at 0.9 while allowSceneActivation is false. Here
        /// allowSceneActivation and priority are stored but nothing in this file reads them.
        /// </summary>
        public float progress => isDone ? 1f : 0f;
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// Advances by the deltaTime passed to Engine.Frame, not by the wall clock as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Equals time here. Unity's fixedTime moves in fixedDeltaTime steps.
        /// </summary>
        public static float fixedTime => time;
        /// <summary>
        /// Stored only: nothing in this file reads it, so the FixedUpdate pass ignores it.
        /// </summary>
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Returns the raw deltaTime, where Unity returns a smoothed value.
        /// </summary>
        public static float smoothDeltaTime => deltaTime;
        /// <summary>
        /// Same as time, so it never restarts when a scene loads, unlike Unity.
        /// </summary>
        public static float timeSinceLevelLoad => time;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            unscaledTime += dt;
            realtimeSinceStartup += dt;
        }
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = realtimeSinceStartup = 0; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        /// <summary>
        /// Always true in this stub. Unity returns true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;
        public static void Log(object message) => Console.WriteLine(message);
        /// <summary>
        /// The context object is ignored. Unity uses it to point at that object in the editor.
        /// </summary>
        public static void Log(object message, Object context) => Console.WriteLine(message);
        public static void LogFormat(string format, params object[] args) => Console.WriteLine(args.Length == 0 ? format : string.Format(format, args));
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogWarningFormat(string format, params object[] args) => LogWarning(string.Format(format, args));
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));
        public static void LogException(Exception e) => Console.WriteLine("Exception: " + e);
        public static void LogException(Exception e, Object context) => LogException(e);
        /// <summary>
        /// These draw nothing and Break does nothing. Unity draws the lines in the editor's Scene
        /// view, and Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 d) { }
        public static void Break() { }
    }

    // Instantiate: copies a hierarchy with its components and their serialized fields, remapping inner references.
    static class Cloner
    {
        static readonly HashSet<string> standIns = new HashSet<string> { "UnityEngine", "NGUI", "iTween" };

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return CloneTree(go, parent, worldPositionStays, out _);
            if (original is Component comp)
            {
                var root = CloneTree(comp.gameObject, parent, worldPositionStays, out var map);
                return map.TryGetValue(comp, out var cc) ? cc : root;
            }
            var copy = original.Copy();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Transform parent, bool wps, out Dictionary<Object, Object> map)
        {
            map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CopyGo(src, map, pairs);
            root.name = src.name + "(Clone)";
            if (!src.isAsset && src.copiedFrom == null) { root.copiedFrom = src; root.copyFrame = Time.frameCount; }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map, 0);
            root.transform.parentT = null;
            if (parent == null && src.transform.parentT != null) { root.transform.position = src.transform.position; root.transform.rotation = src.transform.rotation; }
            if (parent != null)
            {
                Vector3 wp = src.transform.position, ws = src.transform.lossyScale; Quaternion wr = src.transform.rotation;
                root.transform.parentT = parent;
                parent.children.Add(root.transform);
                if (wps) { root.transform.position = wp; root.transform.rotation = wr; }
            }
            if (parent == null || !parent.gameObject.isAsset)
            {
                Engine.MakeSceneObject(root);
                Engine.ActiveChanged(root, false);
            }
            return root;
        }

        static GameObject CopyGo(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, true, src.placeholder) { layer = src.layer, tag = src.tag };
            dst.activeSelfFlag = src.activeSelfFlag;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform st = src.transform, dt = dst.transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = Engine.Construct(c.GetType(), dst);
                dst.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var ch in st.children)
            {
                if (ch.destroyed) continue;
                var cc = CopyGo(ch.gameObject, map, pairs);
                cc.transform.parentT = dt;
                dt.children.Add(cc.transform);
            }
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            if (src is Behaviour sb) ((Behaviour)dst).enabledFlag = sb.enabledFlag;
            foreach (var f in CopiedFields(src.GetType()))
                if (CopyValue(f.GetValue(src), map, depth, out var v)) f.SetValue(dst, v);
        }

        // The fields Instantiate copies, worked out once per type (clones of one prefab are made many times).
        static readonly Dictionary<Type, List<FieldInfo>> copiedFields = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> CopiedFields(Type type)
        {
            if (copiedFields.TryGetValue(type, out var fields)) return fields;
            fields = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool standIn = standIns.Contains(t.Assembly.GetName().Name);
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.IsNotSerialized || f.IsInitOnly) continue;
                    if (!standIn && !((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType, 0))) continue;
                    fields.Add(f);
                }
            }
            return copiedFields[type] = fields;
        }

        // Unity's rule for which declared field types it serializes.
        static bool Serializable(Type t, int depth)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t == typeof(object) || t.IsAbstract || depth > 1) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType(), depth + 1);
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0], depth + 1);
            return t.Namespace == "UnityEngine" || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static bool CopyValue(object v, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null) return true;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return true;
            if (v is Object o) { if (map.TryGetValue(o, out var m)) result = m; return true; }
            if (v is Delegate) return false;
            if (t.IsValueType) return true;
            if (depth > 7) return false;
            if (v is Array arr && arr.Rank == 1)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { if (!CopyValue(arr.GetValue(i), map, depth + 1, out var e)) return false; na.SetValue(e, i); }
                result = na; return true;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v; var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in src) { if (!CopyValue(e, map, depth + 1, out var ne)) return false; nl.Add(ne); }
                result = nl; return true;
            }
            if ((t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsGenericType && !typeof(IEnumerable).IsAssignableFrom(t))
            {
                object n;
                try { n = Activator.CreateInstance(t, true); } catch { n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, n, map, depth + 1);
                result = n; return true;
            }
            return false;
        }
    }
}
