/*
 * Holds the client-side state for a weekly draft-and-fight PvP mode. It tracks score levels and
 * challenge counts, checks fight windows using startTime and a time config for each week, and
 * keeps the hero draft lists and the box rewards. The constructor reads the mode's config and
 * builds the box list; startTime, allHeros, enemyUser and isMySelect must be set before the time
 * and draft methods are used. During the draft, cacheHeros holds pending picks, RolePosTypeIsOk
 * checks them, and AddToMyRole/AddToEnmyRole move picks into myRoles/enmyRoles, flagging them
 * isSelect so random picks skip them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BattleSystem;

public class ThreeWorldModel : BaseModel {
	public const string BATTLE_SCENE_ID = "10119";
	public const float ThreeWorld_SKILL_DIS_TIME = 0.2f;
	public const string RANDON_PATH = "ThreeWorld/randomRole";
	public TeamFightUser CurrentPlayer;
	public TeamFightUser CurrentOpponen;
	public bool IsGameOver;

	public int maxPlayCount;//最大可挑战次数
	public int playCount { get; set; }//已经挑战次数
	public int integralCount { get; set; }//当前积分
	public int integralOldCount { get; set; }//历史积分
	public string severIp { get; set; }
	public string severPort { get; set; }
	public int winCount { get; set; }
	public int fightCount { get; set; }

	public TwWeekData LastWeekAward;
	public TwWeekData ErrorBattle;

	public bool isTryPlay;//是否试玩
	public int changeCount;//从新选择次数
	public TWPlayData playMsg;
	public DateTime startTime;
	public DateTime endTime;
	public bool gmVoice;//是否开启语音
	public string voiceUrl;//语音地址
	public int voiceTime;//语音时长
	public bool isBattleVoiceMe;//自己的是否说话
	public bool isBattleVoiceEnemy;//对方的是否说话

	public DateTime startSelectTime;//阵容选择开始时间
	public bool isMySelect;//是不是我先选择
	public bool isMy;//现在是不是我选择
	public TWUserData enemyUser;//对手信息

	public List<TWHeroData> allHeros;
	public List<string> cacheHeros;
	public List<TWHeroData> myRoles;
	public List<TWHeroData> enmyRoles;
	/// <summary>
	/// Pick counts for each draft turn, filled by InitMySelectCount; null until then, so
	/// GetMyCanSelectRole must not run before it.
	/// </summary>
	private int[] mSelectCount;
	public int rankCount;
	public List<TwRankData> rankList;

	public bool FirstRedPoint = true;
	public bool isGetInfo = false;
	public bool IsReconnectEnter = false;
	public ConnectManager mPvPConnect;
	public GamePVPNetHandler mPvPConnectHandler;
	public ThreeWorldModel() {
		gmVoice = false;
		integralCount = 0;
		isMySelect = false;
		voiceUrl = string.Empty;
		cacheHeros = new List<string>();
		myRoles = new List<TWHeroData>();
		allHeros = new List<TWHeroData>();
		rankList = new List<TwRankData>();
		enmyRoles = new List<TWHeroData>();
		// Overrides the false set above: voice is on only when the "voiceOpent" value equals 1.
		gmVoice = GameConfig.get<ThreeWorldConfig>("voiceOpent").val.ToInt().Equals(1);
		maxPlayCount = GameConfig.get<ThreeWorldConfig>("max").val.ToInt();
		voiceTime = 0;
		isBattleVoiceMe = false;
		isBattleVoiceEnemy = false;
		// Runs here so boxAwards is never null for AwardRedPoint, InitState and ChangeState.
		InitEveryDayAward();
	}

	public static ThreeWorldModel inst {
		get { return Facade.getModuleModel<ThreeWorldController, ThreeWorldModel>(); }
	}

	public bool OpenAutoFight {
		get {
			// Reads the local camp's entry in the current scene's AIAutoBattleTypes and tests it
			// with HexState against 2u, so it needs a live battle scene and PvP net manager.
			return BattleUtils.HexState(BattleSceneManager.inst.Scene.AIAutoBattleTypes[BattleSceneManager.inst.PVPNetMng.MineCamp], 2u, false);
		}
	}

	/// <summary>
	/// 开启与否
	/// </summary>
	public bool Open(bool isTips = false) {
		// Two gates: the player level must reach userLv, then the moment STime.onlineTime plus the
		// "time" value (read as a Unix time) must have passed; each failure can show its own tip.
		FunOpenConfig temp = FunOpenManager.GetInstance().GetFunCfg(eFunOpenType.ThreeWorld);

		if (temp.userLv > UserInfoModel.inst.Lv) {
			if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, temp.opendescribe, Vector3.zero);
			return false;
		} else {
			long date = STime.onlineTime + GameConfig.get<ThreeWorldConfig>("time").val.ToInt();
			if (STime.getNowDateTime() >= Utils.UnixTimeToDateTime(date)) {
				return true;
			} else {
				if (isTips) GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("threeWold_open"), Vector3.zero);
				return false;
			}
		}
	}

	public ThreeWorldLevelConfig GetNowLevel() {
		return GetLevelConfig(integralCount);
	}
	public ThreeWorldLevelConfig GetNextLevel() {
		return GetLevelConfig(integralCount, true);
	}

	/// <summary>
	/// Walks the level configs in dictionary order, keeping the last one whose threshold is at or
	/// below integral (negative thresholds skipped), and stops at the first one above it, which
	/// getNext returns instead. With thresholds 0, 100, 200 and integral 150, it returns the 100
	/// level, or the 200 level with getNext. At or above the top threshold, getNext still returns
	/// the top level. Below every threshold, it returns null, or the first level with getNext.
	/// </summary>
	public ThreeWorldLevelConfig GetLevelConfig(int integral, bool getNext = false) {
		ThreeWorldLevelConfig temp = null;
		ThreeWorldLevelConfig config;
		Dictionary<string, ConfigData> dics = Config.getConfig<ThreeWorldLevelConfig>();
		foreach (var item in dics) {
			config = item.Value as ThreeWorldLevelConfig;
			if (config.integral > integral) {
				if (getNext)
					temp = config;
				break;
			} else {
				if (config.integral >= 0)
					temp = config;
			}
		}
		return temp;
	}

	/// <summary>
	/// 检查排名是否有变化
	/// </summary>
	public int CheckRankIsChange() {
		// Compares the numeric level ids for the current and old scores, e.g. old 80 in level "1"
		// and now 150 in level "2" returns 1. Both scores must map to a level, since ids are read
		// without a null check.
		if (integralCount != integralOldCount) {
			ThreeWorldLevelConfig now = GetNowLevel();
			ThreeWorldLevelConfig config = GetLevelConfig(integralOldCount);
			if (now.id.Equals(config.id))
				return 0;
			else if (now.id.ToInt() > config.id.ToInt())
				return 1;
			else
				return -1;
		} else
			return 0;
	}

	public bool GetRedPoint() {
		// Nothing lights up while the mode is closed; after that, any one condition is enough.
		if (Open()) {
			int state = NowTimeFightState();
			if (state == 0 && maxPlayCount > playCount)
				return true;
			if ((state == 0 || state == 3) && FirstRedPoint)
				return true;
			if (AwardRedPoint())
				return true;
			if (LastWeekAward != null)
				return true;
			if (ErrorBattle != null)
				return true;
		}
		return false;
	}

	public bool IsOver() {
		DateTime now = STime.getNowDateTime();
		// The season window is half-open: startTime counts as running, endTime as over.
		if (now >= startTime && now < endTime)
			return false;
		else
			return true;
	}

	public bool NowdayIsFightDay() {
		return NowTimeFightState().Equals(0);
	}

	/// <summary>
	/// 0当前是战斗日且在战斗时间   1当前不是战斗日   2战斗时间已过   3当前是战斗日但不在战斗时间
	/// </summary>
	public int NowTimeFightState() {
		DateTime now = STime.getNowDateTime();
		// DayOfWeek gives Sunday as 0; it is mapped to 7 so days run 1 (Monday) to 7 (Sunday) for
		// WeekIsOk.
		int day = (int)now.DayOfWeek;
		if (day == 0)
			day = 7;
		// Whole weeks since startTime, truncated, e.g. 10 days in gives 1; this is the key of the
		// time config for that week.
		int weekCount = (int)((now - startTime).TotalDays / 7);
		if (GameConfig.contains<ThreeWorldTimeConfig>(weekCount.ToString())) {
			ThreeWorldTimeConfig config = GameConfig.get<ThreeWorldTimeConfig>(weekCount.ToString());
			if (config != null) {
				// Sunday from 23:30 on counts as past fight time, whatever the week's config says.
				if (day.Equals(7) && now.Hour.Equals(23) && now.Minute >= 30) {
					return 2;
				} else if (config.WeekIsOk(day)) {
					if (config.TimeIsOk(now))
						return 0;
					return 3;
				} else {
					return 1;
				}
			}
		}
		// A week with no time config is treated as not a fight day.
		return 1;
	}

	/// <summary>
	/// 获取距离下一次匹配时间
	/// </summary>
	public float GetNextMatchTime() {
		float count = 0;
		DateTime now = STime.getNowDateTime();
		DateTime nextTime;
		int day = (int)now.DayOfWeek;
		if (day == 0)
			day = 7;
		int weekCount = (int)((now - startTime).TotalDays / 7);
		if (weekCount > 0){
			ThreeWorldTimeConfig config = GameConfig.get<ThreeWorldTimeConfig>(weekCount.ToString());

			float next = config.GetNextTime(now);
			// next is used as seconds after today's midnight, e.g. 72000 is 20:00, so at 19:00 the
			// result is 3600. If today is not a fight day or next is not positive, the target is
			// the next midnight.
			if (config.WeekIsOk(day) && next > 0){
				nextTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddSeconds(next);
			}else{
				nextTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(1);
			}

			count += (float)(nextTime - now).TotalSeconds;
		}else{
			// Returns a flat 100 seconds when weekCount is not positive.
			count = 100;
			Log.l("=======================>> error ：当前游戏时间:" + now + "   本期开始时间" + startTime);
		} 
		
		return count;
	}

	public float GetNextRestTime() {
		float count = 0;
		DateTime now = STime.getNowDateTime();
		DateTime nextTime;
		int day = (int)now.DayOfWeek;
		if (day == 0)
			day = 7;
		int weekCount = (int)((now - startTime).TotalDays / 7);
		// No contains check here, so a config must exist for the current week.
		ThreeWorldTimeConfig config = GameConfig.get<ThreeWorldTimeConfig>(weekCount.ToString());
		int next = config.GetNowEnd(now);

		if (config.WeekIsOk(day) && next > 0) {
			// The +1 puts the countdown one second past the configured end.
			nextTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddSeconds(next + 1);
		} else {
			nextTime = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0).AddDays(1);
		}

		count += (float)(nextTime - now).TotalSeconds;
		return count;
	}


	public ThreeWorldTimeConfig GetTime() {
		DateTime now = STime.getNowDateTime();
		int weekCount = (int)((now - startTime).TotalDays / 7);
		ThreeWorldTimeConfig config = GameConfig.get<ThreeWorldTimeConfig>(weekCount.ToString());
		return config;
	}

	public bool RolePosTypeIsOk(bool tips = false) {
		// Simulates adding each pending pick to a copy of myRoles and fails at the first hero that
		// pushes its position type past the "job" limit; no pending picks means true.
		if (cacheHeros.Count > 0) {
			DefRole.eRolePosType type;
			List<TWHeroData> temp = new List<TWHeroData>();
			if (myRoles.Count > 0){
				TWHeroData[] cs = new TWHeroData[myRoles.Count];
				myRoles.CopyTo(cs);
				temp.AddRange(cs);
			}
			int count = GameConfig.get<ThreeWorldConfig>("job").val.ToInt();
			TWHeroData hero;
			for (int i = 0; i < cacheHeros.Count; i++) {
				// Every cached sid must exist in allHeros; the hero is used without a null check.
				hero = allHeros.Find(k => k.sid.Equals(cacheHeros[i]));
				type = hero.baseConfig.RolePosType;
				temp.Add(hero);
				if (GetRolePosTypeCount(temp, type) > count) {
					if (tips) {
						switch (type) {
							case DefRole.eRolePosType.Near:
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_FrontMaxCount", count.ToString()), Vector3.zero);
								break;
							case DefRole.eRolePosType.Middle:
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_MiddeleMaxCount", count.ToString()), Vector3.zero);
								break;
							case DefRole.eRolePosType.Far:
								GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Artifact_BackMaxCount", count.ToString()), Vector3.zero);
								break;
						}
					}
					return false;
				}
			}
		}
		return true;
	}

	public int GetRolePosTypeCount(List<TWHeroData> list, DefRole.eRolePosType type) {
		int count = 0;
		if (list.Count > 0) {
			for (int i = 0; i < list.Count; i++) {
				if (list[i].baseConfig.RolePosType.Equals(type))
					count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Fills cacheHeros with up to count random, not-yet-drafted heroes that respect the position
	/// limit.
	/// </summary>
	public void RandomSelectRoleBy(int count) {
		if (count > 0) {
			int temp;
			TWHeroData hero;
			List<TWHeroData> tList = new List<TWHeroData>();
			if (myRoles.Count > 0) {
				TWHeroData[] cs = new TWHeroData[myRoles.Count];
				myRoles.CopyTo(cs);
				tList.AddRange(cs);
			}
			List<int> indexList = new List<int>();
			int maxCount = GameConfig.get<ThreeWorldConfig>("job").val.ToInt();
			// Earlier pending picks are dropped, so the result is only this draw.
			cacheHeros.Clear();
			while (true) {
				// indexList records every tried index, so each hero is drawn at most once; once
				// all are tried, the loop ends even if fewer than count were picked.
				if (indexList.Count >= allHeros.Count)
					break;
				temp = UnityEngine.Random.Range(0, allHeros.Count);
				if (indexList.Contains(temp))
					continue;
				indexList.Add(temp);
				hero = allHeros[temp];
				// Drafted heroes stay in indexList, so they are not drawn again.
				if (hero.isSelect)
					continue;
				tList.Add(hero);
				// A hero is kept only while its position count, including this hero, stays within
				// the "job" limit. Otherwise it is taken out of the working list again.
				if (GetRolePosTypeCount(tList, hero.baseConfig.RolePosType) <= maxCount) {
					cacheHeros.Add(hero.sid);
					count--;
				} else {
					tList.Remove(hero);
				}
				if (count <= 0)
					break;
			}
		} else {
			Log.l("不能选择0个角色");
		}
	}

	public string GetMyChooseRole() {
		if (cacheHeros.Count > 0) {
			string temp = string.Empty;
			// Comma-joins the pending sids, e.g. "11" and "12" become "11,12".
			for (int i = 0; i < cacheHeros.Count; i++) {
				temp += cacheHeros[i];
				if (!i.Equals(cacheHeros.Count - 1))
					temp += ",";
			}
			return temp;
		} else
			return string.Empty;
	}

	public void AddToMyRole(string sid) {
		// A sid already in the list is ignored; a new sid must exist in allHeros. isSelect keeps
		// RandomSelectRoleBy from drawing it again.
		TWHeroData hero = myRoles.Find(k => k.sid.Equals(sid));
		if (hero == null) {
			hero = allHeros.Find(k => k.sid.Equals(sid));
			hero.isSelect = true;
			myRoles.Add(hero);
		}
	}

	public void AddToEnmyRole(string sid) {
		TWHeroData hero = enmyRoles.Find(k => k.sid.Equals(sid));
		if (hero == null) {
			hero = allHeros.Find(k => k.sid.Equals(sid));
			hero.isSelect = true;
			enmyRoles.Add(hero);
		}
	}


	public void InitMySelectCount() {
		// The first picker reads "no1" and the second "no2"; a value such as "1+2+2" gives turns
		// of 1, 2 and 2 picks.
		ThreeWorldConfig temp = GameConfig.get<ThreeWorldConfig>(isMySelect ? "no1" : "no2");
		string[] strs = temp.val.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
		mSelectCount = new int[strs.Length];
		for (int i = 0; i < mSelectCount.Length; i++)
			mSelectCount[i] = strs[i].ToInt();
	}

	public void RandomRole() {
		// The key depends only on the two uids, not their order: endings 37 and 58 give 95 % 3 =
		// 2, so "msg2" is read.
		int my = GetLast2Int(UserInfoModel.inst.Uid);
		int enemy = GetLast2Int(enemyUser.uid);
		string key = ((my + enemy) % 3).ToString();
		string val = GameConfig.get<ThreeWorldConfig>(string.Format("msg{0}", key)).val;
		// Each '+' part is an "a,b" pair of hero indices, which must be within allHeros.
		string[] strs = val.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
		string[] strArray;
		int[][] arr = new int[strs.Length][];
		for (int k = 0; k < arr.Length; k++) {
			strArray = strs[k].Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			arr[k] = new int[2];
			arr[k][0] = strArray[0].ToInt();
			arr[k][1] = strArray[1].ToInt();
		}
		TWHeroData temp;
		TWHeroData[] tList = new TWHeroData[allHeros.Count];
		allHeros.CopyTo(tList);
		// The list is cleared and refilled rather than replaced, so other holders of allHeros see
		// the new order.
		allHeros.Clear();
		for (int i = 0; i < arr.Length; i += 2) {
			temp = tList[arr[i][0]];
			tList[arr[i][0]] = tList[arr[i][1]];
			tList[arr[i][1]] = temp;
		}
		allHeros.AddRange(tList);
	}

	/// <summary>
	/// Keeps only the last two characters, e.g. "12345" gives 45; strings of two or fewer
	/// characters are used whole.
	/// </summary>
	private int GetLast2Int(string str){
		if (str.Length > 2){
			str = str.Substring(str.Length - 2, 2);
		}
		return str.ToInt();
	}

	public int GetMyCanSelectRole() {
		// Adds up turn sizes until the sum equals myRoles.Count and returns the next turn's size,
		// or 0 after the last turn. With {1,2,2} and 3 picked, the sums are 1 then 3, so it
		// returns 2. With no picks, or when no sum matches, it returns the first turn's size.
		if (myRoles.Count > 0) {
			int count = 0;
			for (int i = 0; i < mSelectCount.Length; i++) {
				count += mSelectCount[i];
				if (count == myRoles.Count) {
					if (i < mSelectCount.Length - 1) {
						return mSelectCount[i + 1];
					} else {
						return 0;
					}
				}
			}
		}
		return mSelectCount[0];
	}

	public int GetMySelectRoleCount() {
		// Total picks over all turns; 0 if InitMySelectCount has not run.
		int tempCount = 0;
		if (mSelectCount != null) {
			for (int i = 0; i < mSelectCount.Length; i++) {
				tempCount += mSelectCount[i];
			}
		}
		return tempCount;
	}

	public List<TeamFightRole>[] GetMyTeamFightRole() {
		return GetTeamFightRole(myRoles);
	}

	private List<TeamFightRole>[] GetTeamFightRole(List<TWHeroData> list) {
		// Builds one team holding every hero of the list in list order, with HeroSid copied from
		// the sid.
		List<TeamFightRole>[] teams = new List<TeamFightRole>[1];
		teams[0] = new List<TeamFightRole>();

		for (int i = 0; i < list.Count; i++) {
			TeamFightRole temp = new TeamFightRole();
			temp.id = list[i].sid;
			temp.level = list[i].lv.ToString();
			temp.icon = list[i].baseConfig.icon;
			temp.stage = list[i].stage;
			temp.star = list[i].star;
			temp.HeroSid = temp.id;
			teams[0].Add(temp);
		}
		return teams;
	}

	public TeamFightUser GetEnemyTeamFightUser() {
		TeamFightUser user = new TeamFightUser();
		// NPC opponents are sent with uid "0" instead of their own uid.
		if (enemyUser.isNpc)
			user.Uid = "0";
		else
			user.Uid = enemyUser.uid;
		user.Name = enemyUser.name;
		user.Lv = enemyUser.lv;
		user.Icon = enemyUser.style;
		user.Server = enemyUser.serverName;
		user.Integral = enemyUser.integral;
		user.Model = GameUtils.GetUserIconId(enemyUser.style);
		user.Teams = GetTeamFightRole(enmyRoles);
		user.IsNpc = enemyUser.isNpc;
		return user;
	}

	public void CheckNowUserSelect() {
		if (myRoles.Count == 0 && enmyRoles.Count == 0) {
			isMy = isMySelect;
		} else if (isMySelect) {
			if (myRoles.Count > enmyRoles.Count)
				isMy = false;
			else
				isMy = true;
		} else {
			if (myRoles.Count > enmyRoles.Count)
				isMy = false;
			else
				isMy = true;
		}
	}

	public List<TwBoxData> boxAwards;//宝箱信息
	private void InitEveryDayAward() {
		boxAwards = new List<TwBoxData>();
		// One box per reward config entry, in dictionary order.
		Dictionary<string, ConfigData> dics = Config.getConfig<TwBoxAwardConfig>();
		foreach(var item in dics)
			boxAwards.Add(new TwBoxData(item.Value as TwBoxAwardConfig));
	}

	/// <summary>
	/// 是否有可领取的宝箱
	/// </summary>
	public bool AwardRedPoint() {
		if (boxAwards.Count > 0) {
			for (int i = 0; i < boxAwards.Count; i++) {
				// A box is claimable once playCount, the number of challenges played, reaches its
				// points value and it is not yet taken.
				if (!boxAwards[i].isGet && playCount >= boxAwards[i].baseData.points)
					return true;
			}
		}
		return false;
	}

	public void InitState() {
		// Marks every box as not taken; ChangeState then marks single boxes by sid, and ignores
		// unknown sids.
		for (int i = 0; i < boxAwards.Count; i++) {
			boxAwards[i].isGet = false;
		}
	}

	public void ChangeState(string sid) {
		TwBoxData temp = boxAwards.Find(k => k.sid.Equals(sid));
		if (temp != null)
			temp.isGet = true;
	}
}
