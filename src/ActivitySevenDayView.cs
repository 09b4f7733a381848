/*
 * Drives a seven-day activity panel: seven day buttons on the right, a scrollable list of
 * activity-type tabs for the selected day, and a shared detail view showing the entries of the
 * selected type. Awake resolves widgets, picks the starting day, builds the day buttons and lights
 * their red points. Turning a day button on rebuilds the type tabs through InitActs, and turning a
 * type tab on loads that type into the detail view through ActChange. After a claim the detail
 * view calls back so both day and type red points are recomputed. mCurrentShowDay is the state
 * these steps share.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ActivitySevenDayView : BaseView 
{
    // 关闭按钮
    private FUIButton closeBtn;
    private Transform panel;

    /*7天按钮*/
    private List<FUIButton>mDayBtns;
    /*活动滚动*/
    private UIScrollView mScroll;
    /*活动tab*/
    private UIGrid mTabs;

    /*当前活动视图*/
    private ExchangeSevenView mExchangeSevenView;
    private Transform ExchangeSevenView;

    // 当前第几天
    private int mCurrentShowDay;
    private GameObject Menu;
    /// <summary>
    /// Set once a type tab in the current rebuild has been given the default selection; InitActs
    /// clears it so each rebuild picks one starting tab.
    /// </summary>
    private bool isSetDefaultShow = false;
    protected override void Awake()
    {
        base.Awake();
        mDayBtns =new List<FUIButton>();
        mScroll = Utils.FindObj<UIScrollView>(transform, "Content/act/Scroll");
        mTabs = Utils.FindObj<UIGrid>(transform, "Content/act/Scroll/Tabs");
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/Right/Close");
        panel = Utils.FindObj<Transform>(transform, "Content/Panel");
        var back = Utils.FindObj<FUITexture>(transform, "Content/back");
        back.load("BgTexture/tex_0");
        // A template transform from ViewInfo.TransfDic; it is instantiated under panel the first
        // time a type tab is selected in ActChange.
        ExchangeSevenView= ViewInfo.TransfDic["ExchangeSevenView"];
        Menu = Utils.FindObj<Transform>(transform, "Content/Template/MenuItem").gameObject;
        SetManuallyFinish();
        var uiPanel = gameObject.GetComponent<UIPanel>();
        // The panel starts invisible here and Start sets its alpha to 1, so the view only appears
        // at that point.
        if (uiPanel)
            uiPanel.AlphaVisible = false;
        // 获取当前可以领取奖励的天数 第一个可以显示的活动，
        mCurrentShowDay = GetCanGetAwardDay();
        // LoadTabs reads mCurrentShowDay to choose which day toggle starts active, so it must run
        // after GetCanGetAwardDay.
        LoadTabs();
        //刷新领奖状态
        CheckDayBtnRedPoint();
    }

    protected override void Start()
    {
        base.Start();
        // With an AsyncCombiner the reveal waits for its completion callback; without one the
        // panel is shown at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(delegate ()
            {
                UIPanel mPanel = gameObject.GetComponent<UIPanel>();
                mPanel.alpha = 1;
            });
        }
        else {
            UIPanel mPanel = gameObject.GetComponent<UIPanel>();
            mPanel.alpha = 1;
        }
        closeBtn.OnClickCallback = (g) => { CloseAndDispatchFullView();};
    }
    //加载Tab
    void LoadTabs()
    {
        // Day buttons are found by the names 1 to 7, and OnTabChange and CheckDayBtnRedPoint parse
        // those names back into day numbers.
        for (int i = 1; i <= 7; i++)
        {
            var mDayBtn = find<FUIButton>(transform, "Content/Right/Tabs/" + i);
            var toggle = mDayBtn.GetComponent<UIToggle>();
            // A closed day gets its toggle disabled, its tween stopped and its colours greyed; a
            // click on it only shows a not-started tip instead of switching days.
            if (!ActivitySevenDayModel.inst.OnIsActivityOpen(i))
            {
                if (null != toggle)
                {
                    toggle.enabled = false;
                    toggle.startsActive = false;
                }
                var tween = mDayBtn.GetComponent<FUIToggleTween>();
                tween.Disable();
                var mno = find<UISprite>(mDayBtn.transform, "no");
                mDayBtn.hover = mDayBtn.pressed = Color.gray;
                mno.color = new Color(0, 0, 0);
                var lab = mDayBtn.transform.Find("lab").GetComponent<FUILabel>(); ;
                lab.color = new Color(217/255.0f, 217 / 255.0f, 217 / 255.0f);
                lab.effectColor = new Color(44 / 255.0f, 44 / 255.0f, 44 / 255.0f);
                mDayBtn.OnClickCallback = new CallBack<GameObject>(OnClickTab);
            }
            else
            {
                if (null != toggle)
                {
                    // Open days register OnTabChange, and only the day chosen in Awake starts
                    // active.
                    if (i == mCurrentShowDay)
                        toggle.startsActive = true;
                    else
                        toggle.startsActive = false;
                    EventDelegate.Add(toggle.onChange, OnTabChange);
                }
            }
            // Every day button is kept, open or closed, so CheckDayBtnRedPoint walks all seven.
            mDayBtns.Add(mDayBtn);
        }
    }
    public void Finish()
    {
        base.Finish();
    }
    /// <summary>
    /// go.name is the day number and is passed into the localized tip.
    /// </summary>
    void OnClickTab(GameObject go)
    {
        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("activityNoBegin", go.name), Vector3.zero);
    }
    void OnTabChange()
    {
        var btn = UIToggle.current;
        // onChange also fires when a toggle turns off; only the toggle turning on is handled.
        if (btn.value)
        {
            // mCurrentShowDay is updated before the open check, and ActChange and
            // CheckTypeRedPoint read it.
            mCurrentShowDay = Utils.StrToInt(btn.name);
            if (ActivitySevenDayModel.inst.OnIsActivityOpen(mCurrentShowDay))
            {
                InitActs(Utils.StrToInt(btn.name));
                CheckTypeRedPoint();
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_79"), Vector3.zero);
            }
        }
    }
    protected override void OnShow()
    {
        base.OnShow();
        // Type red points are recomputed each time the view is shown again.
        CheckTypeRedPoint();
    }
    // 可以领奖励的天数
    int GetCanGetAwardDay() {
        // Scans days 1 to 7 in order and returns the first open day that has a claimable award;
        // e.g. if days 2 and 3 both have awards, day 2 is returned. Falls back to day 1 when none
        // qualifies, even if day 1 is closed.
        for (int i = 1; i <= 7; i++)
        {
            if (ActivitySevenDayModel.inst.OnIsActivityOpen(i))
            {
                var hasAward= ActivitySevenDayModel.inst.CheckHasAwardByDay(i);
                if (hasAward)
                {
                    return i;
                }
            }
          
        }
        //否则默认显示第一天
        return 1;
    }
    #region 活动加载
    /// <summary>
    /// 初始化一天内的活动tabs
    /// </summary>
    /// <param name="day"></param>
    private void InitActs(int day)
    {
        // Reset so the first tab marked as default in this rebuild becomes the starting selection.
        isSetDefaultShow = false;
        List<ActivitySevenDayTypeConfig> datas = ActivitySevenDayModel.inst.GetActivitySevenDayDataByDay(day);
        CommonInitListItem(day,mTabs.transform, datas, LoadSigleAct);
        //reposition
        mTabs.repositionNow = true;
        mScroll.ResetPosition();
    }
    /// <summary>
    /// Reuses the grid's existing children before creating copies of the Menu template. With 5
    /// children and 3 configs, children 0 to 2 are filled and 3 to 4 are renamed "null" and hidden.
    /// With 2 children and 4 configs, both are reused and two copies are added. The default tab is
    /// the first one, or the tab whose type matches when IsLoadAwardShow found a claimable type.
    /// </summary>
    public void CommonInitListItem(int day,Transform gridOrTable, List<ActivitySevenDayTypeConfig> datas, CallBack<ActivitySevenDayTypeConfig, Transform, bool> call)
    {
        string actType=string.Empty;
        bool isLoadOwn = IsLoadAwardShow(day, out actType); //默认选择设置
        var childCount = gridOrTable.childCount;
        //简单粗暴的更新状态
        if (childCount >= datas.Count)
        {
            for (int i = 0; i < childCount; i++)
            {
                var child = gridOrTable.GetChild(i);
                if (i < datas.Count)
                {
                    if (!child.gameObject.activeSelf)
                        child.gameObject.SetActive(true);
                    bool isDefaultSelect = i == 0;
                    if (isLoadOwn) //如果是有可领取的 则为true ，否则则为第一个 
                        isDefaultSelect = actType.Equals(datas[i].type);
                    call(datas[i], child, isDefaultSelect);
                }
                else
                {
                    // Leftover children are hidden rather than destroyed, so a later rebuild with
                    // more types can reuse them.
                    child.name = "null";
                    child.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (i < childCount)
                {
                    var child = gridOrTable.GetChild(i);
                    if (!child.gameObject.activeSelf)
                        child.gameObject.SetActive(true);
                    bool isDefaultSelect = i == 0;
                    if (isLoadOwn) //如果是有可领取的 则为true ，否则则为第一个 
                        isDefaultSelect = actType.Equals(datas[i].type);
                    call(datas[i], child, isDefaultSelect);
                }
                else
                {
                    var obj = NGUITools.AddChild(gridOrTable.gameObject, Menu);
                    obj.SetActive(true);
                    bool isDefaultSelect = i == 0;
                    if (isLoadOwn) //如果是有可领取的 则为true ，否则则为第一个 
                        isDefaultSelect = actType.Equals(datas[i].type);
                    call(datas[i], obj.transform, isDefaultSelect);
                }
            }
        }

    }
    private void LoadSigleAct(ActivitySevenDayTypeConfig act/*活动配置*/, Transform menu, bool defaultShow)
    {
        // The tab's name becomes the activity type, which ActChange and CheckTypeRedPoint read
        // back as the lookup key.
        menu.name = act.type;
        menu.gameObject.SetActive(true);
        var label = menu.transform.Find("Name").GetComponent<FUILabel>();
        label.text = act.headStr;
        menu.GetComponent<FUITexture>().load(act.headIcon);
        var pointGo = menu.transform.Find("redPoint").gameObject;
        pointGo.SetActive(false);
        var activeTipLabel = menu.transform.Find("Hot/Label").GetComponent<FUILabel>();
        activeTipLabel.text = act.iconTip;
        var toggle = menu.GetComponent<UIToggle>();
        var activeSpr = toggle.activeSprite;
        var btnGroup = toggle.group;
        if (toggle)
            toggle.onChange.Clear();
        // The old toggle is destroyed and a fresh one added with the same group and active sprite,
        // so handlers and state from the previous day are not carried over.
        GameObject.Destroy(toggle);
        toggle = menu.gameObject.AddComponent<UIToggle>();
        toggle.group = btnGroup;
        toggle.activeSprite = activeSpr;
        // defaultShow only sets startsActive until one tab in this rebuild has claimed the
        // default.
        if (!isSetDefaultShow)
        {
            isSetDefaultShow = defaultShow;
            toggle.startsActive = defaultShow;
        }
        EventDelegate.Add(toggle.onChange, ActChange);
    }
    /// <summary>
    /// 判断某天是否有自己可以展示的活动 ，选中这些活动， 优先显示第一个可领取的奖励
    /// </summary>
    /// <param name="day"></param>
    /// <returns></returns>
    bool IsLoadAwardShow(int day, out string actType)
    {
        actType = string.Empty;
        // The first configured activity of the day with a claimable award wins; with none, actType
        // stays empty and false is returned.
        for (int i = 0; i < ActivitySevenDayModel.inst.GetActivitySevenDayDataByDay(day).Count; i++)
        {
            var act = ActivitySevenDayModel.inst.GetActivitySevenDayDataByDay(day)[i];
            var hasAward = ActivitySevenDayModel.inst.CheckHasAwardByTypeAndDay(act.type, day);
            if (hasAward)
            {
                actType = act.type;
                return true;
            }
        }
        return false;
    }
    void ActChange()
    {
        var btn = UIToggle.current;
        if (btn.value)
        {
            // The tab name is the type key set in LoadSigleAct.
            var type = btn.name.Trim();
            // The detail view is created the first time a type is selected and reused afterwards;
            // its redPointCheck refreshes both red point sets after a claim.
            if (mExchangeSevenView == null)
            {
                mExchangeSevenView = GetWidgets<ExchangeSevenView>(ExchangeSevenView, panel);
                mExchangeSevenView.redPointCheck = OnGetAwardCallBack;
            }
            var datas = ActivitySevenDayModel.inst.GetActivitySevenDayDataByType(type,mCurrentShowDay);
            var conf = Config.get<ActivitySevenDayTypeConfig>(type);
            mExchangeSevenView.Load(datas,conf,mCurrentShowDay);
        }
    }
    // 检查天数的红点
    public void CheckDayBtnRedPoint()
    {
        for (int i = 0; i < mDayBtns.Count; i++)
        {
            var isCanGetAward = false;
            // A day's name is parsed back into its number; closed days always hide the red point.
            if (ActivitySevenDayModel.inst.OnIsActivityOpen( int.Parse(mDayBtns[i].name)))
            {
                isCanGetAward = ActivitySevenDayModel.inst.CheckHasAwardByDay(int.Parse(mDayBtns[i].name));
            }
       

            mDayBtns[i].transform.Find("point").gameObject.SetActive(isCanGetAward);
        }
    }
    /// <summary>
    /// 刷新领奖状态
    /// </summary>
    private void OnGetAwardCallBack()
    {
        CheckDayBtnRedPoint();
        CheckTypeRedPoint(); //刷新红点
    }
    // 刷新 活动类型的领奖红点
    private void CheckTypeRedPoint() {
        // Each tab's name is its type, checked against the current day; GetComponentsInChildren
        // skips inactive tabs.
        var temps= mTabs.GetComponentsInChildren<FUIButton>();
        for (int i = 0; i < temps.Length; i++)
        {
            temps[i].transform.Find("redPoint").gameObject.SetActive(ActivitySevenDayModel.inst.CheckHasAwardByTypeAndDay(temps[i].name,mCurrentShowDay ));
        }
    }
    #endregion

}
