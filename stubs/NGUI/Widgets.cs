// Stand-in for the NGUI library (modified copy): UIRect, UIWidget, sprites, textures, labels, panels, root.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    [Serializable]
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;
        public AnchorPoint() { }
        public AnchorPoint(float relative) { this.relative = relative; }
        public void Set(Transform target, float relative, float absolute) { this.target = target; this.relative = relative; this.absolute = Mathf.FloorToInt(absolute + 0.5f); }
    }
    public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint(1f);
    public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

    public GameObject cachedGameObject => gameObject;
    public Transform cachedTransform => transform;
    public abstract float alpha { get; set; }
    public bool isAnchored => leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target;

    public void SetAnchor(Transform t)
    {
        leftAnchor.Set(t, 0f, 0); rightAnchor.Set(t, 1f, 0); bottomAnchor.Set(t, 0f, 0); topAnchor.Set(t, 1f, 0);
        ResetAnchors();
        UpdateAnchors();
    }
    public void SetAnchor(GameObject go) => SetAnchor(go != null ? go.transform : null);
    public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
    {
        var t = go != null ? go.transform : null;
        leftAnchor.Set(t, 0f, left); rightAnchor.Set(t, 1f, right); bottomAnchor.Set(t, 0f, bottom); topAnchor.Set(t, 1f, top);
        ResetAnchors();
        UpdateAnchors();
    }
    public virtual void ResetAnchors() { }
    // Stretches this rect to the anchors: each edge sits at relative*target edge span + absolute pixels.
    public virtual void UpdateAnchors() { }
    // NGUI's anchor pass, which code reaches by SendMessage("OnAnchor") once it has changed a widget.
    protected void OnAnchor() => UpdateAnchors();

    // Edges (left, bottom, right, top) of an anchor target expressed in this rect's parent space.
    protected bool TargetEdges(Transform target, out Vector4 e)
    {
        e = Vector4.zero;
        if (target == null) return false;
        Vector3 min, max;
        var w = NGUITools.Find<UIWidget>(target.gameObject);
        var p = w == null ? NGUITools.Find<UIPanel>(target.gameObject) : null;
        if (w != null) { var c = w.localCorners; min = c[0]; max = c[2]; }
        else if (p != null) { var s = p.GetViewSize(); var r = p.finalClipRegion; min = new Vector3(r.x - s.x / 2, r.y - s.y / 2); max = new Vector3(r.x + s.x / 2, r.y + s.y / 2); }
        else { min = max = Vector3.zero; }
        var parent = transform.parent;
        // Only targets on the parent chain or siblings are handled; positions go up to the common parent.
        if (target == parent) { e = new Vector4(min.x, min.y, max.x, max.y); return true; }
        if (target.parent == parent)
        {
            Vector3 a = NGUIMath.ToSpace(target, parent, min), b = NGUIMath.ToSpace(target, parent, max);
            e = new Vector4(a.x, a.y, b.x, b.y); return true;
        }
        return false;
    }
}

