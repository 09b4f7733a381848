/*
 * Requests leaderboard lists, per-player role details and defensive line-ups from the server, then
 * parses each reply into the matching model singleton. Each request stores its callback and a Rank
 * value in shared fields before calling Access. Read then uses that Rank value, plus the Cmd
 * string for role-detail requests, to choose a parser. Replies are nested ErlArray values read by
 * fixed index, so the field order in each parser must match the server layout. After an array
 * reply the stored callback runs, while a non-array reply only updates RankModel's fightValue. The
 * class holds state for one request at a time, so a later request replaces the fields an earlier
 * reply will be read against.
 */
using System;
using System.Collections.Generic;
using static Def;
using System.Linq;

/// <summary>
/// 排行榜消息
/// </summary>
public class RankNet : GameNetBase
{
    /// <summary>
    /// Single callback slot that Read invokes after any array reply. A new request overwrites it,
    /// so only the most recent caller is notified.
    /// </summary>
    private CallBack m_CallBack;

    /// <summary>
    /// Selects which parser Read applies to the next reply. Every request method sets it before
    /// calling Access, because Read has no other way to tell the list layouts apart.
    /// </summary>
    private Rank m_RankType;

    /// <summary>
    /// Asks for the leaderboard of the given type. The reply lands in Read's final else branch,
    /// which stores my rank and fills the per-type list, unless the type is realRank, weekRank, or
    /// defensive.
    /// </summary>
    public void GetRankData(Rank type, CallBack callBack)
    {
        m_CallBack = callBack;
        m_RankType = type;
        ErlKVMessage msg = new ErlKVMessage("/sgame/rank/get_rank");
        msg.addValue("type", new ErlInt((int)type));
        Access(msg);
    }
    /// <summary>
    /// Target objects that the role-detail parsers write into. Only the one matching the object
    /// passed to GetRankRoleInfoData is replaced; the other keeps whatever it held before.
    /// </summary>
    ArenaMoreRankInfo mArenaMoreRankInfo;
    RankData mRankData;
    /// <summary>
    /// Asks for one player's role details on a given leaderboard. The first argument selects the
    /// write target by runtime type. An ArenaMoreRankInfo is filled by SetArenaMore for dailyPoints
    /// and weekPoints. A RankData gets its power from SetRankInfo for shatch, revenge, and reward.
    /// An object of any other type leaves both fields unchanged.
    /// </summary>
    public void GetRankRoleInfoData(object arenaMoreRankInfo, Rank type, string uid, CallBack callBack)
    {
		if (arenaMoreRankInfo is ArenaMoreRankInfo)
            mArenaMoreRankInfo = (ArenaMoreRankInfo)arenaMoreRankInfo;
		else if(arenaMoreRankInfo is RankData)
			mRankData = (RankData)arenaMoreRankInfo;
        m_CallBack = callBack;
        m_RankType = type;
        // Cmd must be set before Access so that Read can tell this role-detail reply from a plain
        // list reply of the same Rank type.
        Cmd = "/sgame/rank/get_rank_role_info";
        ErlKVMessage msg = new ErlKVMessage("/sgame/rank/get_rank_role_info");
        msg.addValue("type", new ErlInt((int)type));
        msg.addValue("uid", new ErlString(uid));
        Access(msg);
    }

    /// <summary>
    /// No server message is sent through Access here. The friend request goes through
    /// BuddySystemModel, and the callback runs as soon as OnApplyFriend returns.
    /// </summary>
    public void AddFriend(CallBack callBack, string uid)
    {
        BuddySystemModel.s_instance.OnApplyFriend(uid);
        callBack();
    }

    /// <summary>
    /// Fetches another player's arena line-up. Rank.defensive routes the reply to the defensive
    /// branch of Read, which rebuilds ArenaRoleData and shRoleData.
    /// </summary>
    public void GetDefensive(CallBack callBack, string uid)
    {
        m_CallBack = callBack;
        m_RankType = Rank.defensive;
        ErlKVMessage msg = new ErlKVMessage("/sgame/rank/show_arena_array");
        msg.addValue("uid", new ErlString(uid));
        Access(msg);
    }

