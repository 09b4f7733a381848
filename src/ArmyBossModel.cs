/*
 * Holds the army boss event state shared by the views: boss indexes and HP, claimed kill,
 * first-kill and damage rewards, a damage log capped at 50 entries, both armies' info and the
 * damage totals. It is reached through inst from the controller's registered model. Helpers answer
 * whether damage rewards or kill rewards are waiting, produce the red-dot value for the event
 * icon, and choose up to five strongest unused roles per pass, respecting a limit of three per
 * position type.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public struct ArmyBossArmyInfo
{
    public string name;
    public string head;
    public long damage;
    public int killCount;
    public long exp;
    /// <summary>
    /// The level comes from the guild experience table using exp truncated to int, and is clamped
    /// so it is never below 1.
    /// </summary>
    public int Lv
    {
        get {
            int lv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), (int)exp);
            lv = Mathf.Clamp(lv, 1, int.MaxValue);
            return lv;
        }
    }
}

public class ArmyBossDamageMsg
{
    public long time;
    public string playerName;
    public int bossIndex;
    public long damage;
}

public class ArmyBossModel : BaseModel, IIconTips
{
    public static ArmyBossModel inst
    {
        get { return Facade.getModuleModel<ArmyBossController, ArmyBossModel>(); }
    }
    public bool IsTimeEnd
    {
        // The event counts as ended once the current Unix time reaches endTime.
        get { return STime.getNowUnixTime() >= endTime; }
    }

    public int KillCount
    {
        get { return meArmy.killCount; }
    }
    /// <summary>
    /// Reverse of bossIdDic, from boss id to index.
    /// </summary>
    public Dictionary<string, int> BossIdToIndexDic = new Dictionary<string, int>();//bossid 对index
    public bool isFirstInfo = true;
    public Dictionary<int, string> bossIdDic = new Dictionary<int, string>();//索引对bossId
    public Dictionary<int, int> bossHpDic = new Dictionary<int, int>();//索引对Hp
    /// <summary>
    /// Roles recorded here are skipped by GetFlithtRole, which also adds to it.
    /// </summary>
    public Dictionary<string, int> roleBattleRecordDic = new Dictionary<string, int>();//roleId 对攻击次数
    public Dictionary<int, int> alreadyGetKillAwardDic = new Dictionary<int, int>();//已领取击杀奖励boss列表
    public MyList<int> alreadyGetFirstKillAwardList = new MyList<int>();//已领取优先击杀奖励boss列表
    public MyList<string> alreadyGetDamageAwardList =new MyList<string>();//已领取伤害奖励Id列表

    public MyList<ArmyBossDamageMsg> damageMsgInfoList = new MyList<ArmyBossDamageMsg>();//伤害记录
    public int maxBattleCount;
    public long endTime;
    public ArmyBossArmyInfo meArmy;
    public ArmyBossArmyInfo rivalArmy;
    public int remainCount;
    public long localSumDamage;
    public long globleSumDamage;
    public int rank;
    public string GoKillId =string.Empty;
    /// <summary>
    /// Keeps at most 50 entries by dropping the oldest at index 0. Example: with 50 stored, adding
    /// one removes the first and leaves 50.
    /// </summary>
    public void AddDamageMsg(ArmyBossDamageMsg _msg)
    {
        if (damageMsgInfoList.size >= 50)
            damageMsgInfoList.RemoveAt(0);
        damageMsgInfoList.Add(_msg);
    }
    /// <summary>
    /// Returns the last stored entry, which is the most recent one kept, because AddDamageMsg appends
    /// at the end.
    /// </summary>
    public ArmyBossDamageMsg GetLastBossHurtMessage()
    {
        if (damageMsgInfoList.size > 0)
            return damageMsgInfoList[damageMsgInfoList.size - 1];
        return null;
    }

    /// <summary>
    /// True as soon as any config entry is unclaimed and has Hurt at most globleSumDamage; this is
    /// the same test the reward view uses for its claim button.
    /// </summary>
    public bool CheckHurtAward()
    {
        Dictionary<string, ConfigData> config = Config.getConfig<ArmyBossHurtAwardConfig>();

        bool ishave = false;
        foreach (var cfgData in config)
        {
            ArmyBossHurtAwardConfig cfg = cfgData.Value as ArmyBossHurtAwardConfig;
            if (alreadyGetDamageAwardList.Contains(cfg.id))    //判断领取列表 领过 
                continue;
            if (globleSumDamage < cfg.Hurt)               //判断不可领数量 不够 
                continue;         
            ishave = true;
            break;
        }
       
        return ishave;
    }

    #region IIconTips 成员
    /// <summary>
    /// Returns 1 if attacks remain before the end time, if fewer kill or first-kill rewards are
    /// recorded than KillCount, or if a damage reward can be claimed; otherwise returns 0.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (!IsTimeEnd && remainCount > 0)
            return 1;
        if (alreadyGetKillAwardDic.Count < KillCount)
            return 1;
        if (alreadyGetFirstKillAwardList.size < KillCount)
            return 1;
        if (CheckHurtAward())
            return 1;
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
    #endregion


    /// <summary>
    /// True when some boss index has HP 0 and no entry in alreadyGetKillAwardDic; the lookups go
    /// through inst.
    /// </summary>
    public bool HaveNewAward()
    {
        foreach (int index in inst.bossHpDic.Keys)
        {
            if (!inst.alreadyGetKillAwardDic.ContainsKey(index) && inst.bossHpDic[index] == 0)
            {
                return true;
            }
        }
        return false;
    }

   
  

    //获取排名N的人
    public Dictionary<string, RoleData> GetFlithtRole(int getrtmenumrole)
    {
        // Roles are ordered by Fighting, highest first; the query is re-run on each enumeration of
        // peopleBest.
        Dictionary<string, RoleData> myRoleGroup =  BagModel.inst.RoleDataSidDic;
        Dictionary<string, RoleData> battleRole = new Dictionary<string, RoleData>();
        var peopleBest = from objDic in myRoleGroup orderby objDic.Value.Fighting descending select objDic; 
        // Per pass, at most three roles of each position type and five roles in total are chosen.
        int NumAtkNear = 3;             int NumAtkDist = 3;             int NumAtkFar = 3;
    int NumTheMost = 5;
        // Each pass resets the counters but keeps battleRole, so the result is the union of all
        // passes. Example with one pass and A, B, C, D Near then E Far and F Middle: A, B, C are
        // taken, D is over the Near cap, then E and F make five.
        for (int indexx = 0; indexx < getrtmenumrole; indexx++)
        {
            int NumNear = 0;              int NumDist = 0;              int NumFar = 0;
            int NumNow = 0;
            foreach (KeyValuePair<string, RoleData> valuie in peopleBest)
            {
                if (roleBattleRecordDic.ContainsKey(valuie.Key))
                    continue;
                if (NumNow >= NumTheMost)
                    break;
                // A role chosen in an earlier pass is written into the model's roleBattleRecordDic
                // and skipped, so later calls skip it before this check.
                if (battleRole.ContainsKey(valuie.Key))
                {
                    roleBattleRecordDic.Add(valuie.Key,1);
                    continue;
                }
                switch (valuie.Value.baseData.RolePosType)
                {
                    case DefRole.eRolePosType.Near:
                        // The break only leaves the switch, so a role over its type's cap is
                        // skipped and the loop moves on.
                        if (NumNear >= NumAtkNear)
                            break;
                        battleRole.Add(valuie.Key, valuie.Value);
                        NumNear++;
                        NumNow++;
                        continue;
                    case DefRole.eRolePosType.Middle:
                        if (NumDist >= NumAtkDist)
                            break;
                        battleRole.Add(valuie.Key, valuie.Value);
                        NumDist++;
                        NumNow++;
                        continue;
                    case DefRole.eRolePosType.Far:
                        if (NumFar >= NumAtkFar)
                            break;
                        battleRole.Add(valuie.Key, valuie.Value);
                        NumFar++;
                        NumNow++;
                        continue;
                    default:
                        Log.error("得到角色错误");
                        break;
                }
            }
        }
        return battleRole;
    }
 
}
