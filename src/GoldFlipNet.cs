/*
 * Sends the gold flip activity requests and parses their replies into the shared GoldFlipModel.
 * RetInfo must run first with the activity payload: it builds card slots, the slot snapshot, cost
 * data, points and reward tiers, and sets ActData, which GetIntegralReward reads. BinginGO and
 * OnclickBanrd store callbacks that ReadAndNewStor or ReadGetAwake invoke with parsed data, while
 * BuyProp and GetIntegralReward handle their replies inline. Error strings from the server become
 * localized tips keyed with the prefix "Gold_Flip_".
 */
using System.Collections.Generic;
public class GoldFlipNet : GameNetBase
{
    /// <summary>
    /// Captured once when this object is created, so it keeps pointing at the model instance
    /// returned then.
    /// </summary>
    GoldFlipModel _Modle = GoldFlipModel.Inst;
    /// <summary>
    /// 入场
    /// </summary>
    public void BinginGO(int active_sid, CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_get_money_box_info");
        msg.addValue("active_sid", new ErlInt(active_sid));
        // The reply refreshes cards and points in the model, which then runs the callback stored
        // on the next line.
        Access(msg, _Modle.ReadAndNewStor);
        _Modle.call = call;
    }

    //点击卡牌翻转
    CallBack<string[]> call;
    public void OnclickBanrd(string _index, int active_id, CallBack<string[]> _call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/active_open_money_box");
        msg.addValue("seats", new ErlString(_index));
        msg.addValue("active_sid", new ErlInt(active_id));
        Access(msg, ReadGetAwake);
        // Only one callback is held: a second click before the reply replaces it, and ReadGetAwake
        // runs the newer one.
        call = _call;
    }

