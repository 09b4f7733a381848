/*
 * Holds fight-related config tables keyed by config id on one static shared instance. Nothing is
 * loaded at construction. Assigning StoleStringThenConfiDic builds every table that is still null
 * from the config store, looked up by table name, and only then stores the assigned value. That
 * setter must run before the other getters are read, or they return null. Tables with public
 * setters that were assigned earlier are kept as they are.
 */
using System.Collections.Generic;
using System.Runtime;
using BattleSystem;
	  
/// <summary>
/// 战斗参数管理器
/// </summary>
public class FightPropertyConfigManager
{
    /// <summary>
    /// All tables start null.
    /// </summary>
    public FightPropertyConfigManager()
    {
    }

    /// <summary>
    /// The shared instance, created when the class is first used.
    /// </summary>
    public static FightPropertyConfigManager instance = new FightPropertyConfigManager();

    /*-----------------碎片------------------*/
    //碎片强化用到的额配置key，数组里边依次为铜，银，金。。。
    //但是做判断强化次数10次以上用到的是key【1】的对象，500以上用的是key【2】
    //500以上是动态的
    private List<string> mStolePieceStrengthenConfigKeyDatas;

    /// <summary>
    /// Nothing in this class fills this list; callers assign it.
    /// </summary>
    public List<string> StolePieceStrengthenConfigKeyDatas { get { return mStolePieceStrengthenConfigKeyDatas; } set { mStolePieceStrengthenConfigKeyDatas = value; } }


    /// <summary>
    /// Holds StoleSkillConfig entries typed as the base ConfigData.
    /// </summary>
    private Dictionary<string, ConfigData> StoleSkillConfigDic;
    
    public Dictionary<string, ConfigData> getStoleSkillConfigDic { get { return StoleSkillConfigDic; } }

    private Dictionary<string, RoleEquipAddProp> roleEquipAddProp;
    public Dictionary<string, RoleEquipAddProp> RoleEquipAddProp { get { return roleEquipAddProp; } }

    private Dictionary<string, StolePieceStarConfig> stolePieceStarConfigDic;
    public Dictionary<string, StolePieceStarConfig> StolePieceStarConfigDic { get { return stolePieceStarConfigDic; } set { stolePieceStarConfigDic=value; } }

    private Dictionary<string, ConfigData> stoleEvolutionConfigDic;
    public Dictionary<string, ConfigData> StoleEvolutionConfigDic { get { return stoleEvolutionConfigDic; } }

    private Dictionary<string, StolePieceConfig> stolePieceConfigDic;
    public Dictionary<string, StolePieceConfig> StolePieceConfigDic { get { return stolePieceConfigDic; } }

    private Dictionary<string, RoleJiBanItemConfig> roleJiBanItemConfig;
    /// <summary>
    /// Has a public setter, so a table assigned from outside before the loader runs is kept and not
    /// refilled.
    /// </summary>
    public Dictionary<string, RoleJiBanItemConfig> RoleJiBanItemConfig { get { return roleJiBanItemConfig; } set { roleJiBanItemConfig = value; } }

    private Dictionary<string, FeelRegionEvolutionConfig> feelRegionEvolutionConfig;
    public Dictionary<string, FeelRegionEvolutionConfig> FeelRegionEvolutionConfig { get { return feelRegionEvolutionConfig; } }
    private Dictionary<string, StoleUpStarConfig> stoleUpStarConfig;
    public Dictionary<string, StoleUpStarConfig> StoleUpStarConfig { get { return stoleUpStarConfig; } }

    /// <summary>
    /// /特效配置
    /// </summary>
    private Dictionary<string, BattleSkillEffectConfig> battleSkillEffectConfig;
    public Dictionary<string, BattleSkillEffectConfig> BattleSkillEffectConfig { get { return battleSkillEffectConfig; } }
    /// <summary>
    /// 技能buff
    /// </summary>
    private Dictionary<string, BattleSkillBuffConfig> battleSkillBuffConfig;
    public Dictionary<string, BattleSkillBuffConfig> BattleSkillBuffConfig { get { return battleSkillBuffConfig; } }
    /// <summary>
    /// buff
    /// </summary>
    private Dictionary<string, BattleBuffConfig> battleBuffConfig;
    public Dictionary<string, BattleBuffConfig> BattleBuffConfig { get { return battleBuffConfig; } }
    private Dictionary<string, StoleStrengthenConfig> m_stoleStringThenConfiDic;

