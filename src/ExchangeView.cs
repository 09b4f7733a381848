/*
 * Shows an activity's exchange list. Each row shows its costs, an arrow, its rewards, the
 * remaining count, a VIP lock and a button. Init finds the widgets and loads textures; OnShow
 * builds the rows from activity.obj, a BetterList<ActivityExChangeData>, and subscribes to two
 * global events that OnDestroy removes. CommonInitListItem reuses or clones rows. Each
 * asynchronous item load finishes a handle of an AsyncCombiner, whose completion calls
 * ActivityView.Finish. A row's button calls ExChange: a single exchange is requested directly when
 * fewer than two are possible; otherwise an ExchangeCommView popup picks the count and later
 * reports back through UpdateExchangeCommView.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public partial class ExchangeView : BaseViewWidgets
{
    /// <summary>
    /// Row template, hidden in Init and cloned by CommonInitListItem when the table has too few
    /// children.
    /// </summary>
    GameObject Item;
    Transform mAwardItem;
    /// <summary>
    /// Arrow object cloned into each row between its costs and its rewards.
    /// </summary>
    GameObject to;
    FUILabel time;
    UIScrollView scroll;
    UITable mTable;
    FUITexture title;
    FUITexture titleBg;
    FUITexture heroIcon;
    FUITexture bg;


    /// <summary>
    /// Set by Load and read throughout; its obj holds the rows' ActivityExChangeData list.
    /// </summary>
    ActivityData activity;

    ActivityRestTime mRestTime;
    /// <summary>
    /// The texture callbacks test this == null because Unity reports destroyed objects as null, so
    /// they skip work if the view was destroyed before the texture arrived.
    /// </summary>
    public override void Init()
    {
        base.Init();
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
        time = Utils.FindObj<FUILabel>(transform, "time");
        Item = Utils.FindObj<Transform>(transform, "item").gameObject;
        Item.SetActive(false);
        to = Utils.FindObj<Transform>(transform, "to").gameObject;
        scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
        mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");
        title = Utils.FindObj<FUITexture>(transform, "Title");
        titleBg = Utils.FindObj<FUITexture>(transform, "Title/bg");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");

        bg.load("BgTexture/tex_0");

        title.load("Activity/title/exchange", delegate
        {
            if (null == this)
                return;
            title.MakePixelPerfect();
        });
        titleBg.load("Activity/guang", delegate
        {
            if (null == this)
                return;
            titleBg.MakePixelPerfect();
        });

        // The rest-time component is added at runtime to the restTime child; Load hands it the
        // activity.
        mRestTime = transform.Find("restTime").gameObject.AddComponent<ActivityRestTime>();
    }

    /// <summary>
    /// Stores the activity. The callback given to CheckHaveRest reloads the latest copy from
    /// activityHash by id and rebuilds the rows from it.
    /// </summary>
    public void Load(ActivityData act)
    {
        activity = act;

        mRestTime.CheckHaveRest(act, () =>
            {
                Load(ActivityModel.inst.activityHash[activity.id]);

                if (activity.obj != null)
                {
                    BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;
                    InitExChangeTable(list);
                }

            });
    }

    /// <summary>
    /// Dereferences activity straight away, so Load must have been called before the view is shown.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();
        heroIcon.load(activity.GetRoleIcon(), delegate
        {
            if (null == this)
                return;
            activity.MakeHroIconPerfect(heroIcon);
        });

        time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));

        if (activity.obj != null)
        {
            BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;
            InitExChangeTable(list);
        }


        // Added on each show and removed only in OnDestroy.
        GlobalEvent.add(eEventName.ExchangeRefresh, Refresh);
        GlobalEvent.add(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.ExchangeRefresh, Refresh);
        GlobalEvent.remove(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }

    void UpdateExchangeCommView(params object[] msg)
    {
        // msg[0] is the ActivityExChangeData sent by ExchangeCommView; the second argument
        // (activity or lottery data) is not read.
        ActivityExChangeData data = msg[0] as ActivityExChangeData;

        //刷新显示
        RefreshItem(data.surplusCount <= 0);
    }

    /// <summary>
    /// Acts only when the first argument is an ActivityData whose id matches the shown activity;
    /// that activity is then reloaded and its rows rebuilt.
    /// </summary>
    void Refresh(params object[] msg)
    {
        if (msg.Length != 0 && msg[0] is ActivityData)
        {
            ActivityData t_Act = msg[0] as ActivityData;
            if (t_Act.id.Equals(activity.id))
            {
                Load(activity);
                if (activity.obj != null)
                {
                    BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;
                    InitExChangeTable(list);
                }
            }
        }
    }

    /// <summary>
    /// Fills the children of gridOrTable in order. Spare children are hidden, and missing ones are
    /// cloned from Item. For example, with 5 children and 3 entries, the first 3 are filled and 2
    /// are hidden; with 2 children and 4 entries, 2 are reused and 2 clones added. Each filled row
    /// takes a fresh handle from combiner and receives it through call.
    /// </summary>
    public void CommonInitListItem(AsyncCombiner combiner, Transform gridOrTable, List<ActivityExChangeData> datas, CallBack<ActivityExChangeData, Transform, AsyncCombiner.AsyncHandle> call)
    {
        int childCount = gridOrTable.childCount;
        if (childCount >= datas.Count)
        {
            var startIndex = 0;
            for (int i = 0; i < childCount; i++)
            {
                var item = gridOrTable.GetChild(i);
                if (startIndex < datas.Count)
                {
                    if (!item.gameObject.activeSelf)
                        item.gameObject.SetActive(true);
                    call(datas[startIndex], item, combiner.CreateAsyncHandle());
                    startIndex++;
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < datas.Count; i++)
            {
                if (i < childCount)
                {
                    var item = gridOrTable.GetChild(i);
                    if (!item.gameObject.activeSelf)
                        item.gameObject.SetActive(true);
                    call(datas[i], item, combiner.CreateAsyncHandle());
                }
                else
                {
                    var item = NGUITools.AddChild(gridOrTable.gameObject, Item);
                    item.SetActive(true);
                    call(datas[i], item.transform, combiner.CreateAsyncHandle());
                }
            }
        }

        // Called after every handle has been created, so the combiner knows the full set it is
        // waiting for.
        combiner.RefreshAsyncHandles();
    }

    void InitExChangeTable(BetterList<ActivityExChangeData> list)
    {
        // The completion call tells ActivityView that loading is done once every row's handle has
        // finished.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() =>
            {
                BaseView.getView<ActivityView>().Finish();
            });

        //排序
        List<ActivityExChangeData> datas = orderList(list);

        CommonInitListItem(combiner, mTable.transform, datas, LoadOneExChangeItem);

        // Asks the table to lay out the rows again, because rows may have been shown, hidden or
        // added.
        mTable.repositionNow = true;

        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Each row waits on a sub-combiner for its item icons, then finishes the handle it was given.
    /// The row is renamed to the exchange id.
    /// </summary>
    void LoadOneExChangeItem(ActivityExChangeData exChangeData, Transform exChangeItem, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner subcombiner = new AsyncCombiner();
        subcombiner.AddCompletionCall(handle.Finish);

        exChangeItem.name = exChangeData.id.ToString();

        FUILabel count = exChangeItem.transform.Find("count").GetComponent<FUILabel>();
        // NGUI colour tags: a remaining count of 0 is drawn in red, other counts in brown,
        // followed by "/total".
        var str = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
        count.setText(Lang.get("ScriptLang_100") + str + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
        GameObject go = exChangeItem.transform.Find("get").gameObject;
        FUIButton get = go.GetComponent<FUIButton>();

        FUILabel Label = this.find<FUILabel>(go, "Label");

        UISprite sprite = go.GetComponent<UISprite>();

        GameObject mGetted = exChangeItem.transform.Find("getted").gameObject;
        // An exhausted row shows the "getted" mark instead of the button.
        mGetted.SetActive(exChangeData.surplusCount <= 0);
        go.SetActive(exChangeData.surplusCount > 0);


        var vipLock = this.find<FUILabel>(exChangeItem, "Vip");
        // The VIP label shows only when a VIP level is set and it is above the player's level; its
        // text is set whenever a level is set.
        vipLock.gameObject.SetActive(exChangeData.VipLv > 0 && exChangeData.VipLv > UserInfoModel.inst.vip);
        if (exChangeData.VipLv > 0)
        {
            vipLock.setText(Lang.get("tips_chongxue2", "VIP", exChangeData.VipLv.ToString()));
        }

        // Order matters. The first branch resets an available button to Normal; the next chain
        // then overrides it to Disabled when the row is exhausted or the VIP level is too low, or
        // when the costs are unmet and there is no jump target (empty or "none"). With a jump
        // target, only the label changes, and clicking leads to JumpFun in ExChange.
        if (exChangeData.surplusCount > 0)
        {
            get.SetBttonDisableState(UIButtonColor.State.Normal, false);
            sprite.color = DefColor.WHITE;
        }
        if (exChangeData.surplusCount <= 0 || exChangeData.VipLv > UserInfoModel.inst.vip)
        {
            get.SetBttonDisableState(UIButtonColor.State.Disabled, false);
            sprite.color = DefColor.DISABLE_BTN;
        }
        else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
        {
            if (string.IsNullOrEmpty(exChangeData.jump) || exChangeData.jump.Equals("none"))
            {
                get.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                sprite.color = DefColor.DISABLE_BTN;
            }
            else
            { 
                Label.setText(Lang.get("exchangeBtn"));
            }
        }

        // Assigned with "=", so a reused row's handler points at its current data.
        get.OnClickCallback = (arg0) => ExChange(exChangeData);
        InitItemTable(exChangeData, exChangeItem.GetComponentInChildren<UITable>(), subcombiner.CreateAsyncHandle());
        subcombiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Rows that can be exchanged now (costs met and remaining above 0) come first, in list order.
    /// All others follow, sorted by remaining count, highest first, with ties kept in list order.
    /// For example, A(ok, 3), B(unmet, 5), C(0 left), D(unmet, 1) becomes A, B, D, C.
    /// </summary>
    List<ActivityExChangeData> orderList(BetterList<ActivityExChangeData> list)
    {
        List<ActivityExChangeData> models = new List<ActivityExChangeData>();
        List<ActivityExChangeData> modelss = new List<ActivityExChangeData>();
        for (int i = 0; i < list.size; i++)
        {
            if (ActivityModel.inst.CheckNeedOk(list[i].need, false) && list[i].surplusCount > 0)
            {
                models.Add(list[i]);
            }
            else
            {
                modelss.Add(list[i]);
            }
        }
        if (modelss.Count > 0)
        {
            modelss = modelss.OrderByDescending(o => o.surplusCount).ToList();
            for (int i = 0; i < modelss.Count; i++)
            {
                models.Add(modelss[i]);
            }
        }
        return models;
    }

    /// <summary>
    /// Clears the row's table, then adds the cost items, the arrow and the reward items. The row's
    /// handle finishes once every item load has finished its own handle.
    /// </summary>
    void InitItemTable(ActivityExChangeData exChange, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(handle.Finish);

        Utils.clearChild(table.transform);

        for (int i = 0; i < exChange.need.Length; i++)
        {
            InitstanceObj(exChange.need[i], table, true, combiner.CreateAsyncHandle());
        }

        var t = NGUITools.AddChild(table.gameObject, to);
        t.SetActive(true);

        for (int i = 0; i < exChange.exChange.Length; i++)
        {
            InitstanceObj(exChange.exChange[i], table, false, combiner.CreateAsyncHandle());
        }

        table.repositionNow = true;

        combiner.RefreshAsyncHandles();
    }



    /// <summary>
    /// Flow for one row's button. An exhausted row does nothing. When the costs are unmet, it jumps
    /// if a target exists and otherwise does nothing. When the costs are met, a VIP level that is
    /// too low shows a recharge prompt; otherwise it either exchanges once or opens the count
    /// popup.
    /// </summary>
    void ExChange(ActivityExChangeData exChangeData)
    {
        if (ActivityModel.inst.CheckActivityTimeOver(activity))
        {
            Log.error("活动已经完成");
        }

        if (exChangeData.surplusCount <= 0)
            return;

        // Called without the second argument, unlike the display checks, which pass false.
        if (!ActivityModel.inst.CheckNeedOk(exChangeData.need))
        {
            if (string.IsNullOrEmpty(exChangeData.jump) || exChangeData.jump.Equals("none"))
                return;
            ActivityModel.inst.JumpFun(exChangeData.jump);
        }
        else
        {
            if (exChangeData.VipLv > UserInfoModel.inst.vip)
            {
                MessageBoxInfo msg = new MessageBoxInfo();
                msg.title = Lang.get("tips_act_vip_title");
                msg.content = Lang.get("tips_act_vip_content");
                msg.btns = Lang.get("tips_act_vip_btn");
                msg.callback = (type, args) =>
                {
                    // Button index 1 of the message box opens the recharge view.
                    if (type == 1)
                    {
                         ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                };
                GlobalEvent.dispatch(eEventName.MessageBoxShow, msg);
                return;
            }

            var canExNum = ActivityModel.inst.GetExchangeCanExchangeCount(exChangeData);
            // With 0 or 1 possible, a single exchange is sent directly, because the count popup
            // needs a cap of at least 2 to be useful.
            if (canExNum < 2)
            {
                GameNetBase.getNet<ExchangeNet>().Exchange(activity.id, exChangeData.id, 1, msg =>
                {
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        if (msg.getValue("msg") is ErlArray)
                        {
                            ErlArray items = (ErlArray)msg.getValue("msg");
                            List<AwardData> Awards = new List<AwardData>();

                            for (int i = 0; i < items.Value.Length; i++)
                            {
                                ErlArray item = (ErlArray)items.Value[i];

                                Awards.Add(new AwardData(item));
                            }

                            // Deducts one unit of each cost locally, to match the count of 1 sent
                            // above.
                            ConsumeItem(exChangeData.need);


                            var mGetAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                            mGetAwardView.ShowAwards(Awards, () =>
                                {
                                    // Refreshes the activity with a count of 1 after the award
                                    // view closes, then updates the rows in place.
                                    activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString(), 1);
                                    RefreshItem(exChangeData.surplusCount <= 0);
                                });
                        }
                    }
                });
            }
            else
            {
                // The popup is created under this view with the exchangeable count as its cap; it
                // reports back through UpdateExchangeCommView.
                var comm = GetWidgets<ExchangeCommView>(ViewInfo.TransfDic["exchangeCommView"], transform);
                comm.InitBuyView(exChangeData, activity, canExNum, ExchangeType.normal);
            }
        }
    }

    /// <summary>
    /// Removes one unit of each gold, rmb or prop cost; other award types are skipped.
    /// </summary>
    void ConsumeItem(AwardData[] consumes)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            AwardData c = consumes[i];
            switch (c.mAwardType)
            {
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, c.m_gold);
                    break;
                case AwardType.rmb:
					UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, c.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(c.mItemData.sid, c.mItemData.count);
                    break;
            }
        }
    }

    /// <summary>
    /// Updates the existing rows in place, pairing the i-th child from mTable.GetChildList with the
    /// i-th entry of activity.obj. It needs at least as many children as entries, or the indexing
    /// throws.
    /// </summary>
    void RefreshItem(bool isReset)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() =>
            {
                BaseView.getView<ActivityView>().Finish();
            });

        BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;

        for (int i = 0; i < list.size; i++)
        {
            Transform exChangeItem = mTable.GetChildList()[i];
            ActivityExChangeData t_exChange = list[i];
            FUILabel count = this.find<FUILabel>(exChangeItem, "count");
			// Same count text as LoadOneExChangeItem, except that 0 uses the colour tag FF2B24.
			var str = t_exChange.surplusCount == 0 ? "[FF2B24]0[-]" : "[5C3718]" + t_exChange.surplusCount + "[-]";
			count.setText(Lang.get("ScriptLang_100") + str + "[5C3718]/" + t_exChange.exChangeCount + " )[-]");

            GameObject go = exChangeItem.transform.Find("get").gameObject;
            FUIButton get = go.GetComponent<FUIButton>();

            FUILabel Label = this.find<FUILabel>(go, "Label");

            UISprite sprite = go.GetComponent<UISprite>();

            GameObject mGetted = exChangeItem.transform.Find("getted").gameObject;
            mGetted.SetActive(t_exChange.surplusCount <= 0); ;
            go.SetActive(t_exChange.surplusCount > 0);


            if (t_exChange.surplusCount > 0)
            {
                get.SetBttonDisableState(UIButtonColor.State.Normal, false);
                sprite.color = DefColor.WHITE;

            }

            if (t_exChange.surplusCount <= 0)
            {
                get.SetBttonDisableState(UIButtonColor.State.Disabled, false);
                sprite.color = DefColor.DISABLE_BTN;
            }
            else if (!ActivityModel.inst.CheckNeedOk(t_exChange.need, false))
            {
                Label.setText(Lang.get("exchangeBtn"));
            }


            get.OnClickCallback = (arg0) => ExChange(t_exChange);

            // Rebuilds the row's items; every row's handle must finish before ActivityView.Finish
            // runs.
            InitItemTable(t_exChange, exChangeItem.GetComponentInChildren<UITable>(), combiner.CreateAsyncHandle());
        }


        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Costs load through LoadConsumeItem and rewards through LoadAwardItem, both at scale 0.9.
    /// Each load's callback lays out the table again and finishes its handle.
    /// </summary>
    void InitstanceObj(AwardData award, UITable table, bool isNeed, AsyncCombiner.AsyncHandle handle)
    {
        var awardItem = GetWidgets<CommonItem>(mAwardItem, table.transform);

        if (isNeed)
        {
            ItemUtils.LoadConsumeItem(awardItem, award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (g, info) =>
                {
                    table.repositionNow = true;
                    handle.Finish();
                });
        }
        else
        {
            ItemUtils.LoadAwardItem(awardItem, award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (g, info) =>
                {
                    table.repositionNow = true;
                    handle.Finish();
                });
        }
    }
}
