/*
 * Client network layer for the cross-server guild battle: public methods build ErlKVMessage
 * requests, and private handlers parse the replies into the shared GuildDefinitelyModel.inst
 * singleton before running a stored callback. Requests on "/sgame/" paths go through the base
 * class Access call, while "/sgame_center/" paths go through SendMessageToCenter to the host in
 * PvpServerData, so ParseStateInfo must have filled PvpServerData before any center request. Most
 * requests keep their callback in a per-kind field, so the latest request of a kind decides which
 * callback a reply runs. A handler registered in the constructor applies unrequested battle pushes
 * and announces them through GlobalEvent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

// 跨服军团
public class GuildDefinitelyNet : GameNetBase
{
    private CallBack mGetArmyInfoCall;          // 获取军团信息回调
    private CallBack mGetCityInfoCall;          // 获取城镇信息回调
    private CallBack mGetRivalInfoCall;         // 查看敌方信息回调
    private CallBack mGuardTeamInCityCall;      // 守卫军团回调
    private CallBack mGetRankCall;              // 获取排行榜信息
    /// <summary>
    /// Shared by GuildFightApply, GetSystemChat, SendChat and GotoMain, and read by GetLineupInfo
    /// and AddLineupInfo. Each sender overwrites it, so if two of these requests are pending, both
    /// replies run the callback of the later one.
    /// </summary>
    private CallBack mOtherCall;                // 杂类消息回调
    private CallBack mRelifeTeamCall;           // 复活军团回调
    private CallBack mGetAwardCall;             // 获取奖励回调
    private CallBack mRevokeTeamCall;           // 撤销军团回调
    private CallBack mGetStateInfoCall;         // 获取活动状态回调
    private CallBack mGetMainInfoCall;          // 获取跨服军团信息回调
    private CallBack mSetLineupTeamCall;        // 设置阵容回调
    private CallBack mGetBattleReport;			//获得战报消息回调
    private CallBack mGetLaskRankCall;          // 获取上次排行榜
    private CallBack mSendCenterChatCall;         // 聊天回调
    /// <summary>
    /// ParseFightInfo passes this callback either the string "occupy", the string "maincity", or a
    /// one-element ErlArray that wraps the dead list. Receivers must test the runtime type before
    /// they use the value.
    /// </summary>
    private CallBack<object> mFightCall;		// 请求战斗回调

    private float mAddTime = 32;

    public GuildDefinitelyNet() {
        // Pushes tagged "cross_army_fight_msg" arrive without a request. Their handler therefore
        // updates the model and dispatches GlobalEvent events rather than calling one of the
        // stored callbacks.
        GlobalNet.addEvent(
            "cross_army_fight_msg",
            new CallBack<ErlKVMessage, Connect>(GetSysytemChatInfo2), false
        );
    }

    //************************************ 发 送 *******************************************
    #region Send
    /// <summary>
    /// 获取城市信息
    /// </summary>
    /// <param name="cityId">城市ID</param>
    /// <param name="call"></param>
    public void OnGetCityInfo(string cityId, CallBack call) {
        // ParseCityInfo writes the reply into the entry keyed by gfData.CurSelectCity, not into
        // cityId, because the reply carries no city id. CurSelectCity must name this same city
        // before the reply arrives.
        mGetCityInfoCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_city_info");
        msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityId)));
        // The reply goes to ParseCityInfo. That method calls the callback only when the payload is
        // an array, even when no city entry was updated.
        SendMessageToCenter(msg, ParseCityInfo);
    }
    /// <summary>
    /// 获取上次战斗排行榜
    /// </summary>
    /// <param name="call"></param>
    public void OnGetLaskRank(CallBack call) {
        // The reply rebuilds LastArmyRankList, LastRankSecondBattleArmys and LastWinnerArmy.
        // ParseArmyInfo also writes LastArmyRankList, so whichever reply lands last decides its
        // contents.
        mGetLaskRankCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_army_fight_port/get_old_info");
        // This read of last season's ranking goes to the game server through Access, not to the
        // center server.
        Access(msg, ParseLaskRankInfo);
    }

    //报名
    public void GuildFightApply(CallBack call) {
        //报名发生变化
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/army_definitely_port/enrollment");
        // ApplyGetData runs the callback only when the reply is r_ok with an integer payload. Any
        // other reply is dropped with no tip.
        Access(msg, ApplyGetData);
    }
    /// <summary>
    /// 获取敌方信息
    /// </summary>
    /// <param name="cityid">城市ID</param>
    /// <param name="teamid">军团ID</param>
    /// <param name="call"></param>
    public void OnGetRivalInfo(string cityid, string playeruid, string teamid, CallBack call) {
        mGetRivalInfoCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_rival_array_info");
        msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        ErlLong erllong = new ErlLong();
        erllong.Value = Utils.StrToLong(playeruid);
        // The player uid goes out as its raw string under "roleuid". The city id and team id are
        // converted to integers.
        msg.addValue("roleuid", new ErlString(playeruid));
        msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamid)));
        // ParseRivalInfo overwrites the single GuildDefinitelyModel.inst.CityPlayerInfo object in
        // place, so any view holding that object sees the new rival.
        SendMessageToCenter(msg, ParseRivalInfo);
    }
    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="awardId">奖励ID</param>
    /// <param name="call"></param>
    public void OnGetAward(string awardId, CallBack call) {
        mGetAwardCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_award");
        msg.addValue("awardid", new ErlInt(Utils.StrToInt(awardId)));
        SendMessageToCenter(msg, ParseGetAwardInfo);
    }
    /// <summary>
    /// 守卫军团
    /// </summary>
    /// <param name="cityid">城市ID</param>
    /// <param name="teamid">军团ID</param>
    /// <param name="call"></param>
    public void OnGuardTeamInCity(string cityid, int teamid, CallBack call) {
        mGuardTeamInCityCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/set_city_array");
        msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        msg.addValue("arrayid", new ErlInt(teamid));
        // ParseGuardTeam calls back only on the string "ok". Any other result, error keys
        // included, is ignored without a tip.
        SendMessageToCenter(msg, ParseGuardTeam);
    }
    /// <summary>
    /// 获取排行榜信息
    /// </summary>
    /// <param name="flag">0 获取军团伤害榜  1获取个人击杀榜</param>
    /// <param name="call"></param>
    public void OnGetRank(int flag, CallBack call) {
        mGetRankCall = call;

        // RankType is stored before sending because the reply does not say which board it holds.
        // ParseRankInfo reads this flag to choose the list (flag 0) or array (flag 1) format, so
        // overlapping requests of both types parse under the later flag.
        GuildDefinitelyModel.inst.RankType = flag;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_rank");
        msg.addValue("type", new ErlInt(flag));
        SendMessageToCenter(msg, ParseRankInfo);
    }

    /// <summary>
    /// 复活军团
    /// </summary>
    /// <param name="teamid">军团ID</param>
    /// <param name="call"></param>
    public void OnRelifeTeam(string teamid, CallBack call) {
        mRelifeTeamCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/array_resurgence");
        msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamid)));
        // The team id is converted with StrToInt. ParseRelifeInfo calls back on "ok" and shows an
        // error tip for any other string.
        SendMessageToCenter(msg, ParseRelifeInfo);
    }

    /// <summary>
    /// 设置阵容信息
    /// </summary>
    public void SetLineUpTeam(string team, CallBack call) {
        // GuardHeros is filled per team index by ParseArmyInfo. This request therefore sends the
        // guard picks from the most recent army-info parse.
        string[] myGuardHeroId = GuildDefinitelyModel.inst.GuardHeros;
        mSetLineupTeamCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_army_fight_port/set_array");
        msg.addValue("array", new ErlString(team));
        msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(myGuardHeroId, 2)));
        // This lineup change goes to the game server through Access. ParseSetTeam calls back on
        // "ok" and otherwise passes the string to ErroTips.
        Access(msg, ParseSetTeam);
    }
    /// <summary>
    /// 敌我战斗
    /// </summary>
    public void OnFight(string cityid,string arrayid,CallBack<object> call) {
        mFightCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/fight");
        msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        msg.addValue("arrayid", new ErlInt(Utils.StrToInt(arrayid)));
        // OccupyCityId is set at send time, so it names the attacked city whether or not the fight
        // reply succeeds.
        GuildDefinitelyModel.inst.OccupyCityId = cityid;
        SendMessageToCenter(msg, ParseFightInfo);
    }

    /// <summary>
    /// 获取系统战报
    /// </summary>
    /// <param name="call"></param>
    public void GetSystemChat(CallBack call) {
        mOtherCall = null;
        mOtherCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_chat");
        // The reply replaces the Battleground chat history in the model before mOtherCall runs.
        SendMessageToCenter(msg, GetSysytemChatInfo);
    }
    /// <summary>
    /// 获得战报消息
    /// </summary>
    /// <param name="call"></param>
    public void GetBattleReport(CallBack call) {
        mGetBattleReport = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_log");
        // ParseGetBattleReport clears the BattlefieldReport messages and reloads them from this
        // reply.
        SendMessageToCenter(msg, ParseGetBattleReport);
    }
    /// <summary>
    /// 发送战斗聊天
    /// </summary>
    /// <param name="call">回调</param>
    /// <param name="channel">聊天频道</param>
    /// <param name="type">消息类型</param>
    /// <param name="str">发送的消息内容</param>
    /// <param name="uid">聊天对象的UID</param>
    /// <param name="audioTime">语音时间</param>
    public void SendChat(CallBack call, int channel, int type, string str, string uid, int audioTime = 0) {
        mOtherCall = null;
        mOtherCall = call;

        // Ordinary chat goes to the game server through Access. SendChatMessage runs mOtherCall
        // only for the success codes "1" to "4" and "offline".
        ErlKVMessage msg = new ErlKVMessage("/sgame/chat");
        msg.addValue("channel", new ErlInt(channel));
        msg.addValue("type", new ErlInt(type));
        msg.addValue("str", new ErlString(str));
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("voice", new ErlInt(audioTime));
        Access(msg, SendChatMessage);
    }

    /// <summary>
    /// 发送战斗聊天
    /// </summary>
    /// <param name="call">回调</param>
    /// <param name="channel">聊天频道</param>
    /// <param name="type">消息类型</param>
    /// <param name="str">发送的消息内容</param>
    /// <param name="uid">聊天对象的UID</param>
    /// <param name="audioTime">语音时间</param>
    public void SendBattleChat(CallBack call, int channel, int type, string str, string uid, int audioTime = 0) {
        // This method uses its own callback field, so a battle chat does not replace a pending
        // mOtherCall.
        mSendCenterChatCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/fight_chat");
        msg.addValue("channel", new ErlInt(channel));
        msg.addValue("type", new ErlInt(type));
        // The center endpoint takes the text under "msg", while SendChat on the game server uses
        // "str".
        msg.addValue("msg", new ErlString(str));
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("voice", new ErlInt(audioTime));
        SendMessageToCenter(msg, ParseSendCenterChat);
    }
    /// <summary>
    /// 撤销军团
    /// </summary>
    /// <param name="teamId">军团ID</param>
    /// <param name="call"></param>
    public void OnRevokeTeam(string teamId, CallBack call) {
        mRevokeTeamCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/delete_city_array");
        msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamId)));
        SendMessageToCenter(msg, ParseRevokeTeamInfo);
    }

    /// <summary>
    /// 获取活动时间信息
    /// </summary>
    /// <param name="etype"></param>
    public void GetStateInfo(ErlType etype) {
        // This overload applies a state payload that was obtained elsewhere. It passes no
        // callback, does not open the center connection and shows no tip.
        ParseStateInfo(etype, null, false, false);
    }
    /// <summary>
    /// 获取活动信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetStateInfo(CallBack call) {
        mGetStateInfoCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_army_fight_port/get_info");
        // ParseGetStateInfo may open the center connection and shows the not-open tip.
        // OnGetStateInfoOther does neither, and both share mGetStateInfoCall.
        Access(msg, ParseGetStateInfo);
    }

    /// <summary>
    /// 获取活动信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetStateInfoOther(CallBack call) {
        mGetStateInfoCall = call;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_army_fight_port/get_info");
        Access(msg, ParseGetStateInfoOther);
    }
    /// <summary>
    /// 获取跨服军团信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetMainInfo(CallBack call) {
        mGetMainInfoCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_info");
        // ParseGetInfo runs mGetMainInfoCall on every r_ok reply, including error strings, after
        // it resets and possibly sets IsSetTeam.
        SendMessageToCenter(msg, ParseGetInfo);
    }
    /// <summary>
    /// 进入战场
    /// </summary>
    /// <param name="call">回调</param>
    public void GotoMain(CallBack call) {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/army_definitely_port/go_into_fight");
        // GetGotoMain reads the army data from the reply's second value and parses it with
        // ParseArmyInfo before calling back.
        Access(msg, GetGotoMain);
    }
    #endregion

    //********************************** 解 析 ************************************

    #region Parse

    #region 军团信息
    private void ParseArmyInfo(ErlKVMessage _msg) {
        // The payload is either a plain string or an array whose first element names the case. A
        // "not_army" string returns before GetApplyState and before the callback.
        if (!_msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = _msg.getValue("msg");

        if (erlType.getValueString().Equals("not_army"))
            return; // 没有军团 就是不在活动中

        string name = "";
        ErlArray erlArray = null;

        if (erlType is ErlString) name = (erlType as ErlString).getValueString();
        else if (erlType is ErlArray) {
            erlArray = (ErlArray)erlType;
            name = erlArray.Value[0].getValueString();
        }

        int beginTime = 0;
        int curTime = 0;

        GuildDefinitelyModel gudData = GuildDefinitelyModel.inst;

        switch (name) {
            case "notbegin": {
                    // For "notbegin", the second element holds a server timestamp first. This code
                    // only logs the difference between that value and the local unix time.
                    ErlArray notbeginArr = (ErlArray)erlArray.Value[1];

                    long serverTime = Utils.StrToLong(notbeginArr.Value[0].getValueString());

                    Log.l("deltatime", serverTime - STime.getNowUnixTime());
                }
                break;
            case "ok": {
                    erlArray = (ErlArray)erlArray.Value[1];
                    ParseArmyInfo(erlArray);
                }
                break;
        }

        GetApplyState(_msg);
        if (mGetArmyInfoCall != null)
            mGetArmyInfoCall();
    }

    // 解析军团信息
    private void ParseArmyInfo(ErlArray msg) {
        // Expects [endTime, rankList, myTeams, cities, claimedAwardIds, battleTables] and rebuilds
        // the matching model collections from it. ParseArmyInfo(ErlKVMessage), ParseGetInfo,
        // GetGotoMain and GetLookInfoCallBack all call it.
        int eleCount = 0;
        int elementIndex = 0;//元素所在的容器下标

        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

        // Two is added to the server's end time as slack, so a value of 5000 is stored as 5002.
        gfData.FightEndTime = Utils.StrToLong(msg.Value[0].getValueString()) + 2;//给个容错时间

        // 军团排名
        ErlList rankArr = (ErlList)msg.Value[1];
        // Ranks are parsed first because the city loop below looks up the holder's name in the
        // returned uid-to-name map.
        Dictionary<string, string> rankDic = ParseArmyRankInfo(rankArr);

        // 解析我的军
        ErlArray fightArrs = (ErlArray)msg.Value[2];

        // Both the team list and the guard heroes are cleared, so the reply fully replaces them. A
        // team absent from the reply disappears.
        gfData.MyTeamDataList.Clear();
        gfData.ClearGuardHero();

        eleCount = fightArrs.Value.Length;
        for (int i = 0; i < eleCount; i++) {
            ErlArray oneFight = (ErlArray)fightArrs.Value[i];

            elementIndex = 0;

            GfMyTeamData data = new GfMyTeamData();

            // Each team tuple is [teamId, cityId, [heroSids, guardHeroSids], maxFight, usedFight,
            // maxRevive, usedRevive, blood]. elementIndex walks it in that order.
            data.teamId = oneFight.Value[elementIndex++].getValueString();
            data.cityId = oneFight.Value[elementIndex++].getValueString();

            ErlArray argvArr = (ErlArray)oneFight.Value[elementIndex++];

            ErlArray heroArr = (ErlArray)argvArr.Value[0];

            for (int j = 0; j < heroArr.Value.Length; j++) {
                data.heros.Add(heroArr.Value[j].getValueString());
            }

            //守护英雄

            ErlArray guardHeroArr = (ErlArray)argvArr.Value[1];
            // The team's position i indexes GuardHeros, so that array needs a slot per team. The
            // first sid that is neither empty nor "0" wins; with none, the slot keeps whatever
            // ClearGuardHero left.
            for (int j = 0; j < guardHeroArr.Value.Length; j++) {
                string heroSid = guardHeroArr.Value[j].getValueString();
                if (!string.IsNullOrEmpty(heroSid) && !heroSid.Equals("0")) {
                    gfData.GuardHeros[i] = guardHeroArr.Value[j].getValueString();
                    break;
                }
            }

            data.maxFightCount = Utils.StrToInt(oneFight.Value[elementIndex++].getValueString());
            data.hasFightCount = Utils.StrToInt(oneFight.Value[elementIndex++].getValueString());
            data.maxRelifeCount = Utils.StrToInt(oneFight.Value[elementIndex++].getValueString());
            data.hasRelifeCount = Utils.StrToInt(oneFight.Value[elementIndex++].getValueString());
            data.blood = Utils.StrToInt(oneFight.Value[elementIndex++].getValueString());

            gfData.MyTeamDataList.Add(data);
        }

        // 解析相应城市信息
        ErlArray fightCitys = (ErlArray)msg.Value[3];

        eleCount = fightCitys.Value.Length;

        GDCityData oneCityData = null;

        for (int i = 0; i < eleCount; i++) {
            ErlArray oneFight = (ErlArray)fightCitys.Value[i];

            // Only cities already in AllCityDataDic are updated, and unknown ids are skipped. Each
            // city tuple is [cityId, armyId, garrisonCount, buffList, buffList].
            if (gfData.AllCityDataDic.TryGetValue(oneFight.Value[0].getValueString(), out oneCityData)) {
                oneCityData.cityId = oneFight.Value[0].getValueString();
                oneCityData.armyId = oneFight.Value[1].getValueString();

                // An empty id or "[]" means no army holds the city. The garrison then counts the
                // NPC heroes configured for it, and armyId is normalised to "" before the name
                // lookup.
                if (string.IsNullOrEmpty(oneCityData.armyId) || oneCityData.armyId == "[]") {
                    oneCityData.garrisonCount = GetNpcCount(oneCityData.cityId);
                    oneCityData.armyId = "";
                } else
                    oneCityData.garrisonCount = Utils.StrToInt(oneFight.Value[2].getValueString());

                // A holder missing from this reply's rank list gets an empty name rather than
                // keeping an old one.
                if (rankDic.ContainsKey(oneCityData.armyId))
                    oneCityData.armyName = rankDic[oneCityData.armyId];
                else
                    oneCityData.armyName = "";

                // The two buff lists at indexes 3 and 4 are merged into one buffs list, the first
                // list's entries ahead of the second's. Each entry is [buffId, endTime].
                oneCityData.buffs.Clear();
                ErlArray buffArr = (ErlArray)oneFight.Value[3];
                for (int j = 0; j < buffArr.Value.Length; j++) {
                    GFBuffInfo buffInfo = new GFBuffInfo();
                    ErlArray oneBuffArr = (ErlArray)buffArr.Value[j];
                    buffInfo.id = oneBuffArr.Value[0].getValueString();
                    buffInfo.endTime = Utils.StrToLong(oneBuffArr.Value[1].getValueString());
                    oneCityData.buffs.Add(buffInfo);
                }

                buffArr = (ErlArray)oneFight.Value[4];
                for (int j = 0; j < buffArr.Value.Length; j++) {
                    GFBuffInfo buffInfo = new GFBuffInfo();
                    ErlArray oneBuffArr = (ErlArray)buffArr.Value[j];
                    buffInfo.id = oneBuffArr.Value[0].getValueString();
                    buffInfo.endTime = Utils.StrToLong(oneBuffArr.Value[1].getValueString());
                    oneCityData.buffs.Add(buffInfo);
                }
            }
        }

        // 领取奖励信息
        ErlArray getAwardIdArr = (ErlArray)msg.Value[4];
        eleCount = getAwardIdArr.Value.Length;
        // Claimed award ids become dictionary keys with value 0, so a repeated id in the reply is
        // stored once.
        gfData.HadGetAwardIdDic.Clear();
        for (int i = 0; i < eleCount; i++) {
            string awardId = getAwardIdArr.Value[i].getValueString();
            if (!gfData.HadGetAwardIdDic.ContainsKey(awardId)) {
                gfData.HadGetAwardIdDic.Add(awardId, 0);
            }
        }

        // 决战本部信息
        String battleSid;
        // Index 5 holds [firstRoundGroups, secondRoundArmies]. GetBattlefrontMsg parses the same
        // layout without touching LastArmyRankList.
        ErlArray tableData = (ErlArray)msg.Value[5];
        string sociatyID = SociatySystemModel.s_instance.m_sociatyID;

        // These three lists are cleared, but battlefrontSid is not reset here. It keeps its old
        // value unless a branch below overwrites it.
        gfData.BattleSids.Clear();
        gfData.FirstBattleArmys.Clear();
        gfData.LastArmyRankList.Clear();

        //第一场
        ErlArray firstBattleData = (ErlArray)tableData.Value[0];
        for (int i = 0; i < firstBattleData.Value.Length; i++) {
            // Each first-round group is [battleSid, [army tuples]], and every army in it is tagged
            // with that group's sid.
            ErlArray battleData = (ErlArray)firstBattleData.Value[i];

            battleSid = battleData.Value[0].getValueString();
            battleData = (ErlArray)battleData.Value[1];

            if (!gfData.BattleSids.Contains(battleSid))
                gfData.BattleSids.Add(battleSid);

            for (int j = 0; j < battleData.Value.Length; j++) {
                ErlArray oneArmy = (ErlArray)battleData.Value[j];

                GDArmyData armyData = ParseOneArmyInfo(oneArmy);

                armyData.battleSid = battleSid;

                //排名
                gfData.LastArmyRankList.Add(armyData);

                // When the player's own guild appears in a group, battlefrontSid records that
                // group's sid.
                if (!string.IsNullOrEmpty(armyData.uid) && armyData.uid.Equals(sociatyID))
                    gfData.battlefrontSid = battleSid;

                gfData.FirstBattleArmys.Add(armyData);
            }
        }

        // 第二场
        gfData.SecondBattleArmys.Clear();

        ErlArray secondBattleData = (ErlArray)tableData.Value[1];

        bool isHas = false;
        bool hasMy = false;
        // Second-round entries are plain army tuples with no group wrapper. They are keyed by uid,
        // and a repeated uid keeps its first entry.
        for (int i = 0; i < secondBattleData.Value.Length; i++) {
            ErlArray battleData = (ErlArray)secondBattleData.Value[i];
            GDArmyData armyData = ParseOneArmyInfo(battleData);

            if (!string.IsNullOrEmpty(armyData.uid)) isHas = true;

            if (!string.IsNullOrEmpty(armyData.uid) && !gfData.SecondBattleArmys.ContainsKey(armyData.uid)) {
                gfData.SecondBattleArmys.Add(armyData.uid, armyData);
            }

            if (!string.IsNullOrEmpty(sociatyID) && sociatyID.Equals(armyData.uid)) {
                // The final round uses the sid "1". Finding the own guild there moves
                // battlefrontSid to "1" and adds "1" to BattleSids.
                gfData.battlefrontSid = "1";
                gfData.BattleSids.Add("1");
                hasMy = true;
            }
        }

        // If the final round lists any real army but not the own guild, the front is cleared. For
        // example, if the final holds armies A and B and the guild was in group "3", the sid
        // becomes "". With an empty final, the first-round sid stays.
        if (!hasMy & isHas)
            gfData.battlefrontSid = "";
    }
    /// <summary>
    /// Counts the NPC heroes configured for a city and returns 0 when there is no config or no hero
    /// list. Cities with no army holder use this as their garrison.
    /// </summary>
    private int GetNpcCount(string cityId) {
        GuildDefinitelyNPCConfig npcConfig = GameConfig.get<GuildDefinitelyNPCConfig>(cityId);
        if (npcConfig == null || npcConfig.heroInfo == null)
            return 0;

        return npcConfig.heroInfo.Length;
    }

    // 解析军团排名信息
    private Dictionary<string, string> ParseArmyRankInfo(ErlList arr) {
        // Each rank tuple is [uid, point, iconId, name, exp, birthCity, server, supportCount]. The
        // list is rebuilt and its order is kept as the rank, and the returned map gives uid to
        // name for city labels.
        int eleCount = arr.Value.Length;
        int elementIndex = 0;//元素所在的数据下标
        Dictionary<string, string> nameDic = new Dictionary<string, string>();

        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
        gfData.ArmyRankList.Clear();

        bool isNotFirst = gfData.ArmyFlagDic.Count != 0 ? false : true;

        for (int i = 0; i < eleCount; i++) {
            ErlArray oneData = (ErlArray)arr.Value[i];

            elementIndex = 0;

            GfArmyRankData data = new GfArmyRankData();
            // Rank comes purely from position, so the first entry is rank 1 whatever its points.
            data.rank = i + 1;
            data.uid = oneData.Value[elementIndex++].getValueString();
            data.point = Utils.StrToInt(oneData.Value[elementIndex++].getValueString());
            data.iconId = oneData.Value[elementIndex++].getValueString();
            data.name = oneData.Value[elementIndex++].getValueString();
            long exp = Utils.StrToLong(oneData.Value[elementIndex++].getValueString());
            // Guild level is derived from exp against SociatyExpConfig, not from a level value
            // sent by the server.
            data.lv = GameUtils.expToLv(Config.getConfig<SociatyExpConfig>(), exp);
            data.birthCity = Utils.StrToInt(oneData.Value[elementIndex++].getValueString());
            // A guild's flag is recorded only the first time its uid is seen, and only if its
            // birth city is a known city. Later replies never change an existing flag.
            if (!gfData.ArmyFlagDic.ContainsKey(data.uid))
                if (gfData.AllCityDataDic.ContainsKey(data.birthCity.ToString()))
                    gfData.ArmyFlagDic.Add(data.uid, gfData.AllCityDataDic[data.birthCity.ToString()].baseConfig.flag);
            data.server = oneData.Value[elementIndex++].getValueString();
            data.supportCount = oneData.Value[elementIndex++].getValueString().ToInt();
            gfData.ArmyRankList.Add(data);

            // If a uid repeats, the map keeps the first name and ArmyRankList keeps both rows.
            if (!nameDic.ContainsKey(data.uid))
                nameDic.Add(data.uid, data.name);
        }
        // StorSupportRank runs only after the whole list is rebuilt.
        gfData.StorSupportRank();
        return nameDic;
    }
    // 解析伤害排名信息
    private void ParseHurtRankInfo(ErlArray arr) {
        // The payload is [myHurt, rankList]. A null list returns before MyHurt is updated, leaving
        // the old value.
        ErlList rankArray = (ErlList)arr.Value[1];
        if (rankArray == null)
            return;
        int eleCount = rankArray.Value.Length;
        int elementIndex = 0;//元素所在的数据下标

        string myUid = UserInfoModel.inst.Uid;

        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

        gfData.MyHurt = Utils.StrToLong(arr.Value[0].getValueString());
        gfData.HurtRankList.Clear();

        for (int i = 0; i < eleCount; i++) {
            ErlArray oneData = (ErlArray)rankArray.Value[i];

            elementIndex = 0;

            GfHurtRankData data = new GfHurtRankData();
            data.rank = i + 1;
            data.uid = oneData.Value[elementIndex++].getValueString();
            data.name = oneData.Value[elementIndex++].getValueString();
            data.iconId = oneData.Value[elementIndex++].getValueString();

            long exp = Utils.StrToLong(oneData.Value[elementIndex++].getValueString());
            // Player level is derived from exp with UserConfig, unlike guild level, which uses
            // SociatyExpConfig.
            data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
            data.hurt = Utils.StrToLong(oneData.Value[elementIndex++].getValueString());
            data.armyName = oneData.Value[elementIndex++].getValueString();
            data.server = oneData.Value[elementIndex++].getValueString();

            gfData.HurtRankList.Add(data);

            // MyHurtRank is set only when the player's uid is on the board. Otherwise it keeps its
            // previous value.
            if (data.uid == myUid)
                gfData.MyHurtRank = data.rank;
        }
    }

    // 解析排名信息
    private void ParseRankInfo(ErlKVMessage msg) {
        // This handler does not check for r_ok. An ErlString payload, such as an error, is
        // skipped, but the callback still runs.
        ErlType erlType = msg.getValue("msg");

        if (!(erlType is ErlString)) {
            // The format is chosen by the RankType stored in OnGetRank: 0 means a guild list for
            // ParseArmyRankInfo, anything else means a [myHurt, list] array.
            if (GuildDefinitelyModel.inst.RankType == 0)   // 军团排名
            {
                ErlList arrayArr = msg.getValue("msg") as ErlList;
                ParseArmyRankInfo(arrayArr);
            } else {
                ErlArray arrayArr = msg.getValue("msg") as ErlArray;
                ParseHurtRankInfo(arrayArr);
            }
        }

        if (mGetRankCall != null)
            mGetRankCall();
    }

    // 解析城市信息
    private void ParseCityInfo(ErlKVMessage msg) {
        // The payload is [holderName, _, _, players, attackCd, guardCd]; indexes 1 and 2 are not
        // read. It applies only when CurSelectCity is known and the array is non-empty.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlArray) {
            GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
            ErlArray cityArr = (ErlArray)erlType;
            ErlArray cityData = cityArr;

            int playerCount = 0;

            if (gfData.AllCityDataDic.ContainsKey(gfData.CurSelectCity) && cityData.Value.Length != 0) {
                GDCityData data = gfData.AllCityDataDic[gfData.CurSelectCity];

                data.armyName = cityData.Value[0].getValueString();
                // A "[]" holder name means nobody holds the city and is normalised to "".
                if (data.armyName == "[]")
                    data.armyName = "";

                ErlArray playersArray = (ErlArray)cityData.Value[3];
                playerCount = playersArray.Value.Length;
                data.playerList.Clear();
                // An unheld city gets one generated NPC defender unless its baseConfig type is 1,
                // in which case the player list stays empty.
                if (string.IsNullOrEmpty(data.armyName)) {
                    if (data.baseConfig.type != 1)
                        GetNpcInfo(gfData.CurSelectCity, data);
                } else {
                    for (int i = 0; i < playerCount; i++) {
                        int oi = 0;
                        ErlArray oneplayerArray = (ErlArray)playersArray.Value[i];
                        GfCityPlayerInfo d = new GfCityPlayerInfo();

                        // Each player tuple is [uid, name, exp, fight, teamId, iconStyle]; level
                        // comes from exp through UserConfig.
                        d.uid = oneplayerArray.Value[oi++].getValueString();
                        d.name = oneplayerArray.Value[oi++].getValueString();
                        long exp = Utils.StrToLong(oneplayerArray.Value[oi++].getValueString());
                        d.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                        d.fight = Utils.StrToLong(oneplayerArray.Value[oi++].getValueString());
                        d.teamId = oneplayerArray.Value[oi++].getValueString();
                        d.iconId = GameUtils.GetUserIcon(oneplayerArray.Value[oi++].getValueString());
                        data.playerList.Add(d);
                    }
                }

                // The garrison is the length of the server's player array, not playerList.Count.
                // In the NPC branch the two can differ.
                data.garrisonCount = playerCount;
                data.attackCd = Utils.StrToLong(cityData.Value[4].getValueString());
                data.guardCd = Utils.StrToLong(cityData.Value[5].getValueString());
            }

            if (mGetCityInfoCall != null)
                mGetCityInfoCall();
        }
    }

    /// <summary>
    /// Builds one random defender for an unheld city from GuildDefinitelyNPCConfig. Without a
    /// config or hero list, nothing is added.
    /// </summary>
    private void GetNpcInfo(string cityid, GDCityData data) {
        GfCityPlayerInfo npcInfo = new GfCityPlayerInfo();

        GuildDefinitelyNPCConfig config = GameConfig.get<GuildDefinitelyNPCConfig>(cityid);

        if (config == null || config.heroInfo == null)
            return;

        // Unity's integer Random.Range excludes its maximum, so the icon is 1 to 5 and the fight
        // value is 100000 to 199999.
        int iconId = UnityEngine.Random.Range(1, 6);

        npcInfo.iconId = GameUtils.GetUserIcon(iconId.ToString());
        npcInfo.name = GameUtils.GetRandomArenaMoreRoleName();
        npcInfo.lv = UserInfoModel.inst.Lv;
        npcInfo.fight = UnityEngine.Random.Range(100000, 200000);
        npcInfo.teamId = "1";

        npcInfo.heros.Clear();
        RoleSkinModel rsm = RoleSkinModel.inst;
        // Each heroInfo row is [heroId, stage, star]. Every NPC hero takes the local player's
        // level, and DataAnalysisBy fills the rest of the hero data by ref.
        for (int i = 0; i < config.heroInfo.Length; i++) {
            GfHeroData gdata = new GfHeroData();
            gdata.id = config.heroInfo[i][0];
            gdata.stage = config.heroInfo[i][1].ToInt();
            gdata.star = config.heroInfo[i][2].ToInt();
            gdata.lv = npcInfo.lv;
            gdata.HeroSid = gdata.id;
            rsm.DataAnalysisBy(gdata.id, ref gdata);
            npcInfo.heros.Add(gdata);
        }

        data.playerList.Add(npcInfo);
    }

    // 解析上次排名信息
    private void ParseLaskRankInfo(ErlKVMessage msg) {
        // Expects [winnerUid, [firstRoundGroups, finalArmies]] and rebuilds the last-season lists.
        // The callback runs on any r_ok reply.
        if (!msg.Cmd.Equals("r_ok")) return;
        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
        // The list is cleared before the payload is checked, so a non-array reply leaves last
        // season's ranking empty.
        gfData.LastArmyRankList.Clear();
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlArray) {
            ErlArray barr = (ErlArray)erlType;

            string winnerUid = barr.Value[0].getValueString();

            // A null winner uid becomes "", so it cannot match an army uid in the check below.
            if (winnerUid == null)
                winnerUid = "";

            ErlType erlType0 = barr.Value[1];

            if (erlType0 is ErlArray) {
                ErlArray blistEvNice = (ErlArray)erlType0;


                //决赛前三
                ErlArray firstBattleData = (ErlArray)blistEvNice.Value[0];
                for (int i = 0; i < firstBattleData.Value.Length; i++) {
                    ErlArray battleData = (ErlArray)firstBattleData.Value[i];

                    var battleSids = battleData.Value[0].getValueString();

                    battleData = (ErlArray)battleData.Value[1];

                    for (int j = 0; j < battleData.Value.Length; j++) {
                        ErlArray oneArmy = (ErlArray)battleData.Value[j];

                        GDArmyData armyData = ParseOneArmyInfo(oneArmy);
                        armyData.battleSid = battleSids;
                        gfData.LastArmyRankList.Add(armyData);
                    }
                }

                // This map is cleared only when the inner payload is an array. A different shape
                // leaves the previous final-round map in place.
                gfData.LastRankSecondBattleArmys.Clear();


                ErlArray secondBattleData = (ErlArray)blistEvNice.Value[1];

                var isHas = false;
                for (int i = 0; i < secondBattleData.Value.Length; i++) {
                    ErlArray battleData = (ErlArray)secondBattleData.Value[i];
                    GDArmyData armyData = ParseOneArmyInfo(battleData);

                    if (!string.IsNullOrEmpty(armyData.uid) && !gfData.LastRankSecondBattleArmys.ContainsKey(armyData.uid)) {

                        // LastWinnerArmy is set only when the winner uid appears among the
                        // final-round armies. Otherwise it keeps its old value.
                        if (armyData.uid == winnerUid)
                            gfData.LastWinnerArmy = armyData;

                        gfData.LastRankSecondBattleArmys.Add(armyData.uid, armyData);
                    }
                }
            }
        }

        if (mGetLaskRankCall != null)
            mGetLaskRankCall();
    }

    // 解析敌方信息
    private void ParseRivalInfo(ErlKVMessage msg) {
        // The payload is [name, exp, vipExp, armyName, style, fight, heroes, guardHeroes].
        // valuePos walks it in order, so inserting a field shifts every later read.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlArray) {
            ErlArray vsArr = (ErlArray)erlType;

            int valuePos = 0;

            GfCityPlayerInfo data = GuildDefinitelyModel.inst.CityPlayerInfo;

            data.name = vsArr.Value[valuePos++].getValueString();
            long exp = Utils.StrToLong(vsArr.Value[valuePos++].getValueString());
            data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
            exp = Utils.StrToLong(vsArr.Value[valuePos++].getValueString());
            data.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), exp);
            data.armyName = vsArr.Value[valuePos++].getValueString();
            data.Style = vsArr.Value[valuePos++].getValueString();
            data.iconId = GameUtils.GetUserIconId(data.Style);
            data.fight = Utils.StrToLong(vsArr.Value[valuePos++].getValueString());

            ErlArray heroInfoArray = (ErlArray)vsArr.Value[valuePos++];

            data.heros.Clear();
            int heorCount = heroInfoArray.Value.Length;
            RoleSkinModel rsm = RoleSkinModel.inst;
            for (int i = 0; i < heorCount; i++) {
                ErlArray oneHeroArray = (ErlArray)heroInfoArray.Value[i];
                GfHeroData heorData = new GfHeroData();
                // Each hero tuple is [heroSid, exp, star, stage, dead]. Level uses RoleExpConfig,
                // and only a dead value of 1 marks the hero dead.
                rsm.DataAnalysisBy(oneHeroArray.Value[0].getValueString(), ref heorData);
                exp = Utils.StrToLong(oneHeroArray.Value[1].getValueString());
                heorData.lv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                heorData.star = Utils.StrToInt(oneHeroArray.Value[2].getValueString());
                heorData.stage = Utils.StrToInt(oneHeroArray.Value[3].getValueString());
                int isdead = Utils.StrToInt(oneHeroArray.Value[4].getValueString());
                heorData.isDead = isdead == 1 ? true : false;
                data.heros.Add(heorData);
            }

            // GuardHero is reset first, then set from the first guard entry only if it is neither
            // empty nor "0". Later entries are not examined.
            data.GuardHero = "";

            ErlArray guardHeroArr = (ErlArray)vsArr.Value[valuePos++];
            if (guardHeroArr.Value.Length != 0) {
                if (!string.IsNullOrEmpty(guardHeroArr.Value[0].getValueString()) && !guardHeroArr.Value[0].getValueString().Equals("0")) {
                    GfHeroData heroData = new GfHeroData();
                    rsm.DataAnalysisBy(guardHeroArr.Value[0].getValueString(), ref heroData);
                    data.GuardHero = heroData.HeroSid;
                }
            }

            if (mGetRivalInfoCall != null)
                mGetRivalInfoCall();
        }
    }
    // 解析守卫军团
    private void ParseGuardTeam(ErlKVMessage msg) {
        // Only the exact string "ok" runs the callback. Any other string or payload is dropped
        // silently.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        string result = "";
        if (erlType is ErlString)
            result = (erlType as ErlString).getValueString();

        switch (result) {
            case "ok": {

                    if (mGuardTeamInCityCall != null)
                        mGuardTeamInCityCall();
                }
                break;

        }
    }
    // 解析战斗信息
    private void ParseFightInfo(ErlKVMessage msg) {
        // An array payload is [isWin, isOccupy, deadList, awards, hurt, otherPlayer]. A string
        // payload is an error key for ErroTips, and mFightCall then does not run.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlArray) {
            int elementIndex = 0;
            GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
            ErlArray etArr = (ErlArray)erlType;

            gfData.IsWin = Utils.StrToInt(etArr.Value[elementIndex++].getValueString());
            gfData.IsOccupy = Utils.StrToInt(etArr.Value[elementIndex++].getValueString()) == 1 ? true : false;
            ErlArray deadArr = (ErlArray)etArr.Value[elementIndex++];

            //异常：战报出问题
            ErlArray fbZiErArr = new ErlArray(1);
            fbZiErArr.Value[0] = deadArr;


            ErlArray awardArr = (ErlArray)etArr.Value[elementIndex++];
            gfData.FightAward = awardArr;
            gfData.FightHurt = Utils.StrToLong(etArr.Value[elementIndex++].getValueString());
            ErlArray otherPlayerArr = (ErlArray)etArr.Value[elementIndex++];

            if (otherPlayerArr != null && otherPlayerArr.Value.Length != 0) {
                string otherType = otherPlayerArr.Value[0].getValueString();
                // The opponent is ["npc"] for an AI defender, which gets a random name, icon 1 to
                // 5 and the local level. A player is [type, name, iconStyle, exp]. An empty entry
                // leaves the previous opponent fields untouched.
                if (otherType == "npc") {
                    gfData.OtherPlayerName = GameUtils.GetRandomArenaMoreRoleName();
                    gfData.OtherPlayerLv = UserInfoModel.inst.Lv;
                    int iconId = UnityEngine.Random.Range(1, 6);

                    gfData.OtherPlayerIcon = GameUtils.GetUserIcon(iconId.ToString());
                } else {
                    gfData.OtherPlayerName = otherPlayerArr.Value[1].getValueString();
                    gfData.OtherPlayerIcon = GameUtils.GetUserIcon(otherPlayerArr.Value[2].getValueString());
                    long exp = Utils.StrToLong(otherPlayerArr.Value[3].getValueString());
                    gfData.OtherPlayerLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                }
            }

            //这里表示没有战斗过 就是驻守军团是AI 或者 占领了城市
            #region 没有战斗过
            if (deadArr == null || deadArr.Value.Length == 0) {
                // An empty or missing dead list means no battle was fought. The callback then gets
                // "occupy" if the city was taken and "maincity" otherwise.
                if (gfData.IsOccupy) {
                    if (mFightCall != null)
                        mFightCall("occupy");
                } else {
                    if (mFightCall != null)
                        mFightCall("maincity");
                }
            }
            #endregion
            else {
                if (mFightCall != null)
                    mFightCall(fbZiErArr);
            }

        } else if (erlType is ErlString) {
            string key = (erlType as ErlString).getValueString();
            ErroTips(key);
        }
    }

    // 解析复活军团信息
    private void ParseRelifeInfo(ErlKVMessage msg) {
        // Success is the string "ok". Other strings go to ErroTips, and a non-string payload is
        // ignored.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (erlType is ErlString) {
            string result = (erlType as ErlString).getValueString();
            switch (result) {
                case "ok": {
                        if (mRelifeTeamCall != null)
                            mRelifeTeamCall();
                    }
                    break;
                default: {
                        ErroTips(result);
                    }
                    break;
            }
        }
    }

    // 解析领取奖励信息
    private void ParseGetAwardInfo(ErlKVMessage msg) {
        // Same contract as the other result handlers: "ok" runs the callback, other strings show
        // an error tip, and other payloads are ignored.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (!(erlType is ErlString)) return;

        string result = (erlType as ErlString).getValueString();
        switch (result) {
            case "ok": {
                    if (mGetAwardCall != null)
                        mGetAwardCall();
                }
                break;
            default: {
                    ErroTips(result);
                }
                break;
        }
    }

    // 解析撤销军团信息
    private void ParseRevokeTeamInfo(ErlKVMessage msg) {
        // Same "ok"-or-tip contract. The callback runs only on exact "ok".
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        if (!(erlType is ErlString)) return;

        string result = (erlType as ErlString).getValueString();
        switch (result) {
            case "ok": {

                    if (mRevokeTeamCall != null)
                        mRevokeTeamCall();
                }
                break;
            default: {
                    ErroTips(result);
                }
                break;
        }
    }

    //解析阵容信息
    private void ParseSetTeam(ErlKVMessage msg) {
        // Only an ErlString payload is considered. Other payload types neither call back nor show
        // a tip.
        if (!msg.Cmd.Equals("r_ok")) return;

        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString) {
            string result = erlType.getValueString();
            if (result.Equals("ok")) {
                if (mSetLineupTeamCall != null)
                    mSetLineupTeamCall();
            } else
                ErroTips(result);
        }
    }
    //报名
    private void GetApplyState(ErlKVMessage msg) {
    }
    //报名结果处理
    private void ApplyGetData(ErlKVMessage msg) {
        // Enrollment succeeds only when the payload is an ErlInt. Error strings are not passed to
        // ErroTips here.
        if (msg.Cmd.Equals("r_ok")) {
            if (msg.getValue("msg") is ErlInt) {
                if (mOtherCall != null)
                    mOtherCall();
            }
        }
    }
    // 解析阵容信息
    private void GetLineupInfo(ErlKVMessage msg) {

        // Runs mOtherCall on any r_ok reply, whatever the shape of the payload.
        if (msg.Cmd.Equals("r_ok")) {
            if (msg.getValue("msg") is ErlArray) {
                ErlArray vsArr = msg.Value[1] as ErlArray;
                ErlArray lineuparr;
                for (int i = 0; i < vsArr.Value.Length; i++) {
                    lineuparr = (ErlArray)vsArr.Value[i];
                    lineuparr = (ErlArray)lineuparr.Value[2];
                    for (int j = 0; j < lineuparr.Value.Length; j++) {
                        ErlArray hero = (ErlArray)lineuparr.Value[j];
                    }
                }
            }
            if (mOtherCall != null)
                mOtherCall();
        }
    }
    // 添加阵容信息
    private void AddLineupInfo(ErlKVMessage msg) {
        // Runs mOtherCall on any r_ok reply without reading the payload.
        if (msg.Cmd.Equals("r_ok")) {
            if (mOtherCall != null)
                mOtherCall();
        }
    }
    // 解析系统战报信息
    private void GetSysytemChatInfo(ErlKVMessage msg) {
        // Replaces the Battleground chat history with the entries in the reply's second value,
        // then runs mOtherCall.
        if (msg.Cmd.Equals("r_ok")) {
            if (msg.getValue("msg") is ErlArray) {
                int lby02;
                ErlArray array;
                ErlArray arrayBy = msg.Value[1] as ErlArray;

                GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

                // Clearing first means the reply is the complete history, not an addition to it.
                gfData.ClearChat(GFChatType.Battleground);
                for (int i = 0; i < arrayBy.Value.Length; i++) {

                    array = (ErlArray)arrayBy.Value[i];

                    // Each entry is parsed as a full chat tuple by GetChatData and stored as
                    // Battleground chat.
                    GfChatData data = GetChatData(array);
                    data.chatType = GFChatType.Battleground;

                    gfData.AddChat(data, false);

                    // The same tuple's first field is also read as an integer. Values 0, 1 and 2
                    // add an extra BattlefieldReport entry built from fields 1 to 3.
                    lby02 = Utils.StrToInt(array.Value[0].getValueString());
                    switch (lby02) {
                        case 0: {
                                data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = array.Value[1].getValueString();
                                data.name = array.Value[2].getValueString();
                                data.cityID = array.Value[3].getValueString();

                                data.SetChatStr(lby02);
                                gfData.AddChat(data, false);
                            }
                            break;
                        case 1: {
                                data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = array.Value[1].getValueString();
                                data.name = array.Value[2].getValueString();
                                data.winStr = array.Value[3].getValueString();

                                data.SetChatStr(lby02);
                                gfData.AddChat(data, false);
                            }
                            break;
                        case 2: {
                                data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;

                                data.SetChatStr(lby02);
                                gfData.AddChat(data, false);
                            }
                            break;
                        default: break;
                    }
                }

                if (mOtherCall != null)
                    mOtherCall();
            }
        }
    }

    // 解析战报信息
    private void ParseGetBattleReport(ErlKVMessage msg) {
        // Each report is [type, guild, name, cityIdOrWinText, server]. Type 0 reads a city id,
        // type 1 reads win text, and other types are skipped.
        if (msg.Cmd.Equals("r_ok")) {
            ErlType erlType = msg.getValue("msg");

            if (erlType is ErlArray) {
                int type;
                ErlArray array;
                GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
                // Existing BattlefieldReport messages are cleared, so the reply replaces the
                // report list.
                gfData.ClearMessage(GFChatType.BattlefieldReport);
                ErlArray arrayBy = (ErlArray)erlType;
                for (int i = 0; i < arrayBy.Value.Length; i++) {
                    array = (ErlArray)arrayBy.Value[i];
                    type = Utils.StrToInt(array.Value[0].getValueString());
                    switch (type) {
                        case 0: {
                                GfChatData data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = array.Value[1].getValueString();
                                data.name = array.Value[2].getValueString();
                                data.cityID = array.Value[3].getValueString();
                                data.server = array.Value[4].getValueString();

                                // SetChatStr builds the display text from the type and the fields
                                // set above, so those fields must be set first.
                                data.SetChatStr(type);
                                gfData.AddChat(data, true);
                            }
                            break;
                        case 1: {
                                GfChatData data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = array.Value[1].getValueString();
                                data.name = array.Value[2].getValueString();
                                data.winStr = array.Value[3].getValueString();
                                data.server = array.Value[4].getValueString();

                                data.SetChatStr(type);
                                gfData.AddChat(data, true);
                            }
                            break;
                        default: break;
                    }
                }

                if (mGetBattleReport != null)
                    mGetBattleReport();
            }
        }
    }
    /// <summary>
    /// Reads a nine-field chat tuple: [uid, style, name, exp, sendTime, vipExp, server, text,
    /// audioTime]. Level and VIP come from exp through UserConfig and VipConfig.
    /// </summary>
    private GfChatData GetChatData(ErlArray arr) {
        GfChatData data = new GfChatData();
        int i = 0;
        data.Uid = arr.Value[i++].getValueString();
        data.style = arr.Value[i++].getValueString();
        data.name = arr.Value[i++].getValueString();
        long lby04 = arr.Value[i++].getValueString().ToLong();
        data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), lby04);
        data.sendTime = arr.Value[i++].getValueString().ToLong();
        DateTime lby09 = Utils.UnixTimeToDateTime(data.sendTime);
        // The send time becomes a zero-padded "[HH:mm]" label, so 9 hours and 5 minutes shows as
        // "[09:05]".
        string timeBy = string.Format("[{0:D2}:{1:D2}]", lby09.Hour, lby09.Minute);
        data.time = timeBy;
        lby04 = arr.Value[i++].getValueString().ToLong();
        data.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), lby04);
        data.server = arr.Value[i++].getValueString();
        data.chatStr = arr.Value[i++].getValueString();
        data.audioTime = arr.Value[i++].getValueString().ToInt();

        return data;
    }
    /// <summary>
    /// Handles unrequested pushes. A list payload holds [tag, data] events applied in order, and an
    /// array payload whose first value is "updata_state" announces that the fight is over.
    /// </summary>
    private void GetSysytemChatInfo2(ErlKVMessage msg, Connect conn) {
        if (msg.Cmd.Equals("cross_army_fight_msg")) {
            if (msg.getValue("msg") is ErlList) {

                GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
                ErlList list = msg.Value[0] as ErlList;

                for (int i = 0; i < list.Value.Length; i++) {
                    ErlArray array = (ErlArray)list.Value[i];

                    // "log" events carry [type, guild, name, cityIdOrWinText]. Types 0 to 2 become
                    // BattlefieldReport chat, and other types are ignored.
                    if (array.Value[0].getValueString().Equals("log")){
                        array = (ErlArray)array.Value[1];


                        int lby02 = Utils.StrToInt(array.Value[0].getValueString());
                        switch (lby02) {
                            case 0: {
                                    GfChatData data = new GfChatData();
                                    data.chatType = GFChatType.BattlefieldReport;
                                    data.guild = array.Value[1].getValueString();
                                    data.name = array.Value[2].getValueString();
                                    data.cityID = array.Value[3].getValueString();
                                    // A capture event (type 0) also dispatches GDCityOccupy with
                                    // the city id and guild, so city flags refresh without a new
                                    // request.
                                    GlobalEvent.dispatch(eEventName.GDCityOccupy, data.cityID, data.guild);//设置战报后刷新城市旗帜

                                    data.SetChatStr(lby02);
                                    gfData.AddChat(data, true);
                                }
                                break;
                            case 1: {
                                    GfChatData data = new GfChatData();
                                    data.chatType = GFChatType.BattlefieldReport;
                                    data.guild = array.Value[1].getValueString();
                                    data.name = array.Value[2].getValueString();
                                    data.winStr = array.Value[3].getValueString();

                                    data.SetChatStr(lby02);
                                    gfData.AddChat(data, true);
                                }
                                break;
                            case 2: {
                                    GfChatData data = new GfChatData();
                                    data.chatType = GFChatType.BattlefieldReport;

                                    data.SetChatStr(lby02);
                                    gfData.AddChat(data, true);
                                }
                                break;
                        }
                    }
                    else if (array.Value[0].getValueString().Equals("delete_army")) {
                        // A deleted army dispatches GDDeleteArmy and GuildDissolveState; a killed
                        // team ("array_kill") dispatches only GDDeleteArmy.
                        GlobalEvent.dispatch(eEventName.GDDeleteArmy);
                        GlobalEvent.dispatch(eEventName.GuildDissolveState);

                    }else if(array.Value[0].getValueString().Equals("array_kill")) {
                        GlobalEvent.dispatch(eEventName.GDDeleteArmy);
                    }
                    else  if (array.Value[0].getValueString().Equals("chat")) {
                        // Live chat pushes use the same nine-field tuple as the history request.
                        ErlArray arrayBy = (ErlArray)array.Value[1];

                        GfChatData data = GetChatData(arrayBy);
                        data.chatType = GFChatType.Battleground;

                        gfData.AddChat(data, true);
                    }
                    else if (array.Value[0].getValueString().Equals("watching")) {
                        Log.l("重新拉一次Lookinfo数据并刷新  跨服军团界面");
                        // A "watching" push only dispatches GDDeleteArmy, which listeners use to
                        // reload the view.
                        GlobalEvent.dispatch(eEventName.GDDeleteArmy);
                    } else if (array.Value[0].getValueString().Equals("add_watching")) {
                        Log.l("点赞发生变化");
                        // "add_watching" carries [guildId, addedSupport] and updates that guild's
                        // support count. GDAddWatching is dispatched even when the data is not an
                        // array.
                        ErlArray arr = array.Value[1] as ErlArray;
                        if (arr!=null) {
                            string guildId = arr.Value[0].getValueString();
                            int addSupportCount= arr.Value[1].getValueString().ToInt();
                            GuildDefinitelyModel.inst.SetOneArmySupportCount(guildId, addSupportCount);
                        }
                        GlobalEvent.dispatch(eEventName.GDAddWatching);
                    }
                }

            } else if (msg.getValue("msg") is ErlArray) {
                // Any other array payload is ignored.
                ErlArray list = msg.getValue("msg") as ErlArray;
                //通知可以领取奖励了
                if (list.Value[0].getValueString().Equals("updata_state")) {
                    GlobalEvent.dispatch(eEventName.GDFightOver);
                }
            }
        }
    }
    /// <summary>
    /// Maps the chat reply code. "1" to "4" and "offline" only log before mOtherCall runs. Every
    /// other string returns before the callback, after any side effect below.
    /// </summary>
    private void SendChatMessage(ErlKVMessage msg) {
        string s = msg.getValue("msg").getValueString();
        if (s == null)
            return;
        if (s.Equals("1")) {
            Log.l("chat_world_ok");
        }
        else if (s.Equals("2")) {
            Log.l("chat_team_ok");
        }
        else if (s.Equals("3")) {
            Log.l("chat_private_ok");
        }
        else if (s.Equals("4")) {
            Log.l("chat_gf_morechat_ok");
        }
        else if (s.Equals("offline")) {
            Log.l("对方不在线，您可以进行留言。");
        }
        else {
            if (s.Equals("shutup")) {
                // A "shutup" reply turns off ChatModel.inst.CanChat.
                ChatModel.inst.CanChat = false;
                return;
            }
            // These error codes end silently with no tip.
            if (s.Equals("operation_error")) {
                return;
            }
            if (s.Equals("size_limit")) {
                return;
            }
            if (s.Equals("info_error")) {
                return;
            }
            if (s.Equals("uid_error")) {
                Log.l("玩家id错误");
                return;
            }

            // Any unlisted code is shown to the player as a small tip with its raw text.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, s, Vector3.zero);
            return;
        }
        if ((mOtherCall != null)) {
            mOtherCall();
        }
    }
    /// <summary>
    /// Same code table as SendChatMessage, but success runs mSendCenterChatCall.
    /// </summary>
    private void ParseSendCenterChat(ErlKVMessage msg) {
        string s = msg.getValue("msg").getValueString();
        if (s == null)
            return;
        if (s.Equals("1")) {
            Log.l("chat_world_ok");
        } else if (s.Equals("2")) {
            Log.l("chat_team_ok");
        } else if (s.Equals("3")) {
            Log.l("chat_private_ok");
        } else if (s.Equals("4")) {
            Log.l("chat_gf_morechat_ok");
        } else if (s.Equals("offline")) {
            Log.l("对方不在线，您可以进行留言。");
        } else {
            if (s.Equals("shutup")) {
                ChatModel.inst.CanChat = false;
                return;
            }
            if (s.Equals("operation_error")) {
                return;
            }
            if (s.Equals("size_limit")) {
                return;
            }
            if (s.Equals("info_error")) {
                return;
            }
            if (s.Equals("uid_error")) {
                Log.l("玩家id错误");
                return;
            }

            GlobalEvent.dispatch(eEventName.SmallTipsShow, s, Vector3.zero);
            return;
        }
        if ((mSendCenterChatCall != null)) {
            mSendCenterChatCall();
        }
    }
    //获取报名队伍
    private void GetApplyArmys(ErlKVMessage msg) {
        if (msg.Cmd.Equals("r_ok")) {
        }
    }
    //获得进入战场返回值
    private void GetGotoMain(ErlKVMessage _msg) {
        // The army data sits in the reply's second value. Without an array there, neither the
        // parse nor the callback happens.
        if (_msg.Cmd.Equals("r_ok")) {
            if (_msg.Value[1] is ErlArray) {
                ErlArray arr = _msg.Value[1] as ErlArray;
                ParseArmyInfo(arr);
                if (mOtherCall != null)
                    mOtherCall();
            }
        }
    }

    private void ParseGetStateInfoOther(ErlKVMessage msg) {
        if (msg.Cmd.Equals("r_ok")) {
            ErlType erlType = msg.getValue("msg");
            // This path passes false for both flags, so it never opens the center connection or
            // shows the not-open tip.
            ParseStateInfo(erlType, mGetStateInfoCall, false, false);
        }
    }
    // 解析活动状态
    private void ParseGetStateInfo(ErlKVMessage msg) {
        if (msg.Cmd.Equals("r_ok")) {
            ErlType erlType = msg.getValue("msg");
            // Both flags are true: a successful reply may open and log into the center server, and
            // a not-open reply shows a tip.
            ParseStateInfo(erlType, mGetStateInfoCall, true, true);
        }
    }

    /// <summary>
    /// Replaces StateData with a new object that starts as limit. Only a
    /// "cross_army_fight_not_open" string, or an array whose result is "ok", "watching" or "limit",
    /// reaches the callback.
    /// </summary>
    private void ParseStateInfo(ErlType type, CallBack call, bool isconnect, bool istips) {
        GDStateData state = new GDStateData();
        GuildDefinitelyModel.inst.StateData = state;

        state.limitState = GDLimitState.limit;

        if (type is ErlString) {
            // Any other string leaves the state at limit and does not run the callback.
            if (type.getValueString().Equals("cross_army_fight_not_open")) {
                state.limitState = GDLimitState.notOpen;
                if (istips) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildDefinitely_tips2"));//跨服军团活动未开启
                }
                if (call != null)
                    call();
            }
        } else if (type is ErlArray) {
            GuildDefinitelyModel.inst.checkMainRedPointDateTime = STime.getNowDateTime(0);
            int elementIndex = 0;
            ErlArray arr = type as ErlArray;

            // The array is [result, endTime, state, beginTime, servers, discounts, pvpServer,
            // [pid, sid], supports]. elementIndex reaches 6 for pvpServer, while indexes 7 and 8
            // are read directly.
            string result = arr.Value[elementIndex++].getValueString();

            state.endTime = arr.Value[elementIndex++].getValueString().ToLong();
            state.state = (GDState)arr.Value[elementIndex++].getValueString().ToInt();
            state.beginTime = arr.Value[elementIndex++].getValueString().ToLong();


            GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;
            // The server list, discount list and watching flag are reset for every array reply,
            // before the result value is examined.
            gfData.ServerList.Clear();
            gfData.SaleDic.Clear();
            gfData.IsWatching = false;

            ErlArray serverArr = (ErlArray)arr.Value[elementIndex++];

            ErlArray saleArr;
            for (int i = 0; i < serverArr.Value.Length; i++) {
                gfData.ServerList.Add(serverArr.Value[i].getValueString());
            }

            saleArr = (ErlArray)arr.Value[elementIndex++];

            gfData.SaleDic.Clear();

            Log.l("跨服军团战打折数据: " + saleArr.Value.Length);
            if (saleArr.Value.Length != 0) {
                for (int i = 0; i < saleArr.Value.Length; i++) {

                    ErlArray SaleData = (ErlArray)saleArr.Value[i];
                    // Each discount entry is [id, intValue, longValue] and is converted into a
                    // GdDiscountData.
                    gfData.SaleDic.Add(new GdDiscountData(SaleData.Value[0].getValueString(),
                                                              SaleData.Value[1].getValueString().ToInt(),
                                                              SaleData.Value[2].getValueString().ToLong()));
                }
            }


            // "watching" is handled like "ok" but also sets IsWatching.
            if (result.Equals("ok") || result.Equals("watching"))   // 目前只有这两个判断
            {
                if (result.Equals("watching"))
                    gfData.IsWatching = true;
                state.limitState = GDLimitState.ok;

                saleArr = (ErlArray)arr.Value[7];

                // The pid and sid kept here are sent again by GetLookInfo.
                gfData.severPid = saleArr.Value[0].getValueString().ToInt();
                gfData.severSid = saleArr.Value[1].getValueString().ToInt();

                // The support data is cleared and rebuilt from index 8.
                gfData.SupportClear();

                saleArr = (ErlArray)arr.Value[8];
                for (int i = 0; i < saleArr.Value.Length; i++) {
                    gfData.AddToSupport(saleArr.Value[i] as ErlArray);
                }

                // PvpServerData supplies the ip and port that SendMessageToCenter, CreateGDConn
                // and CloseConnect use.
                GuildDefinitelyModel.inst.PvpServerData = new PVPServerData((ErlArray)arr.Value[elementIndex++]);

                // The connection is opened only when none exists and isconnect is true. The
                // callback then runs after the center login succeeds, otherwise it runs at once.
                if (GuildDefinitelyModel.inst.ConnectManager == null & isconnect)
                    CreateGDConn(call, 0);
                else if (call != null)
                    call();
            }
            //可以进入报名界面的时间
            else if (result.Equals("limit")) {
                state.limitState = GDLimitState.limit;

                if (call != null)
                    call();
            }
            // This event is dispatched for every array payload, whatever the result.
            GlobalEvent.dispatch(eEventName.GuildDefinitelySetTimeOut);
        }
    }

    // 解析军团信息
    private void ParseGetInfo(ErlKVMessage msg) {
        // The reply is an error string or [result, data]. "cross_army_fight_await" and
        // "cross_army_fight_not_enrollment" carry matchup tables, and "ok" carries full army info.
        if (!msg.Cmd.Equals("r_ok")) return;
        ErlType erlType = msg.getValue("msg");

        GuildDefinitelyModel gdata = GuildDefinitelyModel.inst;

        // IsSetTeam is reset first, so only an "ok" result leaves it true.
        gdata.IsSetTeam = false;

        // 有错误
        if (erlType is ErlString) {
            ErroTips(erlType.getValueString());
        }
        // 获取成功
        else if (erlType is ErlArray) {
            ErlArray mainInfoArr = (ErlArray)erlType;

            string result = mainInfoArr.Value[0].getValueString();
            if (result.Equals("cross_army_fight_await")) {
                ErlArray MatchupInfoArr = (ErlArray)mainInfoArr.Value[1];
                GetFightWaitInfo(MatchupInfoArr);
            } else if (result.Equals("cross_army_fight_not_enrollment")) {
                ErlArray applyInfoArr = (ErlArray)mainInfoArr.Value[1];
                GetFightWaitInfo(applyInfoArr);
                gdata.IsSetTeam = false;
            } else if (result.Equals("ok")) {
                gdata.IsSetTeam = true;
                ErlArray armyInfoArr = (ErlArray)mainInfoArr.Value[1];
                ParseArmyInfo(armyInfoArr);
            }
        }

        if (mGetMainInfoCall != null)
            mGetMainInfoCall();
    }

    /// <summary>
    /// Rebuilds the matchup view from [firstRoundGroups, finalArmies] and fills MatchResultList for
    /// display.
    /// </summary>
    private void GetFightWaitInfo(ErlArray arr) {
        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

        // Unlike ParseArmyInfo, the front sid is cleared first, so it stays empty unless the own
        // guild appears below.
        gfData.battlefrontSid = string.Empty;
        gfData.FirstBattleArmys.Clear();
        gfData.BattleSids.Clear();

        int selfGuild = -1;
        string battleSid;
        string sociatyID = SociatySystemModel.s_instance.m_sociatyID;

        //第一场
        ErlArray firstTableData = (ErlArray)arr.Value[0];
        for (int i = 0; i < firstTableData.Value.Length; i++) {
            ErlArray battleData = (ErlArray)firstTableData.Value[i];

            battleSid = battleData.Value[0].getValueString();

            battleData = (ErlArray)battleData.Value[1];

            if (!gfData.BattleSids.Contains(battleSid))
                gfData.BattleSids.Add(battleSid);

            for (int j = 0; j < battleData.Value.Length; j++) {
                ErlArray oneArmy = (ErlArray)battleData.Value[j];

                GDArmyData armyData = ParseOneArmyInfo(oneArmy);

                armyData.battleSid = battleSid;

                if (!string.IsNullOrEmpty(armyData.uid) && armyData.uid.Equals(sociatyID)) {
                    selfGuild = i;
                    gfData.battlefrontSid = battleSid;
                }

                gfData.FirstBattleArmys.Add(armyData);
            }
        }

        gfData.MatchResultList.Clear();

        int count = gfData.FirstBattleArmys.Count;
        // MatchResultList starts as a copy of every first-round army. For example, two groups of
        // four give eight entries.
        for (int i = 0; i < count; i++)
            gfData.MatchResultList.Add(gfData.FirstBattleArmys[i]);

        gfData.SecondBattleArmys.Clear();
        ErlArray secondTableData = (ErlArray)arr.Value[1];

        bool isHas = false;
        bool hasMy = false;
        for (int i = 0; i < secondTableData.Value.Length; i++) {
            ErlArray battleData = (ErlArray)secondTableData.Value[i];
            GDArmyData armyData = ParseOneArmyInfo(battleData);

            if (!string.IsNullOrEmpty(armyData.uid)) isHas = true;

            // Final-round armies are tagged with sid "1", the same sid used for the player's own
            // front.
            armyData.battleSid = "1";
            if (!string.IsNullOrEmpty(armyData.uid) && !gfData.SecondBattleArmys.ContainsKey(armyData.uid)) {
                gfData.SecondBattleArmys.Add(armyData.uid, armyData);
            }

            if (!string.IsNullOrEmpty(sociatyID) && sociatyID.Equals(armyData.uid)) {
                gfData.battlefrontSid = "1";
                gfData.BattleSids.Add("1");
                hasMy = true;
            }
        }

        if (!hasMy & isHas)
            gfData.battlefrontSid = "";

        // Once any final-round army has a uid, MatchResultList is replaced by the deduplicated
        // final armies only.
        if (isHas)
            gfData.MatchResultList = new List<GDArmyData>(gfData.SecondBattleArmys.Values);
    }

    /// <summary>
    /// Reads [uid, name, server, exp, icon, armyCount, levelExp, lineupType]. A null or empty tuple
    /// yields a blank GDArmyData, which callers skip by testing uid for null or empty.
    /// </summary>
    private GDArmyData ParseOneArmyInfo(ErlArray arr) {
        if (arr == null || arr.Value.Length == 0)
            return new GDArmyData();

        GDArmyData armyData = new GDArmyData();

        int elementIndex = 0;
        armyData.uid = arr.Value[elementIndex++].getValueString();
        armyData.name = arr.Value[elementIndex++].getValueString();
        armyData.server = arr.Value[elementIndex++].getValueString();

        long exp = arr.Value[elementIndex++].getValueString().ToLong();
        // Guild level uses this class's ExpToLv, while levelId comes from the model's LevelExpToLv
        // using a separate exp value.
        armyData.lv = ExpToLv(Config.getConfig<SociatyExpConfig>(), exp);
        armyData.icon = arr.Value[elementIndex++].getValueString();
        armyData.armyCount = arr.Value[elementIndex++].getValueString().ToInt();

        exp = arr.Value[elementIndex++].getValueString().ToLong();

        armyData.levelExp = exp;
        armyData.levelId = GuildDefinitelyModel.inst.LevelExpToLv(exp);

        armyData.lineupType = (GFLineupType)arr.Value[elementIndex++].getValueString().ToInt();

        return armyData;
    }
    /// <summary>
    /// Counts config thresholds that exp has reached, in dictionary order, stopping at the first
    /// needExp above exp or equal to 0. With thresholds 100, 300 and 600 and exp 350, the result is
    /// 3; with exp 50, it is 1.
    /// </summary>
    public int ExpToLv(Dictionary<string, ConfigData> _configdic, long _exp) {
        int index = 1;
        foreach (KeyValuePair<string, ConfigData> val in _configdic) {
            // needExp is parsed with StrToInt. The result is only meaningful if entries enumerate
            // in ascending needExp order.
            long needExp = Utils.StrToInt(val.Value.Get("needExp"));
            if (_exp < needExp || needExp == 0) {
                break;
            } else {
                index++;
            }
        }
        return index;
    }
    #endregion
    #endregion
    #region 连接 跨服战服务器
    /// <summary>
    /// Connects to the center server in PvpServerData and logs in, then runs call. On a rejected
    /// login, the manager and handle are cleared and the server's string is shown as a tip.
    /// </summary>
    public void CreateGDConn(CallBack call,int loginType) {
        GuildDefinitelyModel.inst.IsReconnectEnter = false;

        GuildDefinitelyModel.inst.ConnectManager = ConnectManager.manager();
        // An existing net handle is reused. Only a missing one is created.
        if (GuildDefinitelyModel.inst.GuildDefinitelyNetHandle == null)
            GuildDefinitelyModel.inst.GuildDefinitelyNetHandle = new GuildDefinitelyNetHandle();
        CallBackHandle openHandle = new CallBackHandle(() => {
            Log.l("连接PVP 服务器成功");
            // The login runs only after the connection opens, because center requests need the
            // socket.
            LoginPvPServer(UserInfoModel.inst.Uid, delegate (ErlKVMessage msg1) {
                    string lby02 = msg1.getValue("msg").getValueString();
                    if (lby02.Equals("ok")) {
                        Log.l("登录PVP 服务器成功0");
                        GuildDefinitelyModel.inst.IsGameCenterLogined = true;

                        if (call != null)
                            call();
                    } else {
                        // Clearing ConnectManager here lets the next ParseGetStateInfo try the
                        // connection again.
                        GuildDefinitelyModel.inst.ConnectManager = null;
                        GuildDefinitelyModel.inst.GuildDefinitelyNetHandle = null;

                        GlobalEvent.dispatch(eEventName.SmallTipsShow, lby02);
                    }
                }, loginType);
        });

        // When the connection status is 0, the login runs immediately. Any other status first asks
        // ConnectManager for a connection and passes openHandle as its open callback.
        if (ConnectManager.manager().getConnectStatus(GuildDefinitelyModel.inst.PvpServerData.ip, GuildDefinitelyModel.inst.PvpServerData.port) != 0)
            GuildDefinitelyModel.inst.ConnectManager.getInstance(GuildDefinitelyModel.inst.PvpServerData.ip, GuildDefinitelyModel.inst.PvpServerData.port, openHandle);
        else
            openHandle.Invoke();
    }
    /// <summary>
    /// 登陆PVP 服务器
    /// </summary>
    /// <param name="uid">本地玩家ID</param>
    /// <param name="call">回调</param>
    public void LoginPvPServer(string uid, CallBack<ErlKVMessage> call, int loginType) {
        // Login always sends type 4 along with the caller's login type and the language id.
        ErlKVMessage kvm = new ErlKVMessage("/sgame_center/center_login/login");
        kvm.addValue("role_uid",new ErlString(uid));
        // The guild id is attached only when the guild name is non-empty.
        if (!string.IsNullOrEmpty(SociatySystemModel.s_instance.m_sociatyName))
            kvm.addValue("army", new ErlString(SociatySystemModel.s_instance.m_sociatyID));
        kvm.addValue("type", new ErlInt(4));
        kvm.addValue("login_type", new ErlInt(loginType));
        kvm.addValue("Languageid", new ErlString(Main.inst.LangType.ToString()));
        SendMessageToCenter(kvm, call);
    }
    private void SendMessageToCenter(ErlKVMessage msg, CallBack<ErlKVMessage> callback) {
        // Every center request targets PvpServerData's host, so PvpServerData must be set first.
        // Receive is passed alongside the per-request callback.
        ConnectManager.manager().sendMessage(this, GuildDefinitelyModel.inst.PvpServerData.ip, GuildDefinitelyModel.inst.PvpServerData.port, msg, Receive, callback);
    }

    /// <summary>
    /// 关闭PVP 服务器
    /// </summary>
    public void CloseConnect() {
        // Disposes the net handle, clears the login flag and closes the socket if a manager
        // exists. Without a manager, only the fields are reset.
        Log.l("断开PVP 服务器成功");

        if (GuildDefinitelyModel.inst.GuildDefinitelyNetHandle != null)
            GuildDefinitelyModel.inst.GuildDefinitelyNetHandle.Dispose();

        GuildDefinitelyModel.inst.GuildDefinitelyNetHandle = null;
        GuildDefinitelyModel.inst.IsGameCenterLogined = false;
        if (GuildDefinitelyModel.inst.ConnectManager != null)
            GuildDefinitelyModel.inst.ConnectManager.closeConnect(GuildDefinitelyModel.inst.PvpServerData.ip, GuildDefinitelyModel.inst.PvpServerData.port);
        GuildDefinitelyModel.inst.ConnectManager = null;
    }
    #endregion

    //*************************************** 错 误 信 息 处 理 ***********************
    #region ErrorTips
    private void ErroTips(string key, bool isTip = true) {
        // Maps server error keys to localized tips. Unknown keys and isTip set to false show
        // nothing.
        if (!isTip) return;
        switch (key) {
            case "not_cross_army_fight":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildDefinitely_tips2")); //跨服军团活动未开启
                break;
            case "cross_army_fight_not_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips3"));//没有军团
                break;
            case "cross_army_fight_not_time":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips4"));//不是配置时间
                break;
            case "cross_army_fight_not_enroll":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips5"));//军团未报名
                break;
            // Both this key and "cross_army_fight_not_enroll" show the same tip.
            case "cross_army_fight_not_enrollment":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips5"));//军团未报名
                break;
            case "cross_army_fight_no_array":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips6"));//没有战斗队伍
                break;
            case "cross_army_fight_arrayid_error":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips7")); //战斗队伍ID错误
                break;
            case "cross_army_fight_not_kill":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips8"));//没有战斗过
                break;
            case "cross_army_fight_error_times":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips9"));//领取次数错误
                break;
            case "cross_army_fight_open_fun_condition":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));//开放等级不够
                break;
            case "cross_army_fight_yet_enrollment":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips14"));//已经报名了
                break;
            case "cross_army_fight_arrrar_error":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips15"));//队伍数量不对
                break;
            case "cross_army_fight_already_existing":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips16"));//战斗队伍已经存在了
                break;
            case "cross_army_fight_not_my_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips17"));//不是我的军团
                break;
            case "cross_army_fight_not_cd":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips18"));//CD中
                break;
            case "cross_army_fight_in_presence":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips19"));//已经在场中
                break;
            case "cross_army_fight_array_in_presence":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips20"));//该队伍已经在场中
                break;
            case "cross_army_fight_is_kill":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips21"));//已经被击杀了
                break;
            case "cross_army_fight_not_init_city":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips22"));//没有此城
                break;
            case "cross_army_fight_not_oneself_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips23"));//此城是自己的军团军团
                break;
            case "cross_army_fight_already_award":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips24"));// 已经领取过该奖励
                break;
            case "cross_army_fight_not_award":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips25"));//  无此奖励
                break;
            case "cross_army_fight_not_point":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips26"));//领取积分奖励的军团积分不够
                break;
            case "cross_army_fight_not_times":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips27"));//战斗次数不够
                break;
            case "cross_army_fight_not_fight_scope":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips28"));//不在可战斗范围内
                break;
            case "cross_army_fight_not_state":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips35"));
                break;
            case "cross_army_fight_already_go_into":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips36"));//已经在战场上
                break;

        }
    }
    #endregion


    //**********************点赞转播消息处理********************

    #region lookfor

    public void GetLookInfo(CallBack callBack) {
        // Requests the watcher view for the current battle group, sending the pid and sid that
        // ParseStateInfo stored, with type 1.
        ErlKVMessage msg = new ErlKVMessage("/sgame_center/center_cross_army_fight_port/get_watching_info");
        GuildDefinitelyModel gdData = GuildDefinitelyModel.inst;
        msg.addValue("groupid", new ErlInt(gdData.currentBattleSid.ToInt()));
        msg.addValue("pid", new ErlInt(gdData.severPid));
        msg.addValue("sid", new ErlInt(gdData.severSid));
        msg.addValue("type", new ErlInt(1));
        // The callback is captured in the lambda rather than a field, so overlapping requests each
        // keep their own callback.
        SendMessageToCenter(msg, (ErlKVMessage kvm) => GetLookInfoCallBack(kvm, callBack));
    }
    private void GetLookInfoCallBack(ErlKVMessage msg, CallBack callBack) {

        // The reply is [result, data]. "ok" means the player is a participant and gets full army
        // info. "watching" means a spectator view with fewer fields.
        if (msg.Cmd.Equals("r_ok")) {
            ErlType erlType = msg.getValue("msg");
            if (erlType is ErlArray) {
                ErlArray erlInfos = erlType as ErlArray;
                string eType = erlInfos.Value[0].getValueString();
                erlInfos = erlInfos.Value[1] as ErlArray;
                if (eType.Equals("ok")) {
                    ParseArmyInfo(erlInfos);
                    // After the full parse, the battle tables at index 5 go through
                    // GetBattlefrontMsg again, which rebuilds the front lists without touching
                    // LastArmyRankList.
                    GetBattlefrontMsg(erlInfos.Value[5] as ErlArray);
                } else if (eType.Equals("watching")) {
                    LookArmyInfo(erlInfos);
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    /// <summary>
    /// Spectator version of ParseArmyInfo: [endTime, rankList, cities, battleTables], with no own
    /// teams and no claimed awards.
    /// </summary>
    private void LookArmyInfo(ErlArray msg) {
        int eleCount = 0;

        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

        // The same 2-unit slack as in ParseArmyInfo.
        gfData.FightEndTime = Utils.StrToLong(msg.Value[0].getValueString()) + 2;//给个容错时间

        // 军团排名
        ErlList rankArr = (ErlList)msg.Value[1];

        Dictionary<string, string> rankDic = ParseArmyRankInfo(rankArr);

        // The city tuples and the holder and buff handling are the same as in ParseArmyInfo.
        ErlArray fightCitys = (ErlArray)msg.Value[2];

        eleCount = fightCitys.Value.Length;

        GDCityData oneCityData = null;

        for (int i = 0; i < eleCount; i++) {
            ErlArray oneFight = (ErlArray)fightCitys.Value[i];

            if (gfData.AllCityDataDic.TryGetValue(oneFight.Value[0].getValueString(), out oneCityData)) {

                oneCityData.cityId = oneFight.Value[0].getValueString();
                oneCityData.armyId = oneFight.Value[1].getValueString();

                if (string.IsNullOrEmpty(oneCityData.armyId) || oneCityData.armyId == "[]") {
                    oneCityData.garrisonCount = GetNpcCount(oneCityData.cityId);
                    oneCityData.armyId = "";
                } else
                    oneCityData.garrisonCount = Utils.StrToInt(oneFight.Value[2].getValueString());

                if (rankDic.ContainsKey(oneCityData.armyId))
                    oneCityData.armyName = rankDic[oneCityData.armyId];
                else
                    oneCityData.armyName = "";

                oneCityData.buffs.Clear();

                ErlArray buffArr = (ErlArray)oneFight.Value[3];
                for (int j = 0; j < buffArr.Value.Length; j++) {
                    GFBuffInfo buffInfo = new GFBuffInfo();
                    ErlArray oneBuffArr = (ErlArray)buffArr.Value[j];
                    buffInfo.id = oneBuffArr.Value[0].getValueString();
                    buffInfo.endTime = Utils.StrToLong(oneBuffArr.Value[1].getValueString());
                    oneCityData.buffs.Add(buffInfo);
                }

                buffArr = (ErlArray)oneFight.Value[4];
                for (int j = 0; j < buffArr.Value.Length; j++) {
                    GFBuffInfo buffInfo = new GFBuffInfo();
                    ErlArray oneBuffArr = (ErlArray)buffArr.Value[j];
                    buffInfo.id = oneBuffArr.Value[0].getValueString();
                    buffInfo.endTime = Utils.StrToLong(oneBuffArr.Value[1].getValueString());
                    oneCityData.buffs.Add(buffInfo);
                }
            }
        }
        // 决战本部信息
        ErlArray tableData = (ErlArray)msg.Value[3];
        // The battle tables sit at index 3 here, not index 5.
        GetBattlefrontMsg(tableData);


    }

    /// <summary>
    /// Rebuilds BattleSids, FirstBattleArmys and SecondBattleArmys from [firstRoundGroups,
    /// finalArmies] and moves battlefrontSid to the group holding the own guild.
    /// </summary>
    private void GetBattlefrontMsg(ErlArray root) {

        string battleSid;
        ErlArray Table;
        ErlArray tableData;

        string sociatyID = SociatySystemModel.s_instance.m_sociatyID;

        GuildDefinitelyModel gfData = GuildDefinitelyModel.inst;

        // battlefrontSid is not reset here, so it keeps its old value when the own guild is in no
        // group and the final is empty.
        gfData.BattleSids.Clear();
        gfData.FirstBattleArmys.Clear();
        //第一场
        Table = (ErlArray)root.Value[0];
        for (int i = 0; i < Table.Value.Length; i++) {
            tableData = (ErlArray)Table.Value[i];
            battleSid = tableData.Value[0].getValueString();
            tableData = (ErlArray)tableData.Value[1];

            if (!gfData.BattleSids.Contains(battleSid))
                gfData.BattleSids.Add(battleSid);

            for (int j = 0; j < tableData.Value.Length; j++) {
                GDArmyData armyData = ParseOneArmyInfo((ErlArray)tableData.Value[j]);

                armyData.battleSid = battleSid;

                if (!string.IsNullOrEmpty(armyData.uid) && armyData.uid.Equals(sociatyID)) {

                    gfData.battlefrontSid = battleSid;
                }

                gfData.FirstBattleArmys.Add(armyData);
            }
        }

        // 第二场
        gfData.SecondBattleArmys.Clear();

        Table = (ErlArray)root.Value[1];

        bool isHas = false;
        bool hasMy = false;
        for (int i = 0; i < Table.Value.Length; i++) {
            tableData = (ErlArray)Table.Value[i];
            GDArmyData armyData = ParseOneArmyInfo(tableData);

            if (!string.IsNullOrEmpty(armyData.uid)) isHas = true;

            if (!string.IsNullOrEmpty(armyData.uid) && !gfData.SecondBattleArmys.ContainsKey(armyData.uid)) {
                gfData.SecondBattleArmys.Add(armyData.uid, armyData);
            }

            if (!string.IsNullOrEmpty(sociatyID) && sociatyID.Equals(armyData.uid)) {
                gfData.battlefrontSid = "1";
                gfData.BattleSids.Add("1");
                hasMy = true;
            }
        }

        // As in ParseArmyInfo, a final with real armies but without the own guild clears the
        // front.
        if (!hasMy & isHas)
            gfData.battlefrontSid = "";


    }

    /// <summary>
    /// Sends a watching request for one guild in the current battle group through Access. The
    /// callback is captured per call.
    /// </summary>
    public void ForGuilds(string guildSid, CallBack callBack) {
        ErlKVMessage kvm = new ErlKVMessage("/sgame/cross_army_fight_port/watching");
        kvm.addValue("groupid", new ErlInt(GuildDefinitelyModel.inst.currentBattleSid.ToInt()));
        kvm.addValue("armyuid", new ErlString(guildSid));
        Access(kvm, (ErlKVMessage kvm1) => ForGuildCallBack(kvm1, callBack));
    }
    /// <summary>
    /// The callback runs only on an r_ok reply whose message is exactly "ok". Any other reply is
    /// dropped without a tip.
    /// </summary>
    private void ForGuildCallBack(ErlKVMessage msg, CallBack callBack) {
        if (msg.Cmd.Equals("r_ok")) {
            ErlType erlType = msg.getValue("msg");
            string eType = erlType.getValueString();
            if (eType.Equals("ok")) {
                if (callBack != null) {
                    callBack();
                }

            }
        }
    }
    #endregion
}
