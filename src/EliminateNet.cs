///--------------------------------------------------
///    功能：联盟新手 消除
///    日期：2016-08-28
///--------------------------------------------------

using System.Collections.Generic;
using Lorbebex;


/// <summary>
/// Runs the client side of a board-clearing activity. ReadInfo decodes the server's activity
/// payload into the shared EliminateModel singleton and raises EliminateGetInfo. The request
/// methods post typed commands to one activity port and patch that same model from the replies. The
/// Parse helpers each turn one nested Erlang array into client objects and chain together: both
/// award-config parsers end in ParseAwardsToList, and both board parsers end in ParsePoint. Every
/// request sends the model's actSid, which ReadInfo sets, so ReadInfo must run before any request.
/// Reply handlers act only when the command is r_ok and drop other replies without a log.
/// </summary>
class EliminateNet : GameNetBase
{
    #region Erl=>
    
    /// <summary>
    /// Expects activityArr[0] to be the config tuple and activityArr[1] the player's stage tuple,
    /// both read by fixed position, so a change in slot order on the server shifts every field
    /// below. Returns without touching the model when either argument is null.
    /// </summary>
    public void ReadInfo(ErlArray activityArr, ActivityData data)
    {
        if (activityArr == null || data == null)
            return;

        EliminateModel inst = EliminateModel.inst;

        inst.actSid = data.id;
        inst.startTime = Utils.UnixTimeToDateTime(data.startTime);
        // The end time is the start plus operationTime seconds; for example, a start at 10:00 with
        // operationTime 7200 ends at 12:00.
        inst.overTime = inst.startTime.AddSeconds(data.operationTime);
        inst.activityData = data;

        // Only slots 8 to 12 of the config tuple are read here: rank awards, grade awards, step
        // prices, steps per purchase and the optional YaDianNaPerStep.
        ErlArray arr = (ErlArray)activityArr.Value[0];

        ErlArray rankAwardsArr = (ErlArray)arr.Value[8];
        inst.rankAwardsCfg = this.ParseRankAwardsCfg(rankAwardsArr);
        ErlArray gradeAwardsArr = (ErlArray)arr.Value[9];
        inst.gradeAwardsCfg = this.ParseGradeAwardsCfgs(gradeAwardsArr);

        inst.buySpend = this.ParseBuyStepSpendList((ErlArray)arr.Value[10]);
        inst.buyGetStep = arr.Value[11].getValueString().ToInt();
        // Slot 12 is optional, so a config with only 12 entries leaves YaDianNaPerStep at whatever
        // value the model already held.
        if (arr.Value.Length > 12)
            inst.YaDianNaPerStep = arr.Value[12].getValueString().ToInt();


        //阶段信息
        ErlArray stageArr = (ErlArray)activityArr.Value[1];
        // index advances once per read, so the stage fields must be consumed in exactly this
        // order: purchases made, current steps, steps used, grade, board, claimed grades, rank,
        // history grade.
        int index = 0;

        inst.haveBuyTime = stageArr.Value[index++].getValueString().ToInt();

        inst.curStep = stageArr.Value[index++].getValueString().ToInt();

        inst.haveStepCount = stageArr.Value[index++].getValueString().ToInt();

        inst.grade = stageArr.Value[index++].getValueString().ToInt();

        inst.points = this.ParseMap((ErlArray)stageArr.Value[index++]);

        inst.haveGetGradeList = this.ParseHaveGetAwards((ErlArray)stageArr.Value[index++]);

        inst.rank = stageArr.Value[index++].getValueString().ToInt();

        inst.historyGrade = stageArr.Value[index++].getValueString().ToInt();

        // Dispatched only after every model field is filled, so listeners see the complete state.
        GlobalEvent.dispatch(eEventName.EliminateGetInfo);
    }

    /// <summary>
    /// Converts each entry to an int and keeps the server order; an empty array yields an empty
    /// list.
    /// </summary>
    public List<int> ParseBuyStepSpendList(ErlArray arr)
    {
        List<int> r = new List<int>();

        for (int i = 0; i < arr.Value.Length; i++)
        {
            int spend = arr.Value[i].getValueString().ToInt();
            r.Add(spend);
        }

        return r;
    }

