/*
 * Plays rolling notices one at a time in a clipped panel. nexttip prefers GM tips, then SYSTEM
 * tips, then a random TEACH tip, and does nothing while a tip is playing or the view is disabled.
 * Each tip is a RollingTip that calls BeforeNexttip once it stops scrolling, which clears IsPlay.
 * It later calls nexttip, which keeps the cycle going.
 */
using System;
using UnityEngine;

/// <summary>
/// 滚动通知条
/// </summary>
public class RollingTipsView : BaseView
{
    public bool IsPlay = false;
    public int type;
    public string sID;

    FUILabel messege; 
    UIPanel ClipQpanel;
    Vector2 ClipQpanelSize;      // 文本框宽度 
    Transform content;
    bool ViewEnable = true;

    System.Random random = new System.Random();

    protected override void Awake()
    {
        base.Awake();
        messege = Utils.FindObj<FUILabel>(this.transform, "Qpanel/Content/RollingTipsLabel");
        content = this.transform.Find("Qpanel/Content");
        ClipQpanel = Utils.FindObj<UIPanel>(this.transform, "Qpanel");
        CloseAllViewButMe = true;
        content.gameObject.SetActive(false);
    }
    protected override void OnShow()
    {
        base.OnShow();
        // The panel width is read here, before SetEnable starts a tip, because ShowTip passes it
        // on as the scroll width.
        ClipQpanelSize = ClipQpanel.GetViewSize();
        SetEnable(true);
    }
     RollingTip getItem()
     {
         // Each notice is a new widget made from the label in the prefab, then moved under the
         // content node.
         RollingTip rt =  GetWidgets<RollingTip>(messege.transform);
         Utils.setParent(rt.transform, content, true);
         rt.gameObject.SetActive(true);
         return rt;
     }

    void ShowTip(RollingTipData _data)
    {
        IsPlay = true;
        MainUIView _view = Facade.getModuleView<MainUIController, MainUIView>();
        // If the main UI view is missing or inactive, the content is scaled to zero, so the tip
        // plays but cannot be seen.
        IsShowTips(_view != null && _view.gameObject.activeSelf);
        content.gameObject.SetActive(IsPlay);
        // TEACH tips are red and all others are white. BeforeNexttip runs when the tip finishes
        // scrolling, and nexttip runs when the tip is disposed.
        getItem().Init(_data.tipstr, _data.type == RollingTipsModel.TEACH ? Color.red : Color.white, (int)ClipQpanelSize.x, Vector3.zero ,new CallBack(BeforeNexttip), new CallBack(nexttip)); 
        // Removes the first entry of that type from the model once the widget has been created.
        RollingTipsModel.inst.Removefirst(_data.type);
    }

    public override void OnViewVisible(bool _io)
    {
        base.OnViewVisible(_io);
        if (_io)
            SetEnable(true);
        else
            SetEnable(false);
    }


    /// <summary>
    /// Enabling starts a tip if none is playing. Disabling only stops new tips from starting and
    /// does not interrupt the current one.
    /// </summary>
    public void SetEnable(bool _io)
    {
        ViewEnable = _io;
        nexttip();
    }

    void BeforeNexttip()
    {
        IsPlay = false;
        content.gameObject.SetActive(IsPlay);
    }

    public void nexttip()
    {
        RollingTipData _tip = null;
        if (!IsPlay)
        {
            if (ViewEnable)
            {
                BetterList<RollingTipData> GMList = RollingTipsModel.inst.GetTips(RollingTipsModel.GM);
                BetterList<RollingTipData> SystemList = RollingTipsModel.inst.GetTips(RollingTipsModel.SYSTEM);
                BetterList<RollingTipData> TeachList = RollingTipsModel.inst.GetTips(RollingTipsModel.TEACH);
                if (GMList != null && GMList.size > 0)
                {
                    _tip = GMList[0];
                    ShowTip(_tip);
                }
                else if (SystemList != null && SystemList.size > 0)
                {
                    _tip = SystemList[0];
                    ShowTip(_tip);
                }
                else if (TeachList != null && TeachList.size > 0)
                {
                    // Random.Next excludes its upper bound, so any index from 0 to size-1 can be
                    // picked.
                    _tip = TeachList[random.Next(0, TeachList.size)];
                    ShowTip(_tip);
                }
            }
        }
    }
    
    /// <summary>
    /// 是否显示滚动公告，如果有弹窗开启需要隐藏，提升面板优先度
    /// </summary>
    /// <param name="isShow"></param>
    public void IsShowTips(bool isShow)
    {
        content.localScale = isShow ? Vector3.one : Vector3.zero;
    }
}