    /// <summary>
    /// Parses a role-detail reply with the layout [0] first line-up entries, [1] secondary line-up
    /// entries, and [2] power. Each entry is [role data string, level, stage, star]. Stage and star
    /// use int.Parse, so a non-numeric value throws instead of defaulting. The method needs
    /// mArenaMoreRankInfo to have been set by GetRankRoleInfoData.
    /// </summary>
    void SetArenaMore(ErlArray m_AllArray)
    {
        // Clearing Cmd keeps a later list reply of the same Rank type from being taken for a
        // role-detail reply.
        Cmd = "";
        ErlArray ea = m_AllArray.Value[0] as ErlArray;
        RoleSkinModel rsm = RoleSkinModel.inst;
        // Both role lists are cleared before filling, so they mirror only the latest reply, and an
        // empty array leaves them empty.
        mArenaMoreRankInfo.oppoentFirstRoleInfos.Clear();
        for (int i = 0; i < ea.Value.Length; i++)
        {
            ArenaMoreOpponentRoleInfo item = new ArenaMoreOpponentRoleInfo();
            ErlArray szea = ea.Value[i] as ErlArray;
            // The ref overload fills the fields of item from the encoded role string. The level,
            // stage, and star assignments below come after it and overwrite any of those fields it
            // set.
            rsm.DataAnalysisBy(szea.Value[0].getValueString(), ref item);
            item.level = szea.Value[1].getValueString();
            item.stage = int.Parse(szea.Value[2].getValueString());
            item.star = int.Parse(szea.Value[3].getValueString());
            mArenaMoreRankInfo.oppoentFirstRoleInfos.Add(item);
        }
        ErlArray eb = m_AllArray.Value[1] as ErlArray;
        mArenaMoreRankInfo.oppoentSubRoleInfos.Clear();
        for (int j = 0; j < eb.Value.Length; j++)
        {
            ArenaMoreOpponentRoleInfo item = new ArenaMoreOpponentRoleInfo();
            ErlArray szeb = eb.Value[j] as ErlArray;
            rsm.DataAnalysisBy(szeb.Value[0].getValueString(), ref item);
            item.level = szeb.Value[1].getValueString();
            item.stage = int.Parse(szeb.Value[2].getValueString());
            item.star = int.Parse(szeb.Value[3].getValueString());
            mArenaMoreRankInfo.oppoentSubRoleInfos.Add(item);
        }
        // Power stays a string here, whereas SetRankInfo converts it to an int on RankData.
        mArenaMoreRankInfo.power = m_AllArray.Value[2].getValueString();
    }


    /// <summary>
    /// Requests the real-time galaxy ranking. Read sends the reply to ParseRealRankInfo, which pads
    /// the top 100 with NPC entries.
    /// </summary>
    public void GetGalaxyRealRank(CallBack call)
    {
        m_RankType = Rank.realRank;
        m_CallBack = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/rank/get_rank");
        msg.addValue("type", new ErlInt(Rank.realRank.GetHashCode()));
        Access(msg);
    }

    /// <summary>
    /// Requests the weekly galaxy ranking. Read sends the reply to ParseWeekRankInfo.
    /// </summary>
    public void GetGalaxyWeekRank(CallBack call)
    {
        m_RankType = Rank.weekRank;
        m_CallBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/rank/get_rank");
        msg.addValue("type", new ErlInt(Rank.weekRank.GetHashCode()));
        Access(msg);
    }

