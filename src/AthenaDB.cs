/*
 * Holds client-side data for the goddess chamber: messages copied from config, skill data built
 * from SkillConfig, guard floor and intruder records, and treasure box state. AthenaSkillData
 * looks up its config in the constructor and fills its arrays only when that lookup returns
 * non-null. AthenaBoxInfo keeps server-sent counts. Cost and TotalCost use OpenedNum as an index
 * into the cost table of GoddessBoxConfig, and ConsumeNum moves that index forward, so read the
 * costs before consuming.
 */
using UnityEngine;
using System.Collections.Generic;


//女神间语言消息
public class AthenaLanguageData
{
    public string id;
    public string msg;

    /// <summary>
    /// Copies both fields from the config row, so a null config throws here.
    /// </summary>
    public AthenaLanguageData(AthenaLanguageConfig config)
    {
        this.id = config.id;
        this.msg = config.msg;
    }

}

//女神间 技能数据
public class AthenaSkillData
{
    //等级
    public int Lv;
    //可以使用的次数，为 2  是得到是从后台得到，这个类是对技能的封装，不在static 类击中存储，因为不会存贮到本地
    public int UsableCount;
    /// <summary>
    /// 技能冷却时间
    /// </summary>
    public float[] Cd;
    //点击加多少怒气
    public int[] XpAdd;
    /// <summary>
    /// 若技能有2个及以上附加值，无论该值是否会发生变化，
    /// 都必须分别从第1个到第n个塞入到此数组，	
    /// 否者提示显示将会出现参数不足的情况
    /// </summary>
    public float[] AdditionalValue;
    /// <summary>
    /// 若技能有2个及以上伤害类型，无论该值是否会发生变化，
    /// 都必须完整的写入到此数组，否者提示显示将会出现参数不足的情况
    /// </summary>
    public string[][] HurtValue;

    public SkillConfig DB;

    public AthenaSkillData(string sid,int lv,int useCount)
    {
        // When the lookup returns null, UpdateProp is skipped, and Cd, AdditionalValue and
        // HurtValue stay null.
        DB = Config.get<SkillConfig>(sid);
        Lv = lv;
        UsableCount = useCount;
        if (DB != null)
        {
            UpdateProp();
        }
    }
    
    public void UpdateProp()
    {
        // Any failure while copying is logged and rethrown with the skill id and level attached,
        // for example a cd array with fewer than two entries.
        try
        {
            //技能冷却时间
            Cd = new float[] { DB.cd[0], DB.cd[1] };
            
            // New arrays are allocated and filled element by element, so later writes to these
            // arrays do not touch the arrays held by DB.
            AdditionalValue = new float[DB.additionalValue.Length];
            for (int i = 0; i < AdditionalValue.Length; ++i)
                AdditionalValue[i] = DB.additionalValue[i];

            HurtValue = new string[DB.hurt.Length][];
            for (int i = 0; i < HurtValue.Length; ++i)
            {
                // Each inner array takes the length of its config row. Every underscore becomes a
                // hyphen, so "1_2_3" becomes "1-2-3".
                HurtValue[i] = new string[DB.hurt[i].Length];
                for (int j = 0; j < HurtValue[i].Length; ++j)
                {
                    //1_2016-1_2_3 格式要转换
                    HurtValue[i][j] = DB.hurt[i][j].Replace('_', '-');
                }
            }
        }
        catch (System.Exception e)
        {
            //报错查看Config表的配置
            Log.error("属性更新异常");
            throw new System.Exception("BattleSkillData UpdateProp Error : " + DB.id + ", " + Lv + "\n" + e);
        }
    }
}

//守卫女神间 敌人的数据
public class GuardAthenaEnemyData
{
    //闯入者信息
    public UserData User;
    //1-8号位置
    public List<RoleData> EnemyList;

    //这个数据配置表中得到
    public List<AwardData> BossAwards;
    public AthenaNPCTeamConfig BaseData;

    //是否领取了奖励升入者的奖励
    public bool AwardsIsGet = false;
}

//守卫女神间层数
public class GuardAthenBountData
{
    //层数
    public int Bount;
    //宝箱信息
    public AthenaBoxInfo AthenaBox;
    //敌人信息
    public GuardAthenaEnemyData EmemyInfo;
    //通关
    public bool Pass;

    /// <summary>
    /// The enemy info starts empty and AthenaBox stays null until it is assigned.
    /// </summary>
    public GuardAthenBountData(int bount)
    {
        Bount = bount;
        EmemyInfo=new GuardAthenaEnemyData();
    }

    /// <summary>
    /// Clears only the box and the pass flag; Bount and EmemyInfo are kept.
    /// </summary>
    public void Reset()
    {
        AthenaBox = null;
        Pass = false;
    }
}


public  class BossBoxInfo  
{
    //改宝箱得到的奖励
    public AwardData Award;
}



//宝箱数据
public class AthenaBoxInfo
{
    public string Id;
    //跳过
    public bool Skip;
    //最大可开数量，服务端下发
    public int MaxNum;
    //剩余数量，服务端下发
    public int Num;
    //已打开数量，服务端下发
    public int OpenedNum;
    //是否已打开
    public bool Opened
    {
        get
        {
            return OpenedNum > 0;
        }
    }
    //下一个宝箱消耗数量
    public int Cost
    {
        get
        {
            // OpenedNum is clamped into the table. With costs [10,20,30], OpenedNum 1 gives 20,
            // OpenedNum 5 clamps to index 2 and gives 30, and a negative value clamps to 0 and
            // gives 10.
            int id = OpenedNum;
            //下一个宝箱id
            if (id < 0) id = 0;
            if (id >= BaseData.cost.Length)
            {
                id = BaseData.cost.Length - 1;
            }
            return BaseData.cost[id];
        }
    }

    //批量打开宝箱消耗
    public int TotalCost(int num)
    {
        // Sums the costs of num consecutive boxes, starting at OpenedNum and repeating the last
        // entry once the table runs out. With costs [10,20,30], OpenedNum 1 and num 3, the result
        // is 20+30+30=80. A num of 0 or less returns 0.
        int cost = 0;
        int beginId = OpenedNum;
        for (int i = 0; i < num; i++)
        {
            if (beginId < 0) beginId = 0;
            if (beginId >= BaseData.cost.Length)
            {
                beginId = BaseData.cost.Length - 1;
            }
            cost += BaseData.cost[beginId];
            beginId++;
        }
        return cost;
    }

    //每次打开， 消耗 num 个宝箱
    public void ConsumeNum(int num)
    {
        // Does no bounds checks, so Num can drop below zero. Raising OpenedNum changes what Cost
        // returns next.
        Num -= num;
        OpenedNum += num;
    }

    //宝箱配置数据
    public GoddessBoxConfig BaseData
    {
        get
        {
            // Looked up on every read, with no caching. The "as" cast yields null if the entry is
            // of another type.
            return Config.getConfig("GoddessBoxConfig")[Id] as GoddessBoxConfig;
        }
    }
    

}
