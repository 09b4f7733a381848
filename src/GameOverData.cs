/*
 * Collects what a finished battle awards, read from server ErlArray tuples whose first element
 * names an AwardType. The parsing constructor first runs SetGameOverData, which rebuilds Awards,
 * mAwardItems and mAwardHeroExps as AwardData. It then walks the same array again to fill hero
 * experience, role info, currency counters and the item dictionary. In a SHARASOJYU scene both
 * passes also append every hero in SharasojyuModel's fight list with zero experience. SetAwards
 * appends to the existing lists instead of resetting them, PushAdditionAward fills AdditionAward
 * on its own, and GetRoleExpData reads back the role_exp entry.
 */
using System;
using System.Collections.Generic;
using Lorbebex;

[Serializable]
public class GameOverData
{
    /// <summary>
    /// Starts at 0, and neither constructor sets it.
    /// </summary>
    public int Result = 0;
    /// <summary>
    /// Every parsed award in server order; mAwardItems and mAwardHeroExps hold the item-type and
    /// hero_exp subsets of these same AwardData objects.
    /// </summary>
    public List<AwardData> Awards;
    public List<AwardData> mAwardItems;
    public List<AwardData> mAwardHeroExps;
    /// <summary>
    /// Extra awards kept apart from Awards and filled by PushAdditionAward.
    /// </summary>
    public List<AwardData> AdditionAward;
    /// <summary>
    /// One entry per hero_exp tuple, plus zero-exp entries for SHARASOJYU fighters, exposed through
    /// Heros.
    /// </summary>
    [UnityEngine.SerializeField]
    private List<HeroExpInfo> _heroInfo;
    [UnityEngine.SerializeField]
    private RoleInfo _roleInfo;
    /// <summary>
    /// Keyed by item sid and filled from prop tuples, exposed through ItemDic.
    /// </summary>
    [UnityEngine.SerializeField]
    private Dictionary<string, ItemData> m_itemDic;


    [UnityEngine.SerializeField]
    public int m_rmb;
    
    [UnityEngine.SerializeField]
    private int m_guard_money;
    
    [UnityEngine.SerializeField]
    private int m_guard_star;
    
    [UnityEngine.SerializeField]
    private int m_arena_money;
    
    [UnityEngine.SerializeField]
    public int m_arena_some_money;
    [UnityEngine.SerializeField]
    public int army_money;

    //最大星级
    [UnityEngine.SerializeField]
    public int mLevelStar;

    public int m_galaxy_money;
    public int m_galaxyRtPvp_money;
    
    public int mIntegral;
    public bool mIsFirstPass = false;
    public long TotalAttack;
    public float mPassTime;
    [UnityEngine.SerializeField]
    public bool activateSkillIsScuess = false;

    public int WinNum = 0;
    public int DefeatNum = 0;

    //魔塔是否有额度外掉装备，（不覆盖items，因为会有其他情况,判断是否要额外显示物品界面）
    [UnityEngine.SerializeField]
    public bool m_mystoryShopShow = false;

    /// <summary>
    /// Leaves every list, the role info and the item dictionary empty but non-null, so SetAwards
    /// and Add calls work without a prior parse.
    /// </summary>
    public GameOverData()
    {
        Awards = new List<AwardData>();
        mAwardItems = new List<AwardData>();
        mAwardHeroExps = new List<AwardData>();
        _heroInfo = new List<HeroExpInfo>();
        _roleInfo = new RoleInfo();
        m_itemDic = new Dictionary<string, ItemData>();
        AdditionAward = new List<AwardData>();
    }

