/*
 * Holds the god trial's client state. It keeps one FBData per configured FB, the heroes the user
 * has committed to teams and three countdown timers. Remaining attempts are derived from config: a
 * VIP override replaces CountLimit when it is non-zero, and the day is judged against a 05:00
 * rollover. CreateTeam or JoinTeam puts the user into a team of at most three. ReallyJoinTeam
 * locks the user's first two heroes into InTeamHeros, and QuitTeam releases them.
 * OnRefreshRoleData then builds the sorted list of heroes that are still free from the bag.
 * ClearData rebuilds every FB entry and clears the recruit chat.
 */
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// TeamCurFBId selects the FB that mCurFbData, OnRefreshRoleData and DelHeroBySid act on, so it
/// must hold a key of mFBDatas first.
/// </summary>
public class GodTrialModel : BaseModel
{
    public enum eTeamBmType { team = 1 }
    public const float refreshTime = 10f;

    public int TeamCurFBId;// 默认进入界面

    public Dictionary<string, ConfigData> configs;

    /// <summary>
    /// Keyed by the integer form of each config key, so an id missing from config throws on lookup.
    /// </summary>
    public Dictionary<int, FBData> mFBDatas;
    public List<FBTeamInfo> mSuggestTeam;

    /// <summary>
    /// Hero ids are stored as ints, and OnRefreshRoleData converts them back to strings to match
    /// bag keys.
    /// </summary>
    public List<int> InTeamHeros;// 所有在队伍里的武将

    public TeamDetailState mTeamDetailState = TeamDetailState.None;//默认组队详情界面状态

    public FBData mCurFbData
    {
        get
        {
            return mFBDatas[TeamCurFBId];
        }
    }


    public GodTrialModel()
    {
        configs = Config.getConfig<GodTrialFBConfig>();

        mFBDatas = new Dictionary<int, FBData>();
        foreach (string key in configs.Keys)
        {
            mFBDatas.Add(key.ToInt(), new FBData());
        }

        mSuggestTeam = new List<FBTeamInfo>();

        InTeamHeros = new List<int>();

        mRoleDatasDic = new Dictionary<string, RoleData>(BagModel.inst.RoleDataSidDic);
    }

    public void ClearData()
    {
        // Recreates the dictionary instead of resetting entries, so references to the old FBData
        // objects stop reflecting the model.
        mFBDatas = new Dictionary<int, FBData>();
        foreach (string key in configs.Keys)
        {
            mFBDatas.Add(key.ToInt(), new FBData());
        }

        mSuggestTeam = new List<FBTeamInfo>();

        InTeamHeros = new List<int>();

        ChatModel.inst.ChatRecruit.Clear(true);
        ChatModel.inst.ChatTeam.DelGodTrialMsg();
    }


    /// <summary>
    /// 每日可进入次数
    /// </summary>
    public int RemainAllTime
    {
        get
        {
            // Adds up the remaining attempts of every FB that is open today and whose RecLv the
            // user has reached. For example, CountLimit 2 with no VIP override and one join adds
            // 1, while a VIP value of 4 with one join adds 3.
            int count = 0;

            foreach (ConfigData data in configs.Values)
            {
                GodTrialFBConfig config = (GodTrialFBConfig)data;

                if (IsFbTodayOpen(config))
                {
                    int vip = GetVipCount(config.id);

                    if (config.RecLv <= UserInfoModel.inst.Lv)//等级在开放等级之上
                    {
                        if (vip == 0)
                        {
                            count += (config.CountLimit - mFBDatas[config.id].mHaveJoinCount);
                        }
                        else
                        {
                            count += (vip - mFBDatas[config.id].mHaveJoinCount);
                        }
                    }
                }
            }

            return count;
        }
    }

    public bool IsFbTodayOpen(GodTrialFBConfig config)
    {
        // 本地时间处理
        DayOfWeek nowWeek;
        bool isFbOpen;

        DateTime mNowTime = STime.getNowDateTime();
        // Shifting back five hours makes the day roll over at 05:00. For example, 03:00 on Tuesday
        // still counts as Monday.
        mNowTime = mNowTime.AddHours(-5);
        nowWeek = mNowTime.DayOfWeek;
        isFbOpen = false;
        // openTime holds day numbers 1 to 7. The loop does not stop at the first match, but the
        // result is the same.
        for (int i = 0; i < config.openTime.Length; i++)
        {
            if (GetDayOfWeek(config.openTime[i]) == nowWeek)
            {
                isFbOpen = true;
            }
        }

        return isFbOpen;
    }

