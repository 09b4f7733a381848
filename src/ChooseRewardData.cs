/*
 * Describes one selectable reward as an award type, a goods type and a count, plus an item, hero
 * or card object when the reward is not a plain currency. The constructors fill these fields from
 * different sources: a currency kind and amount, an item sid, a hero sid and star, a role with
 * experience, or an array sent by the server. Marked and ChooseId carry the selection state.
 * CompareTo orders rewards by award type, then by sid.
 */
using System;
using UnityEngine;

public class ChooseRewardData
{
    public AwardType mAwardType;                                    //奖励类型

    public Def.GoodsResType mGoodsType;                             //产出物类型

    public long mCount;                                             //产出物数量


    public bool Marked;                                             //选中状态
    public string ChooseId;                                         //可选奖励id

    //------------ 单品奖励产出物 --------------
    public ItemData mItemData;                                      //物品单品
    public RoleData mRoleData;                                      //英雄
    public RoleEquipCard.CardData mCardData;                        //部件卡



    /// <summary>
    /// Leaves every field at its default.
    /// </summary>
    public ChooseRewardData()
    {

    }

    /// <summary>
    /// 货币奖励产出物
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="num">数量</param>
    public ChooseRewardData(Def.GoodsResType type, int num)
    {
        // Maps a currency kind to its award type. zhaohuan, DeamondSandCoin, Other,
        // ReinforcementCurrency, OrganizePower, EndlessTower, GolemOil and any kind not listed
        // leave mAwardType at the enum default.
        mGoodsType = type;
        mCount = num;
        switch (type)
        {
            case Def.GoodsResType.exp://异族体验型　经验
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
                break;
            case Def.GoodsResType.GalaxyCoin:
                mAwardType = AwardType.honor_medal;
                break;
            case Def.GoodsResType.rmb:
                mAwardType = AwardType.rmb;
                break;
            case Def.GoodsResType.money:
                mAwardType = AwardType.role_money;
                break;
            case Def.GoodsResType.coinArena:
                mAwardType = AwardType.arena_money;
                break;
            case Def.GoodsResType.coinAthena:
                mAwardType = AwardType.guard_money;
                break;
            case Def.GoodsResType.HonourWarCoin:
                mAwardType = AwardType.single_cross_money;
                break;
            case Def.GoodsResType.ThreeWorld:
                mAwardType = AwardType.single_cross_choice_fight_money;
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
                break;
            case Def.GoodsResType.zhaohuan:
                break;
            case Def.GoodsResType.AwardTimes:
                mAwardType = AwardType.multiple;
                break;
            case Def.GoodsResType.DeamondSandCoin:
                break;
            case Def.GoodsResType.Ticket:
                mAwardType = AwardType.securities;
                break;
            case Def.GoodsResType.Other:
                break;
            case Def.GoodsResType.ReinforcementCurrency:
                break;
            case Def.GoodsResType.OrganizePower:
                break;
            case Def.GoodsResType.EndlessTower:
                break;
            case Def.GoodsResType.GolemOil:
                break;
            case Def.GoodsResType.Activity_Ticket:
                mAwardType = AwardType.active_securities;
                break;
        }
    }

    /// <summary>
    /// 物品单品奖励产出物
    /// </summary>
    /// <param name="sid">id</param>
    public ChooseRewardData(string sid)
    {
        // Builds an item reward whose count is set to 0 in both mItemData and mCount.
        mAwardType = AwardType.prop;
        mGoodsType = Def.GoodsResType.item;

        mItemData = new ItemData(sid);
        mItemData.count = 0;
        mCount = mItemData.count;

        mGoodsType = Def.GoodsResType.item;
    }

    /// <summary>
    /// 物品单品奖励产出物
    /// </summary>
    /// <param name="sid">id</param>
    /// <param name="num">数量</param>
    public ChooseRewardData(string sid, int num, AwardType type = AwardType.prop)
    {
        // type defaults to prop but can name another award; the goods type is item either way, and
        // mCount copies the item count.
        mAwardType = type;
        mGoodsType = Def.GoodsResType.item;

        mItemData = new ItemData(sid);
        mItemData.count = num;
        mCount = mItemData.count;

        mGoodsType = Def.GoodsResType.item;
    }

