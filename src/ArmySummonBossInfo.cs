/*
 * Keeps client-side state for army-summoned bosses and fills it from server replies and pushes.
 * ArmySummonBossInfo wraps one boss config with its award lists, its battle and hurt records, and
 * flags that currentStatus, awardState and HpPercentStr turn into display values.
 * ArmySummonBossNet sends the army_call_port requests, parses each positional reply array, and
 * writes the results into ArmySummonBossModel's m_SummonBossDic and the ArmyTrialModel buff data.
 * GetArmyInfo must run first because it marks summoned bosses. It then chains GetBossInfo for each
 * of them through an AsyncCombiner before its callback runs. Three server pushes, registered in
 * the Net constructor, update the report list, announce a summon in team chat, and signal a boss
 * death.
 */
using System;
using System.Collections.Generic;


public class ArmySummonBossInfo
{
    /// <summary>
    /// Never stored; currentStatus derives it each time from alreadySummon, the battle hp and
    /// endBattleTime.
    /// </summary>
    public enum SummonBossStatus
    {
        Summon,
        Fighting,
        Defeat,
        Failure,
    }
    /// <summary>
    /// The int values match what awardState returns, so the property's result can be compared
    /// against these members after a cast.
    /// </summary>
    public enum AwardState { Free = 0, NotComplete = 1, Completed = 2 }
    public string id;
    /// <summary>
    /// Set true by GetArmyInfo for bosses listed at reply index 4 or 11. While it is false,
    /// currentStatus reads Summon whatever the battle info holds.
    /// </summary>
    public bool alreadySummon;
    public string sceneId;
    /// <summary>
    /// Set true by GetArmyInfo from the claimed-award section at reply index 6, and reset to false
    /// for bosses listed at reply index 11.
    /// </summary>
    public bool alreadyGetFlag;
    /// <summary>
    /// Created by InitList when null, then filled by GetBossInfo with hp, maxHp and both times, or
    /// by GetReviewBossInfo with maxHp only.
    /// </summary>
    public ArmySummonBossBattleInfo currentBattleInfo;
    /// <summary>
    /// Filled by GetHurtRank with the rank list for this boss's index, plus this player's own rank
    /// and damage.
    /// </summary>
    public ArmySummonBossHurtInfo currentHurtInfo;
    public ArmySummonBossConfig baseData;

    /// <summary>
    /// Built from baseData by InitList. Each entry is one config int array passed through
    /// Utils.FormatCfgAward.
    /// </summary>
    public List<AwardData> consumeList = new List<AwardData>();
    public List<AwardData> fightAwardList = new List<AwardData>();
    public List<AwardData> killAwardList = new List<AwardData>();
    /// <summary>
    /// Keyed by the first value of each pair in GetArmyInfo's role section. It is cleared and
    /// refilled for every boss that GetBossID returns for that index.
    /// </summary>
    public Dictionary<string, int> roleUseCountDic = new Dictionary<string, int>();

    /// <summary>
    /// Looks up the config by id through GameConfig, then builds the award lists and empty battle
    /// and hurt info. After this, the fields that currentStatus and HpPercentStr read are non-null.
    /// </summary>
    public ArmySummonBossInfo(string id)
    {
        this.id = id;
        baseData = GameConfig.get<ArmySummonBossConfig>(id);
        InitList();
    }

