/*
 * Turns the wish-tree activity payload into the shared WishTreeModel and wraps the activity's
 * server requests. ReadInfo has to run first, because every request reads model.ActData.id and the
 * push handler writes into the MyWishRewardData and WishState that ReadInfo creates. Each request
 * builds an ErlKVMessage for an "/sgame/active_port/..." path and sends it through Access. On an
 * "r_ok" reply it checks the "msg" value against known error strings, shows a localized tip for
 * those, and otherwise hands the result to the caller's callback. A "send_active_msg" push,
 * registered in the constructor, updates one wish slot and dispatches WishTreeUpdate.
 */
using System.Collections.Generic;

public class WishTreeNet : GameNetBase
{
    /// <summary>
    /// Shared singleton model: every method here writes its parsed results into it, and UI code
    /// reads them from it after the dispatched events.
    /// </summary>
    WishTreeModel model = WishTreeModel.inst;

    public WishTreeNet()
    {
        //注册玩家最高期许值变化监听
        GlobalNet.addEvent("send_active_msg", new CallBack<ErlKVMessage, Connect>(UpdateMyHople), false);
    }

    //解析数据
    public void ReadInfo(ErlArray activityArr = null, ActivityData data = null)
    {
        // With either argument missing the method returns before touching the model and before
        // dispatching WishTreeGetInfo, so the previous data stays in place.
        if (activityArr == null || data == null)
            return;

        //活动信息
        model.ActData = data;

        //愿望配置表
        ErlArray wish_info = activityArr.Value[0] as ErlArray;
        //所有玩家的总期许值
        ErlArray wish_val = wish_info.Value[8] as ErlArray;
        // Element 0 of the config block is the server-wide total. Elements 1, 2 and 3 hold the
        // item list, the level awards and the global awards.
        model.AllCurWishVal = ClassStaticEx.ToInt(wish_val.Value[0].getValueString());
        //所有族可以许的愿望物品列表
        ErlArray wish_list = wish_val.Value[1] as ErlArray;
        // These tables, like the ones below, are replaced on each call rather than merged, so a
        // second ReadInfo drops the old entries.
        model.CanWishAward = new Dictionary<eWishItemType, List<AwardData>>();
        model.WishTypeDic = new Dictionary<eWishItemType, string>();
        //准备物品数量表，用于匹配个人愿望物品数量
        Dictionary<string, int> itemCountDic = new Dictionary<string, int>();
        // Each wish entry has the form [typeInt, typeLabel, [[itemId, count], ...]]. The type goes
        // through GetWishTypeWishInt to become the dictionary key.
        for (int i = 0; i < wish_list.Value.Length; i++)
        {
            ErlArray wishEntry = wish_list.Value[i] as ErlArray;
            List<AwardData> l = new List<AwardData>();

            //1.读取愿望物品数据
            ErlArray itemList = wishEntry.Value[2] as ErlArray;
            for (int j = 0; j < itemList.Value.Length; j++)
            {
                ErlArray item = itemList.Value[j] as ErlArray;
                AwardData a = new AwardData(item.Value[0].getValueString(), ClassStaticEx.ToInt(item.Value[1].getValueString()), AwardType.prop);
                l.Add(a);
                // itemCountDic is shared across all types, so an item id that appears twice, even
                // under different types, makes Add throw and stops the parse partway.
                itemCountDic.Add(item.Value[0].getValueString(), ClassStaticEx.ToInt(item.Value[1].getValueString()));
            }
            // A repeated wish type in the list also makes Add throw here.
            model.CanWishAward.Add(model.GetWishTypeWishInt(ClassStaticEx.ToInt(wishEntry.Value[0].getValueString())), l);
            model.WishTypeDic.Add(model.GetWishTypeWishInt(ClassStaticEx.ToInt(wishEntry.Value[0].getValueString())), wishEntry.Value[1].getValueString());
        }

        //2.读取愿望等级奖励数据
        ErlArray level_award_list = wish_val.Value[2] as ErlArray;
        model.SubAwardDic = new Dictionary<string, WishAwardData>();
        // Each level entry has the form [condition, rewards]. The condition string is used both as
        // the id and, parsed, as the int threshold, so ["100", [...]] gives id "100" and condition
        // 100.
        for (int i = 0; i < level_award_list.Value.Length; i++)
        {
            ErlArray levelAward = level_award_list.Value[i] as ErlArray;

            ErlArray lwrewardlist = levelAward.Value[1] as ErlArray;
            List<AwardData> l = new List<AwardData>();
            for (int j = 0; j < lwrewardlist.Value.Length; j++)
            {
                ErlArray lwreward = lwrewardlist.Value[j] as ErlArray;
                AwardData a = new AwardData(lwreward);
                l.Add(a);
            }

            WishAwardData wad = new WishAwardData(levelAward.Value[0].getValueString())
            {
                condition = ClassStaticEx.ToInt(levelAward.Value[0].getValueString()),
                rewardList = l
            };
            // Two level entries with the same condition collide on the id and make Add throw.
            model.SubAwardDic.Add(wad.id, wad);
        }

        //3.读取愿望总数奖励数据
        model.GlobalAwardDic = new Dictionary<string, WishGlobalAwardData>();
        ErlArray global_award_list = wish_val.Value[3] as ErlArray;
        for (int i = 0; i < global_award_list.Value.Length; i++)
        {
            ErlArray globalAward = global_award_list.Value[i] as ErlArray;

            ErlArray gwrewardlist = globalAward.Value[2] as ErlArray;
            List<AwardData> l = new List<AwardData>();
            for (int j = 0; j < gwrewardlist.Value.Length; j++)
            {
                ErlArray gwreward = gwrewardlist.Value[j] as ErlArray;
                AwardData a = new AwardData(gwreward);
                l.Add(a);
            }

            // Global awards are keyed by position ("0", "1", ...), not by content. Each entry is
            // [globalCondition, userCondition, rewards].
            WishGlobalAwardData wgad = new WishGlobalAwardData(i.ToString())
            {
                globalCondition = ClassStaticEx.ToInt(globalAward.Value[0].getValueString()),
                userCondition = ClassStaticEx.ToInt(globalAward.Value[1].getValueString()),
                rewardList = l
            };
            model.GlobalAwardDic.Add(wgad.id, wgad);
        }

        //个人期许值信息
        ErlArray personalArr = activityArr.Value[1] as ErlArray;
        // The personal block has the form [ownValue, list of ints, list of ints, wish results].
        model.OwnCurWishVal = ClassStaticEx.ToInt(personalArr.Value[0].getValueString());
        //所有已领取的期许物品奖励
        model.AllGettedWishVal = new List<int>();
        ErlArray singles = personalArr.Value[1] as ErlArray;
        for (int i = 0; i < singles.Value.Length; i++)
        {
            // Every element is parsed as an int and kept in the order the server sent it.
            model.AllGettedWishVal.Add(ClassStaticEx.ToInt(singles.Value[i].getValueString()));
        }
        //个人已领取列表
        ErlArray ownGetted = personalArr.Value[2] as ErlArray;
        model.OwnGettedWishVal = new List<int>();
        for (int i = 0; i < ownGetted.Value.Length; i++)
        {
            model.OwnGettedWishVal.Add(ClassStaticEx.ToInt(ownGetted.Value[i].getValueString()));
        }

        //个人的愿望物品信息
        ErlArray wishResult = personalArr.Value[3] as ErlArray;
        model.MyWishRewardData = new Dictionary<eWishItemType, MyWishData>();
        // Five fixed slots, indexed by wish type minus one, so only types 1 to 5 fit. Any other
        // type throws when its slot is written.
        model.WishState = new eWishState[5];
        // Every branch below assigns s, so no state carries over from one entry to the next.
        eWishState s = eWishState.none;
        for (int i = 0; i < wishResult.Value.Length; i++)
        {
            ErlArray wArr = wishResult.Value[i] as ErlArray;
            MyWishData wd = new MyWishData()
            {
                awardData = new AwardData(wArr.Value[1].getValueString(), itemCountDic[wArr.Value[1].getValueString()], AwardType.prop),
                userName = wArr.Value[2].getValueString(),
                isAlreadyGet = ClassStaticEx.ToInt(wArr.Value[3].getValueString()) > 0 ? true : false,
            };
            model.MyWishRewardData.Add(model.GetWishTypeWishInt(ClassStaticEx.ToInt(wArr.Value[0].getValueString())), wd);

            // The literal "[]" in the name field counts as no giver yet. For example, [2, id,
            // "[]", 0] puts slot 1 in wishing; with a name and flag 1 it becomes getted, and with
            // a name and flag 0 it becomes get.
            if (wd.userName == "[]")
                s = eWishState.wishing;
            else
            {
                if (wd.isAlreadyGet)
                    s = eWishState.getted;
                else
                    s = eWishState.get;
            }
            model.WishState[ClassStaticEx.ToInt(wArr.Value[0].getValueString()) - 1] = s;

        }

        // Dispatched only after every model table above is filled, so listeners can read the whole
        // model.
        GlobalEvent.dispatch(eEventName.WishTreeGetInfo);
    }

