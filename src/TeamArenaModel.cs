/*
 * Holds the client-side state of the cross-server team war: the current phase, the enrolled roles,
 * the lobby and invite lists, my team, group-fight progress, support (guess) records and
 * final-stage records. Views reach the one model through the static Inst accessor and read or fill
 * these public fields directly. It also implements IIconTips: GetIconShowTips combines the phase,
 * the function-open check and the award helpers into a red-dot flag. The helpers IsGuessRed,
 * IsPointAwardRed and IsBoxAwardRed each derive one part of that flag from the stored data.
 */
using System.Collections.Generic;

public class TeamServerWarModel : BaseModel, IIconTips
{
    public const int SEND_WAIT_TIME = 30;

    public eTeamServerWarState State;
    public string[] ServerNames;
    public long BeginTime;
    public long EndTime;
    public string PlayMode;
    /// <summary>
    /// Indexed [team, slot]; the enrollment view creates it as 3 teams by 2 slots and writes it
    /// back here only after the player confirms saving.
    /// </summary>
    public RoleData[,] EnrollTeamRoles;//我报名的队伍

    public TeamServerWarTeamData[] TeamLobbyList;//战队列表
    public List<TeamServerWarBeInviteData> BeInviteList;
    public List<TeamServerWarInviteData> InviteList;
    public TeamServerWarTeamData MyTeam;
    public TeamServerWarGroupFightData GroupFightData;
    public int MyTodayPoint;//我今天得得点数
    /// <summary>
    /// Starts as an empty array rather than null, so the enrollment view's null test on it only
    /// passes if another caller assigns null.
    /// </summary>
    public TeamServerWarTeamData[] ChampionShowTeams = new TeamServerWarTeamData[0];
    public bool IsFirstJoinShowMyTeam = false;
    /// <summary>
    /// Set to true by the enrollment view when a role is auto-placed into an empty first slot while
    /// the slot after it is already filled; nothing in this file resets it.
    /// </summary>
    public bool IsMyCanForceModifyTeam = false;//阵上我是否修改过阵法
    public List<TeamWarWorldReq> WorldReqs = new List<TeamWarWorldReq>();
    /// <summary>
    /// 今天已经升级了多少段位
    /// </summary>
    public int GroupFightAwardStage;
    public int MyLevel = 1;//默认未升级
    /// <summary>
    /// Only ContainsKey is read here: an award id counts as claimed when it is present, whatever
    /// byte it maps to.
    /// </summary>
    public Dictionary<string, byte> GroupHadGetAwardId = new Dictionary<string, byte>();
    /// <summary>
    /// 全服积分总和
    /// </summary>
    public int GroupFightAllPoint;
    public int GroupTodayRank;
    public Dictionary<int, List<TeamServerWarGroupRankData>> GroupRank = new Dictionary<int, List<TeamServerWarGroupRankData>>();
    public int GroupPartition = 1; //玩家所在分区
    public List<AwardData> SupportAwardList = new List<AwardData>();
    public List<float> SupportRate = new List<float>();
    public List<TeamServerWarSupportRecordData> SupportData = new List<TeamServerWarSupportRecordData>();
    public Dictionary<string, byte> HadSupportTeam = new Dictionary<string, byte>();
    public TeamServerWarTeamData FinalMyTeam;
    public List<TeamServerWarGroupRecordData>[] FinalGroupData; //决赛阶段4轮比赛战斗记录 0-3表示前四强 
    public int FinalLeftSupportTimes;//决赛剩余的可支持次数

    public Dictionary<int, List<TeamServerWarGroupRecordData>> GroupRecord = new Dictionary<int, List<TeamServerWarGroupRecordData>>();
    public Dictionary<int, List<TeamServerWarGroupRecordData>> FinalRecord = new Dictionary<int, List<TeamServerWarGroupRecordData>>();
    /// <summary>
    /// Each array element holds one team's roles as a list.
    /// </summary>
    public List<RoleData>[] TeamHeros;//前台发送检查 队伍的格式转换
    public bool IsChangeDirection = false;//是否队伍转向 
    public bool IsShowRed = false;//是否显示红点
    public bool isCalculation_Behind = false;// 检查前一个栏位为空 布阵框显示
    /// <summary>
    /// Each access looks the model up again through Facade, keyed by the controller and model
    /// types.
    /// </summary>
    public static TeamServerWarModel Inst
    {
        get
        {
            return Facade.getModuleModel<TeamServerWarController, TeamServerWarModel>();
        }
    }

    /// <summary>
    /// True as soon as any of the three is non-null, i.e. there is a team, a lobby list, or a saved
    /// enrollment.
    /// </summary>
    public bool IsEnroll
    {
        get
        {
            return MyTeam != null || TeamLobbyList != null || EnrollTeamRoles != null;
        }
    }

    /// <summary>
    /// Stores the team and records which entry in TeamPlayer is the local user; if the uid appears
    /// more than once, the last match wins, and if it is absent MyTeamPlayerIndex keeps whatever it
    /// held.
    /// </summary>
    public void JoinTeam(TeamServerWarTeamData data)
    {
        MyTeam = data;

        for (int i = 0; i < data.TeamPlayer.Count; i++)
        {
            if (data.TeamPlayer[i].Uid == UserInfoModel.inst.Uid)
                MyTeam.MyTeamPlayerIndex = i; 
        }
    }

