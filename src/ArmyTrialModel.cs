/*
 * Holds client state for the army trial: per-boss level lists built from config and patched by
 * server replies, trial and role-use counts, and buff data. InitLevelBossCfg must run before
 * server data is applied, because it rebuilds AllLevelBossData and clears UsedRoleList.
 * OpenNestLevel then runs over the filled lists to unlock the next level of each boss.
 * OneBossLevelInfo holds one level's HP, and its state getter turns that HP into display text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ArmyTrialModel : BaseModel, IIconTips
{
    public enum OpenPanelType
    {
        None=0,
        LevelTrial=1,
        SummonBoss=2,
        SummonBossMain=3,
    }
    #region 初始化
    public static ArmyTrialModel Inst
    {
        get { return Facade.getModuleModel<ArmyTrialController, ArmyTrialModel>(); }
    }

    public int LevelTrialCount;
    public int LevelTrialMaxCount;
    public int RoleFightMaxCount;
    public Dictionary<int, List<OneBossLevelInfo>> AllLevelBossData = new Dictionary<int, List<OneBossLevelInfo>>();
    //占用武将
    public Dictionary<string, int> UsedRoleList = new Dictionary<string, int>();
    public int LevelTypeNum = 5;
    public int BossTypeIndex = 1;
    public OpenPanelType m_OpenPanelType = OpenPanelType.None;
    //战斗加成
    public int BuffVal;
    public Dictionary<string, int> BuyBuffList = new Dictionary<string, int>();

    public ArmySummonBossModel m_SummonBossModel;
    public ArmyTrialModel()
    {
        m_SummonBossModel = new ArmySummonBossModel();
    }
    #endregion

    #region 关卡
    public void InitLevelBossCfg()
    {
        UsedRoleList.Clear();

        AllLevelBossData.Clear();
        // Every level starts at Hp 100 and maxHp 0. A level the server does not report keeps these
        // values and reads as locked in state, unless OpenNestLevel opens it.
        for (int k = 0; k < LevelTypeNum; k++)
        {
            List<OneBossLevelInfo> levelList = new List<OneBossLevelInfo>();

            //得到1世界第一关
            foreach (ArmyLevelBossTrialCfg item in Config.getConfig<ArmyLevelBossTrialCfg>().Values)
            {
                if (item.bossIndex == (k + 1).ToString())
                {
                    OneBossLevelInfo OneBoss = new OneBossLevelInfo
                    {
                        DB = item,
                        Hp = 100L,
                        maxHp = 0L,
                    };
                    levelList.Add(OneBoss);
                }
            }
            AllLevelBossData.Add(k + 1, levelList);

        }
    }

    /// <summary>
    /// 开启下一关，并可点击
    /// </summary>
    public void OpenNestLevel()
    {
        // For each boss, the first level j (from index 1) that has Hp > 0, has maxHp 0 and follows
        // a level at Hp <= 0 gets maxHp 100 and is made clickable. The break limits this to one
        // level per boss. Example: Hp [0, 100, 100] with maxHp [600000, 0, 0] opens index 1 only,
        // which then reads 100 / 100.
        for (int i = 1; i < LevelTypeNum + 1; i++)
        {
            for (int j = 1; j < AllLevelBossData[i].Count; j++)
            {
                if (AllLevelBossData[i][j].Hp > 0 && AllLevelBossData[i][j].maxHp == 0 && AllLevelBossData[i][j - 1].Hp <= 0)
                {
                    AllLevelBossData[i][j].maxHp = 100;
                    AllLevelBossData[i][j].isClick = true;
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Returns 1 when level trials remain or when the summon-boss model reports a hint, and 0
    /// otherwise. args are not read.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (LevelTrialMaxCount - LevelTrialCount > 0)
            return 1;

        if( m_SummonBossModel.GetIconShowTips() > 0)
        {
            return 1;
        }
        return 0;
    }

    public bool IsVisible()
    {
        return true;
    }
    #endregion
    #region 战斗加成
    public void InitFightAddCfg()
    {
        BuyBuffList.Clear();
        Dictionary<string, ConfigData> dic = Config.getConfig<ArmyTrialBuffCostConfig>();

        foreach (ConfigData item in dic.Values)
        {
            ArmyTrialBuffCostConfig cfg = item as ArmyTrialBuffCostConfig;
            // Each buff id starts at 0 purchases. Dictionary.Add throws if two config entries
            // share an id.
            BuyBuffList.Add(cfg.id, 0);
        }
    }
    #endregion

}



/// <summary>
/// 单个关卡信息
/// </summary>
public class OneBossLevelInfo
{
    public string state
    {
        get
        {
            string text = "";
            if (Hp <= 0)
            {
                isDeath = true;
            }
            else if (Hp > 0 && DB.levelId == "1" && maxHp == 0)
            {
                text = Lang.get("ArmyTrial_LevelTrial_Tips3", Hp);
            }
            else if (Hp > 0 && maxHp > 0)
            {
                // Shows Hp as a percentage of maxHp rounded to two decimals, never below 1.
                // Example: Hp 1 of maxHp 10000000 rounds to 0 and is displayed as 1.
                double rate = FMath.Round(Hp / (double)maxHp * 100d, 2);
                if (rate <= 0)
                {
                    rate = 1;
                }
                text = Lang.get("ArmyTrial_LevelTrial_Tips3", rate);
            }
            else
            {
                // Hp > 0 with maxHp 0 on a level other than "1" is a locked level. Its condition
                // text is shown, and reading state clears isClick as a side effect.
                text = "[de3514]" + DB.condition + "[-]";
                isClick = false;
            }
            return text;
        }
    }
    /// <summary>
    /// 表示弱点的总血量和剩余血量
    /// </summary>
    public long Hp;//当前弱点剩余血量
    public long maxHp;//当前弱点总血量
    public ArmyLevelBossTrialCfg DB;
    public bool isDeath;
    public bool isClick = true;
}
