/*
 * A popup that shows a localized tip and closes either on its button or when the timer set in Load
 * fires, whichever comes first.
 */
using UnityEngine;
public class EvoMaxSucessView : BaseViewWidgets
{
    private FUITexture uTitle;
    private FUILabel uTips;
    private FUIButton uOk;

    //当界面关闭时调用,不是延迟1秒倒计时功能
    CallBack uCloseCall;

    public override void Init()
    {
        base.Init();
        uTips = find<FUILabel>(transform, "Content/Tips");
        uOk = find<FUIButton>(transform, "Content/Btn");
    }

    protected override void Start()
    {
        base.Start();
        uOk.OnClickCallback = (obj) =>
        {
            CloseView();
        };
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        //不过1秒被强关就执行__一般情况下不被执行
        SetTimeout.remove(CloseView);
    }

    protected override void OnShow()
    {
        base.OnShow();
        uTips.setText(Lang.get("ScriptLang_399"));
    }

    public void Load(CallBack closeCall)
    {
        uCloseCall = closeCall;
        //打开1秒过后就关掉__但是手动触摸缺可关掉界面
        SetTimeout.add(1, CloseView);
    }

    /// <summary>
    /// The callback is cleared after its first call, so when both the button and the timer close
    /// the view, only the first one runs it.
    /// </summary>
    private void CloseView()
    {
        Close();
        if (uCloseCall != null)
        {
            uCloseCall();
            uCloseCall = null;
        }
    }
}
