/*
 * Shows a tabbed list of claimable and discounted-purchase items for one regression activity,
 * whose data must be handed in through Load before Start runs. Awake binds the widgets and tab
 * buttons and hooks the scroll view's Init and UpdateItem events. Start opens the first tab whose
 * config is open, sets every tab's red dot, loads the art and starts a once-a-second end-time
 * display. Each tab switch or refresh takes that tab's list from regreData, sorts it into
 * CurRegressionDatas and reloads the scroll view, which then fills rows by index. A successful
 * claim marks the item State 0, re-sorts the list and asks RegressionModel to recompute its flags.
 */
using System.Linq;
using System.Collections.Generic;
using System;
using UnityEngine;

public class RegressionLoginAwardView : BaseViewWidgets
{
    /// <summary>
    /// Root transform cached in Awake; every widget lookup starts here, and it is also the parent
    /// for the reward popup.
    /// </summary>
    public Transform MTrans;
    /// <summary>
    /// Row template cloned once per new scroll row in InitItem.
    /// </summary>
    private GameObject Item;
    /// <summary>
    /// Prefab for a single award icon, instantiated by SetAwardItem for each award in a row.
    /// </summary>
    private Transform MAwardItem;
    private FUILabel time;
    
    private UIScrollView scroll;
    private FUIScrollView fScroll;

    private FUITexture title;
    private FUITexture titleBg;
    private FUILabel desc;

    private Transform BtnRoot;
    /// <summary>
    /// Tab buttons in BtnRoot child order; every button name must carry the page number after its
    /// first underscore, as in "btn_3".
    /// </summary>
    private List<FUIButton> btns;
    
    /// <summary>
    /// The values 1 to 4 match the numeric suffix of the tab button names and the string keys "1"
    /// to "4" of RegressionInfo.AllRegressionDatas.
    /// </summary>
    enum PageType
    {
        Exp = 1,
        Res = 2,
        Mat = 3,
        Role = 4,
    }

    /// <summary>
    /// Starts at the default 0, which matches no tab, so the first OnBtnClick from Start never
    /// returns early.
    /// </summary>
    private PageType currentPageType;
    private FUITexture heroIcon;

