/*
 * Talks to the server for the summon event and writes the replies into the shared
 * LimitorceSummonModel.Inst. ReadInfo unpacks the activity's nested ErlArray payload into the
 * model's cards, goods, costs, rank brackets, score boxes and player state. It must run before any
 * request method, because each request sends model.id as active_sid. Each request method stores
 * its callback in a field, sends a message through Access and names a Parse method to read the
 * reply. A reply holding an ErlString ends the parse without calling the callback, and a newer
 * request replaces the stored callback of the same kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class LimitorceSummonNet : GameNetBase
{
    /// <summary>
    /// Read once when the net object is created, so it refers to whatever LimitorceSummonModel.Inst
    /// held at that moment.
    /// </summary>
    LimitorceSummonModel model = LimitorceSummonModel.Inst;
    private CallBack<List<LimitorceSummonModel.GlobalAward>> CallLog;
    private CallBack<List<AwardData>> CallAward;
    private CallBack<List<RoleEquipCard.CardData>, List<LotteryRewardData>, List<AwardData>> CallDraw;
    private CallBack CallRank;

    //读取信息
    public void ReadInfo(ErlArray activityArr, ActivityData actData)
    {
        // Null input leaves the model as it was. After that check, each cast to ErlArray throws if
        // the payload's shape differs from the layout read here.
        if (activityArr == null || actData == null) return;
        model.ActData = actData;
        // Element 0 carries the activity id, element 1 the event settings, and element 2 the
        // player's own state.
        ErlArray subArr = (ErlArray)activityArr.Value[0];
        model.id = subArr.Value[0].getValueString();

        ErlArray arr = (ErlArray)activityArr.Value[1];
        ErlArray arr1 = (ErlArray)arr.Value[0];
        List<LimitorceSummonModel.CardInfo> showCards = new List<LimitorceSummonModel.CardInfo>();
        // Each card entry is a pair of id and star, with star parsed through ToInt.
        for (int i = 0; i < arr1.Value.Length; i++)
        {
            LimitorceSummonModel.CardInfo info = new LimitorceSummonModel.CardInfo();
            ErlArray arr_card = (ErlArray)arr1.Value[i];
            info.id = arr_card.Value[0].getValueString();
            info.star = arr_card.Value[1].getValueString().ToInt();
            showCards.Add(info);
        }
        model.showCards = showCards;

        // Element 1 of the settings is a pair: the full card pool, then the list of goods ids.
        ErlArray arr2_1 = (ErlArray)arr.Value[1];

        ErlArray arr2 = (ErlArray)arr2_1.Value[0];
        List<LimitorceSummonModel.CardInfo> allCards = new List<LimitorceSummonModel.CardInfo>();
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            LimitorceSummonModel.CardInfo info = new LimitorceSummonModel.CardInfo();
            ErlArray arr_id_star = (ErlArray)arr2.Value[i];
            info.id = arr_id_star.Value[0].getValueString();
            info.star = arr_id_star.Value[1].getValueString().ToInt();
            allCards.Add(info);
        }
        model.allCards = allCards;

        ErlArray arr3 = (ErlArray)arr2_1.Value[1];
        List<string> allGoods = new List<string>();
        for (int i = 0; i < arr3.Value.Length; i++)
        {
            allGoods.Add(arr3.Value[i].getValueString());
        }
        model.allGoods = allGoods;

        model.StartTime = actData.startTime;
        // The settings give a duration added to the activity start: for a start of 1000 and a
        // value of 3600, EndTime is 4600.
        model.EndTime = actData.startTime + arr.Value[2].getValueString().ToLong();
        model.oneIntegral = arr.Value[3].getValueString().ToInt();

        //1是10连抽 2是1连抽
        ErlArray arr4 = (ErlArray)arr.Value[4];
        LimitorceSummonModel.lotteryData oneData = new LimitorceSummonModel.lotteryData();
        LimitorceSummonModel.lotteryData tenData = new LimitorceSummonModel.lotteryData();
        // The first cost entry is written to tenData and the second to oneData; each entry is read
        // as type, money, id and num in that order.
        ErlArray arr_one = (ErlArray)arr4.Value[0];
        tenData.type = arr_one.Value[0].getValueString().ToInt();
        tenData.money = arr_one.Value[1].getValueString().ToInt();
        tenData.id = arr_one.Value[2].getValueString();
        tenData.num = arr_one.Value[3].getValueString().ToInt();

        ErlArray arr_ten = (ErlArray)arr4.Value[1];
        oneData.type = arr_ten.Value[0].getValueString().ToInt();
        oneData.money = arr_ten.Value[1].getValueString().ToInt();
        oneData.id = arr_ten.Value[2].getValueString();
        oneData.num = arr_ten.Value[3].getValueString().ToInt();
        model.oneData = oneData;
        model.tenData = tenData;


        ErlArray arr6 = (ErlArray)arr.Value[5];
        List<LimitorceSummonModel.RankAwardData> RankAwardList = new List<LimitorceSummonModel.RankAwardData>();
        // Each rank bracket is start, end and a list of award tuples, and the AwardData
        // constructor parses each tuple.
        for (int i = 0; i < arr6.Value.Length; i++)
        {
            var data = new LimitorceSummonModel.RankAwardData();
            ErlArray awardArr = (ErlArray)arr6.Value[i];
            data.start = awardArr.Value[0].getValueString().ToInt();
            data.end = awardArr.Value[1].getValueString().ToInt();
            
            ErlArray arr7 = (ErlArray)awardArr.Value[2];
            List<AwardData> awardData = new List<AwardData>();
            for (int j = 0; j < arr7.Value.Length; j++)
            {
                AwardData award = new AwardData((ErlArray)arr7.Value[j]);
                awardData.Add(award);
            }
            data.data = awardData;
            RankAwardList.Add(data);
        }
        model.RankAwardList = RankAwardList;

        ErlArray arr8 = (ErlArray)arr.Value[6];
        List<LimitorceSummonModel.treasureBox> integralAwardList = new List<LimitorceSummonModel.treasureBox>();
        // Each score box is a score threshold followed by its awards.
        for (int i = 0; i < arr8.Value.Length; i++)
        {
            var data = new LimitorceSummonModel.treasureBox();
            ErlArray awardArr = (ErlArray)arr8.Value[i];
            data.integral = awardArr.Value[0].getValueString().ToInt();
            ErlArray arr9 = (ErlArray)awardArr.Value[1];
            List<AwardData> awardData = new List<AwardData>();
            for (int j = 0; j < arr9.Value.Length; j++)
            {
                AwardData award = new AwardData((ErlArray)arr9.Value[j]);
                awardData.Add(award);
            }
            data.awards = awardData;
            integralAwardList.Add(data);
        }
        model.integralAwardList = integralAwardList;
        // UpRank is kept as the raw string that the rank view passes into its tips text.
        model.UpRank = arr.Value[7].getValueString();
        model.lv = arr.Value[8].getValueString().ToInt();

        ErlArray arr10 = (ErlArray)activityArr.Value[2];
        // Player state in order: free-draw flag, current score, draw count, then the ids of boxes
        // already claimed.
        model.isFree = arr10.Value[0].getValueString().ToInt();
        model.mIntegral = arr10.Value[1].getValueString().ToInt();
        model.LotteryNumber = arr10.Value[2].getValueString().ToInt();
        ErlArray arr12 = (ErlArray)arr10.Value[3];
        List<string> alreadyAwardBox = new List<string>();
        for (int i = 0; i < arr12.Value.Length; i++)
        {
            alreadyAwardBox.Add(arr12.Value[i].getValueString());
        }
        model.alreadyAwardBox = alreadyAwardBox;
    }

    //获取中奖记录
    public void GetLog(CallBack<List<LimitorceSummonModel.GlobalAward>> call)
    {
        CallLog = call;
        ErlKVMessage kvMessage = new ErlKVMessage("/sgame/active_port/active_force_card_get_log");
        // model.id is converted with ToInt, so ReadInfo must have set it first.
        kvMessage.addValue("active_sid", new ErlInt(model.id.ToInt()));
        Access(kvMessage, ParseGetLog);
    }

    public void ParseGetLog(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            return;
        }
        ErlArray array = msg.getValue("msg") as ErlArray;
        if (array == null) return;

        //历届玩家记录
        ErlArray infoArr = (ErlArray)array.Value[0];
        List<LimitorceSummonModel.GlobalAward> sAwardLists = new List<LimitorceSummonModel.GlobalAward>();
        for (int i = 0; i < infoArr.Value.Length; i++)
        {
            LimitorceSummonModel.GlobalAward data = new LimitorceSummonModel.GlobalAward();
            ErlArray arr = (ErlArray)infoArr.Value[i];
            data.server = arr.Value[0].getValueString();
            data.time = arr.Value[1].getValueString().ToLong();
            data.name = arr.Value[2].getValueString();
            ErlArray awardArr = (ErlArray)arr.Value[4];
            data.type = awardArr.Value[0].getValueString();
            data.id = awardArr.Value[1].getValueString();
            data.uid = awardArr.Value[2].getValueString();
            data.lv = awardArr.Value[3].getValueString().ToInt();
            data.num = awardArr.Value[4].getValueString().ToInt();
            sAwardLists.Add(data);
        }
        model.sAwardLists = sAwardLists;

        ErlArray mArr = (ErlArray)array.Value[1];
        List<LimitorceSummonModel.GlobalAward> mAwardLists = new List<LimitorceSummonModel.GlobalAward>();
        for (int i = 0; i < mArr.Value.Length; i++)
        {
            var data = new LimitorceSummonModel.GlobalAward();
            ErlArray arr = (ErlArray)mArr.Value[i];
            data.time = arr.Value[0].getValueString().ToLong();
            data.name = arr.Value[1].getValueString();
            // The kind at position 2 decides how position 3 is read. Kind 2 stores id and count
            // with a fixed type string, and kind 1 reads its own type tag. Any other kind adds the
            // record with only time and name filled.
            if (arr.Value[2].getValueString().ToInt() == 2)
            {
                ErlArray arr2 = (ErlArray)arr.Value[3];
                data.id = arr2.Value[0].getValueString();
                data.num = arr2.Value[1].getValueString().ToInt();
                data.type = "英雄";
            }
            else if (arr.Value[2].getValueString().ToInt() == 1)
            {
                ErlArray arr2 = (ErlArray)arr.Value[3];
                data.type = arr2.Value[0].getValueString();
                // prop fills sid and count; force_card fills id, uid, lv and count; role_money and
                // rmb fill only count; other tags keep just the type.
                if (data.type == "prop")
                {
                    data.sid = arr2.Value[1].getValueString();
                    data.num = arr2.Value[2].getValueString().ToInt();
                }
                else if (data.type == "force_card")
                {
                    data.id = arr2.Value[1].getValueString();
                    data.uid = arr2.Value[2].getValueString();
                    data.lv = arr2.Value[3].getValueString().ToInt();
                    data.num = arr2.Value[4].getValueString().ToInt();
                }
                else if (data.type == "role_money" || data.type == "rmb")
                {
                    data.num = arr2.Value[1].getValueString().ToInt();
                }
            }
            
            mAwardLists.Add(data);
        }
        model.mAwardLists = mAwardLists;
        // Only the second list reaches the callback; sAwardLists is only stored in the model.
        if (CallLog != null)
        {
            CallLog(mAwardLists);
        }
    }

    //获取排行榜
    public void GetRank(CallBack call)
    {
        CallRank = call;
        ErlKVMessage kvMessage = new ErlKVMessage("/sgame/active_port/active_force_card_get_rank");
        kvMessage.addValue("active_sid", new ErlInt(model.id.ToInt()));
        Access(kvMessage, ParseGetRank);
    }

    public void ParseGetRank(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            return;
        }
        ErlArray array = msg.getValue("msg") as ErlArray;
        if (array == null) return;
        // mRank comes first; the rank view shows separate text when it is 0.
        model.mRank = array.Value[0].getValueString().ToInt();

        // Each ranking row is id, server, name, lv, head, integral and vip. The new list replaces
        // RankList whole and keeps the server's order, which the view shows as rank order.
        ErlArray info = (ErlArray)array.Value[1];
        List<LimitorceSummonModel.RankData> RankList = new List<LimitorceSummonModel.RankData>();
        for (int i = 0; i < info.Value.Length; i++)
        {
            LimitorceSummonModel.RankData data = new LimitorceSummonModel.RankData();
            ErlArray arr = (ErlArray)info.Value[i];
            data.id = arr.Value[0].getValueString();
            data.server = arr.Value[1].getValueString();
            data.name = arr.Value[2].getValueString();
            data.lv = arr.Value[3].getValueString().ToInt();
            data.head = arr.Value[4].getValueString();
            data.integral = arr.Value[5].getValueString().ToInt();
            data.vip = arr.Value[6].getValueString().ToInt();
            RankList.Add(data);
        }
        model.RankList = RankList;
        // CallRank takes no arguments; the rank view reads the new data from the model.
        if (CallRank != null)
        {
            CallRank();
        }
    }

    //积分兑换
    public void ScoreAward(string score, CallBack<List<AwardData>> call)
    {
        CallAward = call;
        ErlKVMessage kvMessage = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        kvMessage.addValue("active_sid", new ErlInt(model.id.ToInt()));
        // score arrives as a string and is sent as an integer through ToInt.
        kvMessage.addValue("score", new ErlInt(score.ToInt()));
        Access(kvMessage, ParseScoreAward);
    }

    public void ParseScoreAward(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            // Each known error code shows its own small tip, and any other string returns without
            // feedback; CallAward is not called in any error case.
            if (type.getValueString().Equals("active_force_card_no_such_score"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips1"));
                return;
            }
            else if (type.getValueString().Equals("active_force_card_score_no_enough"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips2"));
                return;
            }
            else if (type.getValueString().Equals("active_force_card_already_get"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips3"));
                return;
            }
            else if(type.getValueString().Equals("no_awards"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips4"));
                return;
            }
            else if (type.getValueString().Equals("no_active"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips5"));
                return;
            }
            else
            {
                return;
            }
        }
        ErlArray array = msg.getValue("msg") as ErlArray;
        if (array == null) return;
        List<AwardData> awardData = new List<AwardData>();
        // On success the reply is a flat list of award tuples.
        for (int i = 0; i < array.Value.Length; i++)
        {
            AwardData award = new AwardData((ErlArray)array.Value[i]);
            awardData.Add(award);
        }      
        if (this.CallAward != null)
        {
            this.CallAward(awardData);
        }
    }

    //幸运抽奖
    public void LuckyDraw(int num, CallBack<List<RoleEquipCard.CardData>, List<LotteryRewardData>, List<AwardData>> call)
    {
        CallDraw = call;
        ErlKVMessage kvMessage = new ErlKVMessage("/sgame/active_port/lucky_draw");
        kvMessage.addValue("active_sid", new ErlInt(model.id.ToInt()));
        kvMessage.addValue("num", new ErlInt(num));
        Access(kvMessage, ParseLuckyDraw);
    }

    public void ParseLuckyDraw(ErlKVMessage msg)
    {
        ErlType type = msg.getValue("msg");
        if (type is ErlString)
        {
            return;
        }
        ErlArray array = msg.getValue("msg") as ErlArray;
        if (array == null) return;
        // Score and free-draw flag are written to the model before the lists are built, so they
        // change even when no callback is set.
        model.mIntegral = array.Value[0].getValueString().ToInt();
        model.isFree = array.Value[1].getValueString().ToInt();

        List<AwardData> awardData = new List<AwardData>();
        // Element 2 holds the awards; element 3 holds the drawn results.
        ErlArray arr2 = (ErlArray)array.Value[2];
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            AwardData award = new AwardData(arr2.Value[i] as ErlArray);
            awardData.Add(award);
        }

        List<LotteryRewardData> lotteryRewardDatas = new List<LotteryRewardData>();
        List<RoleEquipCard.CardData> CardDatas = new List<RoleEquipCard.CardData>();
        ErlArray arr = (ErlArray)array.Value[3];
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray cardArr = (ErlArray)arr.Value[i];
            // Entries tagged prop become LotteryRewardData. Entries tagged force_card become
            // CardData built from positions 1, 2 and 3, with 0 as the third constructor argument.
            // Entries with any other tag go into neither list.
            if (cardArr.Value[0].getValueString() == "prop")
            {
                LotteryRewardData rewardData = new LotteryRewardData();
                rewardData.Analyze(cardArr);
                lotteryRewardDatas.Add(rewardData);
            }
            else if (cardArr.Value[0].getValueString() == "force_card")
            {
                CardDatas.Add(new RoleEquipCard.CardData(cardArr.Value[1].getValueString(), cardArr.Value[2].getValueString(), 0, cardArr.Value[3].getValueString().ToInt()));
            }
        }
        // Every drawn entry, whatever its tag, is also appended to awardData after the element 2
        // awards, so the third callback list holds both.
        for (int i = 0; i < arr.Value.Length; i++)
        {
            AwardData award = new AwardData(arr.Value[i] as ErlArray);
            awardData.Add(award);
        }
        if (CallDraw != null)
        {
            CallDraw(CardDatas, lotteryRewardDatas, awardData);
        }
    }
}
