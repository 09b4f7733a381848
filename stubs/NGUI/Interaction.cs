// Stand-in for the NGUI library (modified copy): UICamera event delivery, event listener, buttons, toggles, bars, inputs.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }
    public class MouseOrTouch
    {
        public Vector2 pos, lastPos, delta, totalDelta;
        public GameObject current, pressed, dragged, last;
        public float pressTime, clickTime;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true, pressStarted, dragStarted;
    }

    public static BetterList<UICamera> list = new BetterList<UICamera>();
    public static UICamera current;
    static Camera mCurrentCamera;
    public static MouseOrTouch currentTouch;
    public static int currentTouchID = -1;
    public static GameObject hoveredObject, selectedObject;
    public static GameObject fallThrough; // what a press that meets nothing lands on
    public static bool isDragging;

    public bool useMouse = true, useTouch = true, useController = true, useKeyboard = true;
    public bool allowMultiTouch = true;
    public float mouseClickThreshold = 10f, touchClickThreshold = 40f;

    public static Camera currentCamera { get => mCurrentCamera != null ? mCurrentCamera : mainCamera; set => mCurrentCamera = value; }
    public static Camera mainCamera
    {
        get
        {
            var c = list.size > 0 ? list[0] : null;
            return c != null ? c.cachedCamera : null;
        }
    }
    public static UICamera eventHandler => list.size > 0 ? list[0] : null;
    // The pointer is over a widget when the UI camera's ray under it meets a hit box (as a press there would). Nothing is
    // drawn, so Raycast (a point over drawn UI) hits nothing.
    public static bool isOverUI => eventHandler != null && eventHandler.Hovered() != null;
    /// <summary>
    /// Always false in this stub. NGUI's UICamera.Raycast casts into the UI from the given screen
    /// point and sets hoveredObject from what it hits.
    /// </summary>
    public static bool Raycast(Vector3 inPos) => false;

    public Camera cachedCamera => NGUITools.Find<Camera>(gameObject);
    // Modified NGUI: the touch being (or last) processed by this camera.
    public MouseOrTouch MCurrentTouch => mLastTouch;
    MouseOrTouch mLastTouch, mMouse;   // mMouse: the mouse's touch while it is held

    protected virtual void Awake() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDestroy() { list.Remove(this); }
    // The mouse's touch, each frame as NGUI reads it: pressed on the collider under the pointer, this camera's touch
    // while held, its current object the one under the pointer (fallThrough where the ray meets nothing); moved past the click
    // threshold it is a drag, no click.
    protected virtual void Update()
    {
        bool down = Input.GetMouseButtonDown(0);
        if (!down && mMouse == null) return;
        GameObject hovered = Hovered() ?? fallThrough;
        if (down) mLastTouch = mMouse = new MouseOrTouch { pos = Input.mousePosition, pressed = hovered, pressTime = Time.realtimeSinceStartup };
        mMouse.current = hovered;
        mMouse.totalDelta = (Vector2)Input.mousePosition - mMouse.pos;
        if (mMouse.totalDelta.magnitude > mouseClickThreshold) mMouse.clickNotification = ClickNotification.None;
        if (Input.GetMouseButtonUp(0)) mMouse = null;
    }
    GameObject Hovered() => Physics.Raycast(cachedCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit) ? hit.collider.gameObject : null;

    static MouseOrTouch Begin(GameObject go)
    {
        var t = new MouseOrTouch { current = go, pressed = go, last = go, pressTime = Time.realtimeSinceStartup };
        currentTouch = t;
        currentTouchID = -1;
        current = eventHandler;
        if (current != null) current.mLastTouch = t;
        mCurrentCamera = mainCamera;
        return t;
    }
    static void End() { currentTouch = null; current = null; }

    // Stand-in entry: a tap on go, delivered as NGUI does (press, release, then "OnClick" to go's behaviours).
    public static void Click(GameObject go)
    {
        if (go == null) return;
        var t = Begin(go);
        Notify(go, "OnPress", true);
        Notify(go, "OnPress", false);
        t.clickTime = Time.realtimeSinceStartup;
        Notify(go, "OnClick");
        t.pressed = null;   // released, as NGUI leaves a finished touch
        End();
    }
    // Stand-in entry: press or release on go ("OnPress(bool)").
    public static void Press(GameObject go, bool pressed)
    {
        if (go == null) return;
        Begin(go);
        Engine.TouchHeld = pressed;
        Notify(go, "OnPress", pressed);
        End();
    }
    // Stand-in entry: a drag over go by delta ("OnDragStart", "OnDrag(Vector2)", "OnDragEnd").
    public static void Drag(GameObject go, Vector2 delta)
    {
        if (go == null) return;
        var t = Begin(go);
        t.delta = t.totalDelta = delta;
        t.clickNotification = ClickNotification.None;
        isDragging = true;
        Notify(go, "OnDragStart");
        Notify(go, "OnDrag", delta);
        Notify(go, "OnDragEnd");
        isDragging = false;
        End();
    }
    public static void Notify(GameObject go, string funcName, params object[] args) => NGUITools.Notify(go, funcName, args);
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    public VoidDelegate onSubmit, onClick, onDoubleClick, onDragStart, onDragEnd, onDragOver, onDragOut;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    void OnSubmit() { onSubmit?.Invoke(gameObject); }
    void OnClick() { onClick?.Invoke(gameObject); }
    void OnDoubleClick() { onDoubleClick?.Invoke(gameObject); }
    void OnHover(bool isOver) { onHover?.Invoke(gameObject, isOver); }
    void OnPress(bool isPressed) { onPress?.Invoke(gameObject, isPressed); }
    void OnSelect(bool selected) { onSelect?.Invoke(gameObject, selected); }
    void OnScroll(float delta) { onScroll?.Invoke(gameObject, delta); }
    void OnDragStart() { onDragStart?.Invoke(gameObject); }
    void OnDrag(Vector2 delta) { onDrag?.Invoke(gameObject, delta); }
    void OnDragOver(GameObject go) { onDragOver?.Invoke(gameObject); }
    void OnDragOut(GameObject go) { onDragOut?.Invoke(gameObject); }
    void OnDragEnd() { onDragEnd?.Invoke(gameObject); }
    void OnDrop(GameObject go) { onDrop?.Invoke(gameObject, go); }
    void OnKey(KeyCode key) { onKey?.Invoke(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        var l = NGUITools.Find<UIEventListener>(go);
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }
    public GameObject tweenTarget;
    public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
    public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;
    protected State mState = State.Normal;
    protected Color mDefaultColor;
    protected bool mInitDone;
    protected UIWidget mWidget;

    public State state { get => mState; set => SetState(value, false); }
    public Color defaultColor
    {
        get { if (!mInitDone) OnInit(); return mDefaultColor; }
        set { if (!mInitDone) OnInit(); mDefaultColor = value; if (mState == State.Normal) ApplyColor(); }
    }
    public virtual bool isEnabled { get => enabled; set => enabled = value; }

    protected virtual void OnInit()
    {
        mInitDone = true;
        if (tweenTarget == null) tweenTarget = gameObject;
        mWidget = NGUITools.Find<UIWidget>(tweenTarget);
        mDefaultColor = mWidget != null ? mWidget.color : Color.white;
    }
    protected virtual void Awake() { if (!mInitDone) OnInit(); }
    public virtual void ResetDefaultColor() { defaultColor = mDefaultColor; }
    /// <summary>
    /// The colour is applied at once and instant is ignored. NGUI's UIButtonColor tweens the colour
    /// over duration unless instant is true.
    /// </summary>
    public virtual void SetState(State state, bool instant)
    {
        if (!mInitDone) OnInit();
        mState = state;
        ApplyColor();
    }
    protected void ApplyColor()
    {
        if (mWidget == null) return;
        mWidget.color = mState == State.Hover ? hover : mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : mDefaultColor;
    }
    protected virtual void OnHover(bool isOver) { if (isEnabled) SetState(isOver ? State.Hover : State.Normal, false); }
    protected virtual void OnPress(bool isPressed) { if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false); }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public bool dragHighlight;
    public string hoverSprite, pressedSprite, disabledSprite;
    protected string mNormalSprite;
    protected UISprite mSprite;
    bool mEnabledFlag = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    // Modified NGUI: plain callback run with the button's GameObject after onClick.
    public Action<GameObject> OnClickCallback;

    public string normalSprite
    {
        get { if (!mInitDone) OnInit(); return mNormalSprite; }
        set { if (!mInitDone) OnInit(); mNormalSprite = value; if (mState == State.Normal) ApplySprite(); }
    }
    // Enabled unless the behaviour is off, it was switched off, or its collider is disabled.
    public override bool isEnabled
    {
        get
        {
            if (!enabled || !mEnabledFlag) return false;
            var col = NGUITools.Find<Collider>(gameObject);
            return col == null || col.enabled;
        }
        set
        {
            if (isEnabled == value) return;
            // Without a collider, NGUI's UIButton turns the behaviour itself off. This stub only
            // sets a flag and changes the state in every case.
            mEnabledFlag = value;
            var col = NGUITools.Find<Collider>(gameObject);
            if (col != null) col.enabled = value;
            SetState(value ? State.Normal : State.Disabled, false);
        }
    }
    protected override void OnInit()
    {
        base.OnInit();
        mSprite = NGUITools.Find<UISprite>(tweenTarget);
        if (mNormalSprite == null && mSprite != null) mNormalSprite = mSprite.spriteName;
    }
    public override void SetState(State state, bool instant)
    {
        base.SetState(state, instant);
        ApplySprite();
    }
    void ApplySprite()
    {
        if (mSprite == null) return;
        string s = mState == State.Hover ? hoverSprite : mState == State.Pressed ? pressedSprite : mState == State.Disabled ? disabledSprite : mNormalSprite;
        if (string.IsNullOrEmpty(s)) s = mNormalSprite;
        if (!string.IsNullOrEmpty(s)) mSprite.spriteName = s;
    }
    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
            OnClickCallback?.Invoke(gameObject);
        }
        finally { current = null; }
    }
}

