/*
 * Builds and runs the activity screen: it makes one tab per visible activity from ActivityModel,
 * selects one, and loads the matching sub-view into a content panel. Awake caches scene objects,
 * Start registers three global events, and OnShow builds the tabs. OnClose removes those events
 * again. Each tab's GameObject is named with its activity id, and every handler parses that name
 * back to look the activity up in activityHash. mLastSelectBtn holds the selected tab so repeated
 * clicks are ignored and the old tab's look can be restored. LoadPath keeps the last sub-view path
 * so its entry in the shared load cache can be emptied before the next load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActivityView : BaseView
{
    private FUIButton closeBtn;
	private UIScrollView svTabs;
	/// <summary>
	/// Grid that holds the tab clones; its children are named by activity id, and ChangeMenuStage,
	/// ActivityRefreshHandler and the centring code all find tabs through those names.
	/// </summary>
	private UIGrid tabs;
	/// <summary>
	/// Container for the selected activity's sub-view; OnActivityClick empties it before each new
	/// load.
	/// </summary>
	private Transform panel;
	/// <summary>
	/// Hidden template cloned by LoadSigleAct for every tab.
	/// </summary>
	private GameObject Menu;
	/// <summary>
	/// Tab currently drawn as selected, or null before the first selection.
	/// </summary>
	private Transform mLastSelectBtn;
    /// <summary>
    /// Id of the activity whose sub-view was last requested; it stays 0 until a tab is selected.
    /// </summary>
    private int CurrentId;

	protected override void Awake()
	{
		base.Awake ();
		// Loads both background textures and caches the controls, so Start and the handlers can
		// use the fields without searching again.
		Utils.FindObj<FUITexture>(transform, "Content/bg").load("BgTexture/tex_0");
		Utils.FindObj<FUITexture>(transform, "Content/act/menu/bg").load("Activity/bg_left");
		svTabs = Utils.FindObj<UIScrollView> (transform, "Content/act/menu/Scroll");
		tabs = Utils.FindObj<UIGrid> (transform, "Content/act/menu/Scroll/Tabs");
        closeBtn = Utils.FindObj<FUIButton>(transform, "Content/act/Close");
		panel = Utils.FindObj<Transform> (transform, "Content/Panel");
        Menu = Utils.FindObj<Transform>(transform, "Content/Template/MenuItem").gameObject;
        SetManuallyFinish();
        UIPanel pannel = gameObject.GetComponent<UIPanel>();
        if (pannel) pannel.AlphaVisible = false;
        // Points the base's close callback at the same handler as the close button, so both ways
        // of closing clear RebackShowId.
        CloseCallBack = OnCloseClick;
	}

    protected override void Start()
	{
        // With an AsyncCombiner present, the panel becomes opaque and the UI unlocks only when its
        // completion call runs; without one, both happen at once.
        if (AsyncCombiner != null)
        {
            AsyncCombiner.AddCompletionCall(() =>
            {
                UIPanel pannel3 = gameObject.GetComponent<UIPanel>();
                pannel3.alpha = 1;
                LockUI(false);
            });
        }
        else
        {
            UIPanel pannel4 = gameObject.GetComponent<UIPanel>();
            pannel4.alpha = 1;
            LockUI(false);
        }
		base.Start ();

        closeBtn.OnClickCallback = OnCloseClick;
		// These three listeners live from Start until OnClose removes them, so handlers never run
		// against a closed view.
		GlobalEvent.add (eEventName.ActivityRefresh, ActivityRefreshHandler,false);//红点
		GlobalEvent.add (eEventName.ActivityServerUpdate, ActivityServerUpdateHandler, false);//数据
		GlobalEvent.add (eEventName.ActivityChoose, ActivityChooseHandler, false);//选择活动
	}

	void OnCloseClick(GameObject go)
	{
        // InitActs falls back to RebackShowId when no show argument is given; clearing it makes
        // the next open use the default selection instead of reopening the last remembered
        // activity.
        ActivityModel.inst.RebackShowId = string.Empty;
        CloseAndDispatchFullView();
    }

	protected override void OnClose ()
	{
		base.OnClose ();
		GlobalEvent.remove (eEventName.ActivityRefresh, ActivityRefreshHandler);
		GlobalEvent.remove (eEventName.ActivityServerUpdate, ActivityServerUpdateHandler);
        GlobalEvent.remove(eEventName.ActivityChoose, ActivityChooseHandler);
        // Recomputes the red-point data once more after the listeners are gone.
        ActivityModel.inst.RefreshActivityDataGet(false);//红点

	}

	/// <summary>
	/// Sets each tab's red point from its activity's isGet. The id comes from the tab name, so the
	/// loop depends on tab names matching activityHash keys.
	/// </summary>
	void ActivityRefreshHandler(params object[] args)
	{
        for (int i = 0; i < tabs.GetChildList().Count; i++)
        {
            Transform t = tabs.GetChildList()[i];
            string name = t.name.Trim();
            ActivityData data = ActivityModel.inst.activityHash[Utils.StrToInt(name)];
            t.Find("Content/redPoint").gameObject.SetActive(data.isGet);
        }
	}

	void ActivityChooseHandler(params object[] args)
	{
		// Only the first argument is read, and a call with no arguments does nothing.
		if(args.Length>0)
		{
			string id=args[0].ToString();
			// An id the model does not know is logged and ignored before any tab lookup.
			if(!ActivityModel.inst.CheckActHave(Utils.StrToInt(id)))
			{
                Log.error(id + "活动不存在");
                return;
			}
			// Selects by simulating a click on the tab named with the id. An event that has no
			// tab is ignored.
			Transform tab = tabs.transform.Find(id);
			if (tab == null) return;
			tab.GetComponent<FUIButton>().SendMessage("OnClick");
		}
	}

	/// <summary>
	/// A server data update rebuilds the list from scratch: tabs are destroyed, red-point data is
	/// recomputed, and InitActs creates and selects the tabs again.
	/// </summary>
	void ActivityServerUpdateHandler(params object[] args)
	{
		Utils.clearChild (tabs.transform);
        ActivityModel.inst.RefreshActivityDataGet(false);//红点
        InitActs ();
	}

	protected override void OnShow ()
	{
		base.OnShow ();

        // Red points are refreshed before the tabs are built, because LoadSigleAct copies isGet
        // into each new tab.
        ActivityModel.inst.RefreshActivityDataGet(false);//红点
        InitActs ();
	}
    //状态图片
    public void ChangeMenuStage(ActivityData act)
    {
        string id = act.id.ToString();
        for (int i = 0; i < tabs.GetChildList().Count; i++)
        {
            Transform t = tabs.GetChildList()[i];
            string name = t.name.Trim();
            if (name == id)
            {
                UISprite spr = find<UISprite>(t, "Content/state");
                // Example: startTime 1000, getTime 500, operationTime 800 give etime 1500 and
                // otime 1800. At now 1200 or now 1600 the sprite is hidden. At now 2000, or at now
                // 1000 or earlier, it falls to the else branch and shows "over", visible only when
                // baseData.type is not "1".
                long etime = act.startTime + act.getTime;
                long otime = act.startTime + act.operationTime;
                spr.gameObject.SetActive(!act.baseData.type.Equals("1"));
                if (etime >= (int)STime.getNowUnixTime() && (int)STime.getNowUnixTime() > act.startTime)
                {
                    spr.gameObject.SetActive(false);
                }
                //开始领取
                else if ((int)STime.getNowUnixTime() > etime && (int)STime.getNowUnixTime() <= otime)
                {
                    spr.gameObject.SetActive(false);
                }
                //结束
                else
                {
                    spr.spriteName = "over";
                }
                return;
            }
        }
    }
    //按类型过滤活动列表
    private List<ActivityData> FilterVisibleArr()
    {
        Dictionary<int, ActivityData> dic = ActivityModel.inst.OrderActivityList();
        ActivityData[] dataArr = new ActivityData[dic.Count];
        dic.Values.CopyTo(dataArr, 0);
        List<ActivityData> activityList = new List<ActivityData>();
        for (int i = 0; i < dataArr.Length; i++)
        {
            if (dataArr[i].baseData.visible.Equals(0))
            {
                continue;
            }
            else if (dataArr[i].type.Equals("1002"))
            {
                // Gift (1002) and month-card (1004) activities stay in the list only while their
                // GM function is open; the false argument is passed through unchanged.
                if(FunOpenModel.inst.CheckGMFun(GMFunEnum.gift, false))
                    activityList.Add(dataArr[i]);
            }
            else if (dataArr[i].type.Equals("1004"))
            {
                if (FunOpenModel.inst.CheckGMFun(GMFunEnum.month_card, false))
                    activityList.Add(dataArr[i]);
            }
            else if (dataArr[i].type.Equals("active_festival_fall"))
            {
                var actData = dataArr[i];
                FestivalExChangeData festivalData = actData.obj as FestivalExChangeData;
                // A festival activity is kept only when its obj is a FestivalExChangeData with a
                // non-null, non-empty dataList, so an empty exchange never gets a tab.
                if (festivalData != null && festivalData.dataList != null && festivalData.dataList.size > 0)
                {
                    activityList.Add(dataArr[i]);
                }
            }
            else
            {
                activityList.Add(dataArr[i]);
            }
        }
        return activityList;
    }

    void InitActs()
	{
        // A first show argument takes priority over the remembered RebackShowId; both are compared
        // with the activity id as a string.
        string showID = ActivityModel.inst.RebackShowId;
        if (ShowArgs.Length > 0)
        {
            showID = ShowArgs[0].ToString();
        }
        List<ActivityData> activityData = FilterVisibleArr();
        string waitID = string.Empty;
        int defaultIdx = 0;
		ActivityModel mod =ActivityModel.inst;
        // Each activity falls into one of three modes. In rank-jump mode, every active_rank tab is
        // selected. With a showID, the matching tab is selected. Otherwise the tab at defaultIdx
        // is selected.
        for (int i = 0; i < activityData.Count; i++)
		{
            ActivityData act = activityData[i];
            // Events that are fully claimed get no tab, but i still advances, so the "i > 2" test
            // counts them as positions; one at the default position moves the default to the next.
            if (mod.CheckActIsGetOver(act.id)) { if (i == defaultIdx) defaultIdx++; continue; }
            else if (RankModel.inst.IsTurnToActivityRank)//跳转到排行榜
            {
                // Every activity still gets a tab here, and only active_rank ones are selected on
                // creation.
                LoadSigleAct(act, act.type.Equals("active_rank"));
            }
            else
            {
                if (!string.IsNullOrEmpty(showID))
                {
                    // A requested tab at index 3 or beyond is also remembered as waitID, so the
                    // coroutine can scroll it into view after layout.
                    if (showID.Equals(act.id.ToString()) && i > 2)
                    {
                        waitID = act.id.ToString();
                    }
                    LoadSigleAct(act, showID.Equals(act.id.ToString()));
                }
                else//默认第一个活动需要选中
                {
                    // These four types get no tab in default mode and push the default forward.
                    // Example: with [active_pandora, active_answer, X], defaultIdx becomes 1, then
                    // 2, and X at i 2 is selected.
                    if (act.type == "active_pandora" ||
                        act.type == "active_answer" ||
                        act.type == "active_more_times" || act.type == "active_soul_draw")
                    {
                        defaultIdx++;
                    }
                    else LoadSigleAct(act, i == defaultIdx);
                }
            }
		}
        // Clears the one-shot rank jump so later rebuilds use the normal selection rules.
        RankModel.inst.IsTurnToActivityRank = false;
        // Asks the grid to lay out the new tabs; the coroutine then waits for that layout.
        tabs.repositionNow = true;
        // Started even when waitID is empty; the coroutine then ends at once.
        StartCoroutine(WaitActivityCenter(waitID));
	}
    //等待活动中心，选中指定跳转活动
    IEnumerator WaitActivityCenter(string id)
    {
        if (string.IsNullOrEmpty(id)) yield break;
        //需要等待tabs图标加载完毕
        yield return 5;
        Transform actMenu = tabs.transform.Find(id);
        // If no tab has this id, GetCenterTransform receives null, IndexOf gives -1, and null
        // comes back, so nothing scrolls or clicks.
        Transform cenTrans = GetCenterTransform(actMenu);
        if (cenTrans)
        {
            CenterOnTransform(cenTrans);
            actMenu.SendMessage("OnClick");
        }
    }
    //获取center活动头像
    Transform GetCenterTransform(Transform trans)
    {
        // Chooses the tab to scroll to. Example with 10 tabs: indexes 0 to 5 return the tab
        // itself, while 6 to 9 return rows[6], so the list never scrolls past its last four. With
        // 7 or fewer tabs, the tab itself is always returned.
        List<Transform> rows = tabs.GetChildList();
        int idx = rows.IndexOf(trans);
        int count = rows.Count;
        //头部4个以内不需要移动，尾部4个以内将移走主要位置校正
        if (idx >= 4 && count > 7)
        {
            if (idx >= (count - 4)) return rows[count - 4];
        }
        return trans;
    }
    //设置中心活动头像
    void CenterOnTransform(Transform trans)
    {
        // The negated position of the target in the panel's local space is the panel offset that
        // brings the target to the panel origin.
        Vector3 cPos = -svTabs.panel.cachedTransform.InverseTransformPoint(trans.position);

        // An axis the scroll view cannot move along keeps its current offset, so only the
        // scrolling axis changes.
        if (!svTabs.canMoveHorizontally) cPos.x = svTabs.panel.cachedTransform.localPosition.x;
        if (!svTabs.canMoveVertically) cPos.y = svTabs.panel.cachedTransform.localPosition.y;

        // NGUI's SpringPanel moves the panel to that offset; 6 is the spring strength.
        SpringPanel.Begin(svTabs.panel.cachedGameObject, cPos, 6f);
    }

	void LoadSigleAct(ActivityData act,bool defaultShow)
	{
		GameObject go=NGUITools.AddChild(tabs.gameObject,Menu);
		// The id as name is the key that every lookup, selection and red-point update depends on.
		go.name=act.id.ToString();
		go.SetActive (true);
		go.GetComponentInChildren<FUILabel>().setText(act.name);
		FUITexture icon = go.transform.Find ("Content/icon").GetComponent<FUITexture> ();
        icon.load(act.headIcon,()=> {
            // The texture loads asynchronously; Unity's null check on a destroyed component is
            // true, so the callback stops if the view has closed by then.
            if (null == this) return;
            icon.MakePixelPerfect();
            // Keeps the aspect ratio at a height of 60. Example: a native 120x90 icon gives
            // 120/90*60 = 80, so it ends up 80x60.
            float realWidth = 1.0f * icon.width / icon.height * 60f;
            icon.height = 60;
            icon.width = (int)realWidth;
        });
        go.transform.Find("Content/redPoint").gameObject.SetActive(act.isGet);
        if(act.type== "active_exchange"|| 
            act.type == "active_super_draw")
        {//这两个活动有首次登陆红点
            // Exchange and super-draw tabs show a red point until their first-open flag is saved
            // in OnActivityClick, even when isGet is false.
            if (!ActivityModel.inst.CheckFirstRedPoint(act.id))
            {
                go.transform.Find("Content/redPoint").gameObject.SetActive(true);
            }
        }
        if (!string.IsNullOrEmpty(act.tipIcon)) go.transform.Find("Content/tipIcon").GetComponent<FUITexture>().load(act.tipIcon);
		go.transform.Find ("Content/normal").gameObject.SetActive (true);
		go.transform.Find ("Content/Select").gameObject.SetActive (false);
        ///////活动状态
        UISprite spr = find<UISprite>(go.transform, "Content/state");
        long etime = act.startTime + act.getTime;
        long otime = act.startTime + act.operationTime;
        spr.gameObject.SetActive(!act.baseData.type.Equals("1"));
        if (etime >= (int)STime.getNowUnixTime() && (int)STime.getNowUnixTime() > act.startTime)
        {
            spr.gameObject.SetActive(false);
        }
        //开始领取
        else if ((int)STime.getNowUnixTime() > etime && (int)STime.getNowUnixTime() <= otime)
        {
            spr.gameObject.SetActive(false);
        }
        //结束
        else
        {
            spr.spriteName = "over";
        }
        FUIButton btn = go.GetComponent<FUIButton>();
		btn.OnClickCallback=OnActivityClick;
		// A default tab is selected while the loop is still building, which loads its sub-view
		// straight away.
		if(defaultShow) OnActivityClick(btn.gameObject);
	}

	void OnActivityClick(GameObject go)
	{
		// Clicking the tab that is already selected does nothing, so its sub-view is not reloaded.
		if(mLastSelectBtn!=null&&mLastSelectBtn==go.transform)	return;
		ChangeBtnState(go.transform);
		// The previous sub-view is destroyed before the new one is requested, so the panel holds
		// one activity at a time.
		Utils.clearChild (panel);
        CurrentId = Utils.StrToInt(go.name.Trim());
        ActivityData data = ActivityModel.inst.activityHash[CurrentId];
        if (data.type == "active_exchange" ||
            data.type == "active_super_draw")
        {//这两个活动有首次登陆红点
            // The first open of these two types hides the forced red point and records the flag,
            // so later rebuilds no longer force it on.
            if (!ActivityModel.inst.CheckFirstRedPoint(CurrentId))
            {
                go.transform.Find("Content/redPoint").gameObject.SetActive(false);
                ActivityModel.inst.SaveFirstRedPoint(CurrentId);
            }
        }
        ShowActivity(CurrentId);   
	}
    
	void ChangeBtnState(Transform btn)
	{
		if(mLastSelectBtn!=null&&mLastSelectBtn==btn)	return;
		// Marks the new tab: it shows the selected art, shifts its content 18.69 to the right and
		// gives the label white text with a dark edge colour.
		btn.Find ("Content/normal").gameObject.SetActive (false);
		btn.Find ("Content/Select").gameObject.SetActive (true);
        //位移
        Transform t = btn.Find("Content");
        t.localPosition = new Vector3(18.69f, t.localPosition.y, 0);
        FUILabel label1 = btn.Find("Content/Name").GetComponent<FUILabel>();
        label1.color = new Color(1, 1, 1);
        label1.effectColor = new Color(0x5D / 255f, 0xB / 255f, 0x0C / 255f);
		// Puts the previous tab back to normal art, x 0 and its light-blue label colours. Then it
		// records the new tab.
		if(mLastSelectBtn!=null)
		{
			mLastSelectBtn.Find ("Content/normal").gameObject.SetActive (true);
			mLastSelectBtn.Find ("Content/Select").gameObject.SetActive (false);
            //位移
            t = mLastSelectBtn.Find("Content");
            t.localPosition = new Vector3(0, t.localPosition.y, 0);
            label1 = mLastSelectBtn.Find("Content/Name").GetComponent<FUILabel>();
            label1.color = new Color(0xE1 / 255f, 0xFB / 255f, 1);
            label1.effectColor = new Color(0, 0x31 / 255f, 0x3B / 255f);
        }
		mLastSelectBtn=btn;
	}

    /// <summary>
    /// Public entry to the base Finish; several sub-view load callbacks in ShowActivity call it.
    /// </summary>
    public void Finish()
    {
        base.Finish();
    }

    /// <summary>
    /// Path of the most recently requested sub-view; it stays empty until the first load.
    /// </summary>
    string LoadPath = string.Empty;
	void ShowActivity(int id)
    {
        // Before the next load, the previous path is resolved through Paths.getOtherRes, and the
        // list stored under it in AssetsCachePool.sameLoadDic is emptied, if one exists.
        if (!string.IsNullOrEmpty(LoadPath))
        {
            LoadPath = Paths.getOtherRes(LoadPath);
            if (AssetsCachePool.sameLoadDic.ContainsKey(LoadPath)) AssetsCachePool.sameLoadDic[LoadPath].Clear();
        }
        ActivityData activity = ActivityModel.inst.activityHash[id];
        // Maps the activity type to a prefab path and widget class, then loads it into panel. A
        // type with no case loads nothing and leaves the panel empty.
        switch (activity.type)
        {
            case "1001":
                LoadPath = "ActivityView/BlessingView";
                // Blessing, CDKEY, month-card and notice views call Finish whether or not the view
                // loaded. Most other cases call it only when the load returned no view.
                GetWidgets<BlessingView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    Finish();
                }, panel);
                break;
            case "1002":
                LoadPath = "ActivityView/CDKEYView";
                GetWidgets<CDKEYView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    Finish();
                }, panel);
                break;
            case "1003":
                LoadPath = "ActivityView/FoundationView";
                GetWidgets<FoundationView>(LoadPath, (view) =>
                {
                    if (view)
                    {
                        ActivityData auxiliaryActivityData = null;
                        // The foundation view also receives the active_welfare_growth auxiliary
                        // activity when the model has one, and null otherwise.
                        if (ActivityModel.inst.auxiliaryActHash.ContainsKey("active_welfare_growth"))
                            auxiliaryActivityData = ActivityModel.inst.auxiliaryActHash["active_welfare_growth"];
                        view.Load(activity, auxiliaryActivityData);
                    }
                    else
                    {
                        Finish();
                    }
                }, panel);
                break;
            case "1004":
                LoadPath = "ActivityView/MonthCardView";
                GetWidgets<MonthCardView>(LoadPath, (view) =>
                {
                    if (view)
                    {
                        // If the month card was bought and monthBuyTime has passed, the card is
                        // fetched from the server first. The model entry is then refreshed and the
                        // view is loaded from the updated data, provided it still exists. Finish
                        // does not wait for that reply.
                        if (ReChargeModel.Inst.monthIsBuy && ReChargeModel.Inst.monthBuyTime < STime.getNowUnixTime())
                        {
                            GameNetBase.getNet<MonthCardNet>().GetCard((data) =>
                            {
                                ActivityModel.inst.RefreshActDataById("1004", data);
                                if (view) view.Load(ActivityModel.inst.activityHash[id]);
                            });
                        }
                        else
                        {
                            view.Load(activity);
                        }
                    }
                    Finish();
                }, panel);
                break;
            case "active_consume_buy":
                LoadPath = "ActivityView/ConsumeBuyView";
                GetWidgets<ConsumeBuyView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_exchange":
                LoadPath = "ActivityView/ExchangeView";
                GetWidgets<ExchangeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else {  Finish(); }
                }, panel);
                break;
            case "active_collect":
                LoadPath = "ActivityView/CollectView";
                GetWidgets<CollectView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_rank":
                LoadPath = "ActivityView/FightRankView";
                GetWidgets<FightRankView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity);}
                    else { Finish(); }
                }, panel);
                break;
            case "active_collect_rank":
                LoadPath = "ActivityView/FightRankView";
                // Uses the FightRankView prefab with the ActRankView component instead of
                // FightRankView.
                GetWidgets<ActRankView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_cash_times":
                LoadPath = "ActivityView/TotalCashView";
                // Uses the TotalCashView prefab with a TotalRateCashView component;
                // active_total_cash uses the same prefab with TotalCashView.
                GetWidgets<TotalRateCashView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_vip_exchange":
                LoadPath = "ActivityView/VipchangeView";
                GetWidgets<VipchangeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_super_draw":
                LoadPath = "ActivityView/LotteryActivityViewNew";
                GetWidgets<LotteryActivityViewNew>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_super_draw_exchange":
                LoadPath = "ActivityView/LotteryExchangeView";
                GetWidgets<LotteryExchangeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_share":
                LoadPath = "ActivityView/ActivityShareGift";
                GetWidgets<ActivityShareGift>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_total_cash":
                LoadPath = "ActivityView/TotalCashView";
                GetWidgets<TotalCashView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_total_consume":
                LoadPath = "ActivityView/TotalConsumeView";
                GetWidgets<TotalConsumeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_day_cash":
                LoadPath = "ActivityView/EveryDayRechargeView";
                GetWidgets<EveryDayRechargeView>(LoadPath, (view) =>
                {
                    // This view is filled through InitActivityData, and the rank-power view below
                    // through PushData; the other cases use Load.
                    if (view) { view.InitActivityData(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_wishing":
                LoadPath = "ActivityView/WishingView";
                GetWidgets<WishingView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_festival_fall":
                LoadPath = "ActivityView/FestivalActView";
                GetWidgets<FestivalActView>(LoadPath, (view) =>
                {
                    if (view)
                    { 
                        view.Load(activity); 
                    }
                    else
                    { 
                        Finish(); 
                    }
                }, panel);
                break;
            case "active_notice"://公告
                LoadPath = "ActivityView/ActivityNoticeView";
                GetWidgets<ActivityNoticeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    Finish();
                }, panel);
                break;
            case "active_seven_day_discount":
            // Both discount types share one prefab and view class.
            case "discount_bag_port":
                LoadPath = "ActivityView/DiscountSevenDayActView";
                GetWidgets<DiscountSevenDayActView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_rank_power":
                LoadPath = "ActivityView/FightValueRewardView";
                GetWidgets<FightValueRewardView>(LoadPath, (view) =>
                {
                    if (view) { view.PushData(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_single_cash":
                LoadPath = "ActivityView/OnceRechargeView";
                GetWidgets<OnceRechargeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "sns_port":
                LoadPath = "ActivityView/BindingFaceBookWidget";
                GetWidgets<BindingFaceBookWidget>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            case "active_lucky_draw_extra":
                LoadPath = "ActivityView/CallPrivilegeView";
                GetWidgets<CallPrivilegeView>(LoadPath, (view) =>
                {
                    if (view) { view.Load(activity); }
                    else { Finish(); }
                }, panel);
                break;
            default: break;
        }
    }

    public string GetCurrentId()
    {
        // Gives the shown activity id as a string; it is "0" before any tab has been selected.
        return CurrentId.ToString();
    }
    /// <summary>
    /// 打开独立的选择奖励界面
    /// </summary>
    /// <param name="activityId">活动ID</param>
    /// <param name="sid">活动子ID</param>
    /// <param name="selectCount">选择奖励可选择的数量</param>
    /// <param name="fix">固定奖励</param>
    /// <param name="select">选择奖励</param>
    public void OpenSelectRewardView(int activityId, int sid, int selectCount, List<AwardData> fix, List<AwardData> select, CallBack getCall, CallBack backCall = null)
    {
        // Loads the reward picker into the same panel without clearing it, so it is added next to
        // the current activity's view; the ids, the count, both reward lists and both callbacks go
        // to InitView unchanged.
        GetWidgets<SelectRewardWidget>("ActivityView/SelectRewardWidget", (view) =>
        {
            view.InitView(activityId,sid, selectCount, fix, select, getCall, backCall);
        }, panel);
    }
}
