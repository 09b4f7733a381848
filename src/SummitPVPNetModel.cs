/*
 * Client-side state for summit PVP. It holds the season times, win, defeat and daily battle
 * counts, claimed daily rewards, the current round score, match and loading data, and the rank
 * list. Inst resolves the instance lazily from the module's controller, and Dispose clears it so
 * the next access resolves it again. Dan lookups walk the SummitDansCfg table in iteration order
 * and stop at the first larger WinCount, so they rely on that order being ascending. IsVisible and
 * IsCanMatched gate the mode on season time, function unlock and configured match hours.
 * GetIconShowTips feeds the icon badge from the sign-up and attack reward state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SummitPVPNetModel : BaseModel, IIconTips
{
    private static SummitPVPNetModel inst;
    
    /// <summary>
    /// 活动开始时间
    /// </summary>
    public long BeginTime = 0;
    /// <summary>
    /// 活动结束时间
    /// </summary>
    public long EndTime = 0;

    /// <summary>
    /// 攻击为升级的玩家id列表
    /// </summary>
    public HashSet<string> PropUpRoles = null;

    /// <summary>
    /// 匹配服务器列表
    /// </summary>
    public string[] Servers = null;

    /// <summary>
    /// 当前玩法
    /// </summary>
    public SummitPlayModeCfg CurPlayMode = null;
    /// <summary>
    /// 当前选择的战斗角色
    /// </summary>
    public SummitChooseRoleData[] CurFightRoles = null;
    /// <summary>
    /// 当前选择的战斗英雄
    /// </summary>
    public string[] CurFightChooseRoles = null;
	/// <summary>
	/// 技能即将满级提示字典  key:chooserole的id  value:技能当前等级
	/// </summary>
    public Dictionary<string, int> SkillLvDic = null;
    /// <summary>
    /// 失败次数
    /// </summary>
	public int BattleDefeatCount = 0;
	/// <summary>
	/// Total battles counted; both AddWinCount and AddDefeatCount increment it.
	/// </summary>
	public int BattleCount = 0;
	/// <summary>
	/// 胜利次数
	/// </summary>
	public int BattleWinCount = 0;
	/// <summary>
	/// 还可重开多少次
	/// </summary>
	public int RemainingRestartCount = 0;
	/// <summary>
	/// 每日奖励已领取信息
	/// </summary>
    public HashSet<string> GetDayRewards = null;
    /// <summary>
    /// 今日挑战次数
    /// </summary>
	public int TodayBattleCount = 0;
	
	/// <summary>
	/// 手动匹配广播获得的匹配目标数据
	/// 匹配到对手后为玩家数据，如果为null，则可以操作匹配按钮
	/// </summary>
    public SummitMatchedTargetData TargetData = null;
	
    /// <summary>
    /// 是否显示升级动画
    /// </summary>
	public bool IsShowToDanUpAnim = false;
    /// <summary>
    /// 匹配过程的广播信息 有两种战斗数据1：送的战斗数据 2：送的结算数据 会出现两种数据
    /// </summary>
    public GalaxyRTPVPNoClearAwardData NoClearAward = null;
	
    /// <summary>
    /// 战斗数据(前任跳转的时候需加载的，在loading界面只会有一行带敌我的，和下一轮的行数据)
    /// </summary>
    public ErlArray[] BattleDatas = null;
    /// <summary>
    /// 战斗Loading数据 双方阵容和用户数据1=Owner 2=Enemy
    /// </summary>
    public TeamFightUser[] BattleLoadingDatas = null;
    /// <summary>
    /// 当前战斗的阶段 0 - 默认是没有开始战斗 1-3 就是1-3轮战斗
    /// </summary>
    public int BattleCurBout = 0;
	/// <summary>
	/// 已领取报名奖励:true 未领取:false
	/// </summary>
    public bool IsAlreadyGetSignUpReward = true;
    /// <summary>
    /// 当前战斗双方的积分数 默认0:0
    /// </summary>
    public int[] BattleCurWinCount = new int[2];

    public bool IsReconnectEnter = false;
	
    /// <summary>
    /// 是否是挂机状态 （默认是否）
    /// </summary>
    public bool IsAutoFight = false;
	
    /// <summary>
    /// 滚动列表数据
    /// </summary>
    public List<SummitPVPRankData> RankList = new List<SummitPVPRankData>();
    /// <summary>
    /// 排行榜配置
    /// </summary>
    public List<SummitRankConfig> RankConfigList = new List<SummitRankConfig>();
    /// <summary>
    /// 我的排名
    /// </summary>
    public int myRank;

    public static SummitPVPNetModel Inst
    {
        get
        {
            if (inst == null)
                inst = Facade.getModuleModel<SummitPVPNetController, SummitPVPNetModel>();
            return inst;
        }
    }

    /// <summary>
    /// 是否挂机
    /// </summary>
    public bool  OpenAutoFight
    {
        // Reads the auto-battle flags of this side's camp and tests them with HexState using 2.
        // The battle scene must exist when this property is read.
        get { return BattleSystem.BattleUtils.HexState(BattleSceneManager.inst.Scene.AIAutoBattleTypes[BattleSceneManager.inst.PVPNetMng.MineCamp], 2u, false); }
    }
	
    /// <summary>
    /// 当前战斗中的英雄数量
    /// </summary>
    public int CurFightRolesCount
    {
        get
        {
            // Counts the leading non-null entries; the first null ends the count. For example, [a,
            // b, null, c] gives 2.
            if (CurFightRoles == null)
                return 0;
            int i = 0;
            for (; i < CurFightRoles.Length; i++)
            {
                if (CurFightRoles[i] == null)
                    break;
            }
            return i;
        }
    }
	
	public SummitDansCfg GetNextDan()
	{
		SummitDansCfg cfg = null;
		// Picks the first dan whose WinCount is above the current wins, i.e. the next one to
		// reach. When the wins already meet every entry, the dan with the config's LastId is
		// returned.
		foreach (var item in Config.getConfig<SummitDansCfg>().Values)
		{
			var curCfg = (SummitDansCfg)item;
			if (BattleWinCount < curCfg.WinCount)
			{
				cfg = curCfg;
				break;
			}
		}
		if (cfg == null)
			cfg = Config.get<SummitDansCfg>(Config.getHeadInfo<SummitDansCfg>().LastId);
		return cfg;
	}

	public SummitDansCfg GetCurDan()
	{
		return GetWinToDan(BattleWinCount);
	}
	
	/// <summary>
	/// 根绝胜利次数获配置
	/// </summary>
	/// <param name="num"></param>
	/// <returns></returns>
	public SummitDansCfg GetWinToDan(int num)
	{
		SummitDansCfg cfg = null;
		foreach (var item in Config.getConfig<SummitDansCfg>().Values)
		{
			var curCfg = (SummitDansCfg)item;
			// Keeps the last entry whose WinCount is at most num and stops at the first larger
			// one. The first entry is taken even when num is below it. Example with WinCounts 0,
			// 5, 10 and num 7: 0 and 5 are kept, 10 ends the loop, and the 5-win dan is returned.
			if (cfg == null || num >= curCfg.WinCount)
				cfg = curCfg;
			else
				break;
		}
		return cfg;
	}

	public void AddWinCount()
	{
		// The dan is read before and after the counters change. Only a rise in DanGroup sets
		// IsShowToDanUpAnim, not a step within the same group.
		var preCfg = GetCurDan();
		BattleWinCount++;
		BattleCount++;
		TodayBattleCount++;

		var curCfg = GetCurDan();
		if (preCfg.DanGroup < curCfg.DanGroup)
			IsShowToDanUpAnim = true;
	}

	public void AddDefeatCount()
	{
		TodayBattleCount++;
		BattleDefeatCount++;
		BattleCount++;
	}

	public void BattleOverResetBattleData()
	{
	    // Clears the per-match state: the bout, the matched target and both round scores.
	    BattleCurBout = 0;
	    TargetData = null;
	    BattleCurWinCount[0] = 0;
	    BattleCurWinCount[1] = 0;
	}

	public int GetIconShowTips(params object[] args)
	{
		if (!IsVisible())
			return 0;
		if (!IsAlreadyGetSignUpReward ||
			IsHaveAttackReward())
			return 1;
		return 0;
	}
	public bool IsVisible()
	{
		// Hidden when both season times are unset or the function is locked. Without a play mode,
		// it shows only once the time is more than 30 seconds past BeginTime.
		if (BeginTime <= 0 && EndTime <= 0)
			return false;
		if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.SummitPVPNet))
			return false;
		if(CurPlayMode==null)
			return STime.getNowUnixTime() - 30 > BeginTime;
		return true;
	}
	
	public bool IsHaveAttackReward()
	{
		foreach (var item in Config.getConfig<SummitAttackAwardConfig>())
		{
			var cfg = (SummitAttackAwardConfig)item.Value;
			var n = cfg.num.ToInt();
			// A reward is claimable when its threshold n is at most today's battles and n is not
			// yet claimed. Example: thresholds 1 and 3, 2 battles, "1" claimed gives false.
			if (n <= TodayBattleCount && !IsGetAttackAward(n))
				return true;
		}
		return false;
	}

	public bool IsCanMatched()
	{
		if (!IsVisible())
			return false;
		var sTime = STime.getNowUnixTime();
		// Matching needs the current time to fall inside the season and the current hour to lie in
		// [MatchedTimeBegin, MatchedTimeEnd). For example, 10 and 22 allow 10:00 through 21:59.
		if (sTime < BeginTime || sTime > EndTime)
			return false;
		var tBegin = Config.get<SummitSysCfg>("MatchedTimeBegin").Num;
		var tEnd = Config.get<SummitSysCfg>("MatchedTimeEnd").Num;
		var tNow = STime.getNowDateTime().Hour;
		return tNow >= tBegin && tNow < tEnd;
	}

	public override void Dispose()
	{
		inst = null;
		base.Dispose();
	}

    /// <summary>
    /// 排行规则
    /// </summary>
    /// <param name="rank"></param>
    /// <returns></returns>
    public SummitRankConfig getRankToConfig(int rank)
    {
        var listCount = RankConfigList.Count;
        SummitRankConfig item = null;
        // Returns the first config whose min..max range contains rank. If none does, the last
        // entry checked is returned, or null when the list is empty.
        for (var i = 0; i < listCount; i++)
        {
            item = RankConfigList[i];
            if (item.min <= rank && rank <= item.max)
                return item;
        }
        return item;
    }
    /// <summary>
    /// 获取我自己的排行
    /// </summary>
    /// <returns></returns>
    public int? IsMyRank
    {
        get
        {
            // A rank of 0 or less reads as unranked and gives null.
            if (myRank <= 0)
            {
                return null;
            }
            return myRank;
        }
    }

	
	public bool IsGetAttackAward(int num)
	{
		// Claimed rewards are stored as their threshold numbers in string form. A null set counts
		// as nothing claimed.
		if (GetDayRewards == null)
		{
			return false;
		}
		return GetDayRewards.Contains(num.ToString());
	}

	public void addGetAttackAward(int num)
	{
		if(!IsGetAttackAward(num))
		{
			GetDayRewards.Add(num.ToString());
		}
	}
}

/// <summary>
/// 排行信息
/// </summary>
public class SummitPVPRankData
{
    /// <summary>
    /// 玩家Id
    /// </summary>
    public string uid;
    /// <summary>
    /// 头像Icon
    /// </summary>
    public string iconId;
    /// <summary>
    /// 玩家名字
    /// </summary>
    public string name;
    /// <summary>
    /// 玩家等级
    /// </summary>
    public int lv;
    /// <summary>
    /// VIP等级
    /// </summary>
    public int vip;
    /// <summary>
    /// 胜利次数
    /// </summary>
    public int winCount;
    /// <summary>
    /// 总场次
    /// </summary>
    public int allCount;
    /// <summary>
    /// 服务器名字
    /// </summary>
    public string serverName;
    /// <summary>
    /// 排名
    /// </summary>
    public int rank;

}