public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;
    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public bool instantTween;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [NonSerialized] bool mIsActive = true, mStarted;

    public bool value
    {
        get => mStarted ? mIsActive : startsActive;
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone) Set(value);
        }
    }
    public bool isChecked { get => value; set => this.value = value; }

    public static UIToggle GetActiveToggle(int group)
    {
        for (int i = 0; i < list.size; i++)
        {
            var t = list[i];
            if (t != null && t.group == group && t.value) return t;
        }
        return null;
    }

    protected virtual void OnEnable() { if (!list.Contains(this)) list.Add(this); }
    protected virtual void OnDisable() { list.Remove(this); }
    protected virtual void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive);
    }
    protected virtual void OnClick()
    {
        if (!enabled) return;
        if (!mStarted) Start();
        value = !value;
    }
    public void Set(bool state) => Set(state, true);
    public void Set(bool state, bool notify)
    {
        if (!mStarted) { mIsActive = state; startsActive = state; if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f; return; }
        if (mIsActive == state) return;
        if (group != 0 && state)
            foreach (var t in list.ToArray())
                if (t != this && t != null && t.group == group) t.Set(false);
        mIsActive = state;
        // The alpha is set at once and instantTween is ignored. NGUI's UIToggle tweens
        // activeSprite's alpha unless instantTween is set.
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            var tog = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = tog; }
        }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public enum FillDirection { LeftToRight, RightToLeft, BottomToTop, TopToBottom }
    public static UIProgressBar current;
    public Transform thumb;
    public UIWidget foregroundWidget, backgroundWidget;
    public FillDirection fillDirection = FillDirection.LeftToRight;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    protected float mValue = 1f;

    public float value
    {
        get => numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue;
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            float before = this.value;
            mValue = v;
            if (before != this.value) { ForceUpdate(); Changed(); }
        }
    }
    public float alpha
    {
        get => foregroundWidget != null ? foregroundWidget.alpha : backgroundWidget != null ? backgroundWidget.alpha : 1f;
        set { if (foregroundWidget != null) foregroundWidget.alpha = value; if (backgroundWidget != null) backgroundWidget.alpha = value; }
    }
    protected void Changed()
    {
        if (current != null) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
    // Shows the value: a filled sprite gets it as fillAmount; thumb moves along the background.
    public virtual void ForceUpdate()
    {
        float v = value;
        // Only fillAmount is set on a filled sprite. NGUI's UIProgressBar also sets that sprite's
        // fill direction and invert from fillDirection. For a widget that is not a filled sprite,
        // NGUI sets its drawRegion rather than resizing it as this stub does.
        if (foregroundWidget is UIBasicSprite s && s.type == UIBasicSprite.Type.Filled) s.fillAmount = v;
        else if (foregroundWidget != null && backgroundWidget != null)
        {
            bool horiz = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
            if (horiz) foregroundWidget.width = Mathf.RoundToInt(backgroundWidget.width * v);
            else foregroundWidget.height = Mathf.RoundToInt(backgroundWidget.height * v);
        }
        if (thumb != null && backgroundWidget != null)
        {
            var c = backgroundWidget.localCorners;
            bool horiz = fillDirection == FillDirection.LeftToRight || fillDirection == FillDirection.RightToLeft;
            float f = fillDirection == FillDirection.RightToLeft || fillDirection == FillDirection.TopToBottom ? 1f - v : v;
            var p = horiz ? new Vector3(Mathf.Lerp(c[0].x, c[2].x, f), (c[0].y + c[2].y) * 0.5f) : new Vector3((c[0].x + c[2].x) * 0.5f, Mathf.Lerp(c[0].y, c[2].y, f));
            thumb.localPosition = NGUIMath.ToSpace(backgroundWidget.transform, thumb.parent, p);
        }
    }
    protected virtual void Start() { ForceUpdate(); }
}

