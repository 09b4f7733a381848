/*
 * Sends the sanctuary requests through Access and turns each Erlang-term reply into
 * SharasojyuModel state or callback arguments. GetArray and IsOk decide whether the reply's "msg"
 * value can be used. Str, Int and Sub read array slots by index and tolerate short or null arrays,
 * so a missing slot becomes "" rather than an exception. A point record goes through ParsePoint
 * and then ToPointInfo, which adds local hero data from BagModel. List replies clear their model
 * list only after a usable array arrives, so a refused reply leaves the previous list in place.
 * OnNotice has to be called once to register the push handler.
 */
using System.Collections.Generic;
using UnityEngine;
using ProductionPointInfoFromServer = SharasojyuModel.ProductionPointInfoFromServer;

/// <summary>
/// 沙罗双树(圣域)请求：产出点、掠夺、复仇、悬赏、战报。Replies are parsed into SharasojyuModel before
/// the caller's callback runs; a string reply other than "ok" is shown as a tip and the callback is
/// skipped (fight requests call back with null, which their callers treat as "no battle").
/// </summary>
public class SharasojyuNet : GameNetBase
{
    /// <summary>
    /// Read through s_instance on every access rather than cached, so each reply writes into
    /// whatever instance is current at that moment.
    /// </summary>
    SharasojyuModel model { get { return SharasojyuModel.s_instance; } }

    /// <summary> The reply's "msg" array, or null after showing the error key of a string reply. </summary>
    ErlArray GetArray(ErlKVMessage kv)
    {
        // getValue may give null here; ShowError ignores null, so a reply without "msg" returns
        // null without showing a tip.
        ErlType t = kv.getValue("msg");
        if (t is ErlArray) return (ErlArray)t;
        // A bare "ok" also gets no tip, because ShowError skips it, yet it still returns null, so
        // callers that need data treat it like a refusal.
        ShowError(t);
        return null;
    }

    /// <summary> True for an "ok" or array reply; any other string is shown as a tip. </summary>
    bool IsOk(ErlKVMessage kv)
    {
        ErlType t = kv.getValue("msg");
        // Only the type of an array is checked, not its contents. A null "msg" fails here without
        // a tip because ShowError ignores null.
        if (t is ErlArray || (t != null && t.getValueString().Equals("ok"))) return true;
        ShowError(t);
        return false;
    }

