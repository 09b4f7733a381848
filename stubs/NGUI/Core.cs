// Stand-in for the NGUI library (modified copy): BetterList, EventDelegate, NGUITools, NGUIMath, NGUIText, atlas/draw-call types.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

public class BetterList<T> : IEnumerable<T>
{
    public T[] buffer;
    public int size;
    public delegate int CompareFunc(T left, T right);

    public T this[int i] { get => buffer[i]; set => buffer[i] = value; }

    void Grow()
    {
        var n = new T[buffer == null ? 32 : buffer.Length * 2];
        if (buffer != null && size > 0) Array.Copy(buffer, n, size);
        buffer = n;
    }
    public void Add(T item) { if (buffer == null || size == buffer.Length) Grow(); buffer[size++] = item; }
    public void Insert(int index, T item)
    {
        if (buffer == null || size == buffer.Length) Grow();
        if (index < 0 || index >= size) { Add(item); return; }
        Array.Copy(buffer, index, buffer, index + 1, size - index);
        buffer[index] = item;
        size++;
    }
    public int IndexOf(T item)
    {
        for (int i = 0; i < size; i++) if (EqualityComparer<T>.Default.Equals(buffer[i], item)) return i;
        return -1;
    }
    public bool Contains(T item) => IndexOf(item) >= 0;
    public bool Remove(T item) { int i = IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
    public void RemoveAt(int index)
    {
        if (index < 0 || index >= size) return;
        size--;
        Array.Copy(buffer, index + 1, buffer, index, size - index);
        buffer[size] = default(T);
    }
    public T Pop() { if (size == 0) return default(T); T t = buffer[size - 1]; RemoveAt(size - 1); return t; }
    /// <summary>
    /// In this stub Clear also wipes the whole buffer to default values; NGUI's Clear only sets
    /// size to 0, so the old items stay in buffer there.
    /// </summary>
    public void Clear() { size = 0; if (buffer != null) Array.Clear(buffer, 0, buffer.Length); }
    public void Release() { size = 0; buffer = null; }
    public T[] ToArray() { var a = new T[size]; if (size > 0) Array.Copy(buffer, a, size); return a; }
    // Stable insertion sort, so equal items keep their order.
    public void Sort(CompareFunc comparer)
    {
        for (int i = 1; i < size; i++)
        {
            T v = buffer[i];
            int j = i - 1;
            while (j >= 0 && comparer(buffer[j], v) > 0) { buffer[j + 1] = buffer[j]; j--; }
            buffer[j + 1] = v;
        }
    }
    public IEnumerator<T> GetEnumerator() { for (int i = 0; i < size; i++) yield return buffer[i]; }
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class EventDelegate
{
    public delegate void Callback();
    Callback mCallback;
    public bool oneShot;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }
    public bool isValid => mCallback != null;
    public void Set(Callback call) { mCallback = call; }
    public bool Execute() { if (mCallback == null) return false; mCallback(); return true; }

    public override bool Equals(object obj)
    {
        if (obj is Callback c) return Equals(mCallback, c);
        if (obj is EventDelegate d) return ReferenceEquals(this, d) || (mCallback != null && Equals(mCallback, d.mCallback));
        return false;
    }
    public override int GetHashCode() => mCallback != null ? mCallback.GetHashCode() : 0;

    /// <summary>
    /// In this stub, an exception thrown by a callback goes straight up and stops the rest of the
    /// list, and the one-shot entries after it are not removed. NGUI catches and logs each
    /// delegate's exception and then goes on with the next.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
        {
            if (d == null) continue;
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }
    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
        return false;
    }
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var d = new EventDelegate(callback);
        list.Clear();
        list.Add(d);
        return d;
    }
    public static void Set(List<EventDelegate> list, EventDelegate del) { if (list == null) return; list.Clear(); list.Add(del); }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback) => Add(list, callback, false);
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var nd = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(nd);
        return nd;
    }
    public static void Add(List<EventDelegate> list, EventDelegate ev) => Add(list, ev, ev != null && ev.oneShot);
    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (var d in list) if (d != null && d.Equals(ev)) return;
        ev.oneShot = oneShot;
        list.Add(ev);
    }
    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        return false;
    }
    public static bool Remove(List<EventDelegate> list, EventDelegate ev) => list != null && list.Remove(ev);
}

