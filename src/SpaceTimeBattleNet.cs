/*
 * Client-side network layer for a timed cross-server tournament. Each public request method stores
 * its caller's callback in a field, builds an ErlKVMessage for a path under
 * /sgame/cross_time_fight_port/, and passes it to Access together with a private parser. Each
 * parser reads the reply's "msg" value. A string is either "ok" or a key shown as a small tip
 * through Lang.get("SpaceTimeBattle_" + key). An array is unpacked by fixed positions into the
 * shared SpaceTimeBattleModel.Inst singleton, after which the stored callback fires. Each callback
 * lives in a single field, so a second request of the same kind sent before the reply replaces the
 * first callback, and QuizBet and GetAwards share the same field.
 */
using System.Collections.Generic;
using System.Text;

public class SpaceTimeBattleNet : GameNetBase
{
    //界面数据请求CallBack
    CallBack mGetSpaceTBInfo;

    //报名的CallBack
    CallBack mSignUpBack;

    //点击查看录像的CallBack
    CallBack<ErlKVMessage> mGetVideoBack;

    //领取奖励的CallBack
    CallBack<object> caller;

    //竞猜押注的CallBack
    CallBack<object> call;

    //刷新比赛的CallBack
    CallBack RefreshMatchDataCall;

    //换阵的CallBack
    CallBack ChangeArrayBack;

    //挑战胜利者的CallBack
    CallBack<ErlArray> ChallengBack;

    //查看日志阵容的CallBack
    CallBack<List<LogArray>> LogArrayBack;

    /// <summary>
    /// Every instance built registers its own UpdateType handler for the server's "cross_time_msg"
    /// push, which is the only place in this class that hooks into GlobalNet.
    /// </summary>
    public SpaceTimeBattleNet()
    {
        GlobalNet.addEvent("cross_time_msg", UpdateType);
    }

    /// <summary>
    /// 获取界面数据请求
    /// </summary>
    public void OnGetSpaceTBInfo(CallBack call = null)
    {
        // The callback may be null; ParseSpaceTBInfo checks for null before calling it and skips
        // it entirely on the early-return paths, so callers cannot rely on being called back when
        // the system is closed.
        mGetSpaceTBInfo = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_info");
        Access(msg, ParseSpaceTBInfo);
    }

