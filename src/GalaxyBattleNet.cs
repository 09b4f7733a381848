/*
 * Client side of the star battlefield (astrogeddon) mode. Each public method sends one request,
 * parses the reply into GalaxyBattleModel or the caller's data, and then runs the caller's
 * callback. GetGalaxyInfo and InitGalaxyInfoData build the full screen state, and GalaxyFight
 * turns a fight reply into a TeamFightLoadingInfo for loading the battle. The log, rank-award and
 * award-info methods each fill their own part of the model. Every parser reads fixed positions in
 * the server arrays, so a layout change on either side must be mirrored here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 星际战场Net
/// </summary>
public class GalaxyBattleNet : GameNetBase
{
    public GalaxyBattleNet()
    {
        // Registers for the astrogeddon push. Each push re-requests award info through
        // ChangeRankInfo with a null callback, which ChangeRankCallBack checks before calling.
        GlobalNet.addEvent("astrogeddon", new CallBack<ErlKVMessage, Connect>(delegate(ErlKVMessage kvMsg, Connect conn)
        {
            ChangeRankInfo(null);
        }), false);
    }

    /// <summary>
    /// 获取星际战场界面信息
    /// </summary>
    /// <param name="call"></param>
    public void GetGalaxyInfo( CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/get_info");
        // The reply goes to ReadInfo, which parses only r_ok replies whose msg is an array.
        this.Access(msg, delegate(ErlKVMessage kvMsg)
        {
            ReadInfo(kvMsg, call);
        });
    }

    public void UpdateGuardTeam(List<string>[] teams, string[] guardHero, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/update_team");
        // All teams go as one string from GetTeamArrayStr, for example a,b;c; for three lists.
        msg.addValue("array", new ErlString(GetTeamArrayStr(teams)));
        
        //守城可上阵助战英雄
        msg.addValue("altarguardarray", new ErlString(HeroGuardModel.Inst.GetGuardHero(guardHero, 3)));

        this.Access(msg, call);
    }

    public void ShowRoleInfo(string uid, CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/show_role");
        msg.addValue("uid", new ErlString(uid));
        this.Access(msg, call);
    }

    public void BuyPkCount(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/buy_pk_count");
        this.Access(msg, call);
    }

    public void ClearCd(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/clear_cd");
        this.Access(msg, call);
    }

    public void RefresheEnemyInfo(CallBack<ErlKVMessage> call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/refresh_enemy");
        Access(msg, call);
    }

    public void GalaxyFight(TeamFightUser mOpponentRole,List<string>[] teams, CallBack<TeamFightLoadingInfo> call)
    {
        // The opponent's uid, level, name and icon are sent back to the server together with the
        // attack lineup and the guard heroes stored in GalaxyBattleModel.
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/fight");
        msg.addValue("uid", new ErlString(mOpponentRole.Uid));
        msg.addValue("lv", new ErlInt(mOpponentRole.Lv));
        msg.addValue("array", new ErlString(GetTeamArrayStr(teams)));
        msg.addValue("name", new ErlString(mOpponentRole.Name));
        msg.addValue("style", new ErlString(mOpponentRole.Icon));
        string[] guardHeros = GalaxyBattleModel.inst.GuardHerosFight;
        //守城可上阵助战英雄
        msg.addValue("altarguardarray",
            new ErlString(HeroGuardModel.Inst.GetGuardHero(guardHeros, 3)));
        Access(msg, kvMsg =>
        {
            // Only r_ok replies are handled. On any other reply, or on one of the error strings
            // below, call is never run.
            if (kvMsg.Cmd.Equals("r_ok"))
            {
                ErlType msgType = kvMsg.getValue("msg");
                if (msgType is ErlString)
                {
                    //no_team       本轮备战队伍未设置
                    //times_limit   攻击荣耀击杀榜
                    //uid_error     被攻击者uid有误，需要重发
                    //cd_limit      攻击cd未结束
                    //hero_sid_input_error  守城英雄非法
                    //index_locked          对方数据已锁定
                    if ("no_team".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_no_team"));
                    }
                    else if ("times_limit".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_times_limit"));
                    }
                    else if ("uid_error".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_uid_error"));
                    }
                    else if ("cd_limit".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_cd_limit"));
                    }
                    else if ("hero_sid_input_error".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_hero_sid_input_error"));
                    }
                    else if ("index_locked".Equals(msgType.getValueString()))
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxt_index_locked"));
                    }
                    else
                    {
                        // Unknown error codes are shown to the player as the raw string.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, msgType.getValueString());
                    }
                    return;
                }
                // Success layout: [battle data, [lineup list, ...], rewards, result, win count,
                // new rank]. Only the first element of the teams array is used.
                ErlArray array = (ErlArray)msgType;
                ErlArray battleArr = (ErlArray)array.Value[0];
                ErlArray teamsArr = (ErlArray)array.Value[1];
                ErlList lineupList = (ErlList)teamsArr.Value[0];
                ErlArray rewardArr = (ErlArray)array.Value[2];
                //胜负结果
                int result = Utils.StrToInt(array.Value[3].getValueString());
                //增加胜利的次数
                int winNum = Utils.StrToInt(array.Value[4].getValueString());
                //新的排名
                int newRank = Utils.StrToInt(array.Value[5].getValueString());
                TeamFightLoadingInfo loadInfo = new TeamFightLoadingInfo();
                loadInfo.FightType = Def.eLoadTeamFightType.GalaxyBattle;
                loadInfo.Team = 1;
                loadInfo.IsLoadNewScene = true;
                loadInfo.FightNewRank = newRank;
                loadInfo.OverData = new GameOverData(rewardArr) {Result = result, WinNum = winNum};
                //我去打别人
                TeamFightUser mTeam = new TeamFightUser();
                mTeam.Uid = UserInfoModel.inst.Uid;
                mTeam.Model = GameUtils.GetUserIconId(UserInfoModel.inst.Style);
                mTeam.Icon = UserInfoModel.inst.Style;
                mTeam.Lv = UserInfoModel.inst.Lv;
                mTeam.Teams = GalaxyBattleModel.inst.ExchangeTeamRole();
                mTeam.Name = UserInfoModel.inst.Nickname;
                mTeam.IsNpc = false;
                loadInfo.Owner = mTeam;
                //别人来打我
                mOpponentRole.RefreshTeams(lineupList);
                loadInfo.Enemy = mOpponentRole;
                // NPC opponents load the level config named by their NpcTeamId, while every player
                // opponent uses one fixed level config key.
                if (mOpponentRole.IsNpc)
                    loadInfo.LevelDB = GameConfig.get<LevelConfig>(mOpponentRole.NpcTeamId);
                else
                    loadInfo.LevelDB = GameConfig.get<LevelConfig>("36100");
                loadInfo.BattleData = battleArr;
                call(loadInfo);
            }
        });
    }

    public void GetGalaxyCombatMessage(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/show_logs");
        this.Access(msg, delegate(ErlKVMessage erl)
        {
            ReadCoLoCallBack(erl, callBack);
        });
    }

    private void ReadCoLoCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // Clearing first means a reply without logs leaves the model's list empty rather than
            // holding old entries.
            GalaxyBattleModel.inst.BattleLogList.Clear();
            ErlList msgArr = msg.Value[1] as ErlList;
            //没有战斗日志，给出提示
            if (msgArr == null)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxtNotFightLog"), Vector3.zero);
                return;
            }
            int arrIndex = 0;
            for (int idx = 0; idx < msgArr.Value.Length; idx++)
            {
                // Fields are read in order with arrIndex, so this order must match the server:
                // result, fight-or-guard flag, old rank, new rank, uid, name, icon, level, time,
                // log id, then two team arrays.
                arrIndex = 0;
                ErlArray recvArr = msgArr.Value[idx] as ErlArray;
                TeamFightLogData t = new TeamFightLogData();
                // Result is true only for the string 1.
                t.Result = recvArr.Value[arrIndex++].getValueString().Equals("1");
                t.FightOrGuard = recvArr.Value[arrIndex++].getValueString();
                t.OldRank = Utils.StrToInt(recvArr.Value[arrIndex++].getValueString());
                t.NowRank = Utils.StrToInt(recvArr.Value[arrIndex++].getValueString());
                t.Uid = recvArr.Value[arrIndex++].getValueString();
                t.Name = recvArr.Value[arrIndex++].getValueString();
                t.Icon = recvArr.Value[arrIndex++].getValueString();
                t.Level = Utils.StrToInt(recvArr.Value[arrIndex++].getValueString());
                t.Time = Utils.StrToLong(recvArr.Value[arrIndex++].getValueString());
                t.LogId = recvArr.Value[arrIndex++].getValueString();
                // With flag 1 the team arrays come with the player's team first; with any other
                // value the enemy's team comes first. Each team array holds its lineup list at
                // element 0, which is read with the log's level.
                if (t.FightOrGuard.Equals("1"))
                {
                    ErlArray eA = recvArr.Value[arrIndex++] as ErlArray;
                    t.MyTeams = TeamFightUser.ReadEnemyTeam(eA.Value[0] as ErlList, t.Level);
                    eA = recvArr.Value[arrIndex++] as ErlArray;
                    t.EnemyTeams = TeamFightUser.ReadEnemyTeam(eA.Value[0] as ErlList, t.Level);
                }
                else
                {
                    ErlArray eA = recvArr.Value[arrIndex++] as ErlArray;
                    t.EnemyTeams = TeamFightUser.ReadEnemyTeam(eA.Value[0] as ErlList, t.Level);
                    eA = recvArr.Value[arrIndex++] as ErlArray;
                    t.MyTeams = TeamFightUser.ReadEnemyTeam(eA.Value[0] as ErlList, t.Level);
                }
                GalaxyBattleModel.inst.BattleLogList.Add(t);
            }
            if (callBack != null) callBack();
        }
    }

    public void GetRankAward( CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/time_award");
        this.Access(msg, delegate(ErlKVMessage erl)
        {
            RankAwardCallBack(erl, callBack);
        });
    }

    /// <summary>
    /// Also called with a null callback by the astrogeddon push handler registered in the
    /// constructor.
    /// </summary>
    public void ChangeRankInfo( CallBack call)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/astrogeddon/get_award_info");
        this.Access(msg, delegate(ErlKVMessage erl)
        {
            ChangeRankCallBack(erl, call);
        });
    }

    private void ChangeRankCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // Reply layout: [current rank, next award Unix time, end of total award Unix time,
            // optional award list]. The raw times go into the galaxy info, and the converted
            // DateTimes go to RankChangeSaveAward.
            ErlArray msgarr = msg.Value[1] as ErlArray;
            ErlInt nowRank = msgarr.Value[0] as ErlInt;
            ErlInt collTotalBasicTime = msgarr.Value[1] as ErlInt;
            System.DateTime changeRankCollTime = Utils.UnixTimeToDateTime(collTotalBasicTime.Value);
            GalaxyBattleModel.inst.GetGalaxyInfo().NextAwardTime = collTotalBasicTime.Value;
            collTotalBasicTime = msgarr.Value[2] as ErlInt;
            GalaxyBattleModel.inst.GetGalaxyInfo().EndTotalAwardTime = collTotalBasicTime.Value;
            System.DateTime changeRankEndTime = Utils.UnixTimeToDateTime(collTotalBasicTime.Value);

            List<AwardData> aData = new List<AwardData> ();
            // If the award slot is not a list, an empty list is still passed to
            // RankChangeSaveAward.
            if (msgarr.Value[3] is ErlList)
            {
                ErlList erlList = msgarr.Value[3] as ErlList;
                for (int i = 0; i < erlList.Value.Length; i++)
                {
                    aData.Add(new AwardData(erlList.Value[i] as ErlArray));
                }
            }

            GalaxyBattleModel.inst.RankChangeSaveAward(aData, nowRank.Value, changeRankCollTime, changeRankEndTime);
            if (callBack != null) callBack();
        }
    }

    private void RankAwardCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            // An atom reply means no award was given. no_award shows a tip, any other atom is
            // ignored, and only a non-atom reply runs the callback.
            if (msg.Value[1] is ErlAtom)
            {
                ErlAtom atom = msg.Value[1] as ErlAtom;
                if (atom.Value.Equals("no_award"))
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("galaxtGetRankReward"), Vector3.zero);
                }
            }
            else
            {
                if (callBack != null) callBack();
            }
        }
    }

    private void ReadInfo(ErlKVMessage msg, CallBack call)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType msgArr = msg.getValue("msg");
            if (msgArr is ErlArray)
            {
                InitGalaxyInfoData(msgArr as ErlArray);
                if (call != null) call();
            }
        }
    }

    public void InitGalaxyInfoData(ErlArray arr)
    {
        // Reads a fixed layout: 0 win count, 1 rank (kept as a string), 2 and 3 award Unix times,
        // 4 total awards, 5 to 9 battle and refresh counts, 10 lineup and guard heroes, 11
        // enemies.
        TeamFightData data = new TeamFightData();
        data.WinNum = Utils.StrToInt(arr.Value[0].getValueString());
        //星际战场排名
        data.RankNum = arr.Value[1].getValueString();
        data.NextAwardTime = Utils.StrToLong(arr.Value[2].getValueString());
        data.NextAwardDateTime = Utils.UnixTimeToDateTime(data.NextAwardTime);
        data.EndTotalAwardTime = Utils.StrToLong(arr.Value[3].getValueString());
        data.EndTotalAwardDateTime = Utils.UnixTimeToDateTime(data.EndTotalAwardTime);
        //终结奖励
        if (arr.Value[4] is ErlList)
        {
            ErlList l = (ErlList)arr.Value[4];
            for (int i = 0; i < l.Value.Length; i++)
            {
                data.TotalAwards.Add(new AwardData((ErlArray)l.Value[i]));
            }
            // The comparer places galaxy coin awards later. The sort is not stable, so the final
            // order of other items is not guaranteed.
            data.TotalAwards.Sort(delegate(AwardData x, AwardData y)
            {
                int xCoin = x.mGoodsType == Def.GoodsResType.GalaxyCoin ? 1 : 0;
                int yCoin = y.mGoodsType == Def.GoodsResType.GalaxyCoin ? 1 : 0;
                return xCoin.CompareTo(yCoin);
            });
        }

        data.SurplusBattleNum = Utils.StrToInt(arr.Value[5].getValueString());
        data.NextPkTime = Utils.StrToLong(arr.Value[6].getValueString());
        data.BuyBattleNum = Utils.StrToInt(arr.Value[7].getValueString());
        data.SurplusRefreshNum = Utils.StrToInt(arr.Value[8].getValueString());
        data.BuyRefreshNum = Utils.StrToInt(arr.Value[9].getValueString());

        // There are exactly three team lists, so the server's lineup array must have at most three
        // entries for teams[i] to stay in range.
        List<string>[] teams = new List<string>[]
        {
            new List<string>(),
            new List<string>(),
            new List<string>()
        };

        if (arr.Value[10] is ErlArray)
        {
            ErlArray altarArr = arr.Value[10] as ErlArray;

            //上阵战斗英雄信息
            ErlArray arrAltarrBattleArr = altarArr.Value[0] as ErlArray;
            for (int i = 0; i < arrAltarrBattleArr.Value.Length; i++)
            {
                ErlArray teamDataArr = arrAltarrBattleArr.Value[i] as ErlArray;
                for (int j = 0; j < teamDataArr.Value.Length; j++)
                {
                    teams[i].Add(teamDataArr.Value[j].getValueString());
                }
            }

            //上阵守城英雄信息
            ErlArray arrAltarrGuardArr = altarArr.Value[1] as ErlArray;
            for (int i = 0; i < arrAltarrGuardArr.Value.Length; i++)
            {
                // Guard hero ids are written into GuardHeros by position. Slots beyond the reply's
                // length keep their earlier contents.
                GalaxyBattleModel.inst.GuardHeros[i] = arrAltarrGuardArr.Value[i].getValueString();
            }
        }

        // Runs even when slot 10 is not an array, in which case three empty teams are passed.
        GalaxyBattleModel.inst.InitGuardTeam(teams);

        if (arr.Value[11] is ErlList)
        {
            ErlList l = (ErlList)arr.Value[11];
            for (int i = 0; i < l.Value.Length; i++)
            {
                data.Enemys.Add(new TeamFightUser((ErlArray)l.Value[i]));
            }
        }

        // The new TeamFightData replaces the model's galaxy info only after every count, award and
        // enemy is filled.
        GalaxyBattleModel.inst.SetGalaxyInfo(data);
    }

    /// <summary>
    /// Joins the heroes of one team with commas and separates teams with semicolons. Example: teams
    /// {a,b}, {c} and {} give a,b;c; because the empty last team adds nothing and no separator
    /// follows the last team.
    /// </summary>
    private string GetTeamArrayStr(List<string>[] teams)
    {
        string str = string.Empty;
        for (int i = 0; i < teams.Length; i++)
        {
            for (int j = 0; j < teams[i].Count; j++)
            {
                str += teams[i][j];
                if (j != teams[i].Count - 1)
                {
                    str += ",";
                }
            }
            if (i != teams.Length - 1)
            {
                str += ";";
            }
        }
        return str;
    }
}
