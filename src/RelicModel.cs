/*
 * Holds the relic mode's client state: the activity window, usage counters, two team records, the
 * selected room and red-dot flags. Each remaining-count property subtracts its usage counter from
 * a limit read from RelicCfg on every access. GetIconShowTips returns 1 when the window is open
 * and any red flag equals 1. CreatePointNpc builds a defender record for an NPC from config.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RelicModel : BaseModel, IIconTips
{
    public RelicNetHandler Net;

    /// <summary>
    /// Key used by RelicPlayModeView to read RelicPlayModeCfg.
    /// </summary>
    public String PlayMode = "1";

    /// <summary>
    /// BeginTime and EndTime are Unix times, and IsVisible includes both ends of the window.
    /// </summary>
    public long BeginTime;
    public long EndTime;

    public int CurExploreCount = 0;
    public int CurRefreshCount = 0;
    public int CurLootCount = 0;
    public int CurBuyRefreshCount = 0;
    public int CurBuyLootCount = 0;

    /// <summary>
    /// Null means the player has not signed up, and RelicView then shows the sign-up screen.
    /// Indices 0 and 1 match the two team panels.
    /// </summary>
    public RelicPointData[] TeamData;
    /// <summary>
    /// A value of -1 means no room is selected, and RelicView then shows the lobby.
    /// </summary>
    public int CurSelectedRoom = -1;

    /// <summary>
    /// Indexed by eRedType and must be allocated before SetRed is called. GetIconShowTips treats a
    /// null array as no flags.
    /// </summary>
    public int[] Reds;
    public enum eRedType
    {
        LootCount = 0,
        Room1 = 1,
        Room2 = 2,
        BattleLog = 3,

        /// <summary>
        /// Max equals 4, the number of flag kinds listed above it.
        /// </summary>
        Max,
    }

    public static RelicModel Inst
    {
        get { return Facade.getModuleModel<RelicController, RelicModel>(); }
    }

    public string[] Servers;

    /// <summary>
    /// 剩余探索次数
    /// </summary>
    public int RemainingExploreCount { get { return GameConfig.get<RelicCfg>("ExploreCount").num - CurExploreCount; } }

    /// <summary>
    /// 剩余刷新次数
    /// </summary>
    public int RemainingRefreshCount { get { return GameConfig.get<RelicCfg>("RefreshCount").num - CurRefreshCount; } }

    /// <summary>
    /// 剩余购买刷新次数
    /// </summary>
    public int RemainingBuyRefreshCount { get { return GameConfig.get<RelicCfg>("BuyRefreshCount").num - CurBuyRefreshCount; } }

    /// <summary>
    /// 刷新需要钻石数量
    /// </summary>
    public int BuyRefreshMoney { get { return GameConfig.get<RelicCfg>("BuyRefreshMoney").num; } }

    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    public int RemainingLootCount { get { return GameConfig.get<RelicCfg>("LootCount").num - CurLootCount; } }

    /// <summary>
    /// 剩余购买挑战次数
    /// </summary>
    public int RemainingBuyLootCount { get { return GameConfig.get<RelicCfg>("BuyLootCount").num - CurBuyLootCount; } }

    /// <summary>
    /// 购买挑战需要钻石数量
    /// </summary>
    public int BuyLootMoney { get { return GameConfig.get<RelicCfg>("BuyLootMoney").num; } }

    public static RelicPointData CreatePointNpc(string pointId, string npcId)
    {
        var db = GameConfig.get<RelicNpcCfg>(npcId);
        // The capture user id is "NPC:" plus the NPC id. The name is random, the server is the
        // player's own, and the work start time is now.
        var data = new RelicPointData(pointId)
        {
            AttackCount = db.attackCount,
            AttackWinCount = db.attackWinCount,
            CaptureUserStyle = db.style,
            CaptureUserId = "NPC:" + npcId,
            CaptureUserLv = db.lv,
            CaptureUserName = GameUtils.GetRandomRoleName(),
            CaptureUserServer = UserInfoModel.inst.ServerName,
            GuardCount = db.guardCount,
            GuardWinCount = db.guardWinCount,
            WorkBeginTime = STime.getNowUnixTime(),
            Roles = new List<RoleData>(),
        };
        for (int i = 0; i < db.roles.Length; ++i)
        {
            var role = db.roles[i];
            // Each config role row gives a string in its first field and four numbers parsed as
            // int; the other constructor arguments are empty.
            data.Roles.Add(new RoleData(role[0], role[1].ToInt(), role[2].ToInt(), role[3].ToInt(), role[4].ToInt(), new string[0], new int[0], new string[0], 0));
        }
        return data;
    }

    public RelicModel()
    {
    }

    public void SetRed(eRedType index, int v)
    {
        Reds[(int)index] = v;
        // Each change dispatches RelicRedUpdate so that listeners refresh.
        GlobalEvent.dispatch(eEventName.RelicRedUpdate);
    }


    public int GetIconShowTips(params object[] args)
    {
        if (!IsVisible())
            return 0;

        if (Reds == null)
            return 0;

        for (int i = 0; i < Reds.Length; ++i)
            if (Reds[i] == 1)
                return 1;
        return 0;
    }

    public bool IsVisible()
    {
        var now = STime.getNowUnixTime();
        return (now >= BeginTime && now <= EndTime);
    }

}