public class UIWidget : UIRect
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }
    public delegate void OnDimensionsChanged();

    protected Color mColor = Color.white;
    protected Pivot mPivot = Pivot.Center;
    protected int mWidth = 100, mHeight = 100, mDepth;
    AspectRatioSource mKeep = AspectRatioSource.Free;
    public float aspectRatio = 1f;
    public bool autoResizeBoxCollider;
    public OnDimensionsChanged onChange;
    UIGeometry mGeom;

    public virtual Color color { get => mColor; set => mColor = value; }
    public override float alpha { get => mColor.a; set { var c = color; c.a = value; color = c; } }
    public virtual int depth { get => mDepth; set => mDepth = value; }
    public virtual Pivot pivot { get => mPivot; set => mPivot = value; }
    public Vector2 pivotOffset => NGUIMath.GetPivotOffset(mPivot);
    public virtual int width
    {
        get => mWidth;
        set
        {
            mWidth = Math.Max(2, value);
            if (mKeep == AspectRatioSource.BasedOnWidth) mHeight = Math.Max(2, Mathf.RoundToInt(mWidth / aspectRatio));
            DimensionsChanged();
        }
    }
    public virtual int height
    {
        get => mHeight;
        set
        {
            mHeight = Math.Max(2, value);
            if (mKeep == AspectRatioSource.BasedOnHeight) mWidth = Math.Max(2, Mathf.RoundToInt(mHeight * aspectRatio));
            DimensionsChanged();
        }
    }
    public AspectRatioSource keepAspectRatio
    {
        get => mKeep;
        set { mKeep = value; if (value != AspectRatioSource.Free && mHeight > 0) aspectRatio = (float)mWidth / mHeight; }
    }
    public Vector2 localSize => new Vector2(mWidth, mHeight);
    public void SetDimensions(int w, int h) { mWidth = Math.Max(2, w); mHeight = Math.Max(2, h); DimensionsChanged(); }
    protected void DimensionsChanged()
    {
        if (autoResizeBoxCollider)
        {
            var box = NGUITools.Find<BoxCollider>(gameObject);
            if (box != null)
            {
                var po = pivotOffset;
                box.size = new Vector3(mWidth, mHeight, box.size.z);
                box.center = new Vector3((0.5f - po.x) * mWidth, (0.5f - po.y) * mHeight, box.center.z);
            }
        }
        onChange?.Invoke();
    }
    // Corners in local space: bottom-left, top-left, top-right, bottom-right.
    public Vector3[] localCorners
    {
        get
        {
            var po = pivotOffset;
            float x0 = -po.x * mWidth, y0 = -po.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
            return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
        }
    }
    public virtual Texture mainTexture { get => null; set { } }
    public virtual Material material { get; set; }
    public virtual Shader shader { get; set; }
    public UIGeometry geometry => mGeom ?? (mGeom = new UIGeometry());
    // Nothing is rendered, so a widget never belongs to a draw call.
    public UIDrawCall drawCall => null;
    public UIPanel panel => NGUITools.FindInParents<UIPanel>(transform);
    public virtual void MakePixelPerfect()
    {
        var p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), Mathf.Round(p.z));
    }
    /// <summary>
    /// This stub's body is empty. In NGUI it flags the widget so its geometry is rebuilt on the
    /// next panel update.
    /// </summary>
    public virtual void MarkAsChanged() { }

    public override void UpdateAnchors()
    {
        if (!isAnchored) return;
        // This stub measures all four edges against the first target it finds, whereas NGUI
        // resolves each anchor against its own target.
        var t = leftAnchor.target ?? rightAnchor.target ?? bottomAnchor.target ?? topAnchor.target;
        if (!TargetEdges(t, out var e)) return;
        float l = Mathf.Lerp(e.x, e.z, leftAnchor.relative) + leftAnchor.absolute;
        float r = Mathf.Lerp(e.x, e.z, rightAnchor.relative) + rightAnchor.absolute;
        float b = Mathf.Lerp(e.y, e.w, bottomAnchor.relative) + bottomAnchor.absolute;
        float tp = Mathf.Lerp(e.y, e.w, topAnchor.relative) + topAnchor.absolute;
        var po = pivotOffset;
        SetDimensions(Mathf.RoundToInt(r - l), Mathf.RoundToInt(tp - b));
        var z = transform.localPosition.z;
        transform.localPosition = new Vector3(Mathf.Lerp(l, r, po.x), Mathf.Lerp(b, tp, po.y), z);
    }
    protected virtual void Update() { if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors(); }
}

public class UIBasicSprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled, Advanced }
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    public enum Flip { Nothing, Horizontally, Vertically, Both }
    protected float mFillAmount = 1f;
    public Type type = Type.Simple;
    public FillDirection fillDirection = FillDirection.Radial360;
    public bool invert;
    public Flip flip = Flip.Nothing;
    public float fillAmount { get => mFillAmount; set => mFillAmount = Mathf.Clamp01(value); }
}

public class UISprite : UIBasicSprite
{
    UIAtlas mAtlas;
    string mSpriteName = "";
    public virtual UIAtlas atlas { get => mAtlas; set => mAtlas = value; }
    public virtual string spriteName { get => mSpriteName; set => mSpriteName = value; }
    public UISpriteData GetAtlasSprite() => mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
    public override Texture mainTexture { get => mAtlas != null ? mAtlas.texture : null; set { } }
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        var sd = GetAtlasSprite();
        if (sd != null && type != Type.Sliced && type != Type.Tiled && sd.width > 0 && sd.height > 0) SetDimensions(sd.width, sd.height);
    }
}