    /// <summary>
    /// 报名，开始选择阵容
    /// </summary>
    public void SignUp(CallBack call)
    {
        // The callback is invoked by ParseSignUp only when the server answers exactly "ok"; any
        // other reply only shows a tip.
        mSignUpBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/enrollment");
        SpaceTimeBattleModel stbm = SpaceTimeBattleModel.Inst;
        StringBuilder sb = new StringBuilder();
        // Every team index from 0 to MaxTeamCount-1 gets a ";" even when the model has no entry
        // for it, so the server sees one segment per team slot. For example, with MaxTeamCount 3,
        // team 0 = [a,b], no team 1 and team 2 = [c], the builder holds "a,b;;c;".
        for (int i = 0; i < stbm.MaxTeamCount; i++)
        {
            if (stbm.AllTeamLocalData.ContainsKey(i))
            {
                int count = stbm.AllTeamLocalData[i].Count;
                for (int x = 0; x < count; x++)
                {
                    sb.Append(stbm.AllTeamLocalData[i][x]);
                    // The comma goes only between hero entries, so a team of one hero is sent as
                    // that hero alone, with no trailing comma.
                    if (x < count - 1)
                    {
                        sb.Append(",");
                    }
                }
            }
            sb.Append(";");
        }
        // Drops the ";" that follows the last team, turning "a,b;;c;" into "a,b;;c".
        string str = sb.ToString().Substring(0, sb.Length - 1);
        // Enrollment sends the literal "0" for the guard array, whereas ChangeTheArray and
        // ChallengWinner send the model's guard string.
        msg.addValue("altarguardarray", new ErlString("0"));
        msg.addValue("array", new ErlString(str));
        Access(msg, ParseSignUp);
    }
    /// <summary>
    /// 领取奖励
    /// </summary>
		public void SedHappleCmd(CallBack<object> award)
    {
        // GetHappleDialData calls this callback only when the reply is an array under command
        // "r_ok", and always passes true, so failures reach the player only as tips.
        caller = award;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_award");
        Access(msg, GetHappleDialData);

    }
    /// <summary>
    /// 竞猜信息
    /// </summary>
		public void GetQuizMessage(int day)
    {
        // No callback is stored here; GetQuizedData reacts to a string reply by showing it as a
        // tip.
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_bet");
        msg.addValue("day", new ErlInt(day));
        Access(msg, GetQuizedData);
    }
    /// <summary>
    /// 竞猜押注
    /// </summary>
		public void QuizBet(string uid, CallBack<object> isBetOk)
    {
        // This field is shared with GetAwards, so whichever of the two methods was called last
        // decides which callback the next "ok" reply reaches.
        call = isBetOk;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/set_bet");
        msg.addValue("uid", new ErlString(uid));
        Access(msg, QuizBetFun);
    }
    /// <summary>
    /// 竞猜领取奖励
    /// </summary>
    public void GetAwards(int day, CallBack<object> isBackok)
    {
        // This overwrites the same field that QuizBet uses; QuizBetFun and GetQuizAwards both call
        // it with true.
        call = isBackok;

        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_bet_award");
        msg.addValue("day", new ErlInt(day));
        Access(msg, GetQuizAwards);
    }
    /// <summary>
    /// 点击查看录像
    /// </summary>
    /// <param name="logId"></param>
    /// <param name="call"></param>
    public void GetVideo(int logId, CallBack<ErlKVMessage> call)
    {
        // ParseGetVideo passes the callback the nested message decoded from the reply's byte
        // array, not the reply itself.
        mGetVideoBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_video");
        msg.addValue("id", new ErlInt(logId));
        Access(msg, ParseGetVideo);
    }
    /// <summary>
    /// 刷新比赛数据
    /// </summary>
    /// <param name="day"></param>
    /// <param name="round"></param>
    /// <param name="call"></param>
    public void RefreshMatchData(int day, int round, CallBack call)
    {
        // CountFight is cleared before the request so that SetMatchData can set it again only if
        // one of the new matches falls within its 300 window. Because OutFlag is also false here,
        // the OutTime assignment in SetMatchData runs only if something sets OutFlag to true
        // before the reply is parsed.
        SpaceTimeBattleModel.Inst.OutFlag = false;
        SpaceTimeBattleModel.Inst.CountFight = false;
        RefreshMatchDataCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_log");
        msg.addValue("day", new ErlInt(day));
        // The round travels under the key "red"; all three refresh variants and GetLogArray use
        // that key for it.
        msg.addValue("red", new ErlInt(round));
        Access(msg, ParseRefreshMatchData);
    }
    /// <summary>
    /// 刷新比赛数据(第二个重载，排名赛专用)
    /// </summary>
    public void RefreshMatchData2(int round, int state, CallBack call)
    {
        // This variant routes the reply to PraseRefreshFieldData and then SetFieldData. That path
        // refills DayMatchDataList but leaves CurrentRound, NextMatchTime and the config
        // thresholds unchanged.
        SpaceTimeBattleModel.Inst.OutFlag = false;
        SpaceTimeBattleModel.Inst.CountFight = false;
        RefreshMatchDataCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_log");

        msg.addValue("red", new ErlInt(round));
        // A state of 0 means no "state" key is sent at all.
        if (state != 0)
            msg.addValue("state", new ErlInt(state));
        Access(msg, PraseRefreshFieldData);
    }
    /// <summary>
    /// 刷新比赛数据(第三个重载，不传日期)
    /// </summary>
    public void RefreshMatchData3(int round, CallBack call)
    {
        // Same flow as RefreshMatchData but without a "day" key; the reply goes through
        // SetMatchData and so also updates round and next match time.
        SpaceTimeBattleModel.Inst.OutFlag = false;
        SpaceTimeBattleModel.Inst.CountFight = false;
        RefreshMatchDataCall = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_log");
        msg.addValue("red", new ErlInt(round));
        Access(msg, ParseRefreshMatchData);
    }
    /// <summary>
    /// 换阵
    /// </summary>
    public void ChangeTheArray(CallBack call)
    {
        // Sends the model's current local lineup. Only after an "ok" reply does ParseSetTheArray
        // copy the local team and guard data over the network copies, so a failed change leaves
        // the network copies as they were.
        ChangeArrayBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/set_array");

        string teamdata = SpaceTimeBattleModel.Inst.GetTeamListString();
        string altarGuardData = SpaceTimeBattleModel.Inst.GetGuardListString();
        msg.addValue("altarguardarray", new ErlString(altarGuardData));
        msg.addValue("array", new ErlString(teamdata));
        Access(msg, ParseSetTheArray);
    }
    /// <summary>
    /// 挑战胜利者
    /// </summary>
    public void ChallengWinner(string uid, CallBack<ErlArray> call)
    {
        // Sends the same team and guard strings as ChangeTheArray, plus the target uid.
        // ParseChalleng hands the callback the first element of the array reply.
        ChallengBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/fight_test");

        string teamdata = SpaceTimeBattleModel.Inst.GetTeamListString();
        string altarGuardData = SpaceTimeBattleModel.Inst.GetGuardListString();

        msg.addValue("uid", new ErlString(uid));
        msg.addValue("altarguardarray", new ErlString(altarGuardData));
        msg.addValue("array", new ErlString(teamdata));
        Access(msg, ParseChalleng);
    }
    /// <summary>
    /// 查看日志阵容
    /// </summary>
    public void GetLogArray(string uid, int red, int state, CallBack<List<LogArray>> call)
    {
        // The reply is turned into one LogArray per player by ParseLogArray. As in
        // RefreshMatchData2, a state of 0 leaves the "state" key out.
        LogArrayBack = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/cross_time_fight_port/get_log_array");
        msg.addValue("uid", new ErlString(uid));
        msg.addValue("red", new ErlInt(red));
        if (state != 0)
            msg.addValue("state", new ErlInt(state));
        Access(msg, ParseLogArray);
    }