    /// <summary>
    /// 购买翻牌道具
    /// </summary>
    /// <param name="active_id"></param>
    /// <param name="call"></param>
    public void BuyProp(int active_id, CallBack call)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/active_money_box_buy_prop");
        _msg.addValue("active_sid", new ErlInt(active_id));
        Access(_msg, (ErlKVMessage Arr) =>
        {
            // The callback runs only for an "r_ok" reply whose msg is the string "ok"; other
            // strings show a tip, and other shapes do nothing.
            if (Arr.Cmd == "r_ok")
            {
                ErlType erlType = Arr.getValue("msg");

                if (erlType is ErlString)
                {
                    string str = erlType.getValueString();
                    if (str == "ok")
                    {
                        call();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Gold_Flip_" + str));
                    }
                }
            }
        });
    }
    public void GetIntegralReward(int score, CallBack call)
    {
        ErlKVMessage _msg = new ErlKVMessage("/sgame/active_port/active_money_box_get_score");
        _msg.addValue("score", new ErlInt(score));
        // Needs ActData, which only RetInfo sets, so this must follow RetInfo.
        _msg.addValue("active_sid", new ErlInt(_Modle.ActData.id));

        Access(_msg, (ErlKVMessage Arr) =>
        {
            if (Arr.Cmd == "r_ok")
            {
                ErlType erlType = Arr.getValue("msg");

                if (erlType is ErlString)
                {
                    string str = erlType.getValueString();
                    if (str == "ok")
                    {
                        call();
                    }
                    else
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Gold_Flip_" + str));
                    }
                }
            }
        });
    }



    /// <summary>
    /// 数据读取解析
    /// </summary>
    public void RetInfo(ErlArray activityArr, ActivityData actData)
    {
        // Returns without touching the model when either argument is null.
        if (activityArr == null || actData == null) return;
        _Modle.ActData = actData;
        //[Start]
        //[1,
        //[[["false_seat","0"],["gold",800],
        //["false_seat","1"],["gold",800],
        //["false_seat","2"],["gold",800],
        //["false_seat","3"],["gold",800]],
        //[["gold_swap_prop","gold_swap"],2,3],19,0,[]],1]

        ErlArray DataArr, cast_prop;

        // ArrData layout: 0 card list, 1 cost array, 2 remaining flips, 3 points, 4 points per
        // flip, 5 reward tiers, 6 purchasable count, 7 second-open flag.
        var ArrData = activityArr.Value[1] as ErlArray;
        var list = ArrData.Value[0] as ErlList;
        for (int i = 0; i < list.Value.Length; i++)
        {
            var data = new BandData();
            var Data1 = list.Value[i] as ErlArray;
            // Each card is [index, [currency, amount, feature], back flag, position]; only keys
            // not yet present are added, so a repeated call leaves existing slots unchanged.
            if (!_Modle.allBanData.ContainsKey(i))
            {
                _Modle.allBanData.Add(i, data);
                _Modle.allBanData[i]._index = Data1.Value[0].getValueString().ToInt();
                var Data2 = Data1.Value[1] as ErlArray;
                _Modle.allBanData[i].award = new int[] { _Modle.GetGoldType(Data2.Value[0].getValueString()), 0, Data2.Value[1].getValueString().ToInt() };
                _Modle.allBanData[i].type = _Modle.mGetType(Data2.Value[2].getValueString());

                _Modle.allBanData[i].bandatanum = Data2.Value[1].getValueString().ToInt();
                _Modle.allBanData[i].isback = Data1.Value[2].getValueString().Equals("0");

                _Modle.allBanData[i].pos_index = Data1.Value[3].getValueString().ToInt();
                // A position other than -1 marks a card that belongs in another slot.
                if (_Modle.allBanData[i].pos_index != -1)
                {
                    _Modle.spaceDataDic.Add(i, _Modle.allBanData[i]);
                }
            }
        }
        // Each listed card swaps with whatever occupies its target slot: the card at key 1 with
        // pos_index 3 moves to slot 3 and slot 3's card moves to slot 1. Writes go to allBanData
        // while spaceDataDic is enumerated.
        foreach (var item in _Modle.spaceDataDic)
        {
            var v = _Modle.allBanData[item.Value.pos_index];
            _Modle.allBanData[item.Value.pos_index] = item.Value;
            _Modle.allBanData[item.Key] = v;
        }

        // Taken after the swaps, so entries follow the final slot order.
        _Modle.cBandData = new List<string[]>();
        for (int i = 0; i < _Modle.allBanData.Count; i++)
        {
            _Modle.cBandData.Add(new string[] { _Modle.allBanData[i]._index.ToString(), _Modle.allBanData[i].bandatanum.ToString(), _Modle.allBanData[i].type.ToString() });
        }

        //消耗
        cast_prop = ArrData.Value[1] as ErlArray;
        _Modle._castProp = new CastProp();
        _Modle._castProp.type = cast_prop.Value[0].getValueString();
        _Modle._castProp.id = cast_prop.Value[1].getValueString();
        _Modle._castProp.costnum = cast_prop.Value[2].getValueString().ToInt();
        _Modle._castProp.Remainingnum = cast_prop.Value[3].getValueString().ToInt();
        // Cost element 4 is an array whose first item is [currency name, count].
        DataArr = cast_prop.Value[4] as ErlArray;
        var Data = DataArr.Value[0] as ErlArray;
        _Modle._castProp.casttype = _Modle.GetGoldType(Data.Value[0].getValueString());
        _Modle._castProp.castProp = Data.Value[1].getValueString().ToInt();
        _Modle.awardMun = ArrData.Value[2].getValueString().ToInt();
        _Modle.integral = ArrData.Value[3].getValueString();
        _Modle.add_integral = ArrData.Value[4].getValueString();
        DataArr = ArrData.Value[5] as ErlArray;
        for (int i = 0; i < DataArr.Value.Length; i++)
        {
            var Data1 = DataArr.Value[i] as ErlArray;
            if (!_Modle.IntegralRewardDic.ContainsKey(i))
            {

                var dataAryy = Data1.Value[1] as ErlArray;
                // Each tier is [limit, rewards, collected flag]; each reward becomes {type code,
                // id, count}.
                int[][] reward = new int[dataAryy.Value.Length][];

                for (int k = 0; k < dataAryy.Value.Length; k++)
                {
                    var dataAryy2 = dataAryy.Value[k] as ErlArray;
                    // A prop reward nests [id, count]; currency rewards carry the count directly
                    // and get id 0.
                    if (dataAryy2.Value[0].getValueString() == "prop")
                    {
                        var Awadearr1 = dataAryy2.Value[1] as ErlArray;
                        reward[k] = new int[] { _Modle.GetGoldType(dataAryy2.Value[0].getValueString()), Awadearr1.Value[0].getValueString().ToInt(), Awadearr1.Value[1].getValueString().ToInt() };
                    }
                    else
                    {
                        reward[k] = new int[] { _Modle.GetGoldType(dataAryy2.Value[0].getValueString()), 0, dataAryy2.Value[1].getValueString().ToInt() };
                    }
                }
                _Modle.IntegralRewardDic.Add(i, new IntegalRewardData(Data1.Value[0].getValueString().ToInt(), reward, Data1.Value[2].getValueString().Equals("1")));
            }
        }
        _Modle._castProp.canBuynum = ArrData.Value[6].getValueString().ToInt();
        // Only the string "1" sets the flag; any other value clears it.
        _Modle.isExitCost = ArrData.Value[7].getValueString().Equals("1");
    }


    /// <summary>
    /// 点击卡牌请求
    /// </summary>
    /// <param name="msg"></param>
    public void ReadGetAwake(ErlKVMessage msg)
    {
        if (msg.Cmd == "r_ok")
        {
            ErlType erlType = msg.getValue("msg");

            if (erlType is ErlArray)
            {
                ErlArray array = msg.getValue("msg") as ErlArray;
                // Reply element 0 holds a head value and a three-item array, flattened into the
                // four strings of cost_s; element 1 is the reward list.
                var arr = array.Value[0] as ErlArray;
                var Arr1 = arr.Value[1] as ErlArray;
                var Awake = array.Value[1] as ErlArray;
                string[] cost_s = new string[] { arr.Value[0].getValueString(), Arr1.Value[0].getValueString(), Arr1.Value[1].getValueString(), Arr1.Value[2].getValueString() };
                _Modle.Awake = new int[Awake.Value.Length][];
                for (int i = 0; i < Awake.Value.Length; i++)
                {
                    var dataAryy = Awake.Value[i] as ErlArray;
                    // Stored as {type code, 0, amount}, the same shape as card awards.
                    _Modle.Awake[i] = new int[] { _Modle.GetGoldType(dataAryy.Value[0].getValueString()), 0, dataAryy.Value[1].getValueString().ToInt() };
                }
                // Returns after the callback; a string payload instead shows a tip and the
                // callback is not run.
                if (call != null) call(cost_s);
                return;
            }
            else if (erlType is ErlString)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Gold_Flip_" + erlType.getValueString()));
            }
        }

    }
}
