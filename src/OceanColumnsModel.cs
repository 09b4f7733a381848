/*
 * Holds the ocean columns state that its views share: activity timing, rank and reward lists,
 * claimed combo rewards, the player's best results and per-fight counters. Values taken from
 * config are read from OceanColumnsConfig entry "1" on first use and cached. InitData resets the
 * per-fight counters and reads the energy cap, and the reward checks here drive the red points
 * shown by the award view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OceanColumnsModel : BaseModel
{
	public long MyClickTimes;   //我的连击次数
	public int MyBestTime;	//我的最佳成绩
    public long MyHistoryClickTime; //历史最佳击败次数
    public int MyHistoryFatestTime; //我的最短时间
	public int MyLeftPlayTimes;   //剩余挑战次数
	public int MyMaxPlayTimes;  //总挑战次数
    public long ClickTimes;   //一次挑战击打数
    public int NormalAttackClickTimes;   //普攻击打数
	public int KillSkillClickTimes; //必杀击打数
	public int SuperSkillClickTimes; //超强必杀击打数
	public Vector3 EnamyPos;	//Boss的坐标，一场战斗中是固定的

	/// <summary>
	/// Returns the instance that Facade holds for OceanColumnsController, so every view reads and
	/// writes the same data.
	/// </summary>
	public static OceanColumnsModel inst
	{
		get
		{
			return Facade.getModuleModel<OceanColumnsController, OceanColumnsModel>();
		}
	}

	private OceanColumnsConfig _oceanCon;

    //! 判断是否为进入活动后首次进入活动
    public bool IsFirstInActive
    {
        get
        {
            // The stored value is the activity start time, under a key built from the user id, the
            // activity id and a fixed suffix; when it differs the getter stores the new start time
            // and returns true, so it is true once per activity run and reading it changes state.
            string localTimeStr = PlayerPrefs.GetString(UserInfoModel.inst.Uid + ActivityData.id + "ocean_columns");
            long localTime = 0;
            if (!string.IsNullOrEmpty(localTimeStr))
                localTime = localTimeStr.ToLong();
            if (localTime != ActivityData.startTime)
            {
                PlayerPrefs.SetString(UserInfoModel.inst.Uid + ActivityData.id + "ocean_columns", ActivityData.startTime.ToString());
                return true;
            }
            return false;
        }
    }

	//! 活动数据
	public ActivityData ActivityData = new ActivityData();
	//! boss排行信息
	public List<OceanColumnsRankData> PointRankData = new List<OceanColumnsRankData>();
	//! 我的排名
	public int MyRank = 0;
	//! 连击奖励数据
	public List<OceanColumnsClickAwardData> ClickAwardData = new List<OceanColumnsClickAwardData>();
	//! 排名奖励数据
	public List<OceanColumnsRankAwardData> RankAwardData = new List<OceanColumnsRankAwardData>();
	//! 连击已领取奖励
	public Dictionary<string, int> HadGetClickAward = new Dictionary<string, int>();
    //! 单次领取连击奖励
    public List<AwardData> OneClickAwardData = new List<AwardData>();

	public string SceneId
	{
		get
		{
			return OceanCon.levelId;
		}
	}

	#region 战斗数据
	public int MaxBossBlood = 100;   //boss最大血量
	public int CurBossBlood = 0;	//boss当前血量
	public int FightTime = 30; //战斗持续时间
	public float CurLeftFightTime = 0;	//当前战斗剩余时间
    public float CurUseFightTime = 0;   //使用时间
	public Vector3 InitPos	//战斗的开始位置
	{
		get
		{
			// Vector3.zero marks the cache as empty, so a config position that is itself zero is
			// rebuilt from config on every read.
			if (_initPos == Vector3.zero)
				_initPos = new Vector3(OceanCon.initPos[0], OceanCon.initPos[1], OceanCon.initPos[2]);
			return _initPos;
		}
	}
	private Vector3 _initPos = Vector3.zero;
	public Vector3 SeiyaInitPos	//圣斗士初始位置
	{
		get
		{
			if (_seiyaInitPos == Vector3.zero)
				_seiyaInitPos = new Vector3(OceanCon.seiyaBornPos[0], OceanCon.seiyaBornPos[1], OceanCon.seiyaBornPos[2]);
			return _seiyaInitPos;
		}
	}
	Vector3 _seiyaInitPos = Vector3.zero;
	public Vector3 SuperSkillPosOffset	//超强必杀中显示特效时的初始坐标偏移
	{
		get
		{
			if (_superSkillPosOffset == Vector3.zero)
				_superSkillPosOffset = new Vector3(OceanCon.SuperSkillPosOffset[0], OceanCon.SuperSkillPosOffset[1], OceanCon.SuperSkillPosOffset[2]);
			return _superSkillPosOffset;
		}
	}
	Vector3 _superSkillPosOffset = Vector3.zero;

	public int MaxEnergy = 0;	//最大能量
	public int CurEnergy = 0;  //当前能量
	public int WarningTime = 30;  //倒计时告警时间
    #endregion

    public Dictionary<string, UnityEngine.Object> EffectCache = new Dictionary<string, UnityEngine.Object>();

    public OceanColumnsConfig OceanCon
	{
		get
		{
			// Config entry "1" is loaded on first access and reused afterwards.
			if (_oceanCon == null)
				_oceanCon = GameConfig.get<OceanColumnsConfig>("1");
			return _oceanCon;
		}
	}

	//! 判断是否有奖励可以领
	public bool IsHasAwardGet()
	{
		// True as soon as one unclaimed entry has a times value at or below MyClickTimes;
		// MyClickTimes 30 and an unclaimed entry of 20 give true.
		for (int i = 0; i < ClickAwardData.Count; ++i)
		{
			if (HadGetClickAward.ContainsKey(ClickAwardData[i].id))
				continue;
			if (MyClickTimes >= ClickAwardData[i].times)
				return true;
		}
		return false;
	}
	//! 判断是否有小红点
	public bool IsRedPoind()
	{
		// The red point shows when challenges remain or a combo reward can be claimed.
		if (MyLeftPlayTimes > 0)
			return true;
		if (IsHasAwardGet())
			return true;
		return false;
	}

	//! 初始竞技数据
	public void InitData()
	{
		// Puts the boss at full blood, the timer at FightTime, energy at 0 with its cap from
		// config, and clears all click counters.
		ClickTimes = 0;
		CurBossBlood = MaxBossBlood;
		CurLeftFightTime = FightTime;
		CurEnergy = 0;
		MaxEnergy = OceanCon.maxEnergy;
		NormalAttackClickTimes = 0;
		KillSkillClickTimes = 0;
		SuperSkillClickTimes = 0;
        CurUseFightTime = 0f;
	}

    public bool IsWin = false;            //是否战斗胜利
    public List<AwardData> FightAward = new List<AwardData>();           //战斗奖励

    //! 活动开始时间
    public long StartTime
    {
        get
        {
            return ActivityData.startTime + ActivityData.getTime;
        }
    }

    //! 活动结束时间
    public long EndTime
    {
        get
        {
            return ActivityData.startTime + ActivityData.operationTime;
        }
    }

    //! 结算完毕时间 
    public long CloseTime
    {
        get
        {
            // CloseTime is the later of EndTime and StartTime plus getResultTime; startTime 1000,
            // getTime 100, operationTime 5000 and getResultTime 3000 give StartTime 1100, EndTime
            // 6000 and CloseTime 6000.
            var time = StartTime + ActivityData.getResultTime;
            return EndTime > time ? EndTime : time;
        }
    }

    //! 判断活动是否开启
    public bool IsInOpen
    {
        get
        {
            // The feature must be unlocked before the time window is checked at all.
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.OceanColumns))
                return false;

            bool ret = false;
            // Both ends of the window count as open, since only times strictly before StartTime or
            // after CloseTime are rejected.
            long curTime = STime.getNowUnixTime();
            //! 当前时间在开始时间与结算完毕时间之间才显示该活动
            if (curTime < StartTime || curTime > CloseTime)
                return false;
            ret = true;
            return ret;
        }
    }
}