    /// <summary>
    /// 解析换阵的数据
    /// </summary>
    void ParseSetTheArray(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        string strMsg = msg.getValue("msg").getValueString();
        if (strMsg == "ok")
        {
            // The Dictionary copy constructor makes new dictionaries but keeps the same
            // List<string> instances, so later in-place edits to a local team list also show in
            // the network copy.
            SpaceTimeBattleModel.Inst.AllTeamNetData = new Dictionary<int, List<string>>(SpaceTimeBattleModel.Inst.AllTeamLocalData);
            SpaceTimeBattleModel.Inst.TeamGuardNetData = new Dictionary<int, List<string>>(SpaceTimeBattleModel.Inst.TeamGuardLocalData);
            if (null != ChangeArrayBack)
            {
                ChangeArrayBack();
            }
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
    }

    /// <summary>
    /// 解析界面数据
    /// </summary>
    void ParseSpaceTBInfo(ErlKVMessage msg)
    {
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        // The model is reset before anything is parsed, so on the early returns below the model
        // stays cleared, apart from CurrentType being set to NotOpen for a string reply.
        STBM.Clear();
        ErlType erlType = msg.getValue("msg");
        // A string reply means the system is not open. The method returns before mGetSpaceTBInfo,
        // so the stored callback is not invoked in this case.
        if (erlType is ErlString)//系统未开启
        {
            STBM.CurrentType = eSpaceTimeBattleType.NotOpen;
            return;
        }
        ErlArray erlArray = msg.getValue("msg") as ErlArray;
        // A reply that is neither a string nor an array also returns without invoking the
        // callback.
        if (erlArray == null)
        {
            return;
        }
        // Element 0 is a phase tag. In every branch here, elements 1 to 3 hold the type as an int,
        // the start time and the end time; the helpers called below read those same positions.
        switch (erlArray.Value[0].getValueString())
        {
            case "not_enrollment"://未报名
                ParseSignUpInfo(erlArray);
                break;
            case "not_enrollment_not_add"://未报名，已过报名时间
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp;
                // The type arrives as a string, is converted to an int and is then cast to the
                // enum without a range check.
                STBM.CurrentType = (eSpaceTimeBattleType)erlArray.Value[1].getValueString().ToInt();
                STBM.StartingTime = erlArray.Value[2].getValueString().ToLong();
                STBM.EndTime = erlArray.Value[3].getValueString().ToLong();
                break;
            case "ready_begin"://报名阶段已报名，比赛开始前
                ParseReadyInfo(erlArray);
                break;
            case "ready_end_rise"://上一届晋级榜
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow;
                ParseReadyOverInfo(erlArray);
                break;
            case "ready_end_not_rise"://本届已报名，还未比赛，查看被淘汰的数据
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow;
                ParseReadyOverInfo(erlArray);
                break;
            case "out_begin":
            case "final_begin"://已报名，比赛中
                ParseReadOutOrFinal(erlArray);
                break;
            case "over_show":
                ParseFinalShow(erlArray);
                break;
            // An unknown tag changes nothing beyond the Clear above, but the callback below still
            // fires.
            default:
                break;
        }
        if (null != mGetSpaceTBInfo) mGetSpaceTBInfo();
    }

    /// <summary>
    /// 解析战前阶段 晋级/淘汰 数据
    /// </summary>
    void ParseReadyOverInfo(ErlArray msgArr)
    {
        // Layout: [tag, type, start, end, [[uid, playerInfo], ...]]. PromotionList is cleared and
        // refilled in server order.
        SpaceTimeBattleModel.Inst.CurrentType = (eSpaceTimeBattleType)msgArr.Value[1].getValueString().ToInt();
        SpaceTimeBattleModel.Inst.StartingTime = msgArr.Value[2].getValueString().ToLong();
        SpaceTimeBattleModel.Inst.EndTime = msgArr.Value[3].getValueString().ToLong();
        ErlArray lastPromotionList = msgArr.Value[4] as ErlArray;
        SpaceTimeBattleModel.Inst.PromotionList.Clear();
        for (int i = 0; i < lastPromotionList.Value.Length; i++)
        {
            ErlArray playerData = lastPromotionList.Value[i] as ErlArray;
            string uid = playerData.Value[0].getValueString();
            ErlArray erl = playerData.Value[1] as ErlArray;
            MatchPlayerData matchpData = new MatchPlayerData(uid, erl);
            SpaceTimeBattleModel.Inst.PromotionList.Add(matchpData);
        }
    }

    /// <summary>
    /// 解析战前阶段已报名数据
    /// </summary>
    void ParseReadyInfo(ErlArray msgArr)
    {
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        // A running index walks the layout [tag, type, start, end, matchInfo, lastTime, time,
        // teams]. Moving a field means changing every read after it.
        int i = 1;
        STBM.CurrentType = (eSpaceTimeBattleType)msgArr.Value[i++].getValueString().ToInt();
        // Only the SignUp type maps to Prepare; every other type seen in a ready_begin reply is
        // treated as InTheGame.
        if (STBM.CurrentType == eSpaceTimeBattleType.SignUp)
            STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.Prepare;
        else
            STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.InTheGame;
        STBM.StartingTime = msgArr.Value[i++].getValueString().ToLong();
        STBM.EndTime = msgArr.Value[i++].getValueString().ToLong();
        ErlArray matchinfo = msgArr.Value[i++] as ErlArray;
        // CurrentType is assigned above, before this call, because SetMatchData chooses its config
        // thresholds from CurrentType. A non-array matchInfo skips the call and leaves the match
        // list untouched.
        if (matchinfo != null)
        {
            SetMatchData(matchinfo);
        }
        STBM.LastTime = msgArr.Value[i++].getValueString().ToLong();
        STBM.time = msgArr.Value[i++].getValueString();
        ErlArray alltDatas = msgArr.Value[i] as ErlArray;
        if (alltDatas != null)
        {
            // The network team data is cleared only when the teams element is an array; otherwise
            // the data left by Clear is kept.
            STBM.AllTeamNetData.Clear();
            for (int j = 0; j < alltDatas.Value.Length; j++)
            {
                ErlArray listData = alltDatas.Value[j] as ErlArray;
                if (listData != null && listData.Value.Length != 0)
                {
                    // The server numbers teams from 1 and the model's keys start at 0, so an entry
                    // tagged "1" is stored under key 0. Two entries with the same number make
                    // Dictionary.Add throw.
                    int teamIndex = ((listData.Value[0].getValueString()).ToInt()) - 1;//列表下标
                    STBM.AllTeamNetData.Add(teamIndex, new List<string>());
                    ErlArray itemData = listData.Value[1] as ErlArray;
                    for (int k = 0; k < itemData.Value.Length; k++)
                    {
                        STBM.AllTeamNetData[teamIndex].Add(itemData.Value[k].getValueString());
                    }
                    ErlArray altarGuardArray = listData.Value[2] as ErlArray;//防守祭坛
                }
            }
        }

    }

    /// <summary>
    /// 解析打败 or 决赛阶段
    /// </summary>
    void ParseReadOutOrFinal(ErlArray msgArr)
    {
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        STBM.CurrentType = (eSpaceTimeBattleType)msgArr.Value[1].getValueString().ToInt();
        // PreliminaryOver starts out as Prepare, but the status switch below assigns
        // CurrentMatchState again for every known tag, so this value survives only under an
        // unknown tag.
        if (STBM.CurrentType == eSpaceTimeBattleType.PreliminaryOver)
            STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.Prepare;
        STBM.StartingTime = msgArr.Value[2].getValueString().ToLong();
        STBM.EndTime = msgArr.Value[3].getValueString().ToLong();
        STBM.AllTeamNetData.Clear();
        STBM.TeamGuardNetData.Clear();

        // Element 4 is a pair [teams, guards]. Teams are keyed by their position in the array, and
        // each guard slot becomes a one-element list keyed by its position.
        ErlArray FightTeamsanc = msgArr.Value[4] as ErlArray;//战斗前阵容列表
        if (FightTeamsanc != null && FightTeamsanc.Value.Length != 0)
        {
            ErlArray allTeams = FightTeamsanc.Value[0] as ErlArray;
            ErlArray allTeamsGuard = FightTeamsanc.Value[1] as ErlArray;
            for (int i = 0; i < allTeams.Value.Length; i++)
            {
                ErlArray itemData = allTeams.Value[i] as ErlArray;
                STBM.AllTeamNetData.Add(i, new List<string>());
                for (int j = 0; j < itemData.Value.Length; j++)
                {
                    STBM.AllTeamNetData[i].Add(itemData.Value[j].getValueString());
                }
            }
            for (int j = 0; j < allTeamsGuard.Value.Length; j++)
            {
                STBM.TeamGuardNetData.Add(j, new List<string>());
                STBM.TeamGuardNetData[j].Add(allTeamsGuard.Value[j].getValueString());
            }
        }

        // Element 5 is this player's status, tagged in its element 0; the elements that follow
        // depend on the tag.
        ErlArray promotionAndPlaying = msgArr.Value[5] as ErlArray;
        switch (promotionAndPlaying.Value[0].getValueString())
        {
            case "not_target":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.EliminationShow;
                break;
            // next_target layout: [tag, nextMatchTime, round].
            case "next_target":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.Prepare;
                STBM.NextMatchTime = promotionAndPlaying.Value[1].getValueString().ToLong();//下一场比赛的时间
                STBM.CurrentRound = promotionAndPlaying.Value[2].getValueString().ToInt();
                break;
            // target layout: [tag, opponentUid, opponentInfo, startTime, fifthValue, round].
            case "target":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.InTheGame;
                string uid = promotionAndPlaying.Value[1].getValueString();
                long fightStartTime = promotionAndPlaying.Value[3].getValueString().ToLong();//比赛的开始时间（下一场比赛） 如果协议为target 此值是当前比赛的时间 比赛结束后就有下一场比赛时间了
                int fightEndTime = promotionAndPlaying.Value[4].getValueString().ToInt();//比赛的结束时间（下一场比赛） 
                STBM.CurrentRound = promotionAndPlaying.Value[5].getValueString().ToInt();
                // An opponent uid of "0" means there is no opponent this round: the state becomes
                // TurnEmpty and CurrentTarget is cleared.
                if (uid != "0")
                {
                    MatchPlayerData matchpData = new MatchPlayerData(uid, promotionAndPlaying.Value[2] as ErlArray);
                    STBM.CurrentTarget = new MatchTarget() { playerData = matchpData, FightStartTime = fightStartTime, FightEndTime = fightEndTime };
                }
                else
                {
                    STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.TurnEmpty;
                    STBM.CurrentTarget = null;
                }
                // This runs for both branches of the uid check. It adds the start time and the
                // fifth value, so a start of 1000 and a value of 600 give a NextMatchTime of 1600.
                STBM.NextMatchTime = fightStartTime + fightEndTime; ;//下一场比赛的时间
                break;
            case "fight_end":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver;
                ErlArray promotionList = promotionAndPlaying.Value[1] as ErlArray;//排行榜 极限打败数据
                // For Knockout, element 1 is the promotion list; for Finals, the same element is
                // read as the winner showcase and the type moves to FinalsOverShow. Any other type
                // only has its state set.
                if (STBM.CurrentType == eSpaceTimeBattleType.Knockout)
                {
                    SpaceTimeBattleModel.Inst.PromotionList.Clear();
                    for (int i = 0; i < promotionList.Value.Length; i++)
                    {
                        ErlArray playerData = promotionList.Value[i] as ErlArray;
                        string plrUid = playerData.Value[0].getValueString();
                        ErlArray erl = playerData.Value[1] as ErlArray;
                        MatchPlayerData playerdata = new MatchPlayerData(plrUid, erl);
                        SpaceTimeBattleModel.Inst.PromotionList.Add(playerdata);
                    }
                }
                else if (STBM.CurrentType == eSpaceTimeBattleType.Finals)
                {
                    STBM.CurrentType = eSpaceTimeBattleType.FinalsOverShow;
                    ErlArray finalshowinfo = promotionAndPlaying.Value[1] as ErlArray;//排行榜 极限打败数据
                    ParseMatchOverShow(finalshowinfo);
                }
                break;
            case "fight_end_not_rise_out":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.MatchOver;
                // Same as fight_end, except that the player is also marked as out. SetMatchData
                // later reads that flag when deciding on OutTime.
                STBM.IsOut = true;
                ErlArray promotionList2 = promotionAndPlaying.Value[1] as ErlArray;//排行榜 极限打败数据
                if (STBM.CurrentType == eSpaceTimeBattleType.Knockout)
                {
                    SpaceTimeBattleModel.Inst.PromotionList.Clear();
                    for (int i = 0; i < promotionList2.Value.Length; i++)
                    {
                        ErlArray playerData = promotionList2.Value[i] as ErlArray;
                        string plrUid = playerData.Value[0].getValueString();
                        ErlArray erl = playerData.Value[1] as ErlArray;
                        MatchPlayerData playerdata = new MatchPlayerData(plrUid, erl);
                        SpaceTimeBattleModel.Inst.PromotionList.Add(playerdata);
                    }
                }
                else if (STBM.CurrentType == eSpaceTimeBattleType.Finals)
                {
                    STBM.CurrentType = eSpaceTimeBattleType.FinalsOverShow;
                    ErlArray finalshowinfo = promotionAndPlaying.Value[1] as ErlArray;//排行榜 极限打败数据
                    ParseMatchOverShow(finalshowinfo);
                }
                break;
            case "rise_ok":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.RiseShow;
                break;
            case "not_rise_out":
                STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.MissSignUp;
                break;
            default:
                break;
        }

        // Element 6 is always parsed as betting data, so every out_begin and final_begin reply
        // must carry it.
        ErlArray bettingInfo = msgArr.Value[6] as ErlArray; //Betting 下注信息	

        GetBettingInfo(bettingInfo);
    }

    /// <summary>
    /// 获取押注的数据
    /// </summary>
    /// <param name="bettingInfo"></param>
    void GetBettingInfo(ErlArray bettingInfo)
    {
        // Layout: [bettingStart, bettingEnd, [bet, ...]]. The bet list is cleared and rebuilt in
        // server order.
        SpaceTimeBattleModel.Inst.BettingStartTime = bettingInfo.Value[0].getValueString().ToLong();
        SpaceTimeBattleModel.Inst.BettingEndTime = bettingInfo.Value[1].getValueString().ToLong();
        ErlArray betList = bettingInfo.Value[2] as ErlArray;
        SpaceTimeBattleModel.Inst.BettingLsit.Clear();
        for (int i = 0; i < betList.Value.Length; i++)
        {
            ErlArray betInfo = betList.Value[i] as ErlArray;
            SpaceTBBetting spaceTbetting = new SpaceTBBetting();
            // Each bet is [[attacker, defender, videoId, fightVersion], bettingId, bettingState,
            // getState].
            ErlArray matchData = betInfo.Value[0] as ErlArray;//对战信息

            //get角色信息
            ErlArray attackerInfo = matchData.Value[0] as ErlArray;
            spaceTbetting.AttackData = new PlayerData(attackerInfo);

            ErlArray DefensiveInfo = matchData.Value[1] as ErlArray;
            spaceTbetting.VideoId = matchData.Value[2].getValueString().ToInt();
            spaceTbetting.FightVersion = matchData.Value[3].getValueString();
            spaceTbetting.DefensiveData = new PlayerData(DefensiveInfo);

            spaceTbetting.BettingId = betInfo.Value[1].getValueString();
            spaceTbetting.BettingState = betInfo.Value[2].getValueString().ToInt();
            spaceTbetting.GetState = betInfo.Value[3].getValueString().ToInt();

            SpaceTimeBattleModel.Inst.BettingLsit.Add(spaceTbetting);
        }
    }

    /// <summary>
    /// Each winner entry is [uid, playerInfo, [attackTeams, guardSlots], power]. SpceTBWinerList is
    /// cleared first and then rebuilt in server order.
    /// </summary>
    void ParseMatchOverShow(ErlArray finalshowinfo)
    {
        SpaceTimeBattleModel.Inst.SpceTBWinerList.Clear();
        for (int i = 0; i < finalshowinfo.Value.Length; i++)
        {
            SpaceTBWinner finalShow = new SpaceTBWinner();
            ErlArray winerData = finalshowinfo.Value[i] as ErlArray;
            string uid = winerData.Value[0].getValueString();
            MatchPlayerData playerdata = new MatchPlayerData(uid, winerData.Value[1] as ErlArray);
            finalShow.Playerdata = playerdata;
            ErlArray alltDatas = winerData.Value[2] as ErlArray;
            ErlArray erlArrayTeam = alltDatas.Value[0] as ErlArray;
            for (int j = 0; j < erlArrayTeam.Value.Length; j++)
            {
                ErlArray listData = erlArrayTeam.Value[j] as ErlArray;
                // Each attack team becomes its own list of heroes, so the team grouping is kept in
                // AttackTeamList.
                List<HeroData> ListOfHero = new List<HeroData>();
                for (int m = 0; m < listData.Value.Length; m++)
                {
                    ErlArray itemData = listData.Value[m] as ErlArray;
                    HeroData data = new HeroData(itemData);
                    ListOfHero.Add(data);
                }
                finalShow.AttackTeamList.Add(ListOfHero);
            }
            ErlArray AltarGuardTeam = alltDatas.Value[1] as ErlArray;
            for (int j = 0; j < AltarGuardTeam.Value.Length; j++)
            {
                ErlArray itemData = AltarGuardTeam.Value[j] as ErlArray;
                // An empty or non-array guard slot still adds a default HeroData, so GuardLsit
                // keeps one entry per slot. For example, [[h1], [], [h3]] gives three entries,
                // with a blank one in the middle.
                if (itemData != null && itemData.Value.Length != 0)
                {
                    HeroData data = new HeroData(itemData);
                    finalShow.GuardLsit.Add(data);
                }
                else
                {
                    finalShow.GuardLsit.Add(new HeroData());
                }

            }
            int power = winerData.Value[3].getValueString().ToInt();
            finalShow.Power = power;
            SpaceTimeBattleModel.Inst.SpceTBWinerList.Add(finalShow);
        }
    }

    /// <summary>
    /// 解析决赛结束展示
    /// </summary>
    void ParseFinalShow(ErlArray msgArr)
    {
        // over_show layout: [tag, type, start, end, winners]; the winners are handed to
        // ParseMatchOverShow.
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        STBM.CurrentType = (eSpaceTimeBattleType)msgArr.Value[1].getValueString().ToInt();
        STBM.StartingTime = msgArr.Value[2].getValueString().ToLong();
        STBM.EndTime = msgArr.Value[3].getValueString().ToLong();
        ParseMatchOverShow(msgArr.Value[4] as ErlArray);
    }

    /// <summary>
    /// 解析报名阶段属性
    /// </summary>
    /// <param name="msg"></param>
    void ParseSignUpInfo(ErlArray msg)
    {
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        STBM.CurrentType = (eSpaceTimeBattleType)msg.Value[1].getValueString().ToInt();
        STBM.StartingTime = msg.Value[2].getValueString().ToLong();
        STBM.EndTime = msg.Value[3].getValueString().ToLong();
        // The server's window decides the state. With a start of 100 and an end of 200, a current
        // time of 50 gives Forecast and 150 gives SignUp.
        long nowTime = STime.getNowUnixTime();

        // At or after EndTime, neither branch runs, and the state
        // stays as Clear left it.
        if (nowTime < STBM.StartingTime)
            STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.Forecast;
        else if (nowTime < STBM.EndTime)
            STBM.CurrentMatchState = SpaceTimeBattleModel.eSpaceTBMatchState.SignUp;
    }

    /// <summary>
    /// 解析报名协议
    /// </summary>
    void ParseSignUp(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        string strMsg = msg.getValue("msg").getValueString();
        // Only the exact string "ok" counts as success; the server's other strings double as
        // language keys for the tip.
        if (strMsg == "ok")
        {
            if (null != mSignUpBack)
            {
                mSignUpBack();
            }
        }
        else
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
    }


    /// <summary>
    /// 解析领取信息
    /// </summary>
    public void GetHappleDialData(ErlKVMessage msg)
    {
        bool isBackok = false;
        ErlType erlType = msg.getValue("msg");
        // Replies under any command other than "r_ok" are ignored entirely, with no tip and no
        // callback.
        if (msg.Cmd == "r_ok")
        {
            if (erlType is ErlString)
            {
                ErlString valueString = msg.getValue("msg") as ErlString;
                if (null == valueString)
                    return;
                switch (valueString.getValueString())
                {
                    // This server key is shown with the shared "HDError" text instead of its own
                    // language key.
                    case "cross_time_fight_not_state":
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + "HDError"));
                        break;
                    default:
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + valueString.getValueString()));
                        break;
                }
            }
            else if (erlType is ErlArray)
            {
                ErlArray strMsg = msg.getValue("msg") as ErlArray;
                if (null != strMsg)
                {
                    isBackok = true;
                    // Element 0 is stored unchanged as a string; element 1 is the reward list,
                    // which rebuilds award from scratch.
                    SpaceTimeBattleModel.Inst.number = strMsg.Value[0].getValueString();
                    ErlArray rewardInfos = strMsg.Value[1] as ErlArray;
                    SpaceTimeBattleModel.Inst.award.Clear();
                    for (int i = 0; i < rewardInfos.Value.Length; i++)
                    {
                        // The direct cast expects every reward entry to be an array.
                        AwardData awarddata = new AwardData((ErlArray)rewardInfos.Value[i]);
                        SpaceTimeBattleModel.Inst.award.Add(awarddata);
                    }

                    caller(isBackok);
                }
            }
        }
    }

    /// <summary>
    /// 竞猜信息的回应
    /// </summary>
    public void GetQuizedData(ErlKVMessage msg)
    {
        // A string reply is shown as a tip.
        ErlType erlType = msg.getValue("msg");
        //下注/领取失败
        if (erlType is ErlString)
        {
            ErlString valueString = msg.getValue("msg") as ErlString;
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + valueString.getValueString()));
        }

        //拿到下注/领取的数据
        if (erlType is ErlArray)
        {
            ErlArray strMsg = msg.getValue("msg") as ErlArray;
            if (null != strMsg)
            {
            }
        }
    }

    /// <summary>
    /// 下注押注的回應
    /// </summary>
    public void QuizBetFun(ErlKVMessage msg)
    {
        // Only string replies are handled. On "ok" the callback gets true, and the tip is still
        // shown with the key "SpaceTimeBattle_ok".
        ErlType erlType = msg.getValue("msg");
        //下注/领取失败
        if (erlType is ErlString)
        {
            ErlString valueString = msg.getValue("msg") as ErlString;
            if (valueString.getValueString() == "ok")
                call(true);
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + valueString.getValueString()));
        }
    }

    /// <summary>
    /// 领取押注奖励的回应
    /// </summary>
    public void GetQuizAwards(ErlKVMessage msg)
    {
        // Non-string replies and any string other than "ok" are ignored silently, with no tip and
        // no callback.
        ErlString valueString = msg.getValue("msg") as ErlString;
        if (null == valueString) return;
        if (valueString.getValueString() == "ok")
        {
            call(true);
        }

    }

    /// <summary>
    /// 解析点击查看录像
    /// </summary>
    void ParseGetVideo(ErlKVMessage msg)
    {
        // A string reply is an error key shown as a tip; any other reply is treated as a byte
        // array.
        ErlType erlType = msg.getValue("msg");
        //下注/领取失败
        if (erlType is ErlString)
        {
            string strMsg = msg.getValue("msg").getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
        }
        else
        {
            // The byte array holds a whole encoded message, which is decoded into its own
            // ErlKVMessage, logged under "SPACETIMEBATTLE_VIDEO" and then passed to the callback.
            ErlKVMessage kvMsg = LorbebexKVMsgUtils.ParseMessage(((ErlByteArray)msg.getValue("msg")).Value.toArray());
            Log.l("SPACETIMEBATTLE_VIDEO", kvMsg.getLogStr());
            if (null != mGetVideoBack)
            {
                mGetVideoBack(kvMsg);
            }
        }

    }

    /// <summary>
    /// Handles replies for RefreshMatchData and RefreshMatchData3. SetMatchData reads CurrentType
    /// from the model, so the type set by the last info parse decides which thresholds apply.
    /// </summary>
    void ParseRefreshMatchData(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            string strMsg = msg.getValue("msg").getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
        }
        else
        {
            ErlArray matchinfo = msg.getValue("msg") as ErlArray;
            SetMatchData(matchinfo);
            if (null != RefreshMatchDataCall)
            {
                RefreshMatchDataCall();
            }
        }
    }
    /// <summary>
    /// Handles RefreshMatchData2 replies. It differs from ParseRefreshMatchData only in calling
    /// SetFieldData.
    /// </summary>
    void PraseRefreshFieldData(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            string strMsg = msg.getValue("msg").getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
        }
        else
        {
            ErlArray matchinfo = msg.getValue("msg") as ErlArray;
            SetFieldData(matchinfo);
            if (null != RefreshMatchDataCall)
            {
                RefreshMatchDataCall();
            }
        }
    }
    /// <summary>
    /// The push's content is not read. When the tournament view is open, the handler fetches the
    /// whole info again and then dispatches SpaceTimeBattleTypeChage; this replaces any callback
    /// stored by an earlier OnGetSpaceTBInfo.
    /// </summary>
    public void UpdateType(ErlKVMessage msg, Connect con)
    {
        if (Facade.getModuleView<SpaceTimeBattleController, SpaceTimeBattleView>())
        {
            OnGetSpaceTBInfo(() =>
            {
                GlobalEvent.dispatch(eEventName.SpaceTimeBattleTypeChage);
            });
        }
    }
    /// <summary>
    /// An array reply passes only its element 0, cast to ErlArray, to the callback.
    /// </summary>
    void ParseChalleng(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            string strMsg = msg.getValue("msg").getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
        }
        else
        {
            ErlArray strMsg = erlType as ErlArray;
            ErlArray stateInfo = (ErlArray)strMsg.Value[0];
            ChallengBack(stateInfo);
        }
    }
    /// <summary>
    /// Each entry is [uid, [attackTeams, guardSlots]]. The callback receives the resulting list in
    /// server order.
    /// </summary>
    void ParseLogArray(ErlKVMessage msg)
    {
        ErlType erlType = msg.getValue("msg");
        if (erlType is ErlString)
        {
            string strMsg = msg.getValue("msg").getValueString();
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("SpaceTimeBattle_" + strMsg));
        }
        else
        {
            ErlArray strMsg = msg.getValue("msg") as ErlArray;
            List<LogArray> arrayList = new List<LogArray>();
            for (int i = 0; i < strMsg.Value.Length; i++)
            {
                ErlArray item = strMsg.Value[i] as ErlArray;
                string uid = item.Value[0].getValueString();
                ErlArray teamInfo = item.Value[1] as ErlArray;      //1：进攻方队列 2：防守方祭坛
                ErlArray attackTeams = teamInfo.Value[0] as ErlArray;
                List<List<HeroData>> _attackTeams = new List<List<HeroData>>();
                Dictionary<int, HeroData> _guardTeams = new Dictionary<int, HeroData>();
                for (int j = 0; j < attackTeams.Value.Length; j++)
                {
                    ErlArray atInfo = attackTeams.Value[j] as ErlArray;
                    List<HeroData> _atInfo = new List<HeroData>();
                    for (int m = 0; m < atInfo.Value.Length; m++)
                    {
                        ErlArray itemAt = atInfo.Value[m] as ErlArray;
                        // When a team's element is not an array, the team array itself is read as
                        // one hero record and the loop stops. A team [[h1], [h2]] gives two
                        // heroes, while a flat team gives a single HeroData built from the whole
                        // team.
                        if (itemAt != null)
                            _atInfo.Add(new HeroData(itemAt));
                        else //归零数据
                        {
                            _atInfo.Add(new HeroData(atInfo));
                            break;
                        }
                    }
                    _attackTeams.Add(_atInfo);
                }
                // Guards are keyed by slot index and empty slots are skipped, so [[g0], [], [g2]]
                // yields keys 0 and 2. ParseMatchOverShow instead fills such slots with blanks.
                ErlArray guardTeams = teamInfo.Value[1] as ErlArray;
                if (guardTeams != null)
                {
                    for (int k = 0; k < guardTeams.Value.Length; k++)
                    {
                        ErlArray gaInfo = guardTeams.Value[k] as ErlArray;
                        if (gaInfo != null && gaInfo.Value.Length != 0)
                        {
                            HeroData _gaInfo = new HeroData(guardTeams.Value[k] as ErlArray);
                            _guardTeams.Add(k, _gaInfo);
                        }
                    }
                }
                LogArray log = new LogArray() { Uid = uid, AttackTeams = _attackTeams, GuardTeams = _guardTeams };
                arrayList.Add(log);
            }
            if (null != LogArrayBack)
            {
                LogArrayBack(arrayList);
            }
        }
    }
    /// <summary>
    /// 设置比赛数据
    /// </summary>
    void SetMatchData(ErlArray matchinfo)
    {
        // Thresholds come from config keys built from the type's integer value. If that value were
        // 2, Knockout would read "FailTime2" and "WinTime2", while Preliminary would read only
        // "FailTime2"; other types keep their previous lines.
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        if (STBM.CurrentType == eSpaceTimeBattleType.Knockout)
        {
            STBM.OutLine = GameConfig.get<SpaceTimeBattleSysCfg>("FailTime" + (int)(STBM.CurrentType)).num;
            STBM.PromotionLine = GameConfig.get<SpaceTimeBattleSysCfg>("WinTime" + (int)(STBM.CurrentType)).num;
        }
        else if (STBM.CurrentType == eSpaceTimeBattleType.Preliminary)
            STBM.OutLine = GameConfig.get<SpaceTimeBattleSysCfg>("FailTime" + (int)(STBM.CurrentType)).num;
        // matchInfo layout: [[match, ...], round, nextMatchTime]. The match list is replaced only
        // when element 0 is an array.
        ErlArray ErlmatchDatalist = matchinfo.Value[0] as ErlArray;
        if (ErlmatchDatalist != null)
        {
            STBM.DayMatchDataList.Clear();
            for (int i = 0; i < ErlmatchDatalist.Value.Length; i++)
            {
                SingleMatchData singleMatchData = new SingleMatchData();

                ErlArray ErlsingleMatchData = ErlmatchDatalist.Value[i] as ErlArray;
                // Empty entries still add a blank SingleMatchData, so list positions line up with
                // the server's match slots.
                if (ErlsingleMatchData != null && ErlsingleMatchData.Value.Length != 0)
                {
                    ErlArray ErlattackerData = ErlsingleMatchData.Value[0] as ErlArray;
                    string attackerUid = ErlattackerData.Value[0].getValueString();
                    // A uid of "0" marks an empty side, which is stored as null rather than as a
                    // PlayerData.
                    if (attackerUid != "0")
                    {
                        PlayerData attacker = new PlayerData(ErlattackerData);
                        singleMatchData.AttackData = attacker;
                    }
                    else
                        singleMatchData.AttackData = null;

                    ErlArray ErlDefensiveData = ErlsingleMatchData.Value[1] as ErlArray;
                    string defuid = ErlDefensiveData.Value[0].getValueString();
                    if (defuid != "0")
                    {
                        PlayerData Defensiver = new PlayerData(ErlDefensiveData);
                        singleMatchData.DefensiveData = Defensiver;
                    }
                    else
                        singleMatchData.DefensiveData = null;

                    singleMatchData.VideoId = ErlsingleMatchData.Value[2].getValueString().ToInt();

                    singleMatchData.FightVersion = ErlsingleMatchData.Value[3].getValueString();
                    singleMatchData.MatchTime = ErlsingleMatchData.Value[4].getValueString().ToLong();
                    // A match whose remaining time is above 0 and at most 300 turns the countdown
                    // on. For example, 120 qualifies, while 400 or a past match does not. When
                    // several matches qualify, the last one in the list sets CurrentFightTime.
                    int remainingTime = STime.getRemainingTime(singleMatchData.MatchTime, int.MinValue);
                    if (remainingTime <= 300 && remainingTime > 0)
                    {
                        STBM.CountFight = true;
                        STBM.CurrentFightTime = singleMatchData.MatchTime;
                    }
                    // Each non-empty match overwrites OutTime, so when the flags hold it ends up
                    // as the time of the last non-empty match.
                    if (STBM.IsOut && STBM.OutFlag)
                        STBM.OutTime = singleMatchData.MatchTime;
                }
                STBM.DayMatchDataList.Add(singleMatchData);
            }
        }
        // Round and next match time are read even when the match list was not an array;
        // CheckMatchTime then runs on the updated values.
        STBM.CurrentRound = matchinfo.Value[1].getValueString().ToInt();
        STBM.NextMatchTime = matchinfo.Value[2].getValueString().ToLong();
        STBM.CheckMatchTime();
    }

    /// <summary>
    /// 设置排名赛比赛数据
    /// </summary>
    void SetFieldData(ErlArray matchinfo)
    {
        // Follows the same list and timing rules as SetMatchData, but reads ten fixed player
        // fields directly. It does not touch CurrentRound, NextMatchTime or the config thresholds,
        // and does not call CheckMatchTime.
        SpaceTimeBattleModel STBM = SpaceTimeBattleModel.Inst;
        ErlArray ErlmatchDatalist = matchinfo.Value[0] as ErlArray;
        if (ErlmatchDatalist != null)
        {
            STBM.DayMatchDataList.Clear();
            for (int i = 0; i < ErlmatchDatalist.Value.Length; i++)
            {
                SingleMatchData singleMatchData = new SingleMatchData();
                ErlArray ErlsingleMatchData = ErlmatchDatalist.Value[i] as ErlArray;
                if (ErlsingleMatchData != null && ErlsingleMatchData.Value.Length != 0)
                {
                    ErlArray ErlattackerData = ErlsingleMatchData.Value[0] as ErlArray;
                    string attackerUid = ErlattackerData.Value[0].getValueString();
                    // Player layout: [id, server, name, head, exp, vipExp, score, power, fightNum,
                    // failNum]. The two experience values are turned into levels through the user
                    // and VIP configs.
                    int index = 0;
                    if (attackerUid != "0")
                    {
                        PlayerData attacker = new PlayerData
                        {
                            strId = ErlattackerData.Value[index++].getValueString(),
                            serverName = ErlattackerData.Value[index++].getValueString(),
                            playerName = ErlattackerData.Value[index++].getValueString(),
                            playerHead = ErlattackerData.Value[index++].getValueString(),
                            playerEx = GameUtils.expToLv(Config.getConfig<UserConfig>(), ErlattackerData.Value[index++].getValueString().ToLong()),
                            vipEx = GameUtils.expToLv(Config.getConfig<VipConfig>(), ErlattackerData.Value[index++].getValueString().ToLong()),
                            score = ErlattackerData.Value[index++].getValueString().ToInt(),
                            power = ErlattackerData.Value[index++].getValueString(),
                            FightNum = ErlattackerData.Value[index++].getValueString().ToInt(),
                            FailNum = ErlattackerData.Value[index++].getValueString().ToInt()
                        };
                        singleMatchData.AttackData = attacker;
                    }
                    else
                        singleMatchData.AttackData = null;

                    ErlArray ErlDefensiveData = ErlsingleMatchData.Value[1] as ErlArray;
                    string defuid = ErlDefensiveData.Value[0].getValueString();
                    // The index is reset so that the defender's fields are read from position 0 of
                    // their own array.
                    index = 0;
                    if (defuid != "0")
                    {
                        PlayerData Defensiver = new PlayerData
                        {
                            strId = ErlDefensiveData.Value[index++].getValueString(),
                            serverName = ErlDefensiveData.Value[index++].getValueString(),
                            playerName = ErlDefensiveData.Value[index++].getValueString(),
                            playerHead = ErlDefensiveData.Value[index++].getValueString(),
                            playerEx = GameUtils.expToLv(Config.getConfig<UserConfig>(), ErlDefensiveData.Value[index++].getValueString().ToLong()),
                            vipEx = GameUtils.expToLv(Config.getConfig<VipConfig>(), ErlDefensiveData.Value[index++].getValueString().ToLong()),
                            score = ErlDefensiveData.Value[index++].getValueString().ToInt(),
                            power = ErlDefensiveData.Value[index++].getValueString(),
                            FightNum = ErlDefensiveData.Value[index++].getValueString().ToInt(),
                            FailNum = ErlDefensiveData.Value[index++].getValueString().ToInt()
                        };
                        singleMatchData.DefensiveData= Defensiver;
                    }
                    else
                        singleMatchData.DefensiveData = null;

                    singleMatchData.VideoId = ErlsingleMatchData.Value[2].getValueString().ToInt();

                    singleMatchData.FightVersion = ErlsingleMatchData.Value[3].getValueString();
                    singleMatchData.MatchTime = ErlsingleMatchData.Value[4].getValueString().ToLong();
                    int remainingTime = STime.getRemainingTime(singleMatchData.MatchTime, int.MinValue);
                    // The same countdown window as in SetMatchData: remaining time above 0 and at
                    // most 300, with the last qualifying match setting CurrentFightTime.
                    if (remainingTime <= 300 && remainingTime > 0)
                    {
                        STBM.CountFight = true;
                        STBM.CurrentFightTime = singleMatchData.MatchTime;
                    }
                    if (STBM.IsOut && STBM.OutFlag)
                        STBM.OutTime = singleMatchData.MatchTime;
                }
                // Blank entries are added here too, so DayMatchDataList keeps one entry per server
                // slot.
                STBM.DayMatchDataList.Add(singleMatchData);
            }
        }
    }
}
