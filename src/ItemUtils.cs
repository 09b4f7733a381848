/*
 * Turns award and cost rows into AwardData, then renders them into CommonItem widgets, applies
 * them to the local player models, subtracts them, or checks whether the player can afford them.
 * Rows arrive as int[] or string[] shaped [type, id, count, optional extra], or as Erlang arrays,
 * and Convert and SetAward turn them into AwardData. The row's type code is read as a
 * GoodsResType, but every later switch dispatches on AwardData.mAwardType, an AwardType. The state
 * these methods share is the singleton models (UserInfoModel.inst, BagModel.inst,
 * RoleEquipCardModel.Inst, RelicModel.Inst, ActivityModel.inst), which they change directly; only
 * BuyTicekt issues a network request itself.
 */
using System;
using System.Collections.Generic;
using static Def;
using UnityEngine;
using Lorbebex;

/// <summary>
/// Static so that the LoadAwardItem overloads can be extension methods on CommonItem, called as
/// itemScript.LoadAwardItem(...); the LoadCircleAwardItem and LoadConsumeItem overloads are
/// ordinary static methods.
/// </summary>
public static class ItemUtils
{
    public static void LoadAwardItem(this CommonItem itemScript, int[] award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
    {	
		// The int[] row goes through Convert, which reads entries 0 to 2, so the array needs at
		// least three entries.
		LoadAwardItem(itemScript, Convert(award), coninfo, loadCall);
		
    }
	

	public static void LoadAwardItem(this CommonItem itemScript, object[] award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
    {
		// Convert tests the runtime type for int[] or string[] only, so this overload works when
		// the object[] reference actually points at a string[] (array covariance); any other array
		// makes Convert return null, and the AwardData overload then dereferences it.
		LoadAwardItem(itemScript, Convert(award), coninfo, loadCall);		
	}
	
	/// <summary>
	/// Chooses the widget kind from the award type: currency-like awards become RESOURCE with a
	/// CommonResourceInfo carrying the raw mCount, stone and prop become ITEM, force_card becomes
	/// CARD and hero becomes ROLE, both of the last two with the star shown.
	/// </summary>
	public static void LoadAwardItem(this CommonItem itemScript, AwardData award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
	{
		GoodsResType type = GoodsResType.None;
		// Stored before the switch, so coninfo carries the award even when the type has no case
		// and nothing is rendered; LoadCircleAwardItem does not set this field.
		coninfo.C_Award = award;
		switch (award.mAwardType)
		{
		case AwardType.add_pve :
			type = GoodsResType.pvePoint;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.role_money :
			type = GoodsResType.money;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		// Three award types all render as the single rmb resource, so a cash and a given amount
		// look the same on the widget.
		case AwardType.rmb : case AwardType.cash_rmb: case AwardType.give_rmb:
			type = GoodsResType.rmb;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.role_exp :
			type = GoodsResType.exp;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;		
		case AwardType.role_vipexp :
			type = GoodsResType.vipExp;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;

        case AwardType.active_securities:
            type = GoodsResType.Activity_Ticket;
            itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
            break;
        case AwardType.securities :
			type = GoodsResType.Ticket;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.arena_money:
			type = GoodsResType.coinArena;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.guard_money :
			type = GoodsResType.coinAthena;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.arena_some_money:
			type = GoodsResType.CoinArenaMore;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_money:
			type = GoodsResType.HonourWarCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.cross_team_fight_money:
			type = GoodsResType.TeamServerWar;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_pvp_money:
			type = GoodsResType.GalaxyRTPVP;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_choice_fight_money:
			type = GoodsResType.ThreeWorld;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.army_money:
			type = GoodsResType.coinSociaty;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.honor_medal :
			type = GoodsResType.GalaxyCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.nebula :
			type = GoodsResType.starSoul;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.multiple :
			type = GoodsResType.AwardTimes;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.stone :
			type = GoodsResType.item;
			// Stone and prop rewards pass the item's baseData and the count cast to int; the stone
			// uses m_stoneInfo while prop uses mItemData.
			itemScript.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.m_stoneInfo.baseData, (int)award.mCount, coninfo), loadCall);
			break;
		case AwardType.prop :
			type = GoodsResType.item;
			itemScript.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, (int)award.mCount, coninfo), loadCall);
			break;
		case AwardType.force_card :
			type = GoodsResType.ForceCard;
			// The card widget is built from the card's DB entry, shows the card's own Star value
			// and also carries the full card data in R_CardData.
			itemScript.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(award.mCardData.DB, coninfo){R_showStar=true, R_StarNum = award.mCardData.Star, R_CardData = award.mCardData}, loadCall);
			break;
		case AwardType.hero :
			type = GoodsResType.role;
			itemScript.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData, coninfo){R_showStar=true, R_StarNum = award.m_heroModelInfo.star}, loadCall);
			break;

			case AwardType.yarn_dice :
			type = GoodsResType.YarnDice;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
			case AwardType.battle_money :
			type = GoodsResType.Relic;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
			case AwardType.explore_num :
			type = GoodsResType.RelicExploreCount;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
			case AwardType.cross_arena_money :
			type = GoodsResType.Summit;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		// Any award type without a case, for example hero_exp, leaves itemScript untouched, and
		// loadCall is not passed on, so it is not called from here.
		default:
			break;
		}
	}
	//********************************End********************************
	
	//********************************AddAward********************************
	public static void AddAwards(int[][] awards)
	{
		// Each row is converted in order and the result goes to the List overload; a null outer
		// array throws on Length, unlike the List overload, which returns early on null.
		List<AwardData> ads = new List<AwardData>();
		for(int i = 0;i<awards.Length;++i)
		{
			
			ads.Add(Convert(awards[i]));
		}
		AddAwards(ads);
	}
	
	public static void AddAwards(object[][] awards)
	{
		List<AwardData> ads = new List<AwardData>();
		for(int i = 0;i<awards.Length;++i)
		{
			
			ads.Add(Convert(awards[i]));
		}
		AddAwards(ads);
	}
	
	/// <summary>
	/// excuteSetTypes lists the GoodsResType values that are to be overwritten with the award's
	/// count rather than increased by it; null means everything is added.
	/// </summary>
	public static void AddAwards(List<AwardData> awards,List<GoodsResType> excuteSetTypes = null)
	{
        if (awards == null)
            return;
		for(int i=0;i<awards.Count;++i)
		{
			AwardData award = awards[i];
			// Awards are applied one by one in list order, so a list holding the same currency
			// twice with that currency in excuteSetTypes ends at the later count.
			AddAward(award,excuteSetTypes);
		}
	}

    public static void AddAward(AwardData award,List<GoodsResType> excuteSetTypes = null)
	{
		// Award types with no case here (securities, active_securities, add_pve, multiple,
		// yarn_dice and others) fall through the switch with no effect on any model.
		switch (award.mAwardType)
		{
		case AwardType.role_exp :
                // Example: with excuteSetTypes containing exp and mCount 300, the experience value
                // is set to 300 through SetMoneyByType; without it, AddExp(300, true) is called
                // instead.
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.exp))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.exp, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddExp(award.mCount,true);
                }
				break;
		case AwardType.role_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.money))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.money, award.mCount);
                }else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.money, award.mCount);
                }
				break;
		case AwardType.rmb : case AwardType.cash_rmb: case AwardType.give_rmb:
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.rmb))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.rmb, award.mCount);
                }else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.rmb, award.mCount);
                }
				break;
		case AwardType.prop :
                // A prop is added by mItemData.sid, while a stone is added by m_stoneInfo.itemId;
                // ConsumeAward removes stones by m_stoneInfo.sid.
                BagModel.inst.AddItem(award.mItemData.sid, (int)award.mCount);
				break;
		case AwardType.stone :
                BagModel.inst.AddItem(award.m_stoneInfo.itemId, (int)award.mCount);				
				break;
		case AwardType.hero :
			// The hero is added by its sid together with the star carried in the award.
			BagModel.inst.AddRoleBySid(award.m_heroModelInfo.sid, award.m_heroModelInfo.star);
			break;
		case AwardType.force_card :
                // The card is added only while CardList holds fewer than 2500 cards; at 2500 or
                // more the award is dropped with no event or message from this method.
                if (RoleEquipCardModel.Inst.CardList.Count < 2500) RoleEquipCardModel.Inst.AddCard(award.mCardData);
			break;
		case AwardType.army_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.coinSociaty))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.coinSociaty, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.coinSociaty, award.mCount);
                } 
			break;
		case AwardType.arena_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.coinArena))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.coinArena, award.mCount);
                }
                else
                {
			        UserInfoModel.inst.AddMoneyByType(GoodsResType.coinArena, award.mCount);
                }
			break;
		case AwardType.single_cross_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.HonourWarCoin))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.HonourWarCoin, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.HonourWarCoin, award.mCount);
                }
			break;
		case AwardType.cross_team_fight_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.TeamServerWar))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.TeamServerWar, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.TeamServerWar, award.mCount);
                }
			break;
		case AwardType.arena_some_money:
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.CoinArenaMore))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.CoinArenaMore, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.CoinArenaMore, award.mCount);
                }
			break;
		case AwardType.nebula :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.starSoul))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.starSoul, award.mCount);
                }
                else
                {
			        UserInfoModel.inst.AddMoneyByType(GoodsResType.starSoul, award.mCount);
                }
			break;
		case AwardType.guard_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.coinAthena))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.coinAthena, award.mCount);
                }
                else
                {
			        UserInfoModel.inst.AddMoneyByType(GoodsResType.coinAthena, award.mCount);
                }
			break;
		case AwardType.role_vipexp :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.vipExp))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.vipExp, award.mCount);
                }
                else
                {
			        // VIP experience goes through AddVipExp with the count cast to int and false
			        // as the second argument, while role_exp above passes true to AddExp.
			        UserInfoModel.inst.AddVipExp((int)award.mCount, false);
                }
			break;
		case AwardType.honor_medal :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.GalaxyCoin))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.GalaxyCoin, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.GalaxyCoin, award.mCount);
                }
				break;
		case AwardType.single_cross_pvp_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.GalaxyRTPVP))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.GalaxyRTPVP, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.GalaxyRTPVP, award.mCount);
                }
			break;
		case AwardType.single_cross_choice_fight_money :
                if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.ThreeWorld))
                {
                    UserInfoModel.inst.SetMoneyByType(GoodsResType.ThreeWorld, award.mCount);
                }
                else
                {
                    UserInfoModel.inst.AddMoneyByType(GoodsResType.ThreeWorld, award.mCount);
                }
			break;
		case AwardType.hero_exp:
			// Hero experience goes to an owned role found by m_heroExpInfo.id; if the bag has no
			// such role the award is ignored.
			RoleData rd = BagModel.inst.GetRoleDataBySid(award.m_heroExpInfo.id);
			if (null != rd) {
				rd.Exp += award.mCount;
			}
			break;
		case AwardType.battle_money :
        {
            if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.Relic))
            {
                UserInfoModel.inst.SetMoneyByType(GoodsResType.Relic, award.mCount);
            }
            else
            {
                UserInfoModel.inst.AddMoneyByType(GoodsResType.Relic, award.mCount);
            }
        }
			break;
			case AwardType.explore_num:
				// This case lowers CurExploreCount by the count instead of raising it, then
				// dispatches RelicExploreUpdate so that listeners can refresh.
				RelicModel.Inst.CurExploreCount -= (int)award.mCount;
				GlobalEvent.dispatch(eEventName.RelicExploreUpdate);
				break;
			case AwardType.cross_arena_money:
        {
            if (excuteSetTypes != null && excuteSetTypes.Contains(GoodsResType.Summit))
            {
                UserInfoModel.inst.SetMoneyByType(GoodsResType.Summit, award.mCount);
            }
            else
            {
                UserInfoModel.inst.AddMoneyByType(GoodsResType.Summit, award.mCount);
            }
        }
			break;
		}
	}
	//********************************End********************************
	
	//********************************ConsumeAward********************************
	public static void ConsumeAwards(ErlArray sData)
	{
		// Each element of the Erlang array must itself be an ErlArray; the cast throws otherwise.
		// Each one is wrapped in AwardData and consumed in order.
		for(int i=0;i<sData.Value.Length;++i)
			ConsumeAward(new AwardData((ErlArray)sData.Value[i]));
	}
	
	public static void ConsumeAwards(int[][] awards)
	{
        // Unlike the List and array overloads below, the int[][] and string[][] overloads return
        // early on null.
        if (awards == null) return;
        List<AwardData> ads = ConvertToList(awards);
		ConsumeAwards(ads);
	}
	
	public static void ConsumeAwards(string[][] awards)
	{	
		if(awards == null) return;
		List<AwardData> ads = ConvertToList(awards);
		ConsumeAwards(ads);
	}
	
	public static void ConsumeAwards(List<AwardData> awards)
	{	
		for(int i=0;i<awards.Count;++i)
		{
			ConsumeAward(awards[i]);
		}
	}
	
	public static void ConsumeAwards(AwardData[] awards)
	{	
		for(int i=0;i<awards.Length;++i)
		{
			ConsumeAward(awards[i]);
		}
	}
	
	public static void ConsumeAward(AwardData award)
	{
		// Always subtracts; there is no set-instead-of-add list here. Currencies go through
		// UseMoneyByType with the count cast to int.
		switch (award.mAwardType)
		{
			case AwardType.securities :
				// Tickets are taken from ActivityModel.inst.myTicket rather than from
				// UserInfoModel.
				ActivityModel.inst.myTicket -= award.mCount;
				break;
			case AwardType.role_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.money, (int)award.mCount);
				break;
			case AwardType.rmb : case AwardType.cash_rmb: case AwardType.give_rmb:
				UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, (int)award.mCount);
				break;
			case AwardType.prop :
				BagModel.inst.RemoveItem(award.mItemData.sid, (int)award.mCount);
			break;
			case AwardType.stone :
				// Stones are removed by m_stoneInfo.sid, a different field from the
				// m_stoneInfo.itemId that AddAward uses.
				BagModel.inst.RemoveItem(award.m_stoneInfo.sid, (int)award.mCount);
				break;
			case AwardType.army_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.coinSociaty, (int)award.mCount);
				break;
			case AwardType.arena_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.coinArena, (int)award.mCount);
				break;
			case AwardType.arena_some_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.CoinArenaMore, (int)award.mCount);
				break;		
			case AwardType.nebula :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.starSoul, (int)award.mCount);
				break;
			case AwardType.guard_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.coinAthena, (int)award.mCount);
				break;
			case AwardType.honor_medal :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.GalaxyCoin, (int)award.mCount);
				break;
			case AwardType.single_cross_pvp_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.GalaxyRTPVP, (int)award.mCount);
				break;
			case AwardType.single_cross_choice_fight_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.ThreeWorld, (int)award.mCount);
				break;
			case AwardType.battle_money :
				UserInfoModel.inst.UseMoneyByType(GoodsResType.Relic, (int)award.mCount);
				break;
			// Types such as role_exp, hero, force_card, single_cross_money, cross_team_fight_money
			// and cross_arena_money reach here and leave every model unchanged.
			default:
				break;
		}
	}
		
	//********************************End********************************
	//*****************************LoadCircleAwardItem*******************************
	public static void LoadCircleAwardItem(CommonItem itemScript, object[] award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
    {	
		LoadCircleAwardItem(itemScript, Convert(award), coninfo, loadCall);
	}
	
	public static void LoadCircleAwardItem(CommonItem itemScript, int[] award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
    {	
		LoadCircleAwardItem(itemScript, Convert(award), coninfo, loadCall);		
    }
	
	/// <summary>
	/// Same mapping as LoadAwardItem but with the circular widget kinds RESOURCECIRCLE, ITEMCIRCLE
	/// and ROLECIRCLE. It does not set coninfo.C_Award, and add_pve, multiple, yarn_dice,
	/// explore_num and cross_arena_money have no case, so they render nothing.
	/// </summary>
	public static void LoadCircleAwardItem(CommonItem itemScript, AwardData award, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall = null)
	{
		GoodsResType type = GoodsResType.None;
		switch (award.mAwardType)
		{
		case AwardType.role_money :
			type = GoodsResType.money;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.rmb : case AwardType.cash_rmb: case AwardType.give_rmb:
			type = GoodsResType.rmb;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.role_exp :
			type = GoodsResType.exp;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;		
		case AwardType.role_vipexp :
			type = GoodsResType.vipExp;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
        case AwardType.active_securities:
            type = GoodsResType.Activity_Ticket;
            itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
            break;
        case AwardType.securities :
			type = GoodsResType.Ticket;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.arena_money :
			type = GoodsResType.coinArena;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.guard_money :
			type = GoodsResType.coinAthena;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.arena_some_money :
        	type = GoodsResType.CoinArenaMore;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_money:
			type = GoodsResType.HonourWarCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.cross_team_fight_money:
			type = GoodsResType.TeamServerWar;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_choice_fight_money :
			type = GoodsResType.ThreeWorld;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.single_cross_pvp_money :
			type = GoodsResType.GalaxyRTPVP;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.army_money :
			type = GoodsResType.coinSociaty;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.honor_medal :
			type = GoodsResType.GalaxyCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.nebula :
			type = GoodsResType.starSoul;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		case AwardType.stone :
			type = GoodsResType.item;
        	ItemData itemData1 = BagModel.inst.GetItemBySid(award.m_stoneInfo.sid);
			itemScript.InitCommonItem(CommonItemType.ITEMCIRCLE, new CommonItemInfo(award.m_stoneInfo.baseData, (int)award.mCount, coninfo), loadCall);
			break;
		case AwardType.prop :
			type = GoodsResType.item;
        	ItemData itemData2 = BagModel.inst.GetItemBySid(award.mItemData.sid);
			itemScript.InitCommonItem(CommonItemType.ITEMCIRCLE, new CommonItemInfo(award.mItemData.baseData, (int)award.mCount, coninfo), loadCall);
			break;
		case AwardType.hero :
			type = GoodsResType.role;
			itemScript.InitCommonItem(CommonItemType.ROLECIRCLE, new CommonRoleInfo(award.m_heroModelInfo.baseData, coninfo){R_showStar=true, R_StarNum = award.m_heroModelInfo.star}, loadCall);            
			break;
		case AwardType.force_card :
			type = GoodsResType.ForceCard;
			// Cards keep the plain CARD kind here; there is no circular card variant in this
			// switch.
			itemScript.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(award.mCardData.DB, coninfo){R_showStar=true, R_StarNum = award.mCardData.Star, R_CardData = award.mCardData}, loadCall);
			break;
		case AwardType.battle_money :
			type = GoodsResType.Relic;
			itemScript.InitCommonItem(CommonItemType.RESOURCECIRCLE, new CommonResourceInfo(coninfo, type, award.mCount), loadCall);
			break;
		default:
			break;
		}
	}
	//*******************************LoadCircleAwardItem end*******************************
	
	//*****************************LoadConsumeItem**********************************
	public static void LoadConsumeItem(CommonItem itemScript ,object[] consume, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall)
	{
		LoadConsumeItem(itemScript, Convert(consume), coninfo, loadCall);
	}
	
	public static void LoadConsumeItem(CommonItem itemScript, int[] consume, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall)
	{
		LoadConsumeItem(itemScript, Convert(consume), coninfo, loadCall);
	}
		
	/// <summary>
	/// Renders a cost rather than a reward: most resource cases attach Re_Percent_Num, an
	/// owned/needed label built by GetNumLabel from the matching UserInfoModel balance, and item
	/// cases attach I_Percent_Num from the bag count.
	/// </summary>
	public static void LoadConsumeItem(CommonItem itemScript, AwardData consume, GeneralCommonInfo coninfo, CallBack<GameObject,CommonInfo> loadCall)
	{
		GoodsResType type = GoodsResType.None;
		switch (consume.mAwardType)
		{
		case AwardType.role_money :
			type = GoodsResType.money;
			// Example: a cost of 500 money with Gold at 1200 gets a label built by
			// GetNumLabel(500, 1200), colored with the tag used when the owned amount covers the
			// need.
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount)
			{
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.Gold)				
			} , loadCall);
			break;
		case AwardType.rmb : case AwardType.cash_rmb: case AwardType.give_rmb:
			type = GoodsResType.rmb;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount) 
			{
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.RMB)				
			}, loadCall);
			break;
		case AwardType.role_exp :
			type = GoodsResType.exp;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount) 
			{
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.Exp)				
			}, loadCall);
			break;		
		case AwardType.role_vipexp :
			type = GoodsResType.vipExp;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount) 
			{
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.VipExp)				
			}, loadCall);
			break;
        // These two ticket cases only set the local type and never call InitCommonItem, so this
        // method renders nothing for them and loadCall is not passed on.
        case AwardType.active_securities:
            type = GoodsResType.Activity_Ticket;
            break;
        case AwardType.securities :
			type = GoodsResType.Ticket;
			break;
		case AwardType.arena_money :
			type = GoodsResType.coinArena;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount) 
			{
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.CoinArena)				
			}, loadCall);
			break;
		case AwardType.guard_money :
			type = GoodsResType.coinAthena;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.CoinAthena)
			}, loadCall);
			break;
		case AwardType.arena_some_money :
			type = GoodsResType.CoinArenaMore;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.CoinArenaMore)
			}, loadCall);
			break;
		// single_cross_money and single_cross_choice_fight_money render the count without an
		// owned/needed label.
		case AwardType.single_cross_money :
			type = GoodsResType.HonourWarCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount), loadCall);
			break;
		case AwardType.single_cross_choice_fight_money :
			type = GoodsResType.ThreeWorld;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount), loadCall);
			break;
		case AwardType.single_cross_pvp_money :
			type = GoodsResType.GalaxyRTPVP;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.GalaxyRTPVPCoin)
			}, loadCall);
			break;
		case AwardType.army_money :
			type = GoodsResType.coinSociaty;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.CoinSociaty)
			}, loadCall);
			break;
		case AwardType.honor_medal :
			type = GoodsResType.GalaxyCoin;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.GalaxyCoin)
			}, loadCall);
			break;
		case AwardType.battle_money :
			type = GoodsResType.Relic;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.RelicMoney)
			}, loadCall);
			break;
		case AwardType.nebula :
			type = GoodsResType.starSoul;
			itemScript.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(coninfo, type, consume.mCount){
				Re_Percent_Num = GetNumLabel(consume.mCount, UserInfoModel.inst.StarSoul)
			}, loadCall);
			break;
		case AwardType.stone :
			type = GoodsResType.item;
			// If the bag holds no stone with this sid, the owned side of the label is 0; the
			// needed side comes from m_stoneInfo.count, not from consume.mCount.
			ItemData itemData1 = BagModel.inst.GetItemBySid(consume.m_stoneInfo.sid);
			itemScript.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(consume.m_stoneInfo.baseData, (int)consume.mCount, coninfo)
			{
				I_Percent_Num = (GetNumLabel(consume.m_stoneInfo.count, itemData1 != null?itemData1.count : 0))	
			}, loadCall);
			break;
		case AwardType.prop :
			type = GoodsResType.item;
			// Same as the stone case: the owned count is taken from the bag, or 0 when missing,
			// and the needed count from mItemData.count.
			ItemData itemData2 = BagModel.inst.GetItemBySid(consume.mItemData.sid);
			itemScript.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(consume.mItemData.baseData, (int)consume.mCount, coninfo)
			{
				I_Percent_Num = GetNumLabel(consume.mItemData.count, itemData2 != null?itemData2.count : 0)	
			}, loadCall);
			break;
		case AwardType.hero :
			type = GoodsResType.role;
			itemScript.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(consume.m_heroModelInfo.baseData, coninfo){
				R_showStar=true, R_StarNum = consume.m_heroModelInfo.star
			}, loadCall);
			break;
		case AwardType.force_card :
			type = GoodsResType.ForceCard;
			itemScript.InitCommonItem(CommonItemType.CARD, new CommonCardInfo(consume.mCardData.DB, coninfo){
				R_showStar=true, R_StarNum = consume.mCardData.Star, R_CardData = consume.mCardData
			}, loadCall);
			break;
		default:
			break;
		}
	}
	//********************************************end*************************************
	
	public static string GetNumLabel(object consume, long ownVal)
	{
			// The needed amount arrives as object and is parsed from its string form, so it must
			// print as a whole number or long.Parse throws. Both numbers are shortened by
			// Utils.UnitChange with argument 4.
			long need = long.Parse(consume.ToString());
			string ownStr = Utils.UnitChange(ownVal, 4);
			string needStr = Utils.UnitChange(need, 4);
			// A need of 0 shows only the owned amount. Otherwise the result is the owned amount
			// wrapped in one of two color tags, closed by "[-]/" and followed by the needed
			// amount; the first tag is used when owned is at least needed.
			if(need == 0)
				return ownStr;
			else
				return (ownVal >= need?"[38C03E]" + ownStr + "[-]/": "[DE3514]" + ownStr + "[-]/") + needStr;			
	}
	
	/// <summary>
	/// Only string[][] and int[][] are recognised; any other argument, including null, yields an
	/// empty list rather than an exception.
	/// </summary>
	public static List<AwardData> ConvertToList(object args)
	{
		List<AwardData> result = new List<AwardData>();
		if(args is string[][])
		{
			string[][] awards = args as string[][];
			for(int i=0;i<awards.Length;++i)
			{
				result.Add(Convert(awards[i]));
			}
		}else if(args is int[][])
		{
			int[][] awards = args as int[][];
			for(int i=0;i<awards.Length;++i)
			{
				result.Add(Convert(awards[i]));
			}
		}
		return result;
	}
	
	/// <summary>
	/// Returns null for anything that is neither int[] nor string[]. Entry 0 is the GoodsResType
	/// code, entry 1 the id and entry 2 the count or value, all passed on as strings.
	/// </summary>
	public static AwardData Convert(object args)
	{
        AwardData data=null;
		if(args is int[])
		{
			int[] award = args as int[];
			int type = Utils.StrToInt(award[0].ToString());
			string id = award[1].ToString();
			string val = award[2].ToString();			
            // For a row longer than three entries, the whole row goes to SetAward as others[0]; an
            // int[] cannot convert to object[], so the params array wraps it as a single element.
            if (award.Length > 3)
                data = SetAward(type, id, val, award);
            else
                data = SetAward(type, id, val);
		}else if(args is string[])
		{
			string[] award = args as string[];
			int type = Utils.StrToInt(award[0]);
			string id = award[1];
			string val = award[2];				
			// The cast to object is needed because a string[] would otherwise be taken as the
			// params array itself through array covariance, making others[0] the type string
			// rather than the row.
			if(award.Length > 3)
                data = SetAward(type, id, val, (object)award);
            else
                data = SetAward(type, id, val);			
		}
        return data;
	}

	public static bool CheckEnough(int[] args)
	{	
		// Only the first three entries are read (type, id, count); a shorter row throws
		// IndexOutOfRangeException.
		return CheckOneItemEnough(args[0], args[1], args[2]);
	}
	
	public static bool CheckEnough(string[] args)
	{
		return CheckOneItemEnough(args[0].ToInt(), args[1].ToInt(), args[2].ToInt());
	}
	
	public static bool CheckEnough(int[][] args)
	{
		// Stops at the first row that falls short; an empty array returns true.
		for(int i=0;i<args.Length;++i)
			if(!CheckEnough(args[i])) return false;
		return true;
	}
	
	public static bool CheckEnough(string[][] args)
	{
		for(int i=0;i<args.Length;++i)
			if(!CheckEnough(args[i])) return false;
		return true;
	}
	
	/// <summary>
	/// The type code is read as a GoodsResType; the twelve currency types compare the balance from
	/// GetMoneyByType with count, and item compares the bag count for the id.
	/// </summary>
	private static bool CheckOneItemEnough(int _type, int id, int count)
	{
		GoodsResType type = (GoodsResType)_type;
		switch (type)
		{
			case GoodsResType.money :
			case GoodsResType.rmb :
			case GoodsResType.coinSociaty :
			case GoodsResType.coinArena :
			case GoodsResType.coinAthena :
			case GoodsResType.starSoul :
			case GoodsResType.CoinArenaMore :
			case GoodsResType.GalaxyCoin :		
			case GoodsResType.HonourWarCoin :	
			case GoodsResType.GalaxyRTPVP :	
			case GoodsResType.ThreeWorld :
			case GoodsResType.TeamServerWar:
				return UserInfoModel.inst.GetMoneyByType(type) >= count;
			case GoodsResType.item :
				ItemData itemData = BagModel.inst.GetItemBySid(id.ToString());
				// A missing item counts as 0 owned. Example: asking for 3 of an absent item gives
				// 0 >= 3, false; asking for 0 gives true.
				if(itemData == null) return 0>= count;
				return itemData.count >= count;
			case GoodsResType.role :
				break;
			case GoodsResType.exp :
				break;
			case GoodsResType.vipExp :
				break;
			case GoodsResType.pvePoint :
				break;
			case GoodsResType.Ticket :
				break;
			case GoodsResType.Other :
				break;
			case GoodsResType.RelicExploreCount :
				break;
			case GoodsResType.AwardTimes :
				break;
			case GoodsResType.YarnDice :
				break;
		}
		
		// role, exp, vipExp, pvePoint, Ticket, Other, RelicExploreCount, AwardTimes, YarnDice and
		// any code without a case all report not enough.
		return false;
	}

    /// <summary>
    /// Builds an AwardData from a GoodsResType code. Currency-like codes use the (GoodsResType,
    /// count) constructor, role uses (id, star, count), item uses (id, count, AwardType.prop) and
    /// ForceCard reads the extra row in others[0].
    /// </summary>
    public static AwardData SetAward(int type, string id, string val, params object[] others)
	{
		AwardData award = null;
        if (GoodsResType.money == (GoodsResType)type)
        {	
            award = new AwardData(GoodsResType.money, val.ToInt());
        }
        else if (GoodsResType.rmb == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.rmb, val.ToInt());
        }
        else if (GoodsResType.CoinArenaMore == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.CoinArenaMore, val.ToInt());
        }
		else if (GoodsResType.HonourWarCoin == (GoodsResType)type)
		{
			award = new AwardData(GoodsResType.HonourWarCoin, val.ToInt());
		}
		else if (GoodsResType.TeamServerWar == (GoodsResType)type)
		{
			award = new AwardData(GoodsResType.TeamServerWar, val.ToInt());
		}
        else if (GoodsResType.coinArena == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.coinArena, val.ToInt());
        }
        else if (GoodsResType.coinAthena == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.coinAthena, val.ToInt());
        }
        else if (GoodsResType.exp == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.exp, val.ToInt());
        }
        else if (GoodsResType.starSoul == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.starSoul, val.ToInt());
        }

        else if (GoodsResType.coinSociaty == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.coinSociaty, val.ToInt());
        }
        else if (GoodsResType.Ticket == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.Ticket, val.ToInt());
        }
        else if (GoodsResType.Activity_Ticket == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.Activity_Ticket, val.ToInt());
        }
        else if (GoodsResType.GalaxyCoin == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.GalaxyCoin, val.ToInt());
        }
        else if (GoodsResType.ThreeWorld == (GoodsResType)type)
        {
            award = new AwardData(GoodsResType.ThreeWorld, val.ToInt());
        }
		else if (GoodsResType.GalaxyRTPVP == (GoodsResType)type)
		{
			award = new AwardData(GoodsResType.GalaxyRTPVP, val.ToInt());
		}
        else if (GoodsResType.role == (GoodsResType)type)
        {
            // The default star comes from the role's RoleConfig originalStar, looked up by id,
            // before any override from the row.
            var _star = GameConfig.get<RoleConfig>(id).originalStar;
            
            // Convert passes the row only when it has more than three entries, so on that path
            // index 3 exists and its value replaces the configured star.
            if (others != null && others.Length > 0)
            {
                if (others[0] is int[])
                {
                    var _others = others[0] as int[];    //award
                    if (_others.Length >= 3)
                    {
                        _star = _others[3];
                    }
                }
                else if (others[0] is string[])
                {
                    var _others = others[0] as string[];    //award
                    if (_others.Length >= 3)
                    {
                        _star = _others[3].ToInt();
                    }
                }
            }
            
            award = new AwardData(id, _star, val.ToInt());
        }
        else if (GoodsResType.item == (GoodsResType)type)
        {
			// An item code always becomes a prop award, so stone awards are never produced by this
			// method.
			award = new AwardData(id, val.ToInt(), AwardType.prop);
        }
		else if (GoodsResType.ForceCard == (GoodsResType)type)
		{
			// Expects others[0] to be an int[] with at least four entries, whose entries 2 and 3
			// go to the card constructor; a three-entry row leaves others empty and a string[] row
			// fails the cast, and both throw. The count string val is not used here.
			int[] _award = (int[])others[0];
			award = new AwardData(id, _award[2], _award[3], AwardType.force_card);
        }
        else
        {
            // Any other code goes to the same (GoodsResType, count) constructor as the currency
            // branches above.
            award = new AwardData((GoodsResType)type, val.ToInt());
        }
		return award;
	}

    /**
     * @brief 购买票，进而使用票
     * @param rmb rmb数量
     * @param itemId 票ID
     * @param itemCount 票数量
     * @param call 回调
     */
    public static void BuyTicekt(int rmb, string itemId, int itemCount, CallBack call)
    {
        // A pre-check against the local rmb balance: when the price exceeds RMB, a tip is shown
        // and no request is sent.
        if (rmb > UserInfoModel.inst.RMB)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));
            return;
        }

        // The local balance and bag change only inside the success callback, so a failed request
        // leaves both untouched; the rmb check is not repeated when the callback runs.
        GameNetBase.getNet<BagNet>().BuyExpItem(itemId, itemCount, () =>
        {
            UserInfoModel.inst.UseMoneyByType(GoodsResType.rmb, rmb);
            BagModel.inst.AddItem(itemId, itemCount);
            if (call != null)
                call();
        });
    }

    /// <summary>
    /// 转换奖励
    /// </summary>
    /// <param name="awards"></param>
    /// <returns></returns>
    public static List<AwardData> ParseAwards(ErlArray awards)
    {
		// Each element must be an ErlArray and becomes one AwardData in the same order; an empty
		// array gives an empty list.
		List<AwardData> ads = new List<AwardData>();
		for (int i = 0; i < awards.Value.Length; i++)
		{
			ErlArray award = (ErlArray)awards.Value[i];
			ads.Add(new AwardData(award));
		}
		return ads;
    }
}
