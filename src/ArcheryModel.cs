/*
 * Holds the archery activity's player state and rewards. It stores score thresholds with claim
 * status, rank bands, purchase costs and remaining attempts. It also derives whether the activity
 * is open, the countdown to its end, and whether a red-dot hint should show. The hint is true when
 * attempts remain, or when any score reward is reached but not yet claimed.
 */
using System;
using System.Collections.Generic;

public class ArcheryScoreRewardData{
	public enum GetStatus{
		None = 0,
		Get = 1,
		AlreadyGet = 2
	}
	/// <summary>
	/// Total-score threshold for this reward; also the key looked up in m_AlreadyGetList.
	/// </summary>
	public long score;
	public List<AwardData> rewardList;
	public ArcheryScoreRewardData(){
		this.rewardList = new List<AwardData> ();
	}
	public ArcheryScoreRewardData.GetStatus getStatus = ArcheryScoreRewardData.GetStatus.None;
}
public class ArcheryRankRewardData{
	public int minRank;
	public int maxRank;
	public List<AwardData> rewardList;
	public ArcheryRankRewardData(){
		this.rewardList = new List<AwardData> ();
	}
}
public class ArcheryBuyCountCost{
	public Def.GoodsResType priceType;
	public int times;
	public long price;
	public ArcheryBuyCountCost(){
		// Price type defaults to rmb unless set otherwise.
		this.priceType = Def.GoodsResType.rmb;
	}
}
public class ArcheryModel : BaseModel{
	public const int m_BattleCountDown = 4;

	public ActivityData m_ActivityData;
	public List<ArcheryScoreRewardData> m_ScoreRewardList;
	public List<long> m_AlreadyGetList;
	public List<ArcheryRankRewardData> m_RankRewardlist;
	public List<ArcheryBuyCountCost> m_CostList;
	public List<RankData> m_RankList;
	/// <summary>
	/// Round length, read by ArcheryManager.Init.
	/// </summary>
	public float m_TotalTime = 0;
	public int m_BalloonCount;

	public bool m_ExplainFlag = false;

	/// <summary>
	/// 今日最大购买次数
	/// </summary>
	public int m_MaxBuyCount;
	/// <summary>
	/// 今日剩余购买次数
	/// </summary>
	public int m_RemainBuyCount;
	/// <summary>
	/// 剩余次数
	/// </summary>
	public int m_SurplusTimes;

	/// <summary>
	/// 开放用户等级
	/// </summary>
	public int m_LimitUserLv;

	public long m_ActivityTime;
	public long m_HighestScore;
	public long m_TotalScore;
	public long m_CurScore;
	public int m_CurCount;
	public long m_StartTime;
	public long m_EndTime;
	public int m_CurrentArrowCount;
	public int m_RankLevel;

	public static ArcheryModel Inst {
		get {
			return Facade.getModuleModel<ArcheryController, ArcheryModel>();
		}
	}

	public void InitScoreReward(){
		// Claimed takes precedence over reached. A reward with score 500 and total 600 becomes
		// Get, unless 500 is in the claimed list. Rewards not yet reached keep their previous
		// status.
		foreach(ArcheryScoreRewardData reward in m_ScoreRewardList){
			if(this.m_AlreadyGetList.Contains(reward.score)){
				reward.getStatus = ArcheryScoreRewardData.GetStatus.AlreadyGet;
			}
			else if(reward.score <= m_TotalScore){
				reward.getStatus = ArcheryScoreRewardData.GetStatus.Get;
			}
		}
	}

	/// <summary>
	/// 活动是否开始
	/// </summary>
	public bool IsOpen {
		get{
			if (m_ActivityData == null)
				return false;
			long now = STime.getNowUnixTime ();
			// 活动开始时间+结束时间点 大于当前时间  且 用户等级大于等于配置等级
			if (m_ActivityData.startTime + m_ActivityData.operationTime > now && !(m_LimitUserLv > UserInfoModel.inst.Lv))
				return true;
			return false;
		}

	}
	public bool CheckRed(){

		if(m_SurplusTimes > 0)
			return true;

		return CheckRewardRed();
	}

	public void RefreshTime(CallBack callBack){
		//活动结束时间
		long eTime = m_ActivityData.startTime + m_ActivityData.operationTime;
		if (eTime <= STime.getNowUnixTime ()) {
			m_ActivityTime = 0;
		}else{
			//倒计时
			m_ActivityTime = eTime - STime.getNowUnixTime ();
		}
		if(callBack != null)
			callBack ();		
	}

	public bool CheckRewardRed(){
		// Statuses are recomputed first, so the check reflects the current total score.
		InitScoreReward ();

		for (int i = 0; i < m_ScoreRewardList.Count; i++) {
			if (m_ScoreRewardList [i].getStatus == ArcheryScoreRewardData.GetStatus.Get) {
				return true;
			}
		}

        return false;
	}
}