public static class NGUITools
{
    public static Vector2 screenSize => new Vector2(Screen.width, Screen.height);

    public static GameObject AddChild(GameObject parent) => AddChild(parent, true);
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        var go = new GameObject();
        Attach(parent, go);
        return go;
    }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = Object.Instantiate(prefab);
        Attach(parent, go);
        return go;
    }
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        var go = AddChild(parent);
        // In this stub the child is named after the type's name as it stands, so a UILabel child
        // is named "UILabel"; NGUI drops a leading "UI" and would name it "Label".
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }
    static void Attach(GameObject parent, GameObject go)
    {
        if (go == null || parent == null) return;
        var t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.SetParent(null, false);
        Object.Destroy(obj);
    }

    public static T FindInParents<T>(GameObject go) where T : Component => go == null ? null : FindInParents<T>(go.transform);
    public static T FindInParents<T>(Transform t) where T : Component
    {
        for (; t != null; t = t.parent)
        {
            var c = Find<T>(t.gameObject);
            if (c != null) return c;
        }
        return null;
    }

    // Component lookup that never creates anything (a placeholder's GetComponent may add a blank one).
    internal static T Find<T>(GameObject go) where T : Component
    {
        T c;
        return go != null && go.TryGetComponent(out c) ? c : null;
    }

    public static bool GetActive(GameObject go) => go != null && go.activeInHierarchy;
    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    // Delivers an NGUI event the way SendMessage does: calls the named method on every behaviour of go.
    public static void Notify(GameObject go, string funcName, params object[] args)
    {
        if (go == null || !go.activeInHierarchy) return;
        foreach (var mb in go.GetComponents<MonoBehaviour>())
        {
            if (mb == null) continue;
            var m = FindMethod(mb.GetType(), funcName, args.Length);
            if (m == null) continue;
            // As with SendMessage, an exception in one receiver is logged and the others still run.
            try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
    static MethodInfo FindMethod(Type t, string name, int argc)
    {
        const BindingFlags F = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            MethodInfo zero = null;
            foreach (var m in t.GetMethods(F))
            {
                if (m.Name != name) continue;
                int n = m.GetParameters().Length;
                if (n == argc) return m;
                if (n == 0) zero = m;
            }
            if (zero != null) return zero;
        }
        return null;
    }
}

public static class NGUIMath
{
    // Bounds of every active widget under t (t included), in t's local space.
    public static Bounds CalculateRelativeWidgetBounds(Transform t) => Calc(t, t, false);
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child) => Calc(child, root, false);
    // Same in world space.
    public static Bounds CalculateAbsoluteWidgetBounds(Transform t) => Calc(t, null, true);

    static Bounds Calc(Transform content, Transform space, bool world)
    {
        bool any = false;
        Vector3 min = Vector3.zero, max = Vector3.zero;
        if (content != null)
            foreach (var w in content.GetComponentsInChildren<UIWidget>())
            {
                if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) continue;
                foreach (var c in w.localCorners)
                {
                    var p = world ? ToWorld(w.transform, c) : ToSpace(w.transform, space, c);
                    if (!any) { min = max = p; any = true; }
                    else { min = Vector3.Min(min, p); max = Vector3.Max(max, p); }
                }
            }
        if (!any) return new Bounds(Vector3.zero, Vector3.zero);
        return new Bounds((min + max) * 0.5f, max - min);
    }

    // Point p in t's local space carried up to space (a parent of t); scale and position only (UI is not rotated).
    internal static Vector3 ToSpace(Transform t, Transform space, Vector3 p)
    {
        for (; t != null && t != space; t = t.parent) p = Vector3.Scale(p, t.localScale) + t.localPosition;
        return p;
    }
    static Vector3 ToWorld(Transform t, Vector3 p) => ToSpace(t, null, p);

    public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
    {
        float x = pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.BottomLeft ? 0f :
                  pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight ? 1f : 0.5f;
        float y = pv == UIWidget.Pivot.BottomLeft || pv == UIWidget.Pivot.Bottom || pv == UIWidget.Pivot.BottomRight ? 0f :
                  pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight ? 1f : 0.5f;
        return new Vector2(x, y);
    }

    /// <summary>
    /// This stub computes the result directly: strength 10 over 0.1 s gives 1 - e^-1 ≈ 0.632. NGUI
    /// instead steps a Lerp once per millisecond by 0.001 × strength, which gives 1 - 0.99^100 ≈
    /// 0.634 for the same input.
    /// </summary>
    public static float SpringLerp(float strength, float deltaTime)
    {
        if (deltaTime > 1f) deltaTime = 1f;
        return 1f - Mathf.Exp(-strength * deltaTime);
    }
    public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime) => Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
}