    /// <summary>
    /// Holds the route of the last role-detail request. It is empty after a role-detail reply has
    /// been parsed by SetArenaMore or SetRankInfo.
    /// </summary>
    string Cmd = "";
    /// <summary>
    /// Parses a role-detail reply with the layout [0] power and [1] role entries of [role data
    /// string, lv, stage, star]. The roles replace RankModel.ArenaRoleData. The power is written to
    /// mRankData, which must have been set by GetRankRoleInfoData.
    /// </summary>
    private void SetRankInfo(ErlArray m_AllArray)
    {
        Cmd = "";
        string v_tempString = m_AllArray.Value[0].getValueString();
        // ToInt converts the power string before storing it on the shared RankData object, so the
        // caller's object sees the new value.
        mRankData.power = v_tempString.ToInt();

        ErlArray ea = m_AllArray.Value[1] as ErlArray;
        RoleSkinModel rsm = RoleSkinModel.inst;
        RankModel.inst.ArenaRoleData.Clear();
        for (int i = 0; i < ea.Value.Length; i++)
        {
            ErlArray szea = (ErlArray)ea.Value[i];
            // The role id is decoded from the same string that the ref overload below uses again
            // to fill the rest of the RoleData.
            string roleId = rsm.DataAnalysisBy(szea.Value[0].getValueString());

            int lv = Utils.StrToInt(szea.Value[1].getValueString());
            int star = Utils.StrToInt(szea.Value[3].getValueString());
            int stage = Utils.StrToInt(szea.Value[2].getValueString());
            RoleData roleData = new RoleData(roleId, 0, star, stage, 0, new string[0], new int[0], new string[0], 0, -1, true, false);
            rsm.DataAnalysisBy(szea.Value[0].getValueString(), ref roleData);
            // DisplayLv is set after the ref fill, so the level from the reply wins over anything
            // the decoder set.
            roleData.DisplayLv = lv;
            RankModel.inst.ArenaRoleData.Add(roleData);
        }
    }

