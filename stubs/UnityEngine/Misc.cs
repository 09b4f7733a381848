// Stand-in for Unity's engine (UnityEngine): Application, PlayerPrefs, Screen, Input, Camera, physics, renderers, animation, audio, attributes, enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string dataPath => Engine.DataPath;
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        /// <summary>
        /// Gives the persistent data folder in this stub, unlike Unity, which gives a separate
        /// cache folder.
        /// </summary>
        public static string temporaryCachePath => persistentDataPath;
        /// <summary>
        /// Fixed values in this stub: it always reports the editor on Windows and always playing,
        /// unlike Unity, which reports where and how it actually runs.
        /// </summary>
        public static bool isEditor => true;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) => Engine.LoadScene(levelName);
        /// <summary>
        /// Only logs the URL in this stub, unlike Unity, which opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        public static void Quit()
        {
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
            Debug.Log("Application.Quit");
        }
    }

    // Kept in <persistentDataPath>/PlayerPrefs.txt, one "key<TAB>type<TAB>value" a line (tab/newline/backslash escaped).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string FilePath => Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.txt");
        internal static void Forget() => data = null;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        string k = Unesc(p[0]), v = Unesc(p[2]);
                        if (p[1] == "i" && int.TryParse(v, out int i)) data[k] = i;
                        else if (p[1] == "f" && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f)) data[k] = f;
                        else if (p[1] == "s") data[k] = v;
                    }
                return data;
            }
        }
        static string Esc(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void SetInt(string key, int value) => Data[key] = value;
        public static void SetFloat(string key, float value) => Data[key] = value;
        public static void SetString(string key, string value) => Data[key] = value ?? "";
        public static int GetInt(string key) => GetInt(key, 0);
        // A null key reads as an unset one, as in Unity.
        public static int GetInt(string key, int defaultValue) => Data.TryGetValue(key ?? "", out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Data.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) => Data.Remove(key);
        public static void DeleteAll() => Data.Clear();
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in Data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string val = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                sb.Append(Esc(kv.Key)).Append('\t').Append(type).Append('\t').Append(Esc(val)).Append('\n');
            }
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 at 96 dpi unless the host sets it, unlike Unity, which reports the
        /// real display.
        /// </summary>
        public static int width { get; internal set; } = 1280;
        public static int height { get; internal set; } = 720;
        public static float dpi => 96f;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static int sleepTimeout { get; set; }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        F1 = 282, F2,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public sealed class Gyroscope
    {
        public bool enabled { get; set; }
        /// <summary>
        /// Always zero in this stub, unlike Unity, which reports the device's rotation.
        /// </summary>
        public Vector3 rotationRateUnbiased => Vector3.zero;
        public Vector3 rotationRate => Vector3.zero;
    }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        public static Vector3 mousePosition { get; set; }   // stand-in: where a test holds the pointer
        public static Vector3 acceleration { get; set; }   // stand-in: a test shakes the device
        public static Gyroscope gyro => gyroscope;
        public static bool anyKey => Engine.TouchHeld;
        public static bool anyKeyDown => false;
        public static int touchCount => 0;
        public static bool multiTouchEnabled { get; set; }
        /// <summary>
        /// Always false in this stub, unlike Unity, which reports a held key.
        /// </summary>
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => key == Engine.KeyDown;
        public static bool GetKeyUp(KeyCode key) => key == Engine.KeyUp;
        public static bool GetMouseButton(int button) => button == 0 && Engine.MouseHeld;
        /// <summary>
        /// Only the one key in Engine.KeyDown counts as pressed in a frame, unlike Unity, which
        /// reports each key pressed that frame.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => Engine.KeyDown == KeyCode.Mouse0 + button;   // stand-in: a test presses with Engine.KeyDown
        public static bool GetMouseButtonUp(int button) => Engine.KeyUp == KeyCode.Mouse0 + button;
        /// <summary>
        /// Always zero in this stub, unlike Unity, which reads the named input axis.
        /// </summary>
        public static float GetAxis(string axisName) => 0f;
    }

    public struct LayerMask
    {
        static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        int mask;
        public int value { get => mask; set => mask = value; }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };
        // Layer names beyond Unity's built-ins are the project's own: each new name gets the next free user layer.
        public static int NameToLayer(string layerName)
        {
            // Unlike Unity, which returns -1 for a name the project has not defined, an unknown
            // name here takes the next free layer, up to 32.
            if (string.IsNullOrEmpty(layerName)) return -1;
            int i = names.IndexOf(layerName);
            if (i >= 0) return i;
            if (names.Count >= 32) return -1;
            names.Add(layerName);
            return names.Count - 1;
        }
        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : "";
        public static int GetMask(params string[] layerNames) { int m = 0; foreach (var n in layerNames) { int l = NameToLayer(n); if (l >= 0) m |= 1 << l; } return m; }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

    // ---- camera ----
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float d) => origin + direction * d;
    }
    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
    }
    // A small stand-in of the engine's physics: a ray meets the bounds of the active objects' enabled colliders.
    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            var hits = Engine.RayHits(ray, maxDistance, layerMask);
            hitInfo = hits.Count > 0 ? hits[0] : default;
            return hits.Count > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), out _, maxDistance);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) => Engine.RayHits(ray, maxDistance, layerMask).ToArray();
    }

    // Nothing renders: an orthographic mapping of world <-> screen around the camera's position.
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (var c in Engine.FindComponents(typeof(Camera))) if (((Camera)c).enabled && c.CompareTag("MainCamera")) return (Camera)c;
                return null;
            }
        }
        public static Camera current => main;
        public static Camera[] allCameras => Engine.FindComponents(typeof(Camera)).FindAll(c => ((Camera)c).enabled).ConvertAll(c => (Camera)c).ToArray();
        [SerializeField] float _aspect = 16f / 9f, _depth, _fov = 60f, _orthoSize = 5f, _near = 0.3f, _far = 1000f;
        [SerializeField] bool _ortho;
        [SerializeField] int _mask = -1;
        [SerializeField] Color _bg = new Color(0.19f, 0.3f, 0.47f, 0f);
        [SerializeField] CameraClearFlags _clear = CameraClearFlags.Skybox;
        [SerializeField] Rect _rect = new Rect(0, 0, 1, 1);
        [SerializeField] RenderTexture _target;
        public float aspect { get => _aspect; set => _aspect = value; }
        public float depth { get => _depth; set => _depth = value; }
        public float fieldOfView { get => _fov; set => _fov = value; }
        public bool orthographic { get => _ortho; set => _ortho = value; }
        public float orthographicSize { get => _orthoSize; set => _orthoSize = value; }
        public float nearClipPlane { get => _near; set => _near = value; }
        public float farClipPlane { get => _far; set => _far = value; }
        public int cullingMask { get => _mask; set => _mask = value; }
        public Color backgroundColor { get => _bg; set => _bg = value; }
        public CameraClearFlags clearFlags { get => _clear; set => _clear = value; }
        public Rect rect { get => _rect; set => _rect = value; }
        public RenderTexture targetTexture { get => _target; set => _target = value; }
        /// <summary>
        /// The whole screen in this stub, unlike Unity, which scales by the camera's viewport rect.
        /// </summary>
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public void Render() { }

        /// <summary>
        /// Used for every camera in this stub, so a camera that is not orthographic still maps as
        /// an orthographic one, unlike Unity, which uses the field of view there.
        /// </summary>
        float Unit => (_orthoSize == 0 ? 1f : _orthoSize) * 2f / Screen.height;  // world units per pixel
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = transform.InverseTransformPoint(p);
            return new Vector3(d.x / Unit + Screen.width * 0.5f, d.y / Unit + Screen.height * 0.5f, d.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s) => transform.TransformPoint(new Vector3((s.x - Screen.width * 0.5f) * Unit, (s.y - Screen.height * 0.5f) * Unit, s.z));
        public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
        public Vector3 ViewportToWorldPoint(Vector3 v) => ScreenToWorldPoint(new Vector3(v.x * Screen.width, v.y * Screen.height, v.z));
        public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / Screen.width, s.y / Screen.height, s.z);
        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        public Ray ScreenPointToRay(Vector3 s) => new Ray(ScreenToWorldPoint(new Vector3(s.x, s.y, _near)), transform.forward); // from the near plane, as Unity's
        public Ray ViewportPointToRay(Vector3 v) => ScreenPointToRay(ViewportToScreenPoint(v));
    }

    // ---- components that keep what callers set ----
    public abstract class Collider : Component
    {
        [SerializeField] bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 _center, _size = Vector3.one;
        public Vector3 center { get => _center; set => _center = value; }
        public Vector3 size { get => _size; set => _size = value; }
        public override Bounds bounds => new Bounds(transform.TransformPoint(_center), Vector3.Scale(_size, transform.lossyScale));
    }
    public class SphereCollider : Collider
    {
        /// <summary>
        /// SphereCollider does not override bounds here, so its bounds are an empty box at the
        /// object's position, unlike Unity, which sizes them by the radius.
        /// </summary>
        [SerializeField] Vector3 _center;
        [SerializeField] float _radius = 0.5f;
        public Vector3 center { get => _center; set => _center = value; }
        public float radius { get => _radius; set => _radius = value; }
    }
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public Vector2 offset { get; set; }
        public override Bounds bounds => new Bounds(transform.TransformPoint(offset), Vector3.Scale(new Vector3(size.x, size.y, 0f), transform.lossyScale));
    }
    public class Rigidbody2D : Component { }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    [Flags] public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }
    public class Rigidbody : Component
    {
        [SerializeField] Vector3 _velocity;
        [SerializeField] bool _kinematic, _gravity = true;
        [SerializeField] RigidbodyConstraints _constraints;
        public Vector3 velocity { get => _velocity; set => _velocity = value; }
        public bool isKinematic { get => _kinematic; set => _kinematic = value; }
        public bool useGravity { get => _gravity; set => _gravity = value; }
        public RigidbodyConstraints constraints { get => _constraints; set => _constraints = value; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which changes the body's velocity.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { }
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { }
    }

    public abstract class Renderer : Component
    {
        [SerializeField] bool _enabled = true, _receiveShadows = true, _castShadows = true;
        [SerializeField] Material[] _materials;
        [SerializeField] int _sortingOrder;
        public bool enabled { get => _enabled; set => _enabled = value; }
        /// <summary>
        /// True when enabled and active in this stub, unlike Unity, which is true only while some
        /// camera renders the object.
        /// </summary>
        public bool isVisible => _enabled && gameObject.activeInHierarchy;
        public bool receiveShadows { get => _receiveShadows; set => _receiveShadows = value; }
        [Obsolete] public bool castShadows { get => _castShadows; set => _castShadows = value; }
        public int sortingOrder { get => _sortingOrder; set => _sortingOrder = value; }
        public string sortingLayerName { get; set; } = "Default";
        public Material sharedMaterial
        {
            get => _materials != null && _materials.Length > 0 ? _materials[0] : null;
            set { if (_materials == null || _materials.Length == 0) _materials = new Material[1]; _materials[0] = value; }
        }
        public Material material
        {
            // Returns the shared material itself in this stub, unlike Unity, which gives this
            // renderer its own copy on first access.
            get { if (sharedMaterial == null) sharedMaterial = new Material((Shader)null); return sharedMaterial; }
            set => sharedMaterial = value;
        }
        public Material[] sharedMaterials { get => _materials ?? new Material[0]; set => _materials = value; }
        public Material[] materials { get => _materials ?? (_materials = new Material[0]); set => _materials = value; }
        /// <summary>
        /// An empty box at the position in this stub, unlike Unity, which encloses what is drawn.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }
    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { public void Clear() { } public float time { get; set; } }
    public class LineRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        [SerializeField] Color _color = Color.white;
        [SerializeField] Sprite _sprite;
        public Color color { get => _color; set => _color = value; }
        public Sprite sprite { get => _sprite; set => _sprite = value; }
    }
    public class TextMesh : Component
    {
        [SerializeField] string _text = "";
        [SerializeField] Color _color = Color.white;
        public string text { get => _text; set => _text = value ?? ""; }
        public Color color { get => _color; set => _color = value; }
        public int fontSize { get; set; }
    }
    public class MeshFilter : Component { public Mesh mesh { get; set; } public Mesh sharedMesh { get; set; } }
    public class Mesh : Object { }

    public class ParticleSystem : Component
    {
        [SerializeField] bool _emission = true, _playing;
        [SerializeField] float _speed = 1f, _startSize = 1f, _startRotation, _startSpeed = 5f;
        [Obsolete] public bool enableEmission { get => _emission; set => _emission = value; }
        [Obsolete] public float playbackSpeed { get => _speed; set => _speed = value; }
        [Obsolete] public float startSize { get => _startSize; set => _startSize = value; }
        [Obsolete] public float startRotation { get => _startRotation; set => _startRotation = value; }
        [Obsolete] public float startSpeed { get => _startSpeed; set => _startSpeed = value; }
        public bool isPlaying => _playing;
        /// <summary>
        /// Only sets the playing flag in this stub, unlike Unity, which emits particles; the flag
        /// stays set until Pause or Stop.
        /// </summary>
        public void Play() => _playing = true;
        public void Play(bool withChildren) => _playing = true;
        public void Pause() => _playing = false;
        public void Pause(bool withChildren) => _playing = false;
        public void Stop() => _playing = false;
        public void Stop(bool withChildren) => _playing = false;
        public void Clear() { }
        public void Simulate(float t) { }
        public void Simulate(float t, bool withChildren) { }
        public void Simulate(float t, bool withChildren, bool restart) { }
    }

    // ---- animation ----
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }
        /// <summary>
        /// Interpolates linearly between neighbouring keys in this stub, unlike Unity, which
        /// follows each key's tangents.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0) return 0f;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time == a.time ? b.value : Mathf.Lerp(a.value, b.value, (t - a.time) / (b.time - a.time));
                }
            return keys[keys.Length - 1].value;
        }
    }
    public class AnimationClip : Object
    {
        public bool legacy { get; set; }
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            // Only lengthens the clip to its last key's time in this stub, unlike Unity, which
            // stores the curve so that it animates the property.
            foreach (var k in curve.keys) if (k.time > length) length = k.time;
        }
        public AnimationEvent[] events { get; set; } = new AnimationEvent[0];
        public void AddEvent(AnimationEvent evt) => events = new List<AnimationEvent>(events) { evt }.ToArray();
    }
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public string stringParameter { get; set; }
    }
    [Serializable] // an Animation's copy (Instantiate) holds its clips
    public class AnimationState
    {
        public string name { get; internal set; }
        public AnimationClip clip { get; internal set; }
        public float length => clip != null ? clip.length : 0f;
        public float normalizedTime { get; set; }
        public float time { get; set; }
        public float speed { get; set; } = 1f;
        public bool enabled { get; set; }
        public WrapMode wrapMode { get; set; }
        // A frame of its clip on the owner: the time moves on by Time.deltaTime x speed (x the owner's), the clip's events that
        // it passes are sent (SendMessage) to the object's scripts; at its end it stops, but a looped one starts again.
        // False: it stopped.
        internal bool Advance(Component owner, float ownerSpeed = 1f)
        {
            float from = time;
            time += Time.deltaTime * speed * ownerSpeed;
            foreach (var e in clip.events)
                if (e.time <= time && (e.time > from || from == 0 && time > 0)) owner.SendMessage(e.functionName, e.stringParameter);
            if (time < length) return true;
            if (wrapMode == WrapMode.Loop && length > 0) { time %= length; return true; }
            enabled = false; time = 0;
            return false;
        }
    }
    public class Animation : Behaviour, IEnumerable
    {
        [SerializeField] List<AnimationState> states = new List<AnimationState>();
        [SerializeField] AnimationClip _clip;
        public AnimationClip clip { get => _clip; set => _clip = value; }
        public bool playAutomatically { get; set; } = true;
        public WrapMode wrapMode { get; set; }
        public bool isPlaying => states.Exists(s => s.enabled);
        public AnimationState this[string name]
        {
            get { var s = states.Find(x => x.name == name); if (s == null) states.Add(s = new AnimationState { name = name }); return s; }
        }
        public void AddClip(AnimationClip clip, string newName)
        {
            states.RemoveAll(s => s.name == newName);
            states.Add(new AnimationState { name = newName, clip = clip, wrapMode = clip != null ? clip.wrapMode : WrapMode.Default });
        }
        public int GetClipCount() => states.Count;
        /// <summary>
        /// Returns true without playing anything in this stub, unlike Unity, which plays the
        /// default clip.
        /// </summary>
        public bool Play() => true;
        public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
        public bool Play(PlayMode mode) => true;
        // A clip plays from its start (on from where it is if it plays) and stops the others; each frame moves it on (Advance).
        public bool Play(string animation, PlayMode mode)
        {
            var s = states.Find(x => x.name == animation);
            if (s == null || s.clip == null) return false;
            foreach (var o in states) if (o != s) { o.enabled = false; o.time = 0; }
            if (!s.enabled) { s.time = 0; s.enabled = true; }
            Engine.Play(this);
            return true;
        }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which fades to the named clip.
        /// </summary>
        public void CrossFade(string animation) { }
        public bool IsPlaying(string name) => states.Exists(s => s.name == name && s.enabled);
        public void Sample() { }
        public void Stop() { foreach (var s in states) { s.enabled = false; s.time = 0; } }
        public void Stop(string name) { foreach (var s in states) if (s.name == name) { s.enabled = false; s.time = 0; } }
        public IEnumerator GetEnumerator() => new List<AnimationState>(states).GetEnumerator();
        // A frame: each playing clip moves on (AnimationState.Advance). False: none plays.
        internal override bool Advance()
        {
            foreach (var s in states.ToArray())
                if (s.enabled) s.Advance(this);
            return isPlaying;
        }
    }
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public bool IsName(string name) => stateName == name || (stateName != null && stateName.EndsWith("." + name));
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }
    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
        public float weight { get; internal set; }
    }
    public class RuntimeAnimatorController : Object
    {
        // Its states' clips, each named as its state (the host gives a prefab's controller its clips).
        public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }
    public class Animator : Behaviour
    {
        [SerializeField] float _speed = 1f;
        [SerializeField] string _state;
        AnimationState _playing; // the state's clip that plays, and how far
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public float speed { get => _speed; set => _speed = value; }
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        // The state's clip (the controller's of its name), if it has one, plays from its start as Animation.Play's does.
        public void Play(string stateName, int layer, float normalizedTime)
        {
            _state = stateName;
            AnimationClip clip = runtimeAnimatorController == null ? null : Array.Find(runtimeAnimatorController.animationClips, c => c.name == stateName);
            _playing = clip == null ? null : new AnimationState { name = stateName, clip = clip, wrapMode = clip.wrapMode, enabled = true };
            if (_playing != null) Engine.Play(this);
        }
        // A frame: the playing clip moves on at the Animator's speed (AnimationState.Advance); an event that plays another
        // state keeps it. False: none plays.
        internal override bool Advance()
        {
            AnimationState playing = _playing;
            if (playing != null && !playing.Advance(this, _speed) && _playing == playing) _playing = null;
            return _playing != null;
        }
        /// <summary>
        /// Only records the state name in this stub, so GetCurrentAnimatorStateInfo reports it but
        /// no clip plays, unlike Unity, which fades into the state.
        /// </summary>
        public void CrossFade(string stateName, float t) => _state = stateName;
        public void StopPlayback() { }
        public void Update(float deltaTime) { }
        public void Rebind() { }
        /// <summary>
        /// Reports the state name with a normalized time and length of zero in this stub, unlike
        /// Unity, which reports the state's progress.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { stateName = _state };
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];
        /// <summary>
        /// Parameters are only stored for the getters in this stub, unlike Unity, where they drive
        /// the controller's transitions.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool v) => parameters[name] = v;
        public void SetFloat(string name, float v) => parameters[name] = v;
        public void SetInteger(string name, int v) => parameters[name] = v;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
        public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
    }

    // ---- audio ----
    public static class AudioListener { public static float volume { get; set; } = 1f; public static bool pause { get; set; } }
    /// <summary>
    /// Always zero in this stub, unlike Unity, which gives the clip's duration.
    /// </summary>
    public class AudioClip : Object { public float length => 0f; }
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip _clip;
        [SerializeField] float _volume = 1f, _pitch = 1f;
        [SerializeField] bool _loop, _mute, _playOnAwake = true;
        bool playing;
        public AudioClip clip { get => _clip; set => _clip = value; }
        public float volume { get => _volume; set => _volume = value; }
        public float pitch { get => _pitch; set => _pitch = value; }
        public bool loop { get => _loop; set => _loop = value; }
        public bool mute { get => _mute; set => _mute = value; }
        public bool playOnAwake { get => _playOnAwake; set => _playOnAwake = value; }
        public bool isPlaying => playing;
        public float time { get; set; }
        /// <summary>
        /// Only sets the flag in this stub, so isPlaying stays true until Pause or Stop, unlike
        /// Unity, where it turns false once a clip that does not loop ends.
        /// </summary>
        public void Play() => playing = true;
        public void PlayOneShot(AudioClip clip) { }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
        public void Pause() => playing = false;
        public void UnPause() => playing = true;
        public void Stop() => playing = false;
    }

    // ---- immediate-mode GUI (drawn from OnGUI each frame; a test types with Engine.GuiText, clicks with Engine.GuiPress) ----
    public class GUIContent { public string text; public GUIContent() { } public GUIContent(string text) { this.text = text; } }
    public class TextEditor
    {
        public GUIContent content = new GUIContent();
        public void OnFocus() { }
        public void Copy() { GUIUtility.systemCopyBuffer = content.text; }
    }
    public static class GUIUtility { public static string systemCopyBuffer = ""; }
    public sealed class GUILayoutOption { }
    public static class GUILayout
    {
        /// <summary>
        /// True only when the test has set Engine.GuiPress to this text, and that press is used up;
        /// Unity instead reports a click by the user.
        /// </summary>
        public static bool Button(string text, params GUILayoutOption[] options) { if (text != Engine.GuiPress) return false; Engine.GuiPress = null; return true; }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static string TextField(string text, params GUILayoutOption[] options) => Engine.GuiText ?? text;
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Delegates to Engine.UnloadScene; this stub's SceneManager offers no other member.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName) => Engine.UnloadScene(sceneName);
    }
}

namespace UnityEngine.UI { internal class NamespaceMarker { } }
namespace UnityEngine.Events { internal class NamespaceMarker { } }
