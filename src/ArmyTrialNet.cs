/*
 * Wraps the army trial server calls. Each method builds an ErlKVMessage for one port path and
 * sends it through Access. On an "r_ok" reply it either maps a status string in "msg" to a
 * localized tip, or parses the payload into ArmyTrialModel and then runs the caller's callback.
 * Replies with any other Cmd are ignored, and the callback does not run. LevelGetInfo resets the
 * level table before asking the server for it, then fills HP, counts and used roles. BossHp
 * updates one level in place, FightAddGetInfo and FightAddBuy handle the buff value, and SumRank
 * returns a ranking list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class ArmyTrialNet : GameNetBase
{
    #region 关卡
    /// <summary>
    /// Captured once when this net object is created, so every later call writes to that model
    /// instance.
    /// </summary>
    private ArmyTrialModel model = ArmyTrialModel.Inst;
    /// <summary>
    /// Sends the boss, level and role string. A recognized status string only shows a tip. call
    /// runs only when the payload is an array that is not the join-time error.
    /// </summary>
    public void LevelFingt(int bossId, int levelId, string roles, CallBack<object> call)
    {
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_duplicate_port/fight");
        erl.addValue("duplicate_id", new ErlInt(bossId));
        erl.addValue("id", new ErlInt(levelId));
        erl.addValue("array", new ErlString(roles));
        Access(erl, kvmsg =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType res = kvmsg.getValue("msg");

                if (res.getValueString().Equals("not_fight_num"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
                }
                else if (res.getValueString().Equals("duplicate_error"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips7"));
                }
                else if (res.getValueString().Equals("not_boss"))//不是boss
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips8"));
                }
                else if (res.getValueString().Equals("error_hero_times"))//武将使用上限
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips11"));
                }
                else if (res.getValueString().Equals("array_error"))//不是自己的武将
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips10"));
                }
                else if (res.getValueString().Equals("not_army"))//没有军团
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips4"));
                }
                else if (res.getValueString().Equals("not_duplicate_time"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips9"));
                }
                else
                {
                    // An array that starts with "army_duplicate_error_add_army_time" carries a
                    // wait in seconds at index 1. The wait is shown as h:m:s in a tip, and call is
                    // skipped.
                    ErlArray err = (ErlArray)res;
                    if (err.Value[0].getValueString().Equals("army_duplicate_error_add_army_time"))
                    {
                        long openOffset = err.Value[1].getValueString().ToLong();
                        string time = Utils.SecondFormat(openOffset, "h:m:s");
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips30",time));
                        return;
                    }

                    if (call != null)
                    {
                        call(res as ErlArray);
                    }
                }
            }
        });
    }

    /// <summary>
    /// 获取索敌战信息
    /// </summary>
    /// <param name="call"></param>
    public void LevelGetInfo(CallBack<object> call)
    {
        // Runs before the request is sent, so the level table is reset to config defaults even if
        // the reply later fails or returns a status string.
        model.InitLevelBossCfg();
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_duplicate_port/get_info");
        Access(erl, kvmsg =>
       {
           if (kvmsg.Cmd == "r_ok")
           {
               ErlType res = kvmsg.getValue("msg");
               // Both status strings return without running call, so a caller that waits on the
               // callback does not continue.
               if (res.getValueString().Equals("army_duplicate_not_army"))//没有军团
               {
                   return;
               }
               if (res.getValueString().Equals("open_fun_condition_error"))//系统没开放遇敌战
               {
                   return;
               }
               ErlArray arr = (ErlArray)res;
               //high:{{{1,\"4\"},52068,52068},{{1,\"2\"},600000,600000},{{1,\"3\"},600000,600000},{{1,\"1\"},100,600000},{{1,\"5\"},600000,600000},
               ErlArray high = (ErlArray)arr.Value[0];
               for (int i = 0; i < high.Value.Length; i++)
               {
                   ErlArray item = (ErlArray)high.Value[i];
                   ErlArray a = (ErlArray)item.Value[0];

                   CalculateLevelHp(a.Value[0].getValueString().ToInt(), a.Value[1].getValueString(), item.Value[1].getValueString().ToLong(), item.Value[2].getValueString().ToLong());
               }
               //{14,0,[{{1,\"10002\"},1}],50,3},0}
               model.LevelTrialCount = arr.Value[1].getValueString().ToInt();
               // Index 1 is the used trial count, index 3 the cap and index 4 the per-role fight
               // cap. Index 2 lists role entries: the first element, as a string, is the key, and
               // the second is the use count.
               model.LevelTrialMaxCount = arr.Value[3].getValueString().ToInt();
               model.RoleFightMaxCount = arr.Value[4].getValueString().ToInt();
               // A new dictionary replaces the one InitLevelBossCfg cleared. Add throws if the
               // server repeats a role key.
               model.UsedRoleList = new Dictionary<string, int>();
               ErlArray arr1 = (ErlArray)arr.Value[2];
               for (int j = 0; j < arr1.Value.Length; j++)
               {
                   ErlArray item = (ErlArray)arr1.Value[j];
                   model.UsedRoleList.Add(item.Value[0].getValueString(), item.Value[1].getValueString().ToInt());
               }

               // Unlocking runs after all HP values are applied, because it reads each preceding
               // level's Hp to decide.
               model.OpenNestLevel();
               if (call != null)
                   call(null);
           }
       });
    }
    /// <summary>
    /// A type with an empty list, or a levelId that is not in the list, leaves the model unchanged.
    /// </summary>
    private void CalculateLevelHp(int type, string levelId, long hp, long maxHp)
    {
        OneBossLevelInfo theBoss = null;
        List<OneBossLevelInfo> list = model.AllLevelBossData[type];
        if (null == list || list.Count <= 0)
            return;
        theBoss = list.Find((OneBossLevelInfo v) => v.DB.levelId == levelId);
        if (theBoss != null)
        {
            theBoss.Hp = hp;
            theBoss.maxHp = maxHp;
        }
    }
    /// <summary>
    /// 1-表示选择关卡时血量
    /// </summary>
    /// <param name="bossId"></param>
    /// <param name="levelId"></param>
    /// <param name="call"></param>
    public void BossHp(int bossId, int levelId, CallBack<OneBossLevelInfo> call)
    {
        // The reply is a status string, a wait-time error array, or [hp, maxHp] for the requested
        // level.
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_duplicate_port/get_duplicate_boss_hp");
        erl.addValue("duplicate_id", new ErlInt(bossId));
        erl.addValue("id", new ErlInt(levelId));
        Access(erl, kvmsg =>
       {
           if (kvmsg.Cmd == "r_ok")
           {
               ErlType res = kvmsg.getValue("msg");

               if (res.getValueString().Equals("not_army"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips4"));
               }
               else if (res.getValueString().Equals("open_fun_condition"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips5"));
               }
               else
               {
                   ErlArray arr = (ErlArray)res;
                   // The join-time error carries a wait in seconds at index 1. It is shown as
                   // h:m:s, and the model is left untouched.
                   if (arr.Value[0].getValueString().Equals("army_boss_error_add_army_time"))
                   {
                       long openOffset = arr.Value[1].getValueString().ToLong();
                       string time = Utils.SecondFormat(openOffset, "h:m:s");
                       GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_boss_open_fun_condition2", time));
                       return;
                   }
                   // Finds the level by position, so the list for bossId must hold that level at
                   // index levelId - 1. Example: levelId 3 is read from index 2.
                   model.AllLevelBossData[bossId][levelId - 1].Hp = arr.Value[0].getValueString().ToLong();
                   model.AllLevelBossData[bossId][levelId - 1].maxHp = arr.Value[1].getValueString().ToLong();

                   if (call != null)
                       call(model.AllLevelBossData[bossId][levelId - 1]);
               }
           }
       });
    }
    #endregion
    #region 战斗加成

    /// <summary>
    /// 请求战斗加成信息
    /// </summary>
    public void FightAddGetInfo(CallBack call)
    {
        // Any reply other than the two status strings is read as an int into BuffVal, and only
        // then does call run.
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_call_port/get_buff_info");
        Access(erl, kvmsg =>
       {
           if (kvmsg.Cmd == "r_ok")
           {
               ErlType res = kvmsg.getValue("msg");

               if (res.getValueString().Equals("not_army"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips4"));
               }
               else if (res.getValueString().Equals("open_fun_condition"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips5"));
               }
               else
               {
                   model.BuffVal = res.getValueString().ToInt();
                   if (call != null) call();
               }
           }
       });

    }

    /// <summary>
    /// Sends the buff type. call receives the new buff value either directly from the reply or,
    /// when the server reports the progress cap, from a fresh FightAddGetInfo request.
    /// </summary>
    public void FightAddBuy(int type, CallBack<int> call)
    {
        int val = 0;
        bool isRefresh = false;
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_call_port/add_buff");
        erl.addValue("type", new ErlInt(type));
        Access(erl, kvmsg =>
        {
            if (kvmsg.Cmd == "r_ok")
            {
                ErlType res = kvmsg.getValue("msg");

                if (res.getValueString().Equals("not_army"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips4"));
                }
                else if (res.getValueString().Equals("open_fun_condition"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips5"));
                }
                else
                {
                    if (res.getValueString().Equals("buff_progresss_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips17"));
                        // The flag is set in a separate if. The cap reply then matches neither
                        // following check, falls into the final else and takes the refresh path.
                        isRefresh = true;
                    }
                    if (res.getValueString().Equals("add_buff_times_max"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips18"));
                    }
                    else if (res.getValueString().Equals("type_error"))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips19"));
                    }
                    else
                    {
                        if (isRefresh)
                        {
                            // The cap case requests buff info again and passes the refreshed
                            // BuffVal to call.
                            FightAddGetInfo(() =>
                            {
                                call(model.BuffVal);
                            });
                        }
                        else
                        {
                            // Any other reply is the buff value itself.
                            val = res.getValueString().ToInt();
                            call(val);
                        }

                    }
                }
            }
        });
    }

    #endregion
    #region 军团索敌排行版
    /// <summary>
    /// Requests the army's damage ranking and builds one RankData per entry, in the order the
    /// server sends them.
    /// </summary>
    public void SumRank(CallBack<List<RankData>> call)
    {
        ErlKVMessage erl = new ErlKVMessage("/sgame/army_duplicate_port/get_prop_rank_info");
        Access(erl, kvmsg =>
       {
           if (kvmsg.Cmd == "r_ok")
           {
               ErlType res = kvmsg.getValue("msg");

               if (res.getValueString().Equals("not_army"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips4"));
               }
               else if (res.getValueString().Equals("open_fun_condition"))
               {
                   GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ArmyTrial_LevelTrial_Tips5"));
               }
               else
               {
                   ErlArray tElem = (ErlArray)res;
                   List<RankData> list = new List<RankData>();
                   for (int i = 0; i < tElem.Value.Length; i++)
                   {
                       ErlArray p_arr = (ErlArray)tElem.Value[i];

                       // Each entry has the layout [userId, hurt, userName, userIcon, userLv].
                       RankData data =
                            new RankData
                            {
                                userId = p_arr.Value[0].getValueString(),
                                hurt = p_arr.Value[1].getValueString().ToLong(),
                                userName = p_arr.Value[2].getValueString().ToString(),
                                userIcon = p_arr.Value[3].getValueString().ToInt(),
                                userLv = p_arr.Value[4].getValueString().ToInt(),
                            };
                       list.Add(data);
                   }
                   // call receives the list even when it is empty.
                   if (call != null)
                   {
                       call(list);
                   }
               }
           }
       });
    }
    #endregion


}