// Text measuring for labels: a fixed metric (half the font size for ASCII, the full size otherwise), nothing rendered.
public static class NGUIText
{
    public enum Alignment { Automatic, Left, Center, Right, Justified }
    public static int fontSize = 16;
    public static float spacingX, spacingY;
    public static int lineWidth = 1000000;
    public static bool encoding = true;

    public static float CharWidth(char c) => (c < 128 ? fontSize * 0.5f : fontSize) + spacingX;
    public static float LineHeight => fontSize + spacingY;

    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text) || text.IndexOf('[') < 0) return text ?? "";
        var sb = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                int end = text.IndexOf(']', i);
                if (end > i && IsSymbol(text.Substring(i + 1, end - i - 1))) { i = end; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }
    static bool IsSymbol(string s)
    {
        if (s == "-" || s == "b" || s == "/b" || s == "i" || s == "/i" || s == "u" || s == "/u" || s == "s" || s == "/s"
            || s == "sub" || s == "/sub" || s == "sup" || s == "/sup" || s == "c" || s == "/c" || s == "/url") return true;
        if (s.StartsWith("url=")) return true;
        if (s.Length == 6 || s.Length == 8)
        {
            foreach (char c in s) if (!Uri.IsHexDigit(c)) return false;
            return true;
        }
        return false;
    }

    // Lays the text out with the current settings: two corners per printed character (top-left, bottom-right).
    static void Layout(string text, BetterList<Vector3> verts, BetterList<int> indices, out Vector2 size)
    {
        if (encoding) text = StripSymbols(text);
        float x = 0, y = 0, maxX = 0;
        int lines = string.IsNullOrEmpty(text) ? 0 : 1;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (c == '\n') { maxX = Mathf.Max(maxX, x); x = 0; y -= LineHeight; lines++; continue; }
            float w = CharWidth(c);
            if (x > 0 && x + w > lineWidth) { maxX = Mathf.Max(maxX, x); x = 0; y -= LineHeight; lines++; }
            if (verts != null)
            {
                verts.Add(new Vector3(x, y, 0));
                verts.Add(new Vector3(x + w - spacingX, y - fontSize, 0));
                indices?.Add(i);
            }
            x += w;
        }
        maxX = Mathf.Max(maxX, x);
        size = new Vector2(Mathf.Max(0, maxX - (maxX > 0 ? spacingX : 0)), lines * fontSize + Mathf.Max(0, lines - 1) * spacingY);
    }
    public static Vector2 CalculatePrintedSize(string text) { Layout(text ?? "", null, null, out var s); return s; }
    public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
    {
        Layout(text ?? "", verts, indices, out _);
    }
}

public class UIGeometry
{
    public List<Vector3> verts = new List<Vector3>();
    public bool hasVertices => verts.Count > 0;
    public void Clear() => verts.Clear();
}

public class UIDrawCall : MonoBehaviour
{
    public int renderQueue;
    static readonly List<UIDrawCall> mInactive = new List<UIDrawCall>();
    // Nothing is drawn, so no inactive draw call is ever pooled; the pool is emptied.
    public static void ReleaseInactive()
    {
        foreach (var dc in mInactive) if (dc != null) Object.Destroy(dc.gameObject);
        mInactive.Clear();
    }
}

[Serializable]
public class UISpriteData
{
    public string name = "Sprite";
    public int x, y, width, height;
    public int borderLeft, borderRight, borderTop, borderBottom;
}

public class UIAtlas : MonoBehaviour
{
    public List<UISpriteData> spriteList = new List<UISpriteData>();
    public Texture texture;
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (var s in spriteList) if (s != null && s.name == name) return s;
        return null;
    }
}
