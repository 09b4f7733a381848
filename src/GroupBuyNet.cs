/*
 * Builds group-buy activity records from server arrays and sends the two group-buy requests.
 * ReadInfo receives an activity array with its ActivityData and unpacks the nested positional
 * layout into a GroupBuyActivityData. It stores the record under its activity id in
 * GroupBuyModel.inst.ActivityDatas, then dispatches GroupBuyGetInfo with that id. BuyGift and
 * CheckTime post to the same path and differ only in the type value, 1 or 2. Each hands an array
 * reply to the caller's callback and only logs string replies.
 */
using UnityEngine;
using System.Collections.Generic;

class GroupBuyNet : GameNetBase
{
    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        // A null array or null data returns silently, and no event is dispatched.
        if(activityArr == null || data == null)
            return;

        var model = GroupBuyModel.inst;
        var info = new GroupBuyActivityData();
        info.actId = data.id;
        info.ActivityData = data;
        info.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end time is the start time plus operationTime seconds. For example, a start of Unix
        // 1000 with operationTime 86400 ends 86400 seconds later.
        info.overTime = info.startTime.AddSeconds(data.operationTime);

        // Expected layout: element 1 of activityArr is an array whose first item holds the static
        // fields and whose second holds the live counters.
        var infoArr = (ErlArray)activityArr.Value[1];
        var baseArr = (ErlArray)infoArr.Value[0];

        // baseIndex walks baseArr in a fixed order: awards, original price, buy limit, detail
        // title, hint, stage list, role path. Reordering these reads breaks the mapping to the
        // server layout.
        int baseIndex = 0;
        info.awards = AwardData.ParseServerAwards(baseArr.Value[baseIndex++] as ErlArray);
        info.originPrice = baseArr.Value[baseIndex++].getValueString().ToInt();
        info.limitBuyTime = baseArr.Value[baseIndex++].getValueString().ToInt();
        info.detailTitle = baseArr.Value[baseIndex++].getValueString();
        info.hintMsg = baseArr.Value[baseIndex++].getValueString();
        // This parser always leaves tabTilte blank.
        info.tabTilte = "";
        info.stageDatas = ParseStageDatas(baseArr.Value[baseIndex++] as ErlArray);
        info.rolePath = baseArr.Value[baseIndex++].getValueString();
        

        var infoArr1 = (ErlArray)infoArr.Value[1];
        baseIndex = 0;
        // The counters are read in order: haveBuyTime, serverBuyTime, addMoney.
        info.haveBuyTime = infoArr1.Value[baseIndex++].getValueString().ToInt();
        info.serverBuyTime = infoArr1.Value[baseIndex++].getValueString().ToInt();
        info.addMoney = infoArr1.Value[baseIndex++].getValueString().ToInt();

        // Insert-or-replace lets a repeated push for the same id overwrite the earlier record. The
        // block after the config lookup stores the same record into the same dictionary again.
        if (model.ActivityDatas.ContainsKey(info.actId))
            model.ActivityDatas[info.actId] = info; 
        else
            model.ActivityDatas.Add(info.actId, info); 
        // baseData is taken from the "active_group_buy" config entry, not from the server array.
        data.baseData = GameConfig.get<ActivityConfig>("active_group_buy"); 
        if (GroupBuyModel.inst.ActivityDatas.ContainsKey(info.actId))
        {
            GroupBuyModel.inst.ActivityDatas[info.actId] = info;
        }
        else
        {
            GroupBuyModel.inst.ActivityDatas.Add(info.actId,info);
        } 
        
        GlobalEvent.dispatch(eEventName.GroupBuyGetInfo, info.actId);
    }

    /// <summary>
    /// Each element is a two-item array of times then discount, both parsed as ints. An empty array
    /// yields an empty list, and the argument must not be null because its Length is read directly.
    /// </summary>
    private List<NumStageData> ParseStageDatas(ErlArray erlArray)
    {
        List<NumStageData> list = new List<NumStageData>();
        for (int i = 0; i < erlArray.Value.Length; i++)
        {
            NumStageData numData = new NumStageData();
            var array = (ErlArray)erlArray.Value[i];
            numData.times = array.Value[0].getValueString().ToInt();
            numData.discount = array.Value[1].getValueString().ToInt();
            list.Add(numData);
        }
        return list;
    }

    public void BuyGift(int actId, CallBack<ErlArray> call)
    { 
        var msg = new ErlKVMessage("/sgame/active_port/group_buy");
        msg.addValue("active_sid", new ErlInt(actId));
        msg.addValue("type", new ErlInt(1));
        // Replies whose Cmd is not r_ok are ignored. String replies are only logged, so the
        // caller's callback runs only for a non-string msg.
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {  
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    var valueString = result.getValueString();
                    if (valueString == "active_no_active")
                    {
                        Log.l("无此活动");
                    } 
                    else if (valueString == "times_not_enough")
                    {
                        Log.l("购买次数不足");
                    }
                    else if (valueString == "rmb_not_enough")
                    {
                        Log.l("钻石不足");
                    }
                    else if (valueString == "not_open")
                    {
                        Log.l("全服中控未开启");
                    }
                    else if (valueString == "progress_error")
                    {
                        Log.l("查询全服进度出错");
                    }
                    else
                    {
                        Log.error("未知错误："+valueString);
                    }
                }
                else
                {
                    // A msg that is neither a string nor an ErlArray reaches the callback as null
                    // through the as cast.
                    var erlArray = result as ErlArray;
                    if(call!=null)
                        call(erlArray);
                }  
            }
        });
    }

    /// <summary>
    /// Sends the same request as BuyGift with type 2. It checks for ErlArray explicitly and logs
    /// any other type instead of passing null.
    /// </summary>
    public void CheckTime(int actId, CallBack<ErlArray> call)
    { 
        var msg = new ErlKVMessage("/sgame/active_port/group_buy");
        msg.addValue("active_sid", new ErlInt(actId));
        msg.addValue("type", new ErlInt(2));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType result = kvmsg.getValue("msg");
                if (result is ErlString)
                {
                    var valueString = result.getValueString();
                    if (valueString == "not_open")
                    {
                        Log.l("全服中控未开启");
                    }
                    else if (valueString == "progress_error")
                    {
                        Log.l("查询全服进度出错");
                    }
                    else
                    {
                        Log.error("未知错误：" + valueString);
                    }
                }
                else if(result is ErlArray)
                {
                    var erlArray = result as ErlArray;
                    if (call != null)
                        call(erlArray);
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }
}
