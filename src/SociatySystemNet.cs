/*
 * Sends guild requests to the game server and turns the replies into state on SociatySystemModel
 * and a few other models. Each request method records a SociatySystemType in m_type, sends an
 * ErlKVMessage through Access and stores one of three callback fields. The overridden Read then
 * switches on m_type to parse the reply's "msg" value, update the models and invoke that callback.
 * Because m_type and the callbacks are single fields, a second request sent before the first reply
 * arrives changes how that first reply is routed. OnRecieveGlobleMSG registers handlers for named
 * server messages that arrive outside this request cycle, and the last three Shaka methods give
 * Access a per-call reply handler instead.
 */
using System.Collections.Generic;

public class SociatySystemNet : GameNetBase {
    /// <summary>
    /// Routing tags that stay on the client: request methods store one in m_type and Read chooses
    /// its parsing branch by it. No value is ever added to an outgoing message.
    /// </summary>
    private enum SociatySystemType : int {
        SOCIATYSYSTEM_GET_INFO = 0,
        SOCIATYSYSTEM_QUIT = 1,
        SOCIATYSYSTEM_CANCEL_APPLY = 2,
        SOCIATYSYSTEM_OPERATE_APPLY = 3,
        SOCIATYSYSTEM_DONATE_SKILL = 4,
        SOCIATYSYSTEM_ADD_SKILL = 5,
        SOCIATYSYSTEM_CHANGE_LEADER = 6,
        SOCIATYSYSTEM_SET_SOMEONE_POSITION = 7,
        SOCIATYSYSTEM_RELEASE = 8,
        SOCIATYSYSTEM_CANCEL_RELEASE = 9,
        SOCIATYSYSTEM_CHANGE_RECRUITMENT_INFO = 10,
        SOCIATYSYSTEM_CHANGE_SOCIATY_NAME = 11,
        SOCIATYSYSTEM_CHANGE_SOCIATY_INFO = 12,
        SOCIATYSYSTEM_GET_APPLY_INFO = 13,
        SOCIATYSYSTEM_GET_RECRUITMENT_INFO = 14,
        SOCIATYSYSTEM_KICK_OUT = 15,
        SOCIATYSYSTEM_GET_ROLE_INFO = 16,
        SOCIATYSYSTEM_GET_OTHER_ROLE_INFO = 17,
        SOCIATYSYSTEM_GET_ARMY_SKILLS = 18,
        SOCIATYSYSTEM_GET_ARMY_RANK_INFO = 19,
        SOCIATYSYSTEM_WORLD_RECRUIT = 20,
        SOCIATYSYSTEM_GET_SHAKA_INFO = 21,
        SOCIATYSYSTEM_CHANGE_SHAKA_INFO = 22,
        SOCIATYSYSTEM_START_SHAKA_GAME = 23,
        SOCIATYSYSTEM_GET_SHAKA_AWARD = 24,
        SOCIATYSYSTEM_GET_SHAKA_BOXAWARD = 25,
        end = 26,
    }
    