    /// <summary>
    /// Maps to AwardState values. Defeat with alreadyGetFlag set gives 2 (Completed), and Defeat
    /// without it gives 0 (Free). Every other status, including Failure, gives 1 (NotComplete).
    /// </summary>
    public int awardState{
        get
        {
            if (currentStatus == SummonBossStatus.Defeat)
            {
                if (alreadyGetFlag)
                {
                    return 2;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 1;
            }
        }
    }

    /// <summary>
    /// The Failure test comes first, so a boss that runs out of time with hp left reads Failure.
    /// Once hp is at or below zero it reads Defeat, even after the end time. A newly created battle
    /// info has hp 0, so a summoned boss reads Defeat until GetBossInfo fills it.
    /// </summary>
    public SummonBossStatus currentStatus
    {
        get
        {
            if (alreadySummon)
            {
                if (currentBattleInfo.endBattleTime < STime.getNowUnixTime() && currentBattleInfo.hp > 0)
                {
                    return SummonBossStatus.Failure;
                }
                else if (currentBattleInfo.hp <= 0)
                {
                    return SummonBossStatus.Defeat;
                }
                else
                {
                    return SummonBossStatus.Fighting;
                }
            }
            else
            {
                return SummonBossStatus.Summon;
            }
        }
    }

    public string HpPercentStr
    {
        get
        {
            // Default text, kept when the boss is Defeat, or Fighting but hp is already at or
            // below zero.
            string str = Lang.get("HadesInvasion_boss_dead");
            // Only a Fighting boss shows its real share of hp. For example, hp 2500 of maxHp 10000
            // gives 25, shown as "25%".
            if (currentStatus == SummonBossStatus.Fighting)
            {
                if (currentBattleInfo.hp > 0)
                {
                    double rate = FMath.Round((currentBattleInfo.hp / currentBattleInfo.maxHp * 100f), 2);
                    // A very small remainder can round to 0. For example, hp 0.004 of maxHp 100
                    // gives 0.004, which rounds to 0, so it is shown as 1% rather than 0%.
                    if (rate <= 0) rate = 1;
                    str = rate + "%";
                }
            }
            else if (currentStatus != SummonBossStatus.Defeat)
            {
                // For Summon and Failure the result is 100 whether or not maxHp is known, so these
                // states show "100%".
                double rate = currentBattleInfo.maxHp > 0 ? FMath.Round((currentBattleInfo.maxHp / currentBattleInfo.maxHp * 100f), 2) : 100;
                if (rate <= 0) rate = 1;
                str = rate + "%";
            }
            return str;
        }
    }

    /// <summary>
    /// Takes an already loaded config object and reads id from it, so the id and the config cannot
    /// disagree.
    /// </summary>
    public ArmySummonBossInfo(ConfigData configData)
    {
        baseData = configData as ArmySummonBossConfig;
        id = baseData.id;
        InitList();
    }

    /// <summary>
    /// Each list is cleared before it is filled, so repeated calls do not duplicate entries.
    /// Each config entry is an int array.
    /// </summary>
    public void InitList()
    {
        consumeList.Clear();
        for (int i = 0; i < baseData.consume.Length; i++)
        {
            consumeList.Add(Utils.FormatCfgAward(baseData.consume[i]));
        }
        killAwardList.Clear();
        for (int i = 0; i < baseData.killAwards.Length; i++)
        {
            killAwardList.Add(Utils.FormatCfgAward(baseData.killAwards[i]));
        }
        fightAwardList.Clear();
        for (int i = 0; i < baseData.fightAwards.Length; i++)
        {
            fightAwardList.Add(Utils.FormatCfgAward(baseData.fightAwards[i]));
        }
        // The battle and hurt objects are created only when absent. Calling InitList again
        // therefore keeps hp, times and rank data already fetched from the server.
        if(currentBattleInfo == null)
        {
            currentBattleInfo = new ArmySummonBossBattleInfo();
        }
        if(currentHurtInfo == null)
        {
            currentHurtInfo = new ArmySummonBossHurtInfo();
        }
    }
}

/// <summary>
/// Holds one boss fight's hp and time window. The times are Unix seconds, compared against
/// STime.getNowUnixTime.
/// </summary>
public class ArmySummonBossBattleInfo
{
    public string id;
    public double hp;
    public double maxHp;
    public long startBattleTime;
    public long endBattleTime;
    public long duration;

    /// <summary>
    /// True from endBattleTime onward, including the exact second. currentStatus reports Failure
    /// only once the current time is strictly past endBattleTime.
    /// </summary>
    public bool IsChallengeOver
    {
        get
        {
            return STime.getNowUnixTime() >= endBattleTime;
        }
    }

    public ArmySummonBossBattleInfo()
    {

    }
    /// <summary>
    /// The parameterless constructor leaves every value at zero. That is what InitList uses before
    /// GetBossInfo fills the fields.
    /// </summary>
    public ArmySummonBossBattleInfo(double hp, double maxHp, long startTime, long endTime)
    {
        this.hp = hp;
        this.maxHp = maxHp;
        this.startBattleTime = startTime;
        this.endBattleTime = endTime;
    }
}

/// <summary>
/// Holds one boss's damage ranking. m_RankData is replaced as a whole by GetHurtRank rather than
/// merged.
/// </summary>
public class ArmySummonBossHurtInfo
{


    public string id;
    public int m_MyRank;
    public double m_MyHurt;
    public List<RankData> m_RankData = new List<RankData>();

