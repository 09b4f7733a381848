/*
 * Drives a festival exchange activity panel that shows either a list of exchange rows or, when the
 * activity has no exchanges, a notice with drop descriptions. Init finds the child widgets and
 * hides both layout roots, Load stores the ActivityData, and OnShow then fills the header and
 * calls ShowActContent, which computes the end and openTime deadlines and picks a layout. Update
 * calls SetTimes once a second to redraw the countdowns from those two deadlines. Clicking a row's
 * button runs ExChange; a successful one-unit exchange deducts costs locally, shows the awards,
 * and then rebuilds or updates the rows through RefreshItem, the same path the
 * UpdateExchangeCommView global event takes. AsyncCombiner handles chain row-by-row item loading
 * so that ActivityView.Finish runs once every item widget has loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FestivalActView : BaseViewWidgets
{
    /// <summary>
    /// Row template under exchangeRoot; it is hidden in Init and only cloned into mTable by
    /// InitExChangeTable.
    /// </summary>
    private UnityEngine.GameObject Item;
    /// <summary>
    /// Prefab taken from the root view's TransfDic; every CommonItem widget in this panel is
    /// instantiated from it.
    /// </summary>
    private UnityEngine.Transform mAwardItem;
    /// <summary>
    /// Separator template cloned into each row's item table between the cost widgets and the reward
    /// widgets.
    /// </summary>
    private UnityEngine.GameObject to;
    private FUILabel time;
    private UIScrollView scroll;
    private UITable mTable;
    private FUITexture title;
    private FUITexture titleBg;
    private FUITexture bg;
    private FUITexture chouziBg;
    private FUITexture heroIcon;

    //--掉落相关
    private UnityEngine.GameObject showItems;
    private UnityEngine.Transform showItem;//奖励道具
    private FUILabel showItemName;//道具名字

    //兑换时间
    private FUILabel exchangeTime;
    //掉落描述
    private FUILabel fallDescLabel;
    //活动下线
    private FUILabel downTime;
    private FUILabel timeFuiLabel;
    private UnityEngine.Transform exchangeBgRoot;
    private FUITexture timeTitle;
    private FUITexture noExBg;
    private FUITexture noExDescBg;
    private FUILabel noticeLabel;
    //no exchange
    private UnityEngine.Transform exchangeRoot;
    private UnityEngine.Transform noExchangeRoot;

    /// <summary>
    /// Deadline for exchanging, set by ShowActContent; SetTimes clears the remaining-time labels
    /// once the current time passes it.
    /// </summary>
    private System.DateTime end;
    /// <summary>
    /// End of the activity's operation period (startTime + operationTime); the drop countdown in
    /// the time label runs toward it.
    /// </summary>
    private System.DateTime openTime;
    private FUILabel actDesc;

    private ActivityData activity;

    /// <summary>
    /// Seconds accumulated since the last SetTimes call; Update resets it to zero on each tick.
    /// </summary>
    private float timer;

    public override void Init()
    {
        base.Init();
        exchangeRoot = Utils.FindObj<UnityEngine.Transform>(this.transform, "exchangeRoot");
        noExchangeRoot = Utils.FindObj<UnityEngine.Transform>(this.transform, "noExchangeRoot");
        exchangeBgRoot = Utils.FindObj<UnityEngine.Transform>(this.transform, "bg/exchangeBg");
        // Looked up by the key "Item" in the root view's transform dictionary, so that entry must
        // exist before Init runs.
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
        showItems = transform.Find("items").gameObject;
        showItem = transform.Find("items/item");
        showItemName = find<FUILabel>(this.transform, "items/name");
        exchangeTime = Utils.FindObj<FUILabel>(exchangeRoot, "exchangeTime");
        fallDescLabel = Utils.FindObj<FUILabel>(noExchangeRoot, "scroll/fallDescLabel");
        downTime = Utils.FindObj<FUILabel>(noExchangeRoot, "downTime");
        timeFuiLabel = Utils.FindObj<FUILabel>(noExchangeRoot, "actTime");
        timeTitle = Utils.FindObj<FUITexture>(noExchangeRoot, "timeTitle");
        noExBg = Utils.FindObj<FUITexture>(noExchangeRoot, "exchangeBg");
        noExDescBg = Utils.FindObj<FUITexture>(noExchangeRoot, "exchangeBg/bg");
        noticeLabel = Utils.FindObj<FUILabel>(noExchangeRoot, "titleDesc");

        time = Utils.FindObj<FUILabel>(exchangeRoot, "time");
        Item = Utils.FindObj <UnityEngine.Transform>(exchangeRoot, "item").gameObject;
        // Hidden so the template itself never shows in the list; each clone is activated after
        // NGUITools.AddChild.
        Item.SetActive(false);
        //到
        to = Utils.FindObj<UnityEngine.Transform>(exchangeRoot, "to").gameObject;
        scroll = Utils.FindObj<UIScrollView>(exchangeRoot, "Scroll");
        mTable = Utils.FindObj<UITable>(exchangeRoot, "Scroll/Table");
        title = Utils.FindObj<FUITexture>(this.transform, "Title");
        titleBg = Utils.FindObj<FUITexture>(this.transform, "Title/bg");
        chouziBg = Utils.FindObj<FUITexture>(this.transform, "Title/bg1");
        bg = Utils.FindObj<FUITexture>(this.transform, "bg");
        heroIcon = Utils.FindObj<FUITexture>(this.transform, "Container/heroIcon");

        bg.load("BgTexture/tex_0");
        title.load("Activity/title/festivalAct", () =>
        {
            // A destroyed Unity object compares equal to null, so this guard skips
            // MakePixelPerfect when the texture finishes loading after the view is gone.
            if (this == null)
                return;
            title.MakePixelPerfect();
        }); ;
        titleBg.load("Activity/guang", () => {
            if (this == null)
                return;
            titleBg.MakePixelPerfect();
        });
        chouziBg.load("VIPGiftGuide/tiitleBack", ()=>
        {
            if (this == null)
                return;
            chouziBg.MakePixelPerfect();
        });
        actDesc = Utils.FindObj<FUILabel>(this.transform, "desc/Label");
        // Both roots stay hidden until ShowActContent decides which layout applies.
        exchangeRoot.gameObject.SetActive(false);
        noExchangeRoot.gameObject.SetActive(false);
        // Paired with the removal in OnDestroy, so the handler does not outlive the view.
        GlobalEvent.add(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }
    private void UpdateExchangeCommView(params object[] msg)
    {
        // The first argument is expected to be the exchange entry that changed; its remaining
        // count and requirement check decide between a full rebuild and an in-place update.
        var isReset = msg[0] as ActivityExChangeData;
        RefreshItem(isReset.surplusCount <= 0 || !ActivityModel.inst.CheckNeedOk(isReset.need, false,null));

    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UpdateExchangeCommView,UpdateExchangeCommView);
    }
    protected override void Update()
    {
        base.Update();
        // With frame times of 0.4, 0.4 and 0.3 seconds the timer reaches 1.1, SetTimes runs, and
        // the 0.1 overshoot is dropped by resetting to zero rather than subtracting one.
        timer += UnityEngine.Time.deltaTime;
        if (timer >= 1.0f)
        {
            timer = 0.0f;
            SetTimes();
        }
    }
    /// <summary>
    /// 设置倒计时
    /// </summary>
    private void SetTimes()
    {
        // Both branches below compare this current time against the deadlines set in
        // ShowActContent; nothing is written before activity is loaded.
        DateTime endTime = STime.getNowDateTime(0);
        if (activity != null)
        {
            // Once the exchange deadline has passed, both remaining-time labels are emptied rather
            // than showing a negative span.
            if (endTime > end)
            {
                downTime.setText(string.Empty);
                exchangeTime.setText(string.Empty);
            }
            else
            {
                // A span of 1 day 2 h 3 min 4 s is passed as "1", "02", "03", "04"; days are not
                // padded, the other parts always use two digits.
                TimeSpan endSpan = end - endTime;
                string reTime = Lang.get("remainTime",
                                endSpan.Days.ToString(),
                                endSpan.Hours.ToString("00"),
                                endSpan.Minutes.ToString("00"),
                                endSpan.Seconds.ToString("00"));
                // downTime belongs to the no-exchange layout and exchangeTime to the exchange
                // layout; both are written on every tick whichever root is visible.
                downTime.setText(Lang.get("tips_FestivalResidueTime", endSpan.Days.ToString(), endSpan.Hours.ToString("00"), endSpan.Minutes.ToString("00"), endSpan.Seconds.ToString("00")));
                exchangeTime.setText(Lang.get("tips_exchangeTime", ActivityModel.inst.getRealEndTimeStr(activity,true), reTime));
            }

            // The time label shows a fixed "over" text after openTime, otherwise the formatted
            // remaining span until openTime.
            if (endTime > openTime)
            {
                time.setText(Lang.get("tips_fallTimeOver"));
            }
            else
            {
                TimeSpan actEndSpan = openTime - endTime;
                string actTime = Lang.get("remainTime",
                                actEndSpan.Days.ToString(),
                                actEndSpan.Hours.ToString("00"),
                                actEndSpan.Minutes.ToString("00"),
                                actEndSpan.Seconds.ToString("00"));

                time.setText(Lang.get("tips_actOpaTime", ActivityModel.inst.getActivityEndTimeStrings(activity, true), actTime));
            }

        }
    }
    private void ShowItem(bool isRefresh = false)
    {
        // Only the first entry of baseData.items is shown; when the array is null or empty, the
        // whole item block is hidden.
        if (activity.baseData.items != null && activity.baseData.items.Length > 0)
        {
            if (showItems != null)//奖励道具
                showItems.SetActive(true);
            string itemid = activity.baseData.items[0];
            ItemConfig icfg = GameConfig.get<ItemConfig>(itemid);
            ItemData idata = BagModel.inst.GetItemBySid(itemid);
            // isRefresh true skips creating the CommonItem again so a refresh only updates the
            // name and count label.
            if (!isRefresh)
            {
                CommonItem awardObj = GetWidgets<CommonItem>(mAwardItem, showItem);
                awardObj.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo { I_ItemCfg = icfg, C_IsClick = true, C_Size = 0.8f, C_ShowTips = true });
            }
            // A null result from the bag means the player holds none, shown as the item name
            // followed by 0.
            if (idata != null)
                showItemName.setText(icfg.name + "：" + idata.count);
            else
                showItemName.setText(icfg.name + "：0");
        }
        else
        {
            if (showItems != null)//奖励道具
                showItems.SetActive(false);
        }
    }
    public void Load(ActivityData act)
    {
        // Must be called before the view is shown, because OnShow, ShowActContent and SetTimes all
        // read this field.
        activity = act;
    }
    protected override void OnShow()
    {
        base.OnShow();
        // The hero icon callback uses the same destroyed-view guard as the textures in Init.
        actDesc.setText(activity.desc);
        heroIcon.load(activity.GetRoleIcon(), () => {
            if (this == null)
                return;
            activity.MakeHroIconPerfect(heroIcon);
         });
        // ShowItem runs before ShowActContent, so the item block is filled whichever layout is
        // chosen.
        ShowItem();
        ShowActContent();
    }
    /// <summary>
    /// 展示活动内容
    /// </summary>
    void ShowActContent()
    {
        // With no exchange data neither root is activated and the deadlines stay unset.
        if (activity.obj == null)
            return;
        FestivalExChangeData data = activity.obj as FestivalExChangeData;
        FestivalExChangeData fesData = data;
        BetterList<ActivityExChangeData> list = fesData.dataList;
        //展示时间

        end = (!(activity.getTime == 0 || activity.getResultTime == 0))
            ? STime.ConvertLongDateTime(activity.startTime + activity.getTime + activity.getResultTime)
            : STime.ConvertLongDateTime(activity.startTime + activity.operationTime);
        openTime = STime.ConvertLongDateTime(activity.startTime + activity.operationTime);
        // A non-empty list selects the exchange layout; an empty one selects the notice layout
        // with drop descriptions.
        if (list.size > 0)
        {
            exchangeBgRoot.gameObject.SetActive(true);
            exchangeRoot.gameObject.SetActive(true);
            noExchangeRoot.gameObject.SetActive(false);
            // The labels are filled here at once so they are not blank until the first one-second
            // tick in Update.
            DateTime now = STime.getNowDateTime();
            TimeSpan endSpan = end - now;
            TimeSpan actEndSpan = openTime - now;
            string actTime;
            // Same rule as in SetTimes: past openTime the label shows the fixed "over" text.
            if (now > openTime)
            {
                time.setText(Lang.get("tips_fallTimeOver"));
            }
            else
            {
                string actReTime = Lang.get("remainTime",
                                    actEndSpan.Days.ToString(),
                                    actEndSpan.Hours.ToString("00"),
                                    actEndSpan.Minutes.ToString("00"),
                                    actEndSpan.Seconds.ToString("00"));

                time.setText(Lang.get("tips_actOpaTime", ActivityModel.inst.getActivityEndTimeStrings(activity, true), actReTime));
            }
            // The exchange countdown has no past-end check here; SetTimes empties the label on its
            // next tick if end has already passed.
            actTime = Lang.get("remainTime",
                                endSpan.Days.ToString(),
                                endSpan.Hours.ToString("00"),
                                endSpan.Minutes.ToString("00"),
                                endSpan.Seconds.ToString("00"));
            exchangeTime.setText(Lang.get("tips_exchangeTime", ActivityModel.inst.getRealEndTimeStr(activity, true), actTime));

            // Builds the rows last, after the layout and labels are set.
            InitExChangeTable(list);
        }
        else
        {
            exchangeBgRoot.gameObject.SetActive(false);
            // Notice layout: its textures are loaded on demand, and the countdown and drop
            // description are filled straight away by SetTimes and setDesc.
            noticeLabel.setText(string.Empty);
            timeTitle.load("Activity/activeTime", () =>
            {
                if (this == null)
                {
                    return;
                }
                timeTitle.MakePixelPerfect();
            });
            noExBg.load("Activity/active_noticeBg");
            noExDescBg.load("Activity/active_notice_descBg");
            timeFuiLabel.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
            exchangeRoot.gameObject.SetActive(false);
            noExchangeRoot.gameObject.SetActive(true);
            SetTimes();
            setDesc();
            // Only this branch clears the model's first-show red point flag.
            ActivityModel.inst.isFirstShowRedPoint = false;
            return;
        }

      

    }
    /// <summary>
    /// Builds the drop description from the three item id lists, joining the names of each group
    /// with "、" and skipping ids that have no ItemConfig.
    /// </summary>
    void setDesc() {
        FestivalExChangeData data = activity.obj as FestivalExChangeData;
        string PTString = "";
        string JYString = "";
        string EMString = "";
        //普通
        for (int i = 0; i < data.PTItems.Count; i++)
        {
            ItemConfig para = GameConfig.get<ItemConfig>(data.PTItems[i]);
            if (para != null)
            {
                if (PTString.IsNullOrEmpty())
                    PTString = PTString + para.name;
                else
                    PTString = PTString + "、" + para.name;
            }
        }
        //精英
        for (int j = 0; j < data.JYItems.Count; j++)
        {
            ItemConfig para = GameConfig.get<ItemConfig>(data.JYItems[j]);
            if (para != null)
            {
                if (JYString.IsNullOrEmpty())
                    JYString = JYString + para.name;
                else
                    JYString = JYString + "、" + para.name;
            }
        }
        for (int i=0;i<data.EMItems.Count;i++)
        {
            ItemConfig para = GameConfig.get<ItemConfig>(data.EMItems[i]);
            if (para != null)
            {
                if (EMString.IsNullOrEmpty())
                    EMString = EMString + para.name;
                else
                    EMString = EMString + "、" + para.name;
            }
        }
        // Each non-empty group becomes one localized line, and "\n" is added only between lines
        // that exist; names A and B plus EM name C with an empty JY list give the PT line, a
        // newline, then the EM line.
        string desc = PTString.IsNullOrEmpty() ? "" : Lang.get("tips_PTChapter", PTString); ;
        if (desc.IsNullOrEmpty())
            desc = desc + (JYString.IsNullOrEmpty() ? "" : Lang.get("tips_JYChapter", JYString));
        else
            desc = desc + (JYString.IsNullOrEmpty() ? "" : "\n" + Lang.get("tips_JYChapter", JYString));
        if (desc.IsNullOrEmpty())
            desc = desc + (EMString.IsNullOrEmpty() ? "" : Lang.get("tips_EMChapter", EMString));
        else
            desc = desc + (EMString.IsNullOrEmpty() ? "" : "\n" + Lang.get("tips_EMChapter", EMString));
        fallDescLabel.setText(desc);
    }
    /// <summary>
    /// Creates one row per exchange in orderList order; each row gets a handle from the outer
    /// combiner, and when all rows' item widgets have finished, ActivityView.Finish is called.
    /// </summary>
    private void InitExChangeTable(BetterList<ActivityExChangeData> list)
    {
        AsyncCombiner Combiner = new AsyncCombiner();
        Combiner.AddCompletionCall(() =>
        {
            BaseView.getView<ActivityView>().Finish();
        });
        //活动兑换列表 布局：倒计时 兑换描述 请求列表 奖励列表
        var rettyList = orderList(list);
        for (int i = 0; i < rettyList.Count; i++)
        {
            ActivityExChangeData exChangeData = rettyList[i];

            // Clones the hidden template as a child of mTable; the clone is activated on the next
            // lines.
            var obj = NGUITools.AddChild(mTable.gameObject, Item);
            //为了刷新ui，需要知道是哪个兑换
            obj.name = rettyList[i].id.ToString();
            obj.SetActive(true);

            FUILabel count = obj.transform.Find("count").GetComponent<FUILabel>();
            // A zero remaining count is coloured red; the label reads the localized prefix,
            // remaining count, "/", the total exchange count, then ")".
            var appendCount = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
            count.setText(Lang.get("ScriptLang_100") + appendCount + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");

            var getBtnObj = obj.transform.Find("get").gameObject;
            var btn = getBtnObj.GetComponent<FUIButton>();
            var label = find<FUILabel>(getBtnObj, "Label");
            var spriteBg = getBtnObj.GetComponent<UISprite>();
            //已经领取
            var gettedObj = obj.transform.Find("getted").gameObject;
            // The claimed badge and the button are mutually exclusive: the badge shows only when
            // nothing remains, the button only while something does.
            gettedObj.SetActive(exChangeData.surplusCount <= 0);
            //已经领取则按钮设置为不可见
            getBtnObj.SetActive(exChangeData.surplusCount > 0);
           
            if (exChangeData.surplusCount <= 0)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                spriteBg.color = DefColor.DISABLE_BTN;
            }
            else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
            {
                label.setText(Lang.get("exchangeBtn"));
               
            }
            else
            {
                label.setText(Lang.get("tips_exchange"));
            }
            // exChangeData is declared inside the loop body, so each row's click closure keeps its
            // own entry.
            btn.OnClickCallback = (GameObject arg0) => { ExChange(exChangeData); };

            // Each row's inner table gets its own handle; InitItemTable finishes it only after all
            // of that row's item widgets are ready.
            InitItemTable(exChangeData, obj.GetComponentInChildren<UITable>(), Combiner.CreateAsyncHandle());
        }
        mTable.repositionNow = true;
        // Runs only after every row's handle has been created.
        Combiner.RefreshAsyncHandles();
    }
    /// <summary>
    /// Puts exchangeable entries first (requirements met and remaining count above zero) in their
    /// original order, then the rest by remaining count descending; A ok, B none left, C 3 left but
    /// unaffordable, D ok gives A, D, C, B.
    /// </summary>
    private List<ActivityExChangeData> orderList(BetterList<ActivityExChangeData> list) {
        List<ActivityExChangeData> okList = new List<ActivityExChangeData>();
        List<ActivityExChangeData> noList = new List<ActivityExChangeData>();
        for (int i = 0; i < list.size; i++)
        {
            if (ActivityModel.inst.CheckNeedOk(list[i].need, false, null) && list[i].surplusCount > 0)
            {
                okList.Add(list[i]);
            }
            else {
                noList.Add(list[i]);
            }
        }
        if (noList.Count > 0)
        {
            // OrderByDescending is a stable sort, so entries with equal remaining counts keep
            // their input order.
            noList = noList.OrderByDescending(o => o.surplusCount).ToList();
            for (int i = 0; i < noList.Count; i++)
            {
                okList.Add(noList[i]);
            }
        }
        return okList;
    }
    /// <summary>
    /// 初始化table
    /// </summary>
    /// <param name="exChange"></param>
    /// <param name="table"></param>
    /// <param name="handle"></param>
    private void InitItemTable(ActivityExChangeData exChange, UITable table,AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner Combiner = new AsyncCombiner();
        Combiner.AddCompletionCall(handle.Finish);
        Utils.clearChild(table.transform);
        for (int i = 0; i < exChange.need.Length; i++)
        {
            // isNeed true marks these as costs, so InstanceObj colours their number red when the
            // player has less than required.
            InstanceObj(exChange.need[i], table, true, Combiner.CreateAsyncHandle());
        }
        GameObject go = NGUITools.AddChild(table.gameObject, to);
        go.SetActive(true);
        for (int i = 0; i < exChange.exChange.Length; i++)
        {
            InstanceObj(exChange.exChange[i], table, false, Combiner.CreateAsyncHandle());
        }
        // Repositioning is requested again here, and each widget's load callback also requests it,
        // so the table lays out after late-loading icons.
        table.repositionNow = true;
        Combiner.RefreshAsyncHandles();
    }
    /// <summary>
    /// 执行兑换
    /// </summary>
    /// <param name="exChangeData"></param>
    private void ExChange(ActivityExChangeData exChangeData)
    {
        // The checks below run in order: nothing left to exchange, requirements unmet,
        // bulk-exchange view, single request.
        if (ActivityModel.inst.CheckActivityTimeOver(activity))
        {
            Log.error(new object[]{"活动已经完成"});
        }
        if (exChangeData.surplusCount <= 0)
        {
            return;
        }
        if (!ActivityModel.inst.CheckNeedOk(exChangeData.need))
        {
            // Unmet requirements send the player to the jump target instead of exchanging.
            ActivityModel.inst.JumpFun(exChangeData.jump);
            return;
        }
        // Two or more possible exchanges open ExchangeCommView to choose a quantity; only a count
        // below two reaches the single request.
        int getExchangeCount = ActivityModel.inst.GetExchangeCanExchangeCount(exChangeData);
        if (getExchangeCount >= 2)
        {
            ExchangeCommView exchangeView = GetWidgets<ExchangeCommView>(this.ViewInfo.TransfDic["exchangeCommView"], transform);
            exchangeView.InitBuyView(exChangeData, activity, getExchangeCount, ExchangeType.normal);
            return;
        }
        ExchangeNet net = GameNetBase.getNet<ExchangeNet>();
        // Requests exactly one unit of this exchange for this activity.
        net.Exchange(activity.id, exChangeData.id, 1, delegate (ErlKVMessage msg)
        {
            // Only an "r_ok" reply whose "msg" value is an ErlArray is handled; each element is
            // turned into an AwardData for the award view.
            if (msg.Cmd.Equals("r_ok"))
            {
                if (msg.getValue("msg") is ErlArray)
                {
                    ErlArray info = msg.getValue("msg") as ErlArray;
                    List<AwardData> awardDatas = new List<AwardData>();
                    for (int i = 0; i < info.Value.Length; i++)
                    {
                        ErlArray data = info.Value[i] as ErlArray;
                        awardDatas.Add(new AwardData(data));
                    }
                    // Costs are deducted from the local models before the awards are shown.
                    ConsumeItem(exChangeData.need);
                    CommonGetAwardView awardView = GetWidgets<CommonGetAwardView>(this.ParentView.ViewInfo.TransfDic["GetAwardView"], this.transform);
                    awardView.ShowAwards(awardDatas, delegate
                    {
                        // Runs only after the award view's callback; RefreshData returns the
                        // activity with one more exchange of this id counted, and RefreshItem then
                        // redraws the rows.
                        activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString(), 1);//刷新数据
                        RefreshItem(exChangeData.surplusCount <= 0 || !ActivityModel.inst.CheckNeedOk(exChangeData.need, false, null));
                    });
                }
            }
        });
    }
    /// <summary>
    /// 消費道具
    /// </summary>
    /// <param name="consumes"></param>
    private void ConsumeItem(AwardData[] consumes)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            AwardData award = consumes[i];
            switch (award.mAwardType)
            {
                case AwardType.role_money:
                    // Gold costs use m_gold and rmb costs m_money, matching the fields InstanceObj
                    // displays for those types.
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, award.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, award.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(award.mItemData.sid, award.mItemData.count);
                    break;
            }
        }
    }
    /// <summary>
    /// 刷新条目内容
    /// </summary>
    private void RefreshItem(bool isReset)
    {
        FestivalExChangeData data = activity.obj as FestivalExChangeData;
        FestivalExChangeData fesData = data;
        BetterList<ActivityExChangeData> list = fesData.dataList;
        // Only the count label of the reward item is updated; its widget is not recreated.
        ShowItem(true);
        if (isReset)
        {

            Utils.clearChild(mTable.transform);
            scroll.ResetPosition();
            InitExChangeTable(list);
        }
        else
        {
            AsyncCombiner Combiner = new AsyncCombiner();
            Combiner.AddCompletionCall(() =>
            {
                BaseView.getView<ActivityView>().Finish();
            });
            //活动兑换列表 布局：倒计时 兑换描述 请求列表 奖励列表
            var rettyList = orderList(list);
            // In-place updates walk the rows in orderList order but do not move them, so on-screen
            // order stays as built.
            for (int i = 0; i < rettyList.Count; i++)
            {
                ActivityExChangeData exChangeData = rettyList[i];

                // Relies on InitExChangeTable having named each row with its exchange id.
                var obj = mTable.transform.Find(exChangeData.id.ToString());

                FUILabel count = obj.transform.Find("count").GetComponent<FUILabel>();
                var appendCount = exChangeData.surplusCount == 0 ? "[FF2B24]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
                count.setText(Lang.get("ScriptLang_100") + appendCount + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
                var getBtnObj = obj.transform.Find("get").gameObject;
                var btn = getBtnObj.GetComponent<FUIButton>();
                var label = find<FUILabel>(getBtnObj, "Label");
                var spriteBg = getBtnObj.GetComponent<UISprite>();
                //已经领取
                var gettedObj = obj.transform.Find("getted").gameObject;
                gettedObj.SetActive(exChangeData.surplusCount <= 0);
                // Same badge-and-button rule as in InitExChangeTable, applied to the existing row.
                getBtnObj.SetActive(exChangeData.surplusCount >0);
                if (exChangeData.surplusCount <= 0)
                {
                    btn.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                    spriteBg.color = DefColor.DISABLE_BTN;
                }
                else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
                {
                    label.setText(Lang.get("exchangeBtn"));
                }
                else
                {
                    label.setText(Lang.get("tips_exchange"));
                }
                // Reassigning the callback replaces the previous closure, so a click handles this
                // entry once.
                btn.OnClickCallback = (GameObject arg0) => { ExChange(exChangeData); };

                // InitItemTable clears and refills the row's item table, so the cost colours
                // reflect the player's current balances.
                InitItemTable(exChangeData, obj.GetComponentInChildren<UITable>(), Combiner.CreateAsyncHandle());
            }

            Combiner.RefreshAsyncHandles();
        }
    }
    /// <summary>
    /// 实例化对象 物品 英雄 副本 金币 钻石
    /// </summary>
    /// <param name="award"></param>
    /// <param name="table"></param>
    private void InstanceObj(AwardData award, UITable table, bool isNeed, AsyncCombiner.AsyncHandle handle)
    {
        Def.GoodsResType resType = Def.GoodsResType.None;
        // The widget is created before the type is known, so types that show nothing must destroy
        // it again in the default branch.
        CommonItem awardObj = GetWidgets<CommonItem>(mAwardItem, table.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                awardObj.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_gold, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.Gold < award.m_gold ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        // Each load callback requests a relayout and finishes this widget's
                        // handle, which feeds the row's combiner.
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                awardObj.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_money, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.RMB < award.m_money ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.stone:
                // Stones and props compare against the bag count; an item missing from the bag
                // counts as too few.
                ItemData hdata = BagModel.inst.GetItemBySid(award.m_stoneInfo.sid);

                awardObj.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(award.m_stoneInfo.baseData, award.m_stoneInfo.count, "") 
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        I_NumColor = isNeed && (hdata == null || hdata.count < award.m_stoneInfo.count) ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
                awardObj.InitCommonItem(CommonItemType.RESOURCE, 
                    new CommonResourceInfo(resType, award.m_guard_money, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.CoinAthena < award.m_guard_money ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
                awardObj.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_arena_money, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.CoinArena < award.m_arena_money ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go => 
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.army_money:
                resType = Def.GoodsResType.coinSociaty;
                awardObj.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_armyMoney, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.CoinSociaty < award.m_armyMoney ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.arena_some_money:
                resType = Def.GoodsResType.CoinArenaMore;
                awardObj.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(resType, award.m_arenaMore_money, true, 1)
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        Re_NumColor = isNeed && UserInfoModel.inst.CoinArenaMore < award.m_arenaMore_money ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.prop:
                ItemData idata = BagModel.inst.GetItemBySid(award.mItemData.sid);
                awardObj.InitCommonItem(CommonItemType.ITEM, 
                    new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "") 
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        I_NumColor = isNeed && (idata == null || idata.count < award.mItemData.count) ? "[FF2B24]" : "[FFFFFF]", 
                        C_ShowTips = true 
                    }
                    ,go => 
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            case AwardType.hero:
                // Heroes never get a red number; they show their star count instead.
                awardObj.InitCommonItem(CommonItemType.ROLE, 
                    new CommonRoleInfo(award.m_heroModelInfo.baseData) 
                    { 
                        C_IsClick = true, 
                        C_Size = 0.9f, 
                        R_showStar = true, 
                        R_StarNum = award.m_heroModelInfo.star, 
                        C_ShowTips = true 
                    }
                    ,go => 
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    }
                );
                break;
            // These award types, and any other with no case above, show no widget: the blank one goes
            // and the handle finishes at once.
            case AwardType.hero_exp:
            case AwardType.cash_rmb:
            case AwardType.give_rmb:
            case AwardType.integral:
            case AwardType.guard_star:
            case AwardType.honor_medal:
            case AwardType.single_cross_money:
            default:
                NGUITools.Destroy(awardObj.gameObject);
                handle.Finish();
                break;
        }
    }

   
}