    public ElimPoint[][] ParseMap(ErlArray arr)
    {
        // The board is always 5 by 5, and any cell the server does not list stays null.
        ElimPoint[][] r = new ElimPoint[5][];

        for (int i = 0; i < r.Length; i++)
        {
            r[i] = new ElimPoint[5];
        }

        for (int i = 0; i < arr.Value.Length; i++)
        {
            ElimPoint point = this.ParsePoint((ErlArray)arr.Value[i]);
            // Each point is placed by its own coordinates, not by its position in the array. An x
            // or y outside 0 to 4 throws IndexOutOfRangeException, and when a coordinate repeats,
            // the later point wins.
            r[point.x][point.y] = point;
        }

        return r;
    }

    /// <summary>
    /// Unlike ParseMap, this keeps the server order and places no bound on the coordinates.
    /// </summary>
    public List<ElimPoint> ParseList(ErlArray arr)
    {
        List<ElimPoint> r = new List<ElimPoint>();

        for (int i = 0; i < arr.Value.Length; i++)
        {
            ElimPoint point = this.ParsePoint((ErlArray)arr.Value[i]);
            r.Add(point);
        }

        return r;
    }

    /// <summary>
    /// Expects {{x, y}, type}: the coordinate pair sits in a nested array at slot 0 and the type at
    /// slot 1.
    /// </summary>
    public ElimPoint ParsePoint(ErlArray arr)
    {
        ElimPoint r = new ElimPoint();

        ErlArray arr0 = (ErlArray)arr.Value[0];
        r.x = arr0.Value[0].getValueString().ToInt();
        r.y = arr0.Value[1].getValueString().ToInt();
        r.type = arr.Value[1].getValueString().ToInt();

        return r;
    }

    public List<int> ParseHaveGetAwards(ErlArray arr)
    {
        List<int> r = new List<int>();

        for (int i = 0; i < arr.Value.Length; i++)
        {
            int award = arr.Value[i].getValueString().ToInt();
            r.Add(award);
        }

        return r;
    }

    public List<ElimRankAwardsCfg> ParseRankAwardsCfg(ErlArray arr)
    {
        List<ElimRankAwardsCfg> r = new List<ElimRankAwardsCfg>();

        for (int i = 0; i < arr.Value.Length; i++)
            r.Add(this.ParseRankAwardCfg((ErlArray)arr.Value[i]));

        return r;
    }

    /// <summary>
    /// Each rank band is {min, max, awards}; the awards array is parsed by ParseAwardsToList.
    /// </summary>
    public ElimRankAwardsCfg ParseRankAwardCfg(ErlArray arr)
    {
        ElimRankAwardsCfg r = new ElimRankAwardsCfg();
        r.rankRangeMin = arr.Value[0].getValueString().ToInt();
        r.rankRangeMax = arr.Value[1].getValueString().ToInt();

        ErlArray awardsArr = (ErlArray)arr.Value[2];
        List<AwardData> awards = ParseAwardsToList(awardsArr);
        r.datas = awards;

        return r;
    }

    public List<ElimGradeAwardsCfg> ParseGradeAwardsCfgs(ErlArray arr)
    {
        List<ElimGradeAwardsCfg> r = new List<ElimGradeAwardsCfg>();

        for (int i = 0; i < arr.Value.Length; i++)
            r.Add(this.ParseGradeAwardCfg((ErlArray)arr.Value[i]));

        return r;
    }

    /// <summary>
    /// Each grade entry is {grade, awards}, read in that order.
    /// </summary>
    public ElimGradeAwardsCfg ParseGradeAwardCfg(ErlArray arr)
    {
        ElimGradeAwardsCfg r = new ElimGradeAwardsCfg();

        int index = 0;
        r.grade = arr.Value[index++].getValueString().ToInt();
        r.awards = this.ParseAwardsToList((ErlArray)arr.Value[index++]);

        return r;
    }