    public Dictionary<string, StoleStrengthenConfig> StoleStringThenConfiDic
    {
        get { return m_stoleStringThenConfiDic; }
        // Each block loads only when its table is null, so a repeated assignment reloads nothing
        // and only replaces the stored value.
        set {
            if (BattleBuffConfig == null)
            {
                battleBuffConfig = new Dictionary<string, BattleBuffConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("BattleBuffConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    // The as cast stores null for any entry whose value is not of the target type;
                    // keys copied from one dictionary are unique, so Add does not meet a repeat.
                    BattleBuffConfig.Add(keyValuePair.Key, keyValuePair.Value as BattleBuffConfig);
                }
            }
            if (BattleSkillBuffConfig == null)
            {
                battleSkillBuffConfig = new Dictionary<string, BattleSkillBuffConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("BattleSkillBuffConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    BattleSkillBuffConfig.Add(keyValuePair.Key, keyValuePair.Value as BattleSkillBuffConfig);
                }
            }
            if (BattleSkillEffectConfig == null)
            {
                battleSkillEffectConfig = new Dictionary<string, BattleSkillEffectConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("BattleSkillEffectConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    BattleSkillEffectConfig.Add(keyValuePair.Key, keyValuePair.Value as BattleSkillEffectConfig);
                }
            }
            if (FeelRegionEvolutionConfig == null)
            {
                feelRegionEvolutionConfig = new Dictionary<string, FeelRegionEvolutionConfig>();
                Dictionary<string, ConfigData> it = Config.getConfig("FeelRegionEvolutionConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in it)
                {
                    FeelRegionEvolutionConfig.Add(keyValuePair.Key, keyValuePair.Value as FeelRegionEvolutionConfig);
                }
            }
            if (StoleUpStarConfig == null)
            {
                stoleUpStarConfig = new Dictionary<string, StoleUpStarConfig>();
                Dictionary<string, ConfigData> it = Config.getConfig("StoleUpStarConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in it)
                {
                    StoleUpStarConfig.Add(keyValuePair.Key, keyValuePair.Value as StoleUpStarConfig);
                }
            }
            if (StoleSkillConfigDic==null)
            {
                // Uses the generic getConfig overload and keeps the values as base ConfigData.
                StoleSkillConfigDic = Config.getConfig<StoleSkillConfig>();
            }
            if (roleEquipAddProp == null)
            {
                roleEquipAddProp = new Dictionary<string, RoleEquipAddProp>();
                Dictionary<string, ConfigData> c = Config.getConfig("RoleEquipAddProp");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    roleEquipAddProp.Add(keyValuePair.Key, keyValuePair.Value as RoleEquipAddProp);
                }
            }
            if (StolePieceStarConfigDic == null)
            {
                // Assigns through the public setter, so the new dictionary becomes the table that
                // the loop then fills.
                StolePieceStarConfigDic = new Dictionary<string, StolePieceStarConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("StolePieceStarConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    StolePieceStarConfigDic.Add(keyValuePair.Key, keyValuePair.Value as StolePieceStarConfig);
                }
            }
            if (StoleEvolutionConfigDic == null)
            {
                stoleEvolutionConfigDic = new Dictionary<string, ConfigData>();
                // The table becomes the dictionary returned by getConfig, with base ConfigData
                // values.
                stoleEvolutionConfigDic = Config.getConfig("StoleEvolutionConfig");
            }
            if (StolePieceConfigDic == null)
            {
                stolePieceConfigDic = new Dictionary<string, StolePieceConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("StolePieceConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    StolePieceConfigDic.Add(keyValuePair.Key, keyValuePair.Value as StolePieceConfig);
                }
            }
            if (RoleJiBanItemConfig == null)
            {
                // Also assigned through its public setter before it is filled.
                RoleJiBanItemConfig = new Dictionary<string, RoleJiBanItemConfig>();
                Dictionary<string, ConfigData> c = Config.getConfig("RoleJiBanItemConfig");
                foreach (KeyValuePair<string, ConfigData> keyValuePair in c)
                {
                    RoleJiBanItemConfig.Add(keyValuePair.Key, keyValuePair.Value as RoleJiBanItemConfig);
                }
            }
            // The assigned value is stored last, after every table exists.
            m_stoleStringThenConfiDic = value; }
    }
}
