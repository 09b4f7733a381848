/*
 * Sends guild-war requests to a game server as Erlang-style key/value messages and turns the
 * replies into state on the shared GuildFightModel singleton. Each public request method stores
 * its callback in a field, builds a message for one server path and hands a parse method to
 * Access. That parse method decodes the reply by fixed positions into the model and then runs the
 * stored callback, usually only after an "r_ok" command. Seven requests share mOtherCall, so a
 * newer one of these replaces the callback of one still waiting. The constructor also subscribes
 * to "army_fight" pushes, which append battle reports and raise global events.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildFightNet : GameNetBase
{
    /// <summary>
    /// Callbacks are held per request kind from sending until the reply arrives. Each send
    /// overwrites the previous callback, so only the latest caller of the same kind is notified.
    /// </summary>
    private CallBack mGetArmyInfoCall;
    private CallBack mGetCityInfoCall;

    private CallBack mGetRivalInfoCall;

    private CallBack mGuardTeamInCityCall;

    private CallBack mGetRankCall;

    /// <summary>
    /// Shared by GuildFightApply, GetLineupInfo, AddLineupInfo, GetSystemChat, SendChat,
    /// GetApplyArmys and GotoMain. Whichever of these was called last owns the slot when any of
    /// their replies arrives.
    /// </summary>
    private CallBack mOtherCall;

    private CallBack mRelifeTeamCall;

    private CallBack mGetAwardCall;

    private CallBack mRevokeTeamCall;

    /// <summary>
    /// Receives either a string ("occupy" or "maincity") or an ErlArray of fight data;
    /// ParseFightInfo decides which.
    /// </summary>
    private CallBack<object> mFightCall;

    /// <summary>
    /// Seconds added to each server timestamp that GetApplyState turns into a phase time. For
    /// example, a unix value T becomes T plus 32 seconds in matchDateTime, matchStartDateTime,
    /// warEndTime and clearingDateTime.
    /// </summary>
    private float mAddTime = 32;

    public GuildFightNet()
    {
        // Each construction registers GetSysytemChatInfo2 for server pushes with command
        // "army_fight", so battle reports and army events arrive without any request.
        GlobalNet.addEvent("army_fight", GetSysytemChatInfo2, false);
    }

    /// <summary>
    /// ParseArmyInfo handles the reply. It fills teams, cities, ranks and the apply phase, then
    /// runs the callback. A "not_army" reply or a non-"r_ok" command leaves the callback unrun.
    /// </summary>
    public void OnGetArmyInfo(CallBack call)
    {
        mGetArmyInfoCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_info");
        Access(_msg, ParseArmyInfo);
    }

    /// <summary>
    /// The city id travels as an integer. ParseCityInfo, however, writes the reply into the city
    /// named by GuildFightModel.CurSelectCity, so that field must already point at this city when
    /// the reply arrives.
    /// </summary>
    public void OnGetCityInfo(string cityId, CallBack call)
    {
        mGetCityInfoCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_city_info");
        _msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityId)));
        Access(_msg, ParseCityInfo);
    }

    /// <summary>
    /// The callback runs only if the enrollment reply carries an integer payload; other replies are
    /// dropped without a tip.
    /// </summary>
    public void GuildFightApply(CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/enrollment");
        Access(_msg, ApplyGetData);
    }

    /// <summary>
    /// The role uid is sent as a string. The reply is written into the shared
    /// GuildFightModel.CityPlayerInfo object rather than a new one.
    /// </summary>
    public void OnGetRivalInfo(string cityid, string playeruid, string teamid, CallBack call)
    {
        mGetRivalInfoCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_rival_array_info");
        _msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        ErlLong longPlayer = new ErlLong();
        longPlayer.Value = Utils.StrToLong(playeruid);
        _msg.addValue("roleuid", new ErlString(playeruid));
        _msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamid)));
        Access(_msg, ParseRivalInfo);
    }

    /// <summary>
    /// Success is the string "ok". Any other string goes through ErroTips as a tip, and the
    /// callback is not run.
    /// </summary>
    public void OnGetAward(string awardId, CallBack call)
    {
        mGetAwardCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_award");
        _msg.addValue("awardid", new ErlInt(Utils.StrToInt(awardId)));
        Access(_msg, ParseGetAwardInfo);
    }

    /// <summary>
    /// 布阵驻守
    /// </summary>
    public void OnGuardTeamInCity(string cityid, int teamid, CallBack call)
    {
        mGuardTeamInCityCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/set_city_array");
        _msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        // Unlike the other team requests, teamid is already an int and is sent unchanged.
        _msg.addValue("arrayid", new ErlInt(teamid));
        
        // ParseGuardTeam runs the callback only for an "ok" string; failures show no tip.
        Access(_msg, ParseGuardTeam);
    }

    public void OnGetRank(int flag, CallBack call)
    {
        mGetRankCall = call;
        // The rank type is stored before sending because ParseRankInfo has no other way to know
        // which layout the reply uses. A value of 0 selects the army ranking and 1 the damage
        // ranking.
        GuildFightModel.inst.RankType = flag;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_rank");
        _msg.addValue("type", new ErlInt(flag));
        Access(_msg, ParseRankInfo);
    }

    public void OnRelifeTeam(string teamid, CallBack call)
    {
        mRelifeTeamCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/array_resurgence");
        _msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamid)));
        // ParseRelifeInfo runs the callback on "ok" and shows an ErroTips message for any other
        // string.
        Access(_msg, ParseRelifeInfo);
    }

    public void GetLineupInfo(CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_role_array_info");
        // Overload resolution picks the private GetLineupInfo(ErlKVMessage) reply handler here,
        // not this method.
        Access(_msg, GetLineupInfo);
    }

    public void AddLineupInfo(string str, string[] guardHero, CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/add_array");
        _msg.addValue("array", new ErlString(str));
        // HeroGuardModel turns the guard heroes into one string before sending. The reply handler
        // only checks for "r_ok" and does not read the payload.
        _msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(guardHero, 2)));
        Access(_msg, AddLineupInfo);
    }

    public void OnFight(string cityid, string arrayid, CallBack<object> call)
    {
        mFightCall = call;

        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/fight");
        _msg.addValue("cityid", new ErlInt(Utils.StrToInt(cityid)));
        _msg.addValue("arrayid", new ErlInt(Utils.StrToInt(arrayid)));
        //记录点击的城市
        GuildFightModel.inst.OccupyCityId = cityid;
        Access(_msg, ParseFightInfo);
    }

    public void GetSystemChat(CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_log");
        // The handler rebuilds the battlefield report list from the full server log, clearing
        // earlier reports of that type first.
        Access(_msg, GetSysytemChatInfo);
    }

    public void SendChat(CallBack call, int channel, int type, string str, string uid, int audioTime = 0)
    {
        mOtherCall = null;
        mOtherCall = call;
        // This goes to the general chat path, not the guild-war port. audioTime defaults to 0 and
        // is sent under the key "voice".
        ErlKVMessage _msg = new ErlKVMessage("/sgame/chat");
        _msg.addValue("channel", new ErlInt(channel));
        _msg.addValue("type", new ErlInt(type));
        _msg.addValue("str", new ErlString(str));
        _msg.addValue("uid", new ErlString(uid));
        _msg.addValue("voice", new ErlInt(audioTime));
        // SendChatMessage runs the callback only for the success codes "1" to "4" and "offline".
        Access(_msg, SendChatMessage);
    }

    public void GetApplyArmys(CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/get_enrollment_info");
        // As with GetLineupInfo, this name resolves to the private reply handler of the same name.
        Access(_msg, GetApplyArmys);
    }

    public void OnRevokeTeam(string teamId, CallBack call)
    {
        mRevokeTeamCall = call;

        // Only the team id is sent, with no city id, unlike the guard request.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/delete_city_array");
        _msg.addValue("arrayid", new ErlInt(Utils.StrToInt(teamId)));
        Access(_msg, ParseRevokeTeamInfo);
    }

    public void GotoMain(CallBack call)
    {
        mOtherCall = null;
        mOtherCall = call;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army_fight_port/go_into_fight");
        // The reply carries the same array layout as the army info "ok" payload and is parsed by
        // the same routine.
        Access(_msg, GetGotoMain);
    }

    #region Parse
    private void ParseArmyInfo(ErlKVMessage _msg)
    {
        // Non-"r_ok" replies end here, so neither the model nor the apply state changes and the
        // callback is not run.
        if (!_msg.Cmd.Equals("r_ok"))
        {
            return;
        }
        ErlType _type = _msg.getValue("msg");
        // A "not_army" reply also returns before GetApplyState and the callback, leaving the model
        // untouched.
        if (_type.getValueString().Equals("not_army"))
        {
            return;
        }
        string _strType = "";
        ErlArray countArr = null;
        // The payload is either a bare status string or an array whose first element is the status
        // and whose second element holds its data.
        if (_type is ErlString)
        {
            _strType = (_type as ErlString).getValueString();
        }
        else if (_type is ErlArray)
        {
            countArr = _type as ErlArray;
            _strType = countArr.Value[0].getValueString();
        }

        int teamCount = 0;
        int i = 0;

        GuildFightModel _model = GuildFightModel.inst;

        if (_strType == "ok")
        {
            // For "ok", the second element holds the full battle snapshot: end time, ranks, teams,
            // cities, level, claimed awards and an optional level point.
            countArr = (countArr.Value[1] as ErlArray);

            ParseArmyInfo(countArr);
        }
        else if (_strType == "notbegin")
        {
            // For "notbegin", the second element starts with a start time. Only the gap between it
            // and the local unix time is logged; nothing is stored.
            ErlArray countStr = (countArr.Value[1] as ErlArray);
            long curtime = Utils.StrToLong(countStr.Value[0].getValueString());
            Log.l("deltatime", curtime - STime.getNowUnixTime());
        }
        // This runs after the snapshot parse, so in the "ok" phase GetApplyState logs the
        // FightEndTime just written. It reads the message's second top-level value by position.
        GetApplyState(_msg);
        if (mGetArmyInfoCall != null)
        {
            mGetArmyInfoCall();
        }
    }

    /// <summary>
    /// Decodes the battle snapshot by fixed positions: 0 end time, 1 army rank list, 2 own teams, 3
    /// cities, 4 army level, 5 claimed award ids, and 6 the level point when present. GetGotoMain
    /// reuses it for its own reply.
    /// </summary>
    private void ParseArmyInfo(ErlArray msg)
    {
        int teamCount = 0;
        int i = 0;
        GuildFightModel _model = GuildFightModel.inst;

        _model.FightEndTime = Utils.StrToLong(msg.Value[0].getValueString()) + 2;   //2秒误差
        //解析排行数据
        ErlList countList = (msg.Value[1] as ErlList);
        // The rank parse also rebuilds ArmyRankList. It returns a uid-to-name map that is used
        // below to label city owners.
        Dictionary<string, string> dic = ParseArmyRankInfo(countList);

        //解析队伍信息
        ErlArray teamArr = (msg.Value[2] as ErlArray);
        // Teams and guard heroes are cleared before refilling, so both lists reflect only this
        // reply.
        _model.MyTeamDataList.Clear();
        _model.ClearGuardHero();
        teamCount = teamArr.Value.Length;
        int j;
        for (j = 0; j < teamCount; j++)
        {
            // Each team entry is laid out as: team id, city id, [hero ids, guard hero ids], max
            // fights, fights used, max revives, revives used, and an all-dead flag where 1 means
            // true.
            ErlArray curTeamArr = (teamArr.Value[j] as ErlArray);
            i = 0;
            GfMyTeamData data = new GfMyTeamData();
            data.teamId = curTeamArr.Value[i++].getValueString();
            data.cityId = curTeamArr.Value[i++].getValueString();
            ErlArray heroIdArr = curTeamArr.Value[i++] as ErlArray;
            ErlArray herosArr = heroIdArr.Value[0] as ErlArray;
            for (int k = 0; k < herosArr.Value.Length; k++)
            {
                data.heros.Add(herosArr.Value[k].getValueString());
            }
            ErlArray guardheros = heroIdArr.Value[1] as ErlArray;
            // Only the first guard id that is neither empty nor "0" is kept, stored at the team's
            // position j. For example, guard ids ["0", "X"] store "X" for team j.
            for (int k = 0; k < guardheros.Value.Length; k++)
            {
                if (string.IsNullOrEmpty(guardheros.Value[k].getValueString()) || guardheros.Value[k].getValueString().Equals("0")) continue;
                _model.GuardHeros[j] = guardheros.Value[k].getValueString();
                break;
            }
            data.maxFightCount = Utils.StrToInt(curTeamArr.Value[i++].getValueString());
            data.hasFightCount = Utils.StrToInt(curTeamArr.Value[i++].getValueString());
            data.maxRelifeCount = Utils.StrToInt(curTeamArr.Value[i++].getValueString());
            data.hasRelifeCount = Utils.StrToInt(curTeamArr.Value[i++].getValueString());
            data.isAllDie = Utils.StrToInt(curTeamArr.Value[i++].getValueString()) == 1 ? true : false;
            _model.MyTeamDataList.Add(data);
        }

        //解析每个城池信息
        ErlArray allCityDataArr = msg.Value[3] as ErlArray;
        teamCount = allCityDataArr.Value.Length;
        GfCityData cityData = null;
        for (j = 0; j < teamCount; j++)
        {
            // Each city entry is laid out as: city id, owner army id, garrison count, and two buff
            // lists of [buff id, end time]. Cities not already in AllCityDataDic are skipped, so
            // this never adds cities.
            ErlArray curTeamArr = (allCityDataArr.Value[j] as ErlArray);
            if (_model.AllCityDataDic.TryGetValue(curTeamArr.Value[0].getValueString(), out cityData))
            {
                cityData.cityId = curTeamArr.Value[0].getValueString();
                cityData.armyId = curTeamArr.Value[1].getValueString();
                // An empty or "[]" owner means NPCs hold the city. The garrison count then comes
                // from the NPC config's hero count, and armyId is normalized to "".
                if (string.IsNullOrEmpty(cityData.armyId) || cityData.armyId == "[]")
                {
                    cityData.garrisonCount = GetNpcCount(cityData.cityId);
                    cityData.armyId = "";
                }
                else
                    cityData.garrisonCount = Utils.StrToInt(curTeamArr.Value[2].getValueString());
                // Owners missing from this reply's rank list get an empty name.
                if (dic.ContainsKey(cityData.armyId))
                    cityData.armyName = dic[cityData.armyId];
                else
                    cityData.armyName = "";
                // The buff list is cleared first so that stale buffs disappear; both server lists
                // are then merged into it.
                cityData.buffs.Clear();
                ErlArray ownerArr = curTeamArr.Value[3] as ErlArray;
                for (int k = 0; k < ownerArr.Value.Length; k++)
                {
                    GFBuffInfo info = new GFBuffInfo();
                    ErlArray buffs = ownerArr.Value[k] as ErlArray;
                    info.id = buffs.Value[0].getValueString();
                    info.endTime = Utils.StrToLong(buffs.Value[1].getValueString());
                    cityData.buffs.Add(info);
                }
                ownerArr = curTeamArr.Value[4] as ErlArray;
                for (int k = 0; k < ownerArr.Value.Length; k++)
                {
                    GFBuffInfo info = new GFBuffInfo();
                    ErlArray buffs = ownerArr.Value[k] as ErlArray;
                    info.id = buffs.Value[0].getValueString();
                    info.endTime = Utils.StrToLong(buffs.Value[1].getValueString());
                    cityData.buffs.Add(info);
                }
            }
        }

        _model.ArmyLevel = msg.Value[4].getValueString();
        ErlArray awardArray = msg.Value[5] as ErlArray;
        teamCount = awardArray.Value.Length;
        // Claimed award ids become dictionary keys with a dummy value of 0; duplicates are
        // ignored.
        _model.HadGetAwardIdDic.Clear();
        for (j = 0; j < teamCount; j++)
        {
            string str = awardArray.Value[j].getValueString();
            if (!_model.HadGetAwardIdDic.ContainsKey(str))
            {
                _model.HadGetAwardIdDic.Add(str, 0);
            }
        }
        // The level point is optional. When it is absent, the previous ArmyLevelPoint stays.
        if (msg.Value.Length > 6)
            _model.ArmyLevelPoint = Utils.StrToInt(msg.Value[6].getValueString());
    }

    /// <summary>
    /// Returns the number of configured NPC heroes for the city, or 0 when the config or its hero
    /// list is missing.
    /// </summary>
    private int GetNpcCount(string cityId)
    {
        GuildFightNPCConfig config = GameConfig.get<GuildFightNPCConfig>(cityId);
        if (config == null || config.heroInfo == null)
            return 0;
        return config.heroInfo.Length;
    }
    /// <summary>
    /// 解析军团排名，当前进度数据
    /// </summary>
    private Dictionary<string, string> ParseArmyRankInfo(ErlList arr)
    {
        // Each entry is laid out as: uid, point, icon id, name, experience, birth city. The rank
        // is the position plus one, so the server's order is the ranking.
        int count = arr.Value.Length;
        int j = 0;
        Dictionary<string, string> armyDic = new Dictionary<string, string>();
        GuildFightModel _model = GuildFightModel.inst;
        _model.ArmyRankList.Clear();
        // Flags are filled only when ArmyFlagDic was empty at the start of this call. Later calls
        // never change an army's flag, and armies whose birth city is not in AllCityDataDic get
        // none.
        bool isGetFlags = _model.ArmyFlagDic.Count == 0;
        for (int i = 0; i < count; i++)
        {
            ErlArray curArr = arr.Value[i] as ErlArray;
            j = 0;
            GfArmyRankData data = new GfArmyRankData();
            data.rank = i + 1;
            data.uid = curArr.Value[j++].getValueString();
            data.point = Utils.StrToInt(curArr.Value[j++].getValueString());
            data.iconId = curArr.Value[j++].getValueString();
            data.name = curArr.Value[j++].getValueString();
            long exp = Utils.StrToLong(curArr.Value[j++].getValueString());
            // The level is derived from experience through the guild experience table.
            data.lv = GameUtils.expToLv(Config.getConfig<SociatyExpConfig>(), exp);
            data.birthCity = Utils.StrToInt(curArr.Value[j++].getValueString());
            if (isGetFlags)
            {
                if (!_model.ArmyFlagDic.ContainsKey(data.uid) && _model.AllCityDataDic.ContainsKey(data.birthCity.ToString()))
                    _model.ArmyFlagDic.Add(data.uid, _model.AllCityDataDic[data.birthCity.ToString()].baseConfig.flag);
            }
            _model.ArmyRankList.Add(data);
            // For a repeated uid, the returned map keeps the first name.
            if (!armyDic.ContainsKey(data.uid)) armyDic.Add(data.uid, data.name);
        }
        return armyDic;
    }

    /// <summary>
    /// 解析军团输出排行
    /// </summary>
    private void ParseHurtRankInfo(ErlArray arr)
    {
        // The layout is [own damage, list of entries]. If the second element is not an ErlList,
        // the method returns before touching MyHurt or HurtRankList.
        ErlList dealList = arr.Value[1] as ErlList;
        if (dealList == null)
            return;
        int count = dealList.Value.Length;
        int j = 0;
        string uid = UserInfoModel.inst.Uid;
        GuildFightModel _model = GuildFightModel.inst;
        _model.MyHurt = Utils.StrToLong(arr.Value[0].getValueString());
        _model.HurtRankList.Clear();
        for (int i = 0; i < count; i++)
        {
            ErlArray curArr = dealList.Value[i] as ErlArray;
            j = 0;
            GfHurtRankData data = new GfHurtRankData();
            data.rank = i + 1;
            data.uid = curArr.Value[j++].getValueString();
            data.name = curArr.Value[j++].getValueString();
            data.iconId = curArr.Value[j++].getValueString();
            // Each entry is laid out as: uid, name, icon id, player experience, vip experience,
            // damage. Levels are derived through UserConfig and VipConfig.
            long exp = Utils.StrToLong(curArr.Value[j++].getValueString());
            data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
            exp = Utils.StrToLong(curArr.Value[j++].getValueString());
            data.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), exp);
            data.hurt = Utils.StrToLong(curArr.Value[j++].getValueString());
            _model.HurtRankList.Add(data);
            // MyHurtRank is assigned only when the local player's uid appears in the list;
            // otherwise it keeps its earlier value.
            if (data.uid == uid) _model.MyHurtRank = data.rank;
        }
    }

    private void ParseRankInfo(ErlKVMessage msg)
    {
        // There is no "r_ok" check here. A string payload skips parsing, but the callback still
        // runs.
        ErlType _type = msg.getValue("msg");
        if (!(_type is ErlString))
        {
            // RankType is read when the reply arrives, so the most recent OnGetRank decides the
            // parser. Army rank replies are lists; damage rank replies are arrays.
            if (GuildFightModel.inst.RankType == 0)
            {
                //军团排行
                ErlList countS = msg.getValue("msg") as ErlList;
                ParseArmyRankInfo(countS);
            }
            else if (GuildFightModel.inst.RankType == 1)
            {
                //输出排行
                ErlArray countS = msg.getValue("msg") as ErlArray;
                ParseHurtRankInfo(countS);
            }
        }
        if (mGetRankCall != null)
        {
            mGetRankCall();
        }
    }

    private void ParseCityInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }
        ErlType _type = msg.getValue("msg");
        if (_type is ErlArray)
        {
            GuildFightModel _model = GuildFightModel.inst;
            ErlArray countArr = (_type as ErlArray);
            ErlArray teamArr = countArr;
            int i = 0;
            int teamCount = 0;
            // The reply is applied to CurSelectCity. A city missing from AllCityDataDic, or an
            // empty array, leaves the model unchanged but still runs the callback.
            if (_model.AllCityDataDic.ContainsKey(_model.CurSelectCity) && teamArr.Value.Length > 0)
            {
                GfCityData cityData = _model.AllCityDataDic[_model.CurSelectCity];
                // The layout is: 0 owner army name ("[]" when there is none), 3 player entries, 4
                // attack cooldown, 5 guard cooldown.
                cityData.armyName = teamArr.Value[0].getValueString();
                if (cityData.armyName == "[]") cityData.armyName = "";

                teamArr = teamArr.Value[3] as ErlArray;
                teamCount = teamArr.Value.Length;
                cityData.playerList.Clear();
                if (string.IsNullOrEmpty(cityData.armyName))
                {
                    // An unowned city shows one generated NPC defender unless its base config type
                    // is 1, in which case its player list stays empty.
                    if (cityData.baseConfig.type != 1) GetNpcInfo(_model.CurSelectCity, cityData);
                }
                else
                {
                    for (i = 0; i < teamCount; i++)
                    {
                        int j = 0;
                        // Each player entry is laid out as: uid, name, experience, fight power,
                        // team id, icon key.
                        ErlArray curArr = teamArr.Value[i] as ErlArray;
                        GfCityPlayerInfo info = new GfCityPlayerInfo();
                        info.uid = curArr.Value[j++].getValueString();
                        info.name = curArr.Value[j++].getValueString();
                        long exp = Utils.StrToLong(curArr.Value[j++].getValueString());
                        info.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                        info.fight = Utils.StrToLong(curArr.Value[j++].getValueString());
                        info.teamId = curArr.Value[j++].getValueString();
                        info.iconId = GameUtils.GetUserIcon(curArr.Value[j++].getValueString());
                        cityData.playerList.Add(info);
                    }
                }
                // The garrison count is the length of the server's player array, even when a
                // generated NPC is shown instead.
                cityData.garrisonCount = teamCount;
                cityData.attackCd = Utils.StrToLong(countArr.Value[4].getValueString());
                cityData.guardCd = Utils.StrToLong(countArr.Value[5].getValueString());
            }
            if (mGetCityInfoCall != null)
            {
                mGetCityInfoCall();
            }
        }
    }

    private void GetNpcInfo(string cityid, GfCityData data)
    {
        // Builds one made-up defender for an NPC city. It gets an icon key from 1 to 5
        // (Random.Range's int upper bound is exclusive), a random name, the local player's level,
        // fight power from 100000 to 199999, and team id "1".
        GfCityPlayerInfo info = new GfCityPlayerInfo();
        GuildFightNPCConfig config = GameConfig.get<GuildFightNPCConfig>(cityid);
        // Without a config or hero list, nothing is added to the city.
        if (config == null || config.heroInfo == null) return;
        int icon = Random.Range(1, 6);
        info.iconId = GameUtils.GetUserIcon(icon.ToString());
        info.name = GameUtils.GetRandomArenaMoreRoleName();
        info.lv = UserInfoModel.inst.Lv;
        info.fight = Random.Range(100000, 200000);
        info.teamId = "1";
        info.heros.Clear();
        RoleSkinModel _roleSkinModel = RoleSkinModel.inst;
        for (int i = 0; i < config.heroInfo.Length; i++)
        {
            GfHeroData heroData = new GfHeroData();
            // Each config row holds the hero id, stage and star as strings. DataAnalysisBy runs
            // after these are set and receives the hero by ref.
            heroData.id = config.heroInfo[i][0];
            heroData.stage = config.heroInfo[i][1].ToInt();
            heroData.star = config.heroInfo[i][2].ToInt();
            heroData.lv = info.lv;
            _roleSkinModel.DataAnalysisBy(heroData.id, ref heroData);
            info.heros.Add(heroData);
        }
        data.playerList.Add(info);
    }

    private void ParseRivalInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }
        ErlType _type = msg.getValue("msg");
        if (_type is ErlArray)
        {
            // The layout is: name, experience, vip experience, army name, icon style, fight power,
            // then [hero entries, guard ids].
            ErlArray teamArr = (_type as ErlArray);
            int i = 0;
            // The shared CityPlayerInfo object is updated in place, so anything holding it sees
            // the new rival.
            GfCityPlayerInfo info = GuildFightModel.inst.CityPlayerInfo;
            info.name = teamArr.Value[i++].getValueString();
            long exp = Utils.StrToLong(teamArr.Value[i++].getValueString());
            info.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
            exp = Utils.StrToLong(teamArr.Value[i++].getValueString());
            info.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), exp);
            info.armyName = teamArr.Value[i++].getValueString();
            info.Style = teamArr.Value[i++].getValueString(); //icon id
            info.iconId = GameUtils.GetUserIconId(info.Style);
            info.fight = Utils.StrToLong(teamArr.Value[i++].getValueString());
            teamArr = teamArr.Value[i++] as ErlArray;
            ErlArray heroArr = teamArr.Value[0] as ErlArray;
            info.heros.Clear();
            RoleSkinModel _roleSkinModel = RoleSkinModel.inst;
            int heroCount = heroArr.Value.Length;
            for (int index = 0; index < heroCount; index++)
            {
                // Each hero entry is laid out as: id, experience, star, stage, dead flag.
                // DataAnalysisBy fills data from the id first; level, star, stage and death are
                // then set from the reply.
                ErlArray curHeroArr = heroArr.Value[index] as ErlArray;
                GfHeroData curHeroData = new GfHeroData();
                _roleSkinModel.DataAnalysisBy(curHeroArr.Value[0].getValueString(), ref curHeroData);
                exp = Utils.StrToLong(curHeroArr.Value[1].getValueString());
                curHeroData.lv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                curHeroData.star = Utils.StrToInt(curHeroArr.Value[2].getValueString());
                curHeroData.stage = Utils.StrToInt(curHeroArr.Value[3].getValueString());
                int Dead = Utils.StrToInt(curHeroArr.Value[4].getValueString());
                curHeroData.isDead = Dead == 1 ? true : false;
                info.heros.Add(curHeroData);
            }
            info.GuardHero = "";
            ErlArray curHeroArr2 = teamArr.Value[1] as ErlArray;
            // Only the first guard id counts. Empty or "0" means no guard, and GuardHero stays "".
            if (curHeroArr2.Value.Length > 0 && !string.IsNullOrEmpty(curHeroArr2.Value[0].getValueString()) && !curHeroArr2.Value[0].getValueString().Equals("0"))
            {
                GfHeroData curHeroData = new GfHeroData();
                _roleSkinModel.DataAnalysisBy(curHeroArr2.Value[0].getValueString(), ref curHeroData);
                info.GuardHero = curHeroData.HeroSid;
            }
            if (mGetRivalInfoCall != null)
            {
                mGetRivalInfoCall();
            }
        }
    }

    private void ParseGuardTeam(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }

        ErlType _type = msg.getValue("msg");
        string _strType = "";
        if (_type is ErlString)
            _strType = (_type as ErlString).getValueString();
        // Any status other than "ok", including a non-string payload, ends without a callback or
        // tip.
        switch (_strType)
        {
            case "ok":
                if (mGuardTeamInCityCall != null)
                {
                    mGuardTeamInCityCall();
                }
                break;
        }
    }

    private void ParseFightInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }
        ErlType _type = msg.getValue("msg");
        if (_type is ErlArray)
        {
            int index = 0;
            GuildFightModel _model = GuildFightModel.inst;
            ErlArray countArr = (_type as ErlArray);
            // The layout is: 0 win value, 1 occupy flag, 2 attack data, 3 award array, 4 damage, 5
            // opponent info.
            _model.IsWin = Utils.StrToInt(countArr.Value[index++].getValueString());
            _model.IsOccupy = Utils.StrToInt(countArr.Value[index++].getValueString()) == 1 ? true : false;
            ErlArray atkArr = (countArr.Value[index++] as ErlArray);
            // The attack data is wrapped in a one-element array before it is handed to the
            // callback.
            ErlArray atkArr1 = new ErlArray(1);
            atkArr1.Value[0] = atkArr;
            _model.FightAward = (countArr.Value[index++] as ErlArray);
            _model.FightHurt = Utils.StrToLong(countArr.Value[index++].getValueString());

            ErlArray otherArr = (countArr.Value[index++] as ErlArray);
            if (otherArr != null && otherArr.Value.Length > 0)
            {
                string state = otherArr.Value[0].getValueString();
                // An "npc" opponent gets a random name, the local player's level and a random icon
                // key from 1 to 5. Otherwise the entry is [tag, name, icon key, experience].
                if (state == "npc")
                {
                    _model.OtherPlayerName = GameUtils.GetRandomArenaMoreRoleName();
                    _model.OtherPlayerLv = UserInfoModel.inst.Lv;
                    int icon = Random.Range(1, 6);
                    _model.OtherPlayerIcon = GameUtils.GetUserIcon(icon.ToString());
                }
                else
                {
                    _model.OtherPlayerName = otherArr.Value[1].getValueString();
                    _model.OtherPlayerIcon = GameUtils.GetUserIcon(otherArr.Value[2].getValueString());
                    long exp = Utils.StrToLong(otherArr.Value[3].getValueString());
                    _model.OtherPlayerLv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                }
            }
            // With no attack data, the callback gets "occupy" when the city was taken and
            // "maincity" otherwise. With attack data, it gets the wrapped array.
            if (atkArr == null || atkArr.Value.Length == 0)
            {
                if (_model.IsOccupy)
                {
                    if (mFightCall != null)
                    {
                        mFightCall("occupy");
                    }
                }
                else
                {
                    if (mFightCall != null)
                    {
                        mFightCall("maincity");
                    }
                }
            }
            else
            {
                if (mFightCall != null)
                {
                    mFightCall(atkArr1);
                }
            }
        }
        else if (_type is ErlString)
        {
            string eresult = (_type as ErlString).getValueString();
            // A string reply is an error code shown as a tip; the callback is not run.
            ErroTips(eresult);
        }
    }

    private void ParseRelifeInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }

        ErlType _type = msg.getValue("msg");
        // Non-string payloads are ignored, with no callback or tip.
        if (_type is ErlString)
        {
            string _strType = (_type as ErlString).getValueString();
            switch (_strType)
            {
                case "ok":
                    if (mRelifeTeamCall != null)
                    {
                        mRelifeTeamCall();
                    }
                    break;
                default:
                    ErroTips(_strType);
                    break;
            }
        }
    }

    private void ParseGetAwardInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }

        ErlType _type = msg.getValue("msg");
        if (!(_type is ErlString)) return;
        string _strType = (_type as ErlString).getValueString();
        switch (_strType)
        {
            case "ok":
                if (mGetAwardCall != null)
                {
                    mGetAwardCall();
                }
                break;
            default:
                ErroTips(_strType);
                break;
        }
    }

    private void ParseRevokeTeamInfo(ErlKVMessage msg)
    {
        if (!msg.Cmd.Equals("r_ok"))
        {
            return;
        }

        // Status handling matches award claiming: "ok" runs the callback, and any other string
        // shows a tip.
        ErlType _type = msg.getValue("msg");
        if (!(_type is ErlString)) return;
        string _strType = (_type as ErlString).getValueString();
        switch (_strType)
        {
            case "ok":
                if (mRevokeTeamCall != null)
                {
                    mRevokeTeamCall();
                }
                break;
            default:
                ErroTips(_strType);
                break;
        }
    }

    private void GetApplyState(ErlKVMessage msg)
    {
        // Sets the war phase from the message's second top-level value, an array tagged by its
        // first element: "not_enrollment", "matching", "notsetarray", "ok" or "showtime". A fresh
        // GfApplyData is built and always replaces applyData at the end, even for an unknown tag.
        if (msg.Value[1] is ErlArray)
        {
            GuildFightModel _model = GuildFightModel.inst;
            int _value;
            ErlArray levelArray = msg.Value[1] as ErlArray;
            GfApplyData data = new GfApplyData();
            string result = levelArray.Value[0].getValueString();
            if (result.Equals("not_enrollment"))
            {
                // state  1：报名时间 2：战斗时间 3：结算时间
                _value = Utils.StrToInt(levelArray.Value[1].getValueString());
                // The state stays apply for this whole branch; the server stage sets only
                // trueState. A stage outside 1 to 3 leaves trueState at its default.
                if (_value.Equals(1)) data.trueState = GFStateType.apply;
                else if (_value.Equals(2)) data.trueState = GFStateType.makeWar;
                else if (_value.Equals(3)) data.trueState = GFStateType.clearing;
                // After the stage, the layout is: begin time, end time, player guild position,
                // army level, optional level point.
                _value = Utils.StrToInt(levelArray.Value[2].getValueString());
                data.beginDataTime = Utils.UnixTimeToDateTime(_value);
                _value = Utils.StrToInt(levelArray.Value[3].getValueString());
                data.endDateTime = Utils.UnixTimeToDateTime(_value);
                _value = Utils.StrToInt(levelArray.Value[4].getValueString());
                data.nowPlayerJob = (SociatyPositionLevel)_value;
                _model.ArmyLevel = levelArray.Value[5].getValueString();
                if (levelArray.Value.Length > 6)
                    _model.ArmyLevelPoint = Utils.StrToInt(levelArray.Value[6].getValueString());
                data.state = GFStateType.apply;
                Log.l(string.Format("开始报名：{0} <<===========>> 结束报名:{1}", data.beginDataTime.ToString(), data.endDateTime.ToString()));
            }
            else if (result.Equals("matching"))
            {
                // The layout is: tag, match end time, an element not read here, army level,
                // optional level point.
                _value = Utils.StrToInt(levelArray.Value[1].getValueString());
                data.matchDateTime = Utils.UnixTimeToDateTime(_value).AddSeconds(mAddTime);
                //军团等级
                _model.ArmyLevel = levelArray.Value[3].getValueString();
                if (levelArray.Value.Length > 4)
                    _model.ArmyLevelPoint = Utils.StrToInt(levelArray.Value[4].getValueString());
                data.state = GFStateType.matching;
                Log.l(string.Format("匹配结束时间：{0}", data.matchDateTime.ToString()));
            }
            else if (result.Equals("notsetarray"))
            {
                // The layout is: tag, match start, result list, team lineups, army level, optional
                // level point, optional war end time.
                _value = Utils.StrToInt(levelArray.Value[1].getValueString());
                data.matchStartDateTime = Utils.UnixTimeToDateTime(_value).AddSeconds(mAddTime);
                _model.resultData.Clear();
                ErlArray  heroArr1 = levelArray.Value[2] as ErlArray;
                ErlArray heroArr;
                for (int index = 0; index < heroArr1.Value.Length; index++)
                {
                    heroArr = heroArr1.Value[index] as ErlArray;
                    GfResultData heroData = new GfResultData();
                    heroData.guildName = heroArr.Value[0].getValueString();
                    heroData.cityID = heroArr.Value[1].getValueString();
                    heroData.guildIcon = Utils.StrToInt(heroArr.Value[2].getValueString());
                    // Here the line-up type is the city id read as an integer, whereas the
                    // showtime branch uses the list position.
                    heroData.lineupType = (GFLineupType)Utils.StrToInt(heroData.cityID);
                    _model.resultData.Add(heroData);
                }
                // have no lineup or stand
                if (!_model.HaveEveryTeamHaveRole())
                {
                    // Server lineups are loaded only when some team lacks a role, so a complete
                    // local lineup is not overwritten.
                    _model.ClearBattleRoles();
                    ErlArray teamArr = levelArray.Value[3] as ErlArray;
                    if (teamArr != null && teamArr.Value.Length > 0)
                    {
                        for (int j = 0; j < teamArr.Value.Length; j++)
                        {
                            ErlArray teamSData = teamArr.Value[j] as ErlArray;
                            // Team numbers are 1-based on the server. For example, "2" becomes
                            // index 1 for GuardHeros and the battle list.
                            int temp = Utils.StrToInt(teamSData.Value[0].getValueString());
                            temp--;
                            List<string> NeedGuard = new List<string>();
                            List<string> GuardArray = new List<string>();
                            ErlArray teamSDataArr = teamSData.Value[1] as ErlArray;
                            teamSData = teamSDataArr.Value[0] as ErlArray;
                            for (int k = 0; k < teamSData.Value.Length; k++)
                            {
                                NeedGuard.Add(teamSData.Value[k].getValueString());
                            }
                            teamSData = teamSDataArr.Value[1] as ErlArray;
                            for (int k = 0; k < teamSData.Value.Length; k++)
                            {
                                GuardArray.Add(teamSData.Value[k].getValueString());
                            }
                            // Only the first guard id of each team is stored.
                            _model.GuardHeros[temp] = GuardArray[0];
                            _model.SaveToBattleList(temp, NeedGuard);
                        }
                    }
                }
                _model.ArmyLevel = levelArray.Value[4].getValueString();
                if (levelArray.Value.Length > 5)
                    _model.ArmyLevelPoint = Utils.StrToInt(levelArray.Value[5].getValueString());
                data.state = GFStateType.prepare;
                if (levelArray.Value.Length > 6)
                {
                    _value = Utils.StrToInt(levelArray.Value[6].getValueString());
                    data.warEndTime = Utils.UnixTimeToDateTime(_value).AddSeconds(mAddTime);
                }
                // warEndTime stays at its default when the reply has no seventh element.
                Log.l(string.Format("匹配到准备时间：{0}  战斗结束时间:{1}", data.matchStartDateTime.ToString(), data.warEndTime));
            }
            else if (result.Equals("ok"))
            {
                // The "ok" phase carries no times here. ParseArmyInfo has already set FightEndTime
                // from the same reply.
                data.state = GFStateType.makeWar;
                Log.l(string.Format("战斗关闭时间：{0}", Utils.UnixTimeToDateTime(GuildFightModel.inst.FightEndTime).ToString()));
            }
            else if (result.Equals("showtime"))
            {
                _model.resultData.Clear();
                ErlArray heroArr;
                ErlArray heroArr2 = levelArray.Value[2] as ErlArray;
                for (int index = 0; index < heroArr2.Value.Length; index++)
                {
                    heroArr = heroArr2.Value[index] as ErlArray;
                    GfResultData heroData = new GfResultData();
                    heroData.guildName = heroArr.Value[0].getValueString();
                    heroData.cityID = heroArr.Value[1].getValueString();
                    heroData.guildIcon = Utils.StrToInt(heroArr.Value[2].getValueString());
                    // Showtime entries add a score, and the line-up type is the entry's position.
                    // For example, the third entry gets (GFLineupType)2.
                    heroData.integral = Utils.StrToInt(heroArr.Value[3].getValueString());
                    heroData.lineupType = (GFLineupType)index;
                    _model.resultData.Add(heroData);
                }
                data.state = GFStateType.clearing;
                // The layout is: tag, next period start time, result list, army level, optional
                // level point.
                _value = Utils.StrToInt(levelArray.Value[1].getValueString());
                data.clearingDateTime = Utils.UnixTimeToDateTime(_value).AddSeconds(mAddTime);
                _model.ArmyLevel = levelArray.Value[3].getValueString();
                if (levelArray.Value.Length > 4)
                    _model.ArmyLevelPoint = Utils.StrToInt(levelArray.Value[4].getValueString());
                Log.l(string.Format("下期开始时间：{0}", data.clearingDateTime.ToString()));
            }
            // Replaces the model's applyData object with the one built above.
            _model.applyData = data;
        }
    }

    private void ApplyGetData(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // Success is signaled only by an integer payload.
            if (msg.getValue("msg") is ErlInt)
            {
                if (mOtherCall != null)
                {
                    mOtherCall();
                }
            }
        }
    }

    private void GetLineupInfo(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (msg.getValue("msg") is ErlArray)
            {
                ErlArray levelArray = msg.Value[1] as ErlArray;
                ErlArray TeamArray;
                // Battle roles are cleared before refilling. Team i of the reply fills
                // BattleRoles[i], taking the first field of each entry in that team's third
                // element.
                GuildFightModel.inst.ClearBattleRoles();
                for (int i = 0; i < levelArray.Value.Length; i++)
                {
                    TeamArray = levelArray.Value[i] as ErlArray;
                    TeamArray = TeamArray.Value[2] as ErlArray;
                    for (int j = 0; j < TeamArray.Value.Length; j++)
                    {
                        ErlArray arr = TeamArray.Value[j] as ErlArray;
                        GuildFightModel.inst.BattleRoles[i].Add(arr.Value[0].getValueString());
                    }
                }
            }
            // The callback runs on any "r_ok", even when the payload was not an array and roles
            // were left cleared.
            if (mOtherCall != null)
            {
                mOtherCall();
            }
        }
    }

    private void AddLineupInfo(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // Only the command is checked; the payload is not read.
            if (mOtherCall != null)
            {
                mOtherCall();
            }
        }
    }

    private void GetSysytemChatInfo(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            if (msg.getValue("msg") is ErlArray)
            {
                int _type;
                ErlArray levelArray = msg.Value[1] as ErlArray;
                GuildFightModel _model = GuildFightModel.inst;
                // Earlier battlefield reports are cleared, so the list matches the server log
                // exactly.
                _model.ClearChat(GFChatType.BattlefieldReport);
                ErlArray chatArr;
                for (int i = 0; i < levelArray.Value.Length; i++)
				{
					chatArr = levelArray.Value[i] as ErlArray;
					// Log entry types are: 0 as [type, guild, name, city id], 1 as [type, guild,
					// name, win text], and 2 as type only. Other types are skipped.
					_type = Utils.StrToInt(chatArr.Value [0].getValueString ());
					switch (_type) {
					case 0:
						GfChatData data = new GfChatData();
						data.chatType = GFChatType.BattlefieldReport;
						data.guild = chatArr.Value[1].getValueString();
						data.name = chatArr.Value[2].getValueString();
						data.cityID = chatArr.Value[3].getValueString();
						data.SetChatStr(_type);
						// Reports from the log are added with false, while pushed ones in
						// GetSysytemChatInfo2 use true.
						_model.AddChat(data, false);
						break;
					case 1:
						data = new GfChatData();
						data.chatType = GFChatType.BattlefieldReport;
						data.guild = chatArr.Value[1].getValueString();
						data.name = chatArr.Value[2].getValueString();
						data.winStr = chatArr.Value[3].getValueString();
						data.SetChatStr(_type);
						_model.AddChat(data, false);
						break;
					case 2:
						data = new GfChatData();
						data.chatType = GFChatType.BattlefieldReport;
						data.SetChatStr(_type);
						_model.AddChat(data, false);
						break;
					}
                }
                // The callback runs only when the payload is an array.
                if (mOtherCall != null)
                {
                    mOtherCall();
                }
            }
        }
    }

    private void GetSysytemChatInfo2(ErlKVMessage msg, Connect conn)
    {
        // Push handler: the payload is a list of [tag, data] pairs. Each pair is handled
        // independently, and reports are appended without clearing.
        if (msg.Cmd.Equals("army_fight"))
        {
            if (msg.getValue("msg") is ErlList)
            {
                int _type;
                ErlArray temp;
                GuildFightModel _model = GuildFightModel.inst;
                ErlList chalist = msg.Value[0] as ErlList;
                for (int i = 0; i < chalist.Value.Length; i++)
                {
                    temp = chalist.Value[i] as ErlArray;
                    if (temp.Value[0].getValueString().Equals("log"))
                    {
                        temp = temp.Value[1] as ErlArray;
                        _type = Utils.StrToInt(temp.Value[0].getValueString());
                        switch (_type)
                        {
                            case 0:
                                GfChatData data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = temp.Value[1].getValueString();
                                data.name = temp.Value[2].getValueString();
                                data.cityID = temp.Value[3].getValueString();
                                // Unlike the log request, a pushed occupation also dispatches
                                // GuildFightCityOccupy with the city id and guild, so listeners
                                // can update the map.
                                GlobalEvent.dispatch(eEventName.GuildFightCityOccupy, data.cityID, data.guild);
                                data.SetChatStr(_type);
                                _model.AddChat(data, true);
                                break;
                            case 1:
                                data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.guild = temp.Value[1].getValueString();
                                data.name = temp.Value[2].getValueString();
                                data.winStr = temp.Value[3].getValueString();
                                data.SetChatStr(_type);
                                _model.AddChat(data, true);
                                break;
                            case 2:
                                data = new GfChatData();
                                data.chatType = GFChatType.BattlefieldReport;
                                data.SetChatStr(_type);
                                _model.AddChat(data, true);
                                break;
                        }
                    }
                    else if (temp.Value[0].getValueString().Equals("delete_army"))
                    {
                        // An army removal raises both the guild-war and the guild dissolve events,
                        // while "array_kill" raises only the first.
                        GlobalEvent.dispatch(eEventName.GuildFightDeleteArmy);
                        GlobalEvent.dispatch(eEventName.GuildDissolveState);
                    }
                    else if (temp.Value[0].getValueString().Equals("array_kill"))
                    {
                        GlobalEvent.dispatch(eEventName.GuildFightDeleteArmy);
                    }
                }
            }
        }
    }

    private void SendChatMessage(ErlKVMessage msg)
    {
        // There is no command check; the reply text itself is the status.
        string resultStr = (msg.getValue("msg")).getValueString();
        if (resultStr == null) return;
        // The four digit codes and "offline" only log, then fall through to the callback. Every
        // other status returns before reaching it.
        if (resultStr.Equals("1"))
        {
            Log.l("chat_world_ok");
        }
        else if (resultStr.Equals("2"))
        {
            Log.l("chat_team_ok");
        }
        else if (resultStr.Equals("3"))
        {
            Log.l("chat_private_ok");
        }
        else if (resultStr.Equals("4"))
        {
            Log.l("chat_gf_morechat_ok");
        }
        else if (resultStr.Equals("offline"))
        {
            Log.l("对方不在线，您可以进行留言。");
        }
        else if (resultStr.Equals("shutup"))
        {
            // "shutup" disables further chat through ChatModel, and no callback follows.
            ChatModel.inst.CanChat = false;
            return;
        }
        else if (resultStr.Equals("operation_error"))
        {
            return;
        }
        else if (resultStr.Equals("size_limit"))
        {
            return;
        }
        else if (resultStr.Equals("info_error"))
        {
            return;
        }
        else if (resultStr.Equals("uid_error"))
        {
            Log.l("玩家id错误");
            return;
        }
        else
        {
            // An unrecognized status is shown to the player as tip text, unchanged.
            GlobalEvent.dispatch(eEventName.SmallTipsShow, resultStr , Vector3.zero);
            return;
        }
        if (mOtherCall != null)
        {
            mOtherCall();
        }
    }

    private void GetApplyArmys(ErlKVMessage msg)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // The list is cleared first, so it is empty if the reply carries no array. The
            // callback runs only when an array is present.
            GuildFightModel.inst.detailsList.Clear();
            if (msg.Value[1] is ErlArray)
            {
                ErlArray levelArray = msg.Value[1] as ErlArray;
                for (int i = 0; i < levelArray.Value.Length; i++)
                {
                    // Each entry is laid out as: guild id, name, experience (parsed as int),
                    // joined member count, honor level.
                    ErlArray arr = levelArray.Value[i] as ErlArray;
                    GfResultData data = new GfResultData();
                    data.GId = arr.Value[0].getValueString();
                    data.guildName = arr.Value[1].getValueString();
                    data.guildLv = SociatySystemModel.s_instance.ExpToLv(Config.getConfig<SociatyExpConfig>(), Utils.StrToInt(arr.Value[2].getValueString()));
                    data.joinNum = Utils.StrToInt(arr.Value[3].getValueString());
                    data.honorLv = Utils.StrToInt(arr.Value[4].getValueString());
                    GuildFightModel.inst.detailsList.Add(data);
                }
                if (mOtherCall != null)
                {
                    mOtherCall();
                }
            }
        }
    }

    private void GetGotoMain(ErlKVMessage _msg)
    {
        if (_msg.Cmd.Equals("r_ok"))
        {
            if (_msg.Value[1] is ErlArray)
            {
                ErlArray levelArray = _msg.Value[1] as ErlArray;
                ParseArmyInfo(levelArray);
                // After the snapshot parse, the phase is forced to makeWar on the existing
                // applyData object instead of being derived by GetApplyState.
                GuildFightModel.inst.applyData.state = GFStateType.makeWar;
                if (mOtherCall != null)
                {
                    mOtherCall();
                }
            }
        }
    }
    #endregion

    private void ErroTips(string key, bool isTip = true)
    {
        // Turns a server error code into a localized small tip. Passing isTip false suppresses it,
        // and codes not listed here show nothing.
        if (!isTip) return;
        switch (key)
        {
            case "not_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips3"));
                break;
            case "not_time":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips4"));
                break;
            // "not_enroll" and "not_enrollment" share the same tip text.
            case "not_enroll":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips5"));
                break;
            case "not_enrollment":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips5"));
                break;
            case "no_array":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips6"));
                break;
            case "arrayid_error":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips7"));
                break;
            case "not_kill":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips8"));
                break;
            case "error_times":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips9"));
                break;
            case "open_fun_condition":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips13"));
                break;
            case "yet_enrollment":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips14"));
                break;
            case "arrrar_error":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips15"));
                break;
            case "already_existing":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips16"));
                break;
            case "not_my_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips17"));
                break;
            case "not_cd":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips18"));
                break;
            case "in_presence":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips19"));
                break;
            case "array_in_presence":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips20"));
                break;
            case "is_kill":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips21"));
                break;
            case "not_init_city":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips22"));
                break;
            case "not_oneself_army":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips23"));
                break;
            case "already_award":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips24"));
                break;
            case "not_award":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips25"));
                break;
            case "not_point":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips26"));
                break;
            case "not_times":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips27"));
                break;
            case "not_fight_scope":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips28"));
                break;
            case "not_target":
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("GuildFight_tips37"));
                break;
        }
    }
}
