// Stand-in for Unity's engine (UnityEngine): Resources, TextAsset, textures, materials, shaders, fonts, sprites, WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    // Assets/Resources/<path>.txt|.bytes|.json|... is a TextAsset; any other asset is a blank placeholder (missing art).
    public static class Resources
    {
        static readonly string[] textExts = { ".txt", ".bytes", ".json", ".xml", ".csv" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        internal static void ClearCache() => cache.Clear();

        internal static string TextFile(string path)
        {
            string basePath = Path.Combine(Engine.DataPath, "Resources", path);
            foreach (var e in textExts) if (File.Exists(basePath + e)) return basePath + e;
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string key = path + "|" + type.FullName;
            if (cache.TryGetValue(key, out var hit) && hit) return hit;
            Object o = Make(path, type);
            if (o != null) cache[key] = o;
            return o;
        }
        static Object Make(string path, Type type)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            string file = TextFile(path);
            if (file != null && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(File.ReadAllBytes(file)) { name = name };
            if (type == typeof(TextAsset)) return null;
            // Unlike Unity's Resources.Load, which returns null for a missing asset, a path with
            // no file still yields a blank placeholder GameObject for Object or GameObject
            // requests.
            if (type == typeof(Object) || type == typeof(GameObject)) { var prefab = Placeholder(name); Engine.OnPrefabLoaded(path, prefab); return prefab; }
            // Component types come back as a component on a fresh placeholder, and other
            // constructible types as a new blank instance, where Unity gives null.
            if (typeof(Component).IsAssignableFrom(type)) return Placeholder(name).GetComponent(type);
            if (type.IsAbstract || type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }
        internal static GameObject Placeholder(string name) => new GameObject(name, true, true);

        /// <summary>
        /// Always empty, unlike Unity, which returns every asset of the type under the path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object => new T[0];
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type) => new ResourceRequest { asset = Load(path, type) };
        public static void UnloadAsset(Object assetToUnload) { }
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }
    public class ResourceRequest : AsyncOperation { public Object asset { get; internal set; } }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this(new byte[0]) { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        internal TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes => (byte[])data.Clone();
        public string text
        {
            get
            {
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public override string ToString() => text;
    }

    public enum FilterMode { Point = 0, Bilinear = 1, Trilinear = 2 }
    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }

    public class Texture : Object
    {
        [SerializeField] internal int w = 2, h = 2;
        public virtual int width { get => w; set => w = value; }
        public virtual int height { get => h; set => h = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
        public Vector2 texelSize => new Vector2(1f / Math.Max(1, w), 1f / Math.Max(1, h));
    }
    public class Texture2D : Texture
    {
        Color[] pixels;
        public Texture2D() : this(2, 2) { }
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            w = Math.Max(1, width); h = Math.Max(1, height); this.format = format;
            pixels = new Color[w * h];
        }
        public TextureFormat format { get; }
        public static Texture2D whiteTexture => Fill(Color.white);
        public static Texture2D blackTexture => Fill(Color.black);
        static Texture2D Fill(Color c) { var t = new Texture2D(4, 4); for (int i = 0; i < t.pixels.Length; i++) t.pixels[i] = c; return t; }
        public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = c; }
        public Color[] GetPixels() => (Color[])pixels.Clone();
        public void SetPixels(Color[] c) { if (c != null && c.Length == pixels.Length) pixels = (Color[])c.Clone(); }
        /// <summary>
        /// Copies nothing; Unity reads the active render target into this texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int width, int height) { w = width; h = height; pixels = new Color[w * h]; return true; }
        /// <summary>
        /// Both encoders give an empty array where Unity returns encoded image data.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        public byte[] EncodeToJPG() => new byte[0];
        /// <summary>
        /// Decodes nothing: any non-empty array gives true and size and pixels stay as they were,
        /// while Unity decodes PNG or JPG data and resizes the texture to it.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null && data.Length > 0;
        internal override Object Copy() { var c = (Texture2D)base.Copy(); c.pixels = (Color[])pixels.Clone(); return c; }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { w = width; h = height; this.depth = depth; this.format = format; }
        public int depth { get; set; }
        public RenderTextureFormat format { get; set; }
        public int antiAliasing { get; set; } = 1;
        public static RenderTexture active { get; set; }
        public bool IsCreated() => true;
        public bool Create() => true;
        public void Release() { }
        public static RenderTexture GetTemporary(int width, int height) => new RenderTexture(width, height, 0);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer) => new RenderTexture(width, height, depthBuffer);
        public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format) => new RenderTexture(width, height, depthBuffer, format);
        public static void ReleaseTemporary(RenderTexture temp) { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> globals = new Dictionary<string, float>();
        /// <summary>
        /// Any name gives a new shader, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
        public static float GetGlobalFloat(string name) => globals.TryGetValue(name, out var v) ? v : 0f;
        public static int PropertyToID(string name) => name.GetHashCode();
    }

    public class Material : Object
    {
        Dictionary<string, object> props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; renderQueue = source.renderQueue; CopyPropertiesFromMaterial(source); name = source.name; }
        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public void CopyPropertiesFromMaterial(Material mat) { if (mat != null) props = new Dictionary<string, object>(mat.props); }
        public void SetColor(string name, Color value) => props[name] = value;
        public void SetFloat(string name, float value) => props[name] = value;
        public void SetInt(string name, int value) => props[name] = (float)value;
        public void SetVector(string name, Vector4 value) => props[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => props[name] = value;
        public void SetTexture(string name, Texture value) => props[name] = value;
        public Color GetColor(string name) => props.TryGetValue(name, out var v) && v is Color c ? c : Color.white;
        public float GetFloat(string name) => props.TryGetValue(name, out var v) && v is float f ? f : 0f;
        public Vector4 GetVector(string name) => props.TryGetValue(name, out var v) && v is Vector4 f ? f : Vector4.zero;
        public Texture GetTexture(string name) => props.TryGetValue(name, out var v) ? v as Texture : null;
        public bool HasProperty(string name) => props.ContainsKey(name);
        internal override Object Copy() { var c = (Material)base.Copy(); c.props = new Dictionary<string, object>(props); return c; }
    }

    public static class Graphics
    {
        /// <summary>
        /// The Blit overloads draw nothing; Unity copies the source into the target, through the
        /// material when one is given.
        /// </summary>
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
    }

    public enum FontStyle { Normal = 0, Bold = 1, Italic = 2, BoldAndItalic = 3 }
    public struct CharacterInfo
    {
        public int index, size;
        public FontStyle style;
        public int advance;
        [Obsolete] public float width { get => advance; set => advance = (int)value; }
    }
    // No glyph rendering: every character is reported half the font size wide (full size for wide CJK characters).
    public class Font : Object
    {
        public int fontSize { get; set; } = 16;
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
        public void RequestCharactersInTexture(string characters, int size, FontStyle style) { }
        public bool GetCharacterInfo(char ch, out CharacterInfo info) => GetCharacterInfo(ch, out info, fontSize, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size) => GetCharacterInfo(ch, out info, size, FontStyle.Normal);
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size, FontStyle style)
        {
            if (size <= 0) size = fontSize;
            info = new CharacterInfo { index = ch, size = size, style = style, advance = ch >= 0x2E80 ? size : (size + 1) / 2 };
            return true;
        }
    }

    public sealed class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        /// <summary>
        /// The encoding is ignored: the value is sent as UTF-8 like the other fields.
        /// </summary>
        public void AddField(string fieldName, string value, Encoding e) => AddField(fieldName, value);
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var f in fields) { if (sb.Length > 0) sb.Append('&'); sb.Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value)); }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
        public Dictionary<string, string> headers => new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } };
    }

    // Local files only (file:// or a plain path); done on the next frame. http(s) gets an error: no network here.
    public class WWW : IDisposable
    {
        readonly int doneFrame = Time.frameCount + 1;
        readonly byte[] data;
        readonly string err;
        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            try
            {
                if (url == null) err = "URL is null";
                else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) err = "stand-in: no network";
                else
                {
                    string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
                    if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
                    if (File.Exists(path)) data = File.ReadAllBytes(path); else err = "Couldn't open file " + path;
                }
            }
            catch (Exception e) { err = e.Message; }
        }
        /// <summary>
        /// The post data is dropped and the request runs as the form-less one does, where Unity
        /// sends the bytes as a POST body.
        /// </summary>
        public WWW(string url, byte[] postData) : this(url, (WWWForm)null) { }
        public string url { get; }
        public bool isDone => Time.frameCount >= doneFrame;
        public float progress => isDone ? 1f : 0f;
        public string error => isDone ? err : null;
        public byte[] bytes => isDone && data != null ? data : new byte[0];
        public string text
        {
            get
            {
                if (!isDone || data == null) return "";
                int skip = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, skip, data.Length - skip);
            }
        }
        public void Dispose() { }
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
        public static string UnEscapeURL(string s) => s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' '));
    }
}
