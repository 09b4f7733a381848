// Stand-in for the iTween library (with the project's f_oncomplete/f_onupdate delegate keys): hashtable-driven tweens run as a component.
// The project's copy moves in local space unless "islocal" is false: its callers pass local positions bare and world ones with "islocal", false.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only some of iTween's ease types exist here. iTween also has others, such as spring, the
    /// bounce curves and punch.
    /// </summary>
    public enum EaseType { linear, easeInCubic, easeInBack, easeOutQuad, easeOutQuart, easeOutCirc, easeOutBack, easeOutExpo, easeInOutQuad, easeInOutQuart, easeInOutSine, easeInOutCirc, easeInOutExpo }
    public enum LoopType { none, loop, pingPong }
    enum Kind { Move, MoveFrom, Scale, ScaleAdd, Rotate, Value, Color, ShakeScale }

    Kind kind;
    Hashtable args;
    float time = 1f, delay, percentage;
    bool started, reverse, isLocal, realTime;
    EaseType ease = EaseType.easeOutExpo;
    LoopType loop = LoopType.none;
    Vector3 v0, v1, shakeBase;
    Vector3[] path;
    Color c0, c1;
    Component colorTarget;
    PropertyInfo colorProp;
    bool valueIsColor, valueIsVector;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) => MoveTo(target, Hash("position", position, "time", time));
    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Move);
    public static void MoveFrom(GameObject target, Hashtable args) => Launch(target, args, Kind.MoveFrom);
    public static void ScaleTo(GameObject target, Vector3 scale, float time) => ScaleTo(target, Hash("scale", scale, "time", time));
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Scale);
    public static void ScaleAdd(GameObject target, Hashtable args) => Launch(target, args, Kind.ScaleAdd);
    public static void RotateTo(GameObject target, Vector3 rotation, float time) => RotateTo(target, Hash("rotation", rotation, "time", time));
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Rotate);
    public static void ValueTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Value);
    public static void ColorTo(GameObject target, Hashtable args) => Launch(target, args, Kind.Color);
    public static void ShakeScale(GameObject target, Vector3 amount, float time) => Launch(target, Hash("amount", amount, "time", time), Kind.ShakeScale);
    // Gizmo drawing: nothing is drawn.
    public static void DrawLine(Vector3[] line, Color color) { }
    public static void DrawPath(Vector3[] path, Color color) { }

    // Stops (and removes) every iTween on the object; no completion callback runs.
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>()) { t.enabled = false; Object.Destroy(t); }
    }
    public static void Stop() { foreach (var t in Object.FindObjectsOfType<iTween>()) { t.enabled = false; Object.Destroy(t); } }

    static void Launch(GameObject target, Hashtable h, Kind kind)
    {
        if (target == null) return;
        var a = new Hashtable(StringComparer.OrdinalIgnoreCase);
        if (h != null) foreach (DictionaryEntry e in h) a[e.Key] = e.Value;
        var t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = a;
        t.time = a.Contains("time") ? F(a["time"]) : 1f;
        t.delay = a.Contains("delay") ? F(a["delay"]) : 0f;
        if (a["easetype"] is EaseType et) t.ease = et;
        else if (a["easetype"] is string es && Enum.TryParse(es, true, out EaseType pe)) t.ease = pe;
        // A loop type given as a string is ignored here, so the tween plays once. iTween also
        // accepts the name as a string.
        if (a["looptype"] is LoopType lt) t.loop = lt;
        t.isLocal = !a.Contains("islocal") || B(a["islocal"]);
        t.realTime = a.Contains("ignoretimescale") && B(a["ignoretimescale"]);
        if (t.delay <= 0f) t.Begin();
    }

    static float DeltaAngle(float a, float b) { float d = (b - a) % 360f; if (d > 180f) d -= 360f; if (d < -180f) d += 360f; return d; }
    static float F(object o) => o == null ? 0f : Convert.ToSingle(o);
    static bool B(object o) => o is bool b ? b : o != null && Convert.ToBoolean(o);

    Vector3 Pos { get => isLocal ? transform.localPosition : transform.position; set { if (isLocal) transform.localPosition = value; else transform.position = value; } }
    Vector3 Euler { get => isLocal ? transform.localEulerAngles : transform.eulerAngles; set { if (isLocal) transform.localEulerAngles = value; else transform.eulerAngles = value; } }

    Vector3 Target(Vector3 current, string key, bool positionLike)
    {
        var v = current;
        var o = args[key];
        if (o is Transform tr) v = key == "rotation" ? (isLocal ? tr.localEulerAngles : tr.eulerAngles) : key == "scale" ? tr.localScale : (isLocal ? tr.localPosition : tr.position);
        else if (o is Vector3 v3) v = v3;
        else if (o is Vector2 v2) v = new Vector3(v2.x, v2.y, current.z);
        if (args.Contains("x")) v.x = F(args["x"]);
        if (args.Contains("y")) v.y = F(args["y"]);
        if (args.Contains("z")) v.z = F(args["z"]);
        return v;
    }

    void Begin()
    {
        started = true;
        switch (kind)
        {
            case Kind.Move:
                v0 = Pos;
                if (args["path"] is IEnumerable p && !(p is string)) path = ReadPath(p);
                v1 = path != null && path.Length > 0 ? path[path.Length - 1] : Target(v0, "position", true);
                break;
            case Kind.MoveFrom:
                v1 = Pos; v0 = Target(v1, "position", true); Pos = v0;
                break;
            case Kind.Scale: v0 = transform.localScale; v1 = Target(v0, "scale", false); break;
            case Kind.ScaleAdd: v0 = transform.localScale; v1 = v0 + (args["amount"] is Vector3 am ? am : Vector3.zero); break;
            case Kind.ShakeScale: shakeBase = transform.localScale; v1 = args["amount"] is Vector3 sa ? sa : Vector3.zero; break;
            case Kind.Rotate:
                v0 = Euler; v1 = Target(v0, "rotation", false);
                for (int i = 0; i < 3; i++) v1[i] = v0[i] + DeltaAngle(v0[i], v1[i]);
                break;
            case Kind.Value:
                var from = args["from"]; var to = args["to"];
                if (from is Color cf) { valueIsColor = true; c0 = cf; c1 = to is Color ct ? ct : cf; }
                else if (from is Vector3 || from is Vector2) { valueIsVector = true; v0 = from is Vector3 a ? a : (Vector3)(Vector2)from; v1 = to is Vector3 b ? b : to is Vector2 b2 ? (Vector3)b2 : v0; }
                else { v0 = new Vector3(F(from), 0, 0); v1 = new Vector3(F(to), 0, 0); }
                break;
            case Kind.Color:
                // iTween tints the renderer's material color (or a light's color). This stub
                // instead writes to the first component with a public, writable Color property
                // named color. A plain mesh renderer's material is therefore left unchanged, and
                // the start color falls back to white.
                foreach (var c in GetComponents<Component>())
                {
                    var pi = c.GetType().GetProperty("color", BindingFlags.Instance | BindingFlags.Public);
                    if (pi != null && pi.PropertyType == typeof(Color) && pi.CanWrite) { colorTarget = c; colorProp = pi; break; }
                }
                c0 = colorTarget != null ? (Color)colorProp.GetValue(colorTarget) : Color.white;
                c1 = args["color"] is Color col ? col : c0;
                if (args.Contains("r")) c1.r = F(args["r"]);
                if (args.Contains("g")) c1.g = F(args["g"]);
                if (args.Contains("b")) c1.b = F(args["b"]);
                if (args.Contains("a")) c1.a = F(args["a"]);
                break;
        }
        // Here "speed" replaces the duration only for the move tweens and is ignored by scale and
        // rotate tweens. iTween also turns speed into a time for those.
        if (args.Contains("speed") && (kind == Kind.Move || kind == Kind.MoveFrom))
        {
            float s = F(args["speed"]);
            if (s > 0f) time = PathLength() / s;
        }
        Callback("onstart", "onstarttarget", "onstartparams");
    }

    static Vector3[] ReadPath(IEnumerable p)
    {
        var l = new List<Vector3>();
        foreach (var o in p) { if (o is Vector3 v) l.Add(v); else if (o is Transform t) l.Add(t.position); }
        return l.ToArray();
    }
    float PathLength()
    {
        if (path == null || path.Length == 0) return Vector3.Distance(v0, v1);
        float len = Vector3.Distance(v0, path[0]);
        for (int i = 1; i < path.Length; i++) len += Vector3.Distance(path[i - 1], path[i]);
        return len;
    }
    /// <summary>
    /// The stub moves along straight segments from the start through each path point, at an even
    /// speed by distance. iTween instead follows a curved spline through the points and also
    /// supports options such as orienting to the path.
    /// </summary>
    Vector3 PathPoint(float f)
    {
        var pts = new List<Vector3> { v0 };
        pts.AddRange(path);
        float total = PathLength(), want = f * total;
        for (int i = 1; i < pts.Count; i++)
        {
            float d = Vector3.Distance(pts[i - 1], pts[i]);
            if (want <= d || i == pts.Count - 1) return d > 0f ? Vector3.LerpUnclamped(pts[i - 1], pts[i], want / d) : pts[i];
            want -= d;
        }
        return pts[pts.Count - 1];
    }

    void Update()
    {
        if (args == null) { Object.Destroy(this); return; }   // a copy made by Instantiate carries no arguments
        float dt = realTime ? Time.unscaledDeltaTime : Time.deltaTime;
        if (!started)
        {
            delay -= dt;
            if (delay > 0f) return;
            Begin();
            dt = -delay;
        }
        percentage += time > 0f ? dt / time : 1f;
        bool end = percentage >= 1f;
        if (end) percentage = 1f;
        Apply(reverse ? 1f - percentage : percentage);
        if (!end) return;
        switch (loop)
        {
            case LoopType.loop: percentage = 0f; return;
            case LoopType.pingPong: percentage = 0f; reverse = !reverse; return;
        }
        enabled = false;
        Object.Destroy(this);
        Callback("oncomplete", "oncompletetarget", "oncompleteparams");
        if (args["f_oncomplete"] is Delegate d) InvokeDelegate(d, args["f_oncompleteargs"]);
    }

    void Apply(float p)
    {
        float e = Ease(ease, p);
        switch (kind)
        {
            case Kind.Move:
            case Kind.MoveFrom: Pos = path != null && path.Length > 0 ? PathPoint(e) : Vector3.LerpUnclamped(v0, v1, e); break;
            case Kind.Scale:
            case Kind.ScaleAdd: transform.localScale = Vector3.LerpUnclamped(v0, v1, e); break;
            case Kind.Rotate: Euler = Vector3.LerpUnclamped(v0, v1, e); break;
            case Kind.ShakeScale:
                float k = 1f - p;
                transform.localScale = p >= 1f ? shakeBase : shakeBase + new Vector3(v1.x * Random.Range(-1f, 1f), v1.y * Random.Range(-1f, 1f), v1.z * Random.Range(-1f, 1f)) * k;
                break;
            case Kind.Color:
                if (colorTarget != null) colorProp.SetValue(colorTarget, Color.Lerp(c0, c1, e));
                break;
            case Kind.Value:
                object val = valueIsColor ? Color.Lerp(c0, c1, e) : valueIsVector ? Vector3.LerpUnclamped(v0, v1, e) : v0.x + (v1.x - v0.x) * e;
                Callback("onupdate", "onupdatetarget", null, val);
                if (args["f_onupdate"] is Delegate fu) InvokeDelegate(fu, val);
                break;
        }
    }

    // Sends a named callback to its target (or this object), like SendMessage, converting the value to the method's parameter type.
    void Callback(string key, string targetKey, string paramsKey, object value = null)
    {
        var v = args[key];
        if (v is Delegate dl) { InvokeDelegate(dl, paramsKey != null ? args[paramsKey] : value); return; }
        if (!(v is string name) || string.IsNullOrEmpty(name)) return;
        var target = args[targetKey] as GameObject ?? gameObject;
        object arg = paramsKey != null ? args[paramsKey] : value;
        if (target == null || !target.activeInHierarchy) return;
        foreach (var mb in target.GetComponents<MonoBehaviour>())
        {
            var m = FindMethod(mb.GetType(), name);
            if (m == null) continue;
            var ps = m.GetParameters();
            m.Invoke(mb, ps.Length == 0 ? null : new[] { ConvertTo(arg, ps[0].ParameterType) });
        }
    }
    // Looked up once per type and name: "onupdate" callbacks are sent every frame.
    static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
    static MethodInfo FindMethod(Type type, string name)
    {
        if (methodCache.TryGetValue((type, name), out var found)) return found;
        for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (m.Name == name && m.GetParameters().Length <= 1) { found = m; break; }
        return methodCache[(type, name)] = found;
    }
    static object ConvertTo(object v, Type t)
    {
        if (v == null || t.IsInstanceOfType(v)) return v;
        if (v is IConvertible && typeof(IConvertible).IsAssignableFrom(t) && !t.IsEnum)
            return t == typeof(int) || t == typeof(long) ? Convert.ChangeType(Math.Round(Convert.ToDouble(v)), t) : Convert.ChangeType(v, t);
        return v;
    }
    static void InvokeDelegate(Delegate d, object arg)
    {
        var ps = d.Method.GetParameters();
        d.DynamicInvoke(ps.Length == 0 ? null : new[] { ConvertTo(arg, ps[0].ParameterType) });
    }

    static float Ease(EaseType t, float v)
    {
        const float s = 1.70158f;
        switch (t)
        {
            case EaseType.easeInCubic: return v * v * v;
            case EaseType.easeInBack: return v * v * ((s + 1f) * v - s);
            case EaseType.easeOutQuad: return -v * (v - 2f);
            case EaseType.easeOutQuart: v -= 1f; return -(v * v * v * v - 1f);
            case EaseType.easeOutCirc: v -= 1f; return Mathf.Sqrt(1f - v * v);
            case EaseType.easeOutBack: v -= 1f; return v * v * ((s + 1f) * v + s) + 1f;
            case EaseType.easeOutExpo: return v >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * v);
            case EaseType.easeInOutQuad: return v < 0.5f ? 2f * v * v : -1f + (4f - 2f * v) * v;
            case EaseType.easeInOutQuart: if (v < 0.5f) return 8f * v * v * v * v; v -= 1f; return 1f - 8f * v * v * v * v;
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * v) - 1f);
            case EaseType.easeInOutCirc: return v < 0.5f ? (1f - Mathf.Sqrt(1f - 4f * v * v)) * 0.5f : (Mathf.Sqrt(1f - (2f * v - 2f) * (2f * v - 2f)) + 1f) * 0.5f;
            case EaseType.easeInOutExpo:
                if (v <= 0f || v >= 1f) return v;
                return v < 0.5f ? Mathf.Pow(2f, 20f * v - 10f) * 0.5f : (2f - Mathf.Pow(2f, -20f * v + 10f)) * 0.5f;
            default: return v;
        }
    }
}
