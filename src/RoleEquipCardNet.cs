/*
 * Wraps the server requests for equipment cards, card lottery draws and their logs. Each method
 * builds an ErlKVMessage for a server path, adds its arguments and gives Access a reply handler.
 * The handler acts only when the command is "r_ok". Most handlers then compare the "msg" value
 * with string error codes, either returning quietly or raising a SmallTipsShow tip, and otherwise
 * parse the ErlArray payload and pass the result to the caller's callback. GetAllCard,
 * GetRoleCard, AddCard, RemoveCard and CardLotteryInfo also write to the shared
 * RoleEquipCardModel.Inst.
 */
using System.Collections.Generic;

public class RoleEquipCardNet : GameNetBase
{
    /// <summary>
    /// Model reference, refreshed from RoleEquipCardModel.Inst at the start of GetAllCard and
    /// GetRoleCard before those methods use it.
    /// </summary>
    RoleEquipCardModel model;

    //获取装备卡
    public void GetAllCard(CallBack call)
    {
        // The callback is invoked once the list has been loaded into the model.
        model = RoleEquipCardModel.Inst;
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/get_force_card_info");
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // A not-open reply leaves the existing card list untouched, because the clear
                // below runs only after this check.
                if (type.getValueString() == "force_card_not_open")
        return;
                model.CardList.Clear();
                ErlArray Cardlst = type as ErlArray;
                for (int i = 0; i < Cardlst.Value.Length; i++)
                {
                    ErlArray erlcard = Cardlst.Value[i] as ErlArray;
                    // Each entry holds four card fields and a quantity at index 4. A quantity of 3
                    // adds three separate CardData with the same fields; a quantity of 1 or less
                    // adds one.
                    if (erlcard.Value[4].getValueString().ToInt() > 1)//如果该card数量不止一个 拆分成值为1的那么多张
                    {
                        for (int j = 0; j < erlcard.Value[4].getValueString().ToInt(); j++)
                        {
                            model.AddCard(new RoleEquipCard.CardData(erlcard.Value[0].getValueString(), erlcard.Value[1].getValueString(), erlcard.Value[2].getValueString().ToInt(), erlcard.Value[3].getValueString().ToInt()));
                        }
                    }
                    else//如果仅数量只有一个，直接添加
                    {
                        model.AddCard(new RoleEquipCard.CardData(erlcard.Value[0].getValueString(), erlcard.Value[1].getValueString(), erlcard.Value[2].getValueString().ToInt(), erlcard.Value[3].getValueString().ToInt()));
                    }
                    
                }
                if (call != null) call();
            }
        }));
    }

    //获取武将的装备信息
    public void GetRoleCard(CallBack call)
    {
        model = RoleEquipCardModel.Inst;
        // The hero map is replaced before the request goes out, so it stays empty until the reply
        // arrives.
        model.RoleCardDic = new Dictionary<string, RoleEquipCard.CardData[]>();
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/get_force_card_hero_info");
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                ErlArray role = type as ErlArray;
                for (int i = 0; i < role.Value.Length; i++)
                {
                    // Each hero entry is a hero id followed by a list of slot entries. Each slot
                    // entry starts with a 1-based slot number and is followed by four card fields.
                    ErlArray roles = role.Value[i] as ErlArray;
                    ErlArray rolecard = roles.Value[1] as ErlArray;
                    RoleEquipCard.CardData[] rcards = new RoleEquipCard.CardData[5];
                    for (int j = 0; j < rolecard.Value.Length; j++)
                    {
                        ErlArray rolecards = rolecard.Value[j] as ErlArray;
                        // Slot 1 goes to index 0 of the five-element array; slots without an entry
                        // stay null.
                        rcards[rolecards.Value[0].getValueString().ToInt()-1] = new RoleEquipCard.CardData(rolecards.Value[1].getValueString(), rolecards.Value[2].getValueString(), rolecards.Value[3].getValueString().ToInt(), rolecards.Value[4].getValueString().ToInt());
                    }
                    // Hero ids must be unique within the reply, since Dictionary.Add throws on a
                    // repeated key.
                    model.RoleCardDic.Add(roles.Value[0].getValueString(), rcards);
                    // The model recalculates the hero's added properties right after that hero's
                    // slots are stored.
                    model.UpdateCardAddProp(roles.Value[0].getValueString());
                }
            }
        }));
    }

    //添加装备到武将身上
    public void AddCard(int rid, string uid,int index, CallBack<string> call)
    {
        // Makes sure the hero has a five-slot entry in the map. The key is the hero id as text,
        // which matches the keys GetRoleCard stores.
        if(!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(rid.ToString()))
        {
            RoleEquipCardModel.Inst.RoleCardDic.Add(rid.ToString(), new RoleEquipCard.CardData[5]);
        }
        string id = null;
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/add");
        kv.addValue("hero_id", new ErlInt(rid));
        kv.addValue("card_id", new ErlString(uid));
        kv.addValue("slot", new ErlInt(index));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // Codes with a tip show a localized message and the others return silently; in
                // both cases the callback is skipped.
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "slot_error")
                    return;
                if (type.getValueString() == "no_hero")
                    return;
                if (type.getValueString() == "hero_slot_not_open")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("QualificationsUp_tips9"));
                    return;
                }
                if (type.getValueString() == "no_force_card")
                    return;
                if (type.getValueString() == "hero_card_not_matching")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips21"));
                    return;
                }
                if (type.getValueString() == "force_card_id_error")
                    return;
                if (type.getValueString() == "card_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips22"));
                    return;
                }
                // Any reply that matches none of the codes is the card id string handed to the
                // callback. The map slots are not filled here.
                id = type.getValueString();
                if (call != null) call(id);
            }
        }));
    }

    //从武将身上移除装备
    public void RemoveCard(string rid,int index, CallBack call)
    {
        // Same map preparation as AddCard, so the hero has a slot array before the reply comes
        // back.
        if (!RoleEquipCardModel.Inst.RoleCardDic.ContainsKey(rid.ToString()))
        {
            RoleEquipCardModel.Inst.RoleCardDic.Add(rid.ToString(), new RoleEquipCard.CardData[5]);
        }
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/move");
        // The hero id is sent as a string here, since rid is already text.
        kv.addValue("hero_id", new ErlString(rid));
        kv.addValue("slot", new ErlInt(index));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "slot_error")
                    return;
                if (type.getValueString() == "no_force_card")
                    return;
                if (type.getValueString() == "force_card_id_error")
                    return;
                if (type.getValueString() == "slot_no_card")
                    return;
                // The callback takes no data; success is any reply that matches none of the codes
                // above.
                if (call != null) call();
            }
        }));
    }

    //一键合成装备卡
    public void CompositeCard(string uid, CallBack<RoleEquipCard.CardData, List<string>> call)
    {
        RoleEquipCard.CardData card = null;
        List<string> comsume = new List<string>();
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/compose");
        kv.addValue("target", new ErlString(uid));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "no_target")
                    return;
                if (type.getValueString() == "force_card_num_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips36"));
                    return;
                }
                // Reply shape is [[card tuple, ...], consumed ids]. Only the first card tuple is
                // read, using its fields 1 to 4.
                ErlArray array = type as ErlArray;
                ErlArray card_s = array.Value[0] as ErlArray;
                ErlArray card_d = card_s.Value[0] as ErlArray;
                card = new RoleEquipCard.CardData(card_d.Value[1].getValueString(), card_d.Value[2].getValueString(), card_d.Value[3].getValueString().ToInt(), card_d.Value[4].getValueString().ToInt());
                ErlArray card_c = array.Value[1] as ErlArray;
                for (int i = 0; i < card_c.Value.Length; i++)
                {
                    // Consumed card ids are collected as strings in reply order.
                    comsume.Add(card_c.Value[i].getValueString());
                }
                if (call != null) call(card, comsume);
            }
        }));
    }

    //升星
    public void CardUpStar(string uid, CallBack<string, List<string>> call)
    {
        List<string> consume = new List<string>();
        string id = null;
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/up_star");
        kv.addValue("card_id", new ErlString(uid));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "force_card_sid_input_error")
                    return;
                if (type.getValueString() == "prop_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));
                    return;
                }
                if (type.getValueString() == "money_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughGold"));
                    return;
                }
                if (type.getValueString() == "consume_card_error")//没有装备
                    return;
                if (type.getValueString() == "force_card_max_star")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips29"));
                    return;
                }
                // This code shows the same tip as prop_not_enough.
                if (type.getValueString() == "force_card_num_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));
                    return;
                }
                if (type.getValueString() == "card_equip")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips39"));
                    return;
                }
                // On success element 1 is the card id after the star-up and element 2 lists the
                // consumed card ids; element 0 is not read.
                ErlArray array = type as ErlArray;
                id = array.Value[1].getValueString();
                ErlArray card_c = array.Value[2] as ErlArray;
                for (int i = 0; i < card_c.Value.Length; i++)
                {
                    consume.Add(card_c.Value[i].getValueString());
                }
                if (call != null) call(id, consume);
            }
        }));
    }

    //卡升级，用卡里面的位置来
    public void CardAddExp(string uid, string num, CallBack<string> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/add_exp");
        kv.addValue("card_id", new ErlString(uid));
        // num is passed through unchanged; CardGradeQuickUpLevel sends it as "itemId,amount".
        kv.addValue("consume", new ErlString(num));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "force_card_sid_input_error")
                    return;
                if (type.getValueString() == "max_level")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_400"));
                    return;
                }
                if (type.getValueString() == "consume_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_401"));
                    return;
                }
                if (type.getValueString() == "card_equip")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips39"));
                    return;
                }
                // The reply string is the card id after the experience gain, and the caller stores
                // it back into its card data.
                string id = type.getValueString();
                if (call != null) call(id);
            }
        }));
    }

    //装备转生
    public void CardRebirth(string uid, int type, CallBack<RoleEquipCard.CardData, List<AwardData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/reborn");
        kv.addValue("card_id", new ErlString(uid));
        kv.addValue("type", new ErlInt(type));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type1 = kvmsg.getValue("msg");
                if (type1.getValueString() == "force_card_not_open")
                    return;
                if (type1.getValueString() == "force_card_sid_input_error")
                    return;
                if (type1.getValueString() == "card_equip")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips39"));
                    return;
                }
                if (type1.getValueString() == "force_card_num_max")//材料卡达到上限
                    return;
                if (type1.getValueString() == "force_card_level_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips32"));
                    return;
                }
                if (type1.getValueString() == "force_card_star_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips33"));
                    return;
                }
                if (type1.getValueString() == "force_card_star_level_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips34"));
                    return;
                }
                // Reply shape is [card fields 0 to 3, award list]. ReadAwards turns the award list
                // into AwardData.
                ErlArray array = type1 as ErlArray;
                ErlArray card = array.Value[0] as ErlArray;
                RoleEquipCard.CardData cardd = new RoleEquipCard.CardData(card.Value[0].getValueString(), card.Value[1].getValueString(), card.Value[2].getValueString().ToInt(), card.Value[3].getValueString().ToInt());
                ErlArray awards = array.Value[1] as ErlArray;
                if (call != null) call(cardd, ReadAwards(awards));
            }
        }));
    }

    //分解装备
    public void CardResolve(string uid, CallBack<List<AwardData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/decompose");
        kv.addValue("card_id", new ErlString(uid));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "force_card_not_open")
                    return;
                if (type.getValueString() == "force_card_sid_input_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips35"));
                    return;
                }
                if (type.getValueString() == "card_equip")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("RoleEquipCard_Tips39"));
                    return;
                }
                // The whole reply is the award list.
                ErlArray array = type as ErlArray;
                if (call != null) call(ReadAwards(array));
            }
        }));
    }

    //读取装备卡抽奖信息
    public void CardLotteryInfo(CallBack<int> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/lucky_draw/get_force_card_info");
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                ErlArray array = type as ErlArray;
                // Element 0 describes the draw: its index 0 is the lottery id and its index 2 the
                // free diamond count. Both are stored in the model before the callback receives
                // the id.
                ErlArray intro = array.Value[0] as ErlArray;
                RoleEquipCardModel.Inst.m_DiamondFreeCount = intro.Value[2].getValueString().ToInt();
                int lotteryid = intro.Value[0].getValueString().ToInt();
                RoleEquipCardModel.Inst.m_LotteryID = lotteryid;
                if (call != null) call(lotteryid);
            }
        }));
    }

    //读取抽取装备卡次数
    public void CardLotteryRoll(int num, CallBack call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/appoint_buy/appoint_buy");
        // sid is a fixed value and num is the amount requested. The reply content is not read, so
        // any r_ok triggers the callback.
        kv.addValue("sid", new ErlInt(3893));
        kv.addValue("num", new ErlInt(num));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                if (call != null) call();
            }
        }));
    }

    //装备卡抽奖
    public void CardLottery(int id, int type, CallBack<List<RoleEquipCard.CardData>, List<LotteryRewardData>, List<AwardData>> call)
    {
        List<RoleEquipCard.CardData> cardAward = new List<RoleEquipCard.CardData>();
        List<LotteryRewardData> propAward = new List<LotteryRewardData>();
        List<AwardData> otherAward = new List<AwardData>();
        ErlKVMessage kv = new ErlKVMessage("/sgame/lucky_draw/execute");
        kv.addValue("id", new ErlInt(id));
        kv.addValue("choose", new ErlInt(type));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type1 = kvmsg.getValue("msg");
                // A full card inventory ends the handling with no callback and no tip.
                if (type1.getValueString() == "force_card_num_max")
                {
                    return;
                }
                ErlArray array = type1 as ErlArray;
                ErlArray awards = array.Value[0] as ErlArray;
                for (int i = 0; i < awards.Value.Length; i++)
                {
                    ErlArray reward = awards.Value[i] as ErlArray;
                    // A "prop" reward goes into both propAward and otherAward. A "force_card"
                    // reward becomes a CardData with 0 as its third value, and any other kind is
                    // skipped.
                    if (reward.Value[0].getValueString() == "prop")
                    {
                        LotteryRewardData data = new LotteryRewardData();
                        data.Analyze(reward);
                        propAward.Add(data);
                        AwardData aw = new AwardData(reward);
                        otherAward.Add(aw);
                    }
                    else if (reward.Value[0].getValueString() == "force_card")
                    {
                        cardAward.Add(new RoleEquipCard.CardData(reward.Value[1].getValueString(), reward.Value[2].getValueString(),0, reward.Value[3].getValueString().ToInt()));
                    }
                }
                // Element 1 holds extra rewards, and all of them go to otherAward.
                ErlArray others = array.Value[1] as ErlArray;
                for (int i = 0; i < others.Value.Length; i++)
                {
                    AwardData data = new AwardData(others.Value[i] as ErlArray);
                    otherAward.Add(data);
                }
                if (call != null) call(cardAward, propAward, otherAward);
            }
        }));
    }

    //读取各个寻宝日志记录
    public void LotteryLog(CallBack<List<AwardLogInfo>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/lucky_draw/get_log_info");
        kv.addValue("type", new ErlInt(2));
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (type.getValueString() == "type_error")
                    return;
                if (type is ErlArray)
                {
                    System.Collections.Generic.List<AwardLogInfo> logList = new List<AwardLogInfo>();
                    ErlArray logArray = type as ErlArray;
                    for (int i = 0; i < logArray.Value.Length; i++)
                    {
                        ErlArray loginfo = logArray.Value[i] as ErlArray;
                        AwardLogInfo awardLogInfo = new AwardLogInfo();
                        // Entries are read in order (unix time, name, type, then an item tuple),
                        // and idx advances after each read.
                        int idx = 0;
                        awardLogInfo.time = Utils.UnixTimeToDateTime(loginfo.Value[idx++].getValueString().ToLong());
                        awardLogInfo.name = loginfo.Value[idx++].getValueString();
                        awardLogInfo.type = loginfo.Value[idx++].getValueString().ToInt();
                        ErlArray item = loginfo.Value[idx++] as ErlArray;
                        // Only type 1 entries get arg1 and arg2, filled from the item's name and
                        // count; other types leave them unset.
                        if (awardLogInfo.type == 1)//表示为物品
                        {
                            AwardData m = new AwardData(item);
                            awardLogInfo.arg1 = GameUtils.GetItemAndResourceName(m);
                            awardLogInfo.arg2 = m.mCount.ToString();
                        }
                        logList.Add(awardLogInfo);
                    }
                    if (call != null) call(logList);
                }
                else
                    Log.error("type err");
            }
        }));
    }

    //获取装备卡个数
    public void GetCardNum(CallBack<int> call)
    {
        int cardNum = 0;
        ErlKVMessage kv = new ErlKVMessage("/sgame/force_card_port/get_force_card_num");
        Access(kv, new CallBack<ErlKVMessage>((ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // The reply is read directly as an integer with no error-code check. A reply that
                // is not r_ok is logged instead of calling back.
                cardNum = type.getValueString().ToInt();
                if (call != null) call(cardNum);
            }
            else
                Log.error("type err");
        }));
    }

    //解析奖励数据
    public List<AwardData> ReadAwards(ErlArray awards)
    {
        // Converts each element of an award list into AwardData in order; an empty list gives an
        // empty result.
        List<AwardData> rewards = new List<AwardData>();
        for (int i = 0; i < awards.Value.Length; i++)
        {
            ErlArray erlaward = awards.Value[i] as ErlArray;
            rewards.Add(new AwardData(erlaward));
        }
        return rewards;
    }
}