public class UISlider : UIProgressBar
{
    public float sliderValue { get => value; set => this.value = value; }
}

public class UIInput : MonoBehaviour
{
    public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
    public enum InputType { Standard, AutoCorrect, Password }
    public delegate char OnValidate(string text, int charIndex, char addedChar);

    public static UIInput current, selection;
    public UILabel label;
    public Validation validation = Validation.None;
    public InputType inputType = InputType.Standard;
    public int characterLimit;
    public Color activeTextColor = Color.white;
    public Color caretColor = new Color(1f, 1f, 1f, 0.8f);
    public Color selectionColor = new Color(1f, 223f / 255f, 141f / 255f, 0.5f);
    public List<EventDelegate> onSubmit = new List<EventDelegate>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public OnValidate onValidate;
    // Modified NGUI: the key last typed, the name-length limit counted in bytes (wide characters count 2), and a change hook.
    public KeyCode currentKeyCode;
    public bool limitNameBytes;
    public Action m_TextChangeCallBack;

    string mValue = "";
    string mDefaultText = "";
    UITexture mCaret;

    UILabel Label => label != null ? label : (label = GetComponentInChildren<UILabel>());
    public string defaultText { get => mDefaultText; set { mDefaultText = value ?? ""; UpdateLabel(); } }
    public bool isSelected
    {
        get => selection == this;
        set { if (value) selection = this; else if (selection == this) selection = null; UpdateLabel(); }
    }
    public UITexture caret
    {
        get
        {
            if (mCaret == null && isSelected)
            {
                var go = NGUITools.AddChild(gameObject);
                go.name = "Input Caret";
                mCaret = go.AddComponent<UITexture>();
            }
            return mCaret;
        }
    }