    void ShowError(ErlType t)
    {
        // The "ok" guard lets IsOk and GetArray share this helper without tipping on success. Any
        // other string is used as a Lang key for the tip text.
        if (t != null && !t.getValueString().Equals("ok"))
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get(t.getValueString()), Vector3.zero);
    }

    /// <summary>
    /// Only the upper bound is checked. For example, Str of a two-element array at index 5 gives ""
    /// instead of throwing, and a null array also gives "".
    /// </summary>
    static string Str(ErlArray a, int i) { return (a != null && i < a.Value.Length) ? a.Value[i].getValueString() : ""; }
    /// <summary>
    /// A missing slot reaches Utils.StrToInt as "", so the result is whatever that helper returns
    /// for an empty string.
    /// </summary>
    static int Int(ErlArray a, int i) { return Utils.StrToInt(Str(a, i)); }

    #region 产出点
    /// <summary>
    /// 产出点信息 (login reply slot or get_shara_all_info "msg"):
    /// [points, remainLoot, allLoot, remainLootBuy, maxBuyLoot, remainRefresh, allRefresh,
    ///  remainRefreshBuy, maxBuyRefresh, remainDefend, maxDefend, remainAccepte, allAccepte,
    ///  remainRelease, allRelease]. A missing array (feature closed) leaves the model as it is.
    /// </summary>
    public void InitProductionInfo(ErlArray msg)
    {
        // An empty or null array returns before anything is written, so the counters keep their
        // old values and are not reset.
        if (msg == null || msg.Value.Length == 0) return;
        List<SharasojyuModel.ProductionPointInfo> list = new List<SharasojyuModel.ProductionPointInfo>();
        // If slot 0 is not an array, the list stays empty and the model is still refreshed with
        // it, which removes every point it held.
        ErlArray points = msg.Value[0] as ErlArray;
        if (points != null)
        {
            for (int i = 0; i < points.Value.Length; i++)
            {
                ErlArray one = points.Value[i] as ErlArray;
                // Non-array entries are skipped. The raw array is passed along as well because
                // ToPointInfo reads slots 10 and 11, which ParsePoint does not keep.
                if (one != null) list.Add(ToPointInfo(ParsePoint(one), one));
            }
        }
        model.OnRefreshProductionPointsInfo(list);
        // The counters are read by position. For example, a three-slot reply sets remainLoot and
        // allLoot from slots 1 and 2, and every later counter from an empty string.
        model.m_remainLootCount = Int(msg, 1);
        model.AllLootCount = Int(msg, 2);
        model.m_remainLootBuyCount = Int(msg, 3);
        model.MaxBuyLootCount = Int(msg, 4);
        model.m_remainRefreshLootObjectCount = Int(msg, 5);
        model.AllRefreshLootObjectCount = Int(msg, 6);
        model.m_remainRefreshLootObjectBuyCount = Int(msg, 7);
        model.MaxBuyRefreshLootObjectCount = Int(msg, 8);
        model.m_remainDefendCount = Int(msg, 9);
        model.MaxDefendCount = Int(msg, 10);
        model.m_remainAccepteRewardCount = Int(msg, 11);
        model.AllAccepteRewardCount = Int(msg, 12);
        model.m_remainReleaseRewardCount = Int(msg, 13);
        model.AllReleaseRewardCount = Int(msg, 14);
        // This is copied last, after the new point list has been handed to the model and the
        // counters are stored.
        model.GarrisonNum = model.HasGarrisonNum;
    }

    /// <summary>
    /// 产出点: [uid, sid, fight, speed, cdToGain, cdChangeTeam, getCount, type, itemSid, heroSids, canGet, exp].
    /// </summary>
    ProductionPointInfoFromServer ParsePoint(ErlArray a)
    {
        // A null array yields a point with default fields rather than null, so callers such as
        // ReadPointAndAwards and OnOpenResourcePoint can always pass the result on.
        ProductionPointInfoFromServer p = new ProductionPointInfoFromServer();
        if (a == null) return p;
        p.m_uid = Str(a, 0);
        p.m_sid = Str(a, 1);
        p.m_fight = Int(a, 2);
        p.m_productionSpeed = Int(a, 3);
        p.m_cdLeftTimeToGain = Int(a, 4);
        p.m_cdChangeTeamTime = Int(a, 5);
        p.m_getCount = Int(a, 6);
        p.m_type = Str(a, 7);
        p.m_itemSid = Str(a, 8);
        // The hero slot is optional. If it is missing or not an array, the hero list stays empty,
        // and each entry is taken as its value string.
        ErlArray heroes = a.Value.Length > 9 ? a.Value[9] as ErlArray : null;
        if (heroes != null)
        {
            for (int i = 0; i < heroes.Value.Length; i++) p.m_heroUIDList.Add(heroes.Value[i].getValueString());
        }
        return p;
    }

    /// <summary>
    /// The argument a must not be null because a.Value is read directly. Every caller passes the
    /// same array it gave to ParsePoint.
    /// </summary>
    SharasojyuModel.ProductionPointInfo ToPointInfo(ProductionPointInfoFromServer p, ErlArray a)
    {
        SharasojyuModel.ProductionPointInfo info = new SharasojyuModel.ProductionPointInfo();
        info.m_uid = p.m_uid;
        info.m_sid = p.m_sid;
        info.m_fight = p.m_fight;
        info.m_productionSpeed = p.m_productionSpeed;
        info.m_cdLeftTimeToGain = p.m_cdLeftTimeToGain;
        info.m_cdChangeTeamTime = p.m_cdChangeTeamTime;
        info.m_getCount = p.m_getCount;
        info.m_type = p.m_type;
        info.m_itemSid = p.m_itemSid;
        // For example, a ten-slot point has no slot 10, so m_canGet defaults to 1, while an
        // eleven-slot point reads it. GetExp has no default and falls back through Int.
        info.m_canGet = a.Value.Length > 10 ? Int(a, 10) : 1;
        info.GetExp = Int(a, 11);
        for (int i = 0; i < p.m_heroUIDList.Count; i++)
        {
            // Heroes are looked up in the local player's own bag by sid, including when this is
            // called for another player's points from OnGetRoleResource. If a hero is not found,
            // its level, star, stage and fighting keep their defaults.
            RoleData role = BagModel.inst.GetRoleDataBySid(p.m_heroUIDList[i]);
            SharasojyuModel.HeroItemInfo hero = new SharasojyuModel.HeroItemInfo();
            hero.m_SID = p.m_heroUIDList[i];
            // The icon field is given the sid itself.
            hero.m_icon = p.m_heroUIDList[i];
            hero.isNpc = false;
            if (role != null)
            {
                hero.m_level = role.Lv;
                hero.m_star = role.Star;
                hero.m_stage = role.Stage;
                hero.m_fighting = role.Fighting;
            }
            info.m_choosenHeroesList.Add(hero);
        }
        // 有英雄驻守即生产中，否则空闲；服务器未发的点保持锁定
        info.m_ProductionState = (info.m_choosenHeroesList.Count > 0 || info.m_fight > 0)
            ? SharasojyuModel.ProductionState.Production : SharasojyuModel.ProductionState.Idle;
        return info;
    }

    List<AwardData> ParseAwards(ErlType t)
    {
        // A null or non-array value gives an empty list, never null. Non-array entries are
        // skipped, and each remaining entry is built by the AwardData constructor.
        List<AwardData> list = new List<AwardData>();
        ErlArray a = t as ErlArray;
        if (a == null) return list;
        for (int i = 0; i < a.Value.Length; i++)
        {
            ErlArray one = a.Value[i] as ErlArray;
            if (one != null) list.Add(new AwardData(one));
        }
        return list;
    }

    public void OnGetProductionInfo(CallBack callBack = null)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/get_shara_all_info");
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr == null) return;
            // The model is filled before the red-point event and the callback run, so both of them
            // see the new counts.
            InitProductionInfo(arr);
            GlobalEvent.dispatch(eEventName.RefreshMainUIRedPoint);
            if (callBack != null) callBack();
        });
    }

    /// <summary>
    /// Uses the doubletree path with sid sent as a string. The reply array is the point itself, and
    /// the model is not updated.
    /// </summary>
    public void OnGetResourcePoint(string sid, CallBack<ProductionPointInfoFromServer> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/doubletree/get_resource_point");
        msg.addValue("sid", new ErlString(sid));
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr != null && callBack != null) callBack(ParsePoint(arr));
        });
    }

    public void OnOpenResourcePoint(int sid, CallBack<ProductionPointInfoFromServer> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/open_resource");
        // Unlike OnGetResourcePoint, sid is sent here as an integer.
        msg.addValue("sid", new ErlInt(sid));
        Access(msg, kv =>
        {
            if (!IsOk(kv)) return;
            // IsOk also accepts a bare "ok". In that case the cast gives null and the callback
            // gets an empty default point instead of being skipped.
            if (callBack != null) callBack(ParsePoint(kv.getValue("msg") as ErlArray));
        });
    }

    /// <summary> type: 0 驻守, 1 换阵, 2 撤回; heros: 英雄sid以逗号分隔. Reply [point, awards]. </summary>
    public void OnChangeArray(int sid, int type, string heros, CallBack<ProductionPointInfoFromServer, List<AwardData>> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/modify_heros");
        msg.addValue("sid", new ErlInt(sid));
        msg.addValue("type", new ErlInt(type));
        // The hero sids go as one comma-separated string under the "array" key.
        msg.addValue("array", new ErlString(heros));
        Access(msg, kv => ReadPointAndAwards(kv, callBack));
    }

    public void OnGains(int sid, CallBack<ProductionPointInfoFromServer, List<AwardData>> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/resource_gain");
        msg.addValue("sid", new ErlInt(sid));
        Access(msg, kv => ReadPointAndAwards(kv, callBack));
    }

    void ReadPointAndAwards(ErlKVMessage kv, CallBack<ProductionPointInfoFromServer, List<AwardData>> callBack)
    {
        ErlArray arr = GetArray(kv);
        if (arr == null) return;
        // A missing or non-array slot 0 still yields an empty point, and a missing slot 1 yields
        // an empty award list. Nothing is written to the model, so callers apply the result
        // themselves.
        ProductionPointInfoFromServer point = ParsePoint(arr.Value.Length > 0 ? arr.Value[0] as ErlArray : null);
        List<AwardData> awards = ParseAwards(arr.Value.Length > 1 ? arr.Value[1] : null);
        if (callBack != null) callBack(point, awards);
    }

    public void OnExpGains(int sid, CallBack<List<AwardData>> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/hero_exp_gain");
        msg.addValue("sid", new ErlInt(sid));
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            // For this request the reply array is the award list itself, not a [point, awards]
            // pair.
            if (arr != null && callBack != null) callBack(ParseAwards(arr));
        });
    }
    #endregion

    #region 掠夺
    public void OnGetSnatchTarget(int sid, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/get_snatch_enemy");
        msg.addValue("sid", new ErlInt(sid));
        // Fetching and refreshing (OnRefreshSnatchTarget) share one parser, so both replace the
        // whole target list.
        Access(msg, kv => ReadLootTargets(kv, callBack));
    }

    public void OnRefreshSnatchTarget(int sid, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/rush_snatch_enemy");
        msg.addValue("sid", new ErlInt(sid));
        Access(msg, kv => ReadLootTargets(kv, callBack));
    }

    /// <summary>
    /// 掠夺目标列表, one per resource point: [flag("npc"/"player"), playerUid, resourceUid, resourceSid,
    /// resourceType, resourceItemSid, lootCount, icon, level, name, serverName, liking, fight,
    /// heroes [[sid, lv, star, stage], ...], canFlag, npcSid].
    /// </summary>
    void ReadLootTargets(ErlKVMessage kv, CallBack callBack)
    {
        ErlArray arr = GetArray(kv);
        if (arr == null) return;
        // This is cleared only after GetArray succeeds, so a refused refresh keeps the targets
        // already shown.
        model.m_LootInfoFromServerList.Clear();
        RoleSkinModel skinModel = RoleSkinModel.inst;
        for (int i = 0; i < arr.Value.Length; i++)
        {
            ErlArray a = arr.Value[i] as ErlArray;
            if (a == null) continue;
            SharasojyuModel.LootInfoFromServer info = new SharasojyuModel.LootInfoFromServer();
            info.m_flag = Str(a, 0);
            info.m_playerUID = Str(a, 1);
            info.m_resourceUID = Str(a, 2);
            info.m_resourceSID = Str(a, 3);
            info.m_resourceType = Str(a, 4);
            info.m_resourceItemSID = Str(a, 5);
            info.m_lootResourceCount = Int(a, 6);
            info.m_playerIcon = Str(a, 7);
            info.m_playerLevel = Str(a, 8);
            info.m_playerName = Str(a, 9);
            info.m_serverName = Str(a, 10);
            info.m_likingNum = Str(a, 11);
            info.m_fight = Int(a, 12);
            ErlArray heroes = a.Value.Length > 13 ? a.Value[13] as ErlArray : null;
            if (heroes != null)
            {
                for (int j = 0; j < heroes.Value.Length; j++)
                {
                    ErlArray h = heroes.Value[j] as ErlArray;
                    if (h == null) continue;
                    SharasojyuModel.HeroItemInfo skin = new SharasojyuModel.HeroItemInfo();
                    // DataAnalysisBy fills a hero record from the raw id in slot 0. The raw id
                    // goes to heroSkinList, and the SID list takes the resolved SID, falling back
                    // to the raw id when that is empty.
                    skinModel.DataAnalysisBy(Str(h, 0), ref skin);
                    info.heroSkinList.Add(Str(h, 0));
                    info.m_heroSIDList.Add(string.IsNullOrEmpty(skin.m_SID) ? Str(h, 0) : skin.m_SID);
                    info.m_heroLvList.Add(Int(h, 1));
                    info.m_heroStarsList.Add(Int(h, 2));
                    info.m_heroStageList.Add(Int(h, 3));
                }
            }
            // These slots come after the hero list. If a reply stops before them, m_canFlag comes
            // from an empty string and m_npcSID is "".
            info.m_canFlag = Int(a, 14);
            info.m_npcSID = Str(a, 15);
            model.m_LootInfoFromServerList.Add(info);
        }
        if (callBack != null) callBack();
    }

    public void OnBuyLootCount(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/buy_snatch_resource");
        // The callback runs only on "ok" or an array reply. A refusal shows a tip and the callback
        // is dropped, so the caller gets no signal.
        Access(msg, kv => { if (IsOk(kv) && callBack != null) callBack(); });
    }

    public void OnBuyRefreshLootCount(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/buy_rush_snatch_enemy");
        Access(msg, kv => { if (IsOk(kv) && callBack != null) callBack(); });
    }

    /// <summary> Fight replies: the battle data array, or null (after the tip) on refusal. </summary>
    void ReadFight(ErlKVMessage kv, CallBack<ErlArray> callBack)
    {
        ErlArray arr = GetArray(kv);
        // Unlike the other readers, this always calls back, passing null on refusal, so the fight
        // callers can close their flow.
        if (callBack != null) callBack(arr);
    }

    public void OnSnatchFight(int resourceId, string heros, string targetUid, string levelId, string resourceUid, CallBack<ErlArray> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/snatch_resource");
        msg.addValue("resourceid", new ErlInt(resourceId));
        msg.addValue("array", new ErlString(heros));
        msg.addValue("targetuid", new ErlString(targetUid));
        // The level id is sent under the "sid" key, while the resource itself goes as
        // "resourceid".
        msg.addValue("sid", new ErlString(levelId));
        msg.addValue("resourceuid", new ErlString(resourceUid));
        Access(msg, kv => ReadFight(kv, callBack));
    }

    public void OnRevengeFight(string targetUid, int resourceId, string heros, string levelId, CallBack<ErlArray> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/shara_revenge");
        msg.addValue("targetuid", new ErlString(targetUid));
        msg.addValue("resourceid", new ErlInt(resourceId));
        msg.addValue("array", new ErlString(heros));
        msg.addValue("sid", new ErlString(levelId));
        Access(msg, kv => ReadFight(kv, callBack));
    }

    public void OnRewardFight(string resourceId, string heros, string targetUid, string levelId, string rewardUid, CallBack<ErlArray> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/doubletree/reward_fight");
        // The resource id arrives as a string and is converted with Utils.StrToInt before being
        // sent as an integer.
        msg.addValue("resourceid", new ErlInt(Utils.StrToInt(resourceId)));
        msg.addValue("array", new ErlString(heros));
        msg.addValue("targetuid", new ErlString(targetUid));
        msg.addValue("sid", new ErlString(levelId));
        msg.addValue("rewarduid", new ErlString(rewardUid));
        Access(msg, kv => ReadFight(kv, callBack));
    }

    /// <summary> 悬赏掠夺(玩家目标). </summary>
    public void OnRewardResource(int resourceId, string heros, string targetUid, string levelId, string resourceUid, CallBack<ErlArray> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/reward_resource");
        msg.addValue("resourceid", new ErlInt(resourceId));
        msg.addValue("array", new ErlString(heros));
        msg.addValue("targetuid", new ErlString(targetUid));
        msg.addValue("sid", new ErlString(levelId));
        msg.addValue("resourceuid", new ErlString(resourceUid));
        Access(msg, kv => ReadFight(kv, callBack));
    }

    /// <summary> 悬赏掠夺(NPC目标); npcInfo = "name,icon,level". </summary>
    public void OnRewardNPCResource(string heros, string resourceUid, string npcInfo, CallBack<ErlArray> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/reward_npc");
        msg.addValue("array", new ErlString(heros));
        msg.addValue("resourceuid", new ErlString(resourceUid));
        msg.addValue("npc", new ErlString(npcInfo));
        Access(msg, kv => ReadFight(kv, callBack));
    }

    public void OnVerify(int resourceId, CallBack<object> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/doubletree/lock_snatch_target");
        msg.addValue("resourceid", new ErlInt(resourceId));
        // The callback gets the raw "msg" value, which is either the "ok" string or an array, so
        // the caller must check its type.
        Access(msg, kv => { if (IsOk(kv) && callBack != null) callBack(kv.getValue("msg")); });
    }
    #endregion

    #region 战报 / 悬赏
    /// <summary>
    /// 战报: type 0 掠夺, 1 被掠夺. Each entry: [logId, lootTimeUnix, result, resType, resItemId, count,
    /// isRevenge, isReward, attackUid, skin, attackIcon, attackName, attackLv, uid, icon, name, lv,
    /// server, lootTimeIndex, heroes "sid,lv,star|..."].
    /// </summary>
    public void OnGetFightMsg(int type, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/get_fighting_info");
        msg.addValue("type", new ErlInt(type));
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr == null) return;
            // This is cleared only after a usable reply. Reports of type 0 and type 1 share this
            // one list, so each call replaces whatever the other type loaded.
            model.m_battleFieldReportList.Clear();
            for (int i = 0; i < arr.Value.Length; i++)
            {
                ErlArray a = arr.Value[i] as ErlArray;
                if (a == null) continue;
                SharasojyuModel.BattleReportPlayerInfo r = new SharasojyuModel.BattleReportPlayerInfo();
                r.BattleLogId = Str(a, 0);
                r.m_lastLootTimeUnix = Str(a, 1);
                // The display time is formatted from the unix string by the model. The raw string
                // is also kept for OnReleaseReward's time argument.
                r.m_lastLootTime = model.OnTimeFormat(r.m_lastLootTimeUnix);
                r.m_lootResult = Int(a, 2);
                r.m_lootResourceType = Str(a, 3);
                r.m_lootResourceItemID = Str(a, 4);
                r.m_lootNumber = Int(a, 5);
                r.m_isRevenge = Int(a, 6);
                r.m_isReward = Int(a, 7);
                r.m_attackPlayerUID = Str(a, 8);
                r.skinSid = Str(a, 9);
                r.m_attackPlayerIcon = Str(a, 10);
                r.m_attackPlayerName = Str(a, 11);
                r.m_attackPlayerLv = Int(a, 12);
                r.m_playerUID = Str(a, 13);
                r.m_playerIcon = Str(a, 14);
                r.m_playerName = Str(a, 15);
                r.m_playerLv = Int(a, 16);
                r.m_server = Str(a, 17);
                r.m_lootTimeIndex = Int(a, 18);
                // Slot 19 is a string in the form "sid,lv,star|..." and is split by SetHeroInfo,
                // not parsed here.
                r.SetHeroInfo(Str(a, 19));
                model.m_battleFieldReportList.Add(r);
            }
            if (callBack != null) callBack();
        });
    }

    SharasojyuModel.PlayerInfo ParsePlayer(ErlArray a)
    {
        // The argument may be null when Sub finds no array. Str then gives "" for every field, so
        // a record is still returned.
        SharasojyuModel.PlayerInfo p = new SharasojyuModel.PlayerInfo();
        p.m_playerUID = Str(a, 0);
        p.m_playerName = Str(a, 1);
        p.m_playerIcon = Str(a, 2);
        p.m_level = Str(a, 3);
        p.m_serverID = Str(a, 4);
        p.m_serverName = Str(a, 5);
        return p;
    }

    SharasojyuModel.FightInfo ParseFightInfo(ErlArray a)
    {
        SharasojyuModel.FightInfo f = new SharasojyuModel.FightInfo();
        f.m_lastFightTime = Str(a, 0);
        f.m_resourceType = Str(a, 1);
        f.m_lootCount = Int(a, 2);
        f.m_flag = Int(a, 3);
        f.m_fightDetail = Str(a, 4);
        f.m_state = Int(a, 5);
        return f;
    }

    /// <summary>
    /// Returns null when the slot is missing or is not an array, so nested readers can pass the
    /// result straight to ParsePlayer or ParseFightInfo.
    /// </summary>
    static ErlArray Sub(ErlArray a, int i) { return (a != null && i < a.Value.Length) ? a.Value[i] as ErlArray : null; }

    /// <summary>
    /// 悬赏榜: [remainAccepte, allAccepte, [[uid, offerName, offerUid, player, rewardType, rewardCount,
    /// starCount, fightInfo], ...]] with player = [uid, name, icon, level, serverId, serverName] and
    /// fightInfo = [time, resourceType, lootCount, flag, detail, state].
    /// </summary>
    public void OnGetReleaseMsg(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/get_reaward_rank");
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr == null) return;
            // The counters are set even when slot 2 is missing. In that case the reward list is
            // still cleared and left empty.
            model.m_remainAccepteRewardCount = Int(arr, 0);
            model.AllAccepteRewardCount = Int(arr, 1);
            model.m_rewardListInfo.Clear();
            ErlArray list = Sub(arr, 2);
            for (int i = 0; list != null && i < list.Value.Length; i++)
            {
                ErlArray a = list.Value[i] as ErlArray;
                if (a == null) continue;
                OfferARewardPanelView.RewardInfo r = new OfferARewardPanelView.RewardInfo();
                r.m_uid = Str(a, 0);
                r.m_offerPlayerName = Str(a, 1);
                r.m_offerPlayerUID = Str(a, 2);
                // Each nested record is read with Sub, so a missing player or fight slot yields a
                // record of empty strings.
                r.m_playerInfo = ParsePlayer(Sub(a, 3));
                r.m_rewardType = Int(a, 4);
                r.m_rewardCount = Int(a, 5);
                r.m_starCount = Int(a, 6);
                r.m_fightInfo = ParseFightInfo(Sub(a, 7));
                model.m_rewardListInfo.Add(r);
            }
            if (callBack != null) callBack();
        });
    }

    /// <summary> 派遣战斗奖励信息: [[uid, player, fightInfo], ...] into m_releaseRewardListInfo. </summary>
    public void OnGetRewardMsg(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/doubletree/get_reward_msg");
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr == null) return;
            model.m_releaseRewardListInfo.Clear();
            for (int i = 0; i < arr.Value.Length; i++)
            {
                ErlArray a = arr.Value[i] as ErlArray;
                if (a == null) continue;
                OfferARewardPanelView.ReleaseRewardInfo r = new OfferARewardPanelView.ReleaseRewardInfo();
                r.m_uid = Str(a, 0);
                r.m_playerInfo = ParsePlayer(Sub(a, 1));
                r.m_fightInfo = ParseFightInfo(Sub(a, 2));
                model.m_releaseRewardListInfo.Add(r);
            }
            if (callBack != null) callBack();
        });
    }

    /// <summary> 发布悬赏 on the attacker of one report (uid, server, report time). </summary>
    public void OnReleaseReward(string uid, string server, string time, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/reaward_rank");
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("server", new ErlString(server));
        msg.addValue("time", new ErlString(time));
        Access(msg, kv => { if (IsOk(kv) && callBack != null) callBack(); });
    }

    /// <summary>
    /// 目标玩家的资源点: [[point, heroes [[sid, lv, star, stage], ...], fight, canLootCount], ...]
    /// into m_RevengePanelList (point as in ParsePoint).
    /// </summary>
    public void OnGetRoleResource(string uid, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/shara/get_target_info");
        msg.addValue("uid", new ErlString(uid));
        Access(msg, kv =>
        {
            ErlArray arr = GetArray(kv);
            if (arr == null) return;
            RoleSkinModel skinModel = RoleSkinModel.inst;
            model.m_RevengePanelList.Clear();
            for (int i = 0; i < arr.Value.Length; i++)
            {
                ErlArray a = arr.Value[i] as ErlArray;
                if (a == null) continue;
                RevengePanelView.RevengePanelInfo info = new RevengePanelView.RevengePanelInfo();
                ErlArray point = Sub(a, 0);
                // When slot 0 is not an array, m_ProductionPointInfo keeps the value the new
                // RevengePanelInfo was created with.
                if (point != null) info.m_ProductionPointInfo = ToPointInfo(ParsePoint(point), point);
                ErlArray heroes = Sub(a, 1);
                for (int j = 0; heroes != null && j < heroes.Value.Length; j++)
                {
                    ErlArray h = heroes.Value[j] as ErlArray;
                    if (h == null) continue;
                    SharasojyuModel.HeroItemInfo hero = new SharasojyuModel.HeroItemInfo();
                    skinModel.DataAnalysisBy(Str(h, 0), ref hero);
                    // The icon is taken from the resolved SID after DataAnalysisBy, whereas
                    // ReadLootTargets keeps the raw id separately.
                    hero.m_icon = hero.m_SID;
                    hero.m_level = Int(h, 1);
                    hero.m_star = Int(h, 2);
                    hero.m_stage = Int(h, 3);
                    hero.isNpc = false;
                    info.m_HeroItemInfoList.Add(hero);
                }
                info.m_fight = Int(a, 2);
                info.m_canLootCount = Int(a, 3);
                model.m_RevengePanelList.Add(info);
            }
            if (callBack != null) callBack();
        });
    }

    /// <summary> 排行榜 (Def.Rank shatch/revenge/reward); RankNet fills the model's rank lists. </summary>
    public void OnGetRankInfo(int type, CallBack callBack)
    {
        // The integer is cast straight to Rank, so it has to be one of that enum's values.
        GameNetBase.getNet<RankNet>().GetRankData((Rank)type, callBack);
    }

    /// <summary>
    /// 圣域推送 "shara": msg 1 = 新战报, 2 = 新悬赏; lights the matching notice on the main panel.
    /// </summary>
    public void OnNotice()
    {
        GlobalNet.addEvent("shara", (kv, connect) =>
        {
            ErlType t = kv.getValue("msg");
            // A missing "msg" counts as kind 0. The refresh event is dispatched for every push,
            // including kinds other than 1 and 2, which set no state.
            int kind = t == null ? 0 : Utils.StrToInt(t.getValueString());
            if (kind == 1) model.m_newBattleFieldReportNoticeState = 1;
            else if (kind == 2) model.m_newOfferARewardNoticeState = 1;
            GlobalEvent.dispatch(eEventName.Sharasojyu_RefreshNotice);
        });
    }
    #endregion
}
