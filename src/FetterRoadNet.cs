/*
 * Sends four requests on the "/sgame/practice_port/" routes through the inherited Access method
 * and decodes the nested ErlArray replies. Each reply handler acts only when msg.Cmd is "r_ok". A
 * bare ErlString payload is treated as an error code and shown as a small tip. An array whose
 * first element is the string "practice_term_null" shows the Tips58 date tip and stops without
 * calling back. GetInfo writes everything it decodes into the FetterRoadModel singleton, GetRank
 * and GetAward build lists for their callbacks, and Fight hands the raw array on. GetInfo calls
 * FetterRoadModel.InitSomeCfg before sending, ahead of its reply handler's lookups into LevelData.
 */
using System;
using System.Collections.Generic;


public class FetterRoadNet : GameNetBase
{
    /// <summary>
    /// 获取信息
    /// </summary>
    public void GetInfo(CallBack call, bool once = false)
    {
        // Runs before the request, so the model's config is set up before the reply handler
        // indexes LevelData by chapter id and uses the Find results directly.
        FetterRoadModel.Inst.InitSomeCfg();
        ErlKVMessage kv = new ErlKVMessage("/sgame/practice_port/get_info");
        Access(kv, (msg) =>
        {
            // Replies with any other Cmd are dropped silently, and the callback is not invoked.
            if ("r_ok" == msg.Cmd)
            {
                ErlType type = msg.getValue("msg");
                // A plain string payload is an error code used as the suffix of a Lang key; a code
                // "x" looks up "FetterRoad_x".
                if (type is ErlString)
                {
                    // With once set, both error tips are suppressed so the caller can request
                    // quietly; the callback still runs only on a full success.
                    if (!once)
                    {
                        string eorror = type.getValueString();
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_" + eorror));
                    }
                }
                else
                {
                    ErlArray array = (ErlArray)type;

                    if (array.Value[0] is ErlString && array.Value[0].getValueString().Equals("practice_term_null"))
                    {

                        if (!once)
                        {
                            // Element 1 holds a numeric timestamp converted by STime, and its
                            // year, month and day fill the Tips58 text.
                            DateTime dt = STime.ConvertLongDateTime(array.Value[1].getValueString().ToLong());
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips58", dt.Year, dt.Month, dt.Day));
                        }
                        // Returning here leaves the model untouched and skips the callback.
                        return;
                    }

                    // Element 0 is a record of [FightNum, GettedStarNum, role pairs, star award
                    // ids, chapter progress]; the outer array's elements 1 to 3 are read further
                    // down.
                    ErlArray arr = (ErlArray)array.Value[0];
                    FetterRoadModel.Inst.FightNum = arr.Value[0].getValueString().ToInt();
                    FetterRoadModel.Inst.GettedStarNum = arr.Value[1].getValueString().ToInt();

                    // Each model collection is cleared before it is refilled, so it holds only
                    // what the latest reply lists.
                    FetterRoadModel.Inst.UsedRoleList.Clear();
                    ErlArray userList = (ErlArray)arr.Value[2];
                    for (int i = 0; i < userList.Value.Length; i++)
                    {
                        ErlArray getarr = (ErlArray)userList.Value[i];
                        // Each entry is a pair: a string key and an integer value.
                        FetterRoadModel.Inst.UsedRoleList.Add(getarr.Value[0].getValueString(), getarr.Value[1].getValueString().ToInt());
                    }

                    FetterRoadModel.Inst.GettedStarAward.Clear();
                    ErlArray getarray = (ErlArray)arr.Value[3];
                    for (int i = 0; i < getarray.Value.Length; i++)
                    {
                        FetterRoadModel.Inst.GettedStarAward.Add(getarray.Value[i].getValueString());
                    }

                    FetterRoadModel.Inst.PassLevelId.Clear();
                    ErlArray fyxarray = (ErlArray)arr.Value[4];
                    for (int i = 0; i < fyxarray.Value.Length; i++)
                    {
                        // Each chapter entry is [chapter id, levels], each level is [level id,
                        // WTime, bosses], and each boss is [boss id, WTime].
                        ErlArray fyxChapter = (ErlArray)fyxarray.Value[i];
                        string chapter = fyxChapter.Value[0].getValueString();
                        ErlArray fyxLevel = (ErlArray)fyxChapter.Value[1];
                        for (int j = 0; j < fyxLevel.Value.Length; j++)
                        {
                            ErlArray oneLevel = (ErlArray)fyxLevel.Value[j];
                            // The level is matched by DB.id within the chapter's list, and the
                            // result is dereferenced on the next line, so every chapter and level
                            // id sent must already exist in LevelData.
                            var leveltmp = FetterRoadModel.Inst.LevelData[chapter].Find((l) => { return l.DB.id == oneLevel.Value[0].getValueString(); });
                            leveltmp.WTime = oneLevel.Value[1].getValueString().ToFloat();
                            ErlArray bossarray = (ErlArray)oneLevel.Value[2];
                            for (int k = 0; k < bossarray.Value.Length; k++)
                            {
                                ErlArray oneboss = (ErlArray)bossarray.Value[k];
                                // Boss ids, not level ids, are what this loop adds to PassLevelId.
                                FetterRoadModel.Inst.PassLevelId.Add(oneboss.Value[0].getValueString());
                                // Same precondition as the level lookup: each boss id must be
                                // present in that level's BossData.
                                var bosstmp = leveltmp.BossData.Find((b) => { return b.DB.id == oneboss.Value[0].getValueString(); });
                                bosstmp.WTime = oneboss.Value[1].getValueString().ToFloat();
                            }
                        }
                    }

                    // These two limits sit beside the record in the outer array, at indexes 1 and
                    // 2.
                    FetterRoadModel.Inst.MaxFightNum = array.Value[1].getValueString().ToInt();
                    FetterRoadModel.Inst.MaxUseRoleCount = array.Value[2].getValueString().ToInt();

                    // Element 3 holds four lists of [id, value] pairs, in order: level BTime, boss
                    // BTime, level QTime, boss QTime.
                    ErlArray rightlock = (ErlArray)array.Value[3];

                    ErlArray level = (ErlArray)rightlock.Value[0];
                    for (int i = 0; i < level.Value.Length; i++)
                    {
                        ErlArray oneLevel = (ErlArray)level.Value[i];
                        TempLevelData tmp = FetterRoadModel.Inst.GetLevelData(oneLevel.Value[0].getValueString());
                        // Unlike the WTime lookups above, ids the model does not know are skipped
                        // here.
                        if (tmp != null)
                            tmp.BTime = oneLevel.Value[1].getValueString().ToFloat();
                    }
                    ErlArray boss = (ErlArray)rightlock.Value[1];
                    for (int i = 0; i < boss.Value.Length; i++)
                    {
                        ErlArray oneBoss = (ErlArray)boss.Value[i];
                        TempBossData tmp = FetterRoadModel.Inst.GetBossData(oneBoss.Value[0].getValueString());
                        if (tmp != null)
                            tmp.BTime = oneBoss.Value[1].getValueString().ToFloat();
                    }

                    ErlArray leftlevel = (ErlArray)rightlock.Value[2];
                    for (int i = 0; i < leftlevel.Value.Length; i++)
                    {
                        ErlArray oneLevel = (ErlArray)leftlevel.Value[i];
                        TempLevelData tmp = FetterRoadModel.Inst.GetLevelData(oneLevel.Value[0].getValueString());
                        if (tmp != null)
                            tmp.QTime = oneLevel.Value[1].getValueString().ToFloat();
                    }

                    ErlArray leftBoss = (ErlArray)rightlock.Value[3];
                    for (int i = 0; i < leftBoss.Value.Length; i++)
                    {
                        ErlArray oneBoss = (ErlArray)leftBoss.Value[i];
                        TempBossData tmp = FetterRoadModel.Inst.GetBossData(oneBoss.Value[0].getValueString());
                        if (tmp != null)
                            tmp.QTime = oneBoss.Value[1].getValueString().ToFloat();
                    }

                    // Reached only after every part of the reply has been written to the model.
                    if (call != null)
                        call();
                }

            }
        });
    }
    /// <summary>
    /// 获取排行
    /// </summary>
    /// <param name="call"></param>
    public void GetRank(CallBack<float[], List<RankData>, List<RankData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/practice_port/get_rank");
        // Requests the chapter currently selected in the view, which is AllMainLevelCfg at
        // CurMainLevelIndex, with its id sent as an integer.
        kv.addValue("chapter", new ErlInt(FetterRoadModel.Inst.AllMainLevelCfg[FetterRoadModel.Inst.CurMainLevelIndex].id.ToInt()));
        Access(kv, (msg) =>
        {
            if ("r_ok" == msg.Cmd)
            {
                ErlType type = msg.getValue("msg");
                if (type is ErlString)
                {
                    string eorror = type.getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_" + eorror));
                }
                else
                {
                    // Layout: [0] is an int and [1] is a float from the normal ranking block, and
                    // [2] and [3] come from the all ranking block in the same way.
                    float[] infoArr = new float[4];
                    ErlArray arr = (ErlArray)type;
                    if (arr.Value[0] is ErlString && arr.Value[0].getValueString().Equals("practice_term_null"))
                    {
                        DateTime dt = STime.ConvertLongDateTime(arr.Value[1].getValueString().ToLong());
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips58", dt.Year, dt.Month, dt.Day));
                        return;
                    }
                    List<RankData> normalrank = new List<RankData>();
                    // Each block is [int, float, entries]; a block [3, 1.5, [...]] gives
                    // infoArr[0] = 3 and infoArr[1] = 1.5.
                    ErlArray normalerlarr = (ErlArray)arr.Value[0];
                    infoArr[0] = normalerlarr.Value[0].getValueString().ToInt();
                    infoArr[1] = normalerlarr.Value[1].getValueString().ToFloat();
                    ErlArray normalarray = (ErlArray)normalerlarr.Value[2];
                    for (int i = 0; i < normalarray.Value.Length; i++)
                    {
                        ErlArray valuearr = (ErlArray)normalarray.Value[i];
                        // Entry fields are positional: userId, userName, icon, level, vip, then
                        // hurt parsed as long.
                        RankData data = new RankData()
                        {
                            userId = valuearr.Value[0].getValueString(),
                            userName = valuearr.Value[1].getValueString(),
                            userIcon = valuearr.Value[2].getValueString().ToInt(),
                            userLv = valuearr.Value[3].getValueString().ToInt(),
                            vip = valuearr.Value[4].getValueString().ToInt(),
                            hurt = valuearr.Value[5].getValueString().ToLong(),
                        };
                        normalrank.Add(data);
                    }


                    List<RankData> allrank = new List<RankData>();
                    ErlArray allerlarr = (ErlArray)arr.Value[1];
                    infoArr[2] = allerlarr.Value[0].getValueString().ToInt();
                    infoArr[3] = allerlarr.Value[1].getValueString().ToFloat();
                    ErlArray allarray = (ErlArray)allerlarr.Value[2];
                    for (int i = 0; i < allarray.Value.Length; i++)
                    {
                        ErlArray valuearr = (ErlArray)allarray.Value[i];
                        RankData data = new RankData()
                        {
                            userId = valuearr.Value[0].getValueString(),
                            userName = valuearr.Value[1].getValueString(),
                            userIcon = valuearr.Value[2].getValueString().ToInt(),
                            userLv = valuearr.Value[3].getValueString().ToInt(),
                            vip = valuearr.Value[4].getValueString().ToInt(),
                            hurt = valuearr.Value[5].getValueString().ToLong(),
                            ServerName = valuearr.Value[6].getValueString(),
                        };
                        allrank.Add(data);
                    }
                    // The third element is stored on the model before the callback runs, so the
                    // callback can read endTime.
                    FetterRoadModel.Inst.endTime = arr.Value[2].getValueString().ToFloat();
                    if (call != null)
                        call(infoArr, normalrank, allrank);
                }



            }
        });
    }
    /// <summary>
    /// 挑战
    /// </summary>
    /// <param name="chapter">章</param>
    /// <param name="levle">小关</param>
    /// <param name="boss">boss</param>
    /// <param name="role">角色</param>
    /// <param name="guard">护法卡</param>
    public void Fight(string chapter, string levle, string boss, string role, string guard, CallBack<object> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/practice_port/fight");
        // chapter, levle and boss are sent as integers via ToInt, while role and guard are sent as
        // unchanged strings.
        kv.addValue("sid_zhang", new ErlInt(chapter.ToInt()));
        kv.addValue("sid_kai", new ErlInt(levle.ToInt()));
        kv.addValue("sid", new ErlInt(boss.ToInt()));
        kv.addValue("array", new ErlString(role));
        kv.addValue("altarguardarray", new ErlString(guard));
        Access(kv, (msg) =>
        {
            if ("r_ok" == msg.Cmd)
            {
                ErlType type = msg.getValue("msg");
                if (type is ErlString)
                {
                    string eorror = type.getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_" + eorror));
                }
                else
                {
                    ErlArray array = (ErlArray)type;
                    if (array.Value[0] is ErlString && array.Value[0].getValueString().Equals("practice_term_null"))
                    {
                        DateTime dt = STime.ConvertLongDateTime(array.Value[1].getValueString().ToLong());
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips58", dt.Year, dt.Month, dt.Day));
                        return;
                    }

                    // The array is passed through undecoded, so parsing the fight result is left
                    // to the callback.
                    if (call != null)
                        call(type as ErlArray);
                }      
            }
        });
    }