public class UITexture : UIBasicSprite
{
    Texture mTexture;
    public Rect uvRect = new Rect(0f, 0f, 1f, 1f);
    public bool fixedAspect;
    public override Texture mainTexture { get => mTexture; set => mTexture = value; }
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mTexture != null && mTexture.width > 0 && mTexture.height > 0) SetDimensions(mTexture.width, mTexture.height);
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline, Outline8 }
    public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
    public enum Crispness { Never, OnDesktop, Always }

    string mText = "";
    int mFontSize = 16;
    // A blank label fits itself to its text, as the game's labels mostly do.
    Overflow mOverflow = Overflow.ResizeFreely;
    public FontStyle fontStyle = FontStyle.Normal;
    public Font trueTypeFont;
    public NGUIText.Alignment alignment = NGUIText.Alignment.Automatic;
    public Effect effectStyle = Effect.None;
    public Color effectColor = Color.black;
    public Vector2 effectDistance = Vector2.one;
    public bool applyGradient;
    public Color gradientTop = Color.white;
    public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
    public int spacingX, spacingY;
    public bool supportEncoding = true;
    public int maxLineCount;
    public bool multiLine = true;

    public virtual string text
    {
        get => mText;
        set { mText = value ?? ""; ProcessText(); }
    }
    public int fontSize { get => mFontSize; set { mFontSize = Mathf.Clamp(value, 0, 256); ProcessText(); } }
    public Overflow overflowMethod { get => mOverflow; set { mOverflow = value; ProcessText(); } }
    public string processedText => supportEncoding ? NGUIText.StripSymbols(mText) : mText;
    public Vector2 printedSize { get { UpdateNGUIText(); return NGUIText.CalculatePrintedSize(mText); } }

    // Loads this label's settings into NGUIText (used before measuring).
    public void UpdateNGUIText()
    {
        NGUIText.fontSize = mFontSize;
        NGUIText.spacingX = spacingX;
        NGUIText.spacingY = spacingY;
        NGUIText.encoding = supportEncoding;
        NGUIText.lineWidth = mOverflow == Overflow.ResizeFreely ? 1000000 : mWidth;
    }
    public void ProcessText()
    {
        // ShrinkContent and ClampContent leave the size unchanged in this stub. In NGUI,
        // ShrinkContent lowers the printed font size until the text fits the widget.
        if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
        UpdateNGUIText();
        var s = NGUIText.CalculatePrintedSize(mText);
        if (mOverflow == Overflow.ResizeFreely) mWidth = Math.Max(2, Mathf.CeilToInt(s.x));
        mHeight = Math.Max(2, Mathf.CeilToInt(s.y));
        DimensionsChanged();
    }
    public override void MakePixelPerfect()
    {
        base.MakePixelPerfect();
        if (mOverflow == Overflow.ResizeFreely || mOverflow == Overflow.ResizeHeight) { ProcessText(); return; }
        UpdateNGUIText();
        NGUIText.lineWidth = 1000000;
        var s = NGUIText.CalculatePrintedSize(mText);
        SetDimensions(Mathf.CeilToInt(s.x), Mathf.CeilToInt(s.y));
    }
    // Caret/selection overlay of an input field: nothing is drawn; the caret geometry gets the caret's position.
    public void PrintOverlay(int start, int end, UIGeometry caret, UIGeometry highlight, Color caretColor, Color highlightColor)
    {
        if (caret != null) caret.Clear();
        if (highlight != null) highlight.Clear();
        UpdateNGUIText();
        var verts = new BetterList<Vector3>();
        NGUIText.PrintExactCharacterPositions(mText, verts, null);
        if (caret == null) return;
        var pos = start <= 0 || verts.size == 0 ? Vector3.zero : verts[Math.Min(start * 2, verts.size) - 1];
        caret.verts.Add(new Vector3(pos.x, 0f));
        caret.verts.Add(new Vector3(pos.x, -mFontSize));
    }
}

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }
    public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }
    public delegate void OnClippingMoved(UIPanel panel);

    /// <summary>
    /// In this stub a panel stays in the list from Awake to OnDestroy, even while disabled, and the
    /// list is never sorted. In NGUI a panel joins the list when enabled, leaves it when disabled,
    /// and the list is kept sorted by depth.
    /// </summary>
    public static List<UIPanel> list = new List<UIPanel>();
    float mAlpha = 1f;
    int mDepth;
    Vector2 mClipOffset;
    Vector4 mClipRange;
    bool mAlphaVisible = true;
    public Clipping clipping = Clipping.None;
    public Vector2 clipSoftness = new Vector2(4f, 4f);
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;
    public int sortingOrder;
    public OnClippingMoved onClipMove;

    // Setting alpha draws the panel again after AlphaVisible hid it (views hide with AlphaVisible and show with alpha = 1).
    public override float alpha { get => mAlpha; set { mAlpha = Mathf.Clamp01(value); mAlphaVisible = true; } }
    // Modified NGUI: hides the panel's contents (drawn alpha 0) without changing alpha or active state.
    public bool AlphaVisible { get => mAlphaVisible; set => mAlphaVisible = value; }
    public float finalAlpha => mAlphaVisible ? mAlpha : 0f;
    public int depth { get => mDepth; set => mDepth = value; }
    public bool hasClipping => clipping != Clipping.None || mClipRange.z > 0f;
    public Vector2 clipOffset
    {
        get => mClipOffset;
        set
        {
            if (mClipOffset == value) return;
            mClipOffset = value;
            onClipMove?.Invoke(this);
        }
    }
    public Vector4 baseClipRegion
    {
        get => mClipRange;
        set { mClipRange = value; if (clipping == Clipping.None && value.z > 0) clipping = Clipping.SoftClip; }
    }
    public Vector4 finalClipRegion
    {
        get
        {
            var s = GetViewSize();
            return hasClipping
                ? new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, s.x, s.y)
                : new Vector4(mClipOffset.x, mClipOffset.y, s.x, s.y);
        }
    }
    public Vector2 GetViewSize()
    {
        if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
        var root = NGUITools.FindInParents<UIRoot>(transform);
        var ss = NGUITools.screenSize;
        if (root != null && ss.y > 0) return new Vector2(ss.x * root.activeHeight / ss.y, root.activeHeight);
        return ss;
    }
    public float width => GetViewSize().x;
    public float height => GetViewSize().y;
    public void SetRect(float x, float y, float width, float height)
    {
        baseClipRegion = new Vector4(x + width * 0.5f - mClipOffset.x, y + height * 0.5f - mClipOffset.y, width, height);
    }

    // Offset that brings the bounds b (panel space) inside the clip region.
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        var r = finalClipRegion;
        float cx = r.z * 0.5f, cy = r.w * 0.5f;
        Vector2 vmin = new Vector2(r.x - cx, r.y - cy), vmax = new Vector2(r.x + cx, r.y + cy);
        return new Vector3(Fit(min.x, max.x, vmin.x, vmax.x), Fit(min.y, max.y, vmin.y, vmax.y));
    }
    static float Fit(float min, float max, float vmin, float vmax)
    {
        if (max - min > vmax - vmin)
        {
            // Bigger than the view: no gap may show at either edge.
            if (min > vmin) return vmin - min;
            if (max < vmax) return vmax - max;
            return 0f;
        }
        if (min < vmin) return vmin - min;
        if (max > vmax) return vmax - max;
        return 0f;
    }
    public bool ConstrainTargetToBounds(Transform target, bool immediate)
    {
        if (target == null) return false;
        var b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
        var off = CalculateConstrainOffset(b.min, b.max);
        if (off.sqrMagnitude <= 0f) return false;
        if (immediate) target.localPosition += off;
        else SpringPosition.Begin(target.gameObject, target.localPosition + off, 13f);
        return true;
    }

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDestroy() { list.Remove(this); }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
    /// <summary>
    /// In this stub a root is listed from Awake to OnDestroy, so disabled roots stay listed. NGUI
    /// adds a root in OnEnable and removes it in OnDisable.
    /// </summary>
    public static List<UIRoot> list = new List<UIRoot>();
    public Scaling scalingStyle = Scaling.Constrained;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320, maximumHeight = 1536;
    /// <summary>
    /// Here ConstrainedOnMobiles behaves like Constrained on every platform, and manualWidth is
    /// never used. NGUI can fit the height to manualWidth, and off mobile it treats
    /// ConstrainedOnMobiles as Flexible.
    /// </summary>
    public int activeHeight => scalingStyle == Scaling.Flexible ? Mathf.Clamp(Screen.height, minimumHeight, maximumHeight) : manualHeight;
    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDestroy() { list.Remove(this); }
}