    /// <summary>
    /// Each entry must itself be an ErlArray, because the cast throws otherwise; the AwardData
    /// constructor does the decoding.
    /// </summary>
    public List<AwardData> ParseAwardsToList(ErlArray arr)
    {
        List<AwardData> r = new List<AwardData>();

        for (int i = 0; i < arr.Value.Length; i++)
        {
            r.Add(new AwardData((ErlArray)arr.Value[i]));
        }

        return r;
    }

    /// <summary>
    /// Ranks come from list order, not from the payload, so the first entry is rank 1. The model's
    /// rank is reset to 0 first and stays 0 when the player's Uid is absent; a player found in the
    /// third entry gets rank 3.
    /// </summary>
    public List<SPRankData> ParseRankInfo(ErlArray arr)
    {
        List<SPRankData> r = new List<SPRankData>();
        EliminateModel.inst.rank = 0;

        for (int i = 0; i < arr.Value.Length; i++)
        {
            SPRankData data = new SPRankData();
            ErlArray infos = (ErlArray)arr.Value[i];
            int index = 0;
            // Each entry is read as uid, name, icon, level, vip and count, in that order.
            data.Uid = infos.Value[index++].getValueString();
            data.name = infos.Value[index++].getValueString();
            data.icon = infos.Value[index++].getValueString();
            data.lv = infos.Value[index++].getValueString().ToInt();
            data.vip = infos.Value[index++].getValueString().ToInt();
            data.count = infos.Value[index++].getValueString().ToInt();
            data.rank = i + 1;

            r.Add(data);

            if (data.Uid == UserInfoModel.inst.Uid)
            {
                EliminateModel.inst.rank = data.rank;
            }
        }

        return r;
    }

    #endregion



    #region Net/Erl=> Access

