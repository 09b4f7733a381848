/*
 * Builds the client's requests for the honour-war feature, passes each to the inherited Access
 * method, and parses the Erl-typed replies into the HonourWarModel singleton and localized tips.
 * Each request method stores its kind in myEnum and its caller's continuation in callback. Read
 * later switches on myEnum to pick the parser, so a reply must come back before the next request
 * is issued, or it will be parsed as the newer kind. Parsers read fixed positions in ErlArray
 * replies, show a SmallTipsShow tip for known error strings and call callback on success. Two push
 * listeners, registered by their own methods, update model flags and dispatch refresh events.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 荣耀战场的网络收发处理模块
/// </summary>
public class HonourWarNet : GameNetBase
{
    /// <summary>
    /// Request kinds. The value held in myEnum decides which parser Read calls for the next r_ok
    /// reply. Several kinds share a server path: GetRankInfo and GetKing both use get_rank, GetLog
    /// and GetFinalRank both use get_log, and SetGuardTeam and UpdateFightToServer both use
    /// update_role_info. Only this value tells their replies apart.
    /// </summary>
    enum MyEnum
    {
        InitInfo,                   //获取荣耀战场数据初始化信息
        Enroll,                     //荣耀报名
        SiftingBattle,              //跨服海选战
        GetRankInfo,                //查询本届积分排行        --- 积分排行榜数据
        SetBet,                     //下注某个用户
        GetBetInfo,                 //获取支持信息
        GetBetAward,                //获取支持奖励
        SetGuess,                   //竞猜用户
        GetGuessInfo,               //获取竞猜信息
        GetGuessAward,              //获取盘口奖励
        OpenBox,                    //打开海选宝箱
        BuyTimes,                   //购买攻击次数
        UpdateTarget,               //更换挑战者列表
        SetGuardTeam,               //设置战斗配置信息
        GetLastRankAward,           //领取上届积分排行榜的奖励
        GetBattleLog,               //获取战报
        GetLog,                     //获取日志
        GetLogHeros,                //获取某个日志展示的英雄数据
        GetRate,                    //获取两个人的支持率
        GetShopInfo,                //获取商店信息列表
        ShopBuy,                    //购买商品
        GetFinalRank,               //观看决赛战报
        UpdateFightToServer,        //更新战斗队伍到服务器上
        GetSiftingRecord,           //海选阶段的厮杀记录
        GetKing,                    //拿霸主信息
    }
    /// <summary>
    /// Kind of the most recent request. Every request method overwrites it, and Read reads it
    /// without resetting it, so it stays on the last kind sent.
    /// </summary>
    MyEnum myEnum;
    /// <summary>
    /// Every request method overwrites this. Only ResolveSetGuardTeam, ResolveBattleData and
    /// ParseBattleLog set it back to null after use; the other parsers leave it in place.
    /// </summary>
    CallBack<object> callback;  //处理完全部操作后的回调函数
    /// <summary>
    /// Opponent remembered by SiftingFight, because the fight reply does not carry it.
    /// ResolveBattleData needs it for the enemy side of the loading info. Only SiftingFight assigns
    /// it.
    /// </summary>
    TeamFightUser mOpponentRole;

    /// <summary>
    /// 监听刷新状态
    /// </summary>
    public void SetRefreshGlobal()
    {
        // Handles the single_cross_state push. It marks the next init reply as push-driven through
        // IsGlolalMsg and lets listeners of HonourWarNextDayRefresh reload.
        GlobalNet.addEvent("single_cross_state", (msg, cvn) =>
        {
            // ResolveInitInfo reads this flag to stay silent about kf_not_open and clears it at
            // its end. The flag must therefore be set before the listeners' init request is
            // answered.
            HonourWarModel.inst.IsGlolalMsg = true;
            GlobalEvent.dispatch(eEventName.HonourWarNextDayRefresh);
        });
    }

    public void SetSiftingRecordGlobal()
    {
        // Handles the single_cross_fight_point push, which carries the player's current sifting
        // points under the msg key.
        GlobalNet.addEvent("single_cross_fight_point", (msg, cvn) =>
        {
            // The direct cast throws InvalidCastException if the msg value is not an ErlInt. The
            // number goes through its string form and ToInt.
            int point = ((ErlInt)msg.getValue("msg")).getValueString().ToInt();
            //设置全局的积分
            HonourWarModel.inst.myIntegral = point;
            // Same flag that ResolveBattleData sets after a fight, so either path marks the point
            // total as changed.
            HonourWarModel.inst.IsSiftingPointRefresh = true;
            GlobalEvent.dispatch(eEventName.HonourWarPointRefresh);
        });
    }
    #region 请求方法

    /// <summary>
    /// Asks for the feature's whole state. The reply goes to ResolveInitInfo, which calls back with
    /// true only when the reply is an array.
    /// </summary>
    public void GetInitInfo(CallBack<object> _call)
    {
        myEnum = MyEnum.InitInfo;
        callback = _call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_info");
        this.Access(msg);
    }

    /// <summary>
    /// 报名
    /// </summary>
    /// <param name="teams"></param>
    /// <param name="_call"></param>
    public void DoEnroll(List<string>[] teams, string[] guardTeam,CallBack<object> _call)
    {
        // teams is flattened by GetTeamArrayStr, and guardTeam by HeroGuardModel's GetGuardHero.
        // The reply is routed to ResolveEnroll, which calls back only on ok.
        myEnum = MyEnum.Enroll;
        callback = _call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/enrollment");
        msg.addValue("array", new ErlString(GetTeamArrayStr(teams)));
        // guardTeam.Length is passed as the count, so a null guardTeam throws
        // NullReferenceException before anything reaches Access.
        msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(guardTeam, guardTeam.Length)));
        this.Access(msg);
    }

    /// <summary>
    /// 海选战斗
    /// </summary>
    public void SiftingFight(TeamFightUser _mOpponentRole, List<string>[] teams, int index, CallBack<object> call)
    {
        // Starts one sifting fight. The opponent is kept in mOpponentRole, because
        // ResolveBattleData builds the battle scene from it once the reply arrives.
        myEnum = MyEnum.SiftingBattle;
        callback = call;
        mOpponentRole = _mOpponentRole;

        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/fight");
        msg.addValue("array", new ErlString(GetTeamArrayStr(teams)));
        // The server takes a 1-based slot: index 0 is sent as 1, and index 2 as 3.
        msg.addValue("index", new ErlInt(index + 1));
        // The attack-side guard comes from the model's GuardAttactTeam rather than from a
        // parameter, so the model must hold it before this call.
        msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(HonourWarModel.inst.GuardAttactTeam, HonourWarModel.inst.GuardAttactTeam.Length)));
        // Only NPC opponents add name, exp, icon and server. For real players the request carries
        // just the team, slot and guard.
        if (_mOpponentRole.IsNpc)
        {
            msg.addValue("name", new ErlString(_mOpponentRole.Name));
            msg.addValue("exp", new ErlInt(_mOpponentRole.Lv));
            // Icon is held as a string and converted with ToInt before it is sent as an ErlInt.
            msg.addValue("icon", new ErlInt(_mOpponentRole.Icon.ToInt()));

            msg.addValue("server", new ErlString(_mOpponentRole.Server));
        }
        this.Access(msg);
    }

    /// <summary>
    /// 设置守护神殿
    /// </summary>
    /// <param name="teams"></param>
    /// <param name="_call"></param>
    public void SetGuardTeam(List<string>[] teams, CallBack<object> _call)
    {
        // Picks the guard array by stage. Stage values of 2 or below send
        // GuardArtificeTeamSirfting, anything higher sends GuardArtificeTeamFinal. For example, a
        // stage cast to 1 sends the sifting guard and a stage cast to 4 sends the final guard.
        string[] arr = HonourWarModel.inst.GuardArtificeTeamFinal;
        int stage = (int)HonourWarModel.inst.currentStage;
        if (stage <= 2)
            arr = HonourWarModel.inst.GuardArtificeTeamSirfting;
        // Same path as UpdateFightToServer, but this request carries array and altarguardarray,
        // and its reply goes to ResolveSetGuardTeam.
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/update_role_info");
        myEnum = MyEnum.SetGuardTeam;
        callback = _call;
        msg.addValue("array", new ErlString(GetTeamArrayStr(teams)));
        msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(arr, arr.Length)));
        this.Access(msg);
    }

    /// <summary>
    /// 更新战斗队伍到服务器
    /// </summary>
    /// <param name="call"></param>
    public void UpdateFightToServer(CallBack<object> call)
    {
        // Sends update_role_info with no fields. The reply goes to ParseUpdateFight instead of
        // ResolveSetGuardTeam.
        myEnum = MyEnum.UpdateFightToServer;
        callback = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/update_role_info");
        this.Access(msg);
    }

    /// <summary>
    /// 获取积分排行信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="startIndex"></param>
    /// <param name="num"></param>
    /// <param name="group"></param>
    /// <param name="call"></param>
    public void GetRankInfo(HonourRankType type, int startIndex, int num, int group, CallBack<object> call)
    {
        // Type and group are stored before sending because the reply does not echo them.
        // ParseRankInfo uses CurRankType to pick the target list and CurRankGroup as a 1-based
        // slot.
        HonourWarModel.inst.CurRankType = type;
        HonourWarModel.inst.CurRankGroup = group;
        myEnum = MyEnum.GetRankInfo;
        callback = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_rank");
        // The enum's GetHashCode supplies the number sent as type.
        msg.addValue("type", new ErlInt(type.GetHashCode()));
        msg.addValue("index", new ErlInt(startIndex));
        msg.addValue("num", new ErlInt(num));
        msg.addValue("groups", new ErlInt(group));
        this.Access(msg);
    }

    /// <summary>
    /// 获取霸主信息
    /// </summary>
    /// <param name="type"></param>
    /// <param name="startIndex"></param>
    /// <param name="num"></param>
    /// <param name="group"></param>
    /// <param name="call"></param>
    public void GetKingInfo(HonourRankType type, int startIndex, int num, int group, CallBack<object> call)
    {
        // Sends the same get_rank request as GetRankInfo, with the same model writes. myEnum
        // GetKing routes the reply to ParseKing, which reads a different layout.
        HonourWarModel.inst.CurRankType = type;
        HonourWarModel.inst.CurRankGroup = group;
        myEnum = MyEnum.GetKing;
        callback = call;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_rank");
        msg.addValue("type", new ErlInt(type.GetHashCode()));
        msg.addValue("index", new ErlInt(startIndex));
        msg.addValue("num", new ErlInt(num));
        msg.addValue("groups", new ErlInt(group));
        this.Access(msg);
    }

    /// <summary>
    /// 下注
    /// </summary>
    /// <param name="type"></param>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void OnSetBet(int type, string uid, CallBack<object> call)
    {
        // Reply handled by ParseSetBet, which calls back with null only for ok.
        callback = call;
        myEnum = MyEnum.SetBet;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/set_bet");
        msg.addValue("type", new ErlInt(type));
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg);
    }

    /// <summary>
    /// 获取支持信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetBetInfo(CallBack<object> call)
    {
        // Reply handled by ParseGetBetInfo, which replaces SupportData on an array reply.
        callback = call;
        myEnum = MyEnum.GetBetInfo;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_bet");
        this.Access(msg);
    }

    /// <summary>
    /// 获取支持奖励
    /// </summary>
    /// <param name="state"></param>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void OnGetBetAward(int state, string uid, CallBack<object> call)
    {
        // Reply handled by the OnGetBetAward overload that takes an ErlKVMessage. The two
        // overloads differ only by parameter list.
        callback = call;
        myEnum = MyEnum.GetBetAward;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_bet_award");
        msg.addValue("state", new ErlInt(state));
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg);
    }

    /// <summary>
    /// 竞猜
    /// </summary> 
    /// <param name="uids"></param>
    /// <param name="call"></param>
    public void OnSetGuess(string uids, CallBack<object> call)
    {
        // uids is sent as one preformatted string, so the caller sets its separator format. Reply
        // handled by ParseSetGuess.
        callback = call;
        myEnum = MyEnum.SetGuess;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/guess");
        msg.addValue("uids", new ErlString(uids));
        this.Access(msg);
    }


    /// <summary>
    /// 获取竞猜信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetGuessInfo(CallBack<object> call)
    {
        // Reply handled by ParseGetGuessInfo, which rebuilds GuessPlayerArr and
        // GuessSelectPlayerDic.
        callback = call;
        myEnum = MyEnum.GetGuessInfo;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_guess");
        this.Access(msg);
    }

    /// <summary>
    /// 领取竞猜奖励
    /// </summary>
    /// <param name="call"></param>
    public void OnGetGuessAward(CallBack<object> call)
    {
        // Reply handled by the ErlKVMessage overload of OnGetGuessAward, which refills
        // GuessAwardList.
        callback = call;
        myEnum = MyEnum.GetGuessAward;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_guess_award");
        this.Access(msg);
    }

    /// <summary>
    /// 打开抽奖盒子
    /// </summary>
    /// <param name="call"></param>
    public void OnOpenBox(CallBack<object> call)
    {
        // Reply handled by ParseOpenBox, which stores the returned box id in
        // LotteryData.BoxTruelyId.
        callback = call;
        myEnum = MyEnum.OpenBox;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/open_box");
        this.Access(msg);
    }

    /// <summary>
    /// 购买次数
    /// </summary>
    /// <param name="type"></param>
    /// <param name="call"></param>
    public void OnBuyTimes(int type, CallBack<object> call)
    {
        // type is passed through unchanged. ParseBuyTimes calls back only on ok.
        callback = call;
        myEnum = MyEnum.BuyTimes;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/buy_times");
        msg.addValue("type", new ErlInt(type));
        this.Access(msg);
    }

    /// <summary>
    /// 更换挑战者
    /// </summary>
    /// <param name="call"></param>
    public void OnUpdateTarget(CallBack<object> call)
    {
        // Reply handled by ParseUpdateTarget, which replaces siftingRivalList with the new
        // opponents.
        callback = call;
        myEnum = MyEnum.UpdateTarget;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/update_target");
        this.Access(msg);
    }

    /// <summary>
    /// 领取昨日奖励
    /// </summary>
    /// <param name="call"></param>
    public void OnGetLaskRankAward(CallBack<object> call)
    {
        // Reply handled by ParseGetLastRankAward. It calls back with null on ok and with the
        // string not when kf_not_award comes back.
        callback = call;
        myEnum = MyEnum.GetLastRankAward;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_day_rank_award");
        this.Access(msg);
    }

    /// <summary>
    /// 获取战报
    /// </summary>
    /// <param name="call"></param>
    public void OnGetBattleLog(string battle_uid, CallBack<object> call)
    {
        // Reply handled by ParseBattleLog, which hands the decoded nested message to the callback
        // and then drops the callback.
        callback = call;
        myEnum = MyEnum.GetBattleLog;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_battle_log");
        msg.addValue("battle_uid", new ErlString(battle_uid));
        this.Access(msg);
    }

    /// <summary>
    /// 获取日志
    /// </summary>
    /// <param name="startState"></param>
    /// <param name="endState"></param>
    /// <param name="call"></param>
    public void OnGetLog(int startState,int endState, CallBack<object> call)
    {
        // Same get_log request as OnGetFinalRank. Here the reply goes to ParseLog, which stores
        // BattleRecordList.
        callback = call;
        myEnum = MyEnum.GetLog;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_log");
        msg.addValue("state", new ErlInt(startState));
        msg.addValue("endstate", new ErlInt(endState));
        this.Access(msg);
    }

    /// <summary>
    /// 获取最终排名
    /// </summary>
    /// <param name="startState"></param>
    /// <param name="endState"></param>
    /// <param name="call"></param>
    public void OnGetFinalRank(int startState, int endState, CallBack<object> call)
    {
        // Same get_log request as OnGetLog. myEnum GetFinalRank sends the reply to ParseFinalRank,
        // which turns the rounds into LastIssueRankData.
        callback = call;
        myEnum = MyEnum.GetFinalRank;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_log");
        msg.addValue("state", new ErlInt(startState));
        msg.addValue("endstate", new ErlInt(endState));
        this.Access(msg);
    }


    /// <summary>
    /// 获取日志中某个玩的队伍数据
    /// </summary>
    /// <param name="state"></param>
    /// <param name="uid"></param>
    /// <param name="call"></param>
    public void OnGetLogHeros(int state, string uid, CallBack<object> call)
    {
        // Reply handled by ParseLogHeros, which fills the team and guard role of
        // BattleRecordOnePlayer.
        callback = call;
        myEnum = MyEnum.GetLogHeros;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_log_array");
        msg.addValue("state", new ErlInt(state));
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg);
    }

    /// <summary>
    /// 获取NPC的支持率
    /// </summary>
    /// <param name="uid1"></param>
    /// <param name="uid2"></param>
    /// <param name="call"></param>
    public void OnGetRate(string uid1,string uid2, CallBack<object> call)
    {
        // Reply handled by ParseGetRate, which writes the two returned rates into SupportRate[0]
        // and SupportRate[1].
        callback = call;
        myEnum = MyEnum.GetRate;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_odds");
        msg.addValue("uid1", new ErlString(uid1));
        msg.addValue("uid2", new ErlString(uid2));
        this.Access(msg);
    }

    /// <summary>
    /// 拿商店信息
    /// </summary>
    /// <param name="call"></param>
    public void OnGetShopInfo(CallBack<object> call)
    {
        // Uses the shop_single_cross_fight path instead of single_cross_fight_port. Reply handled
        // by ParseGetShopInfo.
        callback = call;
        myEnum = MyEnum.GetShopInfo;
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_single_cross_fight/get");
        this.Access(msg);
    }

    /// <summary>
    /// 购买某个商品
    /// </summary>
    /// <param name="id"></param>
    /// <param name="call"></param>
    public void OnShopBuy(string id, CallBack<object> call)
    {
        callback = call;
        myEnum = MyEnum.ShopBuy;
        ErlKVMessage msg = new ErlKVMessage("/sgame/shop_single_cross_fight/buy");
        // id is converted with ToInt because goods_id goes out as an ErlInt.
        msg.addValue("goods_id", new ErlInt(id.ToInt()));
        this.Access(msg);
    }

    /// <summary>
    /// 获得海选阶段的厮杀记录
    /// </summary>
    /// <param name="call"></param>
    public void OnGetSiftingRecord(CallBack<object> call)
    {
        // Reply handled by ParseSiftingRecord, which rebuilds SiftingRecordList.
        callback = call;
        myEnum = MyEnum.GetSiftingRecord;
        ErlKVMessage msg = new ErlKVMessage("/sgame/single_cross_fight_port/get_fight_log_info");
        this.Access(msg);
    }
    #endregion

    /// <summary>
    /// Base Read runs first for every message. Only r_ok replies are parsed further, and the parser
    /// is chosen solely by myEnum.
    /// </summary>
    public override void Read(ErlKVMessage msg)
    {
        base.Read(msg);
        // Any other Cmd returns here without calling callback, so the caller is never told about
        // that reply.
        if (msg.Cmd != "r_ok")
            return;
        switch (myEnum)
        {
            // InitInfo, Enroll, SiftingBattle and SetGuardTeam pass only the msg payload. The
            // other cases pass the whole message, and those parsers test Cmd again themselves.
            case MyEnum.InitInfo:
                ResolveInitInfo(msg.getValue("msg"));
                break;
            case MyEnum.Enroll:
                ResolveEnroll(msg.getValue("msg"));
                break;
            case MyEnum.SiftingBattle:
                ResolveBattleData(msg.getValue("msg"));
                break;
            case MyEnum.GetRankInfo:
                ParseRankInfo(msg);
                break;
            case MyEnum.SetBet:
                ParseSetBet(msg);
                break;
            case MyEnum.GetBetInfo:
                ParseGetBetInfo(msg);
                break;
            case MyEnum.SetGuess:
                ParseSetGuess(msg);
                break;
            case MyEnum.GetGuessInfo:
                ParseGetGuessInfo(msg);
                break;
            case MyEnum.GetBetAward:
                OnGetBetAward(msg);
                break;
            case MyEnum.GetGuessAward:
                OnGetGuessAward(msg);
                break;
            case MyEnum.OpenBox:
                ParseOpenBox(msg);
                break;
            case MyEnum.BuyTimes:
                ParseBuyTimes(msg);
                break;
            case MyEnum.UpdateTarget:
                ParseUpdateTarget(msg);
                break;
            case MyEnum.SetGuardTeam:
                ResolveSetGuardTeam(msg.getValue("msg"));
                break;
            case MyEnum.GetLastRankAward:
                ParseGetLastRankAward(msg);
                break;
            case MyEnum.GetBattleLog:
                ParseBattleLog(msg);
                break;
            case MyEnum.GetLog:
                ParseLog(msg);
                break;
            case MyEnum.GetLogHeros:
                ParseLogHeros(msg);
                break;
            case MyEnum.GetRate:
                ParseGetRate(msg);
                break;
            case MyEnum.ShopBuy:
                ParseShopBuy(msg);
                break;
            case MyEnum.GetShopInfo:
                ParseGetShopInfo(msg);
                break;
            case MyEnum.GetFinalRank:
                ParseFinalRank(msg);
                break;
            case MyEnum.UpdateFightToServer:
                ParseUpdateFight(msg);
                break;
            case MyEnum.GetSiftingRecord:
                ParseSiftingRecord(msg);
                break;
            case MyEnum.GetKing:
                ParseKing(msg);
                break;
        }
    }

    /// <summary>
    /// 读取初始化信息
    /// </summary>
    /// <param name="et"></param>
    void ResolveInitInfo(ErlType et)
    {
        // A string payload is a status code, not data. The model is left as it was and callback is
        // not called.
        if (et is ErlString)
        {
            //活动未开启时提示。如果是全局消息，那就先不处理
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open") && !HonourWarModel.inst.IsGlolalMsg)
            {
                Log.l("function not open");
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
            else
                Log.l(state);
        }
        else if (et is ErlArray)
        {
            // An array payload always starts with phase tag, server group, stage, begin time and
            // end time at indices 0 to 4; indices from 5 on depend on the tag. overlord is reset
            // first, so a reply without an overlord leaves it null.
            HonourWarModel.inst.overlord = null;
            HonourWarModel.inst.isGetInfo = true;

            ErlArray e = et as ErlArray;
            string guy = e.Value[0].getValueString();
            ErlArray serverGroup = e.Value[1] as ErlArray;
            // Copies every server group entry as text. An empty group gives an empty array.
            string[] _serverGroup = new string[serverGroup.Value.Length];
            for (int i = 0; i < _serverGroup.Length; i++)
            {
                _serverGroup[i] = serverGroup.Value[i].getValueString();
            }
            HonourWarModel.inst.serverGroup = _serverGroup;
            // Stage travels as text and is cast to HonourWarStage after ToInt.
            HonourWarModel.inst.currentStage = (HonourWarStage)e.Value[2].getValueString().ToInt();
            HonourWarModel.inst.RealStage = HonourWarModel.inst.currentStage;   //这个表示真实阶段---- 主要作用：出战界面，可以返回上届战报\冠军宣言
            // beginTime and endTime are stored as raw longs, with no unit conversion here.
            HonourWarModel.inst.beginTime = e.Value[3].getValueString().ToLong();
            HonourWarModel.inst.endTime = e.Value[4].getValueString().ToLong();
            // RealStage keeps the server's stage, while the displayed stage is remapped. Rest
            // shows as Finals2To1 and SpaceOfSiftAndFinals shows as Sifting, so currentStage
            // always holds one of the playing stages.
            if (HonourWarModel.inst.currentStage == HonourWarStage.Rest)
                HonourWarModel.inst.currentStage = HonourWarStage.Finals2To1;
            else if (HonourWarModel.inst.currentStage == HonourWarStage.SpaceOfSiftAndFinals)
                HonourWarModel.inst.currentStage = HonourWarStage.Sifting;

            // Both enrollment tags share one layout. Index 5 is [attempt count, overlord]. Index
            // 6, the guard setup, is read only when the reply is longer than 6.
            if (guy.Equals("kf_not_enrollment") || guy.Equals("kf_enrollment"))
            {
                //报名阶段--- 
                HonourWarModel.inst.IsEnroll = guy.Equals("kf_enrollment");
                ErlArray enrollData = e.Value[5] as ErlArray;
                ErlArray overlord = null;
                // Index 0 (the current attempt count) is read whenever present, and index 1 (the
                // overlord) only when it is present.
                if (enrollData.Value.Length > 0)
                {
                    HonourWarModel.inst.CurTimes = enrollData.Value[0].getValueString().ToInt();
                    if (enrollData.Value.Length > 1)
                        overlord = enrollData.Value[1] as ErlArray;
                    // A missing or empty overlord array means there is no overlord, so the model's
                    // overlord stays null from the reset above.
                    if (overlord != null && overlord.Value.Length != 0)
                    {
                        //判断是否有霸主,有的话取出信息
                        HonourWarRivalInfo tempOverlord = new HonourWarRivalInfo();
                        tempOverlord.uid = overlord.Value[0].getValueString();                   //uid
                        tempOverlord.Server = overlord.Value[1].getValueString();                //server
                        tempOverlord.name = overlord.Value[2].getValueString();                  //nama
                        // Level arrives as exp and is converted with UserConfig. Hero levels below
                        // use RoleExpConfig instead.
                        tempOverlord.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), overlord.Value[3].getValueString().ToLong());         //lv
                        // Index 4 is read twice: once as an IconConfig key for the display role,
                        // and once for the user icon.
                        tempOverlord.showRole = GameConfig.get<IconConfig>(overlord.Value[4].getValueString()).roleId;//role
                        tempOverlord.icon = GameUtils.GetUserIcon(overlord.Value[4].getValueString());              //icon
                        tempOverlord.fighting = overlord.Value[5].getValueString().ToInt();      //战斗力

                        // Each team entry is [skin data, quality, exp, star]. A missing or empty
                        // list gives an empty teamInfo rather than null.
                        ErlList guyList = overlord.Value[6] as ErlList;
                        tempOverlord.teamInfo = new MyList<HonourWarRivalRole>();
                        if (guyList != null && guyList.Value.Length > 0)
                        {
                            //解析对手数据
                            RoleSkinModel rsm = RoleSkinModel.inst;
                            for (int i = 0; i < guyList.Value.Length; i++)
                            {
                                ErlArray p = guyList.Value[i] as ErlArray;
                                HonourWarRivalRole hwr = new HonourWarRivalRole();
                                // DataAnalysisBy fills hwr by reference from the first field,
                                // before quality, level and star are set on top of it.
                                rsm.DataAnalysisBy(p.Value[0].getValueString(), ref hwr);   //解析ID\等级\宠物等级等属性
                                hwr.quality = p.Value[1].getValueString().ToInt();          //品阶
                                long exp = p.Value[2].getValueString().ToLong();            //经验 ----要进行转换成等级
                                hwr.lv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                                hwr.star = p.Value[3].getValueString().ToInt();             //star
                                tempOverlord.teamInfo.Add(hwr);
                            }
                        }
                        HonourWarModel.inst.overlord = tempOverlord;
                    }
                }
                // guardTeam and GuardArtificeTeamSirfting keep their earlier values when index 6
                // is absent.
                if (e.Value.Length > 6)
                {
                    //神殿守护--- 这里需要判断是否报过名----没有报名的话，这两个字段时不可见的
                    enrollData = e.Value[6] as ErlArray;
                    HonourWarModel.inst.guardTeam = GetTeamInfo(enrollData.Value[0] as ErlArray);
                    // The guard array is read into exactly three slots, and entries that are 0 or
                    // empty become empty strings. enrollData[1] therefore needs at least three
                    // entries.
                    HonourWarModel.inst.GuardArtificeTeamSirfting = GetGuardHero(enrollData.Value[1] as ErlArray, 3);
                }
            }
            else if (guy.Equals("kf_auditions"))//跨服海选
            {
                // Sifting layout: 5 group, 6 box count, 7 points, 8 and 9 remaining and bought
                // challenges, 10 and 11 remaining and bought refreshes, 12 rivals, 13 guard setup,
                // 14 rank-award flag, and 15 today's points, read only when present.
                HonourWarModel.inst.IsEnroll = true;
                HonourWarModel.inst.myGroup = e.Value[5].getValueString().ToInt();
                HonourWarModel.inst.LotteryData.BoxCount = e.Value[6].getValueString().ToInt();
                HonourWarModel.inst.myIntegral = e.Value[7].getValueString().ToInt();
                HonourWarModel.inst.remainChallengeCount = e.Value[8].getValueString().ToInt();
                HonourWarModel.inst.alreadyBuyChallengeCount = e.Value[9].getValueString().ToInt();
                HonourWarModel.inst.remainRefreshCount = e.Value[10].getValueString().ToInt();
                HonourWarModel.inst.alreadyBuyRefreshCount = e.Value[11].getValueString().ToInt();
                ErlArray siftingRival = e.Value[12] as ErlArray;
                // The rival list is replaced, not appended to, so opponents from an earlier reply
                // are dropped. Each row is parsed by TeamFightUser.InitHounourWarData.
                HonourWarModel.inst.siftingRivalList = new List<TeamFightUser>();
                for (int i = 0; i < siftingRival.Value.Length; i++)
                {
                    TeamFightUser user = new TeamFightUser();
                    user.InitHounourWarData(siftingRival.Value[i] as ErlArray);
                    HonourWarModel.inst.siftingRivalList.Add(user);
                }

                ErlArray guardTeamArray = e.Value[13] as ErlArray;
                HonourWarModel.inst.guardTeam = GetTeamInfo(guardTeamArray.Value[0] as ErlArray);
                HonourWarModel.inst.GuardArtificeTeamSirfting = GetGuardHero(guardTeamArray.Value[1] as ErlArray, 3);
                // Only the text 1 turns the red point on. Any other value, such as 0 or 2, turns
                // it off.
                HonourWarModel.inst.IsRankAwardRedPoint = (e.Value[14].getValueString().Equals("1") ? true : false);
                if (e.Value.Length > 15)
                    HonourWarModel.inst.MyTodayPoint = e.Value[15].getValueString().ToInt();
            }
            else if (guy.Equals("kf_finals"))//决赛
            {
                // IsEnroll is set true here and overwritten from index 9 further down, so index 9
                // decides the final value.
                HonourWarModel.inst.IsEnroll = true;
                // Index 5 holds two brackets. newFinalsData1 and newFinalsData2 are replaced only
                // when index 5 is an array, and a bracket that is not a list becomes an empty
                // list.
                if (e.Value[5] is ErlArray)
                {
                    ErlArray teamData = e.Value[5] as ErlArray;
                    string meUid = UserInfoModel.inst.Uid;
                    // Exactly two brackets are read, so index 5 must hold at least two entries.
                    for (int i = 0; i < 2; i++)
                    {
                        List<HonourWarRecordInfo> tempData = new List<HonourWarRecordInfo>();
                        if (teamData.Value[i] is ErlList)
                        {
                            ErlList team = teamData.Value[i] as ErlList;
                            for (int j = 0; j < team.Value.Length; j++)
                            {
                                // Each match is [player1, player2, log id, battle version]. A side
                                // whose uid is 0 comes back from GetFinalsData with only uid and
                                // state set.
                                ErlArray enter = team.Value[j] as ErlArray;
                                HonourWarRecordInfo oneData = new HonourWarRecordInfo();
                                oneData.player1 = GetFinalsData(enter.Value[0] as ErlArray);
                                oneData.player2 = GetFinalsData(enter.Value[1] as ErlArray);
                                oneData.id = enter.Value[2].getValueString();
                                oneData.battleVersion = enter.Value[3].getValueString();
                                // When the local player appears in a match, SetFinalRank receives
                                // whether that side's state is 1. If the player appears in several
                                // matches, the calls run in bracket order and the last one runs
                                // last.
                                if (oneData.player1 != null && meUid.Equals(oneData.player1.uid))
                                    HonourWarModel.inst.SetFinalRank(oneData.player1.state == 1);
                                if (oneData.player2 != null && meUid.Equals(oneData.player2.uid))
                                    HonourWarModel.inst.SetFinalRank(oneData.player2.state == 1);
                                tempData.Add(oneData);
                            }
                        }
                        if (i == 0)
                            HonourWarModel.inst.newFinalsData1 = tempData;
                        else if (i == 1)
                            HonourWarModel.inst.newFinalsData2 = tempData;
                    }
                }

                //解析支持数据
                HonourWarModel.inst.SupportCount = e.Value[6].getValueString().ToInt();
                // Support records are keyed by target uid. A repeated uid makes Dictionary.Add
                // throw ArgumentException, which ends the parse before callback runs and before
                // IsGlolalMsg is cleared.
                Dictionary<string, HonourWarSupportRecord> record = new Dictionary<string, HonourWarSupportRecord>();
                if (e.Value[7] is ErlArray)
                {
                    ErlArray supportRecord = e.Value[7] as ErlArray;
                    for (int i = 0; i < supportRecord.Value.Length; i++)
                    {
                        ErlArray supportEntry = supportRecord.Value[i] as ErlArray;
                        HonourWarSupportRecord r = new HonourWarSupportRecord()
                        {
                            targetUid = supportEntry.Value[0].getValueString(),
                            supportType = supportEntry.Value[1].getValueString().ToInt()
                        };
                        record.Add(r.targetUid, r);
                    }
                }
                HonourWarModel.inst.currSupportRecord = record;     //设置本人支持记录

                //解析随机数据
                HonourWarModel inst = HonourWarModel.inst;
                // Both random team lists are cleared even when index 8 is not an array, so a reply
                // without index 8 as an array leaves them empty.
                inst.FinalFirstTeam.Clear();
                inst.FinalSecondTeam.Clear();
                if (e.Value[8] is ErlArray)
                {
                    ErlArray initRandom = e.Value[8] as ErlArray;
                    // Only the first two lists inside initRandom[0] are used: the first fills
                    // FinalFirstTeam and the second fills FinalSecondTeam. Any further list is
                    // looped over but adds nothing.
                    ErlArray list = initRandom.Value[0] as ErlArray;
                    for (int i = 0; i < list.Value.Length; i++)
                    {
                        ErlArray tt = list.Value[i] as ErlArray;
                        for (int q = 0; q < tt.Value.Length; q++)
                        {
                            if (i == 0)
                                inst.FinalFirstTeam.Add(tt.Value[q].getValueString());
                            else if (i == 1)
                                inst.FinalSecondTeam.Add(tt.Value[q].getValueString());
                        }
                    }
                    // The final guard holds two slots, against three for the sifting guard.
                    inst.GuardArtificeTeamFinal = GetGuardHero(initRandom.Value[1] as ErlArray, 2);
                }
                // IsEnroll is true only when index 9 is 1, replacing the true set at the top of
                // this branch.
                inst.IsEnroll = e.Value[9].getValueString().Equals("1");
                inst.NextRefreshFightTime = Utils.StrToLong(e.Value[10].getValueString());
                // The && true leaves the result as simply whether index 11 equals 1.
                inst.IsGuessRedPoint = (e.Value[11].getValueString().Equals("1") && true);
                // SupportData is replaced only when index 12 is an array; otherwise the earlier
                // list stays.
                if (e.Value[12] is ErlArray)
                {
                    HonourWarModel.inst.SupportData = GetBetInfo(e.Value[12] as ErlArray);
                }
            }

            // Callback gets true for every array reply whatever the phase tag, including a tag
            // that matches none of the branches above.
            if (callback != null)
                callback(true);
        }
        // IsGlolalMsg is cleared after every init reply, so only the push-driven reply stays
        // silent.
        HonourWarModel.inst.IsGlolalMsg = false;
    }

    /// <summary>
    /// 读取跨服海选的玩家数据信息
    /// </summary>
    /// <param name="_arr"></param>
    /// <returns></returns>
    HonourWarRivalInfo GetFinalsData(ErlArray _arr)
    {
        // Both sides of a finals match use the layout uid, server, name, icon, exp, VIP exp, state
        // and fighting power at indices 0 to 7.
        HonourWarRivalInfo oneData = new HonourWarRivalInfo();

        oneData.uid = _arr.Value[0].getValueString();
        // state is read before the uid check, so a uid-0 side still carries its state. The full
        // record reads index 6 again further down.
        oneData.state = _arr.Value[6].getValueString().ToInt();
        if (oneData.uid.Equals("0")) //判断是否是 轮空，还是 上一轮的胜利者
            return oneData;

        oneData.Server = _arr.Value[1].getValueString();
        oneData.name = _arr.Value[2].getValueString();
        oneData.icon = GameUtils.GetUserIcon(_arr.Value[3].getValueString());
        // User and VIP levels both arrive as exp and are turned into levels through their own
        // configs.
        oneData.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), _arr.Value[4].getValueString().ToLong());
        oneData.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), _arr.Value[5].getValueString().ToLong());
        oneData.state = _arr.Value[6].getValueString().ToInt();
        oneData.fighting = _arr.Value[7].getValueString().ToInt();
        return oneData;
    }

    /// <summary>
    /// 解析报名信息
    /// </summary>
    /// <param name="et"></param>
    void ResolveEnroll(ErlType et)
    {
        // Every reply here is a status string. callback(true) runs only for ok, and a code not
        // listed falls through with no tip and no callback.
        if (et is ErlString)
        {
            string str = (et as ErlString).getValueString();
            if (str.Equals("ok"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips0"));
                if (callback != null)
                    callback(true);
            }
            else if (str.Equals("kf_yet_enrollment"))   //已经报名
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips2"));
            else if (str.Equals("kf_arrrar_error"))     //报名参数不对
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips3"));
            else if (str.Equals("kf_not_enrollment_state"))//不在报名时间段
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips4"));
            else if (str.Equals("kf_not_position"))        //位置错误
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips5"));
            else if (str.Equals("kf_false_role"))           //伙伴信息通讯错误
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips34"));
        }
        else
        {
            // A non-string payload is only logged, and callback is not called.
            Log.l("通讯返回错误");
        }
    }

    /// <summary>
    /// 解析设置守护神殿返回
    /// </summary>
    /// <param name="et"></param>
    void ResolveSetGuardTeam(ErlType et)
    {
        // Unlike ResolveEnroll, callback runs for every string reply: true only for ok, false for
        // every other code. The caller hears about failures as well.
        if (et is ErlString)
        {
            string str = et.getValueString();
            bool isOK = false;
            if ("ok".Equals(str))
            {
                isOK = true;
            }
            else if ("kf_arrrar_error".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips3"));
            }
            else if ("kf_server_error".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("ServerError"));
            }
            else if ("kf_no_enrollment".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if ("kf_not_open".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
            else if ("kf_not_sgate".Equals(str)) //不能上阵多个相同英雄
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips33"));
            }
            else
            {
                // Unknown codes are shown raw as the tip text.
                GlobalEvent.dispatch(eEventName.SmallTipsShow, et.getValueString());
            }
            
            if (callback != null)
                callback(isOK);
        }
        else
            Log.l("数据不对哦：" + et.getValueString());
        // callback is cleared after any reply, non-string ones included, so a later reply routed
        // here calls nothing.
        callback = null;
    }

    /// <summary>
    /// 解析战报数据
    /// </summary>
    /// <param name="et"></param>
    void ResolveBattleData(ErlType et)
    {
        // String payloads are failures. Each known code maps to a tip and others are shown raw;
        // callback is neither called nor cleared.
        if (et is ErlString)//异常信息
        {
            string str = et.getValueString();
            if ("kf_not_open".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips6"));
            }
            else if ("kf_not_state".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips7"));
            }
            else if ("kf_not_position".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips8"));
            }
            else if ("kf_not_fight_times".Equals(str))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips9"));
            }
            else
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, et.getValueString());
            }

        }
        else
        {
            // mOpponentRole comes from SiftingFight. Without it the reply is only logged and
            // callback stays set.
            if (mOpponentRole == null)
            {
                Log.l("数据没传对");
                return;
            }
            //正常解析战斗数据
            //返回胜负、评级、积分、是否付费宝箱、当前的胜场、战斗数据、敌方的信息、
            ErlArray arr = et as ErlArray;
            // Reply indices: 0 result code, 1 actor wrap list, 2 battle data, 3 box count, 4
            // points, 6 win count. Index 5 is not read here.
            int rank = Utils.StrToInt((arr.Value[0]).getValueString());
            ErlArray actorWrapList = (ErlArray)arr.Value[1];
            ErlArray battleData = (ErlArray)arr.Value[2];
            // Box count goes straight into the model, while points and wins travel only inside
            // OverData.
            HonourWarModel.inst.BattleGetBoxCount = arr.Value[3].getValueString().ToInt();   //宝箱数量
            int integral = arr.Value[4].getValueString().ToInt();       //(积分)
            int winCount = arr.Value[6].getValueString().ToInt();       //胜场
            //数据需要转  --begin
            TeamFightLoadingInfo firghtingCfg = new TeamFightLoadingInfo();
            firghtingCfg.FightType = Def.eLoadTeamFightType.HounourWar;
            firghtingCfg.Team = 1;
            firghtingCfg.IsLoadNewScene = true;
            //结算界面数据
            firghtingCfg.OverData = new GameOverData(battleData) { Result = rank, Integral = integral, WinNum = winCount };     //Result = 0 失败----result = 1 胜利---result= 2 战斗异常
            TeamFightUser leftTfu = new TeamFightUser();
            // The player's own side is built from UserInfoModel and the model's attackTeam, not
            // from the teams sent by SiftingFight.
            leftTfu.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style) ;
            leftTfu.Icon = UserInfoModel.inst.Style;
            leftTfu.Lv = UserInfoModel.inst.Lv;
            leftTfu.Teams = HonourWarModel.inst.ExchangeTeamRole(HonourWarModel.inst.attackTeam);
            leftTfu.Name = UserInfoModel.inst.Nickname;
            leftTfu.IsNpc = false;
            firghtingCfg.Owner = leftTfu;
            firghtingCfg.Enemy = mOpponentRole;
            firghtingCfg.LevelDB = GameConfig.get<LevelConfig>("36500");
            firghtingCfg.BattleData = actorWrapList;
            // Points are marked for refresh before the callback receives the loading info.
            HonourWarModel.inst.IsSiftingPointRefresh = true;
            //--end
            if (callback != null)
                callback(firghtingCfg);
            callback = null;
        }
    }

    /// <summary>
    /// Joins heroes within a team with commas and teams with semicolons, with no trailing
    /// separator. [[1,2],[3]] gives 1,2;3, and [[1],[],[2]] gives 1;;2. An empty teams array gives
    /// an empty string, and a null inner list throws NullReferenceException.
    /// </summary>
    string GetTeamArrayStr(List<string>[] teams)
    {
        string result = string.Empty;
        for (int i = 0; i < teams.Length; i++)
        {
            for (int j = 0; j < teams[i].Count; j++)
            {
                result += teams[i][j];
                if (j != teams[i].Count - 1)
                {
                    result += ",";
                }
            }
            if (i != teams.Length - 1)
            {
                result += ";";
            }
        }
        return result;
    }

    /// <summary>
    /// 读取队伍信息
    /// </summary>
    /// <param name="_arr"></param>
    /// <returns></returns>
    List<string>[] GetTeamInfo(ErlArray _arr)
    {
        // Always returns three slots. Slots past the reply's length stay null, and a reply with
        // more than three teams throws IndexOutOfRangeException at the fourth.
        List<string>[] result = new List<string>[3];
        for (int i = 0; i < _arr.Value.Length; i++)
        {
            ErlArray _team = _arr.Value[i] as ErlArray;
            List<string> tt = new List<string>();
            for (int j = 0; j < _team.Value.Length; j++)
            {
                tt.Add(_team.Value[j].getValueString());
            }
            result[i] = tt;
        }
        return result;
    }

    /// <summary>
    /// Copies guard ids into a fixed-size array and turns empty or 0 entries into empty strings.
    /// For example, arr [12, 0, 7] with len 3 gives ["12", "", "7"]. Callers here pass len 3 for
    /// sifting and 2 for finals, and arr needs at least len entries.
    /// </summary>
    string[] GetGuardHero(ErlArray arr, int len = -1)
    {
        string[] guardHero = new string[len == -1 ? arr.Value.Length : len];
        for (int i = 0; i < len; i++)
        {
            if (!string.IsNullOrEmpty(arr.Value[i].getValueString()) && !arr.Value[i].getValueString().Equals("0"))
                guardHero[i] = arr.Value[i].getValueString();
            else
                guardHero[i] = "";
        }
        return guardHero;
    }

    #region   在监听消息中，都需要验证回复信息是不是来自于当前类发出去的消息

    void ParseRankInfo(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // kf_not_open shows a tip and stops. Any other string falls through to the array test and
        // is ignored without a callback.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state == "kf_not_open")
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
                return;
            }
        }
        if (et is ErlArray)
        {
            HonourWarModel inst = HonourWarModel.inst;
            ErlArray arr = et as ErlArray;
            // Index 0 is the player's own rank and index 1 the page of rows. Index 2, the award
            // flag, is read only for last-period requests.
            int myRank = Utils.StrToInt(arr.Value[0].getValueString());
            ErlList pointRankList = arr.Value[1] as ErlList;
            List<HonourWarRankInfo> listRank = new List<HonourWarRankInfo>();
            if (pointRankList != null && pointRankList.Value != null)
            {
                int len = pointRankList.Value.Length;
                int index = 0;
                for (int i = 0; i < len; i++)
                {
                    // Each row is name, server, exp, icon and points. Unlike the log player
                    // records, there is no uid at the front.
                    ErlArray temp = pointRankList.Value[i] as ErlArray;
                    index = 0;
                    HonourWarRankInfo oneRank = new HonourWarRankInfo();
                    // rank is the 1-based position within this reply, so the first row is 1
                    // whatever startIndex was requested.
                    oneRank.rank = i + 1;
                    oneRank.userName = temp.Value[index++].getValueString();
                    oneRank.serverName = temp.Value[index++].getValueString();
                    long exp = Utils.StrToLong(temp.Value[index++].getValueString());
                    oneRank.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                    oneRank.icon = GameUtils.GetUserIcon(temp.Value[index++].getValueString());
                    oneRank.point = Utils.StrToInt(temp.Value[index++].getValueString());
                    listRank.Add(oneRank);
                }
            }
            switch (inst.CurRankType)
            {
                // Group is 1-based, so CurRankGroup 2 writes PointGroupRankData[1]. MyPointRank
                // changes only when the viewed group is the player's own.
                case HonourRankType.AllPointRank:
                    //分组积分
                    inst.PointGroupRankData[inst.CurRankGroup - 1] = listRank;
                    if (inst.myGroup == inst.CurRankGroup)
                        inst.MyPointRank = myRank;
                    break;
                case HonourRankType.LastPointRank:
                    //上届积分
                    inst.MyLastRank = myRank;
                    inst.LastDayRankData = listRank;
                    // IsCanGetLaskRankAward is true only when index 2 is exactly 0.
                    inst.IsCanGetLaskRankAward = (arr.Value[2].getValueString() == "0" ? true : false);
                    break;
                case HonourRankType.TodayPointRank:
                    //当日积分
                    inst.MyTodayPointRank = myRank;
                    inst.MyGroupDailyRankData = listRank;
                    // Today's list also overwrites the player's own group slot in
                    // PointGroupRankData, using myGroup rather than CurRankGroup.
                    int group = inst.myGroup;
                    inst.PointGroupRankData[group - 1] = listRank;
                    break;
            }
            // The callback runs only for array replies and gets null; callers read the rows from
            // the model.
            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Turns the finals bracket log into LastIssueRankData, with the champion first. The rounds are
    /// walked from the last entry to the first, so the final match is handled before the earlier
    /// rounds.
    /// </summary>
    void ParseFinalRank(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            HonourWarModel inst = HonourWarModel.inst;
            // The list is cleared up front, so each reply rebuilds it from nothing.
            inst.LastIssueRankData.Clear();
            int len = arr.Value.Length;
            int rank = 1;
            int p = 0;
            for (int i = len - 1; i >= 0; i--)
            {
                ErlArray _arr = arr.Value[i] as ErlArray;
                // Each round's first rank is 1 for the final and 2^p + 1 after it. p 1 starts at
                // 3, p 2 at 5 and p 3 at 9: one more than the number of players already placed by
                // the later rounds.
                if (p == 0)
                    rank = 1;
                else
                    rank = (int)Mathf.Pow(2, p) + 1;
                for (int k = 0; k < _arr.Value.Length; k++)
                {
                    ErlArray arrOne = _arr.Value[k] as ErlArray;
                    ErlArray teamOne = arrOne.Value[0] as ErlArray;
                    HonourWarRankInfo me = GetFinalOnePlayer(teamOne, rank);
                    HonourWarRankInfo other = GetFinalOnePlayer(arrOne.Value[1] as ErlArray, rank + 1);
                    // In the final, SetChampion puts the winner (state 1) at the front with rank 1
                    // and the loser (state 0) at the end with rank 2, ignoring the rank passed to
                    // GetFinalOnePlayer.
                    if (rank == 1)
                    {
                        if (SetChampion(me))
                            rank++;
                        if (SetChampion(other))
                            rank++;
                    }
                    else
                    {
                        // In other rounds only losers (state 0) are added, each taking the current
                        // rank before it is bumped. With two semifinals starting at 3, the first
                        // loser gets 3 and the second gets 4.
                        if (me != null && !me.userId.Equals("0") && me.state == 0)
                        {
                            rank++;
                            inst.LastIssueRankData.Add(me);
                        }
                        // The second side is parsed again with the current rank, so a loser there
                        // gets the rank right after any loser just added from the first side.
                        teamOne = arrOne.Value[1] as ErlArray;
                        me = GetFinalOnePlayer(teamOne, rank);
                        if (me != null && !me.userId.Equals("0") && me.state == 0)
                        {
                            rank++;
                            inst.LastIssueRankData.Add(me);
                        }
                    }
                }
                p++;
            }
            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Returns whether the side was placed. A null side, a uid-0 side, or a state other than 0 or 1
    /// adds nothing.
    /// </summary>
    bool SetChampion(HonourWarRankInfo info)
    {
        if (info != null && !info.userId.Equals("0") && info.state == 0)
        {
            info.rank = 2;
            HonourWarModel.inst.LastIssueRankData.Add(info);
            return true;
        }
        else if (info != null && !info.userId.Equals("0") && info.state == 1)
        {
            info.rank = 1;
            HonourWarModel.inst.LastIssueRankData.Insert(0, info);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads uid, server, name, icon and exp, then steps over index 5 and takes state from index 6.
    /// A uid of 0, an empty side, returns null.
    /// </summary>
    HonourWarRankInfo GetFinalOnePlayer(ErlArray arr, int rank)
    {
        int index = 0;
        HonourWarRankInfo oneRank = new HonourWarRankInfo();
        oneRank.userId = arr.Value[index++].getValueString();
        if (oneRank.userId.Equals("0"))
            return null;
        oneRank.serverName = arr.Value[index++].getValueString();
        oneRank.userName = arr.Value[index++].getValueString();
        oneRank.icon = GameUtils.GetUserIcon(arr.Value[index++].getValueString());
        long exp = Utils.StrToLong(arr.Value[index++].getValueString());
        oneRank.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
        index++;
        oneRank.rank = rank;
        oneRank.state = Utils.StrToInt(arr.Value[index++].getValueString());
        return oneRank;
    }

    void ParseGetLastRankAward(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Only ok and kf_not_award call back: null for ok and the string not for kf_not_award.
        // kf_yes_get and kf_not_open only show tips.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("ok"))
            {
                if (callback != null)
                    callback(null);
            }
            else if (state.Equals("kf_yes_get"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips17"));
            else if (state.Equals("kf_not_award"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips41"));
                if (callback != null)
                    callback("not");
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
        }
    }

    void ParseSetBet(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Only ok calls back. Each other known code shows its own tip, and unknown codes do
        // nothing.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state == "ok")
            {
                if (callback != null)
                    callback(null);
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips19"));
            else if (state.Equals("kf_no_bet"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips20"));
            else if (state.Equals("kf_not_condition"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips21"));
            else if (state.Equals("kf_no_times"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips22"));
            else if (state.Equals("kf_not_time"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips23"));
            else if (state.Equals("kf_yet_bet"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips24"));
        }
    }

    void ParseGetBetInfo(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Error strings only show tips. An array replaces SupportData through GetBetInfo and then
        // calls back.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_no_enrollment"))            //未报名
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips25"));
            else if (state.Equals("kf_state_error"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips26"));
        }
        else if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            HonourWarModel inst = HonourWarModel.inst;
            inst.SupportData = GetBetInfo(arr);
            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Flattens stages into one list. Each entry is [stage, players], and each player row (uid,
    /// name, state, reward list) is tagged with its stage. A stage with no players adds nothing.
    /// </summary>
    List<HonourWarSupportInfo> GetBetInfo(ErlArray marr)
    {
        int _len = marr.Value.Length;
        int index = 0;
        List<HonourWarSupportInfo> result = new List<HonourWarSupportInfo>();
        for (int i = 0; i < _len; i++)
        {
            ErlArray oneSrr = marr.Value[i] as ErlArray;
            ErlArray guyArr = oneSrr.Value[1] as ErlArray;
            if (guyArr.Value.Length == 0)
                continue;
            int stage = oneSrr.Value[0].getValueString().ToInt();
            int g_len = guyArr.Value.Length;
            for (int j = 0; j < g_len; j++)
            {
                index = 0;
                ErlArray temp = guyArr.Value[j] as ErlArray;
                HonourWarSupportInfo oneRank = new HonourWarSupportInfo();
                oneRank.stage = stage;
                oneRank.uid = temp.Value[index++].getValueString();
                oneRank.name = temp.Value[index++].getValueString();
                oneRank.state = Utils.StrToInt(temp.Value[index++].getValueString());
                // A reward field that is not an ErlList leaves the player's award list and
                // awardCount untouched.
                ErlList oneList = temp.Value[index++] as ErlList;
                if (oneList != null)
                {
                    int award_len = oneList.Value.Length;
                    for (int k = 0; k < award_len; k++)
                    {
                        // award is added to without being created here, so HonourWarSupportInfo
                        // must create it.
                        AwardData ad = new AwardData(oneList.Value[k] as ErlArray);
                        oneRank.award.Add(ad);
                        // awardCount takes the count of the single_cross_money reward. With two
                        // such rewards the last one wins, and with none it keeps its default.
                        if (ad.mAwardType == AwardType.single_cross_money)
                            oneRank.awardCount = (int)ad.mCount;
                    }
                }
                result.Add(oneRank);
            }
        }
        return result;
    }

    void OnGetBetAward(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Status strings show tips. An array is a reward list that replaces SupportAwardList
        // before callback runs.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips27"));
            else if (state.Equals("kf_no_enrollment"))            //未报名
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if (state.Equals("kf_not_award"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips18"));
            else if (state.Equals("kf_yet_award"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips17"));
        }
        else if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            int len = arr.Value.Length;
            HonourWarModel inst = HonourWarModel.inst;
            inst.SupportAwardList.Clear();
            for (int i = 0; i < len; i++)
            {
                AwardData reward = new AwardData(arr.Value[i] as ErlArray);
                inst.SupportAwardList.Add(reward);
            }
            if (callback != null)
                callback(null);
        }
    }

    void ParseSetGuess(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Only ok calls back; kf_not_open and kf_not_state show tips.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state == "ok")
            {
                if (callback != null)
                    callback(null);
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips28"));
        }
    }

    void ParseGetGuessInfo(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_no_enrollment"))            //未报名
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips28"));
        }
        else if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            // Index 0 holds the guess slots and index 1 the award flag. IsGuessCanGetAward is true
            // only when the flag parses to 1, and the red point is cleared whenever this array
            // arrives.
            ErlArray guessArr = arr.Value[0] as ErlArray;
            HonourWarModel inst = HonourWarModel.inst;
            inst.GuessSelectPlayerDic.Clear();
            inst.IsGuessRedPoint = false;
            inst.IsGuessCanGetAward = (Utils.StrToInt(arr.Value[1].getValueString()) == 1 ? true : false);
            int len = guessArr.Value.Length;
            int index = 0;
            for (int i = 0; i < len; i++)
            {
                index = 0;
                ErlArray temp = guessArr.Value[i] as ErlArray;
                HonourWarRivalInfo oneRank = new HonourWarRivalInfo();
                string uid = temp.Value[index++].getValueString();
                // A uid of 0 is an empty slot: GuessPlayerArr gets null there and no dictionary
                // entry is made.
                if(uid == "0")
                {
                    inst.GuessPlayerArr[i] = null;
                    continue;
                }
                    
                oneRank.uid = uid;
                oneRank.name = temp.Value[index++].getValueString();
                oneRank.Server = temp.Value[index++].getValueString();
                oneRank.icon = GameUtils.GetUserIcon(temp.Value[index++].getValueString());
                long exp = Utils.StrToLong(temp.Value[index++].getValueString());
                oneRank.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                oneRank.state = Utils.StrToInt(temp.Value[index++].getValueString());
                // GuessSelectPlayerDic maps each uid to its 1-based slot. If a uid repeats, the
                // first slot is kept: the same uid at slots 0 and 3 maps to 1.
                if (!inst.GuessSelectPlayerDic.ContainsKey(oneRank.uid))
                    inst.GuessSelectPlayerDic.Add(oneRank.uid, i + 1);
                // GuessPlayerArr must have at least as many slots as the reply has rows.
                inst.GuessPlayerArr[i] = oneRank;
            }
            if (callback != null)
                callback(null);
        }
    }

    void OnGetGuessAward(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Same pattern as the bet-award parser, but the rewards replace GuessAwardList.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_no_enrollment"))            //未报名
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips27"));
            else if (state.Equals("kf_yet_award"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips17"));
            else if (state.Equals("kf_not_guess"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips28"));
            else if (state.Equals("kf_not_award"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips27"));
        }
        else if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            int len = arr.Value.Length;
            HonourWarModel inst = HonourWarModel.inst;
            inst.GuessAwardList.Clear();
            for (int i = 0; i < len; i++)
            {
                AwardData reward = new AwardData(arr.Value[i] as ErlArray);
                inst.GuessAwardList.Add(reward);
            }
            if (callback != null)
                callback(null);
        }
    }

    void ParseOpenBox(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state.Equals("kf_not_times"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips11"));
            else if (state.Equals("kf_not_award"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips12"));
        }
        else
        {
            // Any non-string payload is read as the opened box id through its string form.
            HonourWarModel.inst.LotteryData.BoxTruelyId = Utils.StrToInt(et.getValueString());
            if (callback != null)
                callback(null);
        }
    }

    void ParseBuyTimes(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            // Codes are compared with == here. ok is the only one that calls back.
            if (state == "kf_not_open")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state == "kf_not_times")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips30"));
            else if (state == "kf_not_condition")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips21"));
            else if (state == "kf_not_state")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips31"));
            else if (state == "ok")
                if (callback != null)
                    callback(null);
        }

    }

    void ParseUpdateTarget(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            // A fresh list replaces siftingRivalList, just as ResolveInitInfo fills it in the
            // sifting phase.
            HonourWarModel.inst.siftingRivalList = new List<TeamFightUser>();
            for (int i = 0; i < arr.Value.Length; i++)
            {
                TeamFightUser user = new TeamFightUser();
                user.InitHounourWarData(arr.Value[i] as ErlArray);
                HonourWarModel.inst.siftingRivalList.Add(user);
            }
            if (callback != null)
                callback(null);
        }
        else if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state == "kf_not_open")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            else if (state == "kf_not_times")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips38"));
            else if (state == "kf_not_state")
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips37"));
            else if (state == "kf_no_enrollment")            //未报名
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
        }
    }

    void ParseBattleLog(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_result"))         //战报不存在
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips39"));
            }
            else if (state.Equals("kf_not_open"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
        }
        else
        {
            // A non-string payload is cast to ErlByteArray, decoded by
            // LorbebexKVMsgUtils.ParseMessage into its own ErlKVMessage, logged, and passed to
            // callback. Any other Erl type fails the cast.
            ErlKVMessage kv = LorbebexKVMsgUtils.ParseMessage(((ErlByteArray)msg.getValue("msg")).Value.toArray());
            Log.l("HonourWarNet Receive Format Msg", kv.getLogStr());
            if (callback != null)
                callback(kv);
            callback = null;
        }
    }

    /// <summary>
    /// 解析跨服海选数据
    /// </summary>
    /// <param name="msg"></param>
    void ParseLog(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            // An empty array leaves BattleRecordList as it was but still calls back.
            if (arr.Value.Length != 0)
            {
                ErlArray logs = arr.Value[0] as ErlArray;
                HonourWarModel.inst.BattleRecordList = GetBattleLog(logs);
            }
            if (callback != null)
                callback(null);
        }
        else if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
        }
    }

    /// <summary>
    /// A null list gives an empty result. Each log is [player1, player2, id, version], and logs
    /// whose id is 0 are parsed and then dropped.
    /// </summary>
    List<HonourWarRecordInfo> GetBattleLog(ErlArray list)
    {
        if (list == null)
            return new List<HonourWarRecordInfo>();
        List<HonourWarRecordInfo> result = new List<HonourWarRecordInfo>();
        int len = list.Value.Length;
        for (int i = 0; i < len; i++)
        {
            int index = 0;
            ErlArray log = list.Value[i] as ErlArray;
            HonourWarRecordInfo record = new HonourWarRecordInfo ();
            // Both players are created before parsing, so an empty side still comes back as an
            // object whose uid is 0.
            record.player1 = new HonourWarRivalInfo();
            record.player2 = new HonourWarRivalInfo();
            //解析第一个玩家
            GetOnePlayerInfo(log.Value[0] as ErlArray, record.player1);
            //解析第二个玩家
            GetOnePlayerInfo(log.Value[1] as ErlArray, record.player2);
            //顺序号，日志ID，战报版本
            record.id = log.Value[2].getValueString();
            record.battleVersion = log.Value[3].getValueString();
            if (record.id.Equals("0"))
                continue;
            result.Add(record);
        }
        return result;
    }

    /// <summary>
    /// Fills data in place and also returns it; a uid of 0 stops after the uid. Layout: uid,
    /// server, name, icon, exp, VIP exp, state, fighting power.
    /// </summary>
    HonourWarRivalInfo GetOnePlayerInfo(ErlArray arr, HonourWarRivalInfo data)
    {
        int index = 0;
        data.uid = arr.Value[index++].getValueString();
        if (data.uid == "0")
            return data;
        data.Server = arr.Value[index++].getValueString();
        data.name = arr.Value[index++].getValueString();
        data.icon = GameUtils.GetUserIcon(arr.Value[index++].getValueString());
        long exp = Utils.StrToLong(arr.Value[index++].getValueString());
        data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
        exp = Utils.StrToLong(arr.Value[index++].getValueString());
        data.vip = GameUtils.expToLv(Config.getConfig<VipConfig>(), exp);
        data.state = Utils.StrToInt(arr.Value[index++].getValueString());
        data.fighting = Utils.StrToInt(arr.Value[index++].getValueString());
        return data;
    }

    void ParseLogHeros(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            RoleSkinModel rsm = RoleSkinModel.inst;
            ErlArray arr = et as ErlArray;
            // Index 0 is the team list and index 1 the guard list. Both are cast to ErlList and
            // must be present.
            ErlList team = arr.Value[0] as ErlList;

            int len = team.Value.Length;
            // teamInfo is replaced with a new list on each reply, so heroes from an earlier record
            // do not carry over.
            HonourWarModel.inst.BattleRecordOnePlayer.teamInfo = new MyList<HonourWarRivalRole>();
            MyList<HonourWarRivalRole> list = HonourWarModel.inst.BattleRecordOnePlayer.teamInfo;
            for (int i = 0; i < len; i++)
            {
                ErlArray p = team.Value[i] as ErlArray;
                HonourWarRivalRole hwr = new HonourWarRivalRole();
                rsm.DataAnalysisBy(p.Value[0].getValueString(), ref hwr);   //ID\等级
                hwr.quality = Utils.StrToInt(p.Value[1].getValueString());          //品阶
                long exp = Utils.StrToLong(p.Value[2].getValueString());            //经验
                hwr.lv = GameUtils.expToLv(Config.getConfig<RoleExpConfig>(), exp);
                hwr.star = Utils.StrToInt(p.Value[3].getValueString());             //star
                list.Add(hwr);
            }
            ErlList guard = arr.Value[1] as ErlList;
            // Each guard entry overwrites GuardRole: a non-empty entry sets it and an empty one
            // clears it, so the last entry decides. An empty guard list leaves GuardRole as it
            // was.
            for (int i = 0; i < guard.Value.Length; i++)
            {
                ErlArray temp = guard.Value[i] as ErlArray;
                if (temp.Value.Length != 0)
                {
                    HonourWarRivalRole one = new HonourWarRivalRole();
                    rsm.DataAnalysisBy(temp.Value[0].getValueString(), ref one);
                    HonourWarModel.inst.BattleRecordOnePlayer.GuardRole = one;
                }
                else
                {
                    HonourWarModel.inst.BattleRecordOnePlayer.GuardRole = null;
                }
            }
            if (callback != null)
                callback(null);
        }
        else if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
        }
    }

    void ParseGetRate(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            // Rates arrive as thousandths: 650 becomes 0.65 and 1000 becomes 1.0.
            HonourWarModel.inst.SupportRate[0] = Utils.StrToFloat(arr.Value[0].getValueString()) / 1000;
            HonourWarModel.inst.SupportRate[1] = Utils.StrToFloat(arr.Value[1].getValueString()) / 1000;
            if (callback != null)
                callback(null);
        }
        else if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_open"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
            else if (state.Equals("kf_not_state"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips23"));
            }
        }
    }

    void ParseGetShopInfo(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Only a list payload is handled: the store is cleared, then each row [goods id, end time,
        // count] is set with its remaining seconds. Any other payload changes nothing and calls
        // nothing.
        if (et is ErlList)
        {
            ErlList arr = et as ErlList;
            int len = arr.Value.Length;
            CountdownStoreModel.instance.ClearList();
            for (int i = 0; i < len; i++)
            {
                ErlArray lArr = arr.Value[i] as ErlArray;
                int goodsId = lArr.Value[0].getValueString().ToInt();
                long endTime = lArr.Value[1].getValueString().ToLong();
                int count = lArr.Value[2].getValueString().ToInt();
                CountdownStoreModel.instance.SeverSet(goodsId, GetCountdownTime(endTime), count);
            }
            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Seconds from now until unix time t, floored at zero: an end 90 seconds ahead gives 90, and
    /// one already past gives 0. The int cast drops any fraction of a second.
    /// </summary>
    int GetCountdownTime(long t)
    {
        int countdown = 0;
        DateTime beginTime = Utils.UnixTimeToDateTime(t);
        countdown = (int)(beginTime - STime.getNowDateTime(0)).TotalSeconds;
        if (countdown < 0)
            countdown = 0;
        return countdown;
    }

    void ParseShopBuy(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // Only ok calls back. Other strings give neither a tip nor a callback.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("ok"))
            {
                if (callback != null)
                    callback(null);
            }
        }
    }

    void ParseUpdateFight(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        // ok calls back. kf_not_open, kf_not_state, kf_no_enrollment and kf_arrrar_error show
        // tips, and other codes do nothing.
        if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("ok"))
            {
                if (callback != null)
                    callback(null);
            }
            else if (state.Equals("kf_not_open"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips1"));
            }
            else if (state.Equals("kf_not_state"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips37"));
            }
            else if (state.Equals("kf_no_enrollment"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips13"));
            }
            else if (state.Equals("kf_arrrar_error"))
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips40"));
            }
        }
    }

    void ParseSiftingRecord(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if(et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            int len = arr.Value.Length;
            HonourWarModel wm = HonourWarModel.inst;
            // SiftingRecordList is cleared and refilled on every array reply.
            wm.SiftingRecordList.Clear();
            for(int i =0;i<len;i++)
            {
                int index = 0;
                bool isNpc = false;
                ErlArray temp = arr.Value[i] as ErlArray;
                HWSiftingRecordData data = new HWSiftingRecordData();
                data.uid = temp.Value[index++].getValueString();
                // An empty uid or the text npc marks an NPC. An NPC's level field is already a
                // level, while a player's is exp converted through UserConfig.
                if (string.IsNullOrEmpty(data.uid) || data.uid.Equals("npc"))
                    isNpc = true;
                data.server = temp.Value[index++].getValueString();
                data.name = temp.Value[index++].getValueString();
                data.icon = GameUtils.GetUserIcon(temp.Value[index++].getValueString());
                if (isNpc)
                    data.lv = temp.Value[index++].getValueString().ToInt();
                else
                {
                    long exp = temp.Value[index++].getValueString().ToLong();
                    data.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), exp);
                }
                // Row layout: uid, server, name, icon, level, attack flag, win flag, points, time.
                // The attack flag is 0 when the player attacked, and the win flag is 1 for a win.
                data.isAttack = temp.Value[index++].getValueString().ToInt() == 0 ? true : false;
                data.isWin = temp.Value[index++].getValueString().ToInt() == 1?true:false;
                data.point = temp.Value[index++].getValueString().ToInt();
                // time is kept as a raw long with no conversion.
                data.time = temp.Value[index++].getValueString().ToLong();
                wm.SiftingRecordList.Add(data);
            }
            if (callback != null)
                callback(null);
        }
        else if (et is ErlString)
        {
            string state = (et as ErlString).getValueString();
            if (state.Equals("kf_not_state"))
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("HonourWar_netTips26"));
        }
    }

    /// <summary>
    /// 获得霸主信息
    /// </summary>
    /// <param name="msg"></param>
    void ParseKing(ErlKVMessage msg)
    {
        if (msg.Cmd != "r_ok")
            return;
        ErlType et = msg.getValue("msg");
        if (et is ErlArray)
        {
            ErlArray arr = et as ErlArray;
            int len = arr.Value.Length;
            // wjrank is cleared and rebuilt. Each row holds its champion at index 1, and rows
            // without one are skipped, so wjrank can be shorter than the reply.
            HonourWarModel.inst.wjrank.Clear();
            for (int i = 0; i < len; i++)
            {
                ErlArray temp = arr.Value[i] as ErlArray;

                ErlArray championArr = temp.Value[1] as ErlArray;

                if (championArr != null && championArr.Value.Length > 0)
                {
                    //判断是否有霸主,有的话取出信息
                    WjRank _jrank = new WjRank();
                    _jrank.uid = championArr.Value[0].getValueString();                   //uid
                    _jrank.WjServer = championArr.Value[1].getValueString();              //server
                    _jrank.Wjname = championArr.Value[2].getValueString();                //nama
                    // Level is converted from exp through UserConfig, like the other player
                    // records.
                    _jrank.lv = GameUtils.expToLv(Config.getConfig<UserConfig>(), championArr.Value[3].getValueString().ToLong());         //lv
                    _jrank.Wjhead = GameUtils.GetUserIcon(championArr.Value[4].getValueString());        //icon
                    _jrank.akk = championArr.Value[5].getValueString().ToInt();

                    HonourWarModel.inst.wjrank.Add(_jrank);
                }
            }

            if (callback != null)
                callback(null);
        }
    }

    /// <summary>
    /// Joins guard ids with commas and writes 0 for empty ones: [5, null, 7] gives 5,0,7. A null or
    /// empty list gives 0,0,0.
    /// </summary>
    string GetGuardHero(List<string> team)
    {
        if (team == null)
            return "0,0,0";
        string result = "";
        for (int i = 0; i < team.Count; i++)
        {
            string temp = team[i];
            if (string.IsNullOrEmpty(temp))
                temp = "0";
            if (i == team.Count - 1)
                result += temp;
            else
                result += temp + ",";
        }
        if (string.IsNullOrEmpty(result))
            return "0,0,0";
        return result;
    }

    #endregion

}
