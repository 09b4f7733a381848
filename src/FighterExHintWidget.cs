/*
 * Simple popup with a hint text, a picture and two buttons. The text, the image path and both
 * button actions are virtual, so subclasses can change them. By default the OK button opens the
 * recharge screen and closes the popup.
 */
using static DefRole;
using UnityEngine;

public class FighterExHintWidget : BaseViewWidgets 
{
    private FUILabel _hintLab;
    private FUIButton _okBtn;
    private FUIButton _closeBtn;
    private FUITexture _showTex;

    protected override void Awake()
    {
        base.Awake();
        Transform content = base.transform.Find("Content");
        _hintLab = find<FUILabel>(content, "Label");
        _showTex = find<FUITexture>(content, "Texture");
        _okBtn = find<FUIButton>(content, "okBtn");
        _closeBtn = find<FUIButton>(content, "closeBtn");
    }

    protected override void Start() 
    {
        base.Start();
        _okBtn.OnClickCallback = OnClickDoSome;
        _closeBtn.OnClickCallback = OnClickClose;
        InitView();
    }

    void InitView()
    {
        // Both getters are read once, in Start, so an override must be ready before the first
        // frame.
        _hintLab.text = GetHintStr();
        _showTex.load(GetShowRolePath());
    }

    /// <summary>
    /// 设置文本提示
    /// </summary>
    public virtual string GetHintStr()
    {
        // Default hint text, used when no subclass overrides it.
        return Lang.get("fighterExam_failSweep3");
    }

    /// <summary>
    /// 设置显示图
    /// </summary>
    public virtual string GetShowRolePath()
    {
        // Default image path, passed unchanged to FUITexture.load.
        return "Common/athena"; 
    }

    public virtual void OnClickClose(GameObject go)
    {
        Close();
    }

    public virtual void OnClickDoSome(GameObject go)
    {
        // Dispatches ReChargeShow with argument 0, then closes this popup.
        GlobalEvent.dispatch(eEventName.ReChargeShow, 0);
        Close();
    }
}