    /// <summary>
    /// 英雄为奖励产出物
    /// </summary>
    /// <param name="sid">id</param>
    /// <param name="star">星级</param>
    public ChooseRewardData(string sid, int star, int count)
    {
        // The RoleData comes from the RoleConfig for sid; a star of 0 or less keeps the star the
        // new RoleData starts with.
        mAwardType = AwardType.hero;
        mGoodsType = Def.GoodsResType.role;

        mRoleData = new RoleData(GameConfig.get<RoleConfig>(sid));
        if (star > 0) mRoleData.Star = star;
        mCount = count;
    }

    public ChooseRewardData(RoleData role, int exp)
    {
        // mCount holds the experience amount for an existing role object.
        mRoleData = role;
        mCount = exp;
        mGoodsType = Def.GoodsResType.None;
        mAwardType = AwardType.hero_exp;
    }
    public ChooseRewardData(RoleConfig cfg, int exp)
    {
        // Takes the player's role for cfg.Sid from BagModel instead of creating a new RoleData.
        mRoleData = BagModel.inst.GetRoleDataBySid(cfg.Sid);
        mCount = exp;
        mGoodsType = Def.GoodsResType.None;
        mAwardType = AwardType.hero_exp;
    }

    /// <summary>
    /// 通过上线发送的数据，转换成货币奖励
    /// </summary>
    /// <param name="serverData">服务器数据</param>
    public ChooseRewardData(ErlArray serverData)
    {
        // With fewer than two elements, every field stays at its default.
        if (serverData == null || serverData.Value.Length < 2)
        {
            return;
        }

        // Element 0 must be the exact name of an AwardType member, or Enum.Parse throws; the local
        // variable with the same name shadows the field, so the field is set through this.
        string strReward = serverData.Value[0].getValueString();
        AwardType mAwardType = (AwardType)Enum.Parse(typeof(AwardType), strReward);
        this.mAwardType = mAwardType;
        // Any parsed type without a case here keeps mCount at 0 and the goods type at its default.
        switch (this.mAwardType)
        {
            // For plain currencies, element 1 holds the amount: role_money followed by 500 gives
            // mCount 500 and goods type money.
            case AwardType.role_exp:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.exp;
                break;
            case AwardType.role_vipexp:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.vipExp;
                break;
            case AwardType.role_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.money;
                break;
            case AwardType.hero_exp:
                // hero_exp reads three elements: element 1 is the role sid and element 2 the
                // amount.
                RoleConfig rc = Config.get<RoleConfig>(serverData.Value[1].getValueString());
                mRoleData = new RoleData(rc);
                mCount = serverData.Value[2].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.None;
                break;
            case AwardType.arena_some_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.CoinArenaMore;
                break;
            case AwardType.rmb:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.rmb;
                break;
            case AwardType.guard_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.coinAthena;
                break;
            // guard_star sets an amount but goods type None.
            case AwardType.guard_star:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.None;
                break;
            case AwardType.arena_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.coinArena;
                break;
            case AwardType.army_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.coinSociaty;
                break;
            case AwardType.nebula:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.starSoul;
                break;
			case AwardType.securities:
				mCount = serverData.Value[1].getValueString().ToInt();
				mGoodsType = Def.GoodsResType.Ticket;
				break;
            case AwardType.active_securities:
				mCount = serverData.Value[1].getValueString().ToInt();
				mGoodsType = Def.GoodsResType.Activity_Ticket;
				break;
            case AwardType.multiple:
				mCount = serverData.Value[1].getValueString().ToInt();
				mGoodsType = Def.GoodsResType.AwardTimes;
				break;
            case AwardType.honor_medal:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.GalaxyCoin;
                break;
            case AwardType.single_cross_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.HonourWarCoin;
                break;
            case AwardType.single_cross_choice_fight_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.ThreeWorld;
                break;
            case AwardType.prop:
                // prop reads a nested array at element 1 that holds the item sid and its count.
                ErlArray erl = serverData.Value[1] as ErlArray;
                mItemData = new ItemData(erl.Value[0].getValueString());
                mItemData.count = erl.Value[1].getValueString().ToInt();
                mCount = mItemData.count;
                mGoodsType = Def.GoodsResType.item;
                break;
            case AwardType.force_card:
                ErlArray cardArr = serverData.Value[1] as ErlArray;
                // force_card reads a nested array: its first entry is passed as both of the first
                // two CardData arguments, its second as the fourth, and its third becomes mCount.
                mCardData = new RoleEquipCard.CardData(cardArr.Value[0].getValueString(), cardArr.Value[0].getValueString(), 0, cardArr.Value[1].getValueString().ToInt()); 
                mCount = cardArr.Value[2].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.ForceCard;
                break;
            case AwardType.stone:
                // stone reads the item sid and count from elements 2 and 3 of the outer array, not
                // from a nested one.
                mItemData = new ItemData(serverData.Value[2].getValueString());
                mItemData.count = serverData.Value[3].getValueString().ToInt();
                mCount = mItemData.count;
                mGoodsType = Def.GoodsResType.item;
                break;
            case AwardType.hero:
                // The nested hero array is either sid and count, or sid, star and count. A triple
                // of sid, 5, 2 gives star 5 and mCount 2; a pair of sid, 3 gives mCount 3 and the
                // config's originalStar.
                ErlArray heroArr = serverData.Value[1] as ErlArray;
                string sid = heroArr.Value[0].getValueString();
                mRoleData = new RoleData(GameConfig.get<RoleConfig>(sid));

                int star = 0;
                if (heroArr.Value.Length == 2)
                {
                    mCount = heroArr.Value[1].getValueString().ToInt();
                }

                if (heroArr.Value.Length > 2)
                {
                    star = heroArr.Value[1].getValueString().ToInt();
                    mCount = heroArr.Value[2].getValueString().ToInt();
                }

                if (star > 0) mRoleData.Star = star;
                else mRoleData.Star = mRoleData.baseData.originalStar;
                mGoodsType = Def.GoodsResType.role;
                break;
            case AwardType.yarn_dice://添加骰子
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.YarnDice;
                break;
            case AwardType.single_cross_pvp_money:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.GalaxyRTPVP;
                break;
            case AwardType.active_rotate_party_point:
                mCount = serverData.Value[1].getValueString().ToInt();
                mGoodsType = Def.GoodsResType.ScoreCoin;
                break;
        }
    }
    /// <summary>
    /// Compares first by the numeric value of the award type, then by sid for equal types. It takes
    /// an AwardData and reads the other side's hero sid from m_heroModelInfo.
    /// </summary>
    public int CompareTo(AwardData other)
    {
        int result = 0;
        if (mAwardType == other.mAwardType)
        {
            switch (mAwardType)
            {
                // Same-type currencies and experience compare equal, as does any same type not
                // listed here.
                case AwardType.role_exp:
                case AwardType.role_vipexp:
                case AwardType.role_money:
                case AwardType.hero_exp:
                case AwardType.rmb:
                case AwardType.arena_money:
                case AwardType.guard_star:
                case AwardType.guard_money:
                case AwardType.nebula:
                case AwardType.multiple:
                case AwardType.active_securities:
                case AwardType.arena_some_money:
                case AwardType.honor_medal:
                case AwardType.army_money:
                case AwardType.single_cross_money:
                case AwardType.securities:
                case AwardType.yarn_dice:
                case AwardType.single_cross_pvp_money:
                    result = 0;
                    break;
                case AwardType.prop:
                case AwardType.stone:
                    // Equal sid strings give 0; otherwise the sids are compared as numbers, so
                    // 1002 against 1010 gives -1.
                    if (mItemData.sid == other.mItemData.sid)
                        result = 0;
                    else if (mItemData.sid.ToLong() > other.mItemData.sid.ToLong())
                        result = 1;
                    else
                        result = -1;
                    break;
                case AwardType.hero:
                    // Heroes compare this role's Sid with the other's m_heroModelInfo.sid the same
                    // way.
                    if (mRoleData.Sid == other.m_heroModelInfo.sid)
                        result = 0;
                    else if (mRoleData.Sid.ToLong() > other.m_heroModelInfo.sid.ToLong())
                        result = 1;
                    else
                        result = -1;
                    break;
            }
        }
        else
        {
            // Different types never return 0; the larger enum value sorts after.
            if ((int)mAwardType > (int)other.mAwardType)
            {
                result = 1;
            }
            else
            {
                result = -1;
            }
        }
        return result;
    }
}
