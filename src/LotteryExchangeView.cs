/*
 * Shows an exchange activity as a scrollable list of rows, where each row offers one reward bundle
 * for a ticket cost. After Awake and Init, Load must supply the activity before the view is shown,
 * because OnShow reads it. OnShow builds the rows through InitExChangeTable. A row's button calls
 * ExChange, which either sends a single exchange or opens a multi-exchange view. After a single
 * exchange succeeds, the spent costs are deducted from the local models and RefreshItem either
 * patches each row in place or rebuilds the whole list. Async icon loads are tracked with nested
 * AsyncCombiners so the parent ActivityView is told when every row has finished loading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Row and award widgets are cloned from templates. Item is a hidden child of this view, and
/// mAwardItem is supplied by the root view's transform dictionary.
/// </summary>
public class LotteryExchangeView : BaseViewWidgets
{

    FUILabel myTicket;
    FUIButton Lottery;
    GameObject Item;
    private Transform mAwardItem;
    FUILabel time;
    FUITexture bg;
    FUITexture heroIcon;
    FUITexture title;
	FUITexture titleBg;
    UIScrollView scroll;
	UITable mTable;
    ActivityData activity;
	GmRoleMessage mGmRoleMessage;

    protected override void Awake()
    {
        base.Awake();
        time = Utils.FindObj<FUILabel>(transform, "time");
        myTicket = Utils.FindObj<FUILabel>(transform, "myTicket");
        Lottery = Utils.FindObj<FUIButton>(transform, "Lottery");
        Item = Utils.FindObj<Transform>(transform, "item").gameObject;
        // The row template stays inactive so only its clones, activated in InitExChangeTable, are
        // visible.
        Item.SetActive(false);
        scroll = Utils.FindObj<UIScrollView>(transform, "Scroll");
		mTable = Utils.FindObj<UITable>(transform, "Scroll/Table");
        title = Utils.FindObj<FUITexture>(transform, "title");
		titleBg = Utils.FindObj<FUITexture>(transform, "title/bg");
        heroIcon = Utils.FindObj<FUITexture>(transform, "Container/heroIcon");
        bg = Utils.FindObj<FUITexture>(transform, "bg");
        bg.load("BgTexture/tex_0");
		title.load("Activity/title/exchange",()=>{
			// The texture load finishes later, so the callback checks Unity's destroyed-object
			// equality and skips MakePixelPerfect on a view that has already been destroyed.
			if (null == this)
            {
                // 已经释放
                return;
            }
			title.MakePixelPerfect();
		});
		titleBg.load("Activity/guang",()=>{
			if (null == this)
            {
                // 已经释放
                return;
            }
			titleBg.MakePixelPerfect();
		});
		// GmRoleMessage is attached here, so Load, which forwards the activity to it, only works
		// after Awake has run.
		mGmRoleMessage = transform.Find("heroMessage").gameObject.AddComponent<GmRoleMessage>();
		mGmRoleMessage.InitNeed();
    }
    public override void Init()
    {
        base.Init();
        // mAwardItem is the template that InitstanceObj passes to GetWidgets for each reward icon.
        mAwardItem = RootView.ViewInfo.TransfDic["Item"];
    }

    protected override void Start()
    {
        base.Start();
        Lottery.OnClickCallback = arg0 =>
        {
            // The event is dispatched only when the activity has a positive refId, so a refId of 0
            // leaves the button doing nothing.
            if (activity.refId > 0)
            {
                GlobalEvent.dispatch(eEventName.ActivityChoose, activity.refId);
            }
        };
    }


    public void Load(ActivityData act)
    {
        activity = act;
		mGmRoleMessage.GmRoleMessageShow(act);
    }

    protected override void OnShow()
    {
        base.OnShow();

        // The hero icon uses the same destroyed-view guard as the Awake texture loads before it
        // adjusts the icon size.
        heroIcon.load(activity.GetRoleIcon(), () =>
        {
            if (null == this)
            {
                // 已经释放
                return;
            }
            activity.MakeHroIconPerfect(heroIcon);
        });
        time.setText(ActivityModel.inst.getActivityEndTimeStr(activity));
        myTicket.setText(Lang.get("ScriptLang_117") + ActivityModel.inst.myTicket);

        if (activity.obj != null)
        {

            // activity.obj is untyped, so this cast assumes that exchange activities store a
            // BetterList of ActivityExChangeData there.
            BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;
            //排序，有房换在前，兑换已满后换在后面
            InitExChangeTable(list);
        }

    }

    void InitExChangeTable(BetterList<ActivityExChangeData> list)
    {
        // Each row gets one handle from this combiner, and that handle is finished by the row's
        // own inner combiner in InitItemTable. The completion call, which finishes ActivityView,
        // therefore depends on every award widget across all rows reporting back.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() =>
        {
            // 重构界面，清除guide
            getView<ActivityView>().Finish();
        });
        var earray = orderList(list);
        for (int i = 0; i < earray.Count; i++)
        {
            ActivityExChangeData exChangeData = earray[i];
            // Each row is named after its exchange id so that RefreshItem can find it again with
            // Find and not rebuild it.
            GameObject item = NGUITools.AddChild(mTable.gameObject, Item);
            item.name = earray[i].id.ToString();
            item.SetActive(true);
            FUILabel count = item.transform.Find("count").GetComponent<FUILabel>();
            // A zero remaining count gets a different colour tag from a non-zero count. A negative
            // count falls into the non-zero branch and is printed as it is.
            string tmpCount = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
            count.setText(Lang.get("ScriptLang_100") + tmpCount + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
            GameObject getObj = item.transform.Find("get").gameObject;
            FUILabel getLabel = find<FUILabel>(getObj, "Label");
            FUIButton getBtn = getObj.GetComponent<FUIButton>();
            GameObject getted = item.transform.Find("getted").gameObject;
            // The row shows either the "getted" marker (remaining count 0 or less) or the get
            // button (remaining count above 0), never both. The grey tint set below is therefore
            // applied to a button that is already hidden.
            getted.SetActive(exChangeData.surplusCount <= 0);
            getObj.SetActive(exChangeData.surplusCount > 0);
            if (!(exChangeData.surplusCount > 0))
            {
                getBtn.defaultColor = Color.gray;
                getBtn.hover = Color.gray;
                getBtn.pressed = Color.gray;
            }
            else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
            {
                getLabel.setText(Lang.get("exchangeBtn"));
            }
            // exChangeData is declared inside the loop, so each lambda captures its own row data
            // and not the final value of the loop.
            getBtn.OnClickCallback = arg0 => ExChange(exChangeData);

            FUILabel cost = item.transform.Find("ticket/val").GetComponent<FUILabel>();
            // The displayed cost is taken from the first need entry's ticket amount, so every
            // exchange's need array must have at least one element.
            cost.text = exChangeData.need[0].m_ticket.ToString();
            InitItemTable(earray[i], item.GetComponentInChildren<UITable>(), combiner.CreateAsyncHandle());
        }
        mTable.repositionNow = true;
        // Refresh is called only after all handles have been created, so the combiner knows the
        // full set of handles it has to wait for.
        combiner.RefreshAsyncHandles();
    }
    /// <summary>
    /// Rows that are affordable and still have uses come first, in their original order. All other
    /// rows follow, sorted by remaining count from highest to lowest, and OrderByDescending keeps
    /// ties in their original order. Example: A(affordable,2), B(not,3), C(affordable,0), D(not,1)
    /// gives A, B, D, C.
    /// </summary>
    List<ActivityExChangeData> orderList(BetterList<ActivityExChangeData> list)
    {
        List<ActivityExChangeData> eArr = new List<ActivityExChangeData>();
        List<ActivityExChangeData> eArr1 = new List<ActivityExChangeData>();
        for (int i = 0; i < list.size; i++)
        {
            if (ActivityModel.inst.CheckNeedOk(list[i].need, false) && list[i].surplusCount > 0)
            {
                eArr.Add(list[i]);
            }
            else
            {
                eArr1.Add(list[i]);
            }
        }
        if (eArr1.Count > 0)
        {
            eArr1 = eArr1.OrderByDescending(o => o.surplusCount).ToList();
            for (int i = 0; i < eArr1.Count; i++)
            {
                eArr.Add(eArr1[i]);
            }
        }

        return eArr;
    }

    void InitItemTable(ActivityExChangeData exChange, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        AsyncCombiner combiner = new AsyncCombiner();
        // The row's outer handle is finished through this inner combiner's completion, which ties
        // the row's completion to all of its award icons.
        combiner.AddCompletionCall(handle.Finish);
        for (int i = 0; i < exChange.exChange.Length; i++)
        {
            // One handle is created per award entry. InitstanceObj finishes it from the widget's
            // init callback.
            InitstanceObj(exChange.exChange[i], table, combiner.CreateAsyncHandle());
        }
        table.repositionNow = true;
        combiner.RefreshAsyncHandles();
    }

    void ExChange(ActivityExChangeData exChangeData)
    {
        // The checks run in this order: needs not met leads to a jump, no remaining uses or no
        // tickets only logs, and only a fully valid request reaches the server.
        if (!ActivityModel.inst.CheckNeedOk(exChangeData.need))
        {
            ActivityModel.inst.JumpFun(exChangeData.jump);
        }
        else if (!(exChangeData.surplusCount > 0))
        {
            Log.l("次数不足");
        }
        else if (ActivityModel.inst.myTicket <= 0)
        {
            Log.l("奖券不足");
        }
        else
        {
            int v = ActivityModel.inst.GetExchangeCanExchangeCount(exChangeData);
            // When the model reports two or more possible exchanges, ExchangeCommView handles the
            // amount and the request. Otherwise exactly one exchange is sent.
            if (v >= 2)
            {
                ExchangeCommView evView = GetWidgets<ExchangeCommView>(ViewInfo.TransfDic["exchangeCommView"], transform);
                evView.InitBuyView(exChangeData, activity, v);
            }
            else
                // 普通兑换
                GameNetBase.getNet<ExchangeNet>().Exchange(activity.id, exChangeData.id, 1, msg =>
                {
                    if (msg.Cmd.Equals("r_ok"))
                    {
                        // Only an ErlArray payload is treated as success. Each of its elements is
                        // itself an ErlArray that decodes to one AwardData.
                        if (msg.getValue("msg") is ErlArray)
                        {
                            ErlArray array = (ErlArray)msg.getValue("msg");
                            List<AwardData> temp = new List<AwardData>();
                            for (int i = 0; i < array.Value.Length; i++)
                            {
                                ErlArray e = (ErlArray)array.Value[i];
                                temp.Add(new AwardData(e));
                            }
                            // Costs are deducted locally once the server confirms, so the ticket
                            // label and bag stay in step without a new fetch.
                            ConsumeItem(exChangeData.need);
                            CommonGetAwardView view = GetWidgets<CommonGetAwardView>(
                                                                                            ParentView.ViewInfo.TransfDic["GetAwardView"],
                                                                                            transform);
                            view.ShowAwards(temp, () =>
                            {
                                activity = ActivityModel.inst.RefreshData(activity.id, exChangeData.id.ToString(), 1);
                                // The remaining count is read when the award popup closes. If the
                                // clicked entry is used up, the list is rebuilt so it can be
                                // re-sorted. Otherwise the rows are only patched.
                                RefreshItem(exChangeData.surplusCount <= 0);
                            });
                        }
                    }
                });
        }
    }



    /// <summary>
    /// Only money, rmb, item and ticket costs are deducted. Any other award type in the need array
    /// is skipped.
    /// </summary>
    void ConsumeItem(AwardData[] consumes)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            AwardData d = consumes[i];
            switch (d.mAwardType)
            {
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, d.m_gold);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, d.m_money);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(d.mItemData.sid, d.mItemData.count);
                    break;
                case AwardType.securities:
                    ActivityModel.inst.myTicket -= d.m_ticket;
                    break;
            }
        }
    }

    void RefreshItem(bool isReset)
    {
        myTicket.setText(Lang.get("ScriptLang_117") + ActivityModel.inst.myTicket);

        BetterList<ActivityExChangeData> list = (BetterList<ActivityExChangeData>)activity.obj;
        // 兑换完毕
        if (isReset)
        {
            // A full rebuild clears the old rows and resets the scroll position before
            // InitExChangeTable creates the rows again in orderList order.
            Utils.clearChild(mTable.transform);
            scroll.ResetPosition();
            //刷新列表
            InitExChangeTable(list);
        }
        else
        { 
            // The in-place path keeps the current row order and finds each row by id. It therefore
            // needs a row to already exist for every entry in the list.
            for (int i = 0; i < list.size; i++)
            {
                ActivityExChangeData exChangeData = list[i];
                Transform item = mTable.transform.Find(exChangeData.id.ToString());
                FUILabel count = item.Find("count").GetComponent<FUILabel>();
                string tmpCount = exChangeData.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
                count.setText(Lang.get("ScriptLang_100") + tmpCount + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
                GameObject getObj = item.transform.Find("get").gameObject;
                FUILabel getLabel = find<FUILabel>(getObj, "Label");
                FUIButton getBtn = getObj.GetComponent<FUIButton>();
                GameObject getted = item.transform.Find("getted").gameObject;
                getted.SetActive(exChangeData.surplusCount <= 0);
                getObj.SetActive(exChangeData.surplusCount > 0);
                if (!(exChangeData.surplusCount > 0))
                {
                    getBtn.defaultColor = Color.gray;
                    getBtn.hover = Color.gray;
                    getBtn.pressed = Color.gray;
                }
                else if (!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
                {
                    getLabel.setText(Lang.get("exchangeBtn"));
                }
                // The click handler is reassigned so the row acts on the current list entry, which
                // may be a new object after RefreshData.
                getBtn.OnClickCallback = arg0 => ExChange(exChangeData);
            }
        }

    }

    void InitstanceObj(AwardData award, UITable table, AsyncCombiner.AsyncHandle handle)
    {
        // type is set only for the two resource cases, because item and hero awards carry their
        // own base data.
        Def.GoodsResType type = global::Def.GoodsResType.None;
        CommonItem item = GetWidgets<CommonItem>(mAwardItem, table.transform);
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                type = Def.GoodsResType.money;
                item.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_gold, true)
                    {
                        C_IsClick = true,
                        C_Size = 0.9f,
                        C_ShowTips = true
                    },
                    (go) =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    });
                break;
            case AwardType.rmb:
                type = Def.GoodsResType.rmb;
                item.InitCommonItem(CommonItemType.RESOURCE,
                    new CommonResourceInfo(type, award.m_money, true)
                    {
                        C_IsClick = true,
                        C_Size = 0.9f,
                        C_ShowTips = true
                    },
                    (go) =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    });
                break;
            case AwardType.prop:
                item.InitCommonItem(CommonItemType.ITEM,
                    new CommonItemInfo(award.mItemData.baseData, award.mItemData.count, "", false)
                    {
                        C_IsClick = true,
                        C_Size = 0.9f,
                        C_ShowTips = true
                    },
                    (go) =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    });
                break;
            case AwardType.hero:
                item.InitCommonItem(CommonItemType.ROLE,
                    new CommonRoleInfo(award.m_heroModelInfo.baseData)
                    {
                        R_showStar = true,
                        C_IsClick = true,
                        C_Size = 0.9f,
                        C_ShowTips = true
                    },
                    (go) =>
                    {
                        table.repositionNow = true;
                        handle.Finish();
                    });
                break;
        }
    }
}