    /// <summary>
    /// Callback for requests whose reply carries no data for the caller. Every plain-callback
    /// request overwrites it, so only the most recent request's callback is kept.
    /// </summary>
    private CallBack m_callBack;
    /// <summary>
    /// Callback that receives the raw reply array. Role info, other-role info, rank info and apply
    /// operations use it.
    /// </summary>
    private CallBack<ErlArray> m_callBackWithErlArray;
    /// <summary>
    /// Callback that receives a result string: usually the server's status word, or for the box
    /// award the text of an ErlInt.
    /// </summary>
    private CallBack<string> m_callBackString;
    /// <summary>
    /// Kind of the most recent request sent on the m_type path. Read uses it to interpret the next
    /// reply, so a reply is only parsed correctly if it answers this request.
    /// </summary>
    private SociatySystemNet.SociatySystemType m_type;
    // Methods
    public void OnRecieveGlobleMSG() {
        // Handlers are keyed by server message name and do not look at m_type, so they can fire
        // between a request and its reply without changing routing. On bequit the stored guild
        // name is cleared before SociatySystemBeQuit is dispatched, so listeners already see the
        // empty name.
        GlobalNet.addEvent("bequit", delegate (ErlKVMessage _msg, Connect _connect) {
            SociatySystemModel.s_instance.m_sociatyName = "";
            GlobalEvent.dispatch(eEventName.SociatySystemBeQuit);
        }
        , false);
        // Index 0 is a status string. For "0", the guild name is stored from index 1 and boss info
        // is refreshed. For "1", index 1 is used as a guild uid. Any other status is ignored.
        GlobalNet.addEvent("apply_operate", delegate (ErlKVMessage _msg, Connect _connect) {
            ErlArray arr = (_msg.getValue("msg") as ErlArray);
            if (arr.Value[0].getValueString().Equals("0")) {
                SociatySystemModel.s_instance.m_sociatyName = arr.Value[1].getValueString();
                ArmyBossController controller = Facade.getModule<ArmyBossController>();
                controller.GetBossInfo(null, true);
            }
            else {
                if (arr.Value[0].getValueString().Equals("1")) {
                    string uid = arr.Value[1].getValueString();
                    SociatyItemData data = null;
                    // For the "1" status, the uid is removed from HadApplySociatyDic and its
                    // SociatyItemDic entry's State is set back to 0, undoing the State 1 mark that
                    // ParseGetRoleInfo gives pending applications. The two dictionaries are
                    // checked independently, so a uid known to only one of them is still handled
                    // there.
                    if (JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(uid)) {
                        JoinSociatyModel.inst.HadApplySociatyDic.Remove(uid);
                    }
                    if (JoinSociatyModel.inst.SociatyItemDic.TryGetValue(uid, out data)) {
                        data.State = 0;
                    }
                }
            }
        }
        , false);
        // The message is [uid, position], and the Length > 1 guard ensures both slots exist. Only
        // a change for UserInfoModel.inst.Uid is applied: it writes MyMemberInfo.m_position and
        // raises SociatySystemPositionChanged. Changes for other members are ignored here.
        GlobalNet.addEvent("change_position", delegate (ErlKVMessage _msg, Connect _connect) {
            ErlArray arr = (_msg.getValue("msg") as ErlArray);
            if ((null != arr) && (arr.Value.Length > 1)) {
                string uid = arr.Value[0].getValueString();
                if (uid.Equals(UserInfoModel.inst.Uid)) {
                    SociatySystemModel.s_instance.MyMemberInfo.m_position = Utils.StrToInt(arr.Value[1].getValueString());
                    GlobalEvent.dispatch(eEventName.SociatySystemPositionChanged);
                }
            }
        }
        , false);
        // Replaces the whole discount table: SaleDic is cleared first, then each [string, int,
        // long] entry becomes a GdDiscountData. An empty array leaves the table empty, and the win
        // event is dispatched in both cases. A message that is not an array does nothing.
        GlobalNet.addEvent("cross_army_fight_privilege_award", delegate (ErlKVMessage _msg, Connect conn) {
            ErlArray msg = (_msg.getValue("msg") as ErlArray);
            if (null != msg) {
                GuildDefinitelyModel gdm = GuildDefinitelyModel.inst;
                gdm.SaleDic.Clear();
                // Logs how many discount entries arrived before they are added.
                Log.l("跨服军团战打折数据: " + msg.Value.Length);
                if (0 != msg.Value.Length) {
                    for (int i = 0; i < msg.Value.Length; ++i) {
                        ErlArray arr = (msg.Value[i] as ErlArray);
                        gdm.SaleDic.Add(new GdDiscountData(arr.Value[0].getValueString(), 
                                                arr.Value[1].getValueString().ToInt(), 
                                                arr.Value[2].getValueString().ToLong()));
                    }
                }
                GlobalEvent.dispatch(eEventName.SociatySystemGuildDefinitelyWin);
            }
        }
        , false);
        // World recruitment broadcasts are registered here as well. InitRecieveWorldRecruit is
        // reached only through this call, so this method sets up every push handler in the class.
        this.InitRecieveWorldRecruit();
    }
    /// <summary>
    /// Sends quit_army for the given uid. Read calls the callback only when the reply is the string
    /// "ok"; any other reply is dropped without notice. The callback is stored after Access
    /// returns, so Read uses whatever m_callBack holds when the reply is processed.
    /// </summary>
    public void OnQuit(string _sociatyUid, CallBack _callBack = null) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_QUIT;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/quit_army");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// Read passes the reply array to ParesSociatyInfo, which rebuilds the guild fields and member
    /// lists, and then calls the callback.
    /// </summary>
    public void OnGetSociatyInfo(CallBack _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_army_info");
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// Parses guild data obtained some other way, without sending a request and without changing
    /// m_type. ParesSociatyInfo never calls m_callBack, so the stored callback only runs if a later
    /// reply is routed as GET_INFO.
    /// </summary>
    public void OnGetSociatyInfo(ErlArray arr,CallBack _callback = null)
    {       
        this.m_callBack = _callback;
        this.ParesSociatyInfo(arr);
    }

    /// <summary>
    /// Read treats both "ok" and "not_find" as success, so the callback also runs when the server
    /// answers not_find. Any other reply ends Read without a callback.
    /// </summary>
    public void OnKickOutPlayer(string _uid, CallBack _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_KICK_OUT;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/bequit_army");
        _msg.addValue("target", new ErlString(_uid));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// ParseGetArmyRankInfo passes the reply array to the callback. If the server answers
    /// already_dissolve, it shows a tip instead and the callback is not called.
    /// </summary>
    public void OnGetArmyRankInfo(string _uid, CallBack<ErlArray> _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ARMY_RANK_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_army_rank_info");
        _msg.addValue("armyuid", new ErlString(_uid));
        this.Access(_msg);
        this.m_callBackWithErlArray = _callBack;
    }

    /// <summary>
    /// Read first writes the reply into the models through ParseGetRoleInfo, then passes the same
    /// array to the callback.
    /// </summary>
    public void OnGetRoleInfo(string _uid, CallBack<ErlArray> _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ROLE_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_role_army_info");
        _msg.addValue("target", new ErlString(_uid));
        this.Access(_msg);
        this.m_callBackWithErlArray = _callBack;
    }

    /// <summary>
    /// Runs ParseGetRoleInfo on data obtained some other way. The callback is only stored, not
    /// called, and m_type is left unchanged.
    /// </summary>
    public void OnGetRoleInfo(ErlArray arr,CallBack<ErlArray> _callBack = null)
    {
        this.m_callBackWithErlArray = _callBack;
        this.ParseGetRoleInfo(arr);
    }

    /// <summary>
    /// Uses the same endpoint and payload as OnGetRoleInfo. The GET_OTHER_ROLE_INFO route, however,
    /// only hands the array to the callback, so the result never overwrites m_sociatyID, the guild
    /// coin balance or the donation table.
    /// </summary>
    public void OnGetOtherRoleInfo(string _uid, CallBack<ErlArray> _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_OTHER_ROLE_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_role_army_info");
        _msg.addValue("target", new ErlString(_uid));
        this.Access(_msg);
        this.m_callBackWithErlArray = _callBack;
    }

    /// <summary>
    /// The callback runs only on "ok"; every other reply is dropped silently.
    /// </summary>
    public void OnChangeLeader(string _sociatyUid, string _roleUid, CallBack _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_LEADER;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/change_army_one");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        _msg.addValue("targetuid", new ErlString(_roleUid));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// position is sent as an ErlInt. Read reports "ok" or "not_find" to the string callback and
    /// ignores any other answer.
    /// </summary>
    public void OnSetSomeOnePosition(string _sociatyUid, string _roleUid, int _position, CallBack<string> _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_SET_SOMEONE_POSITION;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/change_someone_position");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        _msg.addValue("targetuid", new ErlString(_roleUid));
        _msg.addValue("position", new ErlInt(_position));
        this.Access(_msg);
        this.m_callBackString = _callBack;
    }

    /// <summary>
    /// Read routes the reply to ParseGetApplyInfo, which rebuilds m_sociatyApplyRoleDic before
    /// calling the callback.
    /// </summary>
    public void OnGetApplyInfo(string _sociatyUid, CallBack _callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_APPLY_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_apply_info");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        this.Access(_msg);
        this.m_callBack = _callback;
    }

    /// <summary>
    /// Sends icon, position names and declaration together under the keys style, position_name and
    /// describle. The callback runs only on "ok", and this class does not update the model from
    /// these arguments.
    /// </summary>
    public void OnChangeSociayInfo(string _sociatyUid, string _icon, string _positionName, string _declaration, CallBack _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_SOCIATY_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/modify_army_info");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        _msg.addValue("style", new ErlString(_icon));
        _msg.addValue("position_name", new ErlString(_positionName));
        _msg.addValue("describle", new ErlString(_declaration));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// Unlike most requests here, the raw result string goes to the callback whatever it is, so the
    /// caller decides how to handle failure codes.
    /// </summary>
    public void OnChangeSociayName(string _sociatyUid, string _sociatyName, CallBack<string> _callBack) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_SOCIATY_NAME;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/modify_army_name");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        _msg.addValue("name", new ErlString(_sociatyName));
        this.Access(_msg);
        this.m_callBackString = _callBack;
    }

    /// <summary>
    /// _type is sent as an ErlInt under "type". ParseOperateApplyInfo passes the reply array to the
    /// callback, or null if the reply is not an array.
    /// </summary>
    public void OnOperateApply(string _sociatyUid, string _rolesUid, int _type, CallBack<ErlArray> callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_OPERATE_APPLY;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/operate_apply");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        _msg.addValue("targetuid", new ErlString(_rolesUid));
        _msg.addValue("type", new ErlInt(_type));
        this.Access(_msg);
        this.m_callBackWithErlArray = callback;
    }

    /// <summary>
    /// Read routes the reply to ParseRecruitInfo, which stores the level limit and recruitment text
    /// and then calls back.
    /// </summary>
    public void OnGetRecuitInfo(string armyuid, CallBack callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_RECRUITMENT_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_advertising");
        _msg.addValue("armyuid", new ErlString(armyuid));
        this.Access(_msg);
        this.m_callBack = callback;
    }

    /// <summary>
    /// The callback runs only on an "ok" reply.
    /// </summary>
    public void OnRelease(string _sociatyUid, CallBack _callBack = null) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_RELEASE;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/release_army");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// The callback runs only on an "ok" reply, the same rule as OnRelease.
    /// </summary>
    public void OnCancelRelease(string _sociatyUid, CallBack _callBack = null) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CANCEL_RELEASE;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/cancel_release");
        _msg.addValue("armyuid", new ErlString(_sociatyUid));
        this.Access(_msg);
        this.m_callBack = _callBack;
    }

    /// <summary>
    /// The argument-to-key mapping is crossed: level is sent under "type" and _type under "state".
    /// The callback receives the server's result only when the reply is an ErlString.
    /// </summary>
    public void OnChangeRecuitmentInfo(string _armyuid, int _type, int level, string _advertising, CallBack<string> callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_RECRUITMENT_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/modify_army_advertising");
        _msg.addValue("armyuid", new ErlString(_armyuid));
        _msg.addValue("type", new ErlInt(level));
        _msg.addValue("state", new ErlInt(_type));
        _msg.addValue("advertising", new ErlString(_advertising));
        this.Access(_msg);
        this.m_callBackString = callback;
    }

    /// <summary>
    /// ParseGetArmySkills updates the effect table and then calls the callback.
    /// </summary>
    public void OnGetArmySkill(string _armyuid, CallBack callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ARMY_SKILLS;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/get_army_skills");
        _msg.addValue("armyuid", new ErlString(_armyuid));
        this.Access(_msg);
        this.m_callBack = callback;
    }

    /// <summary>
    /// Unlike the other ErlArray overloads, this one does call the callback, because
    /// ParseGetArmySkills ends by invoking m_callBack.
    /// </summary>
    public void OnGetArmySkill(ErlArray arr,CallBack callback = null)
    {
        this.m_callBack = callback;
        this.ParseGetArmySkills(arr);
    }

    /// <summary>
    /// ParseSetAddSkill passes the reply string to the callback; replies that are not strings are
    /// dropped.
    /// </summary>
    public void OnSetAddSkill(string _armyuid, int skillid, CallBack<string> callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_ADD_SKILL;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/set_add_skill");
        _msg.addValue("armyuid", new ErlString(_armyuid));
        _msg.addValue("skill", new ErlInt(skillid));
        this.Access(_msg);
        this.m_callBackString = callback;
    }

    /// <summary>
    /// Sends no payload. ParseWorldRecruit stores the new cooldown and calls back only for an r_ok
    /// reply of the form ["ok", cooldown].
    /// </summary>
    public void OnWorldRecruit(CallBack callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_WORLD_RECRUIT;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/release_advertises");
        this.Access(_msg);
        this.m_callBack = callback;
    }

    /// <summary>
    /// There are two reply forms. A plain "ok" string calls back with null. An r_ok array goes to
    /// ParseSociatyDonateAwards, which calls back with "ok" or "change_ok".
    /// </summary>
    public void OnDonateSkill(string _armyuid, int _id, int _type, string _sid, CallBack<string> callback) {
        this.m_type = SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_DONATE_SKILL;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/army/donate_skill");
        _msg.addValue("armyuid", new ErlString(_armyuid));
        _msg.addValue("skill", new ErlInt(_id));
        _msg.addValue("type", new ErlInt(_type));
        _msg.addValue("sid", new ErlString(_sid));
        this.Access(_msg);
        this.m_callBackString = callback;
    }

    /// <summary>
    /// Reads one member tuple by position: uid, name, exp, icon, contribution, last quit time as a
    /// long, and vip. m_position is not part of the tuple; ParesSociatyInfo fills it from the
    /// enclosing position group.
    /// </summary>
    private SociatySystemModel.MemberInfo ParaseMemberInfo(ErlArray _array) {
        SociatySystemModel.MemberInfo info = new SociatySystemModel.MemberInfo();
        info.m_uid = _array.Value[0].getValueString();
        info.m_name = _array.Value[1].getValueString();
        info.m_exp = Utils.StrToInt(_array.Value[2].getValueString());
        info.m_icon = _array.Value[3].getValueString();
        info.m_contribution = Utils.StrToInt(_array.Value[4].getValueString());
        info.m_lastQuitTime = Utils.StrToLong(_array.Value[5].getValueString());
        info.vip = Utils.StrToInt(_array.Value[6].getValueString());
        return info;
    }

    /// <summary>
    /// base.Read runs before routing. Each case reads the reply's "msg" value according to the
    /// request kind stored in m_type, not according to anything in the reply itself.
    /// </summary>
    public override void Read(ErlKVMessage _msg) {
        base.Read(_msg);
        switch (this.m_type) {
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_QUIT: {
                    // Only the exact string "ok" counts as success; any other value returns
                    // without a callback.
                    ErlType _type2 = _msg.getValue("msg");
                    if (!_type2.getValueString().Equals("ok")) {
                        return;
                    }
                    if (null != this.m_callBack) {
                        this.m_callBack();
                        return;
                    }
                    return;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_INFO: {
                    // The cast yields null for a reply that is not an array; ParesSociatyInfo
                    // reads slot 0 of whatever it receives.
                    ErlArray _array7 = _msg.getValue("msg") as ErlArray;
                    this.ParesSociatyInfo(_array7);
                    if (null != this.m_callBack) {
                        this.m_callBack();
                        return;
                    }
                    return;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_KICK_OUT: {
                    if (_msg.getValue("msg").getValueString().Equals("ok") || _msg.getValue("msg").getValueString().Equals("not_find")) {
                        if (null != this.m_callBack) {
                            this.m_callBack();
                            return;
                        }
                        return;
                    } else {
                        break;
                    }
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ROLE_INFO: {
                    // The models are updated before the callback runs, so the callback already
                    // sees the new guild id, coins and donation counts.
                    ErlArray _array6 = _msg.getValue("msg") as ErlArray;
                    this.ParseGetRoleInfo(_array6);
                    if (null != this.m_callBackWithErlArray) {
                        this.m_callBackWithErlArray(_array6);
                        return;
                    }
                    return;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_OTHER_ROLE_INFO: {
                    // This route deliberately skips ParseGetRoleInfo, so the models stay as they
                    // were.
                    ErlArray _array5 = _msg.getValue("msg") as ErlArray;
                    if (null != this.m_callBackWithErlArray) {
                        this.m_callBackWithErlArray(_array5);
                        return;
                    }
                    return;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_LEADER: {
                    // Success is "ok" only; any other answer returns silently.
                    if (_msg.getValue("msg").getValueString().Equals("ok")) {
                        if (null != this.m_callBack) {
                            this.m_callBack();
                            return;
                        }
                        return;
                    } else {
                        return;
                    }
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_SET_SOMEONE_POSITION: {
                    if (_msg.getValue("msg").getValueString().Equals("ok")) {
                        // After "ok" this branch falls through to the trailing break, which also
                        // ends Read, so it finishes the same way as the explicit returns.
                        if (null != this.m_callBackString) {
                            this.m_callBackString("ok");
                        }
                    } else {
                        if (_msg.getValue("msg").getValueString().Equals("not_find")) {
                            if (null != this.m_callBackString) {
                                this.m_callBackString("not_find");
                                return;
                            }
                            return;
                        } else {
                            return;
                        }
                    }
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_SOCIATY_INFO: {
                    if (_msg.getValue("msg").getValueString().Equals("ok")) {
                        if (null != this.m_callBack) {
                            this.m_callBack();
                            return;
                        }
                        return;
                    } else {
                        return;
                    }
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_SOCIATY_NAME: {
                    // The string is forwarded unchanged, including error codes.
                    string _resultMsg = _msg.getValue("msg").getValueString();
                    if (null != this.m_callBackString) {
                        this.m_callBackString(_resultMsg);
                        return;
                    }
                    return;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_APPLY_INFO: {
                    this.ParseGetApplyInfo(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_OPERATE_APPLY: {
                    this.ParseOperateApplyInfo(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_RECRUITMENT_INFO: {
                    this.ParseRecruitInfo(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_RELEASE: {
                    if (_msg.getValue("msg").getValueString().Equals("ok")) {
                        if (null != this.m_callBack) {
                            this.m_callBack();
                            return;
                        }
                        return;
                    } else {
                        return;
                    }
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CANCEL_RELEASE: {
                    if (_msg.getValue("msg").getValueString().Equals("ok")) {
                        if (null != this.m_callBack) {
                            this.m_callBack();
                            return;
                        }
                        return;
                    } else {
                        return;
                    }
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_RECRUITMENT_INFO: {
                    this.ParseChangeRecruiInfo(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ARMY_SKILLS: {
                    // The cast yields null for a reply that is not an array; ParseGetArmySkills
                    // then skips the update but still calls back.
                    ErlArray _array4 = _msg.getValue("msg") as ErlArray;
                    this.ParseGetArmySkills(_array4);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_DONATE_SKILL: {
                    ErlType msg = _msg.getValue("msg");
                    // A bare "ok" string calls back with null rather than "ok", so callers cannot
                    // tell it apart by value from other null-argument calls.
                    if (msg is ErlString) {
                        if (msg.getValueString().Equals("ok")) {
                            if (null != this.m_callBackString) {
                                this.m_callBackString(null);
                            }
                        }
                    }                        
                    // Only arrays that arrive with an r_ok command are parsed into donation
                    // awards.
                    if(_msg.Cmd=="r_ok" && msg is ErlArray)
                    {
                        this.ParseSociatyDonateAwards(msg as ErlArray);
                    }
                    break;
                }

            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_ADD_SKILL: {
                    this.ParseSetAddSkill(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_ARMY_RANK_INFO: {
                    this.ParseGetArmyRankInfo(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_WORLD_RECRUIT: {
                    this.ParseWorldRecruit(_msg);
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_CHANGE_SHAKA_INFO: {
                    ErlType tmp = _msg.getValue("msg");
                    // Known string codes (rmb_not_enough, no_army, alreay_max) each show a
                    // localized tip, and no callback runs. Unknown strings are ignored.
                    if (tmp is ErlString) {
                        if ((tmp as ErlString).getValueString() == "rmb_not_enough") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow,Lang.get("RMBNotEnough"));
                        } else if (tmp.getValueString().Equals("no_army")) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noArmy"));
                        } else if (tmp.getValueString().Equals("alreay_max")) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Shaka_ChangedMax"));
                        }
                    } else if (tmp is ErlArray) {
                        // An array reply is [changetype, beads]. For free_change and kejin_change
                        // the returned bead list replaces CurrentDeads, and a kejin_change also
                        // adds one to CurrentRMBChangedTimes. HadChangedTimes rises for any array
                        // reply before the callback runs; for example, 2 becomes 3.
                        ErlArray arr = tmp as ErlArray;
                        string changetype = arr.Value[0].getValueString();
                        if (changetype == "free_change") {
                            ErlArray deads = arr.Value[1] as ErlArray;
                            if (deads != null) {
                                SociatySystemModel.s_instance.CurrentDeads.Clear();
                                for (int i = 0; i < deads.Value.Length; ++i) {
                                    SociatySystemModel.s_instance.CurrentDeads.Add(StringKit.toInt(deads.Value[i].getValueString()));
                                }
                            }
                        } else if (changetype == "kejin_change") {
                            ErlArray deads = arr.Value[1] as ErlArray;
                            if (deads != null) {
                                SociatySystemModel.s_instance.CurrentDeads.Clear();
                                for (int i = 0; i < deads.Value.Length; ++i) {
                                    SociatySystemModel.s_instance.CurrentDeads.Add(StringKit.toInt(deads.Value[i].getValueString()));
                                }
                            }
                            SociatySystemModel.s_instance.CurrentRMBChangedTimes++;
                        }
                        SociatySystemModel.s_instance.HadChangedTimes++;
                        if (m_callBack != null) m_callBack();
                    }

                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_AWARD: {
                    ErlType get_award_msg = _msg.getValue("msg");
                    // The callback runs only for "ok"; no_army shows a tip, and any other value is
                    // ignored.
                    if (get_award_msg.getValueString() == "ok") {
                        if (m_callBack != null) m_callBack();
                    } else if (get_award_msg.getValueString().Equals("no_army")) {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noArmy"));
                    }
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_BOXAWARD: {
                    ErlType awardmsg = _msg.getValue("msg");
                    // Each known error string maps to its own tip, and index_error uses the
                    // generic input_error text. An ErlInt reply is the success case, and its text
                    // form goes to the string callback.
                    if (awardmsg is ErlString) {
                        if ((awardmsg as ErlString).getValueString() == "error_no_east_wind") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noEastWind"));
                        } else if ((awardmsg as ErlString).getValueString() == "already_award") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_alreadyAward"));
                        } else if ((awardmsg as ErlString).getValueString() == "times_not_enough") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_timesNotEnough"));
                        } else if ((awardmsg as ErlString).getValueString() == "index_error") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("input_error"));
                        } else if ((awardmsg as ErlString).getValueString() == "no_army") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noArmy"));
                        }
                    } else if (awardmsg is ErlInt) {
                        ErlInt eint = awardmsg as ErlInt;
                        if (m_callBackString != null) m_callBackString(eint.getValueString());
                    }
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_INFO: {
                    // A successful reply has eight fixed slots: max joins, joins used, max
                    // changes, changes used, paid changes used, claimed box sids, current beads
                    // and all bead groups.
                    ErlType get_info_msg = _msg.getValue("msg");
                    if (get_info_msg is ErlArray) {
                        ErlArray infos = get_info_msg as ErlArray;
                        SociatySystemModel.s_instance.MaxJoinTimes = StringKit.toInt(infos.Value[0].getValueString());
                        SociatySystemModel.s_instance.HadJoinedTimes = StringKit.toInt(infos.Value[1].getValueString());
                        SociatySystemModel.s_instance.MaxChangeTimes = StringKit.toInt(infos.Value[2].getValueString());
                        SociatySystemModel.s_instance.HadChangedTimes = StringKit.toInt(infos.Value[3].getValueString());
                        SociatySystemModel.s_instance.CurrentRMBChangedTimes = StringKit.toInt(infos.Value[4].getValueString());
                        // Each list is cleared and refilled only when its slot holds an array, so
                        // a missing list keeps its previous contents.
                        ErlArray boxlist = infos.Value[5] as ErlArray;
                        ErlArray currentbeads = infos.Value[6] as ErlArray;
                        ErlArray alldeads = infos.Value[7] as ErlArray;
                        if (currentbeads != null) {
                            SociatySystemModel.s_instance.CurrentDeads.Clear();
                            for (int i = 0; i < currentbeads.Value.Length; ++i) {
                                SociatySystemModel.s_instance.CurrentDeads.Add(StringKit.toInt(currentbeads.Value[i].getValueString()));
                            }
                        }
                        if (boxlist != null) {
                            SociatySystemModel.s_instance.GettedBoxAwardSid.Clear();
                            for (int i = 0; i < boxlist.Value.Length; ++i) {
                                SociatySystemModel.s_instance.GettedBoxAwardSid.Add(boxlist.Value[i].getValueString());
                            }
                        }
                        // Each group is [key, paid change count, [beads]], and both dictionaries
                        // are keyed by the group key. ChangeDeads later rebuilds that key from an
                        // int with ToString. Dictionary.Add throws on a repeated key, so keys must
                        // be unique within one reply.
                        if (alldeads != null) {
                            SociatySystemModel.s_instance.AllDeads.Clear();
                            SociatySystemModel.s_instance.AllDeadsRMBChange.Clear();
                            for (int i = 0; i < alldeads.Value.Length; ++i) {
                                ErlArray deadpart = alldeads.Value[i] as ErlArray;
                                ErlArray sdeads = deadpart.Value[2] as ErlArray;
                                List<int> deads = new List<int>();
                                for (int j = 0; j < sdeads.Value.Length; ++j) {
                                    deads.Add(StringKit.toInt(sdeads.Value[j].getValueString()));
                                }
                                SociatySystemModel.s_instance.AllDeads.Add(deadpart.Value[0].getValueString(), deads);
                                SociatySystemModel.s_instance.AllDeadsRMBChange.Add(deadpart.Value[0].getValueString(), deadpart.Value[1].getValueString().ToInt());
                            }
                        }
                    } else if (get_info_msg is ErlString) {
                        if (get_info_msg.getValueString().Equals("no_army")) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noArmy"));
                        }
                    }
                    // The callback is copied and the field cleared before the call. If the
                    // callback starts another request that stores a new callback, that new one is
                    // not wiped afterwards. The callback runs here even after a no_army reply.
                    CallBack call_back = m_callBack;
                    m_callBack = null;
                    if (call_back != null) call_back();
                    break;
                }
            case SociatySystemNet.SociatySystemType.SOCIATYSYSTEM_START_SHAKA_GAME: {
                    ErlType start_shaka_msg = _msg.getValue("msg");
                    // less_times and no_army only show tips. An array reply is the bead list that
                    // replaces CurrentDeads, and only that case calls back.
                    if (start_shaka_msg is ErlString) {
                        if ((start_shaka_msg as ErlString).getValueString() == "less_times") {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("juntuan_noMoreTimes"));
                        } else if (start_shaka_msg.getValueString().Equals("no_army")) {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_noArmy"));
                        }
                    } else if (start_shaka_msg is ErlArray) {
                        ErlArray alldeads = start_shaka_msg as ErlArray;
                        SociatySystemModel.s_instance.CurrentDeads.Clear();
                        for (int i = 0; i < alldeads.Value.Length; ++i) {
                            SociatySystemModel.s_instance.CurrentDeads.Add(StringKit.toInt(alldeads.Value[i].getValueString()));
                        }
                        if (m_callBack != null) m_callBack();
                    }
                    break;
                }
            default: {
                    ErlString _reason = _msg.getValue("msg") as ErlString;
                    GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo {
                        title = "NetError",
                        content = _reason.getValueString(),
                        btns = "Ok",
                        callback = null
                    });
                    break;
                }

        }
    }

    /// <summary>
    /// Reads fixed slots: 0 guild id, 1 guild coin balance, 2 total contribution, 4 pending
    /// application ids, 7 donation counts and 9 notice messages. Slots 3, 5, 6 and 8 are not read
    /// here.
    /// </summary>
    private void ParseGetRoleInfo(ErlArray erlarr) {
        SociatySystemModel.s_instance.m_sociatyID = erlarr.Value[0].getValueString();
        UserInfoModel.inst.SetMoneyByType(Def.GoodsResType.coinSociaty, Utils.StrToInt(erlarr.Value[1].getValueString()));
        SociatySystemModel.s_instance.m_AllContribution = Utils.StrToInt(erlarr.Value[2].getValueString());
        // Pending applications are only added here, never removed. An id already present keeps its
        // existing entry, and ids the server no longer lists stay until an apply_operate push
        // removes them.
        ErlArray arr1 = erlarr.Value[4] as ErlArray;
        if (null != arr1) {
            int len = arr1.Value.Length;
            for (int k = 0; k < len; k++) {
                SociatyItemData data1 = new SociatyItemData();
                data1.ID = (arr1.Value[k]).getValueString();
                data1.State = 1;
                if (!JoinSociatyModel.inst.HadApplySociatyDic.ContainsKey(data1.ID))
                    JoinSociatyModel.inst.HadApplySociatyDic.Add(data1.ID, data1);
            }
        }

        // Each notice is [type, name]. Type "0" stores m_whoKickYouOut, and type "1" stores
        // m_whoGetChief and also writes an error-level log naming that player. Other types are
        // skipped.
        ErlArray msgLists = erlarr.Value[9] as ErlArray;
        int msgcount = msgLists.Value.Length;
        for (int j = 0; j < msgcount; j++) {
            ErlArray sublist = msgLists.Value[j] as ErlArray;
            string msgType = sublist.Value[0].getValueString();
            if (msgType.Equals("0")) {
                SociatySystemModel.s_instance.m_whoKickYouOut = sublist.Value[1].getValueString();
            } else if (msgType.Equals("1")) {
                SociatySystemModel.s_instance.m_whoGetChief = sublist.Value[1].getValueString();
                UnityEngine.Debug.LogError(SociatySystemModel.s_instance.m_whoGetChief + " 抢了你的团长职位");
            }

        }

        // The donation table is cleared and rebuilt with last-wins semantics. For example, entries
        // ["a",3] then ["a",5] leave a=5.
        ErlArray donateLists = erlarr.Value[7] as ErlArray;
        int count = donateLists.Value.Length;
        SociatySystemModel.s_instance.SociatyTechDonateDic.Clear();
        for (int i = 0; i < count; i++) {
            ErlArray donateItem = donateLists.Value[i] as ErlArray;
            string _effetDataTypeKey = donateItem.Value[0].getValueString();
            int _donateCount = Utils.StrToInt(donateItem.Value[1].getValueString());
            if (!SociatySystemModel.s_instance.SociatyTechDonateDic.ContainsKey(_effetDataTypeKey)) {
                SociatySystemModel.s_instance.SociatyTechDonateDic.Add(_effetDataTypeKey, _donateCount);
            } else {
                SociatySystemModel.s_instance.SociatyTechDonateDic[_effetDataTypeKey] = _donateCount;
            }
        }
    }

    /// <summary>
    /// Slot 0 selects the shape. "1" carries the full guild record in slot 1, "2" carries a short
    /// record with only an id and a remaining time, and any other value leaves the model untouched.
    /// </summary>
    private void ParesSociatyInfo(ErlArray _array) {
        if (_array.Value[0].getValueString().Equals("1")) {
            ErlArray _sociatyInfo = _array.Value[1] as ErlArray;
            SociatySystemModel.s_instance.m_sociatyID = _sociatyInfo.Value[0].getValueString();
            SociatySystemModel.s_instance.m_sociatyName = _sociatyInfo.Value[1].getValueString();
            SociatySystemModel.s_instance.m_sociatyIcon = _sociatyInfo.Value[2].getValueString();
            SociatySystemModel.s_instance.m_exp = Utils.StrToInt(_sociatyInfo.Value[3].getValueString());
            SociatySystemModel.s_instance.m_sociatyDeclaration = _sociatyInfo.Value[4].getValueString();
            SociatySystemModel.s_instance.m_sociatyState = Utils.StrToInt(_sociatyInfo.Value[5].getValueString());
            SociatySystemModel.s_instance.m_allPersonCount = Utils.StrToInt(_sociatyInfo.Value[6].getValueString());
            // Position names arrive as one comma-separated string, and both the raw string and the
            // split array are kept. For example, "A,B,C" gives three names in split order.
            string _positionNameStream = _sociatyInfo.Value[7].getValueString();
            SociatySystemModel.s_instance.m_positionNameStream = _positionNameStream;
            SociatySystemModel.s_instance.m_positionName = _positionNameStream.Split(new char[]
			{
				','
			});
            // The red-point value is reset to 0 on every full refresh.
            SociatySystemModel.s_instance.IsHaveRedPoint = 0;
            int _memberCount = 0;
            // The rank values "-1" and "10000000" are replaced by the localized ScriptLang_736
            // text instead of being shown as a number; any other rank string is stored as it is.
            string _sociatyRank = _sociatyInfo.Value[8].getValueString();
            if (_sociatyRank.Equals("-1") || _sociatyRank == "10000000") {
                SociatySystemModel.s_instance.m_sociatyRank = Lang.get("ScriptLang_736");
            } else {
                SociatySystemModel.s_instance.m_sociatyRank = _sociatyInfo.Value[8].getValueString();
            }
            SociatySystemModel.s_instance.m_sociatySkill = Utils.StrToInt(_sociatyInfo.Value[9].getValueString());
            // MyMemberInfo is cleared, and all five level lists plus the full list are emptied
            // before refilling, so members from an older reply never survive. If the current user
            // is not in the reply, MyMemberInfo stays null.
            SociatySystemModel.s_instance.MyMemberInfo = null;
            SociatySystemModel.s_instance.m_MemberList.Clear();
            SociatySystemModel.s_instance.m_MemberOfLevel1_List.Clear();
            SociatySystemModel.s_instance.m_MemberOfLevel2_List.Clear();
            SociatySystemModel.s_instance.m_MemberOfLevel3_List.Clear();
            SociatySystemModel.s_instance.m_MemberOfLevel4_List.Clear();
            SociatySystemModel.s_instance.m_MemberOfLevel5_List.Clear();
            // Slot 10 groups members by position: each entry is [positionId, [member tuples]], and
            // every member in a group gets that positionId. For example, ["2", [m1, m2]] gives m1
            // and m2 position 2, and each is passed to OnAddPosition and appended to m_MemberList.
            ErlArray _memberInfoList = _sociatyInfo.Value[10] as ErlArray;
            _memberCount = _memberInfoList.Value.Length;
            for (int i = 0; i < _memberCount; i++) {
                ErlArray _singleInfo = _memberInfoList.Value[i] as ErlArray;
                ErlArray _info = _singleInfo.Value[1] as ErlArray;
                int len = _info.Value.Length;
                for (int j = 0; j < len; j++) {
                    SociatySystemModel.MemberInfo _memberInfo = this.ParaseMemberInfo(_info.Value[j] as ErlArray);
                    int id = Utils.StrToInt(_singleInfo.Value[0].getValueString());
                    _memberInfo.m_position = id;
                    SociatySystemModel.s_instance.OnAddPosition(_memberInfo);
                    if (_memberInfo.m_uid.Equals(UserInfoModel.inst.Uid)) {
                        SociatySystemModel.s_instance.MyMemberInfo = _memberInfo;
                    }
                    SociatySystemModel.s_instance.m_MemberList.Add(_memberInfo);
                }
            }
            // Slot 11 holds the rename count, and slot 12 is a flag for pending applications.
            SociatySystemModel.s_instance.m_sociatyChangeNameCount = Utils.StrToInt(_sociatyInfo.Value[11].getValueString());
            int _flag = Utils.StrToInt(_sociatyInfo.Value[12].getValueString());
            // A positive flag inserts a placeholder entry keyed "1" when the apply dictionary is
            // empty, so its Count is above zero. The next ParseGetApplyInfo clears that
            // placeholder.
            if (_flag > 0) {
                if (SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Count == 0) {
                    SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Add("1", new SociatyApplyRoleData());
                }
            }
            // Slot 13 is optional; when it is absent, mWorldRecruitCDTime keeps its previous
            // value.
            if (_sociatyInfo.Value.Length > 13) {
                long cdl = Utils.StrToLong(_sociatyInfo.Value[13].getValueString());
                SociatySystemModel.s_instance.mWorldRecruitCDTime = cdl;
            }
        } else if (_array.Value[0].getValueString().Equals("2")) {
            // The short record has no member list. MyMemberInfo therefore becomes a fresh object
            // holding only the Chief position, and m_sociatyState is forced to 1.
            SociatySystemModel.s_instance.MyMemberInfo = new SociatySystemModel.MemberInfo();
            SociatySystemModel.s_instance.MyMemberInfo.m_position = SociatyPositionLevel.Chief.GetHashCode();
            SociatySystemModel.s_instance.m_sociatyState = 1;
            ErlArray _sociatyInfo2 = _array.Value[1] as ErlArray;
            SociatySystemModel.s_instance.m_sociatyID = _sociatyInfo2.Value[0].getValueString();
            // The remaining time gets 10 added and is capped at 86400. For example, 100 becomes
            // 110, and 86395 becomes 86400.
            int _remainTime = Utils.StrToInt(_sociatyInfo2.Value[1].getValueString());
            int tempRemainTime = _remainTime + 10;
            _remainTime = ((tempRemainTime > 86400) ? 86400 : tempRemainTime);
            SociatySystemModel.s_instance.m_realseRemaintime = _remainTime;
        }
    }

    /// <summary>
    /// Rebuilds the application list from scratch. Each entry is [uid, name, exp, icon, time, vip];
    /// entries that are not arrays are skipped.
    /// </summary>
    private void ParseGetApplyInfo(ErlKVMessage msg) {
        ErlArray erlarray = msg.getValue("msg") as ErlArray;
        // The dictionary is cleared even when the reply is not an array, which leaves it empty
        // before the callback runs.
        SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Clear();
        if (null != erlarray) {
            int count = erlarray.Value.Length;
            for (int i = 0; i < count; i++) {
                ErlArray erl1 = erlarray.Value[i] as ErlArray;
                if (null == erl1)
                    continue;
                SociatyApplyRoleData rd = new SociatyApplyRoleData();
                rd.UID = erl1.Value[0].getValueString();
                rd.Name = erl1.Value[1].getValueString();
                rd.Exp = Utils.StrToInt(erl1.Value[2].getValueString());
                rd.Icon = Utils.StrToInt(erl1.Value[3].getValueString());
                rd.Time = Utils.StrToLong(erl1.Value[4].getValueString());
                rd.vip = Utils.StrToInt(erl1.Value[5].getValueString());
                // Level is not sent by the server; it is derived from exp through the UserConfig
                // table.
                rd.Lv = GameUtils.expToLv(GameConfig.getConfig("UserConfig"), rd.Exp);
                // A repeated UID keeps its first entry.
                if (!SociatySystemModel.s_instance.m_sociatyApplyRoleDic.ContainsKey(rd.UID)) {
                    SociatySystemModel.s_instance.m_sociatyApplyRoleDic.Add(rd.UID, rd);
                }
            }
        }
        if (null != this.m_callBack) this.m_callBack();
    }

    private void ParseOperateApplyInfo(ErlKVMessage msg) {
        // The cast yields null for a reply that is not an array, and the callback receives that
        // null.
        ErlArray danger = msg.getValue("msg") as ErlArray;
        if (null != this.m_callBackWithErlArray) this.m_callBackWithErlArray(danger);
    }

    /// <summary>
    /// A reply array is [level limit, recruitment text]. The callback runs whether or not the reply
    /// was an array.
    /// </summary>
    private void ParseRecruitInfo(ErlKVMessage msg) {
        ErlArray erlarray = msg.getValue("msg") as ErlArray;
        if (null != erlarray) {
            SociatySystemModel.s_instance.m_sociatyLimitLevel = Utils.StrToInt(erlarray.Value[0].getValueString());
            SociatySystemModel.s_instance.m_sociatyRecruitment = erlarray.Value[1].getValueString();
        }
        if (null != this.m_callBack) this.m_callBack();
    }

    private void ParseChangeRecruiInfo(ErlKVMessage msg) {
        // Only string replies reach the callback; any other reply type produces no notification.
        ErlString _echangeRecruiInfo = msg.getValue("msg") as ErlString;
        if (null != _echangeRecruiInfo) {
            if (null != this.m_callBackString) this.m_callBackString(_echangeRecruiInfo.getValueString());
        }
    }

    /// <summary>
    /// Each entry is [effect key, exp]. The level is recomputed from exp through GetTechLv, and the
    /// effect is marked open.
    /// </summary>
    private void ParseGetArmySkills(ErlArray erlarr) {
        if (null != erlarr) {
            int len = erlarr.Value.Length;
            // InitEffectData seeds the table on first use so incoming keys have entries to update.
            // Keys that are not in the table are skipped.
            if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.Count == 0)
                SociatySystemModel.s_instance.InitEffectData();
            for (int i = 0; i < len; i++) {
                ErlArray ea = erlarr.Value[i] as ErlArray;
                string effectKey = ea.Value[0].getValueString();
                int exp = Utils.StrToInt(ea.Value[1].getValueString());
                if (SociatySystemModel.s_instance.m_sociatyEffecDataDic.ContainsKey(effectKey)) {
                    SociatyEffectData sed = SociatySystemModel.s_instance.m_sociatyEffecDataDic[effectKey];
                    sed.exp = exp;
                    sed.isOpen = true;
                    sed.lv = SociatySystemModel.s_instance.GetTechLv(effectKey, exp);
                    // The updated entry is written back, which keeps the change even if
                    // SociatyEffectData is a value type.
                    SociatySystemModel.s_instance.m_sociatyEffecDataDic[effectKey] = sed;
                }
            }

        }
        // The callback runs even for a null array, so callers are notified after a failed fetch
        // too.
        if (null != this.m_callBack) this.m_callBack();
    }

    private void ParseSetAddSkill(ErlKVMessage msg) {
        // Like ParseChangeRecruiInfo, only string replies are forwarded.
        ErlString _eSetApplyInfo = msg.getValue("msg") as ErlString;
        if (null != _eSetApplyInfo) {
            if (null != this.m_callBackString) {
                this.m_callBackString(_eSetApplyInfo.getValueString());
            }
        }
    }

    private void ParseGetArmyRankInfo(ErlKVMessage msg) {
        ErlArray _eGetRankInfo = msg.getValue("msg") as ErlArray;
        // A reply that is not an array may be the string already_dissolve, which shows the
        // Army_tips14 tip. In every non-array case the callback is skipped.
        if (null == _eGetRankInfo) {
            ErlString _alReadyDissolve = (msg.getValue("msg") as ErlString);
            if (null != _alReadyDissolve && _alReadyDissolve.getValueString().Equals("already_dissolve")) {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Army_tips14"));
            }
            return;
        }
        if (null != this.m_callBackWithErlArray) this.m_callBackWithErlArray(_eGetRankInfo);
    }

    /// <summary>
    /// The layout is [state, awards, optional skill value]. Only "ok" and "change_ok" continue, and
    /// "change_ok" also stores slot 2 as m_sociatySkill. Any other state returns before the award
    /// list is touched or the callback runs.
    /// </summary>
    private void ParseSociatyDonateAwards(ErlArray erlarr)
    {
        if(erlarr.Value.Length<1)return;
        
        string state = erlarr.Value[0].getValueString();
        if (state == "ok")
        {

        }
        else if (state == "change_ok")
        {
            SociatySystemModel.s_instance.m_sociatySkill = Utils.StrToInt(erlarr.Value[2].getValueString());
        }
        else
        {
            return;
        }
        // The award list is cleared even when slot 1 is not an array, leaving it empty. Otherwise
        // each item is turned into an AwardData.
        ErlArray arr = erlarr.Value[1] as ErlArray;
        SociatySystemModel.s_instance.SociatyDonateAwards.Clear();
        if (null != arr)
        {
            for(int i=0;i<arr.Value.Length;i++)
            {
                ErlArray item = arr.Value[i] as ErlArray;
                AwardData data = new AwardData(item);
                SociatySystemModel.s_instance.SociatyDonateAwards.Add(data);
            }
        }
        // The callback receives the state word, "ok" or "change_ok".
        if(m_callBackString!=null)m_callBackString(state);
    }



    /// <summary>
    /// The callback field is cleared for a null message, a reply command other than r_ok, or a
    /// reply that is not an array, so a stale callback cannot fire on a later reply.
    /// </summary>
    private void ParseWorldRecruit(ErlKVMessage msg) {
        if (null == msg) {
            this.m_callBack = null;
            return;
        }
        if (msg.Cmd != "r_ok") {
            this.m_callBack = null;
            return;
        }
        ErlType _data = msg.getValue("msg");
        if (_data is ErlArray) {
            ErlArray _arr = _data as ErlArray;
            string _status = _arr.Value[0].getValueString();
            // Only status "ok" stores the cooldown from slot 1 and calls back. An array with any
            // other status neither calls nor clears the callback.
            if (_status == "ok") {
                SociatySystemModel.s_instance.mWorldRecruitCDTime = Utils.StrToLong(_arr.Value[1].getValueString());                
                if (this.m_callBack != null) this.m_callBack();
            }
        } else this.m_callBack = null;
    }

    private void InitRecieveWorldRecruit () {
        // A broadcast is [uid, style, nickname, level, unix time, text, vip, guild uid, guild
        // name], and it becomes a world chat entry.
        GlobalNet.addEvent("army_release_advertises", (_msg, _connect) => {
            ErlArray arr = (_msg.getValue("msg") as ErlArray);
            if ((null != arr) && arr.Value.Length > 1) {
                ChatBaseData worlddata = new ChatBaseData();
                worlddata.user.Uid = arr.Value[0].getValueString();
                worlddata.user.Style = arr.Value[1].getValueString();
                worlddata.user.Nickname = arr.Value[2].getValueString();
                worlddata.user.Lv = Utils.StrToInt(arr.Value[3].getValueString());
                // Slot 4 is a Unix time. It is kept both as the raw long in time and as formatted
                // text in sendTime.
                worlddata.sendTime = Utils.FormatDateTime(Utils.UnixTimeToDateTime(Utils.StrToLong(arr.Value[4].getValueString())));
                worlddata.time = Utils.StrToLong(arr.Value[4].getValueString());
                worlddata.chatContent = arr.Value[5].getValueString();
                worlddata.user.vip = Utils.StrToInt(arr.Value[6].getValueString());
                worlddata.user.ArmyUid = arr.Value[7].getValueString();
                worlddata.user.ArmyName = arr.Value[8].getValueString();
                // The entry is announced only when AddUserToList returns false. ReceiverMsg is
                // raised only for messages from other users.
                if (!ChatModel.inst.ChatWorld.AddUserToList(worlddata)) {
                    if (!worlddata.user.Uid.Equals(UserInfoModel.inst.Uid))
                        ChatModel.inst.ReceiverMsg = true;
                    GlobalEvent.dispatch(eEventName.ChatWorldRec, worlddata);
                }
            }
        }
        , false);
    }

    // Shaka Methods Start
    public void GetShakaInfo(CallBack callback) {
        // The GET_SHAKA_INFO branch of Read fills the counters and bead lists, then always calls
        // and clears the callback, even after a no_army reply.
        m_type = SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/play");
        Access(_msg);
        m_callBack = callback;
    }

    public void StartShakaGame(CallBack callback) {
        // On success Read replaces CurrentDeads with the returned beads and calls back; less_times
        // and no_army only show tips.
        m_type = SociatySystemType.SOCIATYSYSTEM_START_SHAKA_GAME;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/create_beads");
        Access(_msg);
        m_callBack = callback;
    }

    public void GetShakaBoxAward(string id, CallBack<string> callBack) {
        // The callback receives the ErlInt result's text on success. Each known error string shows
        // its own tip instead.
        m_type = SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_BOXAWARD;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/award_box");
        _msg.addValue("sid", new ErlString(id));
        Access(_msg);
        m_callBackString = callBack;
    }

    public void ChangeShakaInfo(CallBack callback) {
        // Read updates CurrentDeads and the change counters before calling back; error strings
        // only show tips.
        m_type = SociatySystemType.SOCIATYSYSTEM_CHANGE_SHAKA_INFO;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/change");
        Access(_msg);
        m_callBack = callback;
    }

    public void GetShakaAward(CallBack callback) {
        // The callback runs only for "ok".
        m_type = SociatySystemType.SOCIATYSYSTEM_GET_SHAKA_AWARD;
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/award");
        Access(_msg);
        m_callBack = callback;
    }

    // Brief: Start A beads Contest
    public void StartAllGame(CallBack callback) {
        // This method and the two after it pass a reply handler to Access and do not set m_type or
        // the callback fields. Replies whose command is not r_ok are ignored entirely.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/create_all_beads");
        Access(_msg, (kvmsg) => {
            if (kvmsg.Cmd == "r_ok") {
                ErlType tmp = kvmsg.getValue("msg");
                if (tmp.getValueString().Equals("less_times")) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughCount"));
                } else if (tmp.getValueString().Equals("have_breads_error")) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ShakaEpiphany_Tips10"));
                } else {
                    SociatySystemModel.s_instance.AllDeads.Clear();
                    SociatySystemModel.s_instance.AllDeadsRMBChange.Clear();
                    ErlArray alldeads = tmp as ErlArray;
                    for (int i = 0; i < alldeads.Value.Length; ++i) {
                        ErlArray deadpart = alldeads.Value[i] as ErlArray;
                        List<int> deads = new List<int>();
                        ErlArray sdeads = deadpart.Value[2] as ErlArray;
                        for (int j = 0; j < sdeads.Value.Length; ++j) {
                            deads.Add(StringKit.toInt(sdeads.Value[j].getValueString()));
                        }
                        SociatySystemModel.s_instance.AllDeads.Add(deadpart.Value[0].getValueString(), deads);
                        SociatySystemModel.s_instance.AllDeadsRMBChange.Add(deadpart.Value[0].getValueString(), deadpart.Value[1].getValueString().ToInt());
                    }
                    if (callback != null) {
                        callback();
                    }
                }
            }
        });

    }

    // Brief: change deads
    public void ChangeDeads(int id, CallBack<List<int>> callback) {
        // index is the group number, and its text form is the dictionary key; for example, id 3
        // updates AllDeads["3"].
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/change2");
        _msg.addValue("index", new ErlInt(id));
        Access(_msg, (kvmsg) => {
            if (kvmsg.Cmd == "r_ok") {
                ErlType tmp = kvmsg.getValue("msg");
                if (tmp.getValueString().Equals("alreay_max")) {
                    // 替换次数已达上限，不能再替换
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ShakaEpiphany_Tips5"));
                } else {
                    // Any reply other than alreay_max is read as [result, beads]. The callback
                    // receives the new bead list instead of reading it from the model.
                    ErlArray arr = tmp as ErlArray;
                    string changeResult = arr.Value[0].getValueString();
                    List<int> deads = new List<int>();
                    if (changeResult == "free_change") {
                        ErlArray after = arr.Value[1] as ErlArray;
                        if (after != null) {
                            for (int i = 0; i < after.Value.Length; ++i) {
                                deads.Add(StringKit.toInt(after.Value[i].getValueString()));
                            }
                        }
                    } else if (changeResult == "kejin_change") {
                        ErlArray after = arr.Value[1] as ErlArray;
                        if (after != null) {
                            for (int i = 0; i < after.Value.Length; ++i) {
                                deads.Add(StringKit.toInt(after.Value[i].getValueString()));
                            }
                        }
                        // The increment needs the key to exist already, which GET_SHAKA_INFO or
                        // StartAllGame provide; otherwise the indexer throws KeyNotFoundException.
                        SociatySystemModel.s_instance.AllDeadsRMBChange[id.ToString()]++;
                    }
                    // The indexer assignment adds or replaces, so storing the new list works even
                    // for a new key. HadChangedTimes counts every accepted change, free or paid.
                    SociatySystemModel.s_instance.AllDeads[id.ToString()] = deads;

                    SociatySystemModel.s_instance.HadChangedTimes++;
                    if (callback != null) {
                        callback (deads);
                    }
                }
            }
        });
    }

    // Brief: Get All Deads Award
    public void GetAllDeadsAward(CallBack callback) {
        // Three error codes map to tips. Any other r_ok reply counts as success and calls the
        // callback without reading any data.
        ErlKVMessage _msg = new ErlKVMessage("/sgame/shaka_insight_port/all_award");
        Access(_msg, (kvmsg) => {
            if (kvmsg.Cmd == "r_ok") {
                ErlType tmp = kvmsg.getValue("msg");
                if (tmp.getValueString().Equals("error_no_shaka_insight")) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ShakaEpiphany_Tips11"));
                } else if (tmp.getValueString().Equals("have_one_beads")) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ShakaEpiphany_Tips10"));
                } else if (tmp.getValueString().Equals("error_no_beads")) {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("Limitorce_sgame_tips4"));
                } else {
                    if (callback != null) {
                        callback();
                    }
                }
            }
        });
    }
    // Shaka Methods End
}
