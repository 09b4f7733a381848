/*
 * Client side of the arena feature: each public request method builds an ErlKVMessage for one
 * server path and hands it to Access with a delegate, which forwards the reply to a private parser
 * that reads ErlArray fields by position. Most parsers write their results into the
 * ArenaModel.Inst or ArenaMoreModel.Inst singletons before invoking the caller's callback, so the
 * callback can read the updated model. PraseArenaInfo is the central parser, shared by the info
 * and change-opponents requests. It rebuilds the three opponent entries and gives server-described
 * NPC opponents generated names, figures and levels, caching names and figures by rank in this
 * object's dictionaries. Battle reports and fight requests share a role-list text format: roles
 * joined by "|", with "#" between the enemy half and the own half.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 竞技场请求
/// </summary>
public class ArenaNet : GameNetBase
{
    /// <summary>
    /// Names generated since the last opponent rebuild; RandomName creates the list lazily, and
    /// PraseArenaInfo clears it at the start of each rebuild, so RandomName avoids only repeats of
    /// names it produced since then.
    /// </summary>
    private List<string> randomNames;

    /// <summary>
    /// Generated NPC name per rank string, kept for the life of this object, so an NPC at the same
    /// rank shows the same name after every refresh.
    /// </summary>
    private Dictionary<string, string> npcName = new Dictionary<string, string>();

    /// <summary>
    /// Same per-rank cache, holding the NPC figure chosen by RandomHeroFigure.
    /// </summary>
    private Dictionary<string, string> npcStyle = new Dictionary<string, string>();

    /// <summary>
    /// Scene id assigned to player opponents; NPC opponents take theirs from the server reply
    /// instead.
    /// </summary>
    private string arenaLevelId = "33000";
    /// <summary>
    /// 获取竞技场信息
    /// </summary>
    /// <param name="onGetInfoBack"></param>
    public void GetArenaInfo(CallBack<object> onGetInfoBack)
    {
        // The reply's "msg" value is passed on directly, so PraseArenaInfo receives the payload
        // rather than the whole message.
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/get_arena_info");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseArenaInfo(kvMsg.getValue("msg"), onGetInfoBack);
        });
    }
    /// <summary>
    /// Builds a name by joining one random word from WordConfig "0" with one from WordConfig "1"
    /// using "·", and draws again through recursion when the result was already produced since
    /// randomNames was last cleared.
    /// </summary>
    private string RandomName()
    {
        if (randomNames == null)
        {
            randomNames = new List<string>();
        }
        WordConfig wordData = Config.get<WordConfig>("0");
        WordConfig wordData1 = Config.get<WordConfig>("1");
        int index;
        // Integer Random.Range excludes its upper bound, so index stays within 0..Length-1.
        index = UnityEngine.Random.Range(0, wordData.name.Length);
        string str = wordData.name[index];
        index = UnityEngine.Random.Range(0, wordData1.name.Length);
        string str1 = wordData1.name[index];
        string name = str + "·" + str1;
        // Checks against names issued since the last rebuild; a repeat triggers a fresh draw.
        if (randomNames.Contains(name))
        {
            return RandomName();
        }
        else
        {
            randomNames.Add(name);
            return name;
        }
    }
    /// <summary>
    /// Picks one entry uniformly from the heros list of ArenaHeroFigure "1"; the returned string is
    /// stored as an NPC's style.
    /// </summary>
    private string RandomHeroFigure()
    {
        ArenaHeroFigure heroFigureConfig = Config.get<ArenaHeroFigure>("1");
        int index = UnityEngine.Random.Range(0, heroFigureConfig.heros.Length);
        return heroFigureConfig.heros[index];
    }

    /// <summary>
    /// 获取冷却时间
    /// </summary>
    /// <param name="callBack"></param>
    public void GetArenaCDInfo(CallBack<object> callBack)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/get_cool_time");
        // The whole reply is handed to ParseAreanCDInfo, which reads the "msg" field itself.
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            ParseAreanCDInfo(kvMsg, callBack);
        });
    }




    /// <summary>
    /// 解析竞技场信息返回包
    /// </summary>
    /// <param name="mess"></param>
    public void PraseArenaInfo(ErlType mess, CallBack<object> call = null)
    {
        // Non-array replies skip all parsing, but the callback at the end still runs with the
        // previous ArenaInfoData.
        if (mess.GetType() == typeof(ErlArray))
        {
            RoleSkinModel rsModel = RoleSkinModel.inst;
            ErlArray msg = mess as ErlArray;
            // Fields by position: 0 points, 1 highest rank, 3 wait time, 4 free changes, 5
            // challenges left, 6 current rank, 7 change count, 8 challenge count, 9 opponent list.
            ArenaModel.Inst.ArenaPoints = Utils.StrToInt(msg.Value[0].getValueString());
            ArenaModel.Inst.ArenaInfoData.myHightestRank = msg.Value[1].getValueString();
            // m_lastRank must be copied before TheBestRank is overwritten; after these two lines
            // m_lastRank holds the best rank from the previous parse and TheBestRank holds the new
            // one.
            ArenaModel.Inst.m_lastRank = ArenaModel.Inst.TheBestRank;
            ArenaModel.Inst.TheBestRank = Utils.StrToInt(ArenaModel.Inst.ArenaInfoData.myHightestRank);

            ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime = Utils.StrToInt(msg.Value[3].getValueString());
            ArenaModel.Inst.ArenaInfoData.FreeChangeTimes = Utils.StrToInt(msg.Value[4].getValueString());
            ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes = Utils.StrToInt(msg.Value[5].getValueString());
            ArenaModel.Inst.ArenaInfoData.myRank = msg.Value[6].getValueString();

            // CheckShare runs while currentRank still holds the value from the previous parse.
            // currentRank is updated next, and CanShowShareView is evaluated only after that, so
            // these three lines must keep their order.
            ArenaModel.Inst.CheckShare();
            ArenaModel.Inst.currentRank = Utils.StrToInt(ArenaModel.Inst.ArenaInfoData.myRank);
            ArenaModel.Inst.isShowShare = ArenaModel.Inst.CanShowShareView();

            ArenaModel.Inst.ArenaInfoData.ChangeTimes = Utils.StrToInt(msg.Value[7].getValueString());
            ArenaModel.Inst.ArenaInfoData.ChallengeTimes = Utils.StrToInt(msg.Value[8].getValueString());

            // Opponents are rebuilt from scratch on each parse; clearing randomNames lets
            // RandomName reuse names produced during earlier refreshes.
            ArenaModel.Inst.ArenaInfoData.OppoentsInfo.Clear();
            if (randomNames != null)
            {
                randomNames.Clear();
            }
            ErlArray oppoentInfoArray = msg.Value[9] as ErlArray;
            // Exactly three opponents are read, so the server list must have at least three
            // entries; each opponent gets a one-based index string from "1" to "3".
            for (int i = 0; i < 3; i++)
            {
                ArenaOpponentInfo opponentInfo = new ArenaOpponentInfo();
                // Each opponent entry is a pair: element 0 is a kind tag and element 1 is the
                // details array, whose element 0 is the opponent id.
                ErlArray opponentInfoArray = oppoentInfoArray.Value[i] as ErlArray;
                //npc二级
                ErlArray opponentNpcOrPlayerInfoArray = opponentInfoArray.Value[1] as ErlArray;
                opponentInfo.oppoentIndex = (i + 1).ToString();
                opponentInfo.opponentId = opponentNpcOrPlayerInfoArray.Value[0].getValueString();

                // A "npc" tag selects the generated branch; any other tag is parsed as a real
                // player with full data from the server.
                if (opponentInfoArray.Value[0].getValueString() == "npc")
                {
                    // For NPCs the rank string is the cache key, so name and style persist for an
                    // NPC at the same rank across refreshes and opponent changes.
                    opponentInfo.rank = opponentNpcOrPlayerInfoArray.Value[4].getValueString();
                    if (npcName.ContainsKey(opponentInfo.rank))
                    {
                        opponentInfo.name = npcName[opponentInfo.rank];
                    }
                    else
                    {
                        opponentInfo.name = RandomName();
                        npcName.Add(opponentInfo.rank, opponentInfo.name);
                    }
                    if (npcStyle.ContainsKey(opponentInfo.rank))
                    {
                        opponentInfo.style = npcStyle[opponentInfo.rank];
                    }
                    else
                    {
                        opponentInfo.style = RandomHeroFigure();
                        npcStyle.Add(opponentInfo.rank, opponentInfo.style);
                    }
                    opponentInfo.level = opponentNpcOrPlayerInfoArray.Value[2].getValueString();

                    // 镜像竞技对手等级由自己等级 +- 5 级随机
                    int level = UnityEngine.Random.Range(UserInfoModel.inst.Lv - 5, UserInfoModel.inst.Lv + 5);
                    // Integer Random.Range excludes its upper bound, so with Lv 30 the value falls
                    // between 25 and 34, and anything above 120 is clamped to 120. This local
                    // level also drives the per-role levels below.
                    level = level > 120 ? 120 : level;
                    opponentInfo.level = level.ToString();


                    opponentInfo.rank = opponentNpcOrPlayerInfoArray.Value[4].getValueString();//排名
                    opponentInfo.oppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
                    // NPC details: element 4 is the rank, 5 the scene id and 6 the like count; the
                    // scene's LevelConfig supplies the enemy roles.
                    opponentInfo.sceneId = opponentNpcOrPlayerInfoArray.Value[5].getValueString();
                    opponentInfo.likingNum = opponentNpcOrPlayerInfoArray.Value[6].getValueString();
                    // A missing LevelConfig entry is logged. The get result is then checked for
                    // null, and in that case the NPC keeps an empty role list.
                    if (!GameConfig.contains<LevelConfig>(opponentInfo.sceneId))
                    {
                        Log.error("在配置表LevelConfig中找不到id为 " + opponentInfo.sceneId + " 的条目。");
                    }
                    LevelConfig levelConfig = GameConfig.get<LevelConfig>(opponentInfo.sceneId);
                    if (levelConfig != null)
                    {


                        //    根据我的上阵角色、敌方上阵角色数量进行战力匹配
                        List<int> sceneEnemyStages = GameUtils.GetStagesByRoleDataListByTopFight(BagModel.inst.RoleDataList, levelConfig.showEnemys.Length);
                        // 目前配置中level对就是本场景用的角色表
                        int index = 0;
                        // sceneEnemyStages is computed from the player's own role list, with one
                        // entry per enemy slot, and is read by position through index, so it needs
                        // at least showEnemys.Length entries.
                        foreach (string enemyId in levelConfig.showEnemys)
                        {
                            ArenaOpponentRoleInfo opponentRoleInfo = new ArenaOpponentRoleInfo();
                            // DataAnalysisBy fills the role from the enemy id; star then comes
                            // from RoleConfig's originalStar.
                            rsModel.DataAnalysisBy(enemyId, ref opponentRoleInfo);
                            opponentRoleInfo.star = GameConfig.get<RoleConfig>(enemyId).originalStar;
                            // Roles absent from ArenaNpcRoleConfig get a random level from level-5
                            // to level-1 (25 to 29 for level 30) and keep their default fight.
                            // Listed roles take both level and fight from the table.
                            opponentRoleInfo.stage = sceneEnemyStages[index];

                            // 查看竞技场npc表中是否有该等级，没有则随机等级
                            if (!GameConfig.contains("ArenaNpcRoleConfig", opponentRoleInfo.roleSid))
                                opponentRoleInfo.level = UnityEngine.Random.Range(level - 5, level).ToString();
                            else
                            {
                                ConfigData config = GameConfig.get("ArenaNpcRoleConfig", opponentRoleInfo.roleSid);
                                opponentRoleInfo.level = config.Get("level");
                                opponentRoleInfo.fight = Utils.StrToInt(config.Get("fight"));
                            }

                            opponentInfo.oppoentRoleInfos.Add(opponentRoleInfo);
                            index++;
                        }
                    }
                    // NPCs get three null slots, so shRoleInfos has the same slot shape as a
                    // player reply, where an empty slot also becomes null.
                    opponentInfo.shRoleInfos = new List<ArenaOpponentRoleInfo>();
                    opponentInfo.shRoleInfos.Add(null);
                    opponentInfo.shRoleInfos.Add(null);
                    opponentInfo.shRoleInfos.Add(null);

                    // The NPC's total fight is looked up in ArenaNpcRoleConfig by the scene id
                    // rather than by a role id.
                    ConfigData data = GameConfig.get("ArenaNpcRoleConfig", opponentInfo.sceneId);
                    opponentInfo.fight = data.Get("fight");

                }
                else
                {
                    // Player details by position: 1 name, 2 level, 3 style, 4 rank, 5 fight, 6
                    // role list, 7 like count, 8 slot list.
                    opponentInfo.name = opponentNpcOrPlayerInfoArray.Value[1].getValueString();
                    opponentInfo.level = opponentNpcOrPlayerInfoArray.Value[2].getValueString();
                    opponentInfo.style = opponentNpcOrPlayerInfoArray.Value[3].getValueString();
                    opponentInfo.rank = opponentNpcOrPlayerInfoArray.Value[4].getValueString();//排名
                    opponentInfo.fight = opponentNpcOrPlayerInfoArray.Value[5].getValueString();//战斗力
                    opponentInfo.sceneId = arenaLevelId;
                    ErlArray roleEruipArray = opponentNpcOrPlayerInfoArray.Value[6] as ErlArray;
                    opponentInfo.likingNum = opponentNpcOrPlayerInfoArray.Value[7].getValueString();//被赞的数目
                    opponentInfo.oppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
                    // Each role entry is [skin id, star, level, stage]; DataAnalysisBy fills the
                    // remaining role data from the skin id.
                    for (int j = 0; j < roleEruipArray.Value.Length; j++)
                    {
                        ErlArray opponentRoleInfoArray = roleEruipArray.Value[j] as ErlArray;
                        ArenaOpponentRoleInfo opponentRoleInfo = new ArenaOpponentRoleInfo();
                        rsModel.DataAnalysisBy(opponentRoleInfoArray.Value[0].getValueString(), ref opponentRoleInfo);
                        opponentRoleInfo.star = Utils.StrToInt(opponentRoleInfoArray.Value[1].getValueString());
                        opponentRoleInfo.level = opponentRoleInfoArray.Value[2].getValueString();
                        opponentRoleInfo.stage = Utils.StrToInt(opponentRoleInfoArray.Value[3].getValueString());
                        opponentInfo.oppoentRoleInfos.Add(opponentRoleInfo);
                    }
                    opponentInfo.shRoleInfos = new List<ArenaOpponentRoleInfo>();
                    ErlArray shInfoArray = opponentNpcOrPlayerInfoArray.Value[8] as ErlArray;
                    // Slot entries use the same four-field layout, but an empty entry is kept as a
                    // null placeholder so slot positions stay aligned with the server list.
                    for (int j = 0; j < shInfoArray.Value.Length; j++)
                    {
                        ErlArray opponentRoleInfoArray = shInfoArray.Value[j] as ErlArray;
                        if (opponentRoleInfoArray.Value.Length != 0)
                        {
                            ArenaOpponentRoleInfo opponentRoleInfo = new ArenaOpponentRoleInfo();
                            rsModel.DataAnalysisBy(opponentRoleInfoArray.Value[0].getValueString(), ref opponentRoleInfo);
                            opponentRoleInfo.star = Utils.StrToInt(opponentRoleInfoArray.Value[1].getValueString());
                            opponentRoleInfo.level = opponentRoleInfoArray.Value[2].getValueString();
                            opponentRoleInfo.stage = Utils.StrToInt(opponentRoleInfoArray.Value[3].getValueString());
                            opponentInfo.shRoleInfos.Add(opponentRoleInfo);
                        }
                        else
                        {
                            opponentInfo.shRoleInfos.Add(null);
                        }
                    }
                }
                // Opponents are added in server order, so OppoentsInfo index i matches
                // oppoentIndex i+1.
                ArenaModel.Inst.ArenaInfoData.OppoentsInfo.Add(opponentInfo);
            }
        }
        if (call != null)
        {

            // The callback receives the shared ArenaInfoData object itself, not a copy made here.
            call(ArenaModel.Inst.ArenaInfoData);
        }
    }
    /// <summary>
    /// 解析设置防守战队返回
    /// </summary>
    /// <param name="message"></param>
    private void PraseSetArenaTeamInfo(ErlKVMessage message, CallBack<object> call)
    {
        // On "ok" the result is broadcast as ArenaSetTeamDone and the callback is not called; any
        // other reply calls it with false.
        string str = message.getValue("msg").getValueString();
        if (str == "ok")
        {

            GlobalEvent.dispatch(eEventName.ArenaSetTeamDone);
        }
        else
        {
            if (call != null)
            {
                call(false);
            }
        }
    }

    /// <summary>
    /// 解析竞技场历史战报
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void PraseArenaBattleReport(ErlKVMessage msg, CallBack<object> call)
    {
        // Non-array replies produce no callback at all.
        ErlType type = msg.getValue("msg");
        if (type.GetType() == typeof(ErlArray))
        {
            ErlArray msgArray = type as ErlArray;
            List<ArenaBattleReportInfo> battleReportList = new List<ArenaBattleReportInfo>();
            for (int i = 0; i < msgArray.Value.Length; i++)
            {
                ArenaBattleReportInfo battleRprtInfo = new ArenaBattleReportInfo();
                ErlArray reportArray = msgArray.Value[i] as ErlArray;
                // Report fields by position: 0 win flag ("1" means a win), 1 rank change, 2 change
                // way, 3 to 5 opponent name, level and icon, 6 time, 7 log id, 8 role lists, 9 an
                // optional attack or defence marker.
                battleRprtInfo.IsWin = reportArray.Value[0].getValueString() == "1";
                battleRprtInfo.RankChange = reportArray.Value[1].getValueString();
                battleRprtInfo.changeWay = Utils.StrToInt(reportArray.Value[2].getValueString());
                battleRprtInfo.OpponentName = reportArray.Value[3].getValueString();
                battleRprtInfo.OpponentLevel = reportArray.Value[4].getValueString();
                battleRprtInfo.OpponentIcon = reportArray.Value[5].getValueString();
                battleRprtInfo.BattleTime = reportArray.Value[6].getValueString();
                battleRprtInfo.BattleLogId = reportArray.Value[7].getValueString();
                // Field 8 has the form "enemyRoles#ownRoles", with each side joined by "|". An
                // empty value, "-1", or text without "#" leaves both role lists null. For example,
                // "a|b#c" gives enemy roles a and b and own role c.
                if (!string.IsNullOrEmpty(reportArray.Value[8].getValueString()) && !reportArray.Value[8].getValueString().Equals("-1"))
                {
                    string[] oppoentInfos = reportArray.Value[8].getValueString().Split('#');
                    if (oppoentInfos != null && oppoentInfos.Length >= 2)
                    {
                        //------------------敌方信息------------------
                        battleRprtInfo.oppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
                        string[] oppoentRoles = oppoentInfos[0].Split('|');
                        for (int j = 0; j < oppoentRoles.Length; j++)
                        {
                            battleRprtInfo.oppoentRoleInfos.Add(new ArenaOpponentRoleInfo(oppoentRoles[j]));
                        }

                        //-------------------我方信息---------------------
                        battleRprtInfo.myOppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
                        oppoentRoles = oppoentInfos[1].Split('|');
                        for (int j = 0; j < oppoentRoles.Length; j++)
                        {
                            battleRprtInfo.myOppoentRoleInfos.Add(new ArenaOpponentRoleInfo(oppoentRoles[j]));
                        }

                    }
                }
                // Field 9 is read only when present; shorter entries keep AtkOrDef at its default.
                if (reportArray.Value.Length > 9)
                {
                    battleRprtInfo.AtkOrDef = reportArray.Value[9].getValueString().ToInt();
                }
                battleReportList.Add(battleRprtInfo);
            }

            if (call != null)
                call(battleReportList);
        }
    }

    /// <summary>
    /// 从字符串里读取竞技场角色
    /// formate:150610303_6_11_1_10_V#150610303_6_11_1_10_V#150610303_6_11_1_10_V
    /// </summary>
    /// <param name="info"></param>
    /// <param name="s"></param>
    private void SetRoleInfo(ArenaBattleReportInfo info, string s)
    {
        // Parses the same way as the field-8 handling in PraseArenaBattleReport. Empty input,
        // "-1", or fewer than two "#" parts leave info untouched; otherwise both role lists are
        // replaced with roles built from their text alone, with no DataAnalysisBy pass.
        if (string.IsNullOrEmpty(s) || s.Equals("-1")) return;
        string[] ss = s.Split('#');
        if (ss == null || ss.Length < 2) return;
        info.oppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
        string[] sub = ss[0].Split('|');
        for (int i = 0; i < sub.Length; i++)
        {
            info.oppoentRoleInfos.Add(new ArenaOpponentRoleInfo(sub[i]));

        }
        info.myOppoentRoleInfos = new List<ArenaOpponentRoleInfo>();
        sub = ss[1].Split('|');

        for (int i = 0; i < sub.Length; i++)
        {
            info.myOppoentRoleInfos.Add(new ArenaOpponentRoleInfo(sub[i]));
        }
    }

    /// <summary>
    /// 从字符串里读取竞技场角色
    /// formate:臻影_8_44_P_10_V_all|以上_4_5_Q_10_V
    /// </summary>
    /// <param name="oppoent"></param>
    private List<ArenaOpponentRoleInfo> ReadOppoentRole(string oppoent)
    {
        // Returns null rather than an empty list for empty or "-1" input. Otherwise each "|" part
        // becomes a role, which DataAnalysisBy then enriches using the SkinSid parsed from its
        // text.
        if (string.IsNullOrEmpty(oppoent) || oppoent.Equals("-1")) return null;
        RoleSkinModel rsModel = RoleSkinModel.inst;
        List<ArenaOpponentRoleInfo> roleInfoList = new List<ArenaOpponentRoleInfo>();
        string[] oppoents = oppoent.Split('|');
        for (int j = 0; j < oppoents.Length; j++)
        {
            ArenaOpponentRoleInfo opponentRoleInfo = new ArenaOpponentRoleInfo(oppoents[j]);
            rsModel.DataAnalysisBy(opponentRoleInfo.SkinSid, ref opponentRoleInfo);
            roleInfoList.Add(opponentRoleInfo);
        }
        return roleInfoList;
    }

    /// <summary>
    /// 解析购买挑战次数返回
    /// </summary>
    /// <param name="msg"></param>
    private void PraseBuyChallengeTimes(ErlKVMessage msg, CallBack<object> call)
    {
        Log.l("prase buy times==");
        ErlType type = msg.getValue("msg");
        // "ok" reports true and "exceed_today_max" reports false; any other reply leaves the
        // callback uncalled.
        if (type.getValueString() == "ok")
        {
            if (call != null) call(true);
        }
        else if (type.getValueString() == "exceed_today_max")
        {
            if (call != null) call(false);
        }
    }

    /// <summary>
    /// 解析重置冷却时间
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void praseResetChallengeLeftTime(ErlKVMessage msg, CallBack<object> call)
    {
        ErlType type = msg.getValue("msg");
        // Only "ok" calls back; other replies are dropped without notice.
        if (type.getValueString() == "ok")
        {
            if (call != null) call(true);
        }
    }

    /// <summary>
    /// 解析竞技场防守战队
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void parseArenaDefenceTeam(ErlKVMessage msg, CallBack<object> call)
    {
        ErlType type = msg.getValue("msg");
        if (type.GetType() == typeof(ErlArray))
        {
            ErlArray array = type as ErlArray;
            List<string> curCharacters = new List<string>();
            if (array != null)
            {
                // Element 0 holds the defence roles and element 1 the guard roles. Defence roles
                // that are empty or "[]" are skipped, while guard roles are kept exactly as sent.
                ErlArray roleList = array.Value[0] as ErlArray;
                ErlArray altarGuardRoleList = array.Value[1] as ErlArray;

                List<string> guardRoles = new List<string>();

                for (int i = 0; i < roleList.Value.Length; i++)
                {
                    string character = roleList.Value[i].getValueString();
                    if (!string.IsNullOrEmpty(character) && character != "[]")
                        curCharacters.Add(character);
                }

                for (int i = 0; i < altarGuardRoleList.Value.Length; i++)
                    guardRoles.Add(altarGuardRoleList.Value[i].getValueString());

                // Guard roles go into the model, while the filtered defence roles are returned
                // only through the callback.
                ArenaModel.Inst.DefineceGuardFighterRoles = guardRoles;
            }

            if (call != null) call(curCharacters);
        }
    }

    /// <summary>
    /// 解析竞技场积分查看奖励物品返回
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void PraseArenaPointsRewardInfo(ErlKVMessage msg, CallBack<object> call)
    {
        ErlType type = msg.getValue("msg");

        Log.l("msg:", type.getValueString());
        // A new reward info replaces ArenaModel.Inst.RewardInfo on each call, holding each array
        // element as its string value.
        ArenaPointsRewardInfo rewardInfo = new ArenaPointsRewardInfo();
        rewardInfo.PointsRewardGetInfo = new List<string>();
        ErlArray array = type as ErlArray;
        if (array.Value.Length != 0)
        {
            for (int i = 0; i < array.Value.Length; i++)
                rewardInfo.PointsRewardGetInfo.Add(array.Value[i].getValueString());
        }
        ArenaModel.Inst.RewardInfo = rewardInfo;
        if (call != null) call(rewardInfo);
    }

    /// <summary>
    /// 解析请求竞技场积分奖励返回
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void PraseArenaPointsReward(ErlKVMessage msg, CallBack<object> call)
    {
        ErlType type = msg.getValue("msg");
        // Any array reply counts as success; the callback gets true and the array contents are not
        // read.
        if (type.GetType() == typeof(ErlArray))
        {
            if (call != null)
            {
                call(true);
            }
        }
    }

    /// <summary>
    /// 解析战斗返回
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    private void PraseFightData(ErlKVMessage msg, CallBack<object> call)
    {
        ErlType type = msg.getValue("msg");

        if (type.GetType() == typeof(ErlArray))
        {
            ErlArray array = type as ErlArray;
            // Reply layout: element 0 is passed on to the callback, and element 1 is the battle
            // log. The log's element 0 holds statistics, whose first entry carries the score at
            // index 1, and the log's element 2 is the result.
            ErlArray LogData = array.Value[1] as ErlArray;
            ErlArray Statistics = LogData.Value[0] as ErlArray;
            ErlArray HurtTotal = Statistics.Value[0] as ErlArray;
            GameOverData overData = new GameOverData()
            {
                mIntegral = Utils.StrToInt(HurtTotal.Value[1].getValueString()),
                Result = Utils.StrToInt(LogData.Value[2].getValueString())
            };
            // Stored before the callback runs, so the callback can read GameOverData from the
            // model.
            ArenaModel.Inst.GameOverData = overData;

            if (call != null)
            {
                // The callback gets a new one-element ErlArray wrapping reply element 0, not the
                // whole reply.
                ErlArray erl = new ErlArray(1);
                erl.Value[0] = array.Value[0];
                call(erl);
            }
        }
    }



    /// <summary>
    /// 解析冷却时间返回
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="call"></param>
    public void ParseAreanCDInfo(ErlKVMessage msg, CallBack<object> call)
    {
        // i++ walks five fields in fixed order: wait time, challenges left, next challenge time
        // (read as a long), challenged count and bought count. Reordering these lines would shift
        // every field.
        int i = 0;
        ErlArray array = msg.getValue("msg") as ErlArray;
        ArenaModel.Inst.ArenaInfoData.NextChallengeWaitTime = StringKit.toInt(array.Value[i++].getValueString());
        ArenaModel.Inst.ArenaInfoData.LeftchallengeTimes = StringKit.toInt(array.Value[i++].getValueString());
        ArenaMoreModel.Inst.NextChanllengeTiem = StringKit.toLong(array.Value[i++].getValueString());
        ArenaMoreModel.Inst.ChallengedTimes = StringKit.toInt(array.Value[i++].getValueString());
        ArenaMoreModel.Inst.ChallengeBuyTimes = StringKit.toInt(array.Value[i++].getValueString());

        // The callback gets null, so callers read the results from the models.
        if (call != null)
            call(null);

    }

    /// <summary>
    /// 获取竞技场战斗数据
    /// </summary>
    /// <param name="_sceneID"></param>
    /// <param name="oppoentIndex"></param>
    /// <param name="roleIds"></param>
    /// <param name="enemyName"></param>
    /// <param name="enemyIconStyle"></param>
    /// <param name="enemyLv"></param>
    public void GetArenaFightData(string _sceneID, string oppoentIndex, string roleIds, string enemyName, string enemyIconStyle, int enemyLv, CallBack<object> onGetFightData, string guardRoles)
    {
        // Stays empty when no current fight role is set, in which case "targetarray" is sent as an
        // empty string.
        string oppoentStr = string.Empty;
        //敌人信息列表
        if(ArenaModel.Inst.currentFightRole != null)
        {
            List<ArenaOpponentRoleInfo> oppntRoleInfos = ArenaModel.Inst.currentFightRole.oppoentRoleInfos;
            // Builds the "enemy#own" text: enemy roles joined by "|" with no trailing separator,
            // then "#", then the own roles. Enemies A and B with own role C give "A|B#C", the same
            // layout PraseArenaBattleReport splits in field 8.
            for (int i = 0; i < oppntRoleInfos.Count; i++)
            {
                oppoentStr += oppntRoleInfos[i].toString();
                if (i != oppntRoleInfos.Count - 1) oppoentStr += '|';
            }
            //连接符：
            oppoentStr += "#";

            //我方防守信息列表
            oppntRoleInfos = ArenaModel.Inst.currentFightRole.myRoleInfos;
            // "#" is always appended inside this block, so an empty enemy list still yields text
            // such as "#C".
            for (int i = 0; i < oppntRoleInfos.Count; i++)
            {
                oppoentStr += oppntRoleInfos[i].toString();
                if (i != oppntRoleInfos.Count - 1) oppoentStr += '|';
            }
        }
        
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/fight");
        erlKVMsg.addValue("sceneId", new ErlString(_sceneID));
        erlKVMsg.addValue("index", new ErlString(oppoentIndex));
        erlKVMsg.addValue("array", new ErlString(roleIds));
        erlKVMsg.addValue("targetarray", new ErlString(oppoentStr));
        erlKVMsg.addValue("name", new ErlString(enemyName));
        erlKVMsg.addValue("style", new ErlString(enemyIconStyle));
        // Level is the only value sent as an integer; every other field is sent as a string.
        erlKVMsg.addValue("level", new ErlInt(enemyLv));
        erlKVMsg.addValue("altarguardarray", new ErlString(guardRoles));
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseFightData(kvMsg, onGetFightData);
        });
    }
    /// <summary>
    /// 设置竞技场战队
    /// </summary>
    /// <param name="roleIds"></param>
    /// <param name="onSetDefenceTeamScuess"></param>
    public void SetArenaTeam(string roleIds, string guardRoles, CallBack<object> onSetDefenceTeamScuess)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/set_arena_array");
        erlKVMsg.addValue("array", new ErlString(roleIds));
        erlKVMsg.addValue("altarguardarray", new ErlString(guardRoles));
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            // Success is signalled through ArenaSetTeamDone rather than this callback, so the
            // callback only hears about failure.
            PraseSetArenaTeamInfo(kvMsg, onSetDefenceTeamScuess);
        });
    }


    /// <summary>
    /// 获得竞技场积分奖励信息
    /// </summary>
    /// <param name="onGetPointsRewardInfoSuc"></param>
    public void GetArenaPointsRewardInfo(CallBack<object> onGetPointsRewardInfoSuc)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/get_integral_award_info");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseArenaPointsRewardInfo(kvMsg, onGetPointsRewardInfoSuc);
        });
    }
    /// <summary>
    /// 获取竞技场积分奖励
    /// </summary>
    /// <param name="index"></param>
    /// <param name="onGetPointsRewardSuc"></param>
    public void GetArenaPointsReward(string index, CallBack<object> onGetPointsRewardSuc)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/integral_award");
        erlKVMsg.addValue("index", new ErlString(index));
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseArenaPointsReward(kvMsg, onGetPointsRewardSuc);
        });
    }
    /// <summary>
    /// 更换对手请求
    /// </summary>
    /// <param name="onMessageBack"></param>
    public void RequestChangeArenaOpponents(CallBack<object> onMessageBack)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/change_targets");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            // The change reply has the same shape as the arena info reply, so opponents are
            // rebuilt by PraseArenaInfo, and NPCs at ranks seen before keep their cached names and
            // figures.
            PraseArenaInfo(kvMsg.getValue("msg"), onMessageBack);
        });
    }

    /// <summary>
    /// 获取竞技场防守战队
    /// </summary>
    /// <param name="onGetDefenceTeamScuess"></param>
    public void RequestGetDefenceTeam(CallBack<object> onGetDefenceTeamScuess)
    {
        ErlKVMessage erlKvMsg = new ErlKVMessage("/sgame/arena/show_array");
        Access(erlKvMsg, delegate(ErlKVMessage kvMsg)
        {
            parseArenaDefenceTeam(kvMsg, onGetDefenceTeamScuess);
        });
    }

    /// <summary>
    /// 请求购买竞技场次数
    /// </summary>
    /// <param name="onGetChallengeTimeBack"></param>
    public void RequestAddArenaChallengeTimes(CallBack<object> onGetChallengeTimeBack)
    {

        Log.l("add request.............");
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/buy_pk_times");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseBuyChallengeTimes(kvMsg, onGetChallengeTimeBack);
        });
    }

    /// <summary>
    /// 请求重置战斗冷却时间
    /// </summary>
    /// <param name="onResetWaitTimeBack"></param>
    public void RequestResetChallengeLeftTime(CallBack<object> onResetWaitTimeBack)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/clear_cd");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            praseResetChallengeLeftTime(kvMsg, onResetWaitTimeBack);
        });
    }

    /// <summary>
    /// 获取竞技场历史战报
    /// </summary>
    /// <param name="onGetBattleReport"></param>
    public void GetArenaBattleReport(CallBack<object> onGetBattleReport)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/get_arena_log");
        Access(erlKVMsg, delegate(ErlKVMessage kvMsg)
        {
            PraseArenaBattleReport(kvMsg, onGetBattleReport);
        });
    }

    /// <summary>
    /// 一键领取
    /// </summary>
    /// <param name="indexs"></param>
    public void OneGetAwards(string[] indexs, CallBack<List<AwardData>> call)
    {
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/all_integral_award");
        // With null or no indexes, no request is sent and the callback is never called.
        if (indexs != null && indexs.Length > 0)
        {
            string index = "";
            for (int i = 0; i < indexs.Length; i++)
            {
                // Joins the indexes with "," and then trims the trailing comma: {"1","3"} gives
                // "1,3," and then "1,3".
                index += indexs[i] + ",";
            }
            index = index.Substring(0, index.Length - 1);
            erlKVMsg.addValue("index", new ErlString(index));

            Access(erlKVMsg, delegate(ErlKVMessage kvmsg)
            {
                // Only r_ok replies are handled. An array becomes the award list passed to the
                // callback, while a string is logged as an error without calling back.
                if (kvmsg.Cmd == "r_ok")
                {
                    if (kvmsg.getValue("msg") is ErlArray)
                    {
                        if (call != null)
                        {
                            ErlArray array = kvmsg.getValue("msg") as ErlArray;
                            List<AwardData> list = new List<AwardData>();
                            foreach (var temp in array.Value)
                            {
                                AwardData awardData = new AwardData(temp as ErlArray);
                                // Experience entries have the current Exp subtracted, so a
                                // reported 1500 with Exp at 1200 becomes 300.
                                if (awardData.mGoodsType == Def.GoodsResType.exp)
                                {
                                    awardData.mCount -= UserInfoModel.inst.Exp;
                                }
                                list.Add(awardData);
                            }
                            call(list);
                        }
                    }
                    else if (kvmsg.getValue("msg") is ErlString)
                    {
                        var erl = (ErlString)kvmsg.getValue("msg");
                        Log.error(erl.getValueString());
                    }
                }
            });
        }
    }

    /// <summary>
    /// 竞技场扫荡
    /// </summary>
    /// <param name="index"></param>
    /// <param name="costAndCount"></param>
    public void ArenaSweep(int index, int[] costAndCount, CallBack call)
    {
        // A request is sent only for opponent index 1 to 3 and 1 to 5 times. costAndCount holds
        // the cost at position 0 and the times at position 1, and out-of-range input sends nothing
        // and never calls back.
        ErlKVMessage erlKVMsg = new ErlKVMessage("/sgame/arena/sweep");

        //限制对手序号与扫荡次数
        if (index > 0 && index < 4 &&
            costAndCount[1] > 0 && costAndCount[1] < 6)
        {
            erlKVMsg.addValue("index", new ErlInt(index));
            erlKVMsg.addValue("times", new ErlInt(costAndCount[1]));

            Access(erlKVMsg, delegate(ErlKVMessage kvmsg)
            {
                if (kvmsg.Cmd == "r_ok")
                {
                    if (kvmsg.getValue("msg") is ErlString)
                    {
                        var erl = (ErlString)kvmsg.getValue("msg");
                        var str = erl.getValueString();
                        if (str.Equals("ok"))
                        {
                            Log.l("sd: " + costAndCount[0] + " " + costAndCount[1] + " " + index);
                            // On "ok" the cost is deducted locally as rmb, then arena info is
                            // fetched again, and the callback runs only after that refresh
                            // returns.
                            UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, costAndCount[0]);

                            GetArenaInfo(delegate(object obj)
                            {
                                if (call != null)
                                    call();
                            });
                        }
                        else
                        {
                            // Strings other than "ok" are logged and the callback is not called.
                            Log.error(erl.getValueString());
                        }
                    }
                }
            });
        }
    }
}