    public DayOfWeek GetDayOfWeek(int num)
    {
        switch (num)
        {
            case 1:
                return DayOfWeek.Monday;
            case 2:
                return DayOfWeek.Tuesday;
            case 3:
                return DayOfWeek.Wednesday;
            case 4:
                return DayOfWeek.Thursday;
            case 5:
                return DayOfWeek.Friday;
            case 6:
                return DayOfWeek.Saturday;
            case 7:
                return DayOfWeek.Sunday;
        }

        // Any number outside 1 to 7 falls back to Monday.
        return DayOfWeek.Monday;
    }



    /// <summary>
    /// Each GodTrialRefreshCount row is a pair of FB id and count, parsed from strings. The last
    /// matching row wins, and 0 means no override, so callers fall back to CountLimit. For example,
    /// a row ["101","3"] gives 3 for FB 101.
    /// </summary>
    public int GetVipCount(int fbId)
    {
        VipConfig vipConfig = GameConfig.get<VipConfig>(UserInfoModel.inst.vip.ToString());
        int refreshCount = 0;

        for (int i = 0; i < vipConfig.GodTrialRefreshCount.Length; i++)
        {
            string id = vipConfig.GodTrialRefreshCount[i][0];
            if (id.ToInt() == fbId)
            {
                refreshCount = vipConfig.GodTrialRefreshCount[i][1].ToInt();
            }
        }
        return refreshCount;
    }

    public List<RoleData> mRoleDatas;
    public Dictionary<string, RoleData> mRoleDatasDic;

    public void OnRefreshRoleData()
    {
        // Starts from a copy of the bag's heroes, then removes those shown in the current team and
        // those committed to any team, so only free heroes stay selectable.
        mRoleDatasDic = new Dictionary<string, RoleData>(BagModel.inst.RoleDataSidDic);
        for (int i = 0; i < mCurFbData.mTeam.mMembers.Count; i++)
        {
            for (int j = 0; j < mCurFbData.mTeam.mMembers[i].mHeros.Count; j++)
            {
                mRoleDatasDic.Remove(mCurFbData.mTeam.mMembers[i].mHeros[j].mID);
            }
        }

        for (int i = 0; i < InTeamHeros.Count; i++)
        {
            mRoleDatasDic.Remove(InTeamHeros[i].ToString());
        }

        mRoleDatas = GameUtils.DicToList<string, RoleData>(mRoleDatasDic);
        // Sorts mRoleDatas in place. The returned list is the same object.
        GetSortRoleData();
    }

    public static GodTrialModel inst
    {
        get { return Facade.getModuleModel<GodTrialController, GodTrialModel>(); }
    }


    /// <summary>
    /// 获取副本剩余次数
    /// </summary>
    /// <param name="FBId"></param>
    /// <returns></returns>
    public int GetFBRemainCount(int FBId)
    {
        GodTrialFBConfig config = (GodTrialFBConfig)configs[FBId.ToString()];
        int vip = GetVipCount(config.id);
        if (vip == 0)
        {
            return (config.CountLimit - mFBDatas[FBId].mHaveJoinCount);
        }
        else
        {
            return (vip - mFBDatas[FBId].mHaveJoinCount);
        }
    }

    /// <summary>
    /// 换将刷新
    /// </summary>
    /// <param name="sid"></param>
    public void DelHeroBySid(string sid)
    {
        for (int i = 0; i < mCurFbData.mTeam.mMembers.Count; i++)
        {
            if (mCurFbData.mTeam.mMembers[i].mID == UserInfoModel.inst.Uid)
            {
                for (int j = 0; j < mCurFbData.mTeam.mMembers[i].mHeros.Count; j++)
                {
                    if (sid == mCurFbData.mTeam.mMembers[i].mHeros[j].mID)
                    {
                        FBHeroInfo hero = mCurFbData.mTeam.mMembers[i].mHeros[j];
                        mCurFbData.mTeam.mMembers[i].mHeros.Remove(hero);
                    }
                }

                return;
            }
        }
    }

    public List<RoleData> GetSortRoleData()
    {
        #region 武将列表排序 根据战力>类型>精英科技

        // Orders by Fighting descending. Ties are ordered by types[3] descending and then by Sid
        // parsed as a long, descending. Positive returns place y before x.
        mRoleDatas.Sort((x, y) =>
        {
            if (y.Fighting > x.Fighting)//战力高排前面
            {
                return 1;
            }
            else if (y.Fighting == x.Fighting)
            {
                if (y.baseData.types[3] == x.baseData.types[3])
                {
                    if (y.baseData.Sid.ToLong() > x.baseData.Sid.ToLong())//类型相同的精英科技 高的排前面
                    {
                        return 1;
                    }
                    else if (y.baseData.Sid == x.baseData.Sid)
                    {
                        return 0;
                    }
                    else
                    {
                        return -1;
                    }
                }
                else
                {
                    return y.baseData.types[3] - x.baseData.types[3];
                }
            }
            else
            {
                return -1;
            }
        });

        #endregion

        return mRoleDatas;
    }

