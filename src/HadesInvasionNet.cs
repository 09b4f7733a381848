/*
 * Wraps the Hades invasion requests: each public method builds an ErlKVMessage on its route, sends
 * it with Access and parses the "msg" value in the reply lambda. Two ranking calls turn rows into
 * numbered RankData lists. Three action calls (fight, damage reward, kill reward) pass the raw
 * reply array to the caller. GetHadesInfo hands the page data to ReadInfo, which rebuilds the
 * shared HadesInvasionModel.Inst state: it clears its collections, resets damage-reward entries,
 * marks claimed rewards, records per-role usage and builds one HadesBossStage per boss row before
 * calling back. GetRank also writes TotalHurt into that same model.
 */
using System.Collections.Generic;

public class HadesInvasionNet : GameNetBase
{
    /// <summary>
    /// 获取指定BOSS的伤害排行
    /// </summary>
    /// <param name="week"></param>
    /// <param name="index"></param>
    /// <param name="call"></param>
    public void GetTheBossHitRank(int week, int index, CallBack<MyList<RankData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/get_boss_rank");
        kv.addValue("week", new ErlInt(week));
        kv.addValue("index", new ErlInt(index));
        Access(kv,
           (ErlKVMessage kvmsg) =>
           {
               // There is no Cmd check here. Any reply whose msg is an array is parsed as ranking
               // rows; anything else is only logged, and call is not invoked.
               var array = kvmsg.getValue("msg");
               if (array is ErlArray)
               {
                   var arr = array as ErlArray;
                   MyList<RankData> ranklist = new MyList<RankData>();
                   //获取排行榜
                   for (var i = 0; i < arr.Value.Length; i++)
                   {
                       var valuedata = (ErlArray)arr.Value[i];
                       RankData rankData = new RankData();
                       // Rank comes from the row's position in the reply, so the server's order
                       // defines it and the first row gets rank 1. Columns are read as id, name,
                       // icon, level and damage, with damage parsed as a long.
                       rankData.rank = i + 1;
                       rankData.userId = valuedata.Value[0].getValueString();
                       rankData.userName = valuedata.Value[1].getValueString();
                       rankData.userIcon = valuedata.Value[2].getValueString().ToInt();
                       rankData.userLv = valuedata.Value[3].getValueString().ToInt();
                       rankData.hurt = valuedata.Value[4].getValueString().ToLong();
                       ranklist.Add(rankData);
                   }
                   call(ranklist);
               }
               else
               {
                   Log.error("获取排行榜错误");
               }
           });
    }


    /// <summary>
    /// 获取堕神入侵界面数据
    /// </summary>
    /// <param name="call"></param>
    public void GetHadesInfo(CallBack call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/get_info");
        Access(kv,
           (ErlKVMessage kvmsg) =>
           {
               var array = kvmsg.getValue("msg");
               // A msg that is not an array is dropped silently: ReadInfo is not run and call
               // never fires.
               if (array is ErlArray)
               {
                   ReadInfo((ErlArray)array, call);
               }
           });
    }

