/*
 * Hub window for the regression activities. It builds a left menu with one tab per activity from
 * the model's ordered list, and selecting a tab clears the content panel and loads the widget
 * matching its TypeKey. Awake hides the panel's alpha, and Start restores it and releases the UI
 * lock, either when the base AsyncCombiner completes or at once. Refresh events update tab red
 * points, and time-over events rebuild the tabs. Update closes the window once the model's running
 * time has elapsed, and child widgets open the reward-selection widget through
 * OpenSelectRewardView.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RegressionView : BaseView
{
    private FUIButton closeBtn;
    private UIScrollView svTabs;
    private UIGrid tabs;
    private Transform panel;
    private GameObject Menu;

    private Transform mLastSelectBtn;
    private string CurrentType;

    protected override void Awake()
    {
        base.Awake();
        Utils.FindObj<FUITexture>(transform, "Content/bg").load("BgTexture/tex_0");
        Utils.FindObj<FUITexture>(transform, "Content/act/menu/bg").load("Activity/bg_left");
        svTabs = Utils.FindObj<UIScrollView>(transform, "Content/act/menu/Scroll");
        tabs = Utils.FindObj<UIGrid>(transform, "Content/act/menu/Scroll/Tabs");
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/act/Close");
        panel = Utils.FindObj<Transform>(transform, "Content/Panel");
        Menu = Utils.FindObj<Transform>(transform, "Content/Template/MenuItem").gameObject;
        // Finishing is signalled by hand: ShowActivity calls Finish once the selected widget is
        // set up.
        SetManuallyFinish();

        UIPanel uiPanel = gameObject.GetComponent<UIPanel>();
        if (uiPanel)
            uiPanel.AlphaVisible = false;
        CloseCallBack = OnCloseClick;
    }
    protected override void Start()
    {
        // With a combiner, visibility and the UI unlock wait for its completion call; otherwise
        // both happen immediately.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel panel = gameObject.GetComponent<UIPanel>();
                panel.alpha = 1;
                BaseView.LockUI(this + " -> Start", false, "");
            });
        }
        else
        {
            UIPanel panel = gameObject.GetComponent<UIPanel>();
            panel.alpha = 1;
            BaseView.LockUI(this + " -> Start", false, "");
        }
        base.Start();

        closeBtn.OnClickCallback = OnCloseClick;
        // This listener is added through GlobalEvent.add and removed in OnClose, while the
        // time-over listener is registered through AddEventListenerTarget.
        GlobalEvent.add(eEventName.RegressionActRefresh, ActivityRefreshHandler);
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionTimeOverRefresh, ActivityServerUpdateHandler);
    }

    protected override void OnClose()
    {
        base.OnClose();
        GlobalEvent.remove(eEventName.RegressionActRefresh, ActivityRefreshHandler);
    }

    void ActivityRefreshHandler(params object[] args)
    {
        for (var i = 0; i < tabs.GetChildList().Count; i++)
        {
            // Tabs are named by TypeKey in LoadSigleAct, so the trimmed name is the model key.
            Transform go = tabs.GetChildList()[i];
            string name = go.name.Trim();
            RegressionData data = RegressionModel.inst.RegressionDatas[name];
            go.Find("Content/redPoint").gameObject.SetActive(data.IsGet);
        }
    }

    void ActivityServerUpdateHandler(params object[] args)
    {
        // Rebuilding clears the old tabs first, since InitActs only appends new ones.
        Utils.clearChild(tabs.transform);
        RegressionModel.inst.RefreshRegressionDataGet();
        InitActs();
    }

    protected override void OnShow()
    {
        base.OnShow();
        RegressionModel.inst.RefreshRegressionDataGet();
        InitActs();
    }

    protected override void Update()
    {
        base.Update();
        if (RegressionModel.inst.ActOpenOrNot)
        {
            // The window closes when now reaches StartTime + RunningTime: a start of 1000 and
            // running time of 600 closes it at 1600. Clearing the flag afterwards stops repeated
            // closes.
            if (STime.getNowUnixTime() >= RegressionModel.inst.StartTime + RegressionModel.inst.RunningTime)
            {
                CloseAndDispatchFullView();
                RegressionModel.inst.ActOpenOrNot = false;
            }
        }
    }

    void OnCloseClick(GameObject go)
    {
        CloseAndDispatchFullView();
    }

    List<RegressionData> FilterVisibleArr()
    {
        // The list keeps the enumeration order of the model's ordered dictionary, which sets the
        // tab order.
        Dictionary<string, RegressionData> dicRegress = RegressionModel.inst.OrderRegressionActList();
        RegressionData[] regressionActs = new RegressionData[dicRegress.Count];
        dicRegress.Values.CopyTo(regressionActs, 0);

        List<RegressionData> list = new List<RegressionData>();
        for (int i = 0; i < regressionActs.Length; i++)
        {
            list.Add(regressionActs[i]);
        }

        return list;
    }

    void InitActs()
    {
        // The requested tab comes from the model's RebackShowType, and a first show argument
        // overrides it.
        string actId = RegressionModel.inst.RebackShowType;
        if (ShowArgs.Length != 0)
        {
            actId = ShowArgs[0].ToString();
        }

        List<RegressionData> list = FilterVisibleArr();

        string moveToActName = string.Empty;
        for (int i = 0; i < list.Count; i++)
        {
            var reg = list[i];
            if (!string.IsNullOrEmpty(actId))
            {//如果指定 活动页签  selectId ！= “” 则显示相应的活动
                // Only a requested tab at index 3 or later is recorded for scrolling; tabs 0–2 are
                // selected without moving the menu.
                if (actId.Equals(reg.TypeKey) && i > 2)
                {
                    moveToActName = reg.TypeKey;
                }
                LoadSigleAct(reg, actId.Equals(reg.TypeKey));
            }
            else
            {
                // With no requested tab, the first tab is selected.
                LoadSigleAct(reg, i == 0);
            }
        }
        tabs.repositionNow = true;

        StartCoroutine(WaitActivityCenter(moveToActName));
    }

    IEnumerator WaitActivityCenter(string id)
    {
        if (string.IsNullOrEmpty(id))
            yield break;
        // Yielding a plain value waits one frame, giving the tab grid a chance to reposition
        // before positions are read.
        yield return 5;
        Transform actMenu = tabs.transform.Find(id);
        Transform cenTrans = GetCenterTransform(actMenu);
        if (cenTrans)
        {
            CenterOnTransform(cenTrans);
            // Simulates a click on the requested tab after the menu has been scrolled.
            actMenu.SendMessage("OnClick");
        }
    }
    Transform GetCenterTransform(Transform trans)
    {
        List<Transform> childlist = tabs.GetChildList();
        int index = childlist.IndexOf(trans);
        int count = childlist.Count;
        // Near the end of a long menu the scroll target is clamped: with 10 tabs and index 8,
        // childlist[6] is centered instead. Index 3 or menus of 7 or fewer tabs use the tab
        // itself.
        if (index >= 4 && count > 7)
        {
            if (index >= count - 4)
                return childlist[count - 4];
        }
        return trans;
    }

    void CenterOnTransform(Transform trans)
    {
        // The negated panel-local position of the tab is the panel offset that brings it to the
        // panel origin. Axes the scroll view cannot move keep their current value.
        Vector3 target = -svTabs.panel.cachedTransform.InverseTransformPoint(trans.position);
        if (!svTabs.canMoveHorizontally) target.x = svTabs.panel.cachedTransform.localPosition.x;
        if (!svTabs.canMoveVertically) target.y = svTabs.panel.cachedTransform.localPosition.y;
        SpringPanel.Begin(svTabs.panel.cachedGameObject, target, 6f);
    }

    void LoadSigleAct(RegressionData regressionAct, bool defaultShow)
    {
        GameObject go = NGUITools.AddChild(tabs.gameObject, Menu);
        go.name = regressionAct.TypeKey;
        go.SetActive(true);
        go.GetComponentInChildren<FUILabel>().setText(regressionAct.Name);
        FUITexture icon = go.transform.Find("Content/icon").GetComponent<FUITexture>();
        icon.load(regressionAct.IconPath, () =>
        {
            if (null == this)
                return;
            icon.MakePixelPerfect();
            // The icon is scaled to height 60 with its aspect ratio kept: 120×80 becomes 90×60.
            float fv = 1f * icon.width / icon.height * 60;
            icon.height = 60;
            icon.width = (int)fv;
        });
        go.transform.Find("Content/redPoint").gameObject.SetActive(regressionAct.IsGet);

        if (!string.IsNullOrEmpty(regressionAct.IconTipPath))
            go.transform.Find("Content/tipIcon").GetComponent<FUITexture>().load(regressionAct.IconTipPath);
        go.transform.Find("Content/normal").gameObject.SetActive(true);
        go.transform.Find("Content/Select").gameObject.SetActive(false);
        FUIButton btn = go.GetComponent<FUIButton>();
        btn.OnClickCallback = OnActivityClick;
        if (defaultShow)
            OnActivityClick(btn.gameObject);
    }

    void OnActivityClick(GameObject go)
    {
        // Clicking the selected tab again does nothing, so the panel is not cleared and reloaded.
        if (mLastSelectBtn != null && mLastSelectBtn == go.transform)
            return;
        ChangeBtnState(go.transform);
        // The previous activity widget is removed before the new one is added under panel.
        Utils.clearChild(panel);
        CurrentType = go.name.Trim();
        ShowActivity(CurrentType);
    }

    void ChangeBtnState(Transform btn)
    {
        if (mLastSelectBtn != null && mLastSelectBtn == btn)
            return;
        btn.Find("Content/normal").gameObject.SetActive(false);
        btn.Find("Content/Select").gameObject.SetActive(true);
        Transform itemTrans = btn.Find("Content");
        // The selected tab's content shifts right and its label takes the selected colors, while
        // the previous tab below is moved back to x 0 with the normal colors.
        itemTrans.localPosition = new Vector3(18.69f, itemTrans.localPosition.y);
        FUILabel name = btn.Find("Content/Name").GetComponent<FUILabel>();
        name.color = new Color(1, 1, 1);
        name.effectColor = new Color(93f / 255, 11f / 255, 12f / 255);
        if (mLastSelectBtn != null)
        {
            mLastSelectBtn.Find("Content/normal").gameObject.SetActive(true);
            mLastSelectBtn.Find("Content/Select").gameObject.SetActive(false);
            itemTrans = mLastSelectBtn.Find("Content");
            itemTrans.localPosition = new Vector3(0, itemTrans.localPosition.y);
            name = mLastSelectBtn.Find("Content/Name").GetComponent<FUILabel>();
            name.color = new Color(225f / 255, 251f / 255, 1);
            name.effectColor = new Color(0, 49f / 255, 59f / 255);
        }
        mLastSelectBtn = btn;
    }

    public new void Finish()
    {

        base.Finish();
    }

    void ShowActivity(string type)
    {
        // The tab name is looked up in the model, and the switch runs on its TypeKey. An unmatched
        // type loads no widget and never calls Finish.
        RegressionData regressionAct = RegressionModel.inst.RegressionDatas[type];

        switch (regressionAct.TypeKey)
        {
            case "preferential":
                // The first two widgets come from a template in ViewInfo and Finish runs right
                // after. The rest load by path, with Finish called in their callbacks.
                RegressionPreferential preferential = GetWidgets<RegressionPreferential>(ViewInfo.DicGet("RegreWidget"), panel);
                preferential.Load(regressionAct);
                Finish();
                break;
            case "day_gift":
                RegressionLoginAwardView mLoginView = GetWidgets<RegressionLoginAwardView>(ViewInfo.DicGet("RegreWidget"), panel);
                mLoginView.Load(regressionAct);
                Finish();
                break;
            case "Privilege":
                GetWidgets<RegressionPrivilegeView>("ActivityView/ActivityNoticeView", (view) =>
                {
                    // Finish is called even when the widget fails to load.
                    if (view)
                    {
                        view.Load(regressionAct);
                    }
                    Finish();
                }, panel, false);
                break;
            case "active_day_cash":
                GetWidgets<RegressionEveryChargeWidget>("ActivityView/EveryDayRechargeView",(view)=> {
                    view.InitActivityData(regressionAct);
                    Finish();
                }, panel, false);
                break;
            case "active_total_cash":
                GetWidgets<RegressionTotalCashView>("ActivityView/TotalCashView",(view)=> {
                    view.Load(regressionAct);
                    Finish();
                }, panel, false);
                break;
            case "active_seven_day_discount":
                GetWidgets<RegressionSevenDayActView>("ActivityView/DiscountSevenDayActView", (view) =>
                {
                    view.Load(regressionAct);
                    Finish();
                }, panel, false);
                break;
        }
    }

    /// <summary>
    /// Called by child widgets such as RegressionTotalCashView.Get. It loads the selection widget
    /// into the content panel and forwards both callbacks to it.
    /// </summary>
    public void OpenSelectRewardView(string ActType, int sid, int selectCount, List<AwardData> fix, List<AwardData> select, CallBack getCall, CallBack backCall = null)
    {
        GetWidgets<RegressionSelectRewardWidget>("ActivityView/SelectRewardWidget", (view) =>
        {
            view.InitView(ActType, sid, selectCount, fix, select, getCall, backCall);
        }, panel, false);
    }
}