    public bool IsFBHaveTeam(int id)
    {
        // Any non-null id counts as a team, including the CREATE_TEAM_STATE placeholder. A fresh
        // FBTeamInfo has a null id.
        return mFBDatas[id].mTeam.mTeamId != null ? true : false;
    }


    public bool IsReallyJoinTeam(int id)
    {
        return mFBDatas[id].mTeam.mIsReallyJoinTeam;
    }

    /// <summary>
    /// Caps a team at three members. The new member's mPos is 1-based (count plus one), and
    /// mUserPos records that same position.
    /// </summary>
    public void AddUserToFBTeam(int id)
    {
        if (mFBDatas[id].mTeam.mMembers.Count < 3)
        {
            mFBDatas[id].mTeam.mMembers.Add(new FBMember()
            {
                mID = UserInfoModel.inst.Uid,
                mPos = mFBDatas[id].mTeam.mMembers.Count + 1,
                mIcon = UserInfoModel.inst.Style,
                mName = UserInfoModel.inst.Nickname,
                mLevel = UserInfoModel.inst.Lv,
                mIsComplete = false,
            });

            mFBDatas[id].mTeam.mUserPos = mFBDatas[id].mTeam.mMembers.Count;
        }
        else
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("god_trial_team_enough"));
        }
    }

    public bool IsTeamHaveUser(int fbid)
    {
        for (int i = 0; i < mFBDatas[fbid].mTeam.mMembers.Count; i++)
        {
            if (mFBDatas[fbid].mTeam.mMembers[i].mID == UserInfoModel.inst.Uid)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Placeholder team id for a team created locally, before any server id is known.
    /// </summary>
    public const string CREATE_TEAM_STATE = "-1";
    public const string TEAM_INFO_WAIT_ADD = "WAIT_ADD";

    float codeTime;

    public float CodeTime
    {
        get { return codeTime; }
        // Assigning a value starts the countdown. Each CodeTimeUpdate call lowers it by one until
        // it reaches zero and unregisters itself.
        set
        {
            codeTime = value;
            @SetTimeout.add(1, CodeTimeUpdate, false, true);
        }
    }

    void CodeTimeUpdate()
    {
        // Clamps at zero so a fractional remainder never shows a negative time.
        codeTime--;
        if (codeTime <= 0)
        {
            codeTime = 0;
            @SetTimeout.remove(CodeTimeUpdate);
        }
    }

    float inviteCodeTime;

    public float InviteCodeTime
    {
        get { return inviteCodeTime; }
        set
        {
            inviteCodeTime = value;
            // Follows the same countdown pattern as CodeTime.
            @SetTimeout.add(1, InviteCodeTimeUpdate, false, true);
        }
    }

    void InviteCodeTimeUpdate()
    {
        inviteCodeTime--;
        if (inviteCodeTime <= 0)
        {
            inviteCodeTime = 0;
            @SetTimeout.remove(InviteCodeTimeUpdate);
        }
    }


    float armyInviteCodeTime;//军势届更新时间

    public float ArmyInviteCodeTime
    {
        get { return armyInviteCodeTime; }
        set
        {
            armyInviteCodeTime = value;
            // Follows the same countdown pattern as CodeTime.
            @SetTimeout.add(1, ArmyInviteCodeTimeUpdate, false, true);
        }
    }

    void ArmyInviteCodeTimeUpdate()
    {
        armyInviteCodeTime--;
        if (armyInviteCodeTime <= 0)
        {
            armyInviteCodeTime = 0;
            @SetTimeout.remove(ArmyInviteCodeTimeUpdate);
        }
    }

    /// <summary>
    /// The level check comes before the attempt check, so msg reports only the first failure. The
    /// attempt limit is the VIP value when it is non-zero, otherwise CountLimit.
    /// </summary>
    public bool CheckState(int fbId, out string msg)
    {
        msg = null;

        GodTrialFBConfig config = GameConfig.get<GodTrialFBConfig>(fbId.ToString());
        int vip = GetVipCount(fbId);

        if (UserInfoModel.inst.Lv < config.RecLv)
        {
            msg = Lang.get("god_trial_lv_limit");
            return false;
        }
        else
        {

            if (vip == 0)
            {
                if (config.CountLimit <= mFBDatas[fbId].mHaveJoinCount)
                {
                    msg = Lang.get("god_trial_time_not_enough");
                    return false;
                }
            }
            else
            {
                if (vip <= mFBDatas[fbId].mHaveJoinCount)
                {
                    msg = Lang.get("god_trial_time_not_enough");
                    return false;
                }
            }
        }

        return true;
    }

    public void QuitTeam(int fbId)
    {
        // The heroes are released only for a team that was really joined, because only
        // ReallyJoinTeam added them. The user's member entry must hold at least two heroes.
        if (mFBDatas[fbId].mTeam.mIsReallyJoinTeam)
        {
            for (int i = 0; i < mFBDatas[fbId].mTeam.mMembers.Count; i++)
            {
                if (mFBDatas[fbId].mTeam.mMembers[i].mID == UserInfoModel.inst.Uid)
                {
                    FBMember user = mFBDatas[fbId].mTeam.mMembers[i];
                    if (InTeamHeros.Contains(user.mHeros[0].mID.ToInt()))
                    {
                        InTeamHeros.Remove(user.mHeros[0].mID.ToInt());
                    }

                    if (InTeamHeros.Contains(user.mHeros[1].mID.ToInt()))
                    {
                        InTeamHeros.Remove(user.mHeros[1].mID.ToInt());
                    }
                }
            }
        }

        // The team is reset even when it was never really joined.
        mFBDatas[fbId].mTeam = new FBTeamInfo();
    }


    /// <summary>
    /// Commits the user's first two heroes so OnRefreshRoleData hides them from other FBs. Contains
    /// checks keep each id from being added twice.
    /// </summary>
    public void ReallyJoinTeam(int fbId)
    {
        mFBDatas[fbId].mTeam.mIsReallyJoinTeam = true;
        mTeamDetailState = TeamDetailState.ReadyFight;

        for (int i = 0; i < mFBDatas[fbId].mTeam.mMembers.Count; i++)
        {
            FBMember user = mFBDatas[fbId].mTeam.mMembers[i];
            if (user.mID == UserInfoModel.inst.Uid)
            {
                if (!InTeamHeros.Contains(user.mHeros[0].mID.ToInt()))
                {
                    InTeamHeros.Add(user.mHeros[0].mID.ToInt());
                }

                if (!InTeamHeros.Contains(user.mHeros[1].mID.ToInt()))
                {
                    InTeamHeros.Add(user.mHeros[1].mID.ToInt());
                }
            }
        }
    }

    public void CreateTeam(int id)
    {
        // The team starts empty, so AddUserToFBTeam gives the creator position 1.
        mFBDatas[id].mTeam = new FBTeamInfo();
        AddUserToFBTeam(id);
        mFBDatas[id].mTeam.mCaptainName = UserInfoModel.inst.Nickname;
        mFBDatas[id].mTeam.mTeamId = CREATE_TEAM_STATE;
        mTeamDetailState = TeamDetailState.CreateTeam;
    }

    public void JoinTeam(int id)
    {
        if (mFBDatas[id].mTeam.mMembers.Count < 3)
        {
            AddUserToFBTeam(id);
            // Sorts members by mPos through FBMember.CompareTo, so the display order follows
            // positions.
            mFBDatas[id].mTeam.mMembers.Sort();
            mTeamDetailState = TeamDetailState.JoinTeam;
        }
        else
        {
            Log.error("team have 3 members.");
        }
    }
}

public class FBHeroInfo : Skin
{
    public string mID;
    public int mLevel;
    public int mRank;
    public int mStar;
}

public class FBMember : IComparable<FBMember>
{
    public int mPos;
    public string mIcon;
    public string mID;
    public string mName;
    public int mLevel;

    public List<FBHeroInfo> mHeros;//武将阵容

    public bool mIsComplete = false;//完成

    public FBMember()
    {
        mHeros = new List<FBHeroInfo>();
    }


    /// <summary>
    /// Ascending by mPos. Positions are small, so the subtraction cannot overflow.
    /// </summary>
    public int CompareTo(FBMember other)
    {
        return mPos - other.mPos;
    }
}

public class FBTeamInfo
{
    public string mCaptainName;
    public List<FBMember> mMembers;

    public string mTeamId;

    public bool mIsReallyJoinTeam = false;
    public int mUserPos = 0;

    public FBTeamInfo()
    {
        mMembers = new List<FBMember>();
    }
}

public class FBData
{
    public int mId;
    public int mHaveJoinCount;
    public FBTeamInfo mTeam;

    public FBData()
    {
        mTeam = new FBTeamInfo();
    }
}
