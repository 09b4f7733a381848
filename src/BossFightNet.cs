/*
 * Sends boss challenge requests for info, fight, reward claim and sweep, and decodes the replies
 * in one shared Read. Each of the first three request methods stores its callback and sets
 * requestType before Access. Read switches on requestType, so a reply is decoded as the kind of
 * the most recent request. Decoded info fills BossFightModel's difficulty tables, and fight
 * replies refresh the player's PVE point value and its timer. BossSweep instead hands its callback
 * straight to Access and leaves requestType as it is.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BossFightNet : GameNetBase
{
    public BossFightNet()
    {
        ReconnectAutoAccessList = new HashSet<string> {
		    "/sgame/challenge_boss/get_challenge_boss_info",
		    "/sgame/challenge_boss/fight"
	    };
    }

    private CallBack<object> m_callBack;
    private CallBack<object, object> m_callBackTwo;
    //获得bossFight 关卡信息
    public void RequestBossFightInitInfo(CallBack<object, object> onCallBack)
    {
        m_callBackTwo = onCallBack;
        requestType = 1;
        ErlKVMessage msg = new ErlKVMessage("/sgame/challenge_boss/get_challenge_boss_info");
        Access(msg);
    }

    public void RequestBossFightData(string bosssid, string heroIds,int difficulty, string guardRoles, CallBack<object> onGetBossFightData)
    {
        requestType = 2;
        m_callBack = onGetBossFightData;

        ErlKVMessage msg = new ErlKVMessage("/sgame/challenge_boss/fight");
        msg.addValue("bosssid", new ErlInt(Utils.StrToInt(bosssid)));
        msg.addValue("array", new ErlString(heroIds));
        msg.addValue("difficulty", new ErlInt(difficulty));
        msg.addValue("altarguardarray", new ErlString(guardRoles));
        Access(msg);
    }

    /// <summary>
    /// 1 means info, 2 means fight and 4 means reward claim. It stays 0 until the first such
    /// request, and 0 matches no case in Read.
    /// </summary>
    int requestType = 0;
    public void OnRewardChallenge(CallBack<object> _callBack)
    {
        requestType = 4;
        m_callBack = _callBack;
        ErlKVMessage msg = new ErlKVMessage("/sgame/challenge_boss/award_challenge_boss");
        Access(msg);
    }

    public void BossSweep(int boosId,int diff,CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/challenge_boss/sweep");
        msg.addValue("bosssid", new ErlInt(boosId));
        msg.addValue("difficulty", new ErlInt(diff));
        Access(msg, call);
    }

    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        // An error reply shows a small tip built from a localized text plus the command name, and
        // skips every callback.
        if (msg.Cmd.Equals("r_err"))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ScriptLang_691") + msg.Cmd, Vector3.zero);
            return;
        }
        ErlType type = msg.getValue("msg");
        switch (requestType)
        {
            case 1:
                if (m_callBackTwo != null)
                {
                    // The old dictionary is cleared first. It is replaced by the new one only when
                    // at least one fought entry arrives, so an empty list leaves it cleared.
                    BossFightModel.inst.HasFightBossMostDifDic.Clear();
                    ErlArray array = type as ErlArray;
                    List<string> sidList = new List<string>();
                    Dictionary<string, int> prizeDic = new Dictionary<string, int>();
                    // Reply layout: [0] is a number passed to the callback, [1] is reward data
                    // ([0] reward difficulty, [1] per-boss list), and [2] holds fought entries of
                    // [boss sid, difficulty].
                    ErlArray sidArr = array.Value[2] as ErlArray;
                    string bossid = "";
                    int bossDiff = 0;
                    int minDif = 20;
                    int maxDif = -1;
                    // Keeps the highest difficulty per boss. Entries (A,2), (A,5), (B,1) give A=5
                    // and B=1, with MinDifCount 1 and MaxDifCount 5. With no entries the bounds
                    // stay at their start values of 20 and -1.
                    foreach (ErlType erltype in sidArr.Value)
                    {
                        ErlArray arr = erltype as ErlArray;
                        bossid = arr.Value[0].getValueString();
                        bossDiff = Utils.StrToInt(arr.Value[1].getValueString());
                        if (!prizeDic.ContainsKey(bossid))
                        {
                            prizeDic.Add(bossid, bossDiff);
                        }
                        else
                        {
                            if (prizeDic[bossid] < bossDiff)
                            {
                                prizeDic[bossid] = bossDiff;
                            }
                        }
                        if (prizeDic[bossid] > maxDif)
                            maxDif = prizeDic[bossid];
                        if (prizeDic[bossid] < minDif)
                            minDif = prizeDic[bossid];

                        BossFightModel.inst.HasFightBossMostDifDic = prizeDic;

                        // The key joins the sid and difficulty text with no separator; for
                        // example, "1001" and "3" give "10013".
                        string key = arr.Value[0].getValueString() + arr.Value[1].getValueString();
                        Log.l(key);
                        sidList.Add(key);
                    }
                    BossFightModel.inst.MinDifCount = minDif;
                    BossFightModel.inst.MaxDifCount = maxDif;
                    // The callback runs before the reward difficulty and reward table below are
                    // stored, so it still sees their previous values.
                    m_callBackTwo(Utils.StrToInt(array.Value[0].getValueString()), sidList);
                    ErlArray arrTime = array.Value[1] as ErlArray;
                    int rewardDifficulty = Utils.StrToInt(arrTime.Value[0].getValueString());
                    BossFightModel.inst.m_RewardDifficulty = rewardDifficulty;
                    BossFightModel.inst.BossFightRewardDifDic = ParesDayInfo(arrTime.Value[1] as ErlArray);
                }
                break;
            case 2:
                string str = type.getValueString();
                // These three strings are error replies. On any of them no model update happens
                // and the callback is not called.
                if (str != "array_sid_error" && str != "condition_limit" && str !="input_error")
                {
                    if (type is ErlArray)
                    {
                        ErlArray fightResult = (type as ErlArray);

                        // The last two elements are the new PVE point value and its timer time;
                        // with length 5 they are indexes 3 and 4.
                        if (fightResult != null && fightResult.Value.Length > 2)
                        {
                            int sumLen = fightResult.Value.Length;
                            int resultPvePoint = Utils.StrToInt(fightResult.Value[sumLen - 2].getValueString());
                            long resultPvePointTime = Utils.StrToLong(fightResult.Value[sumLen - 1].getValueString());

                            UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.pvePoint, resultPvePoint);
                            UserInfoModel.inst.SetInitPveTime(resultPvePointTime, resultPvePoint);

                            GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                            GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
                        }
                    }

                    // The callback receives null when the reply is not an array.
                    if (m_callBack != null) m_callBack(type as ErlArray);
                }
                break;
            case 4:
                // The reward reply is passed through undecoded.
                if (m_callBack != null) m_callBack(type);
                break;
        }
    }
    /// <summary>
    /// Builds a map from boss id to highest difficulty out of [boss id, difficulty] pairs, using
    /// the same merge as the fought list in Read.
    /// </summary>
    Dictionary<string, int> ParesDayInfo(ErlArray items)
    {
        int minDif = 20;
        int maxDif = -1;
        string bossID = "";
        int bossDif = 0;
        int nLen = items.Value.Length;
        Dictionary<string, int> dicTimePrize = new Dictionary<string, int>();
        for (int i = 0; i < nLen; i++)
        {
            ErlArray arr = items.Value[i] as ErlArray;
            bossID = arr.Value[0].getValueString();
            bossDif = Utils.StrToInt(arr.Value[1].getValueString());
            if (!dicTimePrize.ContainsKey(bossID))
            {
                dicTimePrize.Add(bossID, bossDif);
            }
            else
            {
                if (dicTimePrize[bossID] < bossDif)
                {
                    dicTimePrize[bossID] = bossDif;
                }
            }
            if (dicTimePrize[bossID] > maxDif)
                maxDif = dicTimePrize[bossID];
            if (dicTimePrize[bossID] < minDif)
                minDif = dicTimePrize[bossID];
        }
        return dicTimePrize;
    }
}
