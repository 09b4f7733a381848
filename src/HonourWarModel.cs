/*
 * Holds the client-side state of the honour war event: stage and timing, attack and guard lineups,
 * sifting and finals records, rankings, support and guess data, and a lottery box list filled from
 * config. Time checks compare beginTime with STime's current Unix time, using thresholds from the
 * HonourWarConfig entry keyed "1", each cached on first read. Attack teams and the guard lineup
 * are saved to PlayerPrefs under keys prefixed by the user id, with '+' between role ids and '|'
 * between teams. Red point methods combine flags set elsewhere with stage and time checks. Other
 * code reaches the shared instance through the static inst property.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class HonourWarModel : BaseModel,IIconTips
{
	public const string SIFTING_SCENE_ID = "36500";
	public const string FINALS_SCENE_ID = "36600";

	/// <summary>
	/// Zero means not yet loaded; IsVisible fills it from config on first use.
	/// </summary>
	public int funOpenTime;

	public long beginTime;
	public long endTime;
	public bool IsOpenFun = false;


	public bool isGetInfo = false;

	/// <summary>
	/// currentStage drives the time-window checks below; RealStage is used only by IsHideDataBtn,
	/// which looks up HonourTimeConfig by its integer value.
	/// </summary>
	public HonourWarStage currentStage = HonourWarStage.None;
	public HonourWarStage RealStage = HonourWarStage.Finals64To32;
	public bool IsRedRefresh = false;
	public bool IsFirstIn = true;
	public bool IsGlolalMsg = false;


	public string[] GuardAttactTeam = new string[3];

	public string[] GuardArtificeTeamSirfting = new string[3];
	public string[] GuardArtificeTeamFinal = new string[2];

	public int BattleGetBoxCount = 0;

	/// <summary>
	/// Three guard lineups of role sids. GetChallengeTeam falls back to these when no valid saved
	/// attack team exists.
	/// </summary>
	public List<string>[] guardTeam = new List<string>[]{new List<string>(), new List<string>(), new List<string>()};

	public List<string>[] attackTeam = new List<string>[]{new List<string>(), new List<string>(), new List<string>()};

	public List<HWSiftingRecordData> SiftingRecordList = new List<HWSiftingRecordData>();

	public bool IsSiftingPointRefresh = false;

	public int FinalRank = 0;
	public List<string> FinalFirstTeam = new List<string>();
	public List<string> FinalSecondTeam = new List<string>();


	/// <summary>
	/// Cached changeTeamTime from config; zero means not yet read.
	/// </summary>
	private int mChangeTeamTime = 0;


	public List<WjRank> wjrank = new List<WjRank>();


	public int CurTimes = 0;
	
	public HonourWarRivalInfo overlord;

	public TeamFightUser siftingRival;

	public int siftingRivalIndex;

	public List<TeamFightUser> siftingRivalList;

	public List<HonourWarRecordInfo> newFinalsData1;
	public List<HonourWarRecordInfo> newFinalsData2;


	/// <summary>
	/// Eight slots, one per group; the lists start as null and are not created here.
	/// </summary>
	public List<HonourWarRankInfo>[] PointGroupRankData = new List<HonourWarRankInfo>[8];
	public List<HonourWarRankInfo> MyGroupDailyRankData = new List<HonourWarRankInfo>();
	public List<HonourWarRankInfo> LastDayRankData = new List<HonourWarRankInfo>();
	public bool IsCanGetLaskRankAward = false;
	public bool IsRankAwardRedPoint = false;
	public List<HonourWarRankInfo> LastIssueRankData = new List<HonourWarRankInfo>();




	public List<HonourWarSupportInfo> SupportData = new List<HonourWarSupportInfo>();
	public List<AwardData> SupportAwardList = new List<AwardData>();
	public float[] SupportRate = new float[2];
	public Dictionary<string,HonourWarSupportRecord> currSupportRecord;
	public bool IsSupportRedPoint = false;


	/// <summary>
	/// Loaded lazily from config; a configured value of 0 counts as unloaded, so it is read again
	/// on every call.
	/// </summary>
	public int GuessOpenTime
	{
		get{ 
			if (mGuessOpenTime == 0) 
				mGuessOpenTime = GameConfig.get<HonourWarConfig> ("1").guessOpenTime;
			return mGuessOpenTime;
		}
	}
	private int mGuessOpenTime = 0;

	public Dictionary<string,HonourWarRivalInfo> Guess64PlayerDic = new Dictionary<string, HonourWarRivalInfo>();
	public HonourWarRivalInfo[] GuessPlayerArr = new HonourWarRivalInfo[4];
	public Dictionary<string ,int> GuessSelectPlayerDic = new Dictionary<string ,int>();
	public List<AwardData> GuessAwardList = new List<AwardData>();

	public bool IsGuessChange = false;
	public bool IsGuessCanGetAward = false;
	public bool IsGuessRedPoint = false;


	public HonourWarRecordInfo currentRecord;

	public List<HonourWarRecordInfo> BattleRecordList = new List<HonourWarRecordInfo>();
	/// <summary>
	/// Six slots, all null until filled by other code.
	/// </summary>
	public List<HonourWarRecordInfo>[] BattleRecordArr = new List<HonourWarRecordInfo>[6];

	public HonourWarRivalInfo BattleRecordOnePlayer = new HonourWarRivalInfo();

	/// <summary>
	/// Copies every HonourBoxConfig entry into LotteryData.BoxAwardList; if that config is missing
	/// or empty, the list is left as SmallLotteryData creates it.
	/// </summary>
	public HonourWarModel()
	{
		LotteryData = new SmallLotteryData();
		Dictionary<string, ConfigData> boxConfigs = Config.getConfig<HonourBoxConfig>();
		if (boxConfigs != null && boxConfigs.Count > 0)
		{
			foreach (ConfigData config in boxConfigs.Values)
			{
				LotteryData.BoxAwardList.Add((HonourBoxConfig)config);
			}
		}
	}

	public static HonourWarModel inst
	{
		get{
			return Facade.getModuleModel<HonourWarController,HonourWarModel>();
		}
	}
	public HonourWarConfig HonourWarConfig
	{
		get{
			if (_cfg == null)
				_cfg = GameConfig.get<HonourWarConfig> ("1");
			return _cfg;
		}
	}
	HonourWarConfig _cfg = null;

	/// <summary>
	/// Turns lists of role sids into display roles. The output has one list per input team, in the
	/// same order. Each sid must resolve in BagModel, because its data is used without a null
	/// check.
	/// </summary>
	public List<TeamFightRole>[] ExchangeTeamRole(List<string>[] teams)
	{
		RoleSkinModel roleskinmodel = RoleSkinModel.inst;
		List<TeamFightRole>[] teamRole = new List<TeamFightRole>[teams.Length];

		for (int i = 0; i < teams.Length; i++) 
		{
			teamRole[i] = new List<TeamFightRole>();
			for (int j = 0; j < teams[i].Count; j++) 
			{
				string sid = teams[i][j];

				RoleData data = BagModel.inst.GetRoleDataBySid(sid);
	
				TeamFightRole role = new TeamFightRole();

				// Skin data is written into the role first; the lines after it then set icon,
				// level, stage and star from the bag data, whatever this step wrote.
				roleskinmodel.DataAnalysisBy(roleskinmodel.GetMySkinByRoleSid(sid),ref role);

				role.icon = data.baseData.icon;
				role.level = data.Lv + "";
				role.stage = data.Stage;
				role.star = data.Star;
				teamRole[i].Add(role);
			}
		}
		return teamRole;
	}


	/// <summary>
	/// True while no overlord has been set.
	/// </summary>
	public bool IsFirstPhase
	{
		get{
			return overlord == null;
		}
	}


	/// <summary>
	/// Applies only to stages whose enum name starts with "Finals". It is true once fewer than
	/// supportTimeLime seconds remain before beginTime, and also after the start, when the
	/// difference is negative. For example, with 300 seconds left and a limit of 600, it returns
	/// true.
	/// </summary>
	public bool isSupportTimeOut()
	{
		if (currentStage.ToString().StartsWith ("Finals")) 
			return ((inst.beginTime - STime.getNowUnixTime ()) < this.HonourWarConfig.supportTimeLime); 
		else
			return false;
	}

	/// <summary>
	/// True only in Finals64To32 while more than GuessOpenTime seconds remain before beginTime.
	/// With GuessOpenTime 3600, 7200 seconds left gives true and 1800 gives false. Both the else
	/// branch and the fall-through return false.
	/// </summary>
	public bool IsInGuessTime()
	{
		if (currentStage == HonourWarStage.Finals64To32) 
		{
			long nowTime = STime.getNowUnixTime ();	
			long deltaTime = inst.beginTime - nowTime;
			if (deltaTime > GuessOpenTime) { 
				return true;
			}
			else if (deltaTime > 0 && deltaTime < GuessOpenTime) 
			{
				return false;
			}
		}
		return false;
	}


	/// <summary>
	/// True in the three listed stages while more than changeTeamTime seconds remain before
	/// beginTime; every other stage returns false.
	/// </summary>
	public bool IsInChangeTeamTime()
	{
		if (currentStage == HonourWarStage.Finals64To32
			|| currentStage == HonourWarStage.Finals16To8
			|| currentStage == HonourWarStage.Finals4To2) 
		{
			long sub = beginTime - STime.getNowUnixTime ();
			if (mChangeTeamTime == 0)
				mChangeTeamTime = GameConfig.get<HonourWarConfig>("1").changeTeamTime;

			
			if (sub > mChangeTeamTime)
				return true;
		}
		return false;
	}


	/// <summary>
	/// Returns whether to show the button; false hides it. It hides only when the current time lies
	/// within 1800 seconds before or after the span from Time[4] to Time[9], counted from the base
	/// time, and the value from getNowDateTotalSeconds lies between 41400 and 64830.
	/// </summary>
	public bool IsHideDataBtn()
	{
		bool isShow = true;
		int stage = (int)RealStage;
		HonourTimeConfig configTime = GameConfig.get<HonourTimeConfig>(stage+"");
		// This local shadows the field. The base is inst.endTime in ShowOverlard and
		// inst.beginTime in every other stage.
		long beginTime = 0;
		if (inst.RealStage.Equals(HonourWarStage.ShowOverlard))
			beginTime = inst.endTime;
		else
			beginTime = inst.beginTime;
		long finalsBeginTime = beginTime + configTime.Time [4];
		long finalsEndTime = beginTime + configTime.Time [9];
		long finalsBeginTimeMin = finalsBeginTime - 1800;
		long finalsEndTimeMax = finalsEndTime + 1800;

		long nowTimeInSeconds = STime.getNowUnixTime();
		long nowTime = STime.getNowDateTotalSeconds();
		double timeBedgin = 11.5 * 3600;
		double timeendTime = 18 * 3600 + 30;
		if (nowTimeInSeconds >= finalsBeginTimeMin && nowTimeInSeconds <= finalsEndTimeMax) 
		{
			if (nowTime >= timeBedgin && nowTime <= timeendTime) 
			{
				isShow = false;
			}
		}

		return isShow;
	}

	/// <summary>
	/// Joins ids within a team with '+' and teams with '|'. For example, teams [a,b], [c], [] give
	/// "a+b|c|".
	/// </summary>
	public void SaveChallengeTeam()
	{
		string str = "";
		for (int j = 0; j < attackTeam.Length; j++) 
		{
			List<string> cateam = attackTeam [j];

			for (int i = 0; i < cateam.Count; i++) 
			{
				if (i == cateam.Count - 1)
					str += cateam [i];
				else
					str += cateam [i]+ "+";
			}
			if (j != attackTeam.Length - 1)
				str += "|";
		}

		if (string.IsNullOrEmpty (str))
			return;

		PlayerPrefs.SetString(UserInfoModel.inst.Uid+"HonourwarChallengeTeam",str);
	}


	/// <summary>
	/// Joins the guard slots with '+'. A null slot becomes empty, so {"x", null, "z"} gives "x++z".
	/// </summary>
	public void SaveChallengeGuard()
	{
		string str = "";

		for (int j = 0; j < GuardAttactTeam.Length; j++) 
		{
			if (j == GuardAttactTeam.Length - 1)
				str += GuardAttactTeam [j];
			else
				str += GuardAttactTeam [j]+ "+";
		}

		if (string.IsNullOrEmpty (str))
			return;

		PlayerPrefs.SetString(UserInfoModel.inst.Uid+"ChallengeGuard",str);
	}

	/// <summary>
	/// Rebuilds GuardAttactTeam at its current length from the saved string. Slots with no saved
	/// part stay null; a missing key reads as an empty string, so only slot 0 is set, to "".
	/// </summary>
	public void GetChallengeGuard()
	{
		string guard = PlayerPrefs.GetString (UserInfoModel.inst.Uid+"ChallengeGuard");
		string[] tempinfo = guard.Split('+');
		string[] temp = new string[GuardAttactTeam.Length];
		for (int i = 0; i < tempinfo.Length; i++) 
		{
			temp[i] = tempinfo[i];
		}
		GuardAttactTeam = temp;
	}


	/// <summary>
	/// Does nothing if the first attack team already has members. A saved value counts only if it
	/// splits into exactly three '|' parts. Otherwise, including a missing key, which reads as ""
	/// and gives one part, the guard teams are used.
	/// </summary>
	public void GetChallengeTeam()
	{
		if (attackTeam[0] != null && attackTeam[0].Count > 0)
			return;

		string challengeStr = PlayerPrefs.GetString (UserInfoModel.inst.Uid+"HonourwarChallengeTeam");
		if (challengeStr == null) {
			// Array.Clone copies only the array, so attackTeam then shares the same three List
			// instances with guardTeam until an entry is replaced.
			attackTeam = (List<string>[])guardTeam.Clone ();
		} else 
		{
			try {
				string[] teamStr = challengeStr.Split ('|');
				if (teamStr == null || teamStr.Length < 3 || teamStr.Length > 3) {
					attackTeam = (List<string>[])guardTeam.Clone ();
				} else {
					for (int i = 0; i < teamStr.Length; i++) {
						if (teamStr [i] == null) {
							attackTeam = (List<string>[])guardTeam.Clone ();
							return;
						}
					
						string[] strB = teamStr [i].Split ('+');
						if (strB == null || strB.Length == 0) {
							attackTeam = (List<string>[])guardTeam.Clone ();
							return;
						}

						List<string> listB = new List<string>();
						for (int j = 0; j < strB.Length; j++) 
						{
							// Empty ids are dropped, so "a++b" gives [a, b] and an empty part
							// gives an empty team.
							if (!string.IsNullOrEmpty(strB[j]))
								listB.Add(strB[j]);
						}
						attackTeam [i] = listB;
					}
				}
			} catch (Exception e) {
				// If parsing throws, the saved key is removed so the bad value is not read again.
				PlayerPrefs.DeleteKey (UserInfoModel.inst.Uid+"HonourwarChallengeTeam");
				attackTeam = (List<string>[])guardTeam.Clone ();
			}
		}
	}

	/// <summary>
	/// Maps the stage to the size of its bracket and halves it on a win; a loss leaves FinalRank
	/// unchanged. For example, a win in Finals8To4 sets 4. Stages not listed use 64.
	/// </summary>
	public void SetFinalRank(bool iswin)
	{
		int tempRank = 64;
		if (currentStage == HonourWarStage.Finals64To32)
			tempRank = 64;
		else if (currentStage == HonourWarStage.Finals32To16)
			tempRank = 32;
		else if (currentStage == HonourWarStage.Finals16To8)
			tempRank = 16;
		else if(currentStage == HonourWarStage.Finals8To4)
			tempRank = 8;
		else if(currentStage == HonourWarStage.Finals4To2)
			tempRank = 4;
		else if(currentStage == HonourWarStage.Finals2To1)
			tempRank = 2;

		if (iswin)
			FinalRank = tempRank / 2;
	}

	/// <summary>
	/// Picks the cost by the number of purchases already made and clamps to the last entry. With
	/// costs [10, 20, 50] and 5 purchases, it returns 50. Returns 0 if the config is missing.
	/// </summary>
	public int GetBuyChanllengeTimeCost()
	{
		HonourWarConfig honor = GameConfig.get<HonourWarConfig>("1");
		if (honor == null)
			return 0;
		int count = honor.buyChanllengeCost.Length;
		if (count > alreadyBuyChallengeCount)
			return honor.buyChanllengeCost[alreadyBuyChallengeCount];
		else
			return honor.buyChanllengeCost[count- 1];
	}
	public int GetBuyRefreshTimeCost()
	{
		HonourWarConfig honor = GameConfig.get<HonourWarConfig>("1");
		if (honor == null)
			return 0;
		int count = honor.buyRefreshCos.Length;

		if (count > alreadyBuyRefreshCount)
			return honor.buyRefreshCos[alreadyBuyRefreshCount];
		else
			return honor.buyRefreshCos[count - 1];
	}
	/// <summary>
	/// Maps 1 to 8 onto A to H; any other number gives an empty string.
	/// </summary>
	public string GetGroupByNum(int num)
	{
		if (num == 1)
			return "A";
		else if (num == 2)
			return "B";
		else if (num == 3)
			return "C";
		else if (num == 4)
			return "D";
		else if (num == 5)
			return "E";
		else if (num == 6)
			return "F";
		else if (num == 7)
			return "G";
		else if (num == 8)
			return "H";
		else 
			return string.Empty;
	}

	public int myIntegral;
	public int myGroup;
	public int remainChallengeCount;
	public int alreadyBuyChallengeCount;
	public int remainRefreshCount;
	public int alreadyBuyRefreshCount;
	public string[] serverGroup;


	public bool IsEnroll;
	public int MyPointRank;
	public int MyTodayPointRank;
	public int MyTodayPoint;
	public long NextRefreshFightTime;


	public HonourRankType CurRankType;
	public int CurRankGroup;
	public int MyLastRank;


	public SmallLotteryData LotteryData;

	public HonourWarStage SupportCurStage;
	public int SupportCount;

	public HonourWarStage GuessCurStage;
	public bool IsHasSurpriseBox{
		get {
			return LotteryData.BoxCount > 0;
		}
	}

	/// <summary>
	/// Returns 1 while any lottery box is held and 0 otherwise; args is not read.
	/// </summary>
	public int GetIconShowTips(params object[] args)
	{
		if (IsHasSurpriseBox)
			return 1;
		return 0;
	}

	/// <summary>
	/// Hidden until funOpenTime seconds have passed since STime.onlineTime. For example, with
	/// funOpenTime 600 it becomes visible 600 seconds after onlineTime.
	/// </summary>
	public bool IsVisible()
	{
		if(funOpenTime == 0)
			funOpenTime = this.HonourWarConfig.funOpenTime;
		if((STime.onlineTime + funOpenTime) > STime.getNowUnixTime())
			return false;
		return true;
	}

	/// <summary>
	/// Ranks 1 and 2 have their own names; higher ranks fall into tiers up to 4, 8, 16, 32 and 64.
	/// Anything else, including 0, gives "".
	/// </summary>
	public string GetRankNameByRank(int rank)
	{
		if(rank == 1)
			return Lang.get("HonourWar_champion");
		else if(rank == 2)
			return Lang.get("HonourWar_second");
		else if(rank> 2 && rank <= 4)
			return Lang.get("HonourWar_four");
		else if(rank > 4 && rank <= 8)
			return Lang.get("HonourWar_rank8");
		else if(rank > 8 && rank <= 16)
			return Lang.get("HonourWar_rank16");
		else if(rank > 16 && rank <= 32)
			return Lang.get("HonourWar_rank32");
		else if(rank > 32 && rank <= 64)
			return Lang.get("HonourWar_rank64");
		else 
			return "";
	}


	public bool IsShowBoxRedPoint(){
		return (LotteryData.BoxCount > 0);
	}



	/// <summary>
	/// The stored flag wins first. Inside the guess window, it is red while any of the four picks
	/// is still null.
	/// </summary>
	public bool IsShowGuessRedPoint()
	{
		if (IsGuessRedPoint)
			return true;

		bool isTime = this.IsInGuessTime();
		if (isTime) 
		{
			for (int i = 0; i < GuessPlayerArr.Length; i++) 
			{
				HonourWarRivalInfo rivalInfo = GuessPlayerArr[i];
				if (rivalInfo == null)
					return true;
			}
			return false;
		}
		else
			return IsGuessRedPoint;
	}

	/// <summary>
	/// Also changes data: an entry with state 0 whose stage is later than the current one, or is
	/// the current one but not yet started, is set to state 4. Stages are compared as integers
	/// through GetHashCode. Returns true if any entry is still at state 0.
	/// </summary>
	public bool IsShowSupportRedPoint()
	{
		for (int i = 0; i < SupportData.Count; i++) 
		{
			HonourWarSupportInfo tempInfo = SupportData [i];
			if (tempInfo.state == 0) 
			{
				if (tempInfo.stage > currentStage.GetHashCode ())
					tempInfo.state = 4;
				else if(tempInfo.stage == currentStage.GetHashCode () && beginTime > STime.getNowUnixTime())
					tempInfo.state = 4;
			}


			if (tempInfo.state == 0) {
				return true;
			}
		}
		return false;
	}


	public bool IsShowPointAwardRedPoint()
	{
		return IsRankAwardRedPoint;
	}


	/// <summary>
	/// Checks run in order: nothing shows before the feature opens. In Enroll, red means not yet
	/// enrolled; after that a pending refresh counts, then an unenrolled player in Sifting.
	/// </summary>
	public bool IsRedPoint()
	{
		if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.HonourWar))
			return false;
		if (currentStage == HonourWarStage.Enroll) {
			if (IsEnroll)
				return false;
			else
				return true;
		} else if (IsRedRefresh) {
			return true;
		} else if (currentStage == HonourWarStage.Sifting) {
			if (!IsEnroll)
				return true;
			else
				return false;
		}else {
			return false;
		}
	}
}
