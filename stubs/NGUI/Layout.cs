// Stand-in for the NGUI library (modified copy): grids, tables, scroll views, springs, centering, text list, typewriter.
using System;
using System.Collections.Generic;
using UnityEngine;

// Frame time that ignores Time.timeScale.
public static class RealTime
{
    public static float deltaTime => Time.unscaledDeltaTime;
}

public abstract class UILayoutBase : UIWidgetContainer
{
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();
    public Sorting sorting = Sorting.None;
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    protected bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    // Children in layout order: inactive ones left out (hideInactive), sorted as the layout sorts.
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (!hideInactive || (t != null && t.gameObject.activeSelf)) list.Add(t);
        }
        Comparison<Transform> cmp = null;
        switch (sorting)
        {
            case Sorting.Alphabetic: cmp = (a, b) => string.Compare(a.name, b.name); break;
            case Sorting.Horizontal: cmp = (a, b) => a.localPosition.x.CompareTo(b.localPosition.x); break;
            case Sorting.Vertical: cmp = (a, b) => b.localPosition.y.CompareTo(a.localPosition.y); break;
            case Sorting.Custom: cmp = onCustomSort; break;
        }
        if (cmp != null) StableSort(list, cmp);
        return list;
    }
    static void StableSort(List<Transform> l, Comparison<Transform> cmp)
    {
        for (int i = 1; i < l.Count; i++)
        {
            var v = l[i]; int j = i - 1;
            while (j >= 0 && cmp(l[j], v) > 0) { l[j + 1] = l[j]; j--; }
            l[j + 1] = v;
        }
    }
    public Transform GetChild(int index) { var l = GetChildList(); return index >= 0 && index < l.Count ? l[index] : null; }
    public int GetIndex(Transform t) => GetChildList().IndexOf(t);

    public abstract void Reposition();
    protected virtual void Start() { Reposition(); }
    protected virtual void Update() { if (mReposition) Reposition(); }
    protected void Finish()
    {
        mReposition = false;
        if (keepWithinPanel)
        {
            var p = NGUITools.FindInParents<UIPanel>(transform);
            if (p != null) p.ConstrainTargetToBounds(transform, true);
        }
        onReposition?.Invoke();
    }
}

public class UIGrid : UILayoutBase
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool animateSmoothly;
    public bool sorted { get => sorting == Sorting.Alphabetic; set { if (value) sorting = Sorting.Alphabetic; } }

    public void AddChild(Transform t) => AddChild(t, true);
    public void AddChild(Transform t, bool sort)
    {
        if (t == null) return;
        t.SetParent(transform, false);
        Reposition();
    }
    public bool RemoveChild(Transform t)
    {
        if (t == null || t.parent != transform) return false;
        t.SetParent(null, false);
        Reposition();
        return true;
    }

    // Cell i goes to column x, row y (maxPerLine cells per line): (x*cellWidth, -y*cellHeight), shifted by the pivot.
    public override void Reposition()
    {
        var list = GetChildList();
        var pos = new Vector3[list.Count];
        int x = 0, y = 0, maxX = 0, maxY = 0;
        for (int i = 0; i < list.Count; i++)
        {
            float z = list[i].localPosition.z;
            pos[i] = arrangement == Arrangement.Vertical
                ? new Vector3(cellWidth * y, -cellHeight * x, z)
                : new Vector3(cellWidth * x, -cellHeight * y, z);
            maxX = Math.Max(maxX, x); maxY = Math.Max(maxY, y);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (pivot != UIWidget.Pivot.TopLeft && list.Count > 0)
        {
            var po = NGUIMath.GetPivotOffset(pivot);
            float w = arrangement == Arrangement.Vertical ? maxY * cellWidth : maxX * cellWidth;
            float h = arrangement == Arrangement.Vertical ? maxX * cellHeight : maxY * cellHeight;
            var off = new Vector3(Mathf.Lerp(0f, w, po.x), Mathf.Lerp(-h, 0f, po.y), 0f);
            for (int i = 0; i < pos.Length; i++) pos[i] -= off;
        }
        for (int i = 0; i < list.Count; i++)
        {
            if (animateSmoothly) SpringPosition.Begin(list[i].gameObject, pos[i], 15f);
            else list[i].localPosition = pos[i];
        }
        Finish();
    }
}