    public string value
    {
        get => mValue;
        set
        {
            string v = Validate(value ?? "");
            if (v == mValue) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            var before = current;
            current = this;
            try
            {
                EventDelegate.Execute(onChange);
                m_TextChangeCallBack?.Invoke();
            }
            finally { current = before; }
        }
    }
    public void Submit()
    {
        var before = current;
        current = this;
        try { EventDelegate.Execute(onSubmit); }
        finally { current = before; }
    }
    public void RemoveFocus() => isSelected = false;

    string Validate(string text)
    {
        var sb = new StringBuilder();
        int bytes = 0;
        foreach (char ch in text)
        {
            char c = onValidate != null ? onValidate(sb.ToString(), sb.Length, ch) : Valid(sb, ch);
            if (c == 0) continue;
            if (characterLimit > 0)
            {
                int n = limitNameBytes ? (c < 128 ? 1 : 2) : 1;
                if (bytes + n > characterLimit) break;
                bytes += n;
            }
            sb.Append(c);
        }
        return sb.ToString();
    }
    char Valid(StringBuilder sb, char ch)
    {
        switch (validation)
        {
            case Validation.Integer: return char.IsDigit(ch) || (ch == '-' && sb.Length == 0) ? ch : (char)0;
            case Validation.Float: return char.IsDigit(ch) || (ch == '-' && sb.Length == 0) || (ch == '.' && sb.ToString().IndexOf('.') < 0) ? ch : (char)0;
            case Validation.Alphanumeric: return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
            case Validation.Username: return char.IsLetterOrDigit(ch) && ch < 128 ? char.ToLowerInvariant(ch) : (char)0;
            case Validation.Filename: return "/\\<>:|*\"?".IndexOf(ch) >= 0 ? (char)0 : ch;
            // This only filters characters. NGUI's Name validation also capitalises the first
            // letter of each word and lowercases the rest.
            case Validation.Name: return char.IsLetter(ch) || ch == ' ' || ch == '\'' ? ch : (char)0;
            default: return ch == '\n' && (Label == null || !Label.multiLine) ? (char)0 : ch;
        }
    }
    void UpdateLabel()
    {
        var l = Label;
        if (l == null) return;
        l.text = string.IsNullOrEmpty(mValue) && !isSelected ? mDefaultText
            : inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
    }
    protected virtual void Start() { if (string.IsNullOrEmpty(mDefaultText) && Label != null && string.IsNullOrEmpty(mValue)) mDefaultText = Label.text; }
    protected virtual void OnClick() { if (enabled) isSelected = true; }
}

public class UIPopupList : UIWidgetContainer
{
    public static UIPopupList current;
    public List<string> items = new List<string>();
    public List<object> itemData = new List<object>();
    public List<EventDelegate> onChange = new List<EventDelegate>();
    string mSelected;
    public string value
    {
        get => mSelected;
        set
        {
            if (mSelected == value) return;
            mSelected = value;
            var before = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = before; }
        }
    }
    public object data { get { int i = items.IndexOf(mSelected); return i >= 0 && i < itemData.Count ? itemData[i] : null; } }
    public void AddItem(string text) { items.Add(text); itemData.Add(null); }
    public void AddItem(string text, object data) { items.Add(text); itemData.Add(data); }
    public void Clear() { items.Clear(); itemData.Clear(); }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;
    UIScrollView Target => scrollView != null ? scrollView : (scrollView = NGUITools.FindInParents<UIScrollView>(transform));
    void OnPress(bool pressed) { var s = Target; if (s != null && s.enabled) s.Press(pressed); }
    void OnDrag(Vector2 delta) { var s = Target; if (s != null && s.enabled) s.Drag(delta); }
}
