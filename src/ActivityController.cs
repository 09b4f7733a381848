/*
 * Keeps activity data in step with player changes and server pushes. The constructor registers
 * ActivityModel, subscribes InitData, and installs the two push listeners at once. When InitData
 * fires, the model is refreshed and AddListener subscribes currency, bag, level, fighting and
 * close events so that each one refreshes the model again. Pushes named "send_active_msg" are
 * routed by the activity's type string into the matching object in
 * ActivityModel.inst.activityHash, and then a refresh event for that type is dispatched. The two
 * clock events reload all activity data from the network, while sharing and seven-day shop
 * purchases are passed on to net classes.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 活动管理Controller
/// </summary>
public class ActivityController : BaseController
{
    public ActivityController()
        : base(typeof(ActivityView), eEventName.ActivityShow, eEventName.ActivityClose)
    {
        SetModel<ActivityModel>();

        // Change listeners are not attached here; they wait until the InitData event has fired and
        // run InitData below.
        GlobalEvent.add(eEventName.InitData, new GameEventHandler(InitData));

        // Both push listeners are registered in the constructor rather than in InitData, so they
        // are in place from construction on.
        OnRecieveUserCost();
        OnRecieveSververSendAddActive();

    }

    //初始化活动请求
    public  void InitData(params object[] args)
    {
        // The model is refreshed before the listeners are attached, so the data is current even if
        // none of those events ever fires.
        RefreshOnChange();
        AddListener();
    }

    /// <summary>
    /// The params signature matches GameEventHandler; the event arguments are ignored and the whole
    /// activity model is refreshed.
    /// </summary>
    public void RefreshOnChange(params object[] args)
    {
        ActivityModel.inst.RefreshActivityDataGet();
    }

    private void AddListener()
    {
        // Ten of these thirteen events call RefreshOnChange, ActivitySendShareToServer calls
        // SendShareToServer, and the two clock events call OnRefreshData for a full server reload.
        GlobalEvent.add(eEventName.AddDiamond, new GameEventHandler(RefreshOnChange));//钻石
        GlobalEvent.add(eEventName.AddGlod, new GameEventHandler(RefreshOnChange));//金币
        GlobalEvent.add(eEventName.BagUpdateItem, new GameEventHandler(RefreshOnChange));//道具
        GlobalEvent.add(eEventName.UserRmbChange, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.UserGoldCoinChange, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.UserInfoLvChange, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.MicrocosmDataRefresh, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.ClothTrialClose, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.GuardAthenaClose, new GameEventHandler(RefreshOnChange));
        GlobalEvent.add(eEventName.ActivitySendShareToServer, new GameEventHandler(SendShareToServer));
        GlobalEvent.add(eEventName.TimeToTwelveClock, new GameEventHandler(OnRefreshData));
        GlobalEvent.add(eEventName.TimeToFiveClock, new GameEventHandler(OnRefreshData));
        GlobalEvent.add(eRoleDataEvent.RoleFightingUpdate, new GameEventHandler(RefreshOnChange));
    }

    private void OnRefreshData(params object[] args)
    {
        // The check for activity 1004 runs inside the reload callback, so it sees the freshly
        // loaded activity list.
        GameNetBase.getNet<ActivityNet>().InitActivityData(() =>
        {
            // Activity 1004 needs a second request for its card list, and ActivityRefresh is sent
            // only after that list is stored, which may be after ActivityMainRefresh below has
            // already fired.
            if(ActivityModel.inst.CheckActHave(1004))//在线月卡
            {
                GameNetBase.getNet<MonthCardNet>().GetCard(
                  (list) =>
                  {
                      ActivityModel.inst.RefreshActDataById(1004.ToString(), list);
                      GlobalEvent.dispatch(eEventName.ActivityRefresh);
                  });
            }
            GlobalEvent.dispatch(eEventName.ActivityMainRefresh);
        });
    }

    /// <summary>
    /// 监听服务器推送的添加活动事件
    /// </summary>
    private void OnRecieveSververSendAddActive()
    {
        getNet<ActivityNet>().addEventSververSendAddActive();
    }

    /// <summary>
    /// 监听活动消费信息
    /// </summary>
    public void OnRecieveUserCost()
    {
        // Element 0 of the "msg" array is the activity id; element 1 carries the type-specific
        // value, a plain number for most types and a nested array for collect and super-draw.
        GlobalNet.addEvent("send_active_msg", (ErlKVMessage msg, Connect _connect) =>
        {
            Log.l("~~~~" + msg.toJsonString());
            ErlArray arr = (ErlArray)msg.getValue("msg");
            int ActId = Utils.StrToInt(arr.Value[0].getValueString());

            ActivityData data = null;
            // An unknown id leaves data null and the push is ignored; types that no case below
            // handles are ignored as well.
            ActivityModel.inst.activityHash.TryGetValue(ActId, out data);

            int plan = 0;
            if (data != null)
            {
                switch (data.type)
                {
                    case "active_consume_buy"://乐享好礼
                        plan = Utils.StrToInt(arr.Value[1].getValueString());
                        BetterList<ConsumeBuyData> Condata = data.obj as BetterList<ConsumeBuyData>;
                        // Every tier gets the new progress. Tiers in state 3 keep their state, and
                        // the others become 2 once rechargeNum is reached and 1 otherwise. For
                        // example, plan 150 with tiers at 100 and 200 sets the states to 2 and 1
                        // and marks data.isGet.
                        for (int i = 0; i < Condata.size; i++)
                        {
                            Condata[i].nowPlan = plan;
                            if (Condata[i].state != 3)
                            {
                                if (Condata[i].rechargeNum <= plan)
                                {
                                    data.isGet = true;
                                    Condata[i].state = 2;
                                }
                                else
                                    Condata[i].state = 1;
                            }
                        }
                        GlobalEvent.dispatch(eEventName.ConsumeBuyRefresh, data);
                        break;
                    case "active_collect":
                        // Element 0 of the nested array is the collect type id, and the remaining
                        // elements are flattened one level into conslist, so [id, a, [b, c]] gives
                        // a, b, c.
                        ErlArray newArr = (ErlArray)arr.Value[1];
                        List<string> conslist = new List<string>();
                        string activityId = newArr.Value[0].getValueString();

                        for (int i = 1; i < newArr.Value.Length; i++)
                        {
                            if (newArr.Value[i] is ErlArray)
                            {
                                ErlArray cons = (ErlArray)newArr.Value[i];
                                for (int j = 0; j < cons.Value.Length; j++)
                                {
                                    conslist.Add(cons.Value[j].getValueString());
                                }
                            }
                            else conslist.Add(newArr.Value[i].getValueString());
                            
                        }

                        BetterList<CollectActivityData> colList = data.obj as BetterList<CollectActivityData>;
                        for (int i = 0; i < colList.size; i++)
                        {
                            for (int j = 0; j < colList[i].condition.Count; j++)
                            {
                                CollectConditionData cclDataT = colList[i].condition[j];
                                // A condition whose type equals the id takes the list directly. A
                                // comma-separated type matches when its first part equals the id
                                // and either its first cons equals conslist's first entry or
                                // conslist has exactly one entry. Every matching condition
                                // receives the same list instance.
                                if (cclDataT.type.Equals(activityId))
                                {
                                    cclDataT.currentCons = conslist;
                                }
                                else
                                {
                                    string[] types = cclDataT.type.Split(',');
                                    if (types.Length > 1)
                                    {
                                        // conslist[0] is read only after the Count check, so an
                                        // empty push matches nothing in this branch.
                                        if ((conslist.Count > 0 && cclDataT.cons[0] == conslist[0] && types[0].Equals(activityId)) || (conslist.Count == 1 && types[0].Equals(activityId)))
                                        {
                                            cclDataT.currentCons = conslist;
                                        }
                                    }
                                }
                            }
                        }
                        GlobalEvent.dispatch(eEventName.CollectRefresh, data);
                        break;
                    case "active_super_draw":
                        // The nested array holds the draw count, the integral and the ticket
                        // count, in that order; the ticket count is also stored on the model's
                        // myTicket.
                        ErlArray erl = (ErlArray)arr.Value[1];
                        LotteryActivityData lotteryData = data.obj as LotteryActivityData;
                        lotteryData.lotteryNum = Utils.StrToInt(erl.Value[0].getValueString());
                        lotteryData.myIntegral = Utils.StrToInt(erl.Value[1].getValueString());
                        lotteryData.MyTicket = Utils.StrToInt(erl.Value[2].getValueString());
                        ActivityModel.inst.myTicket = lotteryData.MyTicket;
                        GlobalEvent.dispatch(eEventName.LotteryActInfoRefresh, lotteryData, ActId);
                        break;
                    case "active_total_cash"://累计充值
                        // Every tier receives the same cumulative amount; the view can then
                        // compare each tier against it.
                        int CashNum = Utils.StrToInt(arr.Value[1].getValueString());
                        List<TotalCashData> cashList = (List<TotalCashData>)data.obj;
                        for (int i = 0; i < cashList.Count; i++)
                        {
                            cashList[i].currentCash = CashNum;
                        }
                        GlobalEvent.dispatch(eEventName.TotalCashRefresh, data);
                        //开服累计充值刷新数据
                        ActivityModel.inst.RefreshData(data.id);
                        break;
                    case "active_cash_times"://单次充值
                        int TimesNum = Utils.StrToInt(arr.Value[1].getValueString());
                        List<TotalCashRateData> RateList = ((TotalCashRate)data.obj).rateList;
                        for (int i = 0; i < RateList.Count; i++)
                        {
                            RateList[i].currentCash = TimesNum;
                        }
                        GlobalEvent.dispatch(eEventName.TotalCashRateRefresh, data);
                        //开服单笔充值刷新数据
                        ActivityModel.inst.RefreshData(data.id);
                        break;
                    case "active_total_consume"://累计消费
                        int ConsumeNum = Utils.StrToInt(arr.Value[1].getValueString());
                        List<TotalConsumeData> ConsumeList = (List<TotalConsumeData>)data.obj;
                        for (int i = 0; i < ConsumeList.Count; i++)
                        {
                            ConsumeList[i].currentConsume = ConsumeNum;
                        }
                        GlobalEvent.dispatch(eEventName.TotalConsumeRefresh, data);
                        break;
                    case "active_collect_rank":
                        int rankScore = Utils.StrToInt(arr.Value[1].getValueString());
                        ActRankDataInfo rankActData = data.obj as ActRankDataInfo;
                        // Only the player's own points are updated, and ActRankRefresh is
                        // dispatched without any data attached.
                        rankActData.MyRankData.points = rankScore;
                        GlobalEvent.dispatch(eEventName.ActRankRefresh);
                        break;
                    case "active_happy_buy":
                        // The value is parsed as a long and written as the BuyCoin balance, not
                        // into data.obj.
                        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.BuyCoin, ClassStaticEx.ToLong(arr.Value[1].getValueString()));
                        GlobalEvent.dispatch(eEventName.HappyBuyPush, data);
                        break;
                    default:
                        break;
                }
            }
        });
    }

    /// <summary>
    /// APP分享成功后通知服务端
    /// </summary>
    public void SendShareToServer(params object[] args)
    {
        // Every active_share activity is checked against its window, which runs strictly from
        // startTime+getTime to startTime+operationTime. For example, with startTime 1000, getTime
        // 0, operationTime 86400 and now 5000, the server is notified and ShareGiftCount rises
        // only in the callback. Outside the window the count is reset to 0.
        List<ActivityData> list = new List<ActivityData>(ActivityModel.inst.activityHash.Values);

        int len = list.Count;
        for (int i = 0; i < len; ++i)
        {
            ActivityData data = list[i];
            if (data.type.Equals("active_share"))
            {
                long _time = data.startTime + data.getTime;
                long _time1 = data.startTime + data.operationTime;
                long _time2 = STime.getNowUnixTime();
                if (_time2 > _time && _time2 < _time1)//活动期间
                {
                    CallBack _callBack = () =>
                    {
                        ActivityModel.inst.ShareGiftCount++;
                    };
                    getNet<ActivityNet>().SendShareToServer(_callBack);
                }
                else
                {
                    ActivityModel.inst.ShareGiftCount = 0;
                }
            }
        }

    }

    /// <summary>
    /// 七折商店 购买物品
    /// </summary>
    /// <param name="actId"></param>
    /// <param name="goodsId"></param>
    /// <param name="dayIndex"></param>
    /// <param name="_callBack"></param>
    public void DiscountSevenDayActBuy(int actId,int goodsId,int dayIndex,CallBack<List<AwardData>> _callBack)
    {
        // Forwards the purchase to DiscountSevenDayNet; the awarded items reach the caller only
        // through _callBack.
        getNet<DiscountSevenDayNet>().DoBuyGoods(actId,goodsId,dayIndex,_callBack);
    }
}