public class UITable : UILayoutBase
{
    public enum Direction { Down, Up }
    public int columns;
    public Direction direction = Direction.Down;
    public Vector2 padding = Vector2.zero;

    // Children in rows of `columns` (0 = one row); each column as wide and each row as tall as its largest child, plus padding.
    public override void Reposition()
    {
        var list = GetChildList();
        int n = list.Count, cols = columns > 0 ? columns : Math.Max(1, n);
        int rows = n == 0 ? 0 : (n + cols - 1) / cols;
        var b = new Bounds[n];
        var colW = new float[cols];
        var rowH = new float[Math.Max(1, rows)];
        for (int i = 0; i < n; i++)
        {
            b[i] = NGUIMath.CalculateRelativeWidgetBounds(list[i]);
            var s = Vector3.Scale(b[i].size, list[i].localScale);
            colW[i % cols] = Mathf.Max(colW[i % cols], s.x);
            rowH[i / cols] = Mathf.Max(rowH[i / cols], s.y);
        }
        float totalW = 0, totalH = 0;
        foreach (var w in colW) totalW += w + padding.x * 2f;
        foreach (var h in rowH) totalH += h + padding.y * 2f;
        var po = NGUIMath.GetPivotOffset(pivot);
        var off = new Vector2(Mathf.Lerp(0f, totalW, po.x), Mathf.Lerp(-totalH, 0f, po.y));
        float yOff = 0;
        for (int r = 0; r < rows; r++)
        {
            float xOff = 0;
            for (int c = 0; c < cols; c++)
            {
                int i = r * cols + c;
                if (i >= n) break;
                var t = list[i];
                var sc = t.localScale;
                float px = xOff + padding.x - b[i].min.x * sc.x;
                float py = direction == Direction.Down ? -(yOff + padding.y + b[i].max.y * sc.y) : yOff + padding.y - b[i].min.y * sc.y;
                t.localPosition = new Vector3(px - off.x, py - (direction == Direction.Down ? off.y : 0f), t.localPosition.z);
                xOff += colW[c] + padding.x * 2f;
            }
            yOff += rowH[r] + padding.y * 2f;
        }
        Finish();
    }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public delegate void OnDragNotification();

    public static List<UIScrollView> list = new List<UIScrollView>();
    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public OnDragNotification onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving;
    public bool isDragging { get; private set; }
    UIPanel mPanel;

