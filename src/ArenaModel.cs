/*
 * Holds arena data classes built from server strings and reports, plus the ArenaModel state
 * reached through Inst. ArenaModel derives red-dot and icon-tip counts from ArenaInfoData, the
 * points-reward info and the reward config. It decides whether to offer sharing by comparing ranks
 * against ShareArenaRankConfig thresholds, and it schedules an arena-info refresh once the
 * challenge wait time runs out.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class ArenaOpponentRoleInfo:Skin
{
  public string level;
  public int star;
  public int stage;
  public int fight;
  public string roleSid;

  public ArenaOpponentRoleInfo()
  {}

  /// <summary>
  /// Expects comma-separated fields in the order sid, level, stage, star, fight, then an optional
  /// roleSid; fewer than five fields throws. Example: "a,12,3,4,900" gives SkinSid "a", level "12",
  /// stage 3, star 4, fight 900 and a null roleSid.
  /// </summary>
  public ArenaOpponentRoleInfo(string roleStr)
  {
    string[] infos = roleStr.Split(',');
    SkinSid = infos[0];
    level = infos[1];
    stage = Utils.StrToInt(infos[2]);
    star = Utils.StrToInt(infos[3]);
	fight = Utils.StrToInt(infos[4]);
	if(infos.Length > 5)
		roleSid = infos[5];
  }

  public string toString()
  {
      // Writes the fields in the order the string constructor parses them; a null roleSid becomes
      // an empty trailing field.
      return SkinSid + "," + level + "," + stage + "," + star + "," + fight + "," + roleSid;
  }
}

public class ArenaOpponentInfo
{
	public string oppoentIndex;
  public string opponentId;
  public string style;
  public string fight;
  public string level;
  public string rank;
  public string name;
  public string likingNum;
  public string sceneId;
  public List<ArenaOpponentRoleInfo> oppoentRoleInfos;
  public List<ArenaOpponentRoleInfo> shRoleInfos;
  public List<ArenaOpponentRoleInfo> myRoleInfos;

  public ArenaOpponentInfo()
  {
  }

  /// <summary>
  /// Takes the role lists from the report by reference, so changes to them are shared. opponentId,
  /// rank, shRoleInfos and the other unset fields stay null.
  /// </summary>
  public ArenaOpponentInfo(ArenaBattleReportInfo reportInfo)
  {
   style = reportInfo.OpponentIcon;
   level = reportInfo.OpponentLevel;
   name = reportInfo.OpponentName;
   fight = reportInfo.OppoentFight;
   oppoentRoleInfos = reportInfo.oppoentRoleInfos;
   myRoleInfos = reportInfo.myOppoentRoleInfos;
  }
}

public class ArenaBattleReportInfo
{
   public bool IsWin;
   public int changeWay;
   public string RankChange;
   public string OpponentIcon;
   public string OpponentLevel;
   public string OpponentName;
   public string OppoentFight;
   public string BattleTime;
   public string BattleLogId;
   public int AtkOrDef;
  public List<ArenaOpponentRoleInfo> oppoentRoleInfos;
  public List<ArenaOpponentRoleInfo> myOppoentRoleInfos;
}

public class RewardInfo
{
    public Def.GoodsResType ResType;
    public string ItemSid;
    public int Count;
}

public class ArenaPointsRewardInfo
{
    public List<string> PointsRewardGetInfo;
}

public class ArenaInfo
{
  private List<ArenaOpponentInfo> oppoentsInfo;
  private List<ArenaBattleReportInfo> battleReportInfos;

  public string myHightestRank;
  public string myFight;
  public string myRank;

  /// <summary>
  /// CheckChallengeTimes requires this to be 0 or less, and OnDelayRun adds 1.5 to it to get the
  /// refresh delay.
  /// </summary>
  public int NextChallengeWaitTime; 
  public int LeftchallengeTimes;   
  public int FreeChangeTimes;
  public int ChangeTimes;
  public int ChallengeTimes;
  /// <summary>
  /// Created lazily, so callers always get a list even before any data arrives.
  /// </summary>
  public List<ArenaOpponentInfo> OppoentsInfo
  {
      get
      {
          if (oppoentsInfo == null)
              oppoentsInfo = new List<ArenaOpponentInfo>();

          return oppoentsInfo;
      }
  }

  public List<ArenaBattleReportInfo> BattleReportInfos {
      get
      {
          if (battleReportInfos == null)
              battleReportInfos = new List<ArenaBattleReportInfo>();
          return battleReportInfos;
      }
  }

  public ArenaInfo()
  {
  }
}

public class ArenaModel : BaseModel, IIconTips
{
  public const string SD_OPEN_FIRST_KEY = "ArenaSDOpenFirstKey";
  public const string SD_HAVE_HINT_KEY = "ArenaSDHaveHint";

  public GameOverData GameOverData;
  
	public int ArenaPoints;//荣耀点

  public int m_lastRank;
  public int currentRank;
  public int TheBestRank;//最高名次
  private int currentShareRank;

  public string currentFightOppoentName;
  public string currentFightOppoentStyle;
  public int m_currentFightOpponetLevel;
  public ArenaOpponentInfo currentFightRole;

  public const int m_arenaLevelLimit = 8;
  public int isCanReward;

  public List<string> AttackGuardRoles = new List<string>();
  public List<string> DefineceGuardFighterRoles;


  private ArenaInfo arenaInfoData;
  public ArenaInfo ArenaInfoData
  {
      get
      {
          if (arenaInfoData == null)
              arenaInfoData = new ArenaInfo();
          return arenaInfoData;
      }
  }

  /// <summary>
  /// Sets both counters to a fixed 5 and clears the points; the ranks and lists are left unchanged.
  /// </summary>
  public void ResetArenaInfoData()
  {
	  ArenaPoints = 0;
	  ArenaInfoData.FreeChangeTimes = 5;
	  ArenaInfoData.LeftchallengeTimes = 5;
  }
 
  private bool isFiveToFlush = false;

  public bool IsFiveToFlush()
  {
      DateTime now = STime.getNowDateTime(0);
      // True only at 5:00:00 exactly.
      isFiveToFlush = now.Hour == 5 && now.Minute == 0 && now.Second == 0;
      return isFiveToFlush;
  }

  public bool IsShare = false;

  public bool isShowShare=false;
  
  public int shareRank=0;


  public static ArenaModel Inst
  {
      get { return Facade.getModuleModel<ArenaController, ArenaModel>(); }
  }
  /// <summary>
  /// Tiers: ranks 1, 2 and 3 each have their own text, 4–100 and 101–2000 map to guild-fight
  /// levels, and 2001–10000 map to ArenaRuleMyRankTeam. Example: rank 50 gives GuildFight_level4. A
  /// rank of 0, a negative rank or one above 10000 keeps the ScriptLang_145 default.
  /// </summary>
  public string GetTeamByRank(int rank)
    {
        string team = Lang.get("ScriptLang_145");
        if (rank == 1)
        {
            team = Lang.get("ScriptLang_146");
        }
        else if (rank == 2)
        {
            team = Lang.get("ScriptLang_147");
        }
        else if (rank == 3)
        {
            team = Lang.get("ScriptLang_148");
        }
        else if (rank > 3&&rank<=100)
        {
            team = Lang.get("GuildFight_level4");
        }
        else if (rank > 100&&rank<=2000)
        {
            team = Lang.get("GuildFight_level3");
        }
        else if (rank > 2000 && rank <= 10000)
        {
            team= Lang.get("ArenaRuleMyRankTeam");
        }
        return team;
    }
    public bool CheckLevelLimit()
  {
    if (UserInfoModel.inst.Lv >= 8)
     return true;

    return false;
  }

  public bool CheckCanSweep(int roleRank)
  {
    // Caps the player's rank at 10000; a capped value of 10000 blocks sweeping.
    int myRank = int.Parse(ArenaInfoData.myRank) > 10000 ? 10000 : ClassStaticEx.ToInt(ArenaInfoData.myRank);
    if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.ArenaSD, null, null)
        && myRank != 10000)
    {
        // The first-open tip is shown once per Uid, remembered in PlayerPrefs under
        // SD_OPEN_FIRST_KEY.
        string IsOpenArenaSD = PlayerPrefs.GetString(SD_OPEN_FIRST_KEY);
        if (!IsOpenArenaSD.Equals(UserInfoModel.inst.Uid))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("arena_sd_first_open"));
            PlayerPrefs.SetString(SD_OPEN_FIRST_KEY, UserInfoModel.inst.Uid);
            PlayerPrefs.Save();
        }

      // Sweep is allowed only against a numerically larger rank. Example: myRank 500 and roleRank
      // 800 gives true.
      return roleRank > myRank;
    }

    return false;
  }

  public int GetIconShowTips(params object[] args)
  {
      if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena, null, null))
      {
          return 0;
      }

      int count = 0;
      // From ArenaUIView only the points reward counts; elsewhere, challenge availability is
      // checked if no reward is pending. In either case, GalaxyBattle tips turn a 0 into 1, so the
      // result is always 0 or 1.
      if (args.Length > 0 && args[0].ToString().Equals("ArenaUIView"))
      {
          count = CheckPointReward() ? 1 : 0;
      }
      else
      {
          count = CheckPointReward() ? 1 : 0;
          if (count <= 0)
              count = CheckChallengeTimes() ? 1 : 0;

      }

      if (count <= 0)
      {
          if (GalaxyBattleModel.inst.GetIconShowTips() > 0)
          {
              return 1;
          }
      }

      return count;
  }

  public bool IsVisible()
  {
      return true;
  }

  /// <summary>
  /// Same rule as GetIconShowTips without the view argument, but without the GalaxyBattle fallback.
  /// </summary>
  public bool CheckArenaRedPoint()
  {
      // Returns false when the arena is closed.
      if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Arena, null, null))
      {
          return false;
      }

      int count = 0;
      count = CheckPointReward() ? 1 : 0;
      if (count <= 0)
          count = CheckChallengeTimes() ? 1 : 0;

      return count > 0;
  }

  public bool CheckPointReward()
  {
      // A nonzero server flag decides at once. Otherwise the config is scanned for any reward id
      // not yet claimed whose points threshold is at or below ArenaPoints. Example: 300 points and
      // an unclaimed 200-point entry gives true. With RewardInfo null, the flag alone decides.
      bool Reward = (isCanReward == 0)?false : true;


      if (!Reward && RewardInfo != null)
      {
          Dictionary<string, ConfigData> cdata = Config.getConfig<ArenaPointsRewardConfig>();
          foreach (KeyValuePair<string, ConfigData> kvp in cdata)
          {
              ArenaPointsRewardConfig config = kvp.Value as ArenaPointsRewardConfig;
              if (!RewardInfo.PointsRewardGetInfo.Contains(config.id))
              {
                  if (ArenaPoints >= config.points)
                  {
                      Reward = true;
                      break;
                  }
              }
          }
      }

      return Reward;
  }

  private bool CheckChallengeTimes()
  {
      if (ArenaInfoData.LeftchallengeTimes > 0 && ArenaInfoData.NextChallengeWaitTime <= 0)
          return true;

      return false;
  }


  DateTime mNowDateTime;
  public bool isOpenArenaShop = true;
  IEnumerator UpdateIsopenStore()
  {
      while (true)
      {
          // Polls once a second and accepts 21:00:00 to 21:00:02, since a one-second wait can step
          // past the exact second. Nothing here sets the flag back to true.
          yield return new WaitForSeconds(1);
          mNowDateTime = STime.getNowDateTime(0);
          if (mNowDateTime.Hour == 21 && mNowDateTime.Minute == 0 && mNowDateTime.Second <= 2)
              isOpenArenaShop = false;

      }
  }

 
  
  public bool CanShowShareView()
  {   
      bool canShow = false;
      shareRank = 0;
      // Treats the config keys as rank thresholds, visited in dictionary order, and keeps the
      // first match. If the current rank differs from the best, the threshold must lie at or above
      // the current rank and below the best; otherwise the last rank is compared instead. Example:
      // last 120, current 90, best 90 and key 100 gives shareRank 100.
      foreach (KeyValuePair<string,ConfigData> kvp in Config.getConfig("ShareArenaRankConfig"))
      {
          
          int rank=ClassStaticEx.ToInt(kvp.Key);
          if (Inst.currentRank != Inst.TheBestRank)
          {   
              if (Inst.currentRank <= rank && Inst.TheBestRank > rank)
              {
                  canShow  = true;
                  shareRank = rank;
                  break;
              }
                 
          }
          else
          {   
              if(Inst.currentRank <= rank && Inst.m_lastRank > rank)
              {
                  canShow  = true;
                  shareRank = rank;
                  break;
              }
          }
      }
      return canShow;
  }

  public void CheckShare()
  {
      int shareRankLast=0;
      IsShare = false;
      Dictionary<string, ConfigData> cfgData = Config.getConfig<ShareArenaRankConfig>();
      // Keeps the last visited rank and stops at the first rank above TheBestRank. Example: ranks
      // 10, 100, 1000 with best 50 stop at 100.
      foreach(ShareArenaRankConfig arenaRankEntry in cfgData.Values)
      {
          shareRankLast = arenaRankEntry.rank;
          if (TheBestRank < arenaRankEntry.rank)
          {
              break;
          }
      }
      // Sharing is offered only when that tier is lower than the one stored by the previous call.
      // The stored value starts at 0, so the first call never offers sharing.
      if (currentShareRank > shareRankLast)
          IsShare = true;

      currentShareRank = shareRankLast;
  }
  public bool startFight = false;

  void AddCoolDown()
  {
      CallBack<object> callBack = new CallBack<object>((obj) =>
      {
          GlobalEvent.dispatch(eEventName.CoolDown);
      });

      // Re-fetches arena info and raises CoolDown once it returns, so listeners read updated
      // challenge data.
      GameNetBase.getNet<ArenaNet>().GetArenaInfo(callBack);

  }

   public void OnDelayRun() {
     // Fires AddCoolDown 1.5 after the remaining wait time. RemoveDelayRun passes a new CallBack
     // wrapping the same AddCoolDown method.
     SetTimeout.add(ArenaInfoData.NextChallengeWaitTime + 1.5f, new CallBack(AddCoolDown), true, true);
   } 

   public void RemoveDelayRun() {
    SetTimeout.remove(new CallBack(AddCoolDown), false);
   }
   public bool roleClick = true;
   public string clickRoleSid;
   private static ArenaModel instance;
   public ArenaPointsRewardInfo RewardInfo;
}