    /// <summary>
    /// 解释数据
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="call"></param>
    public void ReadInfo(ErlArray arr, CallBack call)
    {
        // Each collection that ReadInfo fills is emptied first, so a second call replaces rather
        // than appends. HurtDatas is kept, but Revert runs on every entry before this reply's
        // claimed ids are marked again.
        HadesInvasionModel.Inst.BossDic.Clear();
        HadesInvasionModel.Inst.KillBossDatas.Clear();
        HadesInvasionModel.Inst.KillBossBuffDatas.Clear();
        HadesInvasionModel.Inst.AllTypeBuffs.Clear();
        HadesInvasionModel.Inst.RolesUseCount.Clear();
        for (var i = 0; i < HadesInvasionModel.Inst.HurtDatas.Count; i++)
        {
            HadesInvasionModel.Inst.HurtDatas[i].Revert();
        }
        //BOSS信息          
        var BossArr = arr.Value[0] as ErlArray;
        //全服信息
        var allfuwuInfo = arr.Value[1] as ErlArray;
        //挑战次数
        
        HadesInvasionModel.Inst.TotalNum = arr.Value[2].getValueString().ToInt();
        //全服伤害
        HadesInvasionModel.Inst.TotalHurt = allfuwuInfo.Value[0].getValueString().ToLong();
        //已经使用的次数
        HadesInvasionModel.Inst.UseNum = allfuwuInfo.Value[1].getValueString().ToInt();
        // 已领取的伤害奖励
        if ((allfuwuInfo.Value[2] is ErlArray))
        {
            // The server block is read as [total damage, used count, claimed damage ids, claimed
            // kill pairs, per-role counts]. Each claimed id is compared by string equality with
            // baseData.id and every match is set to AwardState 2. Ids with no matching entry are
            // ignored, and the claimed-id element is skipped when it is not an array.
            var rewards = allfuwuInfo.Value[2] as ErlArray;
            for (var i = 0; i < rewards.Value.Length; i++)
            {
                var hurtId = rewards.Value[i].getValueString();
                for (var j = 0; j < HadesInvasionModel.Inst.HurtDatas.Count; j++)
                {
                    if (HadesInvasionModel.Inst.HurtDatas[j].baseData.id.Equals(hurtId))
                    {
                        HadesInvasionModel.Inst.HurtDatas[j].AwardState = 2;
                    }
                }
            }
        }

        // 已领取的击杀奖励 {周，pos}
        var rewards1 = allfuwuInfo.Value[3] as ErlArray;
        // Claimed kill rewards arrive as {week, pos} pairs and are concatenated into one string,
        // so {3, 12} becomes "312". That string is the key later matched against dead bosses;
        // entries that are not arrays are skipped.
        var lineInfos = new List<string>();
        for (var i = 0; i < rewards1.Value.Length; i++)
        {
            if ((rewards1.Value[i] is ErlArray))
            {
                var rewardinfo = rewards1.Value[i] as ErlArray;
                var strLine = rewardinfo.Value[0].getValueString() + rewardinfo.Value[1].getValueString();
                lineInfos.Add(strLine);
            }
        }

        // 每个角色的使用次数
        var rolesUsedata = allfuwuInfo.Value[4] as ErlArray;
        // Usage counts are keyed by sid. If the same sid arrives twice, the first count is kept
        // and the duplicate is only logged.
        for (var i = 0; i < rolesUsedata.Value.Length; i++)
        {
            if ((rolesUsedata.Value[i] is ErlArray))
            {
                var roleInfoData = rolesUsedata.Value[i] as ErlArray;
                var sid = roleInfoData.Value[0].getValueString();
                var useCount = roleInfoData.Value[1].getValueString().ToInt();
                if (!HadesInvasionModel.Inst.RolesUseCount.ContainsKey(sid))
                    HadesInvasionModel.Inst.RolesUseCount.Add(sid, useCount);
                else
                    Log.error("角色使用次数,服务器存在多条数据",sid);
            }
        }

        //行为网格坐标
        for (var i = 0; i < BossArr.Value.Length; i++)
        {
            // Boss rows are positional: row i becomes LevelRowIndex i + 1, so the first row maps
            // to enum value 1, and that value is also the BossDic key.
            LevelRowIndex row = (LevelRowIndex) (i+1);
            var valuedata = BossArr.Value[i] as ErlArray;            
            HadesBossStage boss = new HadesBossStage();
            boss.row = row;
            boss.id = valuedata.Value[0].getValueString().ToInt();
            // Each boss row is [id, positions], and each position is [pos, open days, [scene id,
            // monster list]].
            var positionArrays = valuedata.Value[1] as ErlArray;
            for (var j = 0; j < positionArrays.Value.Length; j++)
            {
                var varlue2 = positionArrays.Value[j] as ErlArray;
                var pos = varlue2.Value[0].getValueString().ToInt();
                // The day list is read only while openDays is still null, so once one position
                // sets it, the day lists of later positions are skipped.
                if (boss.openDays == null)
                {
                    var days = varlue2.Value[1] as ErlArray;
                    List<int> daysList = new List<int>();
                    for (var index = 0; index < days.Value.Length; index++)
                    {
                        daysList.Add(days.Value[index].getValueString().ToInt());
                    }
                    boss.openDays = daysList;
                }
                
                var bossinfo = varlue2.Value[2] as ErlArray;
                var sceneid = bossinfo.Value[0].getValueString();
                var monsterArrays = bossinfo.Value[1] as ErlArray;
                // Only the first monster in the list supplies id, max hp and current hp; other
                // monsters do not affect the boss entry.
                var firstMonster = monsterArrays.Value[0] as ErlArray;
                var id = firstMonster.Value[0].getValueString();
                var maxHp = firstMonster.Value[1].getValueString().ToLong();
                var hp = firstMonster.Value[2].getValueString().ToLong();

                var bosscfg = new HadesBossInfo(id, pos);
                bosscfg.sceneId = sceneid;
                bosscfg.hp = hp;
                bosscfg.maxHp = maxHp;
                bosscfg.row = row;
                // KillAwardState is 1 while hp is above zero. Otherwise it is 0 if the kill reward
                // is unclaimed, or 2 if the boss's key appears in the claimed list.
                if (hp > 0)
                {
                    bosscfg.KillAwardState = 1;
                }
                else
                {
                    // The key is built from boss.id and pos in the same way as the claimed pairs:
                    // boss id 3 at pos 12 gives "312", which matches a claimed pair {3, 12}.
                    var strLine = boss.id + bosscfg.pos.ToString();
                    if (!lineInfos.Contains(strLine))
                    {
                        bosscfg.KillAwardState = 0;
                    }
                    else
                    {
                        bosscfg.KillAwardState = 2;
                    }
                    //死亡了的boss，这个列表用来计算即将能领取的奖励
                    HadesInvasionModel.Inst.KillBossDatas.Add(bosscfg);
                    // Buffs of dead bosses are tallied by buff id. The first occurrence adds a
                    // HadesBossBuffData and each later one increments its count, so two dead
                    // bosses carrying the same buff share one entry.
                    if (bosscfg.buffs != null)
                    {
                        for (var k = 0; k < bosscfg.buffs.Count; k++)
                        {
                            var bufftype = bosscfg.buffs[k];
                            if (HadesInvasionModel.Inst.KillBossBuffDatas.ContainsKey(bufftype.id))
                            {
                                HadesInvasionModel.Inst.KillBossBuffDatas[bufftype.id].count++;
                            }
                            else
                            {
                                //BUFF的描述信息
                                HadesInvasionModel.Inst.KillBossBuffDatas.Add(bufftype.id, new HadesBossBuffData(bufftype));
                            }
                        }
                    }   
                }
                boss.boosInfos.Add(pos, bosscfg);
            }
            //boss表，波次为表键值
            HadesInvasionModel.Inst.BossDic.Add(row, boss);
        }
        // call runs only after the whole model has been rebuilt, and it may be null.
        if (call != null) call();
    }