    // The scroll view's panel (NGUI requires one on the same object).
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.Find<UIPanel>(gameObject);
            if (mPanel == null) mPanel = gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }
    // Modified NGUI: the panel's clip offset, reachable from the scroll view.
    public Vector2 clipOffset { get => panel.clipOffset; set => panel.clipOffset = value; }
    public Bounds bounds => NGUIMath.CalculateRelativeWidgetBounds(transform);
    public bool canMoveHorizontally => movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f);
    public bool canMoveVertically => movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f);
    public bool shouldMoveHorizontally => bounds.size.x > panel.GetViewSize().x;
    public bool shouldMoveVertically => bounds.size.y > panel.GetViewSize().y;

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDestroy() { list.Remove(this); }

    // Moves the content by `relative` (local units) while the view stays put: the clip offset moves the other way.
    public virtual void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        var co = panel.clipOffset;
        panel.clipOffset = new Vector2(co.x - relative.x, co.y - relative.y);
    }
    /// <summary>
    /// The vector is passed straight through as a local offset. NGUI's MoveAbsolute takes a
    /// world-space offset and converts it into the scroll view's local space first.
    /// </summary>
    public void MoveAbsolute(Vector3 absolute) => MoveRelative(absolute);

    public void DisableSpring()
    {
        var sp = NGUITools.Find<SpringPanel>(gameObject);
        if (sp != null) sp.enabled = false;
    }

    // Puts the content's contentPivot corner on the same corner of the view (along the axes it moves on).
    public virtual void ResetPosition()
    {
        DisableSpring();
        var b = bounds;
        if (b.size == Vector3.zero) return;
        var r = panel.finalClipRegion;
        var po = NGUIMath.GetPivotOffset(contentPivot);
        float vx = Mathf.Lerp(r.x - r.z * 0.5f, r.x + r.z * 0.5f, po.x), vy = Mathf.Lerp(r.y - r.w * 0.5f, r.y + r.w * 0.5f, po.y);
        float cx = Mathf.Lerp(b.min.x, b.max.x, po.x), cy = Mathf.Lerp(b.min.y, b.max.y, po.y);
        var d = new Vector3(canMoveHorizontally ? vx - cx : 0f, canMoveVertically ? vy - cy : 0f, 0f);
        // MoveRelative(m) shifts the view by -m over the content, so m = view corner - content corner.
        if (d.sqrMagnitude > 0f) MoveRelative(d);
    }
    public void UpdatePosition() { if (restrictWithinPanel) RestrictWithinBounds(true); }
    /// <summary>
    /// Empty in this stub. NGUI's UIScrollView updates the attached scroll bars' values and
    /// visibility here.
    /// </summary>
    public void UpdateScrollbars(bool recalculateBounds) { }

    public bool RestrictWithinBounds(bool instant)
    {
        var b = bounds;
        if (b.size == Vector3.zero) return false;
        var c = panel.CalculateConstrainOffset(b.min, b.max);
        if (!canMoveHorizontally) c.x = 0f;
        if (!canMoveVertically) c.y = 0f;
        if (c.sqrMagnitude <= 0.1f) return false;
        if (instant) MoveRelative(c);
        else SpringPanel.Begin(gameObject, transform.localPosition + c, 13f);
        return true;
    }

    public void Press(bool pressed)
    {
        if (pressed) { DisableSpring(); isDragging = false; return; }
        if (restrictWithinPanel) RestrictWithinBounds(dragEffect == DragEffect.None);
        if (isDragging) onDragFinished?.Invoke();
        isDragging = false;
        onStoppedMoving?.Invoke();
    }
    /// <summary>
    /// The content moves by the raw delta and builds no momentum. NGUI's UIScrollView works the
    /// drag out from the pointer's position and keeps momentum that dragEffect applies after
    /// release.
    /// </summary>
    public void Drag(Vector2 delta)
    {
        if (!isDragging) { isDragging = true; onDragStarted?.Invoke(); }
        var d = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
        if (movement == Movement.Custom) d = new Vector3(delta.x * customMovement.x, delta.y * customMovement.y, 0f);
        MoveRelative(d);
    }
}

// Springs a panel's transform to a target, moving its clip offset the other way.
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
    public static SpringPanel current;
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = NGUITools.Find<SpringPanel>(go);
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    protected virtual void Update()
    {
        if (!enabled) return;
        var before = transform.localPosition;
        var after = NGUIMath.SpringLerp(before, target, strength, RealTime.deltaTime);
        bool done = (after - target).sqrMagnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;
        var p = NGUITools.Find<UIPanel>(gameObject);
        var off = after - before;
        if (p != null) { var co = p.clipOffset; p.clipOffset = new Vector2(co.x - off.x, co.y - off.y); }
        if (!done) return;
        enabled = false;
        if (onFinished != null) { current = this; try { onFinished(); } finally { current = null; } }
    }
}