    //联盟新手 方块交换
    public void EliminateExchange(ElimPoint x, ElimPoint y, CallBack call)
    {
        // All three board commands use this port and differ only in the type value and their extra
        // fields.
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_eliminate");
        kvmsg.addValue("active_sid", new ErlInt(EliminateModel.inst.actSid));
        kvmsg.addValue("type", new ErlString("exchange"));

        // The two cells are sent as x+y+type joined by '|'. For example, cell (1,2) of type 3 and
        // cell (1,3) of type 4 become 1+2+3|1+3+4.
        string str = x.x + "+" + x.y + "+" + x.type + "|" + y.x + "+" + y.y + "+" + y.type;
        kvmsg.addValue("exchange_info", new ErlString(str));

        Access(kvmsg, (ErlKVMessage msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType _type = msg.getValue("msg");
                if (_type is ErlString)
                {
                    string str1 = _type.getValueString();

                    if (str1.Equals("ok"))
                    {
                        // On ok, one step is spent locally: curStep drops by one and haveStepCount
                        // rises by one, without a count from the server.
                        EliminateModel.inst.curStep--;
                        EliminateModel.inst.haveStepCount++;

                        if (call != null)
                            call();

                    }
                    else if (str1.Equals("active_eliminate_steps_is_not_enough"))
                    {
                        Log.error("步数不足");
                    }
                    else
                        Log.error(str1);
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }


    //联盟新手 消除&&刷新
    public void EliminateClearRefresh(List<EliminatePointWidget> points, CallBack<List<ElimPoint>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_eliminate");
        kvmsg.addValue("active_sid", new ErlInt(EliminateModel.inst.actSid));
        kvmsg.addValue("type", new ErlString("clear_refresh"));

        // The selected widgets are flattened to a string by the model's GetPointsStr.
        kvmsg.addValue("node_info", new ErlString(EliminateModel.inst.GetPointsStr(points)));

        Access(kvmsg, (ErlKVMessage msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType _type = msg.getValue("msg");
                if (_type is ErlString)
                {
                    string str1 = _type.getValueString();

                    // A plain clear_ok reply changes no model field and does not call back; only
                    // the array reply below does.
                    if (str1.Equals("clear_ok"))
                    {


                    }
                    else if (str1.Equals("active_eliminate_two_node_is_not_near"))
                    {
                        Log.error("两个方块不相邻");
                    }
                    else if (str1.Equals("active_eliminate_node_sid_error"))
                    {
                        Log.error("传入方块sid有误");
                    }
                    else
                        Log.error(str1);
                }
                else if (_type is ErlArray)
                {
                    // The array reply is {curStep, grade, rank, new points}. The model is updated
                    // before the callback receives the new points in server order.
                    ErlArray arr = (ErlArray)_type;
                    int index = 0;
                    EliminateModel.inst.curStep = arr.Value[index++].getValueString().ToInt();
                    EliminateModel.inst.grade = arr.Value[index++].getValueString().ToInt();
                    EliminateModel.inst.rank = arr.Value[index++].getValueString().ToInt();
                    if (call != null)
                        call(this.ParseList((ErlArray)arr.Value[index++]));


                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    //购买消除步数
    public void EliminateBuyStep(int times, CallBack call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/active_eliminate");
        kvmsg.addValue("active_sid", new ErlInt(EliminateModel.inst.actSid));
        kvmsg.addValue("type", new ErlString("buy_steps"));

        kvmsg.addValue("times", new ErlInt(times));

        Access(kvmsg, (ErlKVMessage msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType _type = msg.getValue("msg");
                if (_type is ErlString)
                {
                    string str1 = _type.getValueString();

                    if (str1.Equals("rmb_not_enough"))
                    {
                        // A currency shortfall shows a tip to the player; every other string reply
                        // is only logged.
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"));

                    }
                    else
                        Log.error(str1);
                }
                else if (_type is ErlArray)
                {
                    ErlArray arr = (ErlArray)_type;

                    // haveBuyTime grows by the requested count locally, while curStep is replaced
                    // by the server's count from slot 0.
                    EliminateModel.inst.haveBuyTime += times;
                    EliminateModel.inst.curStep = arr.Value[0].getValueString().ToInt();

                    if (call != null)
                        call();


                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }


    //获得消除排行
    public void GetRankInfo(CallBack<List<SPRankData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/get_rank");
        kvmsg.addValue("active_sid", new ErlInt(EliminateModel.inst.actSid));

        Access(kvmsg, (ErlKVMessage msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType _type = msg.getValue("msg");
                if (_type is ErlString)
                {
                    string str1 = _type.getValueString();
                    Log.error(str1);

                }
                else if (_type is ErlArray)
                {
                    // ParseRankInfo also resets and may set the model's rank. It runs only when a
                    // callback is given, so calling with null leaves the model's rank untouched.
                    if (call != null)
                        call(this.ParseRankInfo((ErlArray)_type));


                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }

    public void GetGradeAward(int gradeId, CallBack<List<AwardData>> call)
    {
        ErlKVMessage kvmsg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        kvmsg.addValue("active_sid", new ErlInt(EliminateModel.inst.actSid));
        // The grade id is sent under the key score.
        kvmsg.addValue("score", new ErlInt(gradeId));

        Access(kvmsg, (ErlKVMessage msg) =>
        {
            if (msg.Cmd == "r_ok")
            {
                ErlType _type = msg.getValue("msg");
                if (_type is ErlString)
                {
                    string str1 = _type.getValueString();
                    // Both already_get and no_enough end silently, with no model change and no
                    // callback.
                    if (str1.Equals("already_get"))
                    {

                    }
                    else if (str1.Equals("no_enough"))
                    {

                    }
                    else
                        Log.error(str1);

                }
                else if (_type is ErlArray)
                {
                    // The grade is appended as claimed before the callback runs, with no duplicate
                    // check.
                    EliminateModel.inst.haveGetGradeList.Add(gradeId);

                    if (call != null)
                        call(this.ParseAwardsToList((ErlArray)_type));
                }
                else
                {
                    Log.error("接口返回类型错误");
                }
            }
        });
    }
    #endregion
}
