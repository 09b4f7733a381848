/*
 * Parses the server's lucky-summon activity data into the shared LuckSummonModel singleton and
 * sends the draw, appointed-buy and log requests. ReadInfo fills either the role pool or the card
 * pool from one activity array, then dispatches LuckViewUpShow so listeners can redraw. LuckyDraw
 * and GetLog store their callback in a field and pass a parse method to Access. That parse method
 * writes the model or builds a list, then invokes the stored callback. Each stored callback is a
 * single field, so a second request issued before the first reply replaces the earlier callback.
 */
using System.Collections.Generic;

public class LuckSummonNet : GameNetBase
{
    /// <summary>
    /// Read from LuckSummonModel.Inst when this object is constructed; all parsing below writes
    /// through this reference.
    /// </summary>
    LuckSummonModel model = LuckSummonModel.Inst;

    private CallBack luckDraw;
    private CallBack<List<SummonLogData>> CallLog;

    /// <summary>
    /// Pool settings are expected at index 8 of activityArr and the activity id at index 0. Element
    /// 0 of the settings picks the role pool ("1") or the card pool ("2"). Null input returns
    /// without dispatching any event. An unknown pool type still dispatches LuckViewUpShow with the
    /// model unchanged.
    /// </summary>
    public void ReadInfo(ErlArray activityArr, ActivityData actData)
    {
        if (activityArr == null || actData == null)
        {
            return;
        }

        ErlArray arr = (ErlArray)activityArr.Value[8];

        if (arr.Value[0].getValueString() == "1")           //角色卡
        {
            model.ActData = actData;
            model.RoleStartTime = actData.startTime;
            // End is start plus duration: startTime 1000 with operationTime 3600 gives 4600, which
            // the view compares with the current Unix time.
            model.RoleEndTime = actData.startTime + actData.operationTime;

            model.Roleid = activityArr.Value[0].getValueString();
            model.RoleBGName = arr.Value[1].getValueString();

            ErlArray tempArr = (ErlArray)arr.Value[2];
            model.RoleLabel = tempArr.Value[0].getValueString();
            model.RoleUPNum = tempArr.Value[1].getValueString();

            // Index 3 lists the featured ids; a new list replaces the old one on every read.
            ErlArray loopArr = (ErlArray)arr.Value[3];
            model.RoleUPcard = new List<int>();
            for (int i = 0; i < loopArr.Value.Length; i++)
            {
                model.RoleUPcard.Add(loopArr.Value[i].getValueString().ToInt());
            }

            model.RoleFree = arr.Value[4].getValueString().ToInt();

            // Option kind "1" reads index 1 as the ticket item sid and index 3 as the single-draw
            // price. Kind "2" reads index 2 as the multi-draw count and index 3 as its price.
            // Options of any other kind are ignored and leave earlier values in place.
            ErlArray drawArr = (ErlArray)arr.Value[5];

            for (int i = 0; i < drawArr.Value.Length; i++)
            {
                ErlArray temp = (ErlArray)drawArr.Value[i];

                if (temp.Value[0].getValueString() == "1")
                {
                    model.RoleRoll = temp.Value[1].getValueString().ToInt();
                    model.Rolermb = temp.Value[3].getValueString().ToInt();
                }
                else if (temp.Value[0].getValueString() == "2")
                {
                    model.RoleRollNum = temp.Value[2].getValueString().ToInt();
                    model.RoleTenrmb = temp.Value[3].getValueString().ToInt();
                }
            }

            ErlArray goodArr = (ErlArray)arr.Value[6];

            // Cleared before refilling so a repeated ReadInfo does not append duplicates.
            model.RoleallCards.Clear();
            model.RoleallGoods.Clear();

            for (int i = 0; i < goodArr.Value.Length; i++)
            {
                ErlArray temp = (ErlArray)goodArr.Value[i];

                // A "hero" entry becomes a RoleConStarData, with its config looked up by the id at
                // index 1 and its star taken from index 2. Every other entry keeps only its
                // index-1 string in RoleallGoods.
                if (temp.Value[0].getValueString() == "hero")
                {
                    RoleConStarData conStar = new RoleConStarData();
                    RoleConfig con = GameConfig.get<RoleConfig>(temp.Value[1].getValueString());
                    conStar.con = con;
                    conStar.star = temp.Value[2].getValueString().ToInt();
                    model.RoleallCards.Add(conStar);
                }
                else
                {
                    model.RoleallGoods.Add(temp.Value[1].getValueString());
                }
            }

            model.RoleDrawNum = arr.Value[7].getValueString().ToInt();
        }
        else if (arr.Value[0].getValueString() == "2")
        {
            // The card branch mirrors the role branch with three differences: it skips index 1 (no
            // background name), reads a third tip string at index 2, and turns "force_card"
            // entries into CardInfo records instead of role configs.
            model.ActData = actData;
            model.CardStartTime = actData.startTime;
            model.CardEndTime = actData.startTime + actData.operationTime;

            model.Cardid = activityArr.Value[0].getValueString();

            ErlArray tempArr = (ErlArray)arr.Value[2];
            model.CardLabel = tempArr.Value[0].getValueString();
            model.CardUPNum = tempArr.Value[1].getValueString();
            model.CardPanelTip = tempArr.Value[2].getValueString();

            ErlArray loopArr = (ErlArray)arr.Value[3];
            model.CardUPcard = new List<int>();
            for (int i = 0; i < loopArr.Value.Length; i++)
            {
                model.CardUPcard.Add(loopArr.Value[i].getValueString().ToInt());
            }

            model.CardFree = arr.Value[4].getValueString().ToInt();

            ErlArray drawArr = (ErlArray)arr.Value[5];

            for (int i = 0; i < drawArr.Value.Length; i++)
            {
                ErlArray temp = (ErlArray)drawArr.Value[i];

                if (temp.Value[0].getValueString() == "1")
                {
                    model.CardRoll = temp.Value[1].getValueString().ToInt();
                    model.Cardrmb = temp.Value[3].getValueString().ToInt();
                }
                else if (temp.Value[0].getValueString() == "2")
                {
                    model.CardRollNum = temp.Value[2].getValueString().ToInt();
                    model.CardTenrmb = temp.Value[3].getValueString().ToInt();
                }
            }

            ErlArray goodArr = (ErlArray)arr.Value[6];

            model.CardallCards.Clear();
            model.CardallGoods.Clear();

            for (int i = 0; i < goodArr.Value.Length; i++)
            {
                ErlArray temp = (ErlArray)goodArr.Value[i];

                if (temp.Value[0].getValueString() == "force_card")
                {
                    LimitorceSummonModel.CardInfo ci = new LimitorceSummonModel.CardInfo();
                    ci.id = temp.Value[1].getValueString();
                    ci.star = temp.Value[2].getValueString().ToInt();
                    model.CardallCards.Add(ci);
                }
                else
                {
                    model.CardallGoods.Add(temp.Value[1].getValueString());
                }
            }

            model.CardDrawNum = arr.Value[7].getValueString().ToInt();
        }

        // Dispatched after either branch has finished, so listeners read a fully filled model.
        GlobalEvent.dispatch(eEventName.LuckViewUpShow);
    }