// Springs a transform's local position to a target.
public class SpringPosition : MonoBehaviour
{
    public delegate void OnFinished();
    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPosition Begin(GameObject go, Vector3 pos, float strength)
    {
        var sp = NGUITools.Find<SpringPosition>(go);
        if (sp == null) sp = go.AddComponent<SpringPosition>();
        sp.target = pos;
        sp.strength = strength;
        sp.enabled = true;
        return sp;
    }
    protected virtual void Update()
    {
        if (!enabled) return;
        var p = NGUIMath.SpringLerp(transform.localPosition, target, strength, RealTime.deltaTime);
        bool done = (p - target).sqrMagnitude < 0.01f;
        transform.localPosition = done ? target : p;
        if (!done) return;
        enabled = false;
        onFinished?.Invoke();
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public float springStrength = 8f;
    public SpringPanel.OnFinished onFinished;
    public GameObject centeredObject { get; private set; }

    // Springs the scroll view so the child nearest the view's centre sits in the centre.
    public void Recenter()
    {
        var sv = NGUITools.FindInParents<UIScrollView>(transform);
        if (sv == null) return;
        var r = sv.panel.finalClipRegion;
        var centre = new Vector3(r.x, r.y, 0f);
        Transform best = null;
        float bestD = float.MaxValue;
        for (int i = 0; i < transform.childCount; i++)
        {
            var t = transform.GetChild(i);
            if (!t.gameObject.activeInHierarchy) continue;
            float d = (NGUIMath.ToSpace(t, sv.transform, Vector3.zero) - centre).sqrMagnitude;
            if (d < bestD) { bestD = d; best = t; }
        }
        if (best != null) CenterOn(best);
    }
    public void CenterOn(Transform target)
    {
        var sv = NGUITools.FindInParents<UIScrollView>(target);
        if (sv == null || target == null) return;
        var r = sv.panel.finalClipRegion;
        var off = NGUIMath.ToSpace(target, sv.transform, Vector3.zero) - new Vector3(r.x, r.y, 0f);
        if (!sv.canMoveHorizontally) off.x = 0f;
        if (!sv.canMoveVertically) off.y = 0f;
        off.z = 0f;
        centeredObject = target.gameObject;
        SpringPanel.Begin(sv.gameObject, sv.transform.localPosition - off, springStrength).onFinished = onFinished;
    }
}

public class UICenterOnClick : MonoBehaviour
{
    void OnClick()
    {
        var c = NGUITools.FindInParents<UICenterOnChild>(transform);
        if (c != null && c.enabled) c.CenterOn(transform);
    }
}

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    readonly List<string> mParagraphs = new List<string>();
    UILabel Label => textLabel != null ? textLabel : (textLabel = NGUITools.Find<UILabel>(gameObject));

    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        Rebuild();
    }
    public void Clear() { mParagraphs.Clear(); Rebuild(); }
    void Rebuild() { var l = Label; if (l != null) l.text = string.Join("\n", mParagraphs); }
}

// Reveals a label's text a few characters per second.
public class TypewriterEffect : MonoBehaviour
{
    public static TypewriterEffect current;
    public int charsPerSecond = 20;
    public float delayOnPeriod, delayOnNewLine;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    UILabel mLabel;
    string mFullText = "";
    int mOffset;
    float mNextChar;
    bool mReset = true, mActive;

    public bool isActive => mActive;

    public void ResetToBeginning()
    {
        Finish();
        mReset = true;
        mActive = true;
        enabled = true;
    }
    public void Finish()
    {
        if (!mActive) return;
        mActive = false;
        if (!mReset && mLabel != null) { mOffset = mFullText.Length; mLabel.text = mFullText; }
        mReset = false;
        Done();
    }
    void Done()
    {
        current = this;
        try { EventDelegate.Execute(onFinished); }
        finally { current = null; }
    }
    protected virtual void OnEnable() { mReset = true; mActive = true; }
    protected virtual void Update()
    {
        if (!mActive) return;
        if (mReset)
        {
            mReset = false;
            mOffset = 0;
            mLabel = NGUITools.Find<UILabel>(gameObject);
            if (mLabel == null) { mActive = false; return; }
            mFullText = mLabel.text ?? "";
            mLabel.text = "";
            mNextChar = 0f;
        }
        mNextChar -= Time.deltaTime;
        while (mOffset < mFullText.Length && mNextChar <= 0f)
        {
            // A BBCode tag is shown in one go.
            if (mFullText[mOffset] == '[')
            {
                int end = mFullText.IndexOf(']', mOffset);
                if (end > mOffset && NGUIText.StripSymbols(mFullText.Substring(mOffset, end - mOffset + 1)).Length == 0) { mOffset = end + 1; continue; }
            }
            char c = mFullText[mOffset++];
            float delay = 1f / Mathf.Max(1, charsPerSecond);
            if (c == '.' || c == '!' || c == '?') delay += delayOnPeriod;
            else if (c == '\n') delay += delayOnNewLine;
            mNextChar += delay;
        }
        mLabel.text = mFullText.Substring(0, mOffset);
        if (mOffset >= mFullText.Length) { mActive = false; Done(); }
    }
}
