/*
 * Talks to the server for the spin party activity. ReadInfo unpacks the activity config and the
 * player state from nested Erlang arrays into the shared SpinPartyModel and announces them with
 * SpinPartyGetInfo. Each other method sends one request keyed by the activity id and hands its
 * result to a callback. A reply arrives as r_ok with a msg that is either a known error string,
 * shown as a tip, or a payload. GetBoardInfo decodes one board reward for ReadInfo, SpinBoard and
 * LookLog. ReadInfo must run first, since every request reads model.ActData.id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpinPartyNet : GameNetBase
{
    private SpinPartyModel model = SpinPartyModel.inst;


    public void ReadInfo(ErlArray activityArr,ActivityData actData)
    {
        // Returns without touching the model if either input is null; otherwise it expects the
        // full layout below, and a missing index or a wrong element type throws during the casts.
        if (activityArr == null || actData == null) return;
        model.ActData = actData;
        // activityArr[0] holds the configuration, and its ninth element bArr holds the rules; the
        // open level sits at bArr[0][0][1].
        ErlArray lvArr = (ErlArray)activityArr.Value[0];
        ErlArray bArr = (ErlArray)lvArr.Value[8];
        ErlArray lArr = (ErlArray)bArr.Value[0];
        ErlArray ll = (ErlArray)lArr.Value[0];
        model.OpenLv = ClassStaticEx.ToInt(ll.Value[1].getValueString());
        // bArr[2] is the most resets allowed.
        model.MaxResetNum = ClassStaticEx.ToInt(bArr.Value[2].getValueString());

        // Each purchase entry is [id, [[_, cost], ...], count]; only the first cost pair's second
        // value is kept as sonsume, and count is the number of steps BuyStep adds to Steps.
        ErlArray bArr1 = (ErlArray)bArr.Value[3];
        model.BuyData = new List<BuyStepsData>();
        for (int i = 0;i < bArr1.Value.Length;i++)
        {
            ErlArray bb = (ErlArray) bArr1.Value[i];
            ErlArray bArr2 = (ErlArray) bb.Value[1];
            ErlArray bArr3 = (ErlArray) bArr2.Value[0];
            BuyStepsData data = new BuyStepsData()
            {
                id = ClassStaticEx.ToInt(bb.Value[0].getValueString()),
                sonsume = ClassStaticEx.ToInt(bArr3.Value[1].getValueString()),
                count = ClassStaticEx.ToInt(bb.Value[2].getValueString())
            };
            model.BuyData.Add(data);
        }

        // bArr[4] is [description, list of display rewards]; display rewards are bare award pairs,
        // so they are parsed with isShow and carry no board index or award id.
        ErlArray wArr = (ErlArray)bArr.Value[4];
        model.ShowAward = new List<BoardAwardData>();
        model.AwardDesc = wArr.Value[0].getValueString();
        ErlArray wArr1 = (ErlArray) wArr.Value[1];
        for (int i = 0; i < wArr1.Value.Length; i++)
        {
            BoardAwardData data = GetBoardInfo((ErlArray) wArr1.Value[i], true);
            model.ShowAward.Add(data);
        }

        // activityArr[1] is the player state: [steps, [chosen reward, taken indices], free resets,
        // score coin balance].
        ErlArray sArr = (ErlArray)activityArr.Value[1];
        model.Steps = ClassStaticEx.ToInt(sArr.Value[0].getValueString());
        ErlArray cArr = (ErlArray) sArr.Value[1];
        // A chosen value whose string form is "0" means nothing is chosen, and an empty array is
        // skipped too; in both cases ChooseOne keeps its previous value.
        if (cArr.Value[0].getValueString() != "0")
        {
            ErlArray ce = (ErlArray) cArr.Value[0];
            if(ce.Value.Length!=0)
                model.ChooseOne = GetBoardInfo((ErlArray)cArr.Value[0]);
        }
        ErlArray bArr4 = (ErlArray)cArr.Value[1];
        // The taken-index list is rebuilt from scratch on each call rather than merged.
        model.GettedIndex = new List<int>();
        for (int i = 0; i < bArr4.Value.Length; i++)
        {
            model.GettedIndex.Add(ClassStaticEx.ToInt(bArr4.Value[i].getValueString()));
        }
        
        model.FreeResetNum = ClassStaticEx.ToInt(sArr.Value[2].getValueString());

        // The activity's score coin balance is set to the value the server sent.
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.ScoreCoin, ClassStaticEx.ToInt(sArr.Value[3].getValueString()));

        // SpinPartyController listens for this event and turns it into SpinPartyRefresh for the
        // view.
        GlobalEvent.dispatch(eEventName.SpinPartyGetInfo);
    }

    /// <summary>
    /// Asks the server to open board cell index. Condition, cell id and not-openable errors show a
    /// tip, no_active ends silently, and in all these cases the callback never runs.
    /// </summary>
    public void SpinBoard(int index,CallBack<BoardAwardData> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_open_chech");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        kvmsg.addValue("id", new ErlInt(index));
        Access(kvmsg, (kvmsg1) =>
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "no_active")
                {
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_condition_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips8"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_checkid_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips27"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_not_chech")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips28"));
                    return;
                }

                // Any other msg is taken as a full board entry [boardIndex, awardId, award pair].
                BoardAwardData data = GetBoardInfo((ErlArray)arr);
                // When the opened cell has the same awardId as the chosen reward and IsOpen is
                // false, its prop, if any, and its score are also credited on the client.
                if (model.ChooseOne != null && !model.IsOpen && model.ChooseOne.awardId == data.awardId)
                {
                    if(data.propAward!=null)
                        ItemUtils.AddAward(data.propAward);
                    UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.ScoreCoin, data.scoreAward.mCount);
                }
                if (call != null)
                    call(data);
            }
        });
    }

    /// <summary>
    /// Requests a fresh board pool. Error replies show a tip and skip the callback, and a reply of
    /// ok shows a success tip; the callback runs for any other r_ok msg and also when the reply is
    /// not r_ok.
    /// </summary>
    public void Reset(CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_updata_pool");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        Access(kvmsg, (kvmsg1) =>
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_condition_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips8"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_not_times")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips15"));
                    return;
                }
                if (arr.getValueString() == "ok")
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips32"));
            }
            if (call != null) call();
        });
    }

    /// <summary>
    /// more picks the second purchase entry and otherwise the first, so BuyData needs at least two
    /// entries when more is true.
    /// </summary>
    public void BuyStep(bool more,CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_buy_open_times");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        kvmsg.addValue("id", new ErlInt(model.BuyData[more?1:0].id));
        Access(kvmsg, (kvmsg1) =>
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "no_active")
                {
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_condition_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips8"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_consume_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_not_buy_id")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips31"));
                    return;
                }
                if (arr.getValueString() == "ok")
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_66"));
                // For any r_ok reply that passes the error checks, ok or not, Steps grows by the
                // chosen entry's count; e.g. count 5 with 3 steps left gives 8.
                model.Steps += model.BuyData[more ? 1 : 0].count;
            }
            // This also runs when the reply is not r_ok, with Steps unchanged.
            if (call != null) call();
        });
    }

    /// <summary>
    /// Fetches the reward history. Each log row is [unix time, award pair], decoded with isShow.
    /// The callback runs only when msg is an array, so a non-array reply other than no_active
    /// produces nothing.
    /// </summary>
    public void LookLog(CallBack<List<AwardLogInfo>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_get_log");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        Access(kvmsg, (kvmsg1) =>
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }

                List<AwardLogInfo> logs = new List<AwardLogInfo>();
                
                if (arr is ErlArray)
                {
                    ErlArray arr1 = (ErlArray) arr;
                    for (int i = 0; i < arr1.Value.Length; i++)
                    {
                        ErlArray logArr = (ErlArray) arr1.Value[i];
                        AwardLogInfo log = new AwardLogInfo();
                        log.time = Utils.UnixTimeToDateTime(ClassStaticEx.ToLong(logArr.Value[0].getValueString()));
                        log.type = AwardLogType.NormalAward;
                        BoardAwardData logData = GetBoardInfo((ErlArray) logArr.Value[1],true);
                        // arg1 names the reward and arg2 joins its count with the score text; a
                        // row with neither a prop nor one of the two known skills keeps both args
                        // unset.
                        if (logData.propAward != null)
                        {
                            log.arg1 = GameUtils.GetItemAndResourceName(logData.propAward);
                            log.arg2 = logData.propAward.mCount.ToString() + Lang.get("SpinParty_Tips18",logData.scoreAward.mCount);
                        }
                        else if (logData.skillAward != null)
                        {
                            // An extra-steps skill shows the number of steps added, while a double
                            // point skill also passes the multiplier bei into its name text.
                            if (logData.skillAward.id == "active_rotate_party_add_open_times")
                            {
                                log.arg1 = Lang.get("SpinParty_Tips19");
                                log.arg2 = logData.skillAward.count.ToString() + Lang.get("SpinParty_Tips18", logData.scoreAward.mCount);
                            }
                            else if (logData.skillAward.id == "active_rotate_party_double_point")
                            {
                                log.arg1 = Lang.get("SpinParty_Tips20",logData.skillAward.bei);
                                log.arg2 = logData.skillAward.count.ToString() + Lang.get("SpinParty_Tips18", logData.scoreAward.mCount);
                            }
                        }
                        logs.Add(log);
                    }

                    if (call != null) call(logs);
                }
            }
        });
    }

    /// <summary>
    /// The list is created before the request, so the callback gets an empty list when the reply is
    /// not r_ok or msg is not an array; no_active shows a tip and skips the callback.
    /// </summary>
    public void GetShop(CallBack<List<ShopData>> call)
    {
        List<ShopData> shopData = new List<ShopData>();
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_get_shop");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        Access(kvmsg, (kvmsg1) =>
        {
            if(kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }

                ErlArray shopRows = arr as ErlArray;
                for (int i = 0; shopRows != null && i < shopRows.Value.Length; i++)
                {
                    // A shop row is [id, prop award, score award, most purchases, purchases made];
                    // the award reuses BoardAwardData with only the prop and score set.
                    ErlArray shopRow = (ErlArray) shopRows.Value[i];
                    BoardAwardData award = new BoardAwardData()
                    {
                        propAward = new AwardData((ErlArray)shopRow.Value[1]),
                        scoreAward = new AwardData((ErlArray)shopRow.Value[2]),
                    };
                    ShopData data = new ShopData()
                    {
                        id = shopRow.Value[0].getValueString(),
                        maxCount = ClassStaticEx.ToInt(shopRow.Value[3].getValueString()),
                        buyCount = ClassStaticEx.ToInt(shopRow.Value[4].getValueString()),
                        award = award,
                    };
                    shopData.Add(data);
                }
            }

            if (call != null) call(shopData);
        });
    }

    /// <summary>
    /// Buys num of shop item id. The four known error strings each show a tip and skip the
    /// callback; any other reply, r_ok or not, runs it.
    /// </summary>
    public void ShopBuy(int id,int num,CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_rotate_party_buy");
        kvmsg.addValue("active_sid", new ErlInt(model.ActData.id));
        kvmsg.addValue("id", new ErlInt(id));
        kvmsg.addValue("num", new ErlInt(num));
        Access(kvmsg, (kvmsg1) =>
        {
            if (kvmsg1.Cmd == "r_ok")
            {
                ErlType arr = kvmsg1.getValue("msg");
                if (arr.getValueString() == "active_rotate_party_max_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_buyTimeIsMax"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_consume_error")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumeNotEnough"));
                    return;
                }
                if (arr.getValueString() == "active_rotate_party_not_goods")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips30"));
                    return;
                }
                if (arr.getValueString() == "no_active")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpinParty_Tips29"));
                    return;
                }
            }
            if (call != null) call();
        });
    }


    /// <summary>
    /// Decodes one board reward. With isShow the array is the award pair itself; otherwise it is
    /// [boardIndex, awardId, award pair], and the index and id are kept.
    /// </summary>
    public BoardAwardData GetBoardInfo(ErlArray array, bool isShow = false)
    {
        AwardData propAward = null;
        AwardData scoreAward = null;
        BoardSkillData skillAward = null;
        BoardAwardData boarData = null;
        ErlArray awardArr;
        if (isShow)
            awardArr = array;
        else
            awardArr = (ErlArray)array.Value[2];
        // If the first half of the pair is the point entry, it becomes scoreAward and the second
        // half decides the reward kind; otherwise the second half becomes scoreAward and the first
        // half decides.
        ErlArray awardArr1 = (ErlArray)awardArr.Value[0];
        
        ErlArray skillArr = (ErlArray)awardArr.Value[1];
        if (awardArr1.Value[0].getValueString() == "active_rotate_party_point")
        {
            scoreAward = new AwardData(awardArr1);
            // A double point skill is [id, bei, count], so a tail of 2 then 3 gives bei 2 and
            // count 3; an extra-steps skill is [id, count]; anything else is read as an item
            // award.
            if (skillArr.Value[0].getValueString() == "active_rotate_party_double_point")
            {
                skillAward = new BoardSkillData()
                {
                    id = skillArr.Value[0].getValueString(),
                    bei = ClassStaticEx.ToInt(skillArr.Value[1].getValueString()),
                    count = ClassStaticEx.ToInt(skillArr.Value[2].getValueString())
                };
            }
            else if (skillArr.Value[0].getValueString() == "active_rotate_party_add_open_times")
            {
                skillAward = new BoardSkillData()
                {
                    id = skillArr.Value[0].getValueString(),
                    count = ClassStaticEx.ToInt(skillArr.Value[1].getValueString())
                };
            }
            else
                propAward = new AwardData(skillArr);

        }
        else
        {
            scoreAward = new AwardData(skillArr);
            if (awardArr1.Value[0].getValueString() == "active_rotate_party_double_point")
            {
                skillAward = new BoardSkillData()
                {
                    id = awardArr1.Value[0].getValueString(),
                    bei = ClassStaticEx.ToInt(awardArr1.Value[1].getValueString()),
                    count = ClassStaticEx.ToInt(awardArr1.Value[2].getValueString())
                };
            }
            else if (awardArr1.Value[0].getValueString() == "active_rotate_party_add_open_times")
            {
                skillAward = new BoardSkillData()
                {
                    id = awardArr1.Value[0].getValueString(),
                    count = ClassStaticEx.ToInt(awardArr1.Value[1].getValueString())
                };
            }
            else
                propAward = new AwardData(awardArr1);
        }
        // Display rewards leave boardIndex at 0 and awardId null, so they never match ChooseOne in
        // SpinBoard.
        if (isShow)
        {
            boarData = new BoardAwardData()
            {
                propAward = propAward,
                skillAward = skillAward,
                scoreAward = scoreAward
            };
        }
        else
        {
            boarData = new BoardAwardData()
            {
                boardIndex = ClassStaticEx.ToInt(array.Value[0].getValueString()),
                awardId = array.Value[1].getValueString(),
                propAward = propAward,
                skillAward = skillAward,
                scoreAward = scoreAward
            };
        }

        return boarData;
    }
}
