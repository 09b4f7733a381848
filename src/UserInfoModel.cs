/*
 * Holds the signed-in player's account state on the client: currency balances, platform-held
 * currency, level and experience, VIP experience, stamina that refills over time, skill points
 * that refill over time, and the chosen main-battle heroes. Balance changes go through
 * SetMoneyByType (absolute values), AddMoneyByType (deltas) and UseMoneyByType (checked spending),
 * and each raises a GlobalEvent so UI listeners can refresh. Experience gains run through AddExp,
 * which recomputes Lv from the UserConfig table and, on level-up, records the old and new level
 * rows and refreshes stamina cap and skill-point timing. Stamina is restored by a timer that
 * CDTime advances, using mPveCdTime both as seconds until the next point and as a -2 marker
 * meaning stamina is full. Skill points are refilled lazily whenever SkillPoint is read, measured
 * against a stored unix timestamp and the current VIP row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

public class UserInfoModel : BaseModel {

    #region 货币
    private long m_rmb;                                 //钻石
    private long m_gold;                                //金币
    private long m_exp;                                 // 获取exp
    long m_coinSociaty;                                 //公会货币
    int m_pvePoint;                                     //体力
    int m_coinArena;                                    //竞技场货币
    int m_coinAthena;                                   //女神战货币
    int m_coinArenaMore;
    int m_starSoul = 0;
    int m_galaxyCoin;
    int m_honourWarCoin;
    int m_galaxyRTPVP;
    int m_threeWorld;
    int m_relic;
    int m_ScoreCoin;
    int m_teamServerWar;
    int m_summitPVPNet; //巅峰战力币
    int m_gashaponCoin; //快乐扭蛋币
    int m_CardCoin;     //卡牌币
    int m_BuyCoin;     //云购币
    #endregion

    //---------------------------
    #region 平台
    public long FirstLoginTime;
    public string Uid;                                  //平台uid
    long mTecentRmb;
    long mLRmb;
    public long pauseTime = 0;

    public string Nickname;                             //用户昵称
    public string Style;                                //平台码
    int m_LoginCount = 0;
    public bool IsGameNetTips = false;
    public bool isFirstLogin = true;
    #endregion
    //---------------------------

    static public UserInfoModel inst {
        // Resolves the shared instance through Facade, keyed by the controller/model pair, so
        // every caller sees the same balances and timers.
        get { return Facade.getModuleModel<UserInfoController, UserInfoModel>(); }
    }

    public int LoginCount {
        get { return m_LoginCount; }
        set { m_LoginCount = value; }
    }

    /// <summary>
    /// 获取金币
    /// </summary>
    public long Gold {
        get { return m_gold; }
    }

    /// <summary>
    /// 获取钻石 rmb
    /// </summary>
    public long RMB {
        get { return m_rmb; }
    }

    public long Exp {
        get { return m_exp; }
    }

    /// <summary>
    /// 获取公会货币
    /// </summary>
    public long CoinSociaty {
        get { return m_coinSociaty; }
    }

    /// <summary>
    /// 获取体力
    /// </summary>
    public int PvePoint {
        get { return m_pvePoint; }
    }

    public int TeamServerWarCoin { get { return m_teamServerWar; } }

    /// <summary>
    /// 获得竞技场货币
    /// </summary>
    public int CoinArena {
        get { return m_coinArena; }
    }
    /// <summary>
    /// 异画世界碎片
    /// </summary>
    public int CoinArenaMore {
        get { return m_coinArenaMore; }
    }

    public int CoinHonourWar {
        get { return m_honourWarCoin; }
    }

    /// <summary>
    /// 获取星魂
    /// </summary>
    public int StarSoul {
        get { return m_starSoul; }
    }
    public int CoinAthena {
        get { return m_coinAthena; }
    }

    public int GalaxyCoin { get { return m_galaxyCoin; } }
    public int GalaxyRTPVPCoin { get { return m_galaxyRTPVP; } }
    public int ThreeWorldMoney { get { return m_threeWorld; } }

    public int RelicMoney { get { return m_relic; } }
    public int SummitMoney { get { return m_summitPVPNet; } }

    public int HappyGashapon { get { return m_gashaponCoin; } }
    public int RoleCardCoin { get { return m_CardCoin; } }

    public int ScoreCoin { get { return m_ScoreCoin; } }

    public int BuyCoin { get { return m_BuyCoin; } }

    // 登陆平台类型真实值
    public long GetPlatResource(ePlantform _type)
    {
        // Only the Test and L platforms keep a separate balance; every other platform falls
        // through and reads as 0.
        switch (_type)
        {
            case ePlantform.Test:
                return mTecentRmb;
            case ePlantform.L: return mLRmb;
        }
        return 0;
    }

    public bool CheckResourceEnough(long needNum, bool showTips)
    {
        // The balance is read for the platform the client is running on; on a platform with no
        // stored balance it is 0, so any positive needNum fails.
        if (GetPlatResource(Main.inst.Plantform) < needNum)
        {
            if (showTips)
            {
                CurrencyExchangeRateConfig ccfg = null;
                // A tip is shown only when a CurrencyExchangeRateConfig row is found, which only
                // the Global platform looks up; on other platforms the check fails silently even
                // with showTips set.
                switch (Main.inst.Plantform)
                {
                    case ePlantform.Global:
                        ccfg = GameConfig.get<CurrencyExchangeRateConfig>(1.ToString());
                        break;
                }
                if (ccfg != null) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("nt_ResourceNotEnough", ccfg.keyCode));
            }
            return false;
        }
        return true;
    }

    public void SetPlatResource(ePlantform _type,long count)
    {
        // Overwrites the stored balance for Test or L; other platform values are ignored.
        switch (_type)
        {
            case ePlantform.Test:
                mTecentRmb = count;
                break;
            case ePlantform.L:
                mLRmb = count;
                break;
        }
    }

    public void AddPlatResource(ePlantform _type,long count)
    {
        // Only the Test balance is adjusted here; calls for other platforms change nothing.
        switch (_type)
        {
            case ePlantform.Test:
                mTecentRmb += count;
                break;
        }
    }

    // 消耗平台宝石
    public void UsePlatResource(ePlantform _type, long count)
    {
        // Subtracts without a balance check, so the Test balance can go negative; callers are
        // expected to call CheckResourceEnough first.
        switch (_type)
        {
            case ePlantform.Test:
                mTecentRmb -= count;
                break;
        }
    }

    /// <summary>
    /// Seconds needed to regenerate one stamina point; all stamina timing below divides or adds in
    /// multiples of this.
    /// </summary>
    const int mPveTime = 360;
    /// <summary>
    /// Seconds left until the next stamina point, or -2 when stamina is at or above mMaxPve and the
    /// timer is idle.
    /// </summary>
    float mPveCdTime = 0;
    /// <summary>
    /// Stamina cap taken from the UserConfig row for the current level; set by SetInitPveTime and
    /// on level-up.
    /// </summary>
    int mLastLv = -1;
    int mMaxPve = 0;
    /// <summary>
    /// Realtime timestamp of the last CDTime step; while it still holds its starting value of 1,
    /// CDTime counts down by exactly one second per call instead of measuring elapsed real time.
    /// </summary>
    float mLastCDTime = 1;

    #region base
    public long PveLastRTime;
    public int CooperationPoint;
    public int vip;
    public string totalPoweRank;
    public string unionId;
    public string unionName;
    public string unionLevel;
    public string unionRank;
    public string ServerName;
    public string ServerSid;
    public string coinExpedition;

    public int Lv;
    int oldLv = 0;
    public int maxExp;
    public int roleUpperLimit;
    public int maxVipLevel;

    /// <summary>
    /// Reports Lv until a previous level has been recorded, because 0 is used as the "not set"
    /// value.
    /// </summary>
    public int OldLv {
        get {
			if (oldLv == 0)
				return Lv;
			else
				return oldLv;
		}
        set { oldLv = value; }
    }

    //权重 判断现在转生或者原始转生 0为转生或者原始  1为转生过的
    public UserConfig[] userConfig = new UserConfig[2];

    /// <summary>
    /// Never read or written by the code below.
    /// </summary>
    private bool isUpdate = false;
    public UserConfig userConfiInfo;
    public int VipExp;
    public int arenaRank;

    #endregion

    /// <summary>
    /// Lazily created in SetMoneyByType and keyed by resource type; it mirrors the last absolute
    /// value set for each type and is not updated by Add or Use.
    /// </summary>
    private Dictionary<Def.GoodsResType, long> moneyDic;

    public int UserRenameCount;

    public bool ishave = false;

    /// <summary>
    /// The number of UserConfig rows, treated as the highest reachable level, so level rows are
    /// assumed to be numbered contiguously from 1.
    /// </summary>
    public int MaxLevel {
        get {
            return GameConfig.getCount<UserConfig>();
        }
    }

    public int Fighting {
        get {
            // Recomputed from the bag on every read rather than cached here.
            return BagModel.inst.GetAllFighing();
        }
    }

    public UserInfoModel() {
        // Highest VIP level is one less than the number of VipConfig rows, assuming rows start at
        // level 0.
        maxVipLevel = Config.getConfig<VipConfig>().Count - 1;
        // Stamina regeneration is scheduled as soon as the model is constructed, before any server
        // data has set mMaxPve.
        StartCDTime();
    }

    public int OnNextPEVTime() {

        // While the timer is idle (-2) the countdown is reported as 0 rather than the marker
        // value.
        if (mPveCdTime == -2) {
            return 0;
        } else
            return (int)mPveCdTime;
    }

    public int OnAllPEVTime() {
        // Returns 0 when stamina is full or the timer is idle.
        if (mPveCdTime == -2 || !(m_pvePoint < mMaxPve))
            return 0;
        else {
            // Remaining full intervals plus the partial one in progress; e.g. cap 10, stamina 7,
            // 100 seconds left gives (10-7-1)*360+100 = 820 seconds.
            return (int)((mMaxPve - m_pvePoint - 1) * mPveTime + mPveCdTime);
        }

    }
    /// <summary>
    /// 财富更新
    /// </summary>
    public void SetMoneyByType(Def.GoodsResType _type, long _count) {
        // Created on first use so the table only holds types the server has actually sent.
        if (moneyDic == null) {
            moneyDic = new Dictionary<Def.GoodsResType, long>();
        }
        if (moneyDic.ContainsKey(_type))
            moneyDic[_type] = _count;
        else
            moneyDic.Add(_type, _count);
        // Sets the absolute value and raises that currency's change event; the gold and diamond
        // events carry the new total, and types with no case are still stored in moneyDic but
        // touch no field.
        switch (_type) {
            case Def.GoodsResType.money:
                m_gold = _count;
                GlobalEvent.dispatchAsync(eEventName.AddGlod, _count);
                break;
            case Def.GoodsResType.rmb:
                m_rmb = _count;
                GlobalEvent.dispatchAsync(eEventName.AddDiamond, _count);
                break;
            case Def.GoodsResType.coinSociaty:
                m_coinSociaty = _count;
                GlobalEvent.dispatchAsync(eEventName.UserSociatyCoinChange, _count);
                break;
            case Def.GoodsResType.exp:
				// Experience is narrowed to int before being stored into the long field, so values
				// above int.MaxValue wrap.
				m_exp = (int)_count;
				GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
                break;
            case Def.GoodsResType.coinArena:
                m_coinArena = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserArenaCoinChange);
                break;
            case Def.GoodsResType.CoinArenaMore:
                m_coinArenaMore = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserArenaCoinMoreChange);
                break;
            case Def.GoodsResType.GalaxyCoin:
                m_galaxyCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserGalaxyCoinChange);
                break;
            case Def.GoodsResType.starSoul:
                m_starSoul = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
                break;
            case Def.GoodsResType.coinAthena:
                m_coinAthena = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserAthenaCoinChange, CoinAthena);
                break;
            case Def.GoodsResType.pvePoint:
                // Setting stamina here raises only the change event and does not restart or stop
                // the regeneration timer; CDTime reconciles on its next run.
                m_pvePoint = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                break;
            case Def.GoodsResType.HonourWarCoin:
                m_honourWarCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserHonourWarCoinChange);
                break;
            case Def.GoodsResType.TeamServerWar:
                m_teamServerWar = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserTeamServerWarCoinChange);
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                m_galaxyRTPVP = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserGalaxyRTPVPCoinChange);
                break;
            case Def.GoodsResType.ThreeWorld:
                m_threeWorld = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.TwMoneyChange);
                break;
            case Def.GoodsResType.Relic:
                m_relic = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.RelicMoneyUpdate);
                break;
            case Def.GoodsResType.Summit:
                m_summitPVPNet = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.SummitMoneyUpdate);
                break;
            case Def.GoodsResType.HappyGashapon:
                m_gashaponCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.HappyGashaponChange, _count);
                break;
            case Def.GoodsResType.ScoreCoin:
                m_ScoreCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.ScoreCoinChange, _count);
                break;
            case Def.GoodsResType.CardCoin:
                m_CardCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.RoleEquipCoinChange, _count);
                break;
            case Def.GoodsResType.BuyCoin:
                m_BuyCoin = (int)_count;
                GlobalEvent.dispatchAsync(eEventName.HappyBuyCoinChange, _count);
                break;
        }

    }

    /// <summary>
    /// Adds a delta per currency; unlike SetMoneyByType, AddGlod and AddDiamond here carry the
    /// added amount rather than the new total, and there is no case for pvePoint (use AddPve) so
    /// that type is ignored.
    /// </summary>
    public void AddMoneyByType(Def.GoodsResType _type, long _count) {
        switch (_type) {
            case Def.GoodsResType.money:
                m_gold += _count;
                GlobalEvent.dispatchAsync(eEventName.AddGlod, _count);
                break;
            case Def.GoodsResType.rmb:
                m_rmb += _count;
                GlobalEvent.dispatchAsync(eEventName.AddDiamond, _count);
                break;
            case Def.GoodsResType.coinSociaty:
                m_coinSociaty += _count;
                GlobalEvent.dispatchAsync(eEventName.UserSociatyCoinChange, _count);
                break;
            case Def.GoodsResType.exp:
                // The delta is cast to int before adding, so large experience rewards are
                // truncated first.
                m_exp += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
                break;
            case Def.GoodsResType.coinArena:
                m_coinArena += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserArenaCoinChange);
                break;
            case Def.GoodsResType.CoinArenaMore:
                m_coinArenaMore += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserArenaCoinMoreChange);
                break;
            case Def.GoodsResType.GalaxyCoin:
                m_galaxyCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserGalaxyCoinChange);
                break;
            case Def.GoodsResType.starSoul:
                m_starSoul += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
                break;
            case Def.GoodsResType.coinAthena:
                m_coinAthena += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserAthenaCoinChange, CoinAthena);
                break;
            case Def.GoodsResType.HonourWarCoin:
                m_honourWarCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserHonourWarCoinChange);
                break;
            case Def.GoodsResType.TeamServerWar:
                m_teamServerWar += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserTeamServerWarCoinChange);
                break;
            case Def.GoodsResType.GalaxyRTPVP:
                m_galaxyRTPVP += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.UserGalaxyRTPVPCoinChange);
                break;
            case Def.GoodsResType.ThreeWorld:
                m_threeWorld += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.TwMoneyChange);
                break;
            case Def.GoodsResType.Relic:
                m_relic += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.RelicMoneyUpdate);
                break;
            case Def.GoodsResType.Summit:
                m_summitPVPNet += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.SummitMoneyUpdate);
                break;
            case Def.GoodsResType.HappyGashapon:
                m_gashaponCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.HappyGashaponChange);
                break;
            case Def.GoodsResType.ScoreCoin:
                m_ScoreCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.ScoreCoinChange);
                break;
            case Def.GoodsResType.CardCoin:
                m_CardCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.RoleEquipCoinChange);
                break;
            case Def.GoodsResType.BuyCoin:
                m_BuyCoin += (int)_count;
                GlobalEvent.dispatchAsync(eEventName.HappyBuyCoinChange);
                break;
        }
    }

    /// <summary>
    /// Spends only when the balance covers the amount; on false nothing is changed and no event is
    /// raised, and any type without a case, such as exp, returns false.
    /// </summary>
    public bool UseMoneyByType(Def.GoodsResType _type, int _count) {
        switch (_type) {
            case Def.GoodsResType.coinArena:
                if (m_coinArena < _count) {
                    return false;
                }
                m_coinArena -= _count;
                // Arena and galaxy coin events are dispatched synchronously with the spent amount,
                // while most other cases dispatch asynchronously.
                GlobalEvent.dispatch(eEventName.UserArenaCoinChange, _count);
                return true;
            case Def.GoodsResType.CoinArenaMore:
                if (m_coinArenaMore < _count) {
                    return false;
                }
                m_coinArenaMore -= _count;
                GlobalEvent.dispatch(eEventName.UserArenaCoinMoreChange, _count);
                return true;
            case Def.GoodsResType.GalaxyCoin:
                if (m_galaxyCoin < _count) {
                    return false;
                }
                m_galaxyCoin -= _count;
                GlobalEvent.dispatch(eEventName.UserGalaxyCoinChange, _count);
                return true;
            case Def.GoodsResType.rmb:
                if (m_rmb < _count) return false;
                Debug.Log("消耗钻石： " + _count);
                m_rmb -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserRmbChange, _count);
                return true;
            case Def.GoodsResType.money:
                if (m_gold < _count) return false;
                Debug.Log("消耗金币： " + _count);
                m_gold -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserGoldCoinChange, _count);
                return true;
            case Def.GoodsResType.coinSociaty:
                // Compares through the property, which returns the same field, then subtracts from
                // the field.
                if (CoinSociaty < _count) return false;
                m_coinSociaty -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserSociatyCoinChange, _count);
                return true;
            case Def.GoodsResType.coinAthena:
                if (CoinAthena < _count) return false;
                m_coinAthena -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserAthenaCoinChange, _count);
                return true;
            case Def.GoodsResType.starSoul:
                // Star soul spending raises no change event; listeners must refresh from another
                // event.
                if (m_starSoul < _count) {
                    return false;
                }
                m_starSoul -= _count;
                // Both cases return true once the amount has been spent.
                return true;
            case Def.GoodsResType.pvePoint:
                if (m_pvePoint < _count) {
                    return false;
                }
                // Spending stamina does not touch mPveCdTime; if the timer was idle at -2, CDTime
                // restarts it on its next run.
                m_pvePoint -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
                return true;
            case Def.GoodsResType.HonourWarCoin:
                if (m_honourWarCoin < _count)
                    return false;
                m_honourWarCoin -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserHonourWarCoinChange);
                return true;
            case Def.GoodsResType.GalaxyRTPVP:
                if (m_galaxyRTPVP < _count)
                    return false;
                m_galaxyRTPVP -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserGalaxyRTPVPCoinChange);
                return true;
            case Def.GoodsResType.TeamServerWar:
                if (m_teamServerWar < _count)
                    return false;
                m_teamServerWar -= _count;
                GlobalEvent.dispatchAsync(eEventName.UserTeamServerWarCoinChange);
                return true;
            case Def.GoodsResType.ThreeWorld:
                if (m_threeWorld < _count)
                    return false;
                m_threeWorld -= _count;
                GlobalEvent.dispatchAsync(eEventName.TwMoneyChange);
                return true;
            case Def.GoodsResType.Relic:
                if (m_relic < _count)
                    return false;
                m_relic -= _count;
                GlobalEvent.dispatchAsync(eEventName.RelicMoneyUpdate);
                return true;
            case Def.GoodsResType.Summit:
                if (m_summitPVPNet < _count)
                    return false;
                m_summitPVPNet -= _count;
                GlobalEvent.dispatchAsync(eEventName.SummitMoneyUpdate);
                return true;
            case Def.GoodsResType.HappyGashapon:
                if (m_gashaponCoin < _count)
                    return false;
                m_gashaponCoin -= _count;
                GlobalEvent.dispatchAsync(eEventName.HappyGashaponChange);
                return true;
            case Def.GoodsResType.ScoreCoin:
                if (m_ScoreCoin < _count)
                    return false;
                m_ScoreCoin -= _count;
                GlobalEvent.dispatchAsync(eEventName.ScoreCoinChange);
                return true;
            case Def.GoodsResType.CardCoin:
                if (m_CardCoin < _count)
                    return false;
                m_CardCoin -= _count;
                GlobalEvent.dispatchAsync(eEventName.RoleEquipCoinChange);
                return true;
            case Def.GoodsResType.BuyCoin:
                if (m_BuyCoin < _count)
                    return false;
                m_BuyCoin -= _count;
                GlobalEvent.dispatchAsync(eEventName.HappyBuyCoinChange);
                return true;

        }
        return false;
    }

    /// <summary>
    /// Returns the current balance for a type; exp, pvePoint, BuyCoin and any other type without a
    /// case return 0.
    /// </summary>
    public long GetMoneyByType(Def.GoodsResType moneyType) {
        switch (moneyType) {
            case Def.GoodsResType.coinArena:
                return CoinArena;
            case Def.GoodsResType.rmb:
                return m_rmb;
            case Def.GoodsResType.money:
                return m_gold;
            case Def.GoodsResType.coinSociaty:
                return CoinSociaty;
            case Def.GoodsResType.starSoul:
                return StarSoul;
            case Def.GoodsResType.coinAthena:
                return CoinAthena;
            case Def.GoodsResType.CoinArenaMore:
                return m_coinArenaMore;
            case Def.GoodsResType.GalaxyCoin:
                return m_galaxyCoin;
            case Def.GoodsResType.HonourWarCoin:
                return m_honourWarCoin;
            case Def.GoodsResType.TeamServerWar:
                return m_teamServerWar;
            case Def.GoodsResType.GalaxyRTPVP:
                return m_galaxyRTPVP;
            case Def.GoodsResType.ThreeWorld:
                return m_threeWorld;
            case Def.GoodsResType.Relic:
                return m_relic;
            case Def.GoodsResType.Summit:
                return m_summitPVPNet;
            case Def.GoodsResType.HappyGashapon:
                return m_gashaponCoin;
            case Def.GoodsResType.ScoreCoin:
                return m_ScoreCoin;
            case Def.GoodsResType.CardCoin:
                return m_CardCoin;
        }
        return 0;
    }

    /// <summary>
    /// Upper bound used only by CheckPveIsOverRange; other stamina paths do not enforce it.
    /// </summary>
    const int maxPhysicalValue = 5000;
    public bool CheckPveIsOverRange(int addPhysicalValue) {
        // Returns true, after showing a tip, only when the sum strictly exceeds 5000; reaching
        // exactly 5000 is allowed.
        if (PvePoint + addPhysicalValue > maxPhysicalValue) {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_consumePower"), Vector3.zero);
            return true;
        }
        else
            return false;
    }

    /// <summary>
    /// Adds without any cap and dispatches the events synchronously so listeners see the new value
    /// before this returns.
    /// </summary>
    public void AddPve(int addCount, bool isNotifi = true) {
        m_pvePoint += addCount;
        GlobalEvent.dispatch(eEventName.UserPVEPointChange);
        GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
        if (isNotifi) {
            CheckPowerNotifi();
        }
    }

    /// <summary>
    /// Below max level the exp threshold comes from the next row and the hero limit from the
    /// current row; at or above max both userConfig slots point at the max-level row.
    /// </summary>
    public void GetUserInfoByLv() {
        if (Lv < MaxLevel) {
            GetMaxExp();
            GetRoleUpperLimit();
        }
        else {
            userConfig[0] = GameConfig.get<UserConfig>(MaxLevel + "");
            userConfig[1] = GameConfig.get<UserConfig>(MaxLevel + "");
            // At max level maxExp is the max row's own exp, not int.MaxValue as GetMaxExp would
            // give.
            maxExp = userConfig[0].exp;
            roleUpperLimit = userConfig[0].upperLimit;
        }
    }

    public void ChangeRmb(long value) {
        // Skipping identical values avoids raising refresh events when the server repeats the
        // balance.
        if (m_rmb == value)
            return;
        m_rmb = value;
        GlobalEvent.dispatchAsync(eEventName.UserRmbChange);
        GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
    }

    public void AddVipExp(int value, bool init = false) {
        // The cap is read from a fixed VipConfig row; total VIP experience never exceeds that
        // row's vipExp.
        int maxVipExp = GameConfig.get<VipConfig>((17).ToString()).vipExp;
        VipExp += value;
        VipExp = VipExp >= maxVipExp ? maxVipExp : VipExp;
        GlobalEvent.dispatchAsync(eEventName.UserInfoVipExpChange);
        // Derives the level from accumulated experience against the whole VipConfig table.
        int tempVipLevel = GameUtils.expToLv<VipConfig>(GameConfig.getConfig<VipConfig>(), VipExp);

        if (init) {
            // During initialisation the derived level is also written into LevelModel as a byte,
            // before the max-level check below.
            LevelModel.inst.currVipLevel = (byte)tempVipLevel;
        }
        // A derived level above maxVipLevel leaves vip unchanged and raises no level event.
        if (tempVipLevel > inst.maxVipLevel) return;
        if (vip != tempVipLevel) {
            vip = tempVipLevel;
            GlobalEvent.dispatchAsync(eEventName.UserInfoVipLevelChange);
            GlobalEvent.dispatchAsync(eEventName.UserBaseDataRefresh);
        }
    }

    /// <summary>
    /// Overwrites experience only; vip and listeners are not updated here.
    /// </summary>
    public void OnSetVipExp(int value) {
        VipExp = value;
    }

    /// <summary>
    /// The local oldLv shadows the field of the same name, so the level-up checks below compare
    /// against the level before this call.
    /// </summary>
    public void AddExp(long exp, bool isNowPatch = true) {
        int oldLv = Lv;
        if (Lv < MaxLevel) {
            // Experience stops accumulating once the player is at max level.
            m_exp += exp;
        }
        // Stores the pre-update level through the property so other code reading OldLv during the
        // level-up events sees the previous level.
        OldLv = Lv;

        UpdateLv();
		// A level of 0 before the first UpdateLv is replaced by the computed level so a first
		// initialisation does not look like a level-up.
		if ( oldLv == 0 )
			oldLv = Lv;
        GlobalEvent.dispatch(eEventName.UserInfoExpChange);
        // Level-up path only: e.g. 9 to 11 stores row 9 in userConfig[0] and row 11 in
        // userConfig[1], then fires one event covering both levels.
        if (Lv > oldLv) {
            // Lv is clamped so the rows below are looked up within the table.
            if (Lv >= MaxLevel) {
                Lv = MaxLevel;
            }
            userConfig[0] = GameConfig.get<UserConfig>(oldLv + "");
            userConfig[1] = GameConfig.get<UserConfig>(Lv + "");
            // isNowPatch false suppresses only the UI level event; achievements, net refreshes and
            // the stamina cap update still happen.
            if (isNowPatch)
                GlobalEvent.dispatch(eEventName.UserInfoLvChange, oldLv, Lv);
            GlobalEvent.dispatch(eEventName.OpenAchievement, AchievementType.role_level, oldLv, Lv);
            GameNetBase.getNet<UserInfoNet>().GetFunChallengeCount();
            GameNetBase.getNet<GetUserPveNet>().GetPveInfo();
            // The stamina cap follows the new level, so regeneration in CDTime may resume if the
            // cap rose above current stamina.
            mMaxPve = GameConfig.get<UserConfig>(Lv + "").pvePointMax;
            SkillPointRechargeAndUpLvRefresh();
            SDKHandler.inst.SendSDKUserInfo();
        }
    }

    public void UpdateLv() {
        GetUserLevel(Exp);
    }

    /// <summary>
    /// Sets Lv from cumulative experience and then refreshes maxExp, roleUpperLimit and userConfig
    /// for that level.
    /// </summary>
    public void GetUserLevel(long exp) {
        Lv = GameUtils.expToLv(GameConfig.getConfig<UserConfig>(), exp);
        GetUserInfoByLv();
    }

    void GetOldLvInfo(int oldLv) {
        // When the row is missing the whole userConfig array is replaced by null, not just the
        // slot.
        if (GameConfig.get<UserConfig>(oldLv + "") != null)
            userConfig[0] = GameConfig.get<UserConfig>(oldLv + "");
        else
            userConfig = null;
    }

    void GetNewLvInfo(int newLv) {
        if (GameConfig.get<UserConfig>(newLv + "") != null)
            userConfig[1] = GameConfig.get<UserConfig>(newLv + "");
        else
            userConfig = null;
    }

    void GetMaxExp() {
        // maxExp is the threshold of the next level's row; with no next row it becomes
        // int.MaxValue so progress never completes.
        if (GameConfig.contains<UserConfig>((Lv + 1) + "")) {
            var cfg = GameConfig.get<UserConfig>((Lv + 1) + "");
            maxExp = cfg.exp;
        }
        else
            maxExp = int.MaxValue;
    }

    void GetRoleUpperLimit() {
        userConfiInfo = GameConfig.get<UserConfig>(Lv + "");
        roleUpperLimit = userConfiInfo.upperLimit;
	}

	/// <summary>
	/// Looks up the row for any level; the result's exp is the cumulative threshold for that level.
	/// </summary>
	public int GetExpByLv( int lv )
	{
		UserConfig cfg = GameConfig.get<UserConfig>( lv.ToString() );
		return cfg.exp;
	}

    /// <summary>
    /// Restores stamina progress made while offline from the server's last regeneration timestamp
    /// in seconds.
    /// </summary>
    public void SetInitPveTime(long lasttime, int pve) {
        // A timestamp of 0 means no regeneration is pending, so only the cap is loaded and the
        // countdown is left as is.
        if (lasttime == 0) {
            mMaxPve = GameConfig.get<UserConfig>(Lv + "").pvePointMax;
            CheckPowerNotifi();
            return;
        }

        mMaxPve = GameConfig.get<UserConfig>(Lv + "").pvePointMax;
        long deltatime = STime.getNowUnixTime() - lasttime;
        // Offline points are whole intervals elapsed, e.g. 1000 seconds gives 1000/360 = 2 points,
        // capped at mMaxPve.
        if (deltatime / mPveTime > 0) {
            if (pve < mMaxPve) {
                // The comparison uses the pve argument, while the increment below adds to the
                // current m_pvePoint field.
                if (deltatime / mPveTime + pve >= mMaxPve)
                    m_pvePoint = mMaxPve;
                else
                    m_pvePoint += (int)(deltatime / mPveTime);
            }
        }
		// Remaining seconds in the current interval; for 1000 seconds elapsed this is 360 - 280 =
		// 80.
		mPveCdTime = mPveTime - deltatime % mPveTime;
		Log.l( "deltatime：", deltatime );
		// Establishes the real-time baseline so the next CDTime subtracts actual elapsed time
		// instead of one second.
		mLastCDTime = Time.realtimeSinceStartup;
        CheckPowerNotifi();
    }

    /// <summary>
    /// 开启体力回复计时
    /// </summary>
    void StartCDTime() {
        // Registers CDTime with SetTimeout at an interval of 1; CDTime assumes it runs about once
        // per second.
        SetTimeout.add(1, CDTime, false, true);
    }

   /// <summary>
   /// Advances the stamina countdown, grants points when it crosses zero, and switches the timer
   /// between running and idle (-2) as stamina crosses the cap.
   /// </summary>
   void CDTime() {
        bool change = false;
        if (mPveCdTime > 0) {

            if (mLastCDTime == 1) {
                mPveCdTime--;
            }
            else {
                // Measuring real elapsed time lets the countdown catch up after frames where the
                // callback ran late.
                mPveCdTime -= Time.realtimeSinceStartup - mLastCDTime;
                mLastCDTime = Time.realtimeSinceStartup;
            }
            change = true;
        }
        if (m_pvePoint < mMaxPve && mPveCdTime != -2) {
            if (mPveCdTime <= 0) {
                // A point is granted only if this call actually counted down, so an
                // already-expired countdown is not rewarded twice.
                if (change) {
                    m_pvePoint++;
                    // Extra whole intervals overshot: e.g. a countdown of -800 gives
                    // (int)|-800/360| = 2 extra points on top of the one just added, capped at
                    // mMaxPve.
                    int plusCount = (int)Mathf.Abs(mPveCdTime / mPveTime);
                    Log.l("else pve", plusCount);
                    if (plusCount != 0) {
                        if (m_pvePoint + plusCount >= mMaxPve)
                            m_pvePoint += mMaxPve - m_pvePoint;
                        else
                            m_pvePoint += plusCount;
                    }
                    GlobalEvent.dispatchAsync(eEventName.UserPVEPointChange);
                    GlobalEvent.dispatch(eEventName.UserBaseDataRefresh);
                }

                // Carries the overshoot into the next interval: -5 becomes 360 + (-5) = 355 and
                // -800 becomes 360 - 80 = 280, since % keeps the dividend's sign.
                mPveCdTime = mPveTime + (mPveCdTime % mPveTime);
                // Reaching the cap puts the timer into the idle state.
                if (m_pvePoint >= mMaxPve) {
                    mPveCdTime = -2;
                }
            }
		}
		else if ( m_pvePoint < mMaxPve && mPveCdTime == -2 )
		{
		    // Stamina dropped below the cap while idle, so a fresh full interval starts.
		    mPveCdTime = mPveTime;
		}
		else if ( m_pvePoint >= mMaxPve )
		    mPveCdTime = -2;
    }

    void CheckPowerNotifi() {
        // When the power setting is in state 2 all notifications are re-registered so the stamina
        // reminder reflects the new value.
        if (GameSetModel.inst.powerState == 2) {
            GameSetModel.inst.SetAllNotifi();
        }
    }
    int _skillPoint = 0;
    public int SkillPoint {
        get {
            // Reading SkillPoint first applies any refill earned since the stored timestamp, so
            // this getter can change state and reset the timer.
            AutoChangePoint();
            return _skillPoint;
        }
        set { _skillPoint = value; }
    }

    /// <summary>
    /// Unix time in seconds from which the next skill-point refill is measured; 0 means no refill
    /// is pending.
    /// </summary>
    long _skillPointLastTime = 0;
    public long SkillPointLastTime {
        get { return _skillPointLastTime; }
        set {
            _skillPointLastTime = value;
            VipConfig cfg = GetSkillPointVipInfo();
            // Setting the timestamp also applies offline refill: e.g. interval 600 and 1500
            // seconds elapsed adds 2 points and moves the timestamp to now minus 300 so the
            // partial interval is kept.
            if (_skillPoint < cfg.MaxSkillPoint && _skillPointLastTime > 0) {
                if (_skillPointLastTime > 0) {
                    float nowTime = STime.getNowUnixTime() - _skillPointLastTime;
                    int addNum = (int)nowTime / cfg.SkillPointTime;
                    int delTime = (int)nowTime % cfg.SkillPointTime;
                    _skillPoint += addNum;
                    _skillPoint = _skillPoint >= cfg.MaxSkillPoint ? cfg.MaxSkillPoint : _skillPoint;
                    // At the cap the timestamp becomes now, so the countdown starts fresh once a
                    // point is spent.
                    _skillPointLastTime = (_skillPoint >= cfg.MaxSkillPoint) ? STime.getNowUnixTime() : (STime.getNowUnixTime() - delTime);
                }
            }
        }
    }

    public void SkillPointRechargeAndUpLvRefresh() {
        // Restarts the skill-point timer from now, only when the skill page is unlocked.
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SkillPage)) {
            var info = GetSkillPointVipInfo();
            SetCdTime(info, false);
        }
    }

    void AutoChangePoint() {
        VipConfig cfg = GetSkillPointVipInfo();
        if (_skillPoint < cfg.MaxSkillPoint && _skillPointLastTime > 0) {
            // Whole intervals since the timestamp become points, capped at MaxSkillPoint.
            float nowTime = STime.getNowUnixTime() - _skillPointLastTime;
            int addNum = (int)nowTime / cfg.SkillPointTime;
            if (addNum > 0) {
                _skillPoint += addNum;
                _skillPoint = _skillPoint >= cfg.MaxSkillPoint ? cfg.MaxSkillPoint : _skillPoint;
                // The timestamp is reset to now after adding, so any leftover partial interval is
                // dropped, unlike the setter which keeps it.
                SetCdTime(cfg, false);
            }
        }
    }

    /// <summary>
    /// With isUse the timer restarts only when the count has just fallen to one below the cap,
    /// since below that a countdown is already running; without isUse it always restarts.
    /// </summary>
    void SetCdTime(VipConfig cfg, bool isUse) {
        if (isUse) {
            if (_skillPoint + 1 == cfg.MaxSkillPoint) {
                _skillPointLastTime = STime.getNowUnixTime();
            }
        }
        else {
            _skillPointLastTime = STime.getNowUnixTime();
        }
    }

    public float GetCDTime(VipConfig cfg) {
        // No countdown once points are at or above the cap.
        if (cfg.MaxSkillPoint <= _skillPoint) {
            return 0;
        }
        float nowTime = STime.getNowUnixTime() - _skillPointLastTime;
        float resetTime = nowTime % cfg.SkillPointTime;
        int lastPoint = cfg.MaxSkillPoint - _skillPoint;
        // Seconds until full: e.g. cap 5, points 3, interval 600 and 1500 elapsed give 1*600 +
        // (600-300) = 900.
        float lastTime = (lastPoint - 1) * cfg.SkillPointTime + (cfg.SkillPointTime - resetTime);
        return lastTime;
    }

    /// <summary>
    /// Subtracts without checking the balance and then applies the timer rule for spending.
    /// </summary>
    public void UserSkillPoint(int val) {
        _skillPoint -= val;
        SetCdTime(GetSkillPointVipInfo(), true);
    }

    public void RevertBuySkillPoint() {
        VipConfig cfg = GetSkillPointVipInfo();
        // Adds the configured purchase amount without clamping to MaxSkillPoint and restarts the
        // timer from now.
        _skillPoint += cfg.SkillPointBuyNum;
        SetCdTime(cfg, false);
    }

    public VipConfig GetSkillPointVipInfo() {
        // The refill interval and cap depend on the current vip level's row.
        return GameConfig.get<VipConfig>((vip).ToString());
    }

    #region 关卡战斗英雄上阵数据

    /// <summary>
    /// Comma-separated hero sids for the main battle lineup; empty means no lineup.
    /// </summary>
    string _LevelMainBattleRoles;
    /// <summary>
    /// 英雄的SID
    /// </summary>
    public string LevelMainBattleRoles {
        get { return _LevelMainBattleRoles; }
        set {
            // The value "-1" is stored as empty, so both clear the lineup.
            if (value.Equals("-1")) {
                _LevelMainBattleRoles = string.Empty;
                return;
            }
            _LevelMainBattleRoles = value;
        }
    }


    public List<RoleData> GetMainBattleRoles() {
        if (string.IsNullOrEmpty(_LevelMainBattleRoles)) return new List<RoleData>();
        List<RoleData> roleDataList = new List<RoleData>();
        var roles = _LevelMainBattleRoles.Split(',');
        for (int i = 0; i < roles.Length; i++) {
            // Sids not found in the bag are logged and skipped, so the list can be shorter than
            // the stored lineup.
            RoleData data = BagModel.inst.GetRoleDataBySid(roles[i]);
            if (data != null)
                roleDataList.Add(data);
            else
                Log.error("Not Found MainBattleRoles Role : ", roles[i]);
        }
        return roleDataList;
    }

    /// <summary>
    /// Returns the raw sids in stored order without checking they exist in the bag.
    /// </summary>
    public List<string> GetMainBattleRoleIds() {
        if (string.IsNullOrEmpty(_LevelMainBattleRoles)) return new List<string>();
        List<string> roleIds = new List<string>();
        var roles = _LevelMainBattleRoles.Split(',');
        for (int i = 0; i < roles.Length; i++) {
            roleIds.Add(roles[i]);
        }
        return roleIds;
    }

    public bool IsMainBattleChange(string roles) {
        var oldRoles = GetMainBattleRoleIds();
        var newRoles = roles.Split(',');
        // A different count always counts as a change.
        if (oldRoles.Count != newRoles.Length)
            return true;

        // Only membership is compared, so order is ignored: "1,2" against a stored "2,1" is no
        // change, and "1,1" against "1,2" is also reported as no change.
        for (int i = 0; i < newRoles.Length; i++) {
            if (!oldRoles.Contains(newRoles[i])) {
                return true;
            }
        }
        return false;

    }
    #endregion

    #region FaceBook绑定

    public string faceBookAccount { get; set; }

    public bool isGetBindingFaceBookAeard { get; set; }

    #endregion

    public bool GetBindingFaceBookAward() {
        // True only when an account is bound and the binding reward has not been claimed yet.
        if (!string.IsNullOrEmpty(faceBookAccount) && !isGetBindingFaceBookAeard)
            return true;
        return false;
    }
}
