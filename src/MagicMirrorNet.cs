/*
 * Wraps the magic mirror activity's server calls: move, win, refresh, claiming a progress award
 * and fetching the rank. Each request sends the id of MagicMirrorModel.inst.activityData, and its
 * private handler writes the reply into MagicMirrorModel before running the caller's callback.
 * ReadInfo builds the model from an activity info array: root[0] holds the configuration (progress
 * awards, rank awards, maximum rest count) and root[1] the player's state (counts, first-clear
 * cells, claimed awards, current maps). ReadInfo assigns activityData, so it has to run before any
 * request here reads that id.
 */
using System.Collections.Generic;
using System;

public class MagicMirrorNet : GameNetBase
{
    //移动
    public void MagicMirrorMove(string mapid, int sid, string info, CallBack callBack)
    {
        // map_id is converted from its string form with ToInt, and move_info is passed through as
        // given.
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/magic_mirror");
        msg.addValue("active_sid", new ErlInt(MagicMirrorModel.inst.activityData.id));
        msg.addValue("map_id", new ErlInt(mapid.ToInt()));
        msg.addValue("type", new ErlString("move"));
        msg.addValue("sid", new ErlInt(sid));
        msg.addValue("move_info", new ErlString(info));
        Access(msg, delegate(ErlKVMessage kvl)
        {
            MagicMirrorMoveCallBack(kvl, callBack);
        });
    }