    /// <summary>
    /// 领取奖励
    /// </summary>
    /// <param name="id">物品id编号</param>
    /// <param name="call"></param>
    public void GetAward(int id, CallBack<List<AwardData>> call)
    {
        ErlKVMessage kv = new ErlKVMessage("/sgame/practice_port/get_star_award");
        kv.addValue("item", new ErlInt(id));
        Access(kv, (msg) =>
        {
            if ("r_ok" == msg.Cmd)
            {
                ErlType type = msg.getValue("msg");
                if (type is ErlString)
                {
                    string eorror = type.getValueString();
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_" + eorror));
                }
                else
                {
                    List<AwardData> datas = new List<AwardData>();
                    ErlArray array = (ErlArray)type;
                    // Only this handler checks the length first, so an empty array reaches the
                    // loop and the callback receives an empty list.
                    if (array.Value.Length > 0 && array.Value[0] is ErlString && array.Value[0].getValueString().Equals("practice_term_null"))
                    {
                        DateTime dt = STime.ConvertLongDateTime(array.Value[1].getValueString().ToLong());
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("FetterRoad_Tips58", dt.Year, dt.Month, dt.Day));
                        return;
                    }
                    for (int i = 0; i < array.Value.Length; i++)
                    {
                        // Each element must itself be an ErlArray, which AwardData's constructor
                        // parses.
                        ErlArray erlarr = (ErlArray)array.Value[i];
                        AwardData data = new AwardData(erlarr);
                        datas.Add(data);
                    }

                    if (call != null)
                        call(datas);
                }

            }
        });
    }
}
