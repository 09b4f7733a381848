/*
 * Shows the exchange list of one exchange activity: two time ranges, then one row per exchange
 * entry with the remaining count, cost items, reward items and a confirm button. The owner calls
 * SetView(ActivityData) first, to store the activity and sort its entries. Start then writes the
 * time labels, subscribes to UpdateExchangeCommView and builds the rows. An exchange either sends
 * a single unit straight to the server or opens ExchangeCommView when more can be taken. Either
 * way the rows are then refilled in place by position from re-sorted data, and a red-point event
 * is sent for the activity.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Linq;

public class TradeWidget : BaseViewWidgets
{
    [ViewComponentBind("Scroll")]
    public UIScrollView UI_Scroll;
    [ViewComponentBind("Scroll/Table")]
    public UITable UI_Table;
    [ViewComponentBind("subtitle1/starttime")]
    public FUILabel UI_starttime;
    [ViewComponentBind("subtitle2/endtime")]
    public FUILabel UI_endtime;
    [ViewComponentBind("item")]
    public Transform UI_item;

    /// <summary>
    /// Raw entries from m_actData.obj, cast to BetterList.
    /// </summary>
    BetterList<ActivityExChangeData> TradeList;
    /// <summary>
    /// Entries in display order, from orderList; the parameterless SetView builds one row per
    /// entry.
    /// </summary>
    List<ActivityExChangeData> TradeDataList;
    Transform m_item;
    ActivityData m_actData;

    public void SetView(ActivityData actData)
    {
        m_item = RootView.ViewInfo.TransfDic["Item"];

        m_actData = actData;
        // m_actData.obj must hold a BetterList<ActivityExChangeData>, or the cast throws
        // InvalidCastException.
        TradeList = (BetterList<ActivityExChangeData>)m_actData.obj;
        TradeDataList = orderList(TradeList);
    }

    protected override void Start()
    {
        base.Start();

        #region 时间转换

        // Example: startTime 100, getTime 50 and getResultTime 20 give an end of 170; with
        // getResultTime 0 and operationTime 40 the end is 140.
        long endTime = m_actData.startTime;
        if (m_actData.getResultTime == 0)
            endTime += m_actData.operationTime;
        else
            endTime += m_actData.getTime + m_actData.getResultTime;

        // The first label runs from startTime to startTime plus operationTime; the second runs
        // from startTime plus getTime to the end computed above.
        UI_starttime.setText(SetTimeString(m_actData.startTime) + "~" + SetTimeString(m_actData.startTime + m_actData.operationTime));
        UI_endtime.setText(SetTimeString(m_actData.startTime + m_actData.getTime) + "~" + SetTimeString(endTime));

        #endregion

        GlobalEvent.add(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);

        // The parameterless SetView builds the rows from TradeDataList.
        SetView();
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UpdateExchangeCommView, UpdateExchangeCommView);
    }

    /// <summary>
    /// Entries whose surplusCount is above zero keep their list order and come first. The rest are
    /// stably sorted by surplusCount, ascending, and appended after them. Example: counts 0, 3, -1,
    /// 2 come out as 3, 2, -1, 0. An empty input gives an empty list.
    /// </summary>
    List<ActivityExChangeData> orderList(BetterList<ActivityExChangeData> list)
    {
        var a_canTradeList = new List<ActivityExChangeData>();
        var b_cantTradeList = new List<ActivityExChangeData>();

        for (int i = 0; i < list.size; i++)
        {
            if (list[i].surplusCount > 0)
            {
                a_canTradeList.Add(list[i]);
            }
            else
            {
                b_cantTradeList.Add(list[i]);
            }
        }

        b_cantTradeList = b_cantTradeList.OrderBy(o => o.surplusCount).ToList();

        if (b_cantTradeList.Count > 0)
        {
            if (a_canTradeList.Count > 0)
            {
                for (int i = 0; i < b_cantTradeList.Count; i++)
                {
                    a_canTradeList.Add(b_cantTradeList[i]);
                }
            }
            else
                a_canTradeList = b_cantTradeList;
        }

        return a_canTradeList;
    }

    /// <summary>
    /// Does nothing if the entry has no remaining count or if CheckNeedOk with true rejects the
    /// cost. When more than one unit can be taken, ExchangeCommView handles the amount; otherwise
    /// one unit is requested directly.
    /// </summary>
    void Exchange(ActivityExChangeData data)
    {
        if (data.surplusCount <= 0)
        {
            return;
        }

        bool isOk = ActivityModel.inst.CheckNeedOk(data.need, true);
        if (!isOk)
        {
            return;
        }

        int maxCount = ActivityModel.inst.GetExchangeCanExchangeCount(data);

        if (maxCount > 1)
        {
            ExchangeCommView commView = GetWidgets<ExchangeCommView>(ViewInfo.TransfDic["exchangeCommView"], transform);
            commView.InitBuyView(data, m_actData, maxCount, ExchangeType.normal);
        }
        else
        {
            // On an r_ok reply that carries an array, each element becomes an AwardData; any other
            // reply is ignored here.
            GameNetBase.getNet<ExchangeNet>().Exchange(m_actData.id, data.id, 1, delegate (ErlKVMessage msg)
            {
                if (msg.Cmd.Equals("r_ok"))
                {
                    if (msg.getValue("msg") is ErlArray)
                    {
                        ErlArray _array = (ErlArray)msg.getValue("msg");
                        List<AwardData> awardList = new List<AwardData>();
                        for (int i = 0; i < _array.Value.Length; i++)
                        {
                            ErlArray _temp = (ErlArray)_array.Value[i];
                            awardList.Add(new AwardData(_temp));
                        }

                        // Costs are deducted locally before the rewards are shown.
                        ConsumeItem(data.need);
                        CommonGetAwardView _awardview = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
                        _awardview.ShowAwards(awardList, () =>
                        {
                            // Once the award view calls back, the local record is updated for one
                            // unit and the red points are rechecked. The existing rows are then
                            // refilled by index in sorted order, and rows beyond the new list
                            // length are left as they were.
                            m_actData = ActivityModel.inst.RefreshData(m_actData.id, data.id.ToString(), 1);
                            GlobalEvent.dispatch(eEventName.NewYearActsRed, m_actData.id);
                            int childCount = UI_Table.transform.childCount;
                            var ExChanegDataList = orderList((BetterList<ActivityExChangeData>)m_actData.obj);
                            for (int i = 0; i < childCount; i++)
                            {
                                var item = UI_Table.transform.GetChild(i);
                                if (i < ExChanegDataList.Count)
                                {
                                    var exchangeData = ExChanegDataList[i];
                                    RefreshItem(item, exchangeData);
                                }
                            }
                        });
                    }
                }
            });
        }
    }

    /// <summary>
    /// Event handler: msg[1] must be the updated ActivityData. It refreshes the red points and
    /// refills the rows the same way as the single-unit path.
    /// </summary>
    private void UpdateExchangeCommView(params object[] msg)
    {
        m_actData = msg[1] as ActivityData;
        GlobalEvent.dispatch(eEventName.NewYearActsRed, m_actData.id);
        var TradeDataList = orderList((BetterList<ActivityExChangeData>)m_actData.obj);
        int childCount = UI_Table.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var item = UI_Table.transform.GetChild(i);
            if (i < TradeDataList.Count)
            {
                var exchangeData = TradeDataList[i];
                RefreshItem(item, exchangeData);
            }
        }
    }
    
    /// <summary>
    /// Deducts only role_money, rmb and prop costs; other award types are not deducted here, and
    /// role_money and rmb amounts are cast to int.
    /// </summary>
    void ConsumeItem(AwardData[] consumes)
    {
        for (int i = 0; i < consumes.Length; i++)
        {
            var _award = consumes[i];
            switch (_award.mAwardType)
            {
                case AwardType.role_money:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, (int)_award.mCount);
                    break;
                case AwardType.rmb:
                    UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, (int)_award.mCount);
                    break;
                case AwardType.prop:
                    BagModel.inst.RemoveItem(_award.mItemData.sid, _award.mItemData.count);
                    break;
            }
        }
    }

    /// <summary>
    /// Loads a cost item (isNeed true) or a reward item into table; each load callback flags the
    /// table for relayout.
    /// </summary>
    void InitItem(AwardData _award, Transform table, bool isNeed)
    {
        CommonItem item = GetWidgets<CommonItem>(m_item, table);
        if (isNeed)
        {
            ItemUtils.LoadConsumeItem(item, _award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true },
                (go, info) =>
                {
                    table.GetComponent<UITable>().repositionNow = true;
                });
        }
        else
        {
            ItemUtils.LoadAwardItem(item, _award, new GeneralCommonInfo() { C_IsClick = true, C_Size = 0.9f, C_ShowTips = true }, (go, info) =>
            {
                table.GetComponent<UITable>().repositionNow = true;
            });
        }
    }
    
    /// <summary>
    /// Formats a timestamp as month and day through the dateMonthDay text.
    /// </summary>
    string SetTimeString(long time)
    {
        DateTime endTime = STime.ConvertLongDateTime(time);
        string timeStr = Lang.get("dateMonthDay", endTime.Month, endTime.Day);

        return timeStr;
    }

    /// <summary>
    /// Creates one row per sorted entry, names it by entry id, and lays out the table once at the
    /// end.
    /// </summary>
    void SetView()
    {
        for (int i = 0; i < TradeDataList.Count; i++)
        {
            GameObject obj = GameUtils.AddChild(UI_item.gameObject, UI_Table.transform);
            obj.SetActive(true);
            var data = TradeDataList[i];
            obj.name = data.id.ToString();

            var surplus = obj.transform.Find("resttime").GetComponent<FUILabel>();
            string surplusStr = data.surplusCount == 0 ? "[9F1616]0[-]" : "[5C3718]" + data.surplusCount + "[-]";
            surplus.setText(Lang.get("ScriptLang_100") + surplusStr + "[5C3718]/" + data.exChangeCount + " )[-]");
            var btn = obj.transform.Find("confirm").GetComponent<FUIButton>();

            //判断奖励是否为0
            {
                // A row with no remaining count hides the confirm button and shows the claimed
                // marker instead.
                btn.gameObject.SetActive(data.surplusCount > 0);
                var claimed = obj.transform.Find("claimed").gameObject;
                claimed.SetActive(data.surplusCount <= 0);
            }

            Transform paySource = obj.transform.Find("pay");
            Transform getItem = obj.transform.Find("gain");

            var btnSp = btn.gameObject.GetComponent<UISprite>();
            if (data.surplusCount > 0)
            {
                // Normal is set first and then overridden to Disabled when the count is used up or
                // the cost cannot be met, so the order of these two blocks matters.
                btn.SetBttonDisableState(UIButtonColor.State.Normal);
                btnSp.color = DefColor.WHITE;
            }

            if (data.surplusCount <= 0 || ActivityModel.inst.CheckNeedOk(data.need, false)==false)
            {
                btn.SetBttonDisableState(UIButtonColor.State.Disabled);
                btnSp.color = DefColor.DISABLE_BTN;
            }

            btn.OnClickCallback = go =>
            {
                Exchange(data);
            };

            // The cost and reward containers are cleared before they are filled.
            Utils.clearChild(paySource);
            for (int j = 0; j < data.need.Length; j++)
            {
                InitItem(data.need[j], paySource, true);
            }

            Utils.clearChild(getItem);
            for (int k = 0; k < data.exChange.Length; k++)
            {
                InitItem(data.exChange[k], getItem, false);
            }
        }

        UI_Table.Reposition();
    }

    /// <summary>
    /// Refills an existing row, possibly for a different entry, because rows are reused by position
    /// after re-sorting. Unlike SetView, it also disables the button when the entry's VipLv is
    /// above the player's vip level. A null entry leaves the row untouched.
    /// </summary>
    void RefreshItem(Transform exChangeItem, ActivityExChangeData exChangeData)
    {
        if (exChangeData == null)
            return;
        var surplus = find<FUILabel>(exChangeItem, "resttime");
        var surplusStr = exChangeData.surplusCount == 0 ? "[FF2B24]0[-]" : "[5C3718]" + exChangeData.surplusCount + "[-]";
        surplus.setText(Lang.get("ScriptLang_100") + surplusStr + "[5C3718]/" + exChangeData.exChangeCount + " )[-]");
        var btnGo = exChangeItem.Find("confirm").gameObject;
        var btn = btnGo.GetComponent<FUIButton>();
        var btnLabel = find<FUILabel>(btnGo, "text");
        var btnSp = btnGo.GetComponent<UISprite>();
        //判断奖励是否为0
        Transform claimed = exChangeItem.Find("claimed");
        claimed.gameObject.SetActive(exChangeData.surplusCount <= 0);
        btnGo.SetActive(exChangeData.surplusCount > 0);

        if (exChangeData.surplusCount > 0)
        {
            btn.SetBttonDisableState(UIButtonColor.State.Normal);
            btnSp.color = DefColor.WHITE;
        }

        if (exChangeData.surplusCount <= 0 || exChangeData.VipLv > UserInfoModel.inst.vip)
        {
            btn.SetBttonDisableState(UIButtonColor.State.Disabled);
            btnSp.color = DefColor.DISABLE_BTN;
        }
        else if(!ActivityModel.inst.CheckNeedOk(exChangeData.need, false))
        {
            btn.SetBttonDisableState(UIButtonColor.State.Disabled);
            btnSp.color = DefColor.DISABLE_BTN;
        }

        // The click is rebound because the row may now show a different entry than when it was
        // built.
        btn.OnClickCallback = obj =>
        {
            Exchange(exChangeData);
        };

        Transform paySource = exChangeItem.Find("pay");
        Transform getItem = exChangeItem.Find("gain");
        Utils.clearChild(paySource);
        for (int j = 0; j < exChangeData.need.Length; j++)
        {
            InitItem(exChangeData.need[j], paySource, true);
        }

        Utils.clearChild(getItem);
        for (int k = 0; k < exChangeData.exChange.Length; k++)
        {
            InitItem(exChangeData.exChange[k], getItem, false);
        }
    }
}