    /// <summary>
    /// Type 1 buys with the role pool's ticket sid and type 2 with the card pool's; any other type
    /// sends sid 0. The callback runs only when the reply command is "r_ok", and other replies are
    /// dropped silently.
    /// </summary>
    public void LCardLotteryRoll(int type, int num, CallBack call)
    {
        int sid = 0;

        if (type == 1)          //角色卡
        {
            sid = model.RoleRoll;
        }
        else if (type == 2)     //道具卡
        {
            sid = model.CardRoll;
        }

        ErlKVMessage kvMessage = new ErlKVMessage("/sgame/appoint_buy/appoint_buy");
        kvMessage.addValue("sid", new ErlInt(sid));
        kvMessage.addValue("num", new ErlInt(num));
        this.Access(kvMessage, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                if (call != null)
                    call();
            }
        });
    }

    /// <summary>
    /// Requests the draw log for the given activity id with type fixed at 0; ParseGetLog hands the
    /// parsed list to the callback stored here.
    /// </summary>
    public void GetLog(CallBack<List<SummonLogData>> call, int id)
    {
        CallLog = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
        msg.addValue("type", new ErlInt(0));
        msg.addValue("active_sid", new ErlInt(id));
        Access(msg, ParseGetLog);
    }

    private void ParseGetLog(ErlKVMessage msg)
    {
        // A string payload returns without calling the callback, so the caller gets no reply in
        // that case.
        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            return;
        }
        ErlArray arr = msg.getValue("msg") as ErlArray;
        if (arr != null)
        {
            List<SummonLogData> datas = new List<SummonLogData>();
            for (int i = 0; i < arr.Value.Length; i++)
            {
                SummonLogData data = new SummonLogData();
                // Each entry is read as [time, name, kind, award]. For kind "2" the award array's
                // two elements go to AwardData in swapped order: index 1 as the first argument,
                // index 0 parsed as an int as the second, and a fixed 1 as the third. Any other
                // kind passes the whole array to AwardData.
                ErlArray item = (ErlArray)arr.Value[i];
                data.time = item.Value[0].getValueString().ToLong();
                data.name = item.Value[1].getValueString();
                if (item.Value[2].getValueString() == "2")
                {
                    ErlArray temp = (ErlArray)item.Value[3];
                    data.award = new AwardData(temp.Value[1].getValueString(), temp.Value[0].getValueString().ToInt(), 1);
                }
                else
                    data.award = new AwardData((ErlArray)item.Value[3]);
                datas.Add(data);
            }
            if (CallLog != null)
            {
                CallLog(datas);
            }
        }
    }

    /// <summary>
    /// The type argument is sent as the "num" field together with the activity id; ParseDraw fills
    /// the model before the stored callback runs.
    /// </summary>
    public void LuckyDraw(CallBack call, int type, int id)
    {
        luckDraw = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/lucky_draw");
        msg.addValue("num", new ErlInt(type));
        msg.addValue("active_sid", new ErlInt(id));
        Access(msg, this.ParseDraw);
    }

    private void ParseDraw(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlString)
        {
            return;
        }
        ErlArray arr = msg.getValue("msg") as ErlArray; 
        if (arr == null)
            return;

        // Index 0 holds the main awards, and each one is parsed twice, into AwardList and
        // BaseAwardList, so both start with one entry per award in server order. Fresh lists
        // replace the old ones on every reply.
        ErlArray awards = (ErlArray)arr.Value[0];
        model.AwardList = new List<AwardData>();
        model.BaseAwardList = new List<LotteryRewardData>();
        for (int i = 0; i < awards.Value.Length; i++)
        {
            AwardData data = new AwardData((ErlArray)awards.Value[i]);
            model.AwardList.Add(data);
            LotteryRewardData baseData = new LotteryRewardData();
            baseData.Analyze(awards.Value[i]);
            model.BaseAwardList.Add(baseData);
        }

        // Index 1 holds extra awards, kept apart in extraAwardList; RoleSummonReward shows the
        // first of them and adds all of them to the bag.
        ErlArray Extraawards = (ErlArray)arr.Value[1];
        model.extraAwardList = new List<AwardData>();
        for (int i = 0; i < Extraawards.Value.Length; i++)
        {
            AwardData data = new AwardData((ErlArray)Extraawards.Value[i]);
            model.extraAwardList.Add(data);
        }

        // Runs only after both award lists are rebuilt, so the callback sees the new results.
        if (luckDraw != null)
        {
            luckDraw();
        }
    }
}