    /// <summary>
    /// Accepts any object; anything that is not a non-empty ErlArray leaves all collections empty.
    /// </summary>
    public GameOverData(object _awardArrayData)
    {
        // Runs before the other collections are created; it touches only Awards and its two
        // subsets, so the initialisations that follow do not wipe its results.
        SetGameOverData(_awardArrayData);
        _heroInfo = new List<HeroExpInfo>();
        _roleInfo = new RoleInfo();
        m_itemDic = new Dictionary<string, ItemData>();
        AdditionAward = new List<AwardData>();

        ErlArray erlArray = _awardArrayData as ErlArray;
        if (erlArray == null || erlArray.Value == null || erlArray.Value.Length == 0)
        {
            return;
        }
        int num = erlArray.Value.Length;
        for (int i = 0; i < num; i++)
        {
            // Each entry must itself be an ErlArray or the cast throws. Element 0 is the award
            // type name and element 1 an id or amount; for hero_exp and prop, element 2 is the
            // experience or count.
            ErlArray erlArray2 = (ErlArray)erlArray.Value[i];
            string type = erlArray2.Value[0].getValueString();
            // Enum.Parse needs an exact AwardType name, so an unknown name throws and stops the
            // whole parse; known types with no case below are ignored.
            switch ((AwardType)Enum.Parse(typeof(AwardType), type))
            {
                case AwardType.hero_exp:
                    HeroExpInfo heroExpInfo = new HeroExpInfo();
                    heroExpInfo.id = erlArray2.Value[1].getValueString();
                    // Each entry carries the hero's RoleData built from its config, alongside the
                    // experience gained.
                    RoleConfig rConfig = Config.get<RoleConfig>(heroExpInfo.id);
                    heroExpInfo.roleData = new RoleData(rConfig, false, false);
                    heroExpInfo.exp = Utils.StrToInt(erlArray2.Value[2].getValueString());
                    _heroInfo.Add(heroExpInfo);
                    break;
                case AwardType.role_exp:
                    // Role exp and money are kept as raw strings, not converted like the counters
                    // below.
                    _roleInfo.exp = erlArray2.Value[1].getValueString();
                    break;
                case AwardType.role_money:
                    _roleInfo.money = erlArray2.Value[1].getValueString();
                    break;
                case AwardType.rmb:
                    m_rmb = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.guard_money:
                    m_guard_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.guard_star:
                    m_guard_star = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.arena_money:
                    m_arena_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.prop:
                    // ItemData looks up its own config, and a missing config is logged rather than
                    // thrown.
                    ItemData itemData = new ItemData(erlArray2.Value[1].getValueString());
                    itemData.count = Utils.StrToInt(erlArray2.Value[2].getValueString());
                    // Dictionary.Add throws when two prop tuples carry the same sid, which aborts
                    // the parse.
                    m_itemDic.Add(itemData.sid, itemData);
                    break;
                case AwardType.nebula:
                    // A nebula tuple is stored as the role's starSoul.
                    _roleInfo.starSoul = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.arena_some_money:
                    m_arena_some_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.army_money:
                    army_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.honor_medal:
                    // honor_medal and single_cross_pvp_money feed the two galaxy counters.
                    m_galaxy_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                case AwardType.single_cross_pvp_money:
                    m_galaxyRtPvp_money = Utils.StrToInt(erlArray2.Value[1].getValueString());
                    break;
                // Recognised types that this pass does not store.
                case AwardType.role_vipexp:
                case AwardType.cash_rmb:
                case AwardType.give_rmb:
                case AwardType.hero:
                case AwardType.integral:
                case AwardType.add_pve:
                case AwardType.guard_role_money:
                case AwardType.active_securities:
                    break;
                default:
                    break;
            }
        }

        //武神柱传进来的数据里没有该英雄
        if (BattleSceneManager.inst.LevelDB != null)
        {
            // Each hero in SharasojyuModel's fight list gets a zero-exp entry; because of the
            // early return above, this happens only for a non-empty array.
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SHARASOJYU)
            {
                int heroNum = SharasojyuModel.s_instance.m_fightHeroInfoList.Count;
                for (int i = 0; i < heroNum; i++)
                {
                    HeroExpInfo heroExpInfo = new HeroExpInfo();
                    heroExpInfo.id = SharasojyuModel.s_instance.m_fightHeroInfoList[i].Sid;
                    RoleConfig rConfig = Config.get<RoleConfig>(heroExpInfo.id);
                    heroExpInfo.roleData = new RoleData(rConfig, false, false);
                    heroExpInfo.exp = 0;
                    _heroInfo.Add(heroExpInfo);
                }
            }
        }

    }

    /// <summary>
    /// Uses the same per-entry split as SetGameOverData but appends instead of replacing, so
    /// calling it twice with the same data repeats every entry. The lists must already exist, which
    /// either constructor ensures.
    /// </summary>
    public void SetAwards(ErlArray serverData)
    {
        if (serverData == null || serverData.Value == null || serverData.Value.Length == 0)
        {
            return;
        }
        for (int i = 0; i < serverData.Value.Length; i++)
        {
            var item = (ErlArray)serverData.Value[i];
            var awardData = new AwardData(item);
            Awards.Add(awardData);
            // Items go to mAwardItems, while role goods count only when their award type is
            // hero_exp.
            if (awardData.mGoodsType == Def.GoodsResType.item)
            {
                mAwardItems.Add(awardData);
            }
            else if (awardData.mGoodsType == Def.GoodsResType.role && awardData.mAwardType == AwardType.hero_exp)
            {
                mAwardHeroExps.Add(awardData);
            }
        }
        if (BattleSceneManager.inst.LevelDB != null)
        {
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SHARASOJYU)//武神柱
            {
                for (int i = 0; i < SharasojyuModel.s_instance.m_fightHeroInfoList.Count; i++)
                {
                    // One zero-amount AwardData per fighting hero, built from its RoleConfig;
                    // these go into Awards only, not into mAwardHeroExps.
                    Awards.Add(new AwardData(GameConfig.get<RoleConfig>(SharasojyuModel.s_instance.m_fightHeroInfoList[i].Sid), 0));
                }
            }
        }
    }

    #region Set
    public void SetGameOverData(object serverData)
    {
        // Replacing the three lists first means a null or empty input still clears earlier
        // results.
        Awards = new List<AwardData>();
        mAwardItems = new List<AwardData>();
        mAwardHeroExps = new List<AwardData>();
        ErlArray erlArray = serverData as ErlArray;
        if (erlArray == null || erlArray.Value == null || erlArray.Value.Length == 0)
        {
            return;
        }
        for (int i = 0; i < erlArray.Value.Length; i++)
        {
            var item = (ErlArray)erlArray.Value[i];
            var awardData = new AwardData(item);
            Awards.Add(awardData);
            if (awardData.mGoodsType == Def.GoodsResType.item)
            {
                mAwardItems.Add(awardData);
            }
            else if (awardData.mGoodsType == Def.GoodsResType.role && awardData.mAwardType == AwardType.hero_exp)
            {
                mAwardHeroExps.Add(awardData);
            }
        }
        if (BattleSceneManager.inst.LevelDB != null)
        {
            if (BattleSceneManager.inst.LevelDB.type == Def.eSceneType.SHARASOJYU)//武神柱
            {
                for (int i = 0; i < SharasojyuModel.s_instance.m_fightHeroInfoList.Count; i++)
                {
                    Awards.Add(new AwardData(GameConfig.get<RoleConfig>(SharasojyuModel.s_instance.m_fightHeroInfoList[i].Sid), 0));
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Returns the live list, so callers see later additions; the setter replaces the whole list.
    /// </summary>
    public List<HeroExpInfo> Heros
    {
        get
        {
            return _heroInfo;
        }
        set
        {
            _heroInfo = value;
        }
    }

    public RoleInfo Role
    {
        get
        {
            return _roleInfo;
        }
        set
        {
            _roleInfo = value;
        }
    }
   

    /// <summary>
    /// The parsing constructor skips integral tuples, so this value is not filled from the award
    /// array.
    /// </summary>
    public int Integral
    {
        get
        {
            return mIntegral;
        }
        set
        {
            mIntegral = value;
        }
    }

    public Dictionary<string, ItemData> ItemDic
    {
        get
        {
            return m_itemDic;
        }
        set
        {
            m_itemDic = value;
        }
    }
    /// <summary>
    /// Unlike SetAwards it has no empty check, so ePack and its Value must be non-null. Each entry
    /// becomes an AwardData appended to AdditionAward without touching Awards.
    /// </summary>
    public void PushAdditionAward(ErlArray ePack)
    {
        for (int i = 0; i < ePack.Value.Length; i++)
        {

            var iInfo = (ErlArray)ePack.Value[i];
            var awardData = new AwardData(iInfo);
            
            AdditionAward.Add(awardData);
        }
    }

    /// <summary>
    /// Returns the first role_exp award in Awards, or a new default AwardData when there is none,
    /// so the result is never null.
    /// </summary>
    public AwardData GetRoleExpData()
    {
        for (int i = 0; i < Awards.Count; i++)
        {
            if (Awards[i].mAwardType == AwardType.role_exp)
                return Awards[i];
        }
        return new AwardData();
    }
}