    /// <summary>
    /// The callback runs only when the reply is r_ok and its msg reads exactly "ok". Any other
    /// reply ends without a callback or a message.
    /// </summary>
    private void MagicMirrorMoveCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType data = msg.getValue("msg");
            if (data.getValueString().Equals("ok"))
            {
                if (callBack != null)
                    callBack();
            }
        }
    }

    //通关
    public void MagicMirrorWin(string mapid, CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/magic_mirror");
        msg.addValue("active_sid", new ErlInt(MagicMirrorModel.inst.activityData.id));
        msg.addValue("map_id", new ErlInt(mapid.ToInt()));
        msg.addValue("type", new ErlString("win"));
        Access(msg, delegate(ErlKVMessage kvl)
        {
            MagicMirrorWinCallBack(kvl, callBack);
        });
    }

    /// <summary>
    /// An array reply has three outcomes. magic_mirror_warning overwrites passLevelCount with the
    /// server's count and raises MagicMirrorWarning without running the callback. "ok" increments
    /// both counters. "all_win" sets passLevelCount to the number of current maps.
    /// </summary>
    private void MagicMirrorWinCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType data = msg.getValue("msg");
            MagicMirrorModel model = MagicMirrorModel.inst;
            if (data is ErlArray)
            {
                ErlArray eData = data as ErlArray;
                string result = eData.Value[0].getValueString();
                //魔镜镜界被篡改
                if (result.Equals("magic_mirror_warning"))
                {
                    //告诉我服务器的次数
                    model.passLevelCount = eData.Value[1].getValueString().ToInt();
                    //发送被篡改的事件
                    GlobalEvent.dispatch(eEventName.MagicMirrorWarning);
                }
                else if (result.Equals("ok"))
                {
                    model.passLevelCount++;
                    model.maxPassLevelCount++;
                    if (callBack != null)
                        callBack();
                }
                else if (result.Equals("all_win"))
                {
                    // Example: with 5 maps in nowMaps, passLevelCount becomes 5, whatever it was
                    // before, and maxPassLevelCount still grows by one.
                    model.passLevelCount = model.nowMaps.Count;
                    model.maxPassLevelCount++;
                    if (callBack != null)
                        callBack();
                }
            }
            else
            {
                // all_win can also arrive as a plain value rather than an array, and it is handled
                // the same way.
                if (data.getValueString().Equals("all_win"))
                {
                    model.passLevelCount = model.nowMaps.Count;
                    model.maxPassLevelCount++;
                    if (callBack != null)
                        callBack();
                }
            }
        }
    }

    //刷新镜面
    public void MagicMirrorRefresh(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/magic_mirror");
        msg.addValue("active_sid", new ErlInt(MagicMirrorModel.inst.activityData.id));
        msg.addValue("type", new ErlString("refresh"));
        Access(msg, delegate(ErlKVMessage kvl)
        {
            MagicMirrorRefreshCallBack(kvl, callBack);
        });
    }

    /// <summary>
    /// nowMaps is cleared before the type check, so a non-array reply leaves it empty and does not
    /// run the callback. The new map ids come from element 1 of the reply.
    /// </summary>
    private void MagicMirrorRefreshCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            MagicMirrorModel model = MagicMirrorModel.inst;
            model.nowMaps.Clear();
            ErlType data = msg.getValue("msg");
            if (data is ErlArray)
            {
                ErlArray eData = data as ErlArray;
                eData = eData.Value[1] as ErlArray;

                for (int i = 0; i < eData.Value.Length; i++)
                {
                    model.nowMaps.Add(eData.Value[i].getValueString());
                }
                if (callBack != null)
                    callBack();
            }
        }
    }

    //领取进度奖
    public void MagicMirrorGetAward(string sid, CallBack<List<AwardData>> callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_kiki_score_award");
        msg.addValue("active_sid", new ErlInt(MagicMirrorModel.inst.activityData.id));
        msg.addValue("score", new ErlInt(sid.ToInt()));
        Access(msg, delegate(ErlKVMessage kvl)
        {
            MagicMirrorGetAwardCallBack(kvl, callBack);
        });
    }

    /// <summary>
    /// Each element of msg is parsed as one AwardData. The callback receives the list, even when it
    /// is empty.
    /// </summary>
    private void MagicMirrorGetAwardCallBack(ErlKVMessage msg, CallBack<List<AwardData>> callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            ErlType data = msg.getValue("msg");
            if (data is ErlArray)
            {
                List<AwardData> datas = new List<AwardData>();
                ErlArray eData = data as ErlArray;
                for (int i = 0; i < eData.Value.Length; i++)
                {
                    datas.Add(new AwardData(eData.Value[i] as ErlArray));
                }

                if (callBack != null)
                    callBack(datas);
            }
        }
    }

    //请求排行
    public void MagicMirrorRank(CallBack callBack)
    {
        ErlKVMessage msg = new ErlKVMessage("/sgame/active_port/get_rank");
        msg.addValue("active_sid", new ErlInt(MagicMirrorModel.inst.activityData.id));
        Access(msg, delegate(ErlKVMessage kvl)
        {
            MagicMirrorRankCallBack(kvl, callBack);
        });
    }

    /// <summary>
    /// rankList is cleared first. rankCount comes from element 0 and the entries from element 2,
    /// and each entry's rank is its 1-based position in that list rather than a field sent by the
    /// server.
    /// </summary>
    private void MagicMirrorRankCallBack(ErlKVMessage msg, CallBack callBack)
    {
        if (msg.Cmd.Equals("r_ok"))
        {
            MagicMirrorModel model = MagicMirrorModel.inst;
            model.rankList.Clear();
            ErlType data = msg.getValue("msg");
            if (data is ErlArray)
            {
                ErlArray eData = data as ErlArray;
                model.rankCount = eData.Value[0].getValueString().ToInt();
                eData = eData.Value[2] as ErlArray;

                for (int i = 0; i < eData.Value.Length; i++)
                {
                    RankData rank = new RankData();
                    ErlArray array = eData.Value[i] as ErlArray;
                    rank.rank = i + 1;
                    rank.userId = array.Value[0].getValueString();
                    rank.userName = array.Value[1].getValueString();
                    rank.userIcon = array.Value[2].getValueString().ToInt();
                    rank.userLv = array.Value[3].getValueString().ToInt();
                    rank.vip = array.Value[4].getValueString().ToInt();
                    rank.power = array.Value[5].getValueString().ToInt();
                    model.rankList.Add(rank);
                }

                if (callBack != null)
                    callBack();
            }
        }
    }

    /// <summary>
    /// The end time is the start plus operationTime seconds; for example, an operationTime of 86400
    /// ends the activity one day after the start.
    /// </summary>
    public void ReadInfo(ErlArray root, ActivityData data)
    {
        MagicMirrorModel model = MagicMirrorModel.inst;
        model.activityData = data;
        model.startDateTime = Utils.UnixTimeToDateTime(data.startTime);
        model.overDateTime = model.startDateTime.AddSeconds(data.operationTime);

        //首先是系统设定
        //进度奖
        model.progressAwards.Clear();
        ErlArray array = root.Value[0] as ErlArray;
        // Configuration element 8 lists progress awards as [sid, [award, ...]].
        ErlArray temp = array.Value[8] as ErlArray;
        for (int i = 0; i < temp.Value.Length; i++)
        {
            MagicMirAwardData mmad = new MagicMirAwardData();
            ErlArray rootArray = temp.Value[i] as ErlArray;
            mmad.sid = rootArray.Value[0].getValueString();
            rootArray = rootArray.Value[1] as ErlArray;
            for (int j = 0; j < rootArray.Value.Length; j++)
            {
                mmad.awards.Add(new AwardData(rootArray.Value[j] as ErlArray));
            }
            model.progressAwards.Add(mmad);
        }
        //排行奖
        model.rankAwards.Clear();
        // Configuration element 9 lists rank awards as [minRank, maxRank, [award, ...]].
        temp = array.Value[9] as ErlArray;
        for (int i = 0; i < temp.Value.Length; i++)
        {
            MagicMirAwardData mmad = new MagicMirAwardData();
            ErlArray rootArray = temp.Value[i] as ErlArray;
            int minRank = rootArray.Value[0].getValueString().ToInt();
            int maxRank = rootArray.Value[1].getValueString().ToInt();
            // Example: min 3 and max 3 give rank 3 and show "3". Min 4 and max 10 give show "4~10"
            // and leave rank at its default.
            if (minRank.Equals(maxRank))
            {
                mmad.rank = minRank;
                mmad.show = maxRank.ToString();
            }
            else
            {
                mmad.show = string.Format("{0}~{1}", minRank, maxRank);
            }
            rootArray = rootArray.Value[2] as ErlArray;
            for (int j = 0; j < rootArray.Value.Length; j++)
            {
                mmad.awards.Add(new AwardData(rootArray.Value[j] as ErlArray));
            }
            model.rankAwards.Add(mmad);
        }
        model.maxRestCount = array.Value[10].getValueString().ToInt();

        //自己的
        array = root.Value[1] as ErlArray;
        // Player-state fields sit at fixed indexes: 1 rest count, 2 level play count, 5 passed
        // levels, 8 maximum passed levels.
        model.restCount = array.Value[1].getValueString().ToInt();
        model.levelPlayCount = array.Value[2].getValueString().ToInt();
        model.passLevelCount = array.Value[5].getValueString().ToInt();
        model.maxPassLevelCount = array.Value[8].getValueString().ToInt();
        //先清空
        model.ClearCells();
        // First-clear cells are added only when element 3 is positive and element 4 is an array.
        int is_first = array.Value[3].getValueString().ToInt();
        if (is_first > 0)
        {
            if (array.Value[4] is ErlArray)
            {
                //有首次消除项
                temp = array.Value[4] as ErlArray;
                if (temp.Value.Length != 0)
                {
                    int[] ins = new int[4];
                    for (int i = 0; i < temp.Value.Length; i++)
                    {
                        ErlArray droot = temp.Value[i] as ErlArray;
                        // Each entry [a, [x, y], b] is packed into ins as [x, y, b, a] before a
                        // MirCellData is built from it.
                        ins[2] = droot.Value[2].getValueString().ToInt();
                        ins[3] = droot.Value[0].getValueString().ToInt();
                        droot = droot.Value[1] as ErlArray;
                        ins[0] = droot.Value[0].getValueString().ToInt();
                        ins[1] = droot.Value[1].getValueString().ToInt();
                        model.AddToCell(new MirCellData(ins));
                    }
                }
            }
        }
        // Element 7 lists claimed progress-award sids. Each matching award is flagged isGet, and
        // sids with no match are ignored.
        temp = array.Value[7] as ErlArray;
        for (int i = 0; i < temp.Value.Length; i++)
        {
            MagicMirAwardData mmad = model.progressAwards.Find(o => o.sid.Equals(temp.Value[i].getValueString()));
            if (mmad != null)
                mmad.isGet = true;
        }

        model.nowMaps.Clear();
        // root is reused to hold player element 10, the current map ids, which rebuild nowMaps
        // before the update event is raised.
        root = array.Value[10] as ErlArray;
        for (int i = 0; i < root.Value.Length; i++)
        {
            model.nowMaps.Add(root.Value[i].getValueString());
        }
        GlobalEvent.dispatch(eEventName.MagicMirror12Update);
    }

    /// <summary>
    /// Asks ActivityNet for the activity message of the current activity id, passing the callback
    /// through unchanged.
    /// </summary>
    public void GetInfo(CallBack callBack)
    {
        GameNetBase.getNet<ActivityNet>().GetActivityMessage(MagicMirrorModel.inst.activityData.id, callBack);
    }
}
