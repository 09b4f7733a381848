/*
 * Holds rank lists and the player's own ranks, and turns a click on a ranked player into a network
 * request. The three player lookup methods share one path. Each asks BuddySystemModel about the
 * player by name, copies friend, blacklist, friend-request and guild facts onto the row's data,
 * then calls RankNet and, in its callback, dispatches a show event with that data. SetRankPic
 * styles a row's medal and rank number for the row widgets. The activity-icon queries are answered
 * with zero tips and always visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RankModel : BaseModel, IIconTips
{
    public List<RankData> TeamRankData;
    /// <summary>
    /// Indexes TeamRankData by user id, and AddTeamList keeps both in step.
    /// </summary>
    public Dictionary<string, RankData> m_TeamDic;
	public List<RankData> PeakRankData;
	public List<RankData> ArenaRankData;
    public List<RankData> EmigratedRankData;
	public RankData MyRankArenaData;
    public List<RankUnionData> RankUnionData;
    public int fightValue;

    /// <summary>
    /// Holds the local player's rank per rank type, which GetUserRankByType reads.
    /// </summary>
    public Dictionary<Rank, int> m_MyRankDic = new Dictionary<Rank, int>();
    public List<RankArmyLevelData> MyRankArmyLevelData = new List<RankArmyLevelData>();
    
    public List<RoleData> ArenaRoleData = new List<RoleData>();
    public List<RoleData> shRoleData = new List<RoleData>();

    public bool IsTurnToActivityRank = false;

    public static RankModel inst
    {
        // The model is resolved through the facade on each access rather than cached.
        get { return Facade.getModuleModel<RankController, RankModel>(); }
    }

    public RankModel()
    {
        TeamRankData = new List<RankData>();
        m_TeamDic = new Dictionary<string, RankData>();
        PeakRankData = new List<RankData>();
        ArenaRankData = new List<RankData>();
        EmigratedRankData = new List<RankData>();
        RankUnionData = new List<RankUnionData>();
        ArenaRoleData = new List<RoleData>();
        MyRankArmyLevelData = new List<RankArmyLevelData>();
    }

    public Rank CurRankType = Rank.uinion;

    public void AddTeamList(RankData r)
    {
        // A null entry is logged and dropped. A repeated user id is ignored, so the first entry
        // for a player wins.
        if (r == null)
        {
            Log.error("RankData is null!");
            return;
        }
        if (!m_TeamDic.ContainsKey(r.userId))
        {
            m_TeamDic.Add(r.userId, r);
            TeamRankData.Add(r);
        }
    }

    public void SetRankPic(int rank, GameObject _go)
    {
        UISprite fRawImage = _go.transform.Find("RankIcon").GetComponent<UISprite>();

        // Ranks 1 to 3 show the medal sprite pixel-perfect with a font size of 35, and higher
        // ranks hide it and use 20. A rank of 0 or below also enters this branch but matches no
        // case, so the sprite keeps its current name.
        if (rank <= 3)
        {
            fRawImage.gameObject.SetActive(true);
            switch (rank)
            {
                case 1: fRawImage.spriteName = "medal_gold"; break;
                case 2: fRawImage.spriteName = "medal_silver"; break;
                case 3: fRawImage.spriteName = "medal_bronze"; break;
            }
            fRawImage.MakePixelPerfect();
            _go.transform.Find("RankNum").GetComponent<FUILabel>().fontSize=35;
        }
        else
        {
            fRawImage.gameObject.SetActive(false);
            _go.transform.Find("RankNum").GetComponent<FUILabel>().fontSize=20;
        }
    }

    public void GetReplaceRankPlayerState(ArenaMoreRankInfo rankData, ArenaMoreModel.RankType rankType )
    {
        BuddySystemModel.s_instance.OnIsMyFriend(rankData.name, info =>
        {
            // With no friend info, nothing is requested or shown.
            if (info == null)
                return;
            
            // The local player, matched by nickname, is marked as a friend.
            if (rankData.name.Equals(UserInfoModel.inst.Nickname))
                rankData.isFriend = true;
            else
                rankData.isFriend = info.m_isMyFriend;

            rankData.isBlack              = info.m_isBlack;
            if(info.m_isApplied)
                rankData.applyFriendState  = 0;
            // A guild name of "[]" is read as no guild.
            rankData.unionName = info.m_unionName.Equals("[]") ? "" : info.m_unionName;

            // The current and last-week rankings both query week points, the daily ranking queries
            // daily points, and any other type stays Rank.other.
            Rank rType = Rank.other;
            switch (rankType)
            {
                //当前积分
                case ArenaMoreModel.RankType.CurrentRank:
                    rType = Rank.weekPoints;
                    break;
                //日积分
                case ArenaMoreModel.RankType.DailyRank:
                    rType = Rank.dailyPoints;
                    break;
                //上周积分
                case ArenaMoreModel.RankType.OldRank:
                    rType = Rank.weekPoints;
                    break;
                default:
                    break;
            }


            GameNetBase.getNet<RankNet>().GetRankRoleInfoData(rankData, rType, rankData.uid, () =>
            {
                GlobalEvent.dispatch(eEventName.RankReplaceShow, rankData);
            });
        });
    }


    public void GetRankPlayerState(RankData m_RankData, int m_Index, Rank type, string m_Uid)
    {
        BuddySystemModel.s_instance.OnIsMyFriend(m_RankData.userName, info =>
        {                   
            if (info == null)
                return;

            if (m_RankData.userName.Equals(UserInfoModel.inst.Nickname))
                m_RankData.isFriend = true;
            else
                m_RankData.isFriend = info.m_isMyFriend;

            m_RankData.isBlack                      = info.m_isBlack;
            if(info.m_isApplied)
                m_RankData.applyFriendState = 0;
            m_RankData.unionName                    = info.m_unionName.Equals("[]") ? "" : info.m_unionName;

            // These three types load role info for that rank type, and every other type fetches
            // the defensive lineup by uid. Both paths dispatch the same event with the model's
            // shared role lists.
            if (type == Rank.shatch || type == Rank.revenge || type == Rank.reward)
            {//异族入侵的复仇数据不走查阅人物界面
                GameNetBase.getNet<RankNet>().GetRankRoleInfoData(m_RankData, type, m_RankData.userId, () =>
                {
                    GlobalEvent.dispatch(eEventName.RankArenaInfoShow, m_RankData, m_Index, inst.ArenaRoleData, inst.shRoleData, type);
                });
            }
            else
            {
                //走防守阵型网络请求
                GameNetBase.getNet<RankNet>().GetDefensive(() =>
                {
                    GlobalEvent.dispatch(eEventName.RankArenaInfoShow, m_RankData, m_Index, inst.ArenaRoleData, inst.shRoleData, type);
                }, m_Uid);
            }
        });
    }
    

    public void GetArenaRankPlayerInfo(RankData m_RankData, int m_Index, List<RoleData> m_RoleData, List<RoleData> m_shRoleData, string m_Uid, Rank rankType)
    {
        BuddySystemModel.s_instance.OnIsMyFriend(m_RankData.userName, info =>
        {
            if (info == null)
                return;

            if (m_RankData.userName.Equals(UserInfoModel.inst.Nickname))
                m_RankData.isFriend = true;
            else
                m_RankData.isFriend = info.m_isMyFriend;

            m_RankData.isBlack = info.m_isBlack;
            if (info.m_isApplied)
                m_RankData.applyFriendState = 0;
            m_RankData.unionName = info.m_unionName.Equals("[]") ? "" : info.m_unionName;

            // This lookup requests the defensive lineup for every rank type, then dispatches with
            // the role lists and rank type the caller passed.
            GameNetBase.getNet<RankNet>().GetDefensive(() =>
            {
                GlobalEvent.dispatch(eEventName.RankArenaInfoShow, m_RankData, m_Index, m_RoleData, m_shRoleData, rankType);
            }, m_Uid);
        });
    }

    public int GetUserRankByType(Rank type)
    {
        // Returns -1 when the type has no entry.
        int r = -1;
        if (m_MyRankDic.ContainsKey(type))
        {
            r = m_MyRankDic[type];
        }
        return r;
    }

    #region Activity_Entrance
    public int GetIconShowTips(params object[] args)
    {        
        return 0;
    }

    public bool IsVisible()
    {     
        return true;
    }
    #endregion
}
