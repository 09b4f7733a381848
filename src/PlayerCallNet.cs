/*
 * Client side of the call-back activity. Info loads the whole activity state into
 * PlayerCallModel.inst, while CallFriend, BindFriend and GetAward each send one action and hand
 * the raw reply value to the caller. Info is the only method that parses, reading a seven-part
 * reply in fixed order with getFriend and getTime as field readers. In every method, a reply whose
 * Cmd is not r_ok runs no callback. After Info's callback runs, it dispatches PlayerCallRefresh so
 * other listeners can update.
 */
using UnityEngine;
using System;

public class PlayerCallNet : GameNetBase
{
    /// <summary>
    /// 召回活动信息
    /// </summary>
    public void Info(CallBack call = null)
    {
        // When the model reports the activity as closed, no request is sent and call never runs.
        if (!PlayerCallModel.inst.IsOpen)
            return;
        ErlKVMessage msg = new ErlKVMessage("/sgame/call_back/get_call_back_info");
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                // A string reply carries a status. noopen is logged, and any other string is
                // ignored, leaving the model as it was.
                if (type is ErlString)
                {
                    if (type.getValueString() == "noopen")
                    {
                        Log.l("活动未开启");
                    }
                }
                else
                {
                    // InitData runs before any list is filled, since the loops below only Add to
                    // the model's lists.
                    PlayerCallModel.inst.InitData();
                    int num = 0;
                    // num walks the reply in order: back flag, time range, friends, call award
                    // tiers, return award tiers, call progress, return progress. Reading one out
                    // of order shifts every later field.
                    ErlArray sj = (ErlArray)type;
                    // 1 gives true; any other value gives false.
                    PlayerCallModel.inst.IsBack = sj.Value[num++].getValueString().ToInt() == 1 ? true : false;

                    ErlArray timeArr = (ErlArray)sj.Value[num++];
                    // Both ends of the range are Unix timestamps sent as strings and converted by
                    // getTime.
                    PlayerCallModel.inst.beginTime = getTime(timeArr.Value[0]);
                    PlayerCallModel.inst.endTime = getTime(timeArr.Value[1]);

                    ErlArray friends = (ErlArray)sj.Value[num++];
                    if (friends != null)
                    {
                        for (int i = 0; i < friends.Value.Length; i++)
                        {
                            PlayerCallModel.inst.callFriend.Add(getFriend((ErlArray)friends.Value[i]));
                        }
                    }

                    // Each tier is [score, [awards]]. Its score becomes jfNum, which the claimed
                    // lists below are matched against.
                    ErlArray playerCallAward = (ErlArray)sj.Value[num++];
                    for (int i = 0; i < playerCallAward.Value.Length; i++)
                    {
                        ErlArray temp = (ErlArray)playerCallAward.Value[i];
                        CallAward callAward = new CallAward();
                        callAward.jfNum = ((ErlInt)(temp.Value[0])).getValueString().ToInt();
                        ErlArray temp2 = (ErlArray) temp.Value[1];
                        for (int j = 0; j < temp2.Value.Length; j++ )
                        {
                            callAward.awards.Add(new AwardData((ErlArray)temp2.Value[j]));
                        }
                        PlayerCallModel.inst.playerCall.award.Add(callAward);
                    }

                    ErlArray playerReturnAward = (ErlArray)sj.Value[num++];
                    for (int i = 0; i < playerReturnAward.Value.Length; i++)
                    {
                        ErlArray temp = (ErlArray)playerReturnAward.Value[i];
                        CallAward callAward = new CallAward();
                        callAward.jfNum = ((ErlInt)(temp.Value[0])).getValueString().ToInt();
                        ErlArray temp2 = (ErlArray)temp.Value[1];
                        for (int j = 0; j < temp2.Value.Length; j++)
                        {
                            callAward.awards.Add(new AwardData((ErlArray)temp2.Value[j]));
                        }
                        PlayerCallModel.inst.playerReturn.award.Add(callAward);
                    }

                    ErlArray callInfo = (ErlArray)sj.Value[num++];
                    // callInfo holds the call side's score, the scores of claimed tiers and the
                    // names of friends who finished.
                    PlayerCallModel.inst.playerCall.jfNum = callInfo.Value[0].getValueString().ToInt();
                    // With as, a non-array element yields null and is treated as having no claims.
                    ErlArray canGet = callInfo.Value[1] as ErlArray;
                    if (canGet != null)
                    {
                        // The tier lists must be filled before this point because claims are
                        // matched against them. For example, claimed scores [100, 300] with tiers
                        // 100, 200 and 300 mark the first and third tiers; a score with no
                        // matching tier is skipped.
                        for (int i = 0; i < canGet.Value.Length; i++)
                        {
                            int itemIndex = canGet.Value[i].getValueString().ToInt();
                            for (int j = 0; j < PlayerCallModel.inst.playerCall.award.Count; j++)
                            {
                                if (itemIndex == PlayerCallModel.inst.playerCall.award[j].jfNum)
                                {
                                    PlayerCallModel.inst.playerCall.award[j].isGet = true;
                                    break;
                                }
                            }
                        }
                    }

                    ErlArray finishFriend = callInfo.Value[2] as ErlArray;
                    if (finishFriend != null)
                    {
                        for (int i = 0; i < finishFriend.Value.Length; i++)
                        {
                            PlayerCallFriend friend = new PlayerCallFriend();
                            // Only the name is set for finished friends; the other
                            // PlayerCallFriend fields are not filled here.
                            friend.name = finishFriend.Value[i].getValueString();
                            PlayerCallModel.inst.callFinishFriend.Add(friend);
                        }
                    }

                    // Return side: id and name of the player who sent the call, then the score,
                    // then claimed tiers matched the same way as above.
                    ErlArray its = (ErlArray)sj.Value[num++];
                    PlayerCallModel.inst.playerReturn.callPlayerId = its.Value[0].getValueString();
                    PlayerCallModel.inst.playerReturn.callPlayerName = its.Value[1].getValueString();
                    PlayerCallModel.inst.playerReturn.jfNum = its.Value[2].getValueString().ToInt();
                    ErlArray canGet2 = its.Value[3] as ErlArray;
                    if (canGet2 != null)
                    {
                        for (int i = 0; i < canGet2.Value.Length; i++)
                        {
                            int itemIndex = canGet2.Value[i].getValueString().ToInt();
                            for (int j = 0; j < PlayerCallModel.inst.playerReturn.award.Count; j++)
                            {
                                if (itemIndex == PlayerCallModel.inst.playerReturn.award[j].jfNum)
                                {
                                    PlayerCallModel.inst.playerReturn.award[j].isGet = true;
                                    break;
                                }
                            }
                        }
                    }
                    // The callback runs before PlayerCallRefresh is dispatched, so its work is
                    // done when listeners react.
                    if (call != null)
                    {
                        call();
                    }

                    GlobalEvent.dispatch(eEventName.PlayerCallRefresh);
                }
            }
        });
    }

    DateTime getTime(ErlType type)
    {
        // The string is parsed to a long Unix time and converted to a DateTime.
        return Utils.UnixTimeToDateTime(Utils.StrToLong(type.getValueString()));
    }

    /// <summary>
    /// 召回玩家
    /// </summary>
    public void CallFriend(string uid, CallBack<ErlType> call)
    {
        // The reply value is passed on unparsed, whether it is an array or a status string;
        // reading it is the caller's job.
        ErlKVMessage msg = new ErlKVMessage("/sgame/call_back/call_friend");
        msg.addValue("uid", new ErlString(uid));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (call != null)
                {
                    call(type);
                }
            }
        });
    }

       /// <summary>
    /// 绑定好友
    /// </summary>
    public void BindFriend(string uid, CallBack<ErlType> call)
    {
        // Same shape as CallFriend: the uid is sent, and the reply value goes straight to call.
        ErlKVMessage msg = new ErlKVMessage("/sgame/call_back/bind_friend");
        msg.addValue("uid", new ErlString(uid));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType type = kvmsg.getValue("msg");
                if (call != null)
                {
                    call(type);
                }
            }
        });
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetAward(int score, string type, CallBack<ErlType> call)
    {
        // score picks the tier to claim and type says which side's tiers. The reply is passed on
        // as it is.
        ErlKVMessage msg = new ErlKVMessage("/sgame/call_back/get_award");
        msg.addValue("score", new ErlInt(score));
        msg.addValue("type", new ErlString(type));
        Access(msg, (ErlKVMessage kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType itype = kvmsg.getValue("msg");
                if (call != null)
                {
                    call(itype);
                }
            }
        });
    }

    private PlayerCallFriend getFriend(ErlArray arr)
    {
        // A friend entry is six fields in fixed order: id, name, head icon, level, time, jtName.
        // time stays a string.
        int index = 0;
        PlayerCallFriend friend = new PlayerCallFriend();
        friend.id = arr.Value[index++].getValueString();
        friend.name = arr.Value[index++].getValueString();
        friend.headIcon = arr.Value[index++].getValueString();
        friend.lvl = arr.Value[index++].getValueString().ToInt();
        friend.time = arr.Value[index++].getValueString();
        friend.jtName = arr.Value[index++].getValueString();
        return friend;
    }



}