    public ArmySummonBossHurtInfo(string id)
    {
        this.id = id;
    }
    public ArmySummonBossHurtInfo()
    {

    }
}

/// <summary>
/// One battle report line. GetFightLog fills every field, while UpdateReportMessage leaves Stage at
/// 0.
/// </summary>
public class ReportMessageInfo
{
    public long Time;
    public string Name;
    public int Index;
    public int Stage;
    public double HurtValue;
}

/// <summary>
/// Every request goes through Access. Each handler acts only on an "r_ok" reply, and most error
/// strings become a SmallTipsShow tip. Callbacks run only on the success paths noted at each
/// method.
/// </summary>
public class ArmySummonBossNet : GameNetBase
{
    /// <summary>
    /// Both models are read once when the Net is created, and every handler below writes into these
    /// same instances.
    /// </summary>
    ArmySummonBossModel model = ArmySummonBossModel.Instance;
    ArmyTrialModel baseModel = ArmyTrialModel.Inst;
    /// <summary>
    /// Registers handlers for the three server pushes. Each push is routed to a method of this
    /// instance by its message name.
    /// </summary>
    public ArmySummonBossNet()
    {
        GlobalNet.addEvent("army_call_boss_msg", UpdateReportMessage);
        GlobalNet.addEvent("army_call_boss", OnPushSummonBoss);
        GlobalNet.addEvent("army_call_boss_kill", OnBossDead);
    }
    /// <summary>
    /// 获取军团主界面信息
    /// </summary>
    public void GetArmyInfo(bool isInit, CallBack callBack = null)
    {
        // The boss dictionary and the fight-add config are set up before the request is sent,
        // since every section of the reply writes into m_SummonBossDic.
        model.InitSummonBossDic(isInit);
        ArmyTrialModel.Inst.InitFightAddCfg();
        var msg = new ErlKVMessage("/sgame/army_call_port/get_info");
        // Collects the entity ids found in section 4 of the reply, so their details can be fetched
        // once parsing is done.
        List<string> idList = new List<string>();
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                // On either of these replies the method returns without calling callBack, and
                // nothing in the model is updated.
                if (data.getValueString().Equals("army_call_not_army"))
                {
                    return;
                }
                else if (data.getValueString().Equals("open_fun_condition_error"))
                {

                    return;
                }
                else
                {
                    // The reply is a positional array. Index 0 is the buff value and 1 is the
                    // bought-buff pairs. 2 and 3 are the max and used summon counts, 4 the
                    // summoned bosses, and 5 the role use counts. 6 holds claimed awards, 7 max
                    // roles, and 8 and 9 the fight counts. 10 is the kill list and 11 is a second
                    // boss list.
                    var arrays = data as ErlArray;
                    baseModel.BuffVal = arrays.Value[0].getValueString().ToInt();
                    //购买成功的次数
                    var buyBuffArry = arrays.Value[1] as ErlArray;
                    for(int i=0;i<buyBuffArry.Value.Length; i++)
                    {
                        var buyArry = buyBuffArry.Value[i] as ErlArray;
                        // Pairs are (key, count). A key already present has its count overwritten,
                        // so entries from an earlier call are kept but updated.
                        if (!baseModel.BuyBuffList.ContainsKey(buyArry.Value[0].getValueString()))
                        {
                            baseModel.BuyBuffList.Add(buyArry.Value[0].getValueString(), buyArry.Value[1].getValueString().ToInt());
                        }
                        else
                        {
                            baseModel.BuyBuffList[buyArry.Value[0].getValueString()] = buyArry.Value[1].getValueString().ToInt();
                        }
                        
                    }
                    //最大召唤的boss数量
                    model.MaxSummonCount = arrays.Value[2].getValueString().ToInt();
                    //已召唤的boss数量
                    model.UsedSummonCount = arrays.Value[3].getValueString().ToInt();
                    // Each entry is (index, stage). GetBossID expands it into entity ids, which
                    // are marked summoned and queued in idList.
                    var summonArray = arrays.Value[4] as ErlArray;
                    List<string> summonIDList = new List<string>();
                    for (int i = 0; i < summonArray.Value.Length; i++)
                    {
                        var callBoss = summonArray.Value[i] as ErlArray;
                        summonIDList.Clear();
                        summonIDList = model.GetBossID(callBoss.Value[0].getValueString().ToInt(), callBoss.Value[1].getValueString().ToInt());
                        for (int j = 0; j < summonIDList.Count; j++)
                        {
                            model.m_SummonBossDic[summonIDList[j]].alreadySummon = true;
                            idList.Add(summonIDList[j]);
                        }
                    }
                    // Each entry is (index, list of (key, count)). GetBossID is called with stage
                    // -1, and every returned boss receives the same counts.
                    var roleCount = arrays.Value[5] as ErlArray;
                    for (int i = 0; i < roleCount.Value.Length; i++)
                    {
                        var count = roleCount.Value[i] as ErlArray;
                        List<string> useCountIDList = new List<string>();
                        ErlArray roleArry = count.Value[1] as ErlArray;
                        useCountIDList.Clear();
                        useCountIDList = model.GetBossID(count.Value[0].getValueString().ToInt(), -1);
                        for (int j = 0; j < useCountIDList.Count; j++)
                        {
                            // Every boss for this index is cleared before any adds, so counts from
                            // a previous call do not linger.
                            model.m_SummonBossDic[useCountIDList[j]].roleUseCountDic.Clear();
                        }
                        for (int j = 0; j < roleArry.Value.Length; j++)
                        {
                            var infoArry = roleArry.Value[j] as ErlArray;
                            for (int k = 0; k < useCountIDList.Count; k++)
                            {
                                model.m_SummonBossDic[useCountIDList[k]].roleUseCountDic.Add(infoArry.Value[0].getValueString(), infoArry.Value[1].getValueString().ToInt());
                            }
                        }
                    }
                    //已领取的奖励
                    var getAward = arrays.Value[6] as ErlArray;
                    // Each entry's first value is an index. Every boss GetBossID returns for it
                    // with stage -1 gets alreadyGetFlag set.
                    for (int i = 0; i < getAward.Value.Length; i++)
                    {
                        var getArry = getAward.Value[i] as ErlArray;
                        List<string> bossIDList = new List<string>();
                        bossIDList.Clear();
                        bossIDList = model.GetBossID(getArry.Value[0].getValueString().ToInt(), -1);
                        for (int j = 0; j < bossIDList.Count; j++)
                        {
                            model.m_SummonBossDic[bossIDList[j]].alreadyGetFlag = true;
                        }
                    }
                    model.MaxRolesCount = arrays.Value[7].getValueString().ToInt();
                    //总共挑战过的次数
                    model.CurrentFightCount = arrays.Value[8].getValueString().ToInt();
                    //最大挑战次数
                    model.MaxFightCount = arrays.Value[9].getValueString().ToInt();
                    //已经击杀列表
                    var killArray = arrays.Value[10] as ErlArray;
                    // Rebuilt from scratch on each call. Entries are grouped by their first value,
                    // with the second value appended as an int.
                    model.m_AlreadyKilledList.Clear();
                    for (int i = 0; i < killArray.Value.Length; i++)
                    {
                        var killArry = killArray.Value[i] as ErlArray;

                        // For example, entries (a, 1) and (a, 3) produce one key a holding the
                        // list [1, 3].
                        if (model.m_AlreadyKilledList.ContainsKey(killArry.Value[0].getValueString()))
                        {

                            model.m_AlreadyKilledList[killArry.Value[0].getValueString()].Add(killArry.Value[1].getValueString().ToInt());
                        }
                        else {
                            List<int> killStage = new List<int>();
                            killStage.Add(killArry.Value[1].getValueString().ToInt());
                            model.m_AlreadyKilledList.Add(killArry.Value[0].getValueString(), killStage);
                        }
                    }
                    // Bosses listed here end up summoned, with hp 0 and the flag false.
                    // currentStatus then reads Defeat and awardState returns 0. No detail fetch is
                    // queued for them.
                    var misiongArryArray = arrays.Value[11] as ErlArray;
                    List<string> iniMissionIdArray = new List<string>();
                    for (int i = 0; i < misiongArryArray.Value.Length; i++)
                    {
                        var misiongArry = misiongArryArray.Value[i] as ErlArray;
                        iniMissionIdArray.Clear();
                        iniMissionIdArray = model.GetBossID(misiongArry.Value[0].getValueString().ToInt(), misiongArry.Value[1].getValueString().ToInt());
                        for (int j = 0; j < iniMissionIdArray.Count; j++)
                        {
                            model.m_SummonBossDic[iniMissionIdArray[j]].alreadySummon = true;
                            model.m_SummonBossDic[iniMissionIdArray[j]].currentBattleInfo.hp = 0;
                            model.m_SummonBossDic[iniMissionIdArray[j]].alreadyGetFlag = false;
                        }
                    }
                    // The completion call runs callBack only after every created handle has
                    // finished. Each queued boss gets one handle, which is finished in its
                    // GetBossInfo callback.
                    AsyncCombiner combiner = new AsyncCombiner();
                    combiner.AddCompletionCall(() =>
                    {
                        if(callBack!=null)
                        {
                            callBack();
                        }
                    });
                    for (int i = 0; i < idList.Count; i++)
                    {
                        AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
                        GetBossInfo(model.m_SummonBossDic[idList[i]].id,model.m_SummonBossDic[idList[i]].baseData.index,model.m_SummonBossDic[idList[i]].baseData.stage,()=> 
                        {
                            handle.Finish();
                        });
                       
                    }
                    // With no queued bosses, one handle is created and finished at once, so the
                    // completion call, and with it callBack, still runs.
                    if (!(idList.Count > 0))
                    {
                        AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
                        handle.Finish();
                    }
                }
            }
        });

    }

    /// <summary>
    /// 召唤BOSS的具体信息
    /// </summary>
    public void GetBossInfo(string bossID, int index, int stage, CallBack callBack = null)
    {
        // The config index goes out as the string "id" and the stage as "level". The result is
        // written under bossID, so bossID must already be a key in m_SummonBossDic.
        var msg = new ErlKVMessage("/sgame/army_call_port/get_call_boss_info");
        msg.addValue("id", new ErlString(index.ToString()));
        msg.addValue("level", new ErlInt(stage));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                string reply = data.getValueString();
                if (reply.Equals("not_army") || reply.Equals("no_call_boss") || reply.Equals("open_fun_condition_error"))
                {
                    // These error replies still run the callback, so anyone waiting on a combiner
                    // handle gets a Finish for them.
                    if (callBack != null) callBack();
                    return;
                }
                else
                {
                    var arrays = data as ErlArray;
                    // Unlike the error replies above, this reply only shows a tip and returns
                    // without invoking callBack.
                    if (arrays.Value[0].getValueString().Equals("army_boss_error_add_army_time"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips08"));
                        return;
                    }
                    else
                    {
                        // Each entry carries maxHp at position 1 and hp at position 2, and each
                        // one overwrites the same boss, so the last entry's values remain.
                        var informationArray = arrays.Value[0] as ErlArray;
                       
                        for (int i = 0; i < informationArray.Value.Length; i++)
                        {
                            var array = informationArray.Value[i] as ErlArray;
                            model.m_SummonBossDic[bossID].currentBattleInfo.hp = array.Value[2].getValueString().ToDouble();
                            model.m_SummonBossDic[bossID].currentBattleInfo.maxHp = array.Value[1].getValueString().ToDouble();
                            // Both times come from the outer reply array, not from the entry, so
                            // every pass writes the same start and end.
                            model.m_SummonBossDic[bossID].currentBattleInfo.startBattleTime = arrays.Value[1].getValueString().ToLong();
                            model.m_SummonBossDic[bossID].currentBattleInfo.endBattleTime = arrays.Value[2].getValueString().ToLong();
                        }
                        if(callBack!=null)
                        {
                            callBack();
                        }

                    }
                }
            }
        });
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    public void GetKillReward(int bossID, int stage, CallBack callBack)
    {
        // The int id is sent as a string under "id", with the stage as "level". Each known refusal
        // maps to its own tip.
        var msg = new ErlKVMessage("/sgame/army_call_port/get_award");
        msg.addValue("id", new ErlString(bossID.ToString()));
        msg.addValue("level", new ErlInt(stage));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var temp = kvmsg.getValue("msg");
                if (temp.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_open_fun_condition"));
                }
                else if(temp.getValueString().Equals("already_award"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("got"));
                }
                else if (temp.getValueString().Equals("no_boss"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_KillAward_TimeOut"));
                }
                else if (temp.getValueString().Equals("can_not_get_award"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips19"));
                }
                else if (temp.getValueString().Equals("not_kill_boss"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips09"));
                }
                else if (temp.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                }
                else
                {
                    // Only an exact "ok" reply runs callBack. Any other reply leaves the caller's
                    // state untouched.
                    if (temp.getValueString().Equals("ok"))
                    {
                        if (callBack != null)
                        {
                            callBack();
                        }
                    }
                    // An array reply is checked for the army-time error. Any other array falls
                    // through with nothing done.
                    if (temp is ErlArray)
                    {
                        var array = (ErlArray)temp;
                        if(array.Value[0].getValueString().Equals("army_boss_error_add_army_time"))
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips08"));
                            return;
                        }
                    }
                }
            }
        });
    }

    /// <summary>
    /// 召唤BOSS挑战
    /// </summary>
    public void SummonBossFight(string bossID, int stage, string array, CallBack<ErlArray> call = null)
    {
        // Sends the boss id, its stage and a serialized array string. Only a reply array that is
        // not the army-time error reaches call.
        var msg = new ErlKVMessage("/sgame/army_call_port/fight");
        msg.addValue("id", new ErlString(bossID));
        msg.addValue("level", new ErlInt(stage));
        msg.addValue("array", new ErlString(array));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                // A plain string reply is appended to a fixed prefix to form the tip key. For
                // example, a reply of "no_boss" looks up "ArmySummonBoss_no_boss" under the
                // ArmyTrial_SummonBoss_ prefix.
                if(data!=null && data is ErlString)
                {
                    string str = kvmsg.getValue("msg").getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_" + str));
                    return;
                }
                var arrays = data as ErlArray;
                if (arrays.Value[0].getValueString().Equals("army_call_error_add_army_time"))
                {
                    // The second value is a duration in seconds. It is formatted as "h:m:s" and
                    // inserted into the tip text.
                    long armyTime = arrays.Value[1].getValueString().ToLong();
                    string armyTimeStr = Utils.SecondFormat(armyTime, "h:m:s");
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips30", armyTimeStr));
                    return;
                }
                else
                {
                    if (call != null)
                    {
                        call(arrays);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 召唤BOSS
    /// </summary>
    public void SummonBoss(int index, int stage, CallBack callBack = null)
    {
        // Each known refusal string shows its own tip. An unrecognized reply produces neither a
        // tip nor a callback.
        var msg = new ErlKVMessage("/sgame/army_call_port/call_boss");
        msg.addValue("id", new ErlString(index.ToString()));
        msg.addValue("level", new ErlInt(stage));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                if (data.getValueString().Equals("time_error"))

                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_time_error"));
                }
                else if (data.getValueString().Equals("max_call_boss_times"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_max_call_boss_times"));
                }
                else if (data.getValueString().Equals("already_call"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_already_call"));
                }
                else if (data.getValueString().Equals("no_boss"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_no_boss"));
                }
                else if (data.getValueString().Equals("call_boss_need_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_call_boss_need_err"));
                }
                else if (data.getValueString().Equals("army_level_err"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_army_level_err"));
                }
                else if (data.getValueString().Equals("no_prop"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_no_prop"));
                }
                else if (data.getValueString().Equals("position_error"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Summon_position_error"));
                }
                else if (data.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                }
                else if (data.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips5"));
                }
                else if (data.getValueString().Equals("ok")) 
                {
                    //召唤成功
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_Tips18"));
                    // The success tip is shown before callBack runs, so the tip appears even if
                    // the callback changes the screen.
                    if (callBack != null)
                    {
                        callBack();
                    }
                  
                }
                
            }
                
        });

    }

    /// <summary>
    /// 获取伤害排名信息
    /// </summary>
    public void GetHurtRank(CallBack callBack = null)
    {
        // Rank replies are grouped by boss index. One fetch refreshes the hurt info of every boss
        // that GetBossID returns for each index.
        var msg = new ErlKVMessage("/sgame/army_call_port/get_rank");
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                // The cast is taken before the string checks. It is only used in the else branch,
                // where the reply is expected to be an array.
                var rankArray = data as ErlArray;
                if (data.getValueString().Equals("not_army"))

                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                }
                else if (data.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_open_fun_condition"));
                }
                else
                {
                    
                    if (rankArray.Value.Length > 0)
                    {
                        for (int i = 0; i < rankArray.Value.Length; i++)
                        {
                            var rankOneArry = rankArray.Value[i] as ErlArray;
                            List<string> rankOneIDList = new List<string>();
                            List<RankData> rankList = new List<RankData>();
                            rankOneIDList.Clear();
                            // Each entry is (index, users, myRank, myHurt). Stage -1 is passed so
                            // GetBossID resolves ids by index.
                            rankOneIDList = model.GetBossID(rankOneArry.Value[0].getValueString().ToInt(), -1);
                            var userRankArray = rankOneArry.Value[1] as ErlList;
                            for (int j = 0; j < userRankArray.Value.Length; j++)
                            {
                                var infoArray = userRankArray.Value[j] as ErlArray;
                                RankData info = new RankData();
                                // Ranks are assigned from list position. The first user in the
                                // reply gets rank 1, so the order sent by the server decides the
                                // rank.
                                info.rank = j + 1;
                                info.userId = infoArray.Value[0].getValueString();
                                info.hurt = infoArray.Value[1].getValueString().ToLong();
                                info.userName = infoArray.Value[2].getValueString();
                                info.userIcon = infoArray.Value[3].getValueString().ToInt();
                                info.userLv = infoArray.Value[4].getValueString().ToInt();
                                rankList.Add(info);
                            }
                            // All matching bosses are cleared before any are filled, so each one
                            // ends up with exactly this reply's entries.
                            for(int j=0;j<rankOneIDList.Count;j++)
                            {
                                model.m_SummonBossDic[rankOneIDList[j]].currentHurtInfo.m_RankData.Clear();
                            }
                            for (int j = 0; j < rankOneIDList.Count; j++)
                            {
                                model.m_SummonBossDic[rankOneIDList[j]].currentHurtInfo.m_RankData.AddRange(rankList);
                                model.m_SummonBossDic[rankOneIDList[j]].currentHurtInfo.m_MyHurt = rankOneArry.Value[3].getValueString().ToDouble();
                                model.m_SummonBossDic[rankOneIDList[j]].currentHurtInfo.m_MyRank = rankOneArry.Value[2].getValueString().ToInt();
                            }
                        }
                    }
                    // Runs even when the reply array is empty, in which case every stored ranking
                    // is left as it was.
                    if(callBack!=null)
                    {
                        callBack();
                    }
                }
            }
        });
    }

    /// <summary>
    /// 获取未召唤的boss的具体信息
    /// </summary>
    public void GetReviewBossInfo(string bossID, int index, int stage, CallBack callBack = null)
    {
        // Fetches stats for a boss that has not been summoned. The whole reply is read as a number
        // and stored as maxHp, while hp and the times are left unchanged.
        var msg = new ErlKVMessage("/sgame/army_call_port/get_not_call_boss_info");
        msg.addValue("id", new ErlString(index.ToString()));
        msg.addValue("level", new ErlInt(stage));
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                if (data.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                    return;
                }
                else if (data.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_open_fun_condition"));
                    return;
                }
                else
                {
                    
                    // An unknown bossID is skipped silently, and callBack still runs.
                    if(model.m_SummonBossDic.ContainsKey(bossID))
                    { 
                        model.m_SummonBossDic[bossID].currentBattleInfo.maxHp = data.getValueString().ToDouble();
                    }
                    if (callBack != null)
                    {
                        callBack();
                    }
                }
            }
        });
    }

    //获取消耗道具
    public void GetConsumeProp(CallBack callBack)
    {
        // Replaces the player's held consume items. Each reply entry is wrapped as one AwardData.
        ErlKVMessage msg = new ErlKVMessage("/sgame/army_call_port/get_prop");
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                if (data.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                    return;
                }
                else if (data.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_open_fun_condition"));
                    return;
                }
                else
                {
                   var infoArry = data as ErlArray;
                    // Cleared before refilling, so an empty reply leaves the list empty and
                    // callBack still runs.
                    model.m_HaveConsumeList.Clear();
                    if(infoArry.Value.Length>0)
                    {
                        for(int i=0;i<infoArry.Value.Length;i++)
                        {
                            model.m_HaveConsumeList.Add(new AwardData(infoArry.Value[i] as ErlArray));
                        }
                    }
                    if(callBack!=null)
                    {
                        callBack();
                    }

                }
            }
        });


    }

    /// <summary>
    /// 战报
    /// </summary>
    public void GetFightLog(CallBack callBack = null)
    {
        // Each entry is (time, name, (index, stage), hurt). Entries are added to m_ReportMessage
        // in reply order.
        ErlKVMessage msg = new ErlKVMessage("/sgame/army_call_port/get_fight_log");
        Access(msg, (kvmsg) =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                var data = kvmsg.getValue("msg");
                if (data.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_not_army"));
                }
                else if (data.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_SummonBoss_open_fun_condition"));
                }
                else
                {
                    var infoArry = data as ErlArray;
                    // An empty reply neither clears the current list nor invokes callBack.
                    if(infoArry.Value.Length>0)
                    {
                        //清除
                        model.m_ReportMessage.Clear();
                        for (int i = 0; i < infoArry.Value.Length; i++)
                        {
                            var oneArray = infoArry.Value[i] as ErlArray;
                            var identiferArry = oneArray.Value[2] as ErlArray;
                            ReportMessageInfo info = new ReportMessageInfo {
                                Time = oneArray.Value[0].getValueString().ToLong(),
                                Name = oneArray.Value[1].getValueString(),
                                Index = identiferArry.Value[0].getValueString().ToInt(),
                                Stage = identiferArry.Value[1].getValueString().ToInt(),
                                HurtValue = oneArray.Value[3].getValueString().ToDouble()
                            };

                            if (!model.m_ReportMessage.Contains(info))
                            {
                                // The list is capped at 6. Once full, the last slot is replaced by
                                // each further entry. For example, with 8 entries the first five
                                // stay and slot six ends up holding entry 8.
                                if (model.m_ReportMessage.Count >= 6)
                                {
                                    model.m_ReportMessage.RemoveAt(model.m_ReportMessage.Count - 1);
                                    model.m_ReportMessage.Add(info);
                                }
                                else
                                {
                                    model.m_ReportMessage.Add(info);
                                }
                            }
                        }
                        if(callBack!=null)
                        {
                            callBack();
                        }

                    }
                }
            }
        });
    }

    /// <summary>
    /// Handles the "army_call_boss_msg" push. Fields are read as (time, name, index, hurt), and
    /// Index is taken as a plain value rather than an (index, stage) pair.
    /// </summary>
    public void UpdateReportMessage(ErlKVMessage msg,Connect con)
    {
        var msgData = msg.getValue("msg") as ErlArray;
        ReportMessageInfo info = new ReportMessageInfo
        {
            Time = msgData.Value[0].getValueString().ToLong(),
            Name = msgData.Value[1].getValueString(),
            Index = msgData.Value[2].getValueString().ToInt(),
            HurtValue = msgData.Value[3].getValueString().ToDouble()
        };
        // After the Clear, the list holds only this pushed entry. Reports gathered earlier by
        // GetFightLog are dropped.
        model.m_ReportMessage.Clear();
        if (model.m_ReportMessage.Count<6)
        {
            model.m_ReportMessage.Add(info);
        }
    }


    /// <summary>
    /// 收到军团召唤boss的弹窗信息
    /// </summary>
    public void OnPushSummonBoss(ErlKVMessage msg, Connect con)
    {
        // Reads index and stage, then the sender from positions 3 to 7 and the message text from
        // position 8, which is prefixed to a localized suffix.
        var msgData = msg.getValue("msg") as ErlArray;
        int index = msgData.Value[0].getValueString().ToInt();
        int stage = msgData.Value[1].getValueString().ToInt();
        ChatBaseData chatData = new ChatBaseData();
        chatData.user.Uid = msgData.Value[3].getValueString();
        chatData.user.Style = msgData.Value[5].getValueString();
        chatData.user.Lv = msgData.Value[6].getValueString().ToInt();
        chatData.user.vip = msgData.Value[7].getValueString().ToInt();
        chatData.ArmyTrialBossID = -1;
        chatData.chatContent = msgData.Value[8].getValueString() + Lang.get("ArmyTrial_SummonBoss_Tips21");
        chatData.user.Nickname = msgData.Value[4].getValueString();
        chatData.time = STime.getNowUnixTime();
        var time = STime.getNowDateTime();
        chatData.sendTime = Utils.FormatDateTime(time);

        // When AddUserToList returns false, the message is dispatched to team chat. The unread
        // flag is set only if the sender is not the local user.
        if (!ChatModel.inst.ChatTeam.AddUserToList(chatData))
        {
            if (!chatData.user.Uid.Equals(UserInfoModel.inst.Uid))
                ChatModel.inst.ReceiverMsg = true;
            GlobalEvent.dispatch(eEventName.ChatTeamRec, chatData);
        }
        // Every boss entity for this index and stage is refreshed through GetBossInfo before
        // ArmyOnSummonBoss is dispatched.
        List<string> entityIdList = new List<string>();
        entityIdList.AddRange(ArmySummonBossModel.Instance.GetBossID(index,stage));
        AsyncCombiner combiner = new AsyncCombiner();
        // Each GetBossInfo call gets its own handle. The ArmyOnSummonBoss event is fired
        // through the combiner after detail fetches complete.
        combiner.AddCompletionCall(() =>
        {
            GlobalEvent.dispatch(eEventName.ArmyOnSummonBoss, index, stage);
        });
        for (int i = 0; i < entityIdList.Count; i++)
        {
            AsyncCombiner.AsyncHandle handle = combiner.CreateAsyncHandle();
            GetBossInfo(entityIdList[i], index, stage, () =>
            {
                handle.Finish();
            });
           
        }
        // With no boss to fetch, nothing is pending and the event is fired at once.
        combiner.RefreshAsyncHandles();
       
    }
    /// <summary>
    /// boss死亡
    /// </summary>
    public void OnBossDead(ErlKVMessage msg, Connect con)
    {
        // A missing or short payload is ignored, so no event is raised.
        var msgData = msg.getValue("msg") as ErlArray;
        if (msgData == null || msgData.Value.Length < 2)
        {
            return;
        }
        int index = msgData.Value[0].getValueString().ToInt();
        int stage = msgData.Value[1].getValueString().ToInt();
        // Only the event is dispatched. Listeners must refetch boss data, since this handler
        // writes nothing into the model.
        GlobalEvent.dispatch(eEventName.ArmyBossStatusChange, index, stage);
    }

}