    /// <summary>
    /// Builds loading-screen data from the first player (TeamPlayer[0]) of each side, so both teams
    /// need at least one player.
    /// </summary>
    public TeamFightLoadingInfo GetRecordRole(TeamServerWarGroupRecordData data)
    {
        TeamFightLoadingInfo loadInfo = new TeamFightLoadingInfo();

        TeamFightUser fightUser = new TeamFightUser();
        fightUser.Model = GameUtils.GetUserIconId(data.TeamLeft.TeamPlayer[0].Icon);
        fightUser.Icon = data.TeamLeft.TeamPlayer[0].Icon;
        fightUser.Lv = data.TeamLeft.TeamPlayer[0].Lv;
        fightUser.Name = data.TeamLeft.TeamPlayer[0].Name;
        fightUser.TeamName = data.TeamLeft.TeamName;
        fightUser.Server = data.TeamLeft.ServerName;

        TeamFightUser enemyUser = new TeamFightUser();
        enemyUser.Model = GameUtils.GetUserIconId(data.TeamRight.TeamPlayer[0].Icon);
        enemyUser.Icon = data.TeamRight.TeamPlayer[0].Icon;
        enemyUser.Lv = data.TeamRight.TeamPlayer[0].Lv;
        enemyUser.Name = data.TeamRight.TeamPlayer[0].Name;
        enemyUser.TeamName = data.TeamRight.TeamName;
        enemyUser.Server = data.TeamRight.ServerName;

        loadInfo.Owner = fightUser;
        loadInfo.Enemy = enemyUser;

        // IsChangeDirection becomes true only when my team is the record's right-hand team; with
        // no team it is cleared.
        if (MyTeam == null)
            IsChangeDirection = false;
        else
            IsChangeDirection = MyTeam.TeamUid.Equals(data.TeamRight.TeamUid);
        return loadInfo;
    }

    /// <summary>
    /// Returns 1 or 0 from IsShowRed. In the Prepare phase the flag is not recomputed, so the
    /// previous result is returned.
    /// </summary>
    public int GetIconShowTips(params object[] args)
    {
        if (State != eTeamServerWarState.Prepare)
        {
            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.TeamServerWar))
                IsShowRed = false;
            else
            {
               if(State == eTeamServerWarState.Enroll)
                {
                    if (STime.getNowUnixTime() < BeginTime)
                        IsShowRed = false;
                    else if (MyTeam == null)
                        IsShowRed = true;
                    else if (BeInviteList != null && BeInviteList.Count > 0)
                        IsShowRed = true;
                    else
                        IsShowRed = false;
                }
               else
                {        
                // In every other non-Prepare phase the dot follows the unclaimed daily box and the
                // reachable point awards.
                IsShowRed = (IsBoxAwardRed() || IsPointAwardRed());
                }
            }
        }
        return IsShowRed ? 1 : 0;
    }

    public bool IsVisible()
    {
        return true;
    }

    /// <summary>
    /// Has a side effect: any pending record (state 0) whose stage equals the current phase's
    /// numeric value while BeginTime is still ahead is moved to state 4. It returns true at the
    /// first record that is still 0 after that check.
    /// </summary>
    public bool IsGuessRed()
    {
        for (int i = SupportData.Count, j = 0; j < i; j++)
        {
            if (SupportData[j].state == 0)
            {
                if (SupportData[j].stage == (int)State && BeginTime > STime.getNowUnixTime())
                    SupportData[j].state = 4;
            }
            if (SupportData[j].state == 0)
            {
                return true;
            }
        }

        return false;
    }

    //点数奖励
    public bool IsPointAwardRed()
    {
        TeamServerWarLevelCfg cfg = GameConfig.get<TeamServerWarLevelCfg>(MyLevel.ToString());
        // Both awardMinID and awardMaxID are inclusive. For example, with min 101, max 103 and
        // MyTodayPoint 50, an unclaimed award 102 needing 40 points makes this return true.
        for (int i = cfg.awardMinID.ToInt(); i <= cfg.awardMaxID.ToInt(); i++)
        {
            TeamServerWarPointAwardCfg awardCfg = GameConfig.get<TeamServerWarPointAwardCfg>(i.ToString());
            if (!GroupHadGetAwardId.ContainsKey(awardCfg.id)
                && awardCfg.point <= MyTodayPoint)
                return true;
        }
        return false;
    }
    //宝箱奖励
    public bool IsBoxAwardRed()
    {
        // No group-fight data means no box dot.
        if (GroupFightData != null && !GroupFightData.IsGetTodayAward)
            return true;
        return false;
    }
}

public class TeamWarWorldReq
{
    public string teamUid;
    public string playerName;
    public int needLv;
    public int needFight;
    /// <summary>
    /// Passes playerName, needLv and needFight as the format arguments, in that order.
    /// </summary>
    public string GetReqMsg()
    {
        return Lang.get("TeamServerWar_InviteWorld", playerName, needLv, needFight);
    }
}