    /// <summary>
    /// 挑战
    /// </summary>
    /// <param name="sid"></param>
    /// <param name="stageId"></param>
    /// <param name="pos"></param>
    /// <param name="call"></param>
    public void Fight(string sid, int stageId, int pos, CallBack<ErlArray> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/fight");
        kv.addValue("array", new ErlString(sid));
        kv.addValue("week", new ErlInt(stageId));
        kv.addValue("index", new ErlInt(pos));
        Access(kv, 
            (ErlKVMessage kvMsg) =>
            {
                // On r_ok, an array result goes to call. Any other msg is treated as a feedback
                // key, looked up in FeedBackCmdConfig and shown as a small tip, without invoking
                // call. Replies that are not r_ok are ignored.
                if (kvMsg.Cmd.Equals("r_ok"))
                {
                    var resp = kvMsg.getValue("msg");
                    if (resp is ErlArray)
                    {
                        var arr = (ErlArray)resp;
                        call(arr);
                    }
                    else
                    {
                        var ret = resp.getValueString();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, GameConfig.get<FeedBackCmdConfig>(ret));
                    }
                }
            });
    }

    /// <summary>
    /// 领取伤害奖励
    /// </summary>
    /// <param name="id"></param>
    /// <param name="call"></param>
    public void GetHurtAward(int id, CallBack<ErlArray> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/harm_award");
        kv.addValue("index", new ErlInt(id));
        Access(kv,
            (ErlKVMessage kvMsg) =>
            {
                // Only an r_ok reply carrying an array reaches call; any other reply is dropped
                // without notice.
                if (kvMsg.Cmd.Equals("r_ok"))
                {
                    var resp = kvMsg.getValue("msg");
                    if (resp is ErlArray)
                    {
                        var arr = (ErlArray)resp;
                        call(arr);
                    }
                }
            });
    }

    /// <summary>
    /// 领取击杀奖励
    /// </summary>
    /// <param name="id"></param>
    /// <param name="call"></param>
    public void GetKillBossAward(int stageId,int id, CallBack<ErlArray> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/boss_award");
        // stageId is sent as "week", the same field that forms the first half of the claimed-pair
        // key ReadInfo checks.
        kv.addValue("week", new ErlInt(stageId));
        kv.addValue("index", new ErlInt(id));
        Access(kv,
            (ErlKVMessage kvMsg) =>
            {
                // As with the damage reward, the caller hears nothing unless the reply is r_ok
                // with an array.
                if (kvMsg.Cmd.Equals("r_ok"))
                {
                    var resp = kvMsg.getValue("msg");
                    if (resp is ErlArray)
                    {
                        var arr = (ErlArray)resp;
                        call(arr);
                    }
                }
            });
    }

    /// <summary>
    /// 堕神排行
    /// </summary>
    /// <param name="call"></param>
    public void GetRank(CallBack<MyList<RankData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/hades_invasion/get_rank");
        Access(kv,
            (ErlKVMessage kvMsg) =>
            {
                if (kvMsg.Cmd.Equals("r_ok"))
                {
                    var array = kvMsg.getValue("msg");
                    if (array is ErlArray)
                    {
                        var arr = array as ErlArray;
                        MyList<RankData> ranklist = new MyList<RankData>();
                        // The reply is [total damage, rows]. Total damage overwrites the model's
                        // TotalHurt, which ReadInfo also sets, so whichever reply arrives last
                        // decides the value.
                        HadesInvasionModel.Inst.TotalHurt = arr.Value[0].getValueString().ToLong();
                        var valuedata1 = arr.Value[1] as ErlArray;
                        for (var i = 0; i < valuedata1.Value.Length; i++)
                        {                            
                            var valuedata = valuedata1.Value[i] as ErlArray;
                            RankData rankData = new RankData();
                            // As in GetTheBossHitRank, rank is the 1-based list position and the
                            // row columns are read in the same order.
                            rankData.rank = i + 1;
                            rankData.userId = valuedata.Value[0].getValueString();
                            rankData.userName = valuedata.Value[1].getValueString();
                            rankData.userIcon = valuedata.Value[2].getValueString().ToInt();
                            rankData.userLv = valuedata.Value[3].getValueString().ToInt();
                            rankData.hurt = valuedata.Value[4].getValueString().ToLong();
                            ranklist.Add(rankData);
                        }
                        call(ranklist);
                    }
                }
            });
    }
}