    /// <summary>
    /// Dispatches a reply by Rank type. The role-detail branches come first and need Cmd to match,
    /// so a reply for the same type without that Cmd falls through to the list parsing in the final
    /// else. Only array replies trigger the callback.
    /// </summary>
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        ErlType et = msg.getValue("msg");
        if (et != null)
        {
            // The type is compared exactly rather than with "is", so only a plain ErlArray takes
            // this path and any other type goes to the fightValue branch.
            if (et.GetType() == typeof(ErlArray))
            {
                ErlArray m_AllArray = et as ErlArray;
                // dailyPoints and weekPoints role details share SetArenaMore, while shatch,
                // revenge, and reward share SetRankInfo. Only the target object differs.
                if (m_RankType == Rank.dailyPoints && Cmd.Equals("/sgame/rank/get_rank_role_info"))
                {
                    SetArenaMore(m_AllArray);
                }
                 else if (m_RankType == Rank.weekPoints && Cmd.Equals("/sgame/rank/get_rank_role_info"))
                {
                    SetArenaMore(m_AllArray);
                }
				else if (m_RankType == Rank.shatch && Cmd.Equals("/sgame/rank/get_rank_role_info"))
				{
					SetRankInfo(m_AllArray);
				}
				else if (m_RankType == Rank.revenge && Cmd.Equals("/sgame/rank/get_rank_role_info"))
				{
					SetRankInfo(m_AllArray);
				}
				else if (m_RankType == Rank.reward && Cmd.Equals("/sgame/rank/get_rank_role_info"))
				{
					SetRankInfo(m_AllArray);
				}else if (m_RankType == Rank.realRank)
                {
                    ParseRealRankInfo(m_AllArray);
                } else if (m_RankType == Rank.weekRank)
                {
                    ParseWeekRankInfo(m_AllArray);
                }
                else if (m_RankType == Rank.defensive)
                {
                    // Defensive layout: [0] main line-up entries of [role data, star (lv), stage (star), exp],
                    // [1] secondary slots where an empty entry means an empty slot.
                    ErlArray ea = m_AllArray.Value[0] as ErlArray;
                    RoleSkinModel rsm = RoleSkinModel.inst;
                    // The main line-up list is cleared first, so a reply with no entries leaves it
                    // empty.
                    RankModel.inst.ArenaRoleData.Clear();
                    for (int i = 0; i < ea.Value.Length; i++)
                    {
                        ErlArray szea = (ErlArray)ea.Value[i];
                        string roleId = rsm.DataAnalysisBy(szea.Value[0].getValueString());

                        int lv = Utils.StrToInt(szea.Value[1].getValueString());
                        int star = Utils.StrToInt(szea.Value[2].getValueString());
                        RoleData roleData = new RoleData(roleId, 0, lv, star, 0, new string[0], new int[0], new string[0], 0, -1, true, false);
                        rsm.DataAnalysisBy(szea.Value[0].getValueString(), ref roleData);
                        int exp = (szea.Value[3].getValueString()).ToInt();
                        // The displayed level comes from exp via the role exp table.
                        roleData.DisplayLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                        RankModel.inst.ArenaRoleData.Add(roleData);
                    }
                    // shRoleData keeps one element per slot. An empty entry adds null, so index
                    // positions stay aligned with slot positions.
                    RankModel.inst.shRoleData.Clear();
                    ErlArray shea = m_AllArray.Value[1] as ErlArray;
                    for (int i = 0; i < shea.Value.Length; i++)
                    {
                        ErlArray szshea = (ErlArray)shea.Value[i];
                        // Example: a reply with secondary slots [[...], [], [...]] gives
                        // shRoleData as [role, null, role].
                        if (szshea.Value.Length != 0)
                        {
                            string roleId = rsm.DataAnalysisBy(szshea.Value[0].getValueString());

                            int lv = Utils.StrToInt(szshea.Value[1].getValueString());
                            int star = Utils.StrToInt(szshea.Value[2].getValueString());
                            RoleData roleData = new RoleData(roleId, 0, lv, star, 0, new string[0], new int[0], new string[0], 0, -1, true, false);
                            rsm.DataAnalysisBy(szshea.Value[0].getValueString(), ref roleData);
                            int exp = (szshea.Value[3].getValueString()).ToInt();
                            roleData.DisplayLv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                            RankModel.inst.shRoleData.Add(roleData);
                        }
                        else
                        {
                            RankModel.inst.shRoleData.Add(null);
                        }
                    }
                }
                else
                {
                    // Generic list layout: [0] my rank as a string and [1] the list of entries. A
                    // count of exactly 10000000 is stored as -1. Any other value is stored
                    // unchanged.
                    int count = Utils.StrToInt(m_AllArray.Value[0].getValueString());
                    ErlArray m_SecAllArray = (ErlArray)m_AllArray.Value[1];
                    count = (count == 10000000) ? -1 : count;
                    // The rank for this type is written whether or not the key already exists, so
                    // a repeat request overwrites the earlier value.
                    if (RankModel.inst.m_MyRankDic.ContainsKey(m_RankType))
                    {
                        RankModel.inst.m_MyRankDic[m_RankType] = count;
                    }
                    else
                    {
                        RankModel.inst.m_MyRankDic.Add(m_RankType, count);
                    }
                    switch (m_RankType)
                    {
                        // shatch, revenge, and reward each clear their SharasojyuModel list first.
                        // Their entries have the layout [uid, icon, name, exp, count]. The level
                        // is derived from exp through UserConfig, and the rank is the 1-based
                        // position in the reply.
                        case Rank.shatch:
                            SharasojyuModel.s_instance.m_rankLootList.Clear();
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                ErlArray arg = (ErlArray)m_SecAllArray.Value[i];
                                RankListPanelView.RankListPanelInfo info = new RankListPanelView.RankListPanelInfo();
                                info.m_playerInfo.m_playerUID = arg.Value[0].getValueString();
                                info.m_playerInfo.m_playerIcon = arg.Value[1].getValueString();
                                info.m_playerInfo.m_playerName = arg.Value[2].getValueString();
                                info.m_playerInfo.m_level = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(arg.Value[3].getValueString())).ToString();
                                info.m_Count = Utils.StrToInt(arg.Value[4].getValueString());
                                // The rank comes from position in the reply, so the server's
                                // ordering defines the displayed rank.
                                info.m_playerInfo.rank = i + 1;
                                SharasojyuModel.s_instance.m_rankLootList.Add(info);
                            }
                            break;
                        case Rank.revenge:
                            SharasojyuModel.s_instance.m_rankRevengeList.Clear();
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                ErlArray arg = (ErlArray)m_SecAllArray.Value[i];
                                RankListPanelView.RankListPanelInfo info = new RankListPanelView.RankListPanelInfo();
                                info.m_playerInfo.m_playerUID = arg.Value[0].getValueString();
                                info.m_playerInfo.m_playerIcon = arg.Value[1].getValueString();
                                info.m_playerInfo.m_playerName = arg.Value[2].getValueString();
                                info.m_playerInfo.m_level = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(arg.Value[3].getValueString())).ToString();
                                info.m_Count = Utils.StrToInt(arg.Value[4].getValueString());
                                info.m_playerInfo.rank = i + 1;
                                SharasojyuModel.s_instance.m_rankRevengeList.Add(info);
                            }
                            break;
                        case Rank.reward:
                            SharasojyuModel.s_instance.m_rankReleaseList.Clear();
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                ErlArray arg = (ErlArray)m_SecAllArray.Value[i];
                                RankListPanelView.RankListPanelInfo info = new RankListPanelView.RankListPanelInfo();
                                info.m_playerInfo.m_playerUID = arg.Value[0].getValueString();
                                info.m_playerInfo.m_playerIcon = arg.Value[1].getValueString();
                                info.m_playerInfo.m_playerName = arg.Value[2].getValueString();
                                info.m_playerInfo.m_level = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(arg.Value[3].getValueString())).ToString();
                                info.m_Count = Utils.StrToInt(arg.Value[4].getValueString());
                                info.m_playerInfo.rank = i + 1;
                                SharasojyuModel.s_instance.m_rankReleaseList.Add(info);
                            }
                            break;
                        // team, peak, arena, and emigrated append to the RankModel lists as they
                        // stand, since this method does not clear those lists. Entries are [uid,
                        // icon, name, exp, value, vip], where the value is power or arenaPower.
                        // Emigrated inserts a star count at index 4, which moves power to 5 and
                        // vip to 6.
                        case Rank.team:
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                RankData rankData = new RankData();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.userId = ea.Value[0].getValueString();
                                rankData.userIcon = Utils.StrToInt(ea.Value[1].getValueString());
                                rankData.userName = ea.Value[2].getValueString();
                                rankData.userLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.power = Utils.StrToInt(ea.Value[4].getValueString());
                                rankData.rank = i + 1;
                                rankData.vip = Utils.StrToInt(ea.Value[5].getValueString());
                                RankModel.inst.TeamRankData.Add(rankData);
                            }
                            break;
                        case Rank.peak:
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                RankData rankData = new RankData();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.userId = ea.Value[0].getValueString();
                                rankData.userIcon = Utils.StrToInt(ea.Value[1].getValueString());
                                rankData.userName = ea.Value[2].getValueString();
                                rankData.userLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.power = Utils.StrToInt(ea.Value[4].getValueString());
                                rankData.vip = Utils.StrToInt(ea.Value[5].getValueString());
                                rankData.rank = i + 1;
                                RankModel.inst.PeakRankData.Add(rankData);
                            }
                            break;
                        case Rank.arena:
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                RankData rankData = new RankData();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.userId = ea.Value[0].getValueString();
                                rankData.userIcon = Utils.StrToInt(ea.Value[1].getValueString());
                                rankData.userName = ea.Value[2].getValueString();
                                rankData.userLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.arenaPower = Utils.StrToInt(ea.Value[4].getValueString());
                                rankData.vip = Utils.StrToInt(ea.Value[5].getValueString());
                                rankData.rank = i + 1;
                                RankModel.inst.ArenaRankData.Add(rankData);
                            }
                            break;
                        case Rank.emigrated:
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                RankData rankData = new RankData();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.userId = ea.Value[0].getValueString();
                                rankData.userIcon = Utils.StrToInt(ea.Value[1].getValueString());
                                rankData.userName = ea.Value[2].getValueString();
                                rankData.userLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.emigratedStar = Utils.StrToInt(ea.Value[4].getValueString());
                                rankData.power = Utils.StrToInt(ea.Value[5].getValueString());
                                rankData.vip = Utils.StrToInt(ea.Value[6].getValueString());
                                rankData.rank = i + 1;
                                RankModel.inst.EmigratedRankData.Add(rankData);
                            }
                            break;
                        // Union entries have the layout [uid, name, icon, activeness]. The rank is
                        // the arrival position, and the player's own guild rank is recorded from
                        // that same position before any sorting.
                        case Rank.uinion:
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                RankUnionData rankData = new RankUnionData();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.UID = ea.Value[0].getValueString();
                                rankData.name = ea.Value[1].getValueString();
                                rankData.icon = Utils.StrToInt(ea.Value[2].getValueString());
                                rankData.activeness = Utils.StrToInt(ea.Value[3].getValueString());
                                rankData.rank = i + 1;
                                RankModel.inst.RankUnionData.Add(rankData);
                                if (rankData.UID.Equals(SociatySystemModel.s_instance.m_sociatyID))
                                {
                                    SociatySystemModel.s_instance.m_sociatyRank = rankData.rank.ToString();
                                }
                            }
                            // The list is reordered by activeness after the ranks are assigned, so
                            // the rank field keeps the arrival order even if list position
                            // changes. OrderByDescending is stable, so ties keep their received
                            // order.
                            RankModel.inst.RankUnionData = RankModel.inst.RankUnionData.OrderByDescending(value => value.activeness).ToList();
                            break;
                        case Rank.dailyPoints:
                            // The list may be null before first use. It is created on demand and
                            // then cleared, so it holds only this reply.
                            if (ArenaMoreModel.Inst.DailyRankDataList == null)
                                ArenaMoreModel.Inst.DailyRankDataList = new List<ArenaMoreRankInfo>();
                            ArenaMoreModel.Inst.DailyRankDataList.Clear();
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                ArenaMoreRankInfo rankData = new ArenaMoreRankInfo();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                // Layout: [uid, icon, name, exp, points, win info, fail info].
                                // Points and the win and fail info stay strings, and the rank is
                                // stored as a string of the 1-based position.
                                rankData.uid = ea.Value[0].getValueString();
                                rankData.iconId = ea.Value[1].getValueString();
                                rankData.name = ea.Value[2].getValueString();
                                rankData.level = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.points = ea.Value[4].getValueString();
                                rankData.fightWinInfo = ea.Value[5].getValueString();
                                rankData.fightFailInfo = ea.Value[6].getValueString();
                                rankData.rank = (i + 1).ToString();
                                ArenaMoreModel.Inst.DailyRankDataList.Add(rankData);
                            }
                            break;
                        case Rank.weekPoints:
                            if (ArenaMoreModel.Inst.CurrentRankDataList == null)
                                ArenaMoreModel.Inst.CurrentRankDataList = new List<ArenaMoreRankInfo>();
                            ArenaMoreModel.Inst.CurrentRankDataList.Clear();
                            for (int i = 0; i < m_SecAllArray.Value.Length; i++)
                            {
                                ArenaMoreRankInfo rankData = new ArenaMoreRankInfo();
                                ErlArray ea = (ErlArray)m_SecAllArray.Value[i];
                                rankData.uid = ea.Value[0].getValueString();
                                rankData.iconId = ea.Value[1].getValueString();
                                rankData.name = ea.Value[2].getValueString();
                                rankData.level = GameUtils.expToLv(Config.getConfig<UserConfig>(), Utils.StrToInt(ea.Value[3].getValueString()));
                                rankData.points = ea.Value[4].getValueString();
                                rankData.fightWinInfo = ea.Value[5].getValueString();
                                rankData.fightFailInfo = ea.Value[6].getValueString();
                                rankData.rank = (i + 1).ToString();
                                ArenaMoreModel.Inst.CurrentRankDataList.Add(rankData);
                            }
                            break;
                        //战旗军队等级排行好
                        case Rank.ArmyLevel:
                            // The army level list is parsed from index 1 like the other list
                            // types. The rank stored at index 0 above is kept in m_MyRankDic under
                            // ArmyLevel.
                            ParseLevelRank(m_SecAllArray);
                            break;
                    }
                }
                // Runs after every array branch, including role-detail and defensive replies. An
                // exception in any parser skips it.
                m_CallBack();
            }
            else
            {
                // A non-array reply is parsed with int.Parse into fightValue. No callback runs on
                // this path.
                RankModel.inst.fightValue = int.Parse(et.getValueString());
            }
        }
    }

    //军队等级排行数据解析
    //军团等级在排行 还用到的字段 以前给的 具体如下 社团id 社团经验 社团图标 社团名称 社团战场等级战力 
    //军队等级排行(不是战力排行)
    void ParseLevelRank(ErlArray earr)
    {
        // The list is cleared before parsing, so it always reflects only the latest reply.
        RankModel.inst.MyRankArmyLevelData.Clear();
        RankModel rank = RankModel.inst;
        GuildFightModel guild_fight = GuildFightModel.inst;
        // Entry layout: [uid, level points, icon, name, guild exp]. The counter n advances with
        // each read, so reordering these statements would shift every field after the change.
        for (int i = 0, imax = earr.Value.Length; i < imax; i++)
        {
            ErlArray _earr = earr.Value[i] as ErlArray;
            int n = 0;
            RankArmyLevelData data = new RankArmyLevelData();
            data.rank = i + 1;
            data.uid = _earr.Value[n++].getValueString();
            data.point = Utils.StrToInt( _earr.Value[n ++].getValueString() );
            // Level comes from the points through GuildFightModel's table. The separate lv below
            // uses the guild exp through SociatyExpConfig.
            data.level = guild_fight.LevelExpToLv(data.point);
            data.icon = _earr.Value[n++].getValueString();
            data.name = _earr.Value[n++].getValueString();
            // Guild exp is read as a long, and expToLv is called with that long value.
            long _expOfguild= Utils.StrToLong(_earr.Value[n++].getValueString());
            data.lv = GameUtils.expToLv(Config.getConfig<SociatyExpConfig>(), _expOfguild);
            rank.MyRankArmyLevelData.Add(data);
        }
    }


    //解析战旗排行
    void ParseRealRankInfo(ErlArray allarr)
    {
        // The list is at index 1. Entry layout: [uid, icon, name, exp, win count, vip, rank], with
        // the rank taken from the server rather than from position.
        ErlArray earr = allarr.Value[1] as ErlArray;
        GalaxyBattleModel.inst.GalaxyRealRankList.Clear();
        Dictionary<int, GalaxyRealRankData> rankDic = new Dictionary<int, GalaxyRealRankData>();
        int n = 0;
        for (int i = 0; i < earr.Value.Length; i++)
        {
            // n restarts at 0 for each entry, so each field is read from the same index in every
            // row.
            n = 0;
            ErlArray _earr = earr.Value[i] as ErlArray;
            GalaxyRealRankData data = new GalaxyRealRankData();
            data.uid = _earr.Value[n++].getValueString();
            data.iconId = _earr.Value[n++].getValueString();
            data.name = _earr.Value[n++].getValueString();
            long _exp = Utils.StrToLong(_earr.Value[n++].getValueString());
            data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), _exp);
            data.winCount = Utils.StrToInt(_earr.Value[n++].getValueString());
            data.vip = Utils.StrToInt(_earr.Value[n++].getValueString());
            data.rank = Utils.StrToInt(_earr.Value[n++].getValueString());
            // Only ranks up to 100 are kept, keyed by rank. A repeated rank makes Dictionary.Add
            // throw. A rank of 0 or less is stored but never looked up, because the fill loop runs
            // from 1 to 100.
            if(data.rank <= 100)
                rankDic.Add(data.rank, data);

        }
        // GalaxyRealRankList was cleared above, so this call builds it from scratch in rank order.
        CreateNpcJoinRank(rankDic);
    }

    //创建真实战力排行榜中的NPC
    private void CreateNpcJoinRank(Dictionary<int, GalaxyRealRankData> rankDic)
    {
        // Walks ranks 1 to 100 in order. Each rank takes the real player if present, otherwise an
        // NPC from NpcRankConfig keyed by the rank string, otherwise nothing. Example: players at
        // ranks 1 and 3 with NPCs configured for 2 and 4 give [player 1, NPC 2, player 3, NPC 4,
        // ...]. A rank with neither is skipped, so the list can hold fewer than 100 entries.
        for (int i = 1 ; i <= 100; i++)
        {
            if (rankDic.ContainsKey(i))
            {
                GalaxyBattleModel.inst.GalaxyRealRankList.Add(rankDic[i]);
            }
            else
            {
                if (GalaxyBattleModel.inst.NpcRankConfig.ContainsKey(i.ToString()))
                {
                    GalaxyNpcRankConfig npcRankConfig = (GalaxyNpcRankConfig)GalaxyBattleModel.inst.NpcRankConfig[i.ToString()];
                    GalaxyRealRankData rankData = new GalaxyRealRankData();
                    // An NPC gets its rank number as its uid. The config values are strings
                    // converted through StrToInt.
                    rankData.uid = i.ToString();
                    rankData.iconId = npcRankConfig.icon;
                    rankData.name = npcRankConfig.name;
                    rankData.lv = Utils.StrToInt(npcRankConfig.level);
                    rankData.winCount = Utils.StrToInt(npcRankConfig.winNum);
                    rankData.vip = Utils.StrToInt(npcRankConfig.vip);
                    rankData.rank =i;
                    GalaxyBattleModel.inst.GalaxyRealRankList.Add(rankData);
                }
            }
        }
    }


    /// <summary>
    /// Returns the Lv of the first galaxy enemy whose Rank string equals the argument. It returns
    /// -1 when the galaxy info or its enemy list is null, or when no enemy matches.
    /// </summary>
    private int GetEnemyLvByRank(string rank)
    {
        if (GalaxyBattleModel.inst.GetGalaxyInfo() != null && GalaxyBattleModel.inst.GetGalaxyInfo().Enemys != null)
        {
            for (int j = 0; j < GalaxyBattleModel.inst.GetGalaxyInfo().Enemys.Count; j++)
            {
                TeamFightUser npcUser = GalaxyBattleModel.inst.GetGalaxyInfo().Enemys[j];
                if (rank.Equals(npcUser.Rank))
                {
                    return npcUser.Lv;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// The list is at index 1. Entry layout: [uid, icon, name, exp, win count, vip, total count].
    /// The list is cleared first, and each rank is the 1-based position in the reply.
    /// </summary>
    void ParseWeekRankInfo(ErlArray allarr)
    {
        ErlArray earr = allarr.Value[1] as ErlArray;

        GalaxyBattleModel _model = GalaxyBattleModel.inst;
        _model.GalaxyWeekRankList.Clear();

        // n is declared in the loop header but reset per entry, so every row is read from index 0.
        for (int i = 0, n = 0, imax = earr.Value.Length; i < imax; i++)
        {
            n = 0;
            ErlArray _earr = earr.Value[i] as ErlArray;
            GalaxyWeekRankData gwra = new GalaxyWeekRankData();
            gwra.uid = _earr.Value[n++].getValueString();
            gwra.iconId = _earr.Value[n++].getValueString();
            gwra.name = _earr.Value[n++].getValueString();
            long exp = Utils.StrToLong(_earr.Value[n++].getValueString());
            gwra.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
            gwra.winCount = Utils.StrToInt(_earr.Value[n++].getValueString());
            gwra.vip = Utils.StrToInt(_earr.Value[n++].getValueString());
            gwra.allCount = Utils.StrToInt(_earr.Value[n++].getValueString());
            gwra.rank = i + 1;
            _model.GalaxyWeekRankList.Add(gwra);
        }
    }
}