    //设置期许物品
    public void SetWishItem(int type, int sid, CallBack call)
    {
        // Sends the chosen item sid for a wish type under the current activity id.
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/set_want");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        t.addValue("type", new ErlInt(type));
        t.addValue("sid", new ErlInt(sid));
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            // Error strings are checked only on an "r_ok" reply. Any other reply skips the checks
            // and still reaches the callback below.
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgType = kvmsg.getValue("msg");
                if (msgType.getValueString() == "active_want_not_index")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_index"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_id")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_id"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_update_err")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_update_err"));
                    return;
                }
            }

            // Reached for an "r_ok" reply whose msg matches none of the three errors, or for any
            // non-"r_ok" reply.
            if (call != null)
            {
                call();
            }
        });
    }

    //发送期许物品
    public void SendWishItem(string uid, int sid, int type, CallBack call)
    {
        // Gives the item sid of the given wish type to the player target_uid.
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/give_want");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        t.addValue("target_uid", new ErlString(uid));
        t.addValue("sid", new ErlInt(sid));
        t.addValue("type", new ErlInt(type));
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgType = kvmsg.getValue("msg");
                // Each known error shows its own tip and returns before the callback.
                if (msgType.getValueString() == "active_want_not_want_oneself")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_want_oneself"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_index")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_index"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_id")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_id"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_role_want")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_role_want"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_target")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_target"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_give_err")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_give_err"));
                    return;
                }
                else
                {
                    // Any unrecognized "r_ok" msg counts as success: the success tip shows and the
                    // callback runs.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_give_success"));
                }
            }

            // A non-"r_ok" reply shows no tip but still runs the callback.
            if (call != null)
            {
                call();
            }
        });
    }

    //领取自己期许的物品
    public void GetWishItem(int type, CallBack<AwardData> call)
    {
        // Claims the item that others gave for the player's own wish of this type.
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/want_award");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        t.addValue("type", new ErlInt(type));
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgType = kvmsg.getValue("msg");
                if (msgType.getValueString() == "active_want_not_index")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_index"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_not_id")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_not_id"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_give_rep_err")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_give_rep_err"));
                    return;
                }
                else
                {
                    // On success msg is an array whose element 0 describes the single claimed
                    // award. The callback fires only on this path, so errors and non-"r_ok"
                    // replies never reach the caller.
                    ErlArray rObj = msgType as ErlArray;
                    AwardData ad = new AwardData(rObj.Value[0] as ErlArray);

                    if (call != null)
                    {
                        call(ad);
                    }
                }
            }
        });
    }

    //领取期许值档次奖励
    public void GetWishValAward(int score, int type, CallBack<List<AwardData>> call)
    {
        // The list is created once per request and filled only on the success path.
        List<AwardData> awards = new List<AwardData>();
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/get_want_award");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        // score names the value tier to claim.
        t.addValue("score", new ErlInt(score));
        t.addValue("type", new ErlInt(type));
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType msgType = kvmsg.getValue("msg");
                if (msgType.getValueString() == "active_want_no_such_score")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_no_such_score"));
                    return;
                }
                else if (msgType.getValueString() == "active_want_score_not_enough")
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_score_not_enough"));
                    return;
                }
                else if (msgType.getValueString() == "already_get")
                {
                    // "already_get" reuses the tip text of the repeated-claim error.
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("WishTree_active_want_give_rep_err"));
                    return;
                }
                else
                {
                    ErlArray rObj = msgType as ErlArray;
                    // Each element of the success array becomes one AwardData, in server order.
                    for (int i = 0; i < rObj.Value.Length; i++)
                    {
                        ErlArray awards_con = rObj.Value[i] as ErlArray;
                        AwardData d = new AwardData(awards_con);
                        awards.Add(d);
                    }

                    if (call != null)
                    {
                        call(awards);
                    }
                }
            }
        });
    }

    //刷新玩家的期许值情况
    void UpdateMyHople(ErlKVMessage msg, Connect con)
    {
        // A push whose msg is not an array skips the model update but still dispatches
        // WishTreeUpdate below.
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray a = msg.getValue("msg") as ErlArray;
            // The push has the form [time, [type, itemId, giverName]].
            model.WTime = a.Value[0].getValueString();
            ErlArray arrInfo = a.Value[1] as ErlArray;
            //愿望进度
            MyWishData wd = new MyWishData()
            {
                awardData = new AwardData(arrInfo.Value[1].getValueString(), 10, AwardType.prop),
                userName = arrInfo.Value[2].getValueString(),
            };
            // Unlike ReadInfo, the type int is cast straight to the enum here instead of going
            // through GetWishTypeWishInt.
            eWishItemType key = (eWishItemType)ClassStaticEx.ToInt(arrInfo.Value[0].getValueString());
            if (model.MyWishRewardData.ContainsKey(key))
            {
                //物品数量
                ItemData itemdata = model.MyWishRewardData[key].awardData.mItemData;
                itemdata.count = itemdata.count;
                //玩家昵称
                model.MyWishRewardData[key].userName = wd.userName;
            }
            else
            {
                model.MyWishRewardData.Add(key, wd);
            }
            // Any slot named in a push becomes claimable, whatever its previous state. Type 3, for
            // example, writes WishState[2].
            model.WishState[(int)key - 1] = eWishState.get;
        }
        GlobalEvent.dispatch(eEventName.WishTreeUpdate);
    }

    //刷新愿望列表
    public void RefreshWishList(int type, CallBack call)
    {
        // Fetches the list of players offering items for the given wish type and stores it in
        // PresentDataDic.
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/get_type_want");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        t.addValue("type", new ErlInt(type));//愿望种类
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                // The existing dictionary is cleared instead of replaced, so code holding a
                // reference to it sees the new contents.
                if (model.PresentDataDic == null)
                {
                    model.PresentDataDic = new Dictionary<string, PresentGiftData>();
                }
                else
                {
                    model.PresentDataDic.Clear();
                }
                ErlType msgType = kvmsg.getValue("msg");
                ErlArray rObj = msgType as ErlArray;
                for (int i = 0; i < rObj.Value.Length; i++)
                {
                    ErlArray giftArr = rObj.Value[i] as ErlArray;
                    // Each gift entry has the form [uid, style, nickname, exp, armyName, [itemId,
                    // count, wishValue]]. The experience value is turned into a level through
                    // UserConfig.
                    UserData dp = new UserData()
                    {
                        Uid = giftArr.Value[0].getValueString(),
                        Style = giftArr.Value[1].getValueString(),
                        Nickname = giftArr.Value[2].getValueString(),
                        Lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), ClassStaticEx.ToInt(giftArr.Value[3].getValueString())),
                        ArmyName = giftArr.Value[4].getValueString()
                    };

                    ErlArray rewardArr = giftArr.Value[5] as ErlArray;
                    AwardData award = new AwardData(rewardArr.Value[0].getValueString(), ClassStaticEx.ToInt(rewardArr.Value[1].getValueString()), AwardType.prop);
                    PresentGiftData wd = new PresentGiftData()
                    {
                        userData = dp,
                        awardData = award,
                        wishValue = ClassStaticEx.ToInt(rewardArr.Value[2].getValueString()),
                    };
                    // Keys are positions as strings ("0", "1", ...), so the server order can be
                    // rebuilt by index.
                    model.PresentDataDic.Add(i.ToString(), wd);
                }

                // The callback runs only after an "r_ok" reply, once the list is rebuilt.
                if (call != null)
                {
                    call();
                }
            }
        });
    }

    //获取全服总期许值
    public void GetAllWishVal(CallBack<int> call)
    {
        // Asks the server for the current server-wide total for this activity.
        ErlKVMessage t = new ErlKVMessage("/sgame/active_port/get_want_all_score");
        t.addValue("active_sid", new ErlInt(model.ActData.id));
        Access(t, delegate (ErlKVMessage kvmsg)
        {
            if (kvmsg.Cmd == "r_ok")
            {
                int left = 0;
                ErlType type = kvmsg.getValue("msg");
                // The value is parsed from msg and passed only to the callback.
                // model.AllCurWishVal is not updated here.
                left = ClassStaticEx.ToInt(type.getValueString());
                if (call != null)
                {
                    call(left);
                }
            }
        });
    }
}
