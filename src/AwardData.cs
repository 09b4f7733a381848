/*
 * Represents one reward entry in a single shape: each constructor sets an award kind (mAwardType),
 * a goods resource kind (mGoodsType) and an amount in mCount, plus the detail object that kind
 * needs. The input can be a server-sent Erlang array, a config id or a resource type.
 * ParseServerAwards turns a server array of such arrays into a list through the ErlArray
 * constructor. The merge methods fold new entries into an existing list by adding counts to
 * entries of the same kind and, for props, stones and heroes, the same sid; entries that match
 * nothing are appended. CheckEnough compares mCount against the player's current holdings in
 * UserInfoModel or BagModel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AwardData
{
    /// <summary>
    /// Filled by the hero_exp branch of the ErlArray constructor with the hero id, a RoleData built
    /// from its config and the experience amount; Clone copies only its roleData.
    /// </summary>
    public HeroExpInfo m_heroExpInfo;

    public HeroModelInfo m_heroModelInfo;
    public RoleInfo mRoleInfo;
    /// <summary>
    /// Common amount for every award kind. The merge methods add only to this field; per-kind
    /// fields such as m_gold are set by some constructors and are not updated by merging.
    /// </summary>
    public long mCount = 0;
    public StoneInfo m_stoneInfo;
    public int m_gold;
    public int m_ticket;
    public int activity_ticket;
    public int m_money;
    public int m_guard_money;
    public int m_guard_star;
    public int m_arena_money;
    public int m_levelStar;
    public int m_armyMoney;
    public int m_arenaMore_money;
    public int m_vipExp;
    public int m_awardTimes;
    public int honor_medal;
    public ItemData mItemData;
    public RoleEquipCard.CardData mCardData;
    public string ChooseId;//宝箱ID
    public AwardType mAwardType;
    public Def.GoodsResType mGoodsType;
    /// <summary>
    /// Copied from the item config's dropValue when an item config is found; the constructors
    /// otherwise leave it at 0, including for non-item awards.
    /// </summary>
    public float DropValue { get; set; }
    bool m_marked = false;

    public bool mIsSpecial = false;

    /// <summary>
    /// Copies only the count, both kinds, the mark, ChooseId, a cloned item, the same card data
    /// reference and, when present, a new HeroExpInfo sharing the same roleData. Hero model, stone,
    /// DropValue and per-kind amount fields such as m_gold keep their defaults in the copy.
    /// </summary>
    public AwardData Clone()
    {
        AwardData data = new AwardData();
        data.mCount = mCount;
        data.mAwardType = mAwardType;
        data.mGoodsType = mGoodsType;
        data.Marked = Marked;
        data.ChooseId = ChooseId;
        data.mItemData = mItemData != null ? mItemData.Clone() : null;
        data.mCardData = mCardData;
        // Hero exp info is carried over only when it has a roleData, and then only that field; id
        // and exp are not copied.
        if (m_heroExpInfo != null && m_heroExpInfo.roleData != null)
        {
            data.m_heroExpInfo = new HeroExpInfo();
            data.m_heroExpInfo.roleData = m_heroExpInfo.roleData;
        }

        return data;

    }

    public AwardData()
    {
    }
    /// <summary>
    /// 构造打败副本需要的物品
    /// </summary>
    /// <param name="item"></param>
    public AwardData(ItemData item)
    {
        // The given ItemData is kept by reference rather than cloned, and mCount takes its count
        // once here.
        mAwardType = AwardType.prop;
        mGoodsType = Def.GoodsResType.item;
        mItemData = item;
        mCount = mItemData.count;
    }
    /// <summary>
    /// Builds a hero award from a role sid, looking the role config up in GameConfig; a star of 0
    /// or less is replaced by the config's originalStar, e.g. star 0 with originalStar 3 yields a
    /// 3-star hero.
    /// </summary>
    public AwardData(string sid, int star, int count)
    {
        mAwardType = AwardType.hero;
        mGoodsType = Def.GoodsResType.role;
        m_heroModelInfo = new HeroModelInfo();
        m_heroModelInfo.sid = sid;
        m_heroModelInfo.star = star;
        m_heroModelInfo.count = count;
        m_heroModelInfo.baseData = GameConfig.get<RoleConfig>(sid);
        if (star <= 0)
        {
            m_heroModelInfo.star = m_heroModelInfo.baseData.originalStar;
        }
        mCount = count;
    }

    /// <summary>
    /// Builds a force card award: the sid serves as both ids of the card data and its third
    /// argument is 0. The caller chooses mAwardType, while mGoodsType is always ForceCard.
    /// </summary>
    public AwardData(string sid, int star, int count, AwardType type)
    {
        mAwardType = type;
        mGoodsType = Def.GoodsResType.ForceCard;
        mCardData = new RoleEquipCard.CardData(sid, sid, 0, star);
        mCount = count;
    }

    /// <summary>
    /// Builds an item award with count num; mAwardType defaults to prop but can be overridden, and
    /// mCount is read back from the item so both hold num.
    /// </summary>
    public AwardData(string sid, int num, AwardType type = AwardType.prop)
    {
        mAwardType = type;
        mGoodsType = Def.GoodsResType.item;
        mItemData = new ItemData(sid);
        mItemData.count = num;
        if (mItemData.baseData != null)
        {
            DropValue = mItemData.baseData.dropValue;
        }

        mCount = mItemData.count;
    }

    /// <summary>
    /// Builds a hero experience award worth exp. The hero model info gets sid, star and config only
    /// when BagModel holds a role with the config's Sid; otherwise it stays empty, with just mCount
    /// and the two kinds set.
    /// </summary>
    public AwardData(RoleConfig cfg, int exp)
    {
        RoleData roleInBag = BagModel.inst.GetRoleDataBySid(cfg.Sid);
        mCount = exp;
        m_heroModelInfo = new HeroModelInfo();
        if (roleInBag != null)
        {
            m_heroModelInfo.sid = cfg.Sid;
            m_heroModelInfo.star = roleInBag.Star;
            m_heroModelInfo.baseData = cfg;
        }
        mGoodsType = Def.GoodsResType.None;
        mAwardType = AwardType.hero_exp;
    }

    /// <summary>
    /// Sets only the award kind; mGoodsType and mCount stay at their defaults.
    /// </summary>
    public AwardData(AwardType awardType)
    {
        mAwardType = awardType;
    }

    /// <summary>
    /// Builds a prop award for an item sid with a count of 0; unlike the (sid, num) constructor,
    /// mGoodsType is not set here and keeps its default.
    /// </summary>
    public AwardData(string sid)
    {
        mAwardType = AwardType.prop;
        mItemData = new ItemData(sid);
        if (mItemData != null)
        {
            mItemData.count = 0;
            if (mItemData.baseData != null)
            {
                DropValue = mItemData.baseData.dropValue;
            }
            mCount = mItemData.count;
        }
    }
    /// <summary>
    /// Maps a goods resource type to its award kind and stores num in mCount. Only the
    /// CoinArenaMore, GalaxyCoin, rmb, money, coinArena, coinAthena and coinSociaty branches also
    /// copy num into the matching per-kind field. zhaohuan, AwardTimes and unlisted types leave
    /// mAwardType at its default.
    /// </summary>
    public AwardData(Def.GoodsResType type, int num)
    {
        mGoodsType = type;
        mCount = num;
        switch (type)
        {
            case Def.GoodsResType.exp:
                mAwardType = AwardType.role_exp;
                break;
            case Def.GoodsResType.pvePoint:
                mAwardType = AwardType.add_pve;
                break;
            case Def.GoodsResType.vipExp:
                mAwardType = AwardType.role_vipexp;
                break;
            case Def.GoodsResType.CoinArenaMore:
                mAwardType = AwardType.arena_some_money;
                m_arenaMore_money = num;
                break;
            case Def.GoodsResType.GalaxyCoin:
                mAwardType = AwardType.honor_medal;
                honor_medal = num;
                break;
            case Def.GoodsResType.rmb:
                mAwardType = AwardType.rmb;
                m_money = num;
                break;
            case Def.GoodsResType.money:
                mAwardType = AwardType.role_money;
                m_gold = num;
                break;

            case Def.GoodsResType.coinArena:
                mAwardType = AwardType.arena_money;
                m_arena_money = num;
                break;
            case Def.GoodsResType.coinAthena:
                mAwardType = AwardType.guard_money;
                m_guard_money = num;
                break;
            case Def.GoodsResType.HonourWarCoin:
                mAwardType = AwardType.single_cross_money;
                break;
            case Def.GoodsResType.starSoul:
                mAwardType = AwardType.nebula;
                break;
            case Def.GoodsResType.YarnDice:
                mAwardType = AwardType.yarn_dice;
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                mAwardType = AwardType.single_cross_pvp_money;
                break;
            case Def.GoodsResType.coinSociaty:
                mAwardType = AwardType.army_money;
                m_armyMoney = num;
                break;
            case Def.GoodsResType.zhaohuan:
                break;
            case Def.GoodsResType.AwardTimes:
                break;
            case Def.GoodsResType.ThreeWorld:
                mAwardType = AwardType.single_cross_choice_fight_money;
                break;
            case Def.GoodsResType.TeamServerWar:
                mAwardType = AwardType.cross_team_fight_money;
                break;
            case Def.GoodsResType.Relic:
                mAwardType = AwardType.battle_money;
                break;
            case Def.GoodsResType.Summit:
                mAwardType = AwardType.cross_arena_money;
                break;
            case Def.GoodsResType.ForceCard:
                mAwardType = AwardType.force_card;
                break;
            case Def.GoodsResType.ScoreCoin:
                mAwardType = AwardType.active_rotate_party_point;
                break;
            case Def.GoodsResType.BuyCoin:
                mAwardType = AwardType.active_happy_buy_point;
                break;
            case Def.GoodsResType.Runestone:
                mAwardType = AwardType.up_prop;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Turns this entry into a prop award in place, replacing any previous item and setting both
    /// the item count and mCount to count; mGoodsType and the other kind fields are left as they
    /// were.
    /// </summary>
    public void SetAwardItemData(string sid, int count)
    {
        mAwardType = AwardType.prop;
        mItemData = new ItemData(sid);
        if (mItemData != null)
        {
            mItemData.count = count;
            if (mItemData.baseData != null)
            {
                DropValue = mItemData.baseData.dropValue;
            }
            mCount = count;
        }
    }

    /// <summary>
    /// Copied by Clone; nothing else in this class reads it.
    /// </summary>
    public bool Marked
    {
        get { return m_marked; }
        set { m_marked = value; }
    }

    /// <summary>
    /// Parses one server award array. Element 0 is the AwardType name and the rest depend on it,
    /// e.g. [prop, sid, count], [hero, sid, star, count], [stone, sid, itemId, count] or
    /// [force_card, id1, id2, star, count]; most currency kinds carry their amount at element 1.
    /// </summary>
    public AwardData(ErlArray _awardArrayData)
    {
        // A null array, or one with fewer than two elements, returns at once and leaves every
        // field at its default, including mAwardType.
        if (_awardArrayData == null || _awardArrayData.Value.Length < 2) return;

        ErlArray data = _awardArrayData;
        string type = data.Value[0].getValueString();
        // Enum.Parse throws for a name that is not an AwardType member, so such a type aborts
        // construction instead of reaching the default case. Names that parse but have no case
        // here only set mAwardType.
        Enum _type = Enum.Parse(typeof(AwardType), type) as Enum;
        mAwardType = (AwardType)_type;
        switch ((AwardType)_type)
        {
            case AwardType.role_exp:
                if (mRoleInfo == null)
                {
                    mRoleInfo = new RoleInfo();
                }
                mRoleInfo.exp = data.Value[1].getValueString();
                mCount = mRoleInfo.exp.ToInt();
                mGoodsType = Def.GoodsResType.exp;
                break;
            case AwardType.role_vipexp:
                m_vipExp = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_vipExp;
                mGoodsType = Def.GoodsResType.vipExp;
                break;
            case AwardType.role_money:
                m_gold = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_gold;
                mGoodsType = Def.GoodsResType.money;
                break;
            case AwardType.hero_exp:
                m_heroExpInfo = new HeroExpInfo();
                m_heroExpInfo.id = data.Value[1].getValueString();

                RoleConfig tcfg = Config.get<RoleConfig>(m_heroExpInfo.id);
                m_heroExpInfo.roleData = new RoleData(tcfg, false, false);

                m_heroExpInfo.exp = Utils.StrToInt(data.Value[2].getValueString());
                mCount = m_heroExpInfo.exp;
                mGoodsType = Def.GoodsResType.None;
                break;
            case AwardType.arena_some_money:
                m_arenaMore_money = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_arenaMore_money;
                mGoodsType = Def.GoodsResType.CoinArenaMore;
                break;
            case AwardType.rmb:
                m_money = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_money;
                mGoodsType = Def.GoodsResType.rmb;
                break;
            case AwardType.cash_rmb:
            case AwardType.give_rmb:
                // These two kinds read the amount from element 2 rather than 1, and both count as
                // rmb goods while m_money stays 0.
                mCount = data.Value[2].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.rmb;
                break;
            case AwardType.guard_money:
                m_guard_money = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_guard_money;
                mGoodsType = Def.GoodsResType.coinAthena;
                break;
            case AwardType.guard_star:
                m_guard_star = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_guard_star;
                mGoodsType = Def.GoodsResType.None;
                break;
            case AwardType.arena_money:
                m_arena_money = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_arena_money;
                mGoodsType = Def.GoodsResType.coinArena;
                break;
            case AwardType.army_money:
                m_armyMoney = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_armyMoney;
                mGoodsType = Def.GoodsResType.coinSociaty;
                break;
            case AwardType.nebula:
                if (mRoleInfo == null)
                {
                    mRoleInfo = new RoleInfo();
                }
                mRoleInfo.starSoul = Utils.StrToInt(data.Value[1].getValueString());
                mCount = mRoleInfo.starSoul;
                mGoodsType = Def.GoodsResType.starSoul;
                break;
            case AwardType.securities:
                m_ticket = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_ticket;
                mGoodsType = Def.GoodsResType.Ticket;
                break;
            case AwardType.active_securities:
                activity_ticket = Utils.StrToInt(data.Value[1].getValueString());
                mCount = activity_ticket;
                mGoodsType = Def.GoodsResType.Activity_Ticket;
                break;
            // mGoodsType keeps its default for this kind.
            case AwardType.multiple:
                m_awardTimes = Utils.StrToInt(data.Value[1].getValueString());
                mCount = m_awardTimes;
                break;
            case AwardType.honor_medal:
                mGoodsType = Def.GoodsResType.GalaxyCoin;
                honor_medal = Utils.StrToInt(data.Value[1].getValueString());
                mCount = honor_medal;
                break;
            case AwardType.single_cross_money:
                mCount = Utils.StrToInt(data.Value[1].getValueString());
                mGoodsType = Def.GoodsResType.HonourWarCoin;
                break;
            case AwardType.cross_team_fight_money:
                mGoodsType = Def.GoodsResType.TeamServerWar;
                mCount = Utils.StrToInt(data.Value[1].getValueString());
                break;
            case AwardType.battle_money:
                mCount = data.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.Relic;
                break;
            case AwardType.prop:
                mGoodsType = Def.GoodsResType.item;
                mItemData = new ItemData(data.Value[1].getValueString());
                if (mItemData != null)
                {
                    mItemData.count = Utils.StrToInt(data.Value[2].getValueString());
                    if (mItemData.baseData != null)
                    {
                        DropValue = mItemData.baseData.dropValue;
                    }
                    mCount = mItemData.count;
                }
                break;
            case AwardType.stone:
                m_stoneInfo = new StoneInfo();
                m_stoneInfo.sid = data.Value[1].getValueString();
                m_stoneInfo.itemId = data.Value[2].getValueString();
                m_stoneInfo.count = Utils.StrToInt(data.Value[3].getValueString());
                m_stoneInfo.baseData = GameConfig.get<ItemConfig>(m_stoneInfo.itemId);
                mCount = m_stoneInfo.count;
                mGoodsType = Def.GoodsResType.item;
                break;
            // No mGoodsType is set here, unlike in the ForceCard constructor.
            case AwardType.force_card:
                mCardData = new RoleEquipCard.CardData(data.Value[1].getValueString(), data.Value[2].getValueString(), 0, data.Value[3].getValueString().ToInt());
                mCount = data.Value[4].getValueString().ToInt();
                break;
            case AwardType.hero:
                m_heroModelInfo = new HeroModelInfo();
                m_heroModelInfo.sid = data.Value[1].getValueString();
                m_heroModelInfo.star = Utils.StrToInt(data.Value[2].getValueString());
                m_heroModelInfo.count = Utils.StrToInt(data.Value[3].getValueString());
                m_heroModelInfo.baseData = GameConfig.get<RoleConfig>(m_heroModelInfo.sid);
                // Same originalStar fallback as the hero constructor.
                if (m_heroModelInfo.star <= 0)
                {
                    m_heroModelInfo.star = m_heroModelInfo.baseData.originalStar;
                }
                mCount = m_heroModelInfo.count;
                mGoodsType = Def.GoodsResType.role;
                break;
            case AwardType.single_cross_pvp_money:
                mGoodsType = Def.GoodsResType.GalaxyRTPVP;
                mCount = Utils.StrToInt(data.Value[1].getValueString());
                break;
            case AwardType.single_cross_choice_fight_money:
                mCount = Utils.StrToInt(data.Value[1].getValueString());
                mGoodsType = Def.GoodsResType.ThreeWorld;
                break;
            case AwardType.explore_num:
                mCount = data.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.RelicExploreCount;
                break;
            case AwardType.cross_arena_money:
                mCount = data.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.Summit;
                break;
            case AwardType.active_rotate_party_point:
                mCount = data.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.ScoreCoin;
                break;
            case AwardType.active_happy_buy_point:
                mCount = data.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.BuyCoin;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 判断是否能合并
    /// </summary>
    /// <returns></returns>
    public bool CheckCanMerge(List<AwardData> list)
    {
        // Returns true as soon as any list entry has the same award kind and, for stone, prop and
        // hero, the same sid; other kinds match on kind alone. hero_exp and force_card never
        // match, so the merge methods always append such entries.
        for (int i = 0; i < list.Count; i++)
        {
            if (mAwardType == list[i].mAwardType)
            {
                //合并的唯一标识规则
                switch (mAwardType)
                {
                    case AwardType.stone:
                        if (m_stoneInfo.sid.Equals(list[i].m_stoneInfo.sid))
                        {
                            return true;
                        }
                        break;
                    case AwardType.prop:
                        if (mItemData.sid.Equals(list[i].mItemData.sid))
                        {
                            return true;
                        }
                        break;
                    case AwardType.hero:
                        if (m_heroModelInfo.sid.Equals(list[i].m_heroModelInfo.sid))
                        {
                            return true;
                        }
                        break;
                    case AwardType.hero_exp:
                    case AwardType.force_card:
                        break;
                    default:
                        return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// 进行数量的合并
    /// </summary>
    public void Merge(AwardData other)
    {
        // Adds other's count only when the kinds match and, for prop, stone and hero, the sids
        // match too; every other kind, hero_exp and force_card included, adds on kind alone. E.g.
        // prop a with count 3 merged with prop a count 2 becomes 5, while merging prop b leaves it
        // at 3.
        if (mAwardType == other.mAwardType)
        {
            switch (mAwardType)
            {

                case AwardType.prop:
                    if (mItemData.sid.Equals(other.mItemData.sid))
                    {
                        mCount += other.mCount;
                    }
                    break;
                case AwardType.stone:
                    if (m_stoneInfo.sid.Equals(other.m_stoneInfo.sid))
                    {
                        mCount += other.mCount;
                    }
                    break;
                case AwardType.hero:
                    if (m_heroModelInfo.sid.Equals(other.m_heroModelInfo.sid))
                    {
                        mCount += other.mCount;
                    }
                    break;
                default:
                    mCount += other.mCount;
                    break;
            }
        }
    }
    /// <summary>
    /// 合并奖励列表
    /// </summary>
    /// <param name="list"></param>
    public void MergeToList(ref List<AwardData> list)
    {

        //一条都没有直接添加
        if (list.Count <= 0)
        {
            // This object itself is stored, not a copy, so later merges into the list change this
            // object's mCount.
            list.Add(this);
            return;
        }
        List<AwardData> temp = new List<AwardData>();


        // When a match exists, every element is offered the merge and Merge skips those whose kind
        // or sid differ; for kinds matched on kind alone, each element of that kind gets the count
        // added.
        if (CheckCanMerge(list))
        {
            for (int m = 0; m < list.Count; m++)
            {
                list[m].Merge(this);
            }
            return;
        }
        else
        {
            temp.Add(this);
        }

        if (temp.Count > 0)
        {
            for (int i = 0; i < temp.Count; i++)
                list.Add(temp[i]);
        }

    }
    /// <summary>
    /// 合并奖励列表
    /// </summary>
    /// <param name="list"></param>
    /// <param name="awards"></param>
    public static void MergeListToLists(ref List<AwardData> list, List<AwardData> awards)
    {

        // Unlike MergeListToList, a non-matching award is appended at once, so later awards in the
        // same batch can merge into it: with list [prop b] and awards [prop a 1, prop a 2], the
        // result is [prop b, prop a 3], the first a object now holding 3.
        for (int j = 0; j < awards.Count; j++)
        {
            AwardData rewardData = awards[j];
            if (rewardData.CheckCanMerge(list))
            {
                for (int m = 0; m < list.Count; m++)
                {
                    list[m].Merge(rewardData);
                }
            }
            else
            {
                list.Add(rewardData);
            }
        }
    }
    /// <summary>
    /// 合并奖励列表
    /// </summary>
    /// <param name="list"></param>
    /// <param name="awards"></param>
    public static void MergeListToList(ref List<AwardData> list, List<AwardData> awards)
    {
        //一条都没有直接添加
        if (list.Count <= 0)
        {
            // An empty list takes every award as is, so duplicates inside awards are not merged
            // with each other here.
            for (int i = 0; i < awards.Count; i++)
            {
                list.Add(awards[i]);
            }
            return;
        }
        List<AwardData> temp = new List<AwardData>();
        // Non-matching awards are collected in temp and appended only after the loop, so they are
        // not merged with each other: list [prop b] with awards [prop a 1, prop a 2] ends as [prop
        // b, prop a 1, prop a 2].
        for (int j = 0; j < awards.Count; j++)
        {
            AwardData rewardData = awards[j];
            if (rewardData.CheckCanMerge(list))
            {
                for (int m = 0; m < list.Count; m++)
                {
                    // The list's matching entries are the objects changed; the incoming award is
                    // not added.
                    list[m].Merge(rewardData);
                }
            }
            else
            {
                temp.Add(rewardData);
            }
        }

        if (temp.Count > 0)
        {
            for (int i = 0; i < temp.Count; i++)
                list.Add(temp[i]);
        }
    }

    /// <summary>
    /// 检查当前角色是否资源充足
    /// </summary>
    public bool CheckEnough()
    {
        // Starts false, so an item missing from the bag or an unhandled goods type reports not
        // enough.
        bool isEnough = false;
        if (Def.GoodsResType.money == mGoodsType)
        {//成就系统：银两
            // Enough when the required amount is at most the current holding, e.g. mCount 500
            // passes with Gold 500 and fails with Gold 499.
            isEnough = mCount <= UserInfoModel.inst.Gold;
        }
        else if (Def.GoodsResType.rmb == mGoodsType)
        {//成就系统：元宝
            isEnough = mCount <= UserInfoModel.inst.RMB;
        }
        else if (Def.GoodsResType.starSoul == mGoodsType)
        {
            isEnough = mCount <= UserInfoModel.inst.StarSoul;
        }
        else if (Def.GoodsResType.item == mGoodsType)
        {
            // Item awards use the item sid, or the stone's itemId when there is no item data,
            // since stone awards also carry the item goods type.
            ItemData itemInBag = BagModel.inst.GetItemBySid(mItemData != null ? mItemData.sid : m_stoneInfo.itemId);
            if (itemInBag != null)
            {
                isEnough = mCount <= itemInBag.count;
            }
        }
        else
        {
            Log.error("资源检查时缺少此类型");
        }
        return isEnough;
    }

    /// <summary>
    /// 解析服务器发过来的数据
    /// </summary>
    public static List<AwardData> ParseServerAwards(ErlArray awards)
    {
        // Each element of awards must be an ErlArray or the cast throws; order is kept and no
        // merging happens.
        List<AwardData> result = new List<AwardData>();
        for (int i = 0; i < awards.Value.Length; i++)
        {
            ErlArray data = (ErlArray)awards.Value[i];
            result.Add(new AwardData(data));
        }
        return result;
    }
}