    protected override void Awake()
    {
        base.Awake();
        MTrans = transform;
        Item = Utils.FindObj<Transform>(MTrans, "item").gameObject;
        MAwardItem = ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(MTrans, "time");

        scroll = Utils.FindObj<UIScrollView>(MTrans,"scroll/Scroll");
        fScroll = scroll.GetComponent<FUIScrollView>();

        title = Utils.FindObj<FUITexture>(MTrans, "Title");
        titleBg = Utils.FindObj<FUITexture>(MTrans, "Title/bg");
        heroIcon = Utils.FindObj<FUITexture>(MTrans, "Container/heroIcon");
        desc = Utils.FindObj<FUILabel>(MTrans, "desc/Label");

        BtnRoot = Utils.FindObj<Transform>(MTrans, "btns");
        btns = new List<FUIButton>();
        // The count covers every FUIButton under BtnRoot, but entry i is read from direct child i,
        // so each direct child must hold exactly one button in tab order; child 0 gets the label
        // key RegressionLoginAwardBtnName_1.
        for (int i = 0, count = BtnRoot.GetComponentsInChildren<FUIButton>().Length; i < count; i++)
        {
            btns.Add(BtnRoot.GetChild(i).GetComponent<FUIButton>());
            btns[i].transform.Find("Label").GetComponent<FUILabel>()
                .setText(Lang.get("RegressionLoginAwardBtnName_" + (i + 1)));
            btns[i].OnClickCallback = OnBtnClick;
        }

        // Init builds a row for an index and UpdateItem refills a reused row; OnDestroy removes
        // both handlers again.
        fScroll.AddEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        fScroll.RemoveEvent(eFUIScrollViewEvent.Init, InitItem);
        fScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateItem);
    }

    protected override void Start()
    {
        base.Start();
        // Picks the first button whose tab config is open and falls back to btns[0] when none is;
        // with no buttons at all btns[0] throws.
        FUIButton firstBtn = btns.Find(IsTabOpen);
        OnBtnClick((firstBtn ?? btns[0]).gameObject);
        for (int i = 0; i < btns.Count; i++)
        {
            // Button i is treated as page i + 1 and gets data key "i + 1"; RefreshPoint finds the
            // actual red dot by the button's name suffix.
            RefreshPoint((PageType) (i + 1), GetRegressionDatasByType((i + 1).ToString()));
        }
        
        
        // The load may finish after the view is gone, so the callback checks heroIcon against null
        // before sizing it and applying the RoleConfig found by HeroSid.
        heroIcon.load(regreData.RolePath,()=>
        {
            if (heroIcon != null)
            {
                heroIcon.MakePixelPerfect();
                RoleConfig config = GameConfig.get<RoleConfig>(regreData.HeroSid);
                config.OnMakeTransformPerfect(heroIcon);
            }
        });
        title.load("Regression/backAward", () => { if (title != null) title.MakePixelPerfect(); });
        titleBg.load("Activity/guang", () => { if (titleBg != null) titleBg.MakePixelPerfect(); });

        desc.setText(regreData.Desc);
        
        // openTime is the activity's end, start plus duration; start 1000 and duration 500 give
        // the DateTime for 1500.
        openTime = STime.ConvertLongDateTime(regreData.StartTime + regreData.DurationTime);
        SetTime();
        // FiveClockRefresh runs whenever RegressionActRefresh is dispatched, which RegressionModel
        // does after recomputing its flags.
        AddEventListenerTarget(GlobalEvent.inst, eEventName.RegressionActRefresh, FiveClockRefresh);
        // Hides tabs whose config is closed only after the first open tab has already been chosen
        // and styled.
        SetBtnsShow();
    }

    /// <summary>
    /// A tab is open when its RegressionTypeOpenConfig has open == 1.
    /// </summary>
    bool IsTabOpen(FUIButton btn)
    {
        // The key is the text after the first underscore, so "btn_3" reads config "3"; a name
        // without an underscore throws.
        return GameConfig.get<RegressionTypeOpenConfig>(btn.name.Split('_')[1]).open.Equals(1);
    }

    void SetBtnsShow()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            if (!IsTabOpen(btns[i]))
            {
                btns[i].gameObject.SetActive(false);
                
            }
        }
        // Re-lays out the grid so hidden tabs leave no gaps.
        BtnRoot.GetComponent<UIGrid>().Reposition();
    }

    private void FiveClockRefresh(object[] args)
    {
        // Unity's overloaded comparison makes a destroyed component equal null, so an event that
        // arrives after destruction does nothing.
        if (this != null)
        {
            // Re-reads the entry from the model by TypeKey, then redraws only the current tab; a
            // current page of 0 matches no case.
            regreData = RegressionModel.inst.RegressionDatas[regreData.TypeKey];
            switch (currentPageType)
            {
                case PageType.Exp:
                    ShowItems(GetRegressionDatasByType("1"));
                    break;
                case PageType.Res:
                    ShowItems(GetRegressionDatasByType("2"));
                    break;
                case PageType.Mat:
                    ShowItems(GetRegressionDatasByType("3"));
                    break;
                case PageType.Role:
                    ShowItems(GetRegressionDatasByType("4"));
                    break;
            }
        }
    }
    private RegressionData regreData;

    private DateTime openTime;
    /// <summary>
    /// Adds frame time and calls SetTime about once per second; resetting to 0 drops the fraction
    /// above one second.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        timer += Time.deltaTime;
        if (timer >= 1)
        {
            timer = 0;
            SetTime();
        }
    }
    
    void SetTime()
    {
        DateTime now = STime.getNowDateTime();
        if (regreData != null)
        {
            // Once now passes openTime, each call shows the over text and dispatches
            // RegressionTimeOverRefresh, so this repeats every second while the view stays open.
            if (now > openTime)
            {
                //活动过期
                time.setText(Lang.get("Regression_ActDowntimeOver"));
                GlobalEvent.dispatch(eEventName.RegressionTimeOverRefresh);
            }
            else
            {
                TimeSpan cutdown = openTime - now;
                // Shows the end time itself, formatted by STime, after the Event_end_time text.
                time.setText(Lang.get("Event_end_time") + STime.TimeFormatConversion(openTime));
            }
        }
    }

    /// <summary>
    /// Start and GetRegressionDatasByType read regreData without a null check, so this must be
    /// called before Start.
    /// </summary>
    public void Load(RegressionData data)
    {
        regreData = data;
    }


    #region 按钮点击（点击切换界面）

    private void OnBtnClick(GameObject go)
    {
        // The page number is the suffix of the clicked button's name; clicking the tab already
        // shown returns before anything is reloaded or restyled.
        var SelectPageType = (PageType) StringKit.toInt(go.name.Split('_')[1]);
        if (SelectPageType == currentPageType)
            return;
        currentPageType = SelectPageType;
        // Each case loads the list whose key is the page number as a string, e.g. Mat loads "3".
        switch (SelectPageType)
        {
            case PageType.Exp:
                ShowItems(GetRegressionDatasByType("1"));
                break;
            case PageType.Res:
                ShowItems(GetRegressionDatasByType("2"));
                break;
            case PageType.Mat:
                ShowItems(GetRegressionDatasByType("3"));
                break;
            case PageType.Role:
                ShowItems(GetRegressionDatasByType("4"));
                break;

        }

        SetBtnState();
    }

    /// <summary>
    /// The selected tab gets the "select" sprite and a white, gradient, outlined label; every other
    /// tab gets "normal", no effect and a fixed muted RGB colour.
    /// </summary>
    private void SetBtnState()
    {
        for (int i = 0; i < btns.Count; i++)
        {
            PageType index = (PageType) StringKit.toInt(btns[i].name.Split('_')[1]);
            if (index == currentPageType)
            {
                btns[i].GetComponent<UISprite>().spriteName = "select";
                btns[i].normalSprite = "select";
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).applyGradient = true;
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).effectStyle =
                    UILabel.Effect.Outline;
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).color = Color.white;
            }
            else
            {
                btns[i].GetComponent<UISprite>().spriteName = "normal";
                btns[i].normalSprite = "normal";
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).applyGradient = false;
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).effectStyle =
                    UILabel.Effect.None;
                ( btns[i].transform.Find("Label").GetComponent<FUILabel>()).color =
                    new Color(147 / 255f, 190 / 255f, 199 / 255f);
            }
        }
    }

    #endregion

    #region 数据和双表操作
    /// <summary>
    ///     刷新数据和界面
    /// </summary>
    /// <param name="data"></param>
    private void RefreshDataAndView(RegressionItemData data)
    {
        // Replaces the list entry that has the same Id with the passed object and stops at the
        // first match; with no match the list is only re-sorted and redrawn.
        for (int i = CurRegressionDatas.Count, index = 0; index < i; index++)
        {
            if (data.Id == CurRegressionDatas[index].Id)
            {
                CurRegressionDatas[index] = data;
                break;
            }
        }

        // Re-sorting moves an item that was just set to State 0 below the items still claimable.
        ShowItems(CurRegressionDatas);
    }

    private void RefreshPoint(PageType page, List<RegressionItemData> datas)
    {
        bool show = false;
        // A null list counts as empty, so the dot is hidden; one item that CanGetOrBuy is enough
        // to show it.
        for (int i = datas != null ? datas.Count : 0, index = 0; index < i; index++)
        {
            RegressionItemData data = datas[index];
            if (data.CanGetOrBuy)
            {
                show = true;
                break;
            }
        }

        // Finds the button for the page by its name suffix and toggles its "RedPoint" child.
        for (int i = 0; i < btns.Count; i++)
        {
            PageType index1 = (PageType)StringKit.toInt(btns[i].name.Split('_')[1]);
            if (index1 == page)
            {
                btns[i].transform.Find("RedPoint").gameObject.SetActive(show);
                break;
            }
        }
    }
    #endregion

    #region 界面初始化
    /// <summary>
    /// The sorted list behind the scroll rows; row index n shows element n.
    /// </summary>
    private List<RegressionItemData> CurRegressionDatas;
    /// <summary>
    /// 数据排序
    /// </summary>
    /// <param name="datas"></param>
    /// <returns></returns>
    private List<RegressionItemData> OrderList(List<RegressionItemData> datas)
    {
        // Sorts by State descending, then Days ascending: states 2, 1, 0 put claimable items
        // first, pending second and claimed last, and within a state day 1 comes before day 3.
        List<RegressionItemData> list =
            datas.ToArray().OrderByDescending(data => data.State).ThenBy(data => data.Days).ToList();
        return list;
    }

    /// <summary>
    ///     排序并显示数据列表
    /// </summary>
    /// <param name="datas"></param>
    private void ShowItems(List<RegressionItemData> datas)
    {
        // With no list for the tab, the old rows and CurRegressionDatas stay as they were.
        if (datas == null)
            return;
        CurRegressionDatas = OrderList(datas);
        RefreshPoint(currentPageType, CurRegressionDatas);
        // Clears the existing rows and reloads the scroll view with the new row count.
        fScroll.cleanAll();
        int count = CurRegressionDatas.Count;
        fScroll.reLoad(count);
    }

    /// <summary>
    ///     初始化item
    /// </summary>
    /// <param name="args"></param>
    private void InitItem(params object[] args)
    {
        // args[0] is the row index; an index past the list logs an error and builds nothing.
        int index = (int) args[0];
        if (index >= CurRegressionDatas.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject cur = NGUITools.AddChild(fScroll.gameObject, Item);
        RegressionItemData data = CurRegressionDatas[index];
        cur.SetActive(true);
        // Type "1" rows are plain claims; any other type shows the cost block and the buy stamp.
        if (data.Type == "1")
        {
            SetItemInfo(cur, data);
        }
        else
        {
            SetItemInfo(cur, data,true);
        }

        // Registers the new row in the scroll view's node list at its index.
        fScroll.nodeList[index] = cur;
    }

    /// <summary>
    ///     更新item数据
    /// </summary>
    /// <param name="args"></param>
    private void UpdateItem(params object[] args)
    {
        int index = (int) args[0];
        if (index >= CurRegressionDatas.Count)
        {
            Log.error("item错误");
            return;
        }
        RegressionItemData data = CurRegressionDatas[index];
        // args[1] is the existing row object, refilled in place with the item now at this index.
        GameObject go = (GameObject) args[1];
        if (data.Type == "1")
        {
            SetItemInfo(go, data);
        }
        else
        {
            SetItemInfo(go, data,true);
        }
    }

    /// <summary>
    ///     设置item的显示信息
    /// </summary>
    /// <param name="go"></param>
    /// <param name="data"></param>
    private void SetItemInfo(GameObject go, RegressionItemData data,bool showCost = false)
    {
        UITable itemRoot = Utils.FindObj<UITable>(go.transform, "scroll/src");
        FUILabel count = Utils.FindObj<FUILabel>(go.transform, "count");
        FUIButton btn = Utils.FindObj<FUIButton>(go.transform, "get");
        FUILabel getLabel = Utils.FindObj<FUILabel>(go.transform, "get/Label");

        getLabel.setText(Lang.get("get"));
        
        UISprite getted = Utils.FindObj<UISprite>(go.transform, "getted");
        // The stamp sprite shown once an item is done is the buy stamp for cost rows and the get
        // stamp otherwise.
        getted.spriteName = showCost ? "label_buy" : "label_get";
        // State 2 is claimable or buyable, 0 already claimed, 1 not yet available; any other value
        // leaves the visibility that a reused row already had.
        if (data.State == 2)
        {
            //可领取/可购买
            getted.gameObject.SetActive(false);
            btn.gameObject.SetActive(true);
            btn.enabled = true;
            btn.GetComponent<UISprite>().color = Color.white;
        }
        else if (data.State == 0)
        {
            //已领取
            btn.gameObject.SetActive(false);
            getted.gameObject.SetActive(true);
        }
        else if (data.State == 1)
        {
            //不可领取
            getted.gameObject.SetActive(false);
            btn.gameObject.SetActive(true);
            btn.enabled = false;
            btn.GetComponent<UISprite>().color = Color.black;
        }

        // The cost block is only switched on here and shows the old and current price as plain
        // numbers.
        if (showCost)
        {
            Transform cost = Utils.FindObj<Transform>(go.transform, "CostRoot");
            cost.gameObject.SetActive(true);
            FUILabel oldValue = Utils.FindObj<FUILabel>(cost, "old/value");
            FUILabel nowValue = Utils.FindObj<FUILabel>(cost, "now/value");
            oldValue.setText(data.OldPrice.ToString());
            nowValue.setText(data.NowPrice.ToString());

        }
        // Cost rows show bought over max, e.g. "1/3"; other rows show the day-bag text, plus the
        // choose count when ChooseNum is above 0.
        count.setText(
            showCost ? Lang.get("Regression_DiscountBuy",data.BoughtTimes+"/"+data.MaxTimes) : data.ChooseNum > 0
                ? Lang.get("Regression_PreferentialBag", data.Days.ToString()) +
                  Lang.get("RegressionChooseNum", data.ChooseNum.ToString())
                : Lang.get("Regression_PreferentialBag", data.Days.ToString()));

        SetAwardItem(data.Awards, itemRoot);

        // The handler is replaced on each fill, so a reused row always acts on the item it
        // currently shows.
        btn.OnClickCallback = (arg0 =>
        {
            if (!data.CanGetOrBuy)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Regression_conditionNotenough"));
            }
            else
            {
                if (currentPageType == PageType.Role)
                {
                    //英雄礼包
                    if (data.ChooseNum > 0)
                    {//英雄随机礼包
                        
                        // The choose-reward view is only reachable when the root view is a
                        // RegressionView; otherwise the click does nothing.
                        if (RootView != null && RootView is RegressionView)
                        {
                            ((RegressionView) RootView).OpenSelectRewardView(regreData.TypeKey,
                                StringKit.toInt(data.Id),
                                data.ChooseNum, null, data.Awards,
                                () =>
                                {
                                    // After a choice is confirmed, the item is marked claimed
                                    // locally, the list is redrawn and the model is told to update
                                    // its payload and flags.
                                    data.State = 0;
                                    RefreshDataAndView(data);
                                    RegressionModel.inst.RefreshRegressionData(regreData.TypeKey, data.Id);
                                }, null);
                        }
                    }
                    else
                    {//普通英雄礼包
                        //请求领取协议
                        GameNetBase.getNet<RegressionNet>().LoginAwardGet(data.Id, (array) =>
                        {
                            // On a successful claim reply, shows the item's awards in a common
                            // reward popup under MTrans before marking the item claimed.
                            CommonGetAwardView rewardview =
                                GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonAward"), MTrans);
                            rewardview.ShowAwards(data.Awards);
                            data.State = 0;
                            RefreshDataAndView(data);
                            RegressionModel.inst.RefreshRegressionData(regreData.TypeKey, data.Id);
                        });
                    }
                }
                else
                {
                    //请求领取协议
                    GameNetBase.getNet<RegressionNet>().LoginAwardGet(data.Id, (array) =>
                    {
                        CommonGetAwardView rewardview =
                            GetWidgets<CommonGetAwardView>(ViewInfo.DicGet("CommonAward"), MTrans);
                        rewardview.ShowAwards(data.Awards);
                        data.State = 0;
                        RefreshDataAndView(data);
                        RegressionModel.inst.RefreshRegressionData(regreData.TypeKey, data.Id);
                    });
                }
            }
        });
    }

    /// <summary>
    ///     设置奖励
    /// </summary>
    /// <param name="awards"></param>
    private void SetAwardItem(List<AwardData> awards, UITable table)
    {
        // Removes the previous icons so a reused row never keeps another item's awards.
        Utils.clearChild(table.transform);
        for (int i = awards.Count, index = 0; index < i; index++)
        {
            AwardData award = awards[index];
            Def.GoodsResType type = Def.GoodsResType.None;
            CommonItem item = GetWidgets<CommonItem>(MAwardItem, table.transform);
            ItemUtils.LoadAwardItem(item, award,
                new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Size = 0.9f,
                    C_ShowTips = true,
                    C_Scroll = true,
                }, (go, info) =>
                {
                    // Each loaded icon is tied to the row's UIScrollView, the table's parent, so
                    // dragging an icon scrolls the list, and the table is laid out again.
                    if (go)
                    {
                        UIDragScrollView dragScrollView = go.transform.GetComponent<UIDragScrollView>();
                        if (dragScrollView)
                        {
                            dragScrollView.scrollView = table.transform.parent.GetComponent<UIScrollView>();
                        }

                        table.Reposition();
                    }
                });
        }

        // Lays the table out once after all icons are requested, in addition to the per-icon
        // layout in the load callback.
        table.Reposition();
    }
    #endregion

    private float timer;

    /// <summary>
    /// Returns the list for the string keys "1" to "9" when present and null for a missing or any
    /// other key; regreData.Obj must be a RegressionInfo or the lookup throws.
    /// </summary>
    public List<RegressionItemData> GetRegressionDatasByType(string type)
    {
        Dictionary<string, List<RegressionItemData>> tempDatas = (regreData.Obj as RegressionInfo).AllRegressionDatas;
        switch (type)
        {
            case "1":
                if (tempDatas.ContainsKey("1"))
                    return tempDatas["1"];
                break;
            case "2":
                if (tempDatas.ContainsKey("2"))
                    return tempDatas["2"];
                break;
            case "3":
                if (tempDatas.ContainsKey("3"))
                    return tempDatas["3"];
                break;
            case "4":
                if (tempDatas.ContainsKey("4"))
                    return tempDatas["4"];
                break;
            case "5":
                if (tempDatas.ContainsKey("5"))
                    return tempDatas["5"];
                break;
            case "6":
                if (tempDatas.ContainsKey("6"))
                    return tempDatas["6"];
                break;
            case "7":
                if (tempDatas.ContainsKey("7"))
                    return tempDatas["7"];
                break;
            case "8":
                if (tempDatas.ContainsKey("8"))
                    return tempDatas["8"];
                break;
            case "9":
                if (tempDatas.ContainsKey("9"))
                    return tempDatas["9"];
                break;
        }

        return null;
    }
}
