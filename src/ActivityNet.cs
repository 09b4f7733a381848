/*
 * Sends activity requests to the game server and turns the nested Erlang-term replies into client
 * model objects. Each public request method stores a message kind in mType and a callback in
 * mCallback or getAwardCallBack, then calls Access. Read later switches on mType, runs the
 * matching branch and clears both callbacks, so only the most recent request's kind and callback
 * are held at any time. The full activity list, a single-activity reply and the "send_active" push
 * all pass through ReadActivityData. It reads the shared header fields of every entry and then
 * hands the rest to a per-type parser chosen by the type string. Parsed entries are stored in
 * ActivityModel's activityHash or auxiliaryActHash, or are written straight into a dedicated
 * singleton model and not stored.
 */
using System;
using System.Collections.Generic;

public class ActivityNet : GameNetBase
{
    /// <summary>
    /// Adds the list and share-award paths to the base class's ReconnectAutoAccessList set and
    /// registers the rolling-tip push handler during construction, so that handler exists before
    /// any request is sent.
    /// </summary>
    public ActivityNet()
    {
        ReconnectAutoAccessList = new HashSet<string> { "/sgame/active_port/get_actives", "/sgame/active_port/get_share"};
        InitGlobalMessage();
    }
    
    /// <summary>
    /// Registers one global push handler; it is called only from the constructor, so each
    /// ActivityNet instance registers it once.
    /// </summary>
    private void InitGlobalMessage()
    {
        // Handles "send_active_limit_ld_msg" pushes: a string under key "msg" is appended to
        // TimeLimitLotteryModel.RollingTipsList, and a value of any other type is ignored.
        GlobalNet.addEvent("send_active_limit_ld_msg", (ErlKVMessage msg, Connect _connect) =>
        {
            ErlString notice = msg.getValue("msg") as ErlString;
            if (notice != null)
            {
                // Caps the tip list: a notice is added only while the list holds fewer than 10
                // entries, so with 10 already queued a new notice is dropped rather than replacing
                // an old one.
                if (TimeLimitLotteryModel.inst.RollingTipsList.Count < 10)
                {
                    TimeLimitLotteryModel.inst.RollingTipsList.Add(notice.getValueString());
                }
            }
        }, false);   
    }

    #region ActivityData
    /// <summary>
    /// Receives the reply array for GetReward and GetSelectReward; it is set only by those two
    /// methods and cleared at the end of every Read.
    /// </summary>
    private CallBack<ErlArray> getAwardCallBack;		//领奖回调
    /// <summary>
    /// Parameterless callback for the other requests; each new request overwrites it and Read
    /// clears it, so a reply only ever reaches the callback of the latest request.
    /// </summary>
    private CallBack mCallback;			// 回调
    /// <summary>
    /// Kind of the last request sent; Read uses it to decide how to interpret whatever reply
    /// arrives next, whichever request that reply belongs to.
    /// </summary>
    private mesType mType;		//返回信息类型

    /// <summary>
    /// Requests the full activity list. Read routes the reply to InitActivityDataOK, which parses
    /// it with hidden-id reading enabled and then invokes the callback.
    /// </summary>
    public void InitActivityData(CallBack _callBack)
    {
        mType = mesType.Activity;
        mCallback = _callBack;

        ErlKVMessage message = new ErlKVMessage("/sgame/active_port/get_actives");
        Access(message);
    }

    /**
     * 获取活动列表回调
     * */
    private void InitActivityDataOK(ErlKVMessage messge)
    {
        // The full-list reply is the pair [activities, hiddenIds]; ReadActivityData splits it
        // because isReadHide defaults to true here.
        ErlArray erlArr = (ErlArray)messge.getValue("msg");
        ReadActivityData(erlArr);
        // Runs only after parsing, so the callback already sees the updated models.
        if (mCallback != null)
            mCallback();
    }

    /**
     * 发送分享回调
     * */
    public void SendShareToServer(CallBack _callback)
    {
        // Read invokes the callback only when the reply value is the string "ok"; any other reply
        // drops it.
        mCallback = _callback;
        mType = mesType.SendShareToServer;
        ErlKVMessage message = new ErlKVMessage("/sgame/active_port/game_share");
        Access(message);
    }

    /**
     * 获得一个限时活动数据
     **/
    public void GetActivityMessage(int activitySid, CallBack call = null)
    {
        // Requests one activity by sid. Read wraps the single entry it gets back in a one-element
        // array and parses it without the hidden-id step, so the hidden table stays as it was.
        mType = mesType.GetOneActivity;
        mCallback = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/get_actives_designted");
        kvMsg.addValue("active_sid", new ErlInt(activitySid));
        Access(kvMsg);
    }

    /// <summary>
    /// Fills StolelPracticeModel from an entry whose element 0 is the config tuple and element 1
    /// the player tuple. Award rows and claimed ids are cleared first, so each read replaces
    /// earlier results rather than adding to them.
    /// </summary>
    private void ReadStolePractice(ErlArray arr, ref ActivityData activity)
    {
        StolelPracticeModel model = StolelPracticeModel.inst;
        model.awardList.Clear();
        model.ClearGet();
        ErlArray arr2;
        ErlArray arr1 = arr.Value[0] as ErlArray;
        // Config field 8 lists award rows [need, [award, ...]]; for example a row [3, [a, b]]
        // becomes an SPAwardData with need 3 and two giveItems.
        ErlList awardRowList = arr1.Value[8] as ErlList;
        for (int i = 0; i < awardRowList.Value.Length; i++)
        {
            SPAwardData data = new SPAwardData();
            arr2 = awardRowList.Value[i] as ErlArray;
            data.need = StringKit.toInt(arr2.Value[0].getValueString());
            arr2 = arr2.Value[1] as ErlArray;
            for (int j = 0; j < arr2.Value.Length; j++)
            {
                data.giveItems.Add(new AwardData((arr2.Value[j] as ErlArray)));
            }
            model.awardList.Add(data);
        }
        //最大次数
        model.maxPlayCount = StringKit.toInt(arr1.Value[9].getValueString());
        // From here arr1 is the player tuple, read by position 0 to 5.
        arr1 = arr.Value[1] as ErlArray;
        //玩的次数
        model.playCount = StringKit.toInt(arr1.Value[0].getValueString());
        //今日暴击数
        model.integralOldCount = StringKit.toInt(arr1.Value[1].getValueString());
        //暴击上限
        model.integralMaxCount = StringKit.toInt(arr1.Value[2].getValueString());
        //次数上限
        model.doubleHitOldCount = StringKit.toInt(arr1.Value[3].getValueString());
        //积分
        model.integralCount = StringKit.toInt(arr1.Value[4].getValueString());
        //已领取
        arr2 = arr1.Value[5] as ErlArray;
        // Every claimed id is re-registered with AddToGet after ClearGet emptied the set above.
        for (int i = 0; i < arr2.Value.Length; i++)
        {
            model.AddToGet(StringKit.toInt(arr2.Value[i].getValueString()));
        }




        // Both model times come from the ActivityData header, not from the payload: endTime is the
        // conversion of startTime + operationTime, e.g. 1000 + 500 converts 1500.
        model.startTime = Utils.UnixTimeToDateTime(activity.startTime);
        model.endTime = Utils.UnixTimeToDateTime(activity.startTime + activity.operationTime);
        model.activityData = activity;
    }

    /**
     * 设置许愿
     **/
    public void SendW2Msg(CallBack call, int activityId, int sid)
    {
        // Sends the chosen wish. In Read, a reply array whose first pair starts with the atom rmb
        // raises WishingWellTips and adds that amount to the player's money before the callback
        // runs.
        mCallback = call;
        mType = mesType.WishingWell;

        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/active_wish");
        kvMsg.addValue("active_sid", new ErlInt(activityId));
        kvMsg.addValue("sid", new ErlInt(sid));
        Access(kvMsg);
    }

    /**
	 * 每日累计充值
	 * */
    public void SendEveryDayRecharge(int activityId, int sid, CallBack call)
    {
        // A "condition_err" string reply shows a small tip and skips the callback; only an array
        // reply invokes it.
        mCallback = call;
        mType = mesType.EveryDayRecharge;

        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/get");
        kvMsg.addValue("active_sid", new ErlInt(activityId));
        kvMsg.addValue("sid", new ErlInt(sid));
        Access(kvMsg);
    }

    /**
     * 登陆活动
     * */
    public void GetReward(int activityId, int sid, CallBack<ErlArray> call)
    {
        // Uses getAwardCallBack rather than mCallback, so Read passes the reply array straight to
        // the caller; a reply that is not an array produces no call.
        getAwardCallBack = call;
        mType = mesType.LoginActivity;

        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/checkin");
        kvMsg.addValue("active_sid", new ErlInt(activityId));
        kvMsg.addValue("sid", new ErlInt(sid));
        Access(kvMsg);
    }

    /**
	 * 分享送礼
	 * */
    public void GetShareGiftAward(int activityId, int itemid, CallBack callBack)
    {
        // The callback runs only when the reply value is "ok".
        mType = mesType.GetShareGift;
        mCallback = callBack;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/get_share");
        kvMsg.addValue("active_sid", new ErlInt(activityId));
        kvMsg.addValue("sid", new ErlInt(itemid));
        Access(kvMsg);
    }

    /**
     * 登陆活动
     * */
    public void GetSelectReward(int activityId, int sid, string giveStr, CallBack<ErlArray> call)
    {
        mType = mesType.SelectReward;
        getAwardCallBack = call;
        ErlKVMessage kvMsg = new ErlKVMessage("/sgame/active_port/get_choose");
        kvMsg.addValue("active_sid", new ErlInt(activityId));
        kvMsg.addValue("sid", new ErlInt(sid));
        // The choose_award key is left out entirely for a null or empty giveStr. Read calls
        // getAwardCallBack only when the reply command is "r_ok" and the message's second value is
        // an array.
        if (!string.IsNullOrEmpty(giveStr))
            kvMsg.addValue("choose_award", new ErlString(giveStr));
        Access(kvMsg);
    }

    /**
     * 报名活动
     * 添加一个活动
     * */
    public void addEventSververSendAddActive()
    {
        // Is not called by the constructor and must be invoked to take effect. Each "send_active"
        // push is parsed with isReadHide false, so its payload is a plain activity list and the
        // hidden-id table is untouched; ActivityServerUpdate is raised only after the models are
        // updated.
        GlobalNet.addEvent("send_active", (ErlKVMessage _msg, Connect _connect) =>
        {
            Log.l("ACTIVITY_ADDACTIVITY " + _msg.toJsonString());
            ErlArray erlArr = (ErlArray)_msg.getValue("msg");
            ReadActivityData(erlArr, false);
            GlobalEvent.dispatch(eEventName.ActivityServerUpdate);
        }, false);
    }

    /// <summary>
    /// 解析活动列表
    /// </summary>
    /// <param name="erlArr"></param>
    /// <param name="isReadHide"></param>
    private void ReadActivityData(ErlArray erlArr, bool isReadHide = true)
    {
        // With isReadHide true the payload is [activities, hiddenIds]: the hidden table is cleared
        // and rebuilt from the second element and erlArr is narrowed to the first. With false
        // (push and single-activity replies) erlArr is already the activity list.
        if (isReadHide)
        {
            ActivityModel model = ActivityModel.inst;
            ErlArray hideArr = erlArr.Value[1] as ErlArray;
            erlArr = erlArr.Value[0] as ErlArray;
            model.ActicityGetHideDic.Clear();
            // A missing or non-array second element leaves the hidden table empty after the Clear
            // above; a repeated id is stored once with value 0.
            if (hideArr != null)
            {
                for (int i = 0; i < hideArr.Value.Length; i++)
                {
                    string key = hideArr.Value[i].getValueString();
                    if (!model.ActicityGetHideDic.ContainsKey(key))
                        model.ActicityGetHideDic.Add(key, 0);
                }
            }
        }

        // Each entry is usually [header, playerData, ...]; the header (infoArr) holds id, tip,
        // head icon, sort, type, name, times and desc at positions 0 to 7, and type-specific
        // config from position 8 on.
        for (int index = 0; index < erlArr.Value.Length; index++)
        {
            ErlArray actArr = erlArr.Value[index] as ErlArray;
            ErlArray infoArr;
            // When the first element is not an ErlArray the cast throws, and the whole entry is
            // then used as the header; the per-type parsers below still receive the full entry as
            // actArr.
            try
            {
                infoArr = (ErlArray)actArr.Value[0];
            }
            catch
            {
                infoArr = actArr;
            }

            ActivityData data = new ActivityData();
            data.id = Utils.StrToInt(infoArr.Value[0].getValueString());
            string tipStr = infoArr.Value[1].getValueString();
            // The tip field may carry a reference id after a comma: "x,5" gives tipIcon "x" and
            // refId 5. Without a comma the whole string becomes the icon and refId keeps its
            // default.
            if (tipStr.Contains(","))
            {
                string[] tips = tipStr.Split(',');
                data.tipIcon = tips[0];
                data.refId = Utils.StrToInt(tips[1]);
            }
            else
            {
                data.tipIcon = tipStr;
            }

            data.headIcon = infoArr.Value[2].getValueString();
            // The head field may carry role details after '^', separated by '+': "h^r1+Name+3+txt"
            // gives headIcon "h", gmRoleId "r1", gmRoleName "Name", gmRoleStar 3 and gmRoleDesc
            // "txt". Missing trailing parts leave those fields unset.
            string[] headArr = data.headIcon.Split('^');
            if (headArr.Length > 1)
            {
                data.headIcon = headArr[0];
                headArr = headArr[1].Split('+');
                if (headArr.Length > 0) data.gmRoleId = headArr[0];
                if (headArr.Length > 1) data.gmRoleName = headArr[1];
                if (headArr.Length > 2) data.gmRoleStar = headArr[2].ToInt();
                if (headArr.Length > 3) data.gmRoleDesc = headArr[3];
            }

            data.sort = Utils.StrToInt(infoArr.Value[3].getValueString());
            data.type = infoArr.Value[4].getValueString();
            Log.l("活动" + data.type);
            data.name = infoArr.Value[5].getValueString();

            #region 主界面入口
            // A name containing '^' also adds a main-screen entry from the text after the first
            // '^', split on '+': target, label, icon and an effect flag that is on only for "1".
            // With two parts the head icon is used; with one part the raw text becomes the target
            // and the activity name the label. MainShows is not cleared here, so every read adds a
            // new entry.
            if (data.name.Contains("^"))
            {
                string[] nameArr = data.name.Split('^');
                if (nameArr.Length > 0)
                {
                    data.name = nameArr[0];
                    string[] showArr = nameArr[1].Split('+');
                    if (showArr.Length >= 4)
                        ActivityModel.inst.MainShows.Add(new MainActivityShow() { id = data.id.ToString(), toId = showArr[0], name = showArr[1], icon = showArr[2], effect = showArr[3].Equals("1") });
                    else if (showArr.Length == 3)
                        ActivityModel.inst.MainShows.Add(new MainActivityShow() { id = data.id.ToString(), toId = showArr[0], name = showArr[1], icon = showArr[2] });
                    else if (showArr.Length == 2)
                        ActivityModel.inst.MainShows.Add(new MainActivityShow() { id = data.id.ToString(), toId = showArr[0], name = showArr[1], icon = data.headIcon });
                    else
                        ActivityModel.inst.MainShows.Add(new MainActivityShow() { id = data.id.ToString(), toId = nameArr[1], name = data.name, icon = data.headIcon });
                }
            }
            #endregion

            // Header field 6 holds four numbers in order: startTime, operationTime, getTime and
            // getResultTime; the lottery branches below combine them into a time window.
            ErlArray timeArr = infoArr.Value[6] as ErlArray;
            data.startTime = Utils.StrToLong(timeArr.Value[0].getValueString());
            data.operationTime = Utils.StrToLong(timeArr.Value[1].getValueString());
            data.getTime = Utils.StrToLong(timeArr.Value[2].getValueString());
            data.getResultTime = Utils.StrToLong(timeArr.Value[3].getValueString());
            data.desc = infoArr.Value[7].getValueString();

            // The ActivityConfig is looked up by the type string for every type except the six
            // listed. Five of those load no config here, while active_archery loads its config
            // under a fixed key instead of its type.
            if (!data.type.Equals("active_wish") && !data.type.Equals("active_checkin") && !data.type.Equals("active_seiya_fist")
                && !data.type.Equals("active_saorigo_db") && !data.type.Equals("active_double_fall") && !data.type.Equals("active_archery"))
                data.baseData = GameConfig.get<ActivityConfig>(data.type);
            else if (data.type.Equals("active_archery"))
                data.baseData = GameConfig.get<ActivityConfig>("996");

            // isAuxiliary routes the entry to auxiliaryActHash keyed by type. isSave false marks a
            // case that has written its data into its own model, so the entry is stored in neither
            // table.
            bool isAuxiliary = false;
            bool isSave = true;
            switch (data.type)
            {
                case "active_lucky_draw_extra":
                    // Keeps config field 8 of the header as the raw payload without parsing it.
                    data.obj = (actArr.Value[0] as ErlArray).Value[8] as ErlArray;
                    break;
                case "active_consume_buy":
                    // isGet comes back through the out argument and is true when any tier has
                    // reached its threshold without having been claimed.
                    data.obj = readActivityConsumeBuy(actArr, out data.isGet);
                    break;
                case "active_exchange":
                    data.obj = readActivityExChange(actArr, ref data);
                    break;
                case "active_collect":
                    data.obj = readCollectActivity(actArr, ref data);
                    break;
                case "active_rank":
                    data.obj = readActivityRank(infoArr.Value[8] as ErlArray);
                    break;
                case "active_collect_rank":
                    data.obj = readActRankDataInfo(actArr, infoArr);
                    break;
                case "active_vip_exchange":
                    data.obj = readVipChangeActivity(actArr);
                    break;
                case "active_super_draw":
                    data.obj = readLotteryActivityNew(actArr, infoArr);
                    break;
                case "active_super_draw_exchange":
                    data.obj = readLotteryActivityExChange(actArr);
                    break;
                case "active_share":
                    data.obj = readActivityShareGift(actArr);
                    break;
                case "active_welfare_growth":
                    isAuxiliary = true;
                    data.obj = readWelfareActivity(actArr);
                    break;
                case "active_total_cash":
                    data.obj = readTotalCashActivity(actArr);
                    break;
                case "active_cash_times":
                    data.obj = readTotalCashRateActivity(actArr, ref data);
                    break;
                case "active_total_consume":
                    data.obj = readTotalConsumeActivity(actArr);
                    break;
                // Builds the lottery window. With startTime 1000, getTime 60, operationTime 3600
                // and getResultTime 7200: start is 1060, end is 4600 and all is 8260. With
                // getResultTime 100, all would be 1160, which is below end and is raised to 4600,
                // so all never comes before end.
                case "active_lucky_draw":
                    {
                        long start = data.startTime + data.getTime;
                        long end = data.startTime + data.operationTime;
                        long all = start + data.getResultTime;
                        if (all < end) all = end;
                        TimeLimitLotteryModel.inst.InitActivityData(data.startTime, start, end, all);
                        TimeLimitLotteryModel.inst.ActivityUID = data.id;
                        // The player data for this type is element 1 of the entry and is passed
                        // separately from the header.
                        ParseTimeLimitActivty(infoArr, actArr.Value[1] as ErlArray);
                        isSave = false;
                    }
                    break;
                case "active_limit_sumon":
                    ReadTimeSpeciaLottery(data, infoArr, actArr.Value[1] as ErlArray);
                    isSave = false;
                    break;
                // The exchange list must be on the model before ReadTimeLimitExchange runs,
                // because that method reads ExchangeGoodsList and returns early when it is null.
                case "active_exchange_limit_ld":
                    TimeLimitLotteryModel.inst.ActivityExchangeUID = data.id;
                    TimeLimitLotteryModel.inst.ExchangeGoodsList = ParseTimelimitExChange(actArr);
                    ReadTimeLimitExchange();
                    isSave = false;
                    break;
                // The vip information is read from header field 7, the slot that the generic code
                // above already stored as desc.
                case "active_wish":
                    data.obj = ReadW2Message(actArr);
                    WishingWellModel.Instance.SetVipMsgForErlArray(infoArr.Value[7] as ErlArray);
                    WishingWellModel.Instance.SetActivityData(data);
                    isSave = false;
                    break;
                // Besides being stored in activityHash below, the entry's id is kept in the static
                // ACT_WISHING_ID.
                case "active_wishing":
                    data.obj = ReadWishingData(actArr);
                    ActivityModel.ACT_WISHING_ID = data.id;
                    break;
                // The payload is a bool that is true only when player field 1 reads "1".
                case "active_first_cash_double":
                    data.obj = actArr.Value[1].getValueString().Equals("1");
                    break;
                // The payload is the list of the player's field-1 values as strings.
                case "active_one_cash_double":
                    {
                        ErlArray cashArr = actArr.Value[1] as ErlArray;
                        List<string> cashList = new List<string>();
                        for (int i = 0; i < cashArr.Value.Length; i++)
                        {
                            cashList.Add(cashArr.Value[i].getValueString());
                        }
                        data.obj = cashList;
                    }
                    break;
                // Config rows come from header field 8 and counts from element 1 of the entry as
                // [id, count] pairs. For each config row every pair is scanned and a matching id
                // sets currentGiveCount, so a row with no pair keeps its default.
                case "active_give_cash":
                    {
                        List<ActiveGiveCashData> giveList = new List<ActiveGiveCashData>();
                        ErlArray giveArr = infoArr.Value[8] as ErlArray;
                        for (int i = 0; i < giveArr.Value.Length; i++)
                        {
                            ActiveGiveCashData giveData = ActiveGiveCash(giveArr.Value[i] as ErlArray);
                            ErlArray countArr = actArr.Value[1] as ErlArray;
                            for (int j = 0; j < countArr.Value.Length; j++)
                            {
                                ErlArray countItem = countArr.Value[j] as ErlArray;
                                string giveId = countItem.Value[0].getValueString();
                                if (giveId.Equals(giveData.id))
                                    giveData.currentGiveCount = Utils.StrToInt(countItem.Value[1].getValueString());
                            }
                            giveList.Add(giveData);
                        }
                        data.obj = giveList;
                    }
                    break;
                // The update event is raised with the ActivityData before it is stored below, so
                // at that moment activityHash may still hold the previous object for this id.
                case "active_day_cash":
                    data.obj = ReadEveryDayRecharge(actArr);
                    GlobalEvent.dispatch(eEventName.EveryDayRechargeUpdate, data);
                    break;
                case "active_festival_fall":
                    data.obj = readFestivalExChange(infoArr.Value[8] as ErlArray, actArr);
                    break;
                case "active_notice":
                    data.obj = readActivityNoticeData(infoArr);
                    break;
                // The parser may reuse the DiscountSevenDayData already stored under this id, so
                // purchase counts survive re-reads; the red-point check runs only after obj is
                // assigned on the same ActivityData.
                case "active_seven_day_discount":
                    data.obj = ReadDiscountSevenAct(data, infoArr.Value[8] as ErlArray, actArr);
                    data.isGet = ActivityModel.inst.CheckDiscountSevendayRedPoint(data);
                    break;
                case "active_rank_power":
                    data.obj = ReadFightValueMessage(actArr);
                    break;
                // The login data lives in LoginActivityModel, and the refresh event fires only
                // after that model is filled.
                case "active_checkin":
                    ReadLoginActivity(actArr, data);
                    GlobalEvent.dispatch(eEventName.LoginActivityRefaresh);
                    isSave = false;
                    break;
                case "active_kiki":
                    ReadKikiActivity(actArr, data);
                    isSave = false;
                    break;
                // Header field 8 is the question config and player field 1 the question state;
                // ReadQuestionAct chooses the mode from the config.
                case "active_answer":
                    ReadQuestionAct(data, infoArr.Value[8] as ErlArray, actArr.Value[1] as ErlArray);
                    isSave = false;
                    break;
                case "active_more_times":
                    data.obj = ReadDoubleActivity(infoArr.Value[8] as ErlArray);
                    break;
                // Player field 1 is today's draw count. The entry goes into soulBoxActDict, where
                // a known id is replaced, and also into activityHash because isSave stays true.
                case "active_soul_draw":
                    {
                        int playTimes = StringKit.toInt(actArr.Value[1].getValueString());
                        data.obj = ReadSoulBoxLotteryAct(infoArr.Value[8] as ErlArray, data.id, playTimes);
                        if (SoulBoxLotteryMainModel.inst.soulBoxActDict.ContainsKey(data.id))
                            SoulBoxLotteryMainModel.inst.soulBoxActDict[data.id] = data;
                        else
                            SoulBoxLotteryMainModel.inst.soulBoxActDict.Add(data.id, data);
                        GlobalEvent.dispatch(eEventName.UpdateSoulBoxLottery);
                    }
                    break;
                case "active_double_fall":
                    ReadDoubleDropActivity(actArr, data);
                    isSave = false;
                    break;
                // Parses in place: startTime and the other times may be overwritten from the
                // payload before the entry is stored under its id.
                case "active_single_cash":
                    ReadOnceRechargeAcitivity(actArr, ref data);
                    break;
                case "active_seiya_fist":
                    ReadStolePractice(actArr, ref data);
                    isSave = false;
                    break;
                case "active_year_gift":
                    GameNetBase.getNet<YearGiftNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                // The ActivityData is handed to KlotskiModel before the two Klotski readers run on
                // the same entry.
                case "active_klotski":
                    KlotskiModel.inst.ActivityData = data;
                    GameNetBase.getNet<KlotskiNet>().ReadArdwadInfo(actArr);
                    GameNetBase.getNet<KlotskiNet>().ReadInfo(actArr);
                    isSave = false;
                    break;
                case "active_day_draw":
                    ReadActLotteryCardsData(actArr);
                    isSave = false;
                    break;
                case "active_saorigo_db":
                    GameNetBase.getNet<MissYarnNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_snowman":
                    GameNetBase.getNet<SnowmanNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_anniversary_cake":
                    GameNetBase.getNet<AnniversarySnowmanNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_sea_pillar":
                    OceanColumnsModel.inst.ActivityData = data;
                    ReadOceanColumnsData(actArr);
                    isSave = false;
                    break;
                case "active_magic_mirror":
                    GameNetBase.getNet<MagicMirrorNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_anniversary_gift":
                    GameNetBase.getNet<AnniversaryGiftNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_eliminate":
                    GameNetBase.getNet<EliminateNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_popular_king":
                    GameNetBase.getNet<AnniversaryMoodsKingNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_group_buy":
                    GameNetBase.getNet<GroupBuyNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_lucky_fruit":
                    LapaActivityModel.Inst.ActivityData = data;
                    GameNetBase.getNet<LapaActivityNet>().ParseGetInfo(actArr);
                    isSave = false;
                    break;
                case "active_puzzle":
                    PuzzleModel.inst.AData = data;
                    GameNetBase.getNet<PuzzleNet>().ReadInfo(actArr);
                    isSave = false;
                    break;
                case "active_happy_egg":
                    GameNetBase.getNet<HappyGashaponNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                case "active_theme_draw":
                    GameNetBase.getNet<TopicLotteryNet>().ReadInfo(actArr, data);
                    isSave = false;
                    break;
                // The cases from here on hand the entry to other nets but leave isSave true, so
                // these entries are also stored in activityHash, except for an active_celebration
                // entry that is skipped.
                case "active_want":
                    GameNetBase.getNet<WishTreeNet>().ReadInfo(actArr, data);
                    break;
                case "active_rotate_party":
                    GameNetBase.getNet<SpinPartyNet>().ReadInfo(actArr, data);
                    break;
                case "active_force_card":
                    GameNetBase.getNet<LimitorceSummonNet>().ReadInfo(actArr, data);
                    break;
                case "active_happy_buy":
                    GameNetBase.getNet<HappybuyNet>().ReadInfo(actArr, data);
                    break;
                case "active_fishing":
                    GameNetBase.getNet<FishingNet>().ReadInfo(actArr, data);
                    break;
                case "active_archery":
                    GameNetBase.getNet<ArcheryNet>().ReadInfo(actArr, data);
                    break;
                case "active_lucky_call":
                    GameNetBase.getNet<LuckSummonNet>().ReadInfo(actArr, data);
                    break;
                case "active_money_box":
                    GameNetBase.getNet<GoldFlipNet>().RetInfo(actArr, data);
                    break;
                case "active_celebration":
                    // For the celebration type, once its data is set, a later read skips this
                    // entry. Entries after it in the same list are still read.
                    if (NewYearActsModel.Inst.m_ActData != null)
                        continue;
                    // Header field 8 and player field 1 are passed apart from the full entry.
                    GameNetBase.getNet<NewYearActsNet>().ReadInfo(infoArr.Value[8] as ErlArray, actArr.Value[1] as ErlArray, data);
                    break;
                case "active_hero_link":
                    GameNetBase.getNet<SaintiaActivityNet>().ReadInfo(actArr, data);
                    break;
                case "active_lucky_wheel":
                    GameNetBase.getNet<SaintiaActivityNet>().GetLottery(actArr, data);
                    break;
                case "active_time_checkin":
                    GameNetBase.getNet<SaintiaActivityNet>().GetLoginInfo(actArr, data);
                    break;
                case "active_hero_guess":
                    GameNetBase.getNet<SaintiaActivityNet>().GetVoteInfo(actArr, data);
                    break;
                case "active_fb":
                    GameNetBase.getNet<SaintiaCopyNet>().ReadInfo(actArr, data);
                    break;
                case "active_limited_title":
                    GameNetBase.getNet<SaintiaActivityNet>().ReadTitleInfo(actArr, data);
                    break;
            }

            // A type that no case handles keeps isSave true and is stored with obj left unset.
            if (!isSave)
                continue;

            if (isAuxiliary)
            {
                // Auxiliary entries are keyed by type, so a second entry of the same type replaces
                // the first.
                if (ActivityModel.inst.auxiliaryActHash.ContainsKey(data.type))
                    ActivityModel.inst.auxiliaryActHash[data.type] = data;
                else
                    ActivityModel.inst.auxiliaryActHash.Add(data.type, data);
            }
            else
            {
                // A super-draw entry whose show-award table is empty is left out of activityHash,
                // so any copy stored earlier under the same id remains.
                if (data.type == "active_super_draw")
                {
                    LotteryActivityData lottery = data.obj as LotteryActivityData;
                    if (lottery.LotteryShowAwardDatas.Count <= 0 || lottery.LotteryShowAwardDatas == null)
                        continue;
                }
                // A known id replaces the stored entry, which is how a push or a single-activity
                // read updates the list in place.
                if (ActivityModel.inst.activityHash.ContainsKey(data.id))
                    ActivityModel.inst.activityHash[data.id] = data;
                else
                    ActivityModel.inst.activityHash.Add(data.id, data);
            }
        }
    }
    #endregion

    #region 封装信息
    /// <summary>
    /// 单笔充值活动
    /// </summary>
    /// <param name="array"></param>
    /// <param name="now"></param>
    private void ReadOnceRechargeAcitivity(ErlArray array, ref ActivityData now)
    {
        // Element 0 is the header. restTime starts at 0 and restDateTime at the current time, and
        // both keep those defaults unless the override below applies.
        ErlArray configArr = array.Value[0] as ErlArray;
        now.restTime = 0;
        now.restDateTime = STime.getNowDateTime();
        ErlArray timeArr = configArr.Value[6] as ErlArray;
        // When header time field 0 equals 3, the times are read from positions 1 to 5 instead,
        // replacing the values read by the generic code. restDateTime then becomes now plus
        // restTime seconds, so a restTime of 600 gives ten minutes from now.
        if ((timeArr.Value[0] as ErlInt).Value == 3)
        {
            now.startTime = (timeArr.Value[1] as ErlInt).Value;
            now.operationTime = (timeArr.Value[2] as ErlInt).Value;
            now.getTime = (timeArr.Value[3] as ErlInt).Value;
            now.getResultTime = (timeArr.Value[4] as ErlInt).Value;
            now.restTime = (timeArr.Value[5] as ErlInt).Value;
            now.restDateTime = now.restDateTime.AddSeconds(now.restTime);
        }

        OnceRecharge recharge = new OnceRecharge();
        // Config rows are [sid, rmb, giveNum, allCount, awards]. A repeated sid reuses the entry
        // already in recharge: rmb and allCount are overwritten and the awards are appended, and
        // the entry is registered only once.
        configArr = configArr.Value[8] as ErlArray;
        for (int i = 0; i < configArr.Value.Length; i++)
        {
            bool isExist = true;
            ErlArray entryArr = configArr.Value[i] as ErlArray;
            string sid = entryArr.Value[0].getValueString();
            OnceEntryData entry = recharge.GetEntryWithID(sid);
            if (entry == null)
            {
                entry = new OnceEntryData();
                entry.sid = sid;
                isExist = false;
            }
            entry.rmb = Utils.StrToInt(entryArr.Value[1].getValueString());
            int giveNum = Utils.StrToInt(entryArr.Value[2].getValueString());
            // A giveNum of 0 or less keeps the entry's previous giveNum and files the row's awards
            // under fixAward; a positive one makes them selectable, so giveNum 2 with three awards
            // puts all three into selectAward.
            if (giveNum > 0)
                entry.giveNum = giveNum;
            entry.allCount = Utils.StrToInt(entryArr.Value[3].getValueString());
            ErlArray awardArr = entryArr.Value[4] as ErlArray;
            for (int j = 0; j < awardArr.Value.Length; j++)
            {
                AwardData award = new AwardData(awardArr.Value[j] as ErlArray);
                if (giveNum > 0)
                    entry.selectAward.Add(award);
                else
                    entry.fixAward.Add(award);
            }
            if (!isExist)
                recharge.SetToEntry(entry);
        }

        // Player records are read only when element 1 is a list; any other type leaves the record
        // set empty.
        if (array.Value[1] is ErlList)
        {
            ErlList recordList = array.Value[1] as ErlList;
            for (int i = 0; i < recordList.Value.Length; i++)
            {
                ErlArray recordArr = recordList.Value[i] as ErlArray;
                OnceEntryRecord record = new OnceEntryRecord();
                record.sid = recordArr.Value[0].getValueString();
                record.rmb = Utils.StrToInt(recordArr.Value[1].getValueString());
                record.hCount = Utils.StrToInt(recordArr.Value[2].getValueString());
                record.sCount = Utils.StrToInt(recordArr.Value[3].getValueString());
                recharge.SetToRechargeRecord(record);
            }
        }
        // obj is set before the refresh event is raised, so listeners see the parsed data.
        now.obj = recharge;
        GlobalEvent.dispatch(eEventName.OnceRechargeRefresh, now);
    }

    /// <summary>
    /// 读取捣蛋活动
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="data"></param>
    private void ReadKikiActivity(ErlArray arr, ActivityData data)
    {
        // Actdata is set first; element 0's field 8 is the config and element 1 the player tuple.
        KikiPrankModel model = KikiPrankModel.inst;
        model.Actdata = data;
        ErlArray configArr = (arr.Value[0] as ErlArray).Value[8] as ErlArray;
        ErlArray selfArr = arr.Value[1] as ErlArray;
        List<int> gotList = new List<int>();
        ErlArray gotArr = selfArr.Value[8] as ErlArray;
        // When player field 8 is not an array the method stops here: every other Kiki list keeps
        // the values from the previous read and no refresh event is raised.
        if (gotArr == null)
            return;
        for (int i = 0; i < gotArr.Value.Length; i++)
        {
            gotList.Add(StringKit.toInt(gotArr.Value[i].getValueString()));
        }

        // Each list is cleared just before it is refilled, so repeated reads do not accumulate.
        model.PlayGameCost.Clear();
        ErlList costList = configArr.Value[0] as ErlList;
        for (int i = 0; i < costList.Value.Length; i++)
        {
            model.PlayGameCost.Add(new AwardData(costList.Value[i] as ErlArray));
        }

        model.ErrorResultPoints = StringKit.toInt(configArr.Value[2].getValueString());
        model.ErrorResultAwards.Clear();
        ErlList errorList = configArr.Value[3] as ErlList;
        for (int i = 0; i < errorList.Value.Length; i++)
        {
            model.ErrorResultAwards.Add(new AwardData(errorList.Value[i] as ErlArray));
        }

        // Buy-cost rows [key, [p1, p2, ...]] become key → {1: p1, 2: p2, ...}; for example [5,
        // [10, 20]] maps 5 to {1: 10, 2: 20}.
        ErlList buyList = configArr.Value[1] as ErlList;
        model.KikiBuyTimesCost.Clear();
        for (int i = 0; i < buyList.Value.Length; i++)
        {
            Dictionary<int, int> costDic = new Dictionary<int, int>();
            ErlArray buyArr = buyList.Value[i] as ErlArray;
            int key = StringKit.toInt(buyArr.Value[0].getValueString());
            ErlArray priceArr = buyArr.Value[1] as ErlArray;
            for (int j = 0; j < priceArr.Value.Length; j++)
            {
                costDic.Add(j + 1, StringKit.toInt(priceArr.Value[j].getValueString()));
            }
            model.KikiBuyTimesCost.Add(key, costDic);
        }

        // Points rows are [id, awards]; get is true when the id, as an int, is in the claimed list
        // read from player field 8.
        ErlList pointsList = configArr.Value[4] as ErlList;
        model.KikiPointsInfos.Clear();
        for (int i = 0; i < pointsList.Value.Length; i++)
        {
            ErlArray pointArr = pointsList.Value[i] as ErlArray;
            KikiPointsInfo info = new KikiPointsInfo();
            info.id = pointArr.Value[0].getValueString();
            info.targetPoints = StringKit.toInt(pointArr.Value[0].getValueString());
            List<AwardData> awards = new List<AwardData>();
            ErlList awardList = pointArr.Value[1] as ErlList;
            for (int j = 0; j < awardList.Value.Length; j++)
            {
                awards.Add(new AwardData(awardList.Value[j] as ErlArray));
            }
            info.get = false;
            if (gotList.Contains(StringKit.toInt(info.id)))
                info.get = true;
            info.pointsAwards = awards;
            model.KikiPointsInfos.Add(info);
        }

        // Player fields 0 and 2 to 7 fill the counters and the can-get awards; field 1 is not
        // read, and field 8 was used above as the claimed ids.
        model.MyPoints = StringKit.toInt(selfArr.Value[0].getValueString());
        model.CurrentBuyedTimes = StringKit.toInt(selfArr.Value[2].getValueString());
        model.CurrentChangeCount = StringKit.toInt(selfArr.Value[3].getValueString());
        model.CurrentChangeSpeed = StringKit.toInt(selfArr.Value[4].getValueString());
        model.CurrentChangeWaitTime = StringKit.toInt(selfArr.Value[5].getValueString());
        model.CurrentCanGetPoints = StringKit.toInt(selfArr.Value[6].getValueString());
        ErlList canGetList = selfArr.Value[7] as ErlList;
        model.CurrentCanGetDatas.Clear();
        for (int i = 0; i < canGetList.Value.Length; i++)
        {
            model.CurrentCanGetDatas.Add(new AwardData(canGetList.Value[i] as ErlArray));
        }
        // The event is raised only after the full read has finished.
        GlobalEvent.dispatch(eEventName.KikiPrankOpenRefresh);
    }

    /// <summary>
    /// 读取海之柱活动
    /// </summary>
    /// <param name="oarr"></param>
    private void ReadOceanColumnsData(ErlArray oarr)
    {
        // Config fields are read in sequence from position 8 with a running index: fight awards,
        // click awards, rank awards, then four numbers at positions 11 to 14. The player tuple is
        // read the same way from position 0.
        OceanColumnsModel model = OceanColumnsModel.inst;
        int index = 8;
        ErlArray dataArr = oarr.Value[0] as ErlArray;

        ErlArray fightAwards = dataArr.Value[index++] as ErlArray;
        model.FightAward.Clear();
        for (int i = 0; i < fightAwards.Value.Length; i++)
        {
            model.FightAward.Add(new AwardData(fightAwards.Value[i] as ErlArray));
        }

        ErlArray clickAwards = dataArr.Value[index++] as ErlArray;
        model.ClickAwardData.Clear();
        for (int i = 0; i < clickAwards.Value.Length; i++)
        {
            ErlArray clickArr = clickAwards.Value[i] as ErlArray;
            OceanColumnsClickAwardData clickData = new OceanColumnsClickAwardData();
            // A click award's id is its times value in string form, so times 50 gives id "50".
            clickData.times = clickArr.Value[0].getValueString().ToInt();
            clickData.id = clickData.times.ToString();
            ErlArray awards = clickArr.Value[1] as ErlArray;
            for (int j = 0; j < awards.Value.Length; j++)
            {
                clickData.awards.Add(new AwardData(awards.Value[j] as ErlArray));
            }
            model.ClickAwardData.Add(clickData);
        }

        // Rank award rows are [minRank, maxRank, awards].
        ErlArray rankAwards = dataArr.Value[index++] as ErlArray;
        model.RankAwardData.Clear();
        for (int i = 0; i < rankAwards.Value.Length; i++)
        {
            ErlArray rankArr = rankAwards.Value[i] as ErlArray;
            OceanColumnsRankAwardData rankData = new OceanColumnsRankAwardData();
            rankData.minRank = rankArr.Value[0].getValueString().ToInt();
            rankData.maxRank = rankArr.Value[1].getValueString().ToInt();
            ErlArray awards = rankArr.Value[2] as ErlArray;
            for (int j = 0; j < awards.Value.Length; j++)
            {
                rankData.awards.Add(new AwardData(awards.Value[j] as ErlArray));
            }
            model.RankAwardData.Add(rankData);
        }

        model.MyMaxPlayTimes = dataArr.Value[index++].getValueString().ToInt();
        model.MaxBossBlood = dataArr.Value[index++].getValueString().ToInt();
        model.FightTime = dataArr.Value[index++].getValueString().ToInt();
        model.WarningTime = dataArr.Value[index++].getValueString().ToInt();

        // The index restarts at 0 for the player tuple in element 1.
        index = 0;
        dataArr = oarr.Value[1] as ErlArray;
        model.MyHistoryClickTime = dataArr.Value[index++].getValueString().ToLong();
        model.MyHistoryFatestTime = dataArr.Value[index++].getValueString().ToInt();
        model.MyLeftPlayTimes = dataArr.Value[index++].getValueString().ToInt();
        model.MyClickTimes = dataArr.Value[index++].getValueString().ToLong();
        // Claimed click awards are stored as a set: a repeated key is skipped and every key maps
        // to 1.
        ErlArray gotArr = dataArr.Value[index++] as ErlArray;
        model.HadGetClickAward.Clear();
        for (int i = 0; i < gotArr.Value.Length; i++)
        {
            string key = gotArr.Value[i].getValueString();
            if (!model.HadGetClickAward.ContainsKey(key))
                model.HadGetClickAward.Add(key, 1);
        }
    }

    /// <summary>
    /// 双倍掉落活动
    /// </summary>
    /// <param name="array"></param>
    /// <param name="data"></param>
    private void ReadDoubleDropActivity(ErlArray array, ActivityData data)
    {
        SDrop drop = null;
        ErlInt erl;
        ErlAtom atom;
        // Reads the drop list at position 8 of the array passed in, each row [atom, typeInts,
        // itemInts]; the time window comes from the header values already read into data.
        ErlArray dropArr = array.Value[8] as ErlArray;
        ErlArray item, list;
        DoubleDropData dropData = new DoubleDropData();
        dropData.SetTime(data.startTime, data.operationTime);
        for (int i = 0; i < dropArr.Value.Length; i++)
        {
            item = dropArr.Value[i] as ErlArray;
            atom = item.Value[0] as ErlAtom;
            // The atom chooses the drop path: normal, elite, guard, boss, cloth or maze.
            switch (atom.Value)
            {
                case "normal":
                    drop = new SDrop(SDrop.PathType.CommonFuben);
                    break;
                case "elite":
                    drop = new SDrop(SDrop.PathType.EliteFuben);
                    break;
                case "guard":
                    drop = new SDrop(SDrop.PathType.GuardAthena);
                    break;
                case "boss":
                    drop = new SDrop(SDrop.PathType.BossFight);
                    break;
                case "cloth":
                    drop = new SDrop(SDrop.PathType.ClothFight);
                    break;
                case "maze":
                    drop = new SDrop(SDrop.PathType.Maze);
                    break;
            }
            // An empty or non-array type list or item list skips that part of the row; item ids
            // are converted from ints to strings.
            list = item.Value[1] as ErlArray;
            if (list != null && list.Value.Length > 0)
            {
                for (int k = 0; k < list.Value.Length; k++)
                {
                    erl = list.Value[k] as ErlInt;
                    drop.AddToType(erl.Value);
                }
            }
            list = item.Value[2] as ErlArray;
            if (list != null && list.Value.Length > 0)
            {
                for (int k = 0; k < list.Value.Length; k++)
                {
                    erl = list.Value[k] as ErlInt;
                    drop.AddToItem(erl.Value.ToString());
                }
            }
            dropData.AddDropToList(drop);
        }
        // Each read replaces the model's whole DoubleDrop object.
        ActivityModel.inst.DoubleDrop = dropData;
    }

    /// <summary>
    /// 登陆活动
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="data"></param>
    private void ReadLoginActivity(ErlArray arr, ActivityData data)
    {
        // EndTime is the converted startTime plus operationTime seconds, e.g. start S with 7200
        // gives two hours after S; Clear runs before any row is added.
        LoginActivityModel.inst.EndTime = Utils.UnixTimeToDateTime(data.startTime).AddSeconds(data.operationTime);
        LoginActivityModel.inst.Clear();
        ErlInt erl;
        ErlArray list = arr.Value[0] as ErlArray;
        list = list.Value[8] as ErlArray;

        ErlArray array;
        AwardData award;
        LoginActivityData loginData;
        // 读活动奖励
        for (int i = 0; i < list.Value.Length; i++)
        {
            loginData = new LoginActivityData();
            loginData.giveList = new List<AwardData>();
            array = list.Value[i] as ErlArray;
            // An optional third field "icon,roleId,a+b" sets mainIcon, roleId and the talk lines
            // split on '+'. Fewer than three comma parts leave those fields unset, and empty
            // pieces are dropped by RemoveEmptyEntries.
            if (array.Value.Length > 2)
            {
                string[] str = array.Value[2].getValueString().Split(new char[] { ',' },
                    StringSplitOptions.RemoveEmptyEntries);
                if (str.Length >= 3)
                {
                    loginData.mainIcon = str[0];
                    loginData.roleId = str[1].ToInt();
                    loginData.talk = str[2].Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            erl = array.Value[0] as ErlInt;
            loginData.id = erl.Value;
            array = array.Value[1] as ErlArray;
            for (int j = 0; j < array.Value.Length; j++)
            {
                award = new AwardData(array.Value[j] as ErlArray);
                loginData.giveList.Add(award);
            }
            LoginActivityModel.inst.AddLogin(loginData);
        }
        // 读上次领取时间
        ErlArray dayArr = arr.Value[1] as ErlArray;
        erl = dayArr.Value[0] as ErlInt;
        LoginActivityModel.inst.DAY = erl.Value;
        erl = dayArr.Value[1] as ErlInt;
        LoginActivityModel.inst.NOW = erl.Value;

        // The two checks run only after DAY, NOW and mActivityData are all set.
        LoginActivityModel.inst.mActivityData = data;
        LoginActivityModel.inst.CheckDay();
        LoginActivityModel.inst.CheckGiveState();
    }

    /// <summary>
    /// 战力排行
    /// </summary>
    /// <param name="arr"></param>
    private List<FightValueRewardData> ReadFightValueMessage(ErlArray arr)
    {
        ErlInt erl;
        ErlList conditionList;
        ErlArray giveArr;
        ErlArray alreadyGets;
        #region 获取已领取的信息
        List<int> alreadyGetList = new List<int>();
        // Claimed ids come from player field 1; a null Value skips the loop and leaves the list
        // empty.
        alreadyGets = arr.Value[1] as ErlArray;
        if (alreadyGets.Value != null)
        {
            for (int i = 0; i < alreadyGets.Value.Length; i++)
            {
                erl = alreadyGets.Value[i] as ErlInt;
                alreadyGetList.Add(erl.Value);
            }
        }
        #endregion

        // Config rows at header field 8 are [id, conditions, awards, jump]. The threshold is the
        // second value of the first condition, so [[k, 50000]] gives fightValue 50000.
        arr = (arr.Value[0] as ErlArray).Value[8] as ErlArray;
        List<FightValueRewardData> rewardList = new List<FightValueRewardData>();
        for (int i = 0; i < arr.Value.Length; i++)
        {
            FightValueRewardData fvrd = new FightValueRewardData();
            ErlArray rowArr = arr.Value[i] as ErlArray;
            erl = rowArr.Value[0] as ErlInt;
            fvrd.id = erl.Value;

            conditionList = rowArr.Value[1] as ErlList;
            giveArr = conditionList.Value[0] as ErlArray;
            erl = giveArr.Value[1] as ErlInt;
            fvrd.fightValue = erl.Value;

            ErlArray fightList = rowArr.Value[2] as ErlArray;
            for (int ii = 0; ii < fightList.Value.Length; ii++)
            {
                giveArr = fightList.Value[ii] as ErlArray;
                AwardData data = new AwardData(giveArr);
                fvrd.giveList.Add(data);
            }
            fvrd.jump = rowArr.Value[3].getValueString();
            // get is true when the row id is in the claimed list.
            fvrd.get = alreadyGetList.Contains(fvrd.id);
            rewardList.Add(fvrd);
        }
        return rewardList;
    }

    /// <summary>
    /// 从Erl转换到对象
    /// </summary>
    /// <returns></returns>
    private SEveryDayRecharge ReadEveryDayRecharge(ErlArray erlArr)
    {
        EDReChargeData ecData;
        ErlArray arr, array, array2, awardArr;

        SEveryDayRecharge everyDayRecharge = new SEveryDayRecharge();

        // Element 1 is the player tuple [perDay, claimedSids]; the config rows are read later from
        // the header's field 8.
        arr = erlArr.Value[1] as ErlArray;
        array = arr.Value[0] as ErlArray;

        bool isEDExist;
        int day, giveResult;
        // Each pair [day, amount] has its amount converted with GetTwRmbToDiamond and is passed to
        // AddToBuyDataList(i + 1, amount). i advances only when that call returns true, so a false
        // return offers the same pair again. The day value is used only by SaveMaxBuyDay.
        for (int i = 0; i < array.Value.Length; )
        {
            array2 = array.Value[i] as ErlArray;

            int day_ = ((ErlInt)array2.Value[0]).Value;		//第几天
            int count_ = ((ErlInt)array2.Value[1]).Value;		// 充了多少
            count_ = GameUtils.GetTwRmbToDiamond(count_);
            if (everyDayRecharge.AddToBuyDataList(i + 1, count_))
            {
                i++;
            }
            everyDayRecharge.SaveMaxBuyDay(day_);
        }

        // Claimed reward sids; a null or empty array adds none.
        array = arr.Value[1] as ErlArray;
        if (array.Value != null && array.Value.Length > 0)
        {
            for (int i = 0; i < array.Value.Length; i++)
            {
                everyDayRecharge.AddRewardSidList(((ErlInt)array.Value[i]).Value);
            }
        }

        arr = erlArr.Value[0] as ErlArray;
        arr = arr.Value[8] as ErlArray;
        // Config rows are [day, [key, value], giveNum, awards, jump]. A row whose day matches an
        // existing dayDataList entry merges into it: awards are appended and giveNum keeps the
        // larger value, while the condition and jump come only from the first row.
        for (int i = 0; i < arr.Value.Length; i++)
        {
            isEDExist = false;
            ecData = null;
            array = arr.Value[i] as ErlArray;
            day = Utils.StrToInt(array.Value[0].getValueString());
            for (int j = 0; j < everyDayRecharge.dayDataList.Count; j++)
            {
                if (day == everyDayRecharge.dayDataList[j].day)
                {
                    isEDExist = true;
                    ecData = everyDayRecharge.dayDataList[j];
                    break;
                }
            }
            if (ecData == null)
            {
                ecData = new EDReChargeData();
                ecData.day = day;
                array2 = array.Value[1] as ErlArray;
                // When the condition key is "day", its value sets GetMaxRewardDay for the whole
                // object and the entry's rmb stays unset; otherwise the value becomes the entry's
                // rmb.
                if (array2.Value[0].getValueString().Equals("day"))
                    everyDayRecharge.GetMaxRewardDay = Utils.StrToInt(array2.Value[1].getValueString());
                else
                    ecData.rmb = Utils.StrToInt(array2.Value[1].getValueString());
                ecData.jump = array.Value[4].getValueString();
            }

            giveResult = Utils.StrToInt(array.Value[2].getValueString());
            if (giveResult > ecData.giveNum)
                ecData.giveNum = giveResult;
            array2 = array.Value[3] as ErlArray;
            for (int j = 0; j < array2.Value.Length; j++)
            {
                awardArr = array2.Value[j] as ErlArray;
                // A positive giveNum on the row puts its awards into selectRewardList, otherwise
                // into giveRewardList; giveNum 1 with two awards makes two selectable rewards.
                if (giveResult > 0)
                    ecData.selectRewardList.Add(readAward(awardArr));
                else
                    ecData.giveRewardList.Add(readAward(awardArr));
            }
            if (!isEDExist) everyDayRecharge.dayDataList.Add(ecData);
        }

        return everyDayRecharge;
    }

    /// <summary>
    /// 许愿
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private List<WishingWellData> ReadW2Message(ErlArray erlArr)
    {
        List<WishingWellData> dataList = new List<WishingWellData>();
        ErlString erl;

        ErlArray array = erlArr.Value[0] as ErlArray;

        ErlArray curArr;
        WishingWellData wwData;
        ErlArray wishingArr = array.Value[8] as ErlArray;

        // Player field 1 is a bare int, stored as the buy count on the model before the rows are
        // read.
        ErlInt buyTime = erlArr.Value[1] as ErlInt;
        WishingWellModel.Instance.buyNum = buyTime.Value;

        for (int i = 0; i < wishingArr.Value.Length; i++)
        {
            wwData = new WishingWellData();
            // Rows are [index, [[k, need], ...], _, "{min,max}"]; need is the second value of the
            // first cost pair.
            array = wishingArr.Value[i] as ErlArray;
            wwData.index = array.Value[0].getValueString().ToByte();
            curArr = array.Value[1] as ErlArray;

            curArr = curArr.Value[0] as ErlArray;
            wwData.need = (curArr.Value[1] as ErlInt).Value;
            erl = array.Value[3] as ErlString;
            // The range string is split on braces and commas, so "{10,20}" gives min "10" and max
            // "20"; both stay strings.
            string[] arr2 = erl.Value.Split(new char[] { '{', ',', '}' }, StringSplitOptions.RemoveEmptyEntries);
            wwData.min = arr2[0];
            wwData.max = arr2[1];
            dataList.Add(wwData);
        }
        return dataList;
    }

    /// <summary>
    /// 充值回馈活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<OnceReChargeData> readOnceReCharget(ErlArray erlArr, out bool isGet)
    {
        ErlArray recordsArr;
        isGet = false;
        recordsArr = erlArr.Value[1] as ErlArray;
        MyList<OnceReChargeData> uList = new MyList<OnceReChargeData>();
        OnceReChargeData onceData;
        for (int i = 0; i < recordsArr.Value.Length; i++)
        {
            ErlArray recordArr = recordsArr.Value[i] as ErlArray;
            onceData = new OnceReChargeData();
            onceData.id = Utils.StrToInt(recordArr.Value[0].getValueString());
            onceData.buyNum = Utils.StrToInt(recordArr.Value[1].getValueString());
            onceData.getNum = Utils.StrToInt(recordArr.Value[2].getValueString());
            uList.Add(onceData);
        }

        ErlArray erlArr2 = erlArr.Value[0] as ErlArray;
        erlArr2 = erlArr2.Value[8] as ErlArray;
        BetterList<OnceReChargeData> oList = new BetterList<OnceReChargeData>();
        for (int n = 0; n < erlArr2.Value.Length; n++)
        {
            ErlArray tierArr = erlArr2.Value[n] as ErlArray;
            onceData = new OnceReChargeData();
            onceData.id = Utils.StrToInt(tierArr.Value[0].getValueString());
            onceData.maxNum = Utils.StrToInt(tierArr.Value[1].getValueString());
            onceData.awardArr = readAwardArr(tierArr.Value[2] as ErlArray);

            OnceReChargeData onceData2 = uList.Find(p => p.id == onceData.id);
            if (onceData2 != null)
            {
                if (onceData2.getNum >= onceData.maxNum)
                    onceData.state = 3;
                else
                {
                    if (onceData2.buyNum > onceData.getNum)
                    {
                        onceData.state = 2;
                        isGet = true;
                    }
                    else
                        onceData.state = 1;
                }
            }
            else
            {
                onceData.state = 1;
            }

            oList.Add(onceData);
        }
        return oList;
    }

    /// <summary>
    /// 消费累计回馈
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<AddUpConsumeData> readAddUpConsume(ErlArray erlArr, out bool isGet)
    {
        ErlArray playerArr;
        isGet = false;
        playerArr = erlArr.Value[1] as ErlArray;
        ErlArray gotIdsArr = playerArr.Value[0] as ErlArray;
        int nowNum = Utils.StrToInt(playerArr.Value[1].getValueString());
        MyList<int> uList = new MyList<int>();
        for (int i = 0; i < gotIdsArr.Value.Length; i++)
        {
            uList.Add(Utils.StrToInt(gotIdsArr.Value[i].getValueString()));
        }

        ErlArray erlArr2 = erlArr.Value[0] as ErlArray;
        erlArr2 = erlArr2.Value[8] as ErlArray;
        BetterList<AddUpConsumeData> oList = new BetterList<AddUpConsumeData>();
        AddUpConsumeData addData;
        for (int n = 0; n < erlArr2.Value.Length; n++)
        {
            ErlArray tierArr = erlArr2.Value[n] as ErlArray;
            addData = new AddUpConsumeData();
            addData.id = Utils.StrToInt(tierArr.Value[0].getValueString());
            addData.maxPlan = addData.id;
            addData.nowPlan = nowNum;
            ErlArray tArr = tierArr.Value[1] as ErlArray;
            addData.awardArr = readAwardArr(tArr);
            int state = uList.Find(p => p == addData.id);
            if (state != 0)
            {
                addData.state = 3;
            }
            else
            {
                if (addData.nowPlan >= addData.maxPlan)
                {
                    isGet = true;
                    addData.state = 2;
                }
                else
                    addData.state = 1;
            }

            oList.Add(addData);
        }
        return oList;
    }

    /// <summary>
    /// 读取活动兑换配置
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<ActivityExChangeData> readActivityExChange(ErlArray erlArr, ref ActivityData now)
    {
        ErlArray array;
        // Player field 1 lists [id, doneCount] pairs, which are turned into a lookup by id.
        array = erlArr.Value[1] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray exChangedArr = array.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(exChangedArr.Value[0].getValueString()), Utils.StrToInt(exChangedArr.Value[1].getValueString()));
        }


        now.restTime = 0;
        now.restDateTime = STime.getNowDateTime();
        ErlArray timeArr = (erlArr.Value[0] as ErlArray).Value[6] as ErlArray;
        #region actData
        // This is the same override as in the single-recharge reader: time field 0 equal to 3
        // switches to the times at positions 1 to 5 and sets restDateTime to now plus restTime.
        if ((timeArr.Value[0] as ErlInt).Value == 3)
        {
            now.startTime = (timeArr.Value[1] as ErlInt).Value;
            now.operationTime = (timeArr.Value[2] as ErlInt).Value;
            now.getTime = (timeArr.Value[3] as ErlInt).Value;
            now.getResultTime = (timeArr.Value[4] as ErlInt).Value;
            now.restTime = (timeArr.Value[5] as ErlInt).Value;
            now.restDateTime = now.restDateTime.AddSeconds(now.restTime);
        }
        #endregion
        erlArr = erlArr.Value[0] as ErlArray;
        erlArr = erlArr.Value[8] as ErlArray;
        BetterList<ActivityExChangeData> bList = new BetterList<ActivityExChangeData>();
        ActivityExChangeData eData = new ActivityExChangeData();
        // Rows are [id, needs, gives, jump], and each need is [atom, value]. "times" sets the
        // exchange limit, "vip" the VIP level, and any other atom becomes a cost award. A need
        // whose first element is not an atom is ignored.
        for (int p = 0; p < erlArr.Value.Length; p++)
        {
            ErlArray exChangeArr = erlArr.Value[p] as ErlArray;
            eData = new ActivityExChangeData();
            eData.id = Utils.StrToInt(exChangeArr.Value[0].getValueString());
            ErlArray needArr = exChangeArr.Value[1] as ErlArray;
            BetterList<AwardData> needList = new BetterList<AwardData>();
            int exChanged;
            for (int i = 0; i < needArr.Value.Length; i++)
            {
                array = needArr.Value[i] as ErlArray;
                if (array.Value[0] is ErlAtom)
                {
                    string key = (array.Value[0] as ErlAtom).Value;
                    if (key == "times")
                    {
                        eData.exChangeCount = Utils.StrToInt(array.Value[1].getValueString());
                    }
                    else if (key.Equals("vip"))
                    {
                        eData.VipLv = Utils.StrToInt(array.Value[1].getValueString());
                    }
                    else
                    {
                        needList.Add(readAward(array));
                    }
                }
            }
            eData.need = needList.ToArray();
            eData.exChange = readAwardArr(exChangeArr.Value[2] as ErlArray);
            eData.jump = exChangeArr.Value[3].getValueString();
            // TryGetValue leaves 0 for an id that was never exchanged. surplusCount is the limit
            // minus the done count: limit 5 with 2 done gives 3, and a row without a "times" need
            // keeps the default limit.
            exChanged = 0;
            hadExChangeDic.TryGetValue(eData.id, out exChanged);
            eData.exChangedCount = exChanged;
            eData.surplusCount = eData.exChangeCount - eData.exChangedCount;

            bList.Add(eData);
        }
        // The result is sorted by id in ascending order, whatever order the server sent.
        bList.Sort((ActivityExChangeData l, ActivityExChangeData r) =>
        {
            return l.id.CompareTo(r.id);
        });
        return bList;
    }

    /// <summary>
    /// 读取活动兑换配置
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<ActivityExChangeData> ParseTimelimitExChange(ErlArray erlArr)
    {
        // Reads rows the same way as readActivityExChange but with no time override, no vip key
        // and no jump field, so here a "vip" need becomes a cost award.
        ErlArray array;
        array = erlArr.Value[1] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray exChangedArr = array.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(exChangedArr.Value[0].getValueString()), Utils.StrToInt(exChangedArr.Value[1].getValueString()));
        }
        erlArr = erlArr.Value[0] as ErlArray;
        erlArr = erlArr.Value[8] as ErlArray;
        BetterList<ActivityExChangeData> bList = new BetterList<ActivityExChangeData>();
        ActivityExChangeData eData = new ActivityExChangeData();
        for (int p = 0; p < erlArr.Value.Length; p++)
        {
            ErlArray exChangeArr = erlArr.Value[p] as ErlArray;
            eData = new ActivityExChangeData();
            eData.id = Utils.StrToInt(exChangeArr.Value[0].getValueString());
            ErlArray needArr = exChangeArr.Value[1] as ErlArray;
            BetterList<AwardData> needList = new BetterList<AwardData>();
            int exChanged;
            for (int i = 0; i < needArr.Value.Length; i++)
            {
                array = needArr.Value[i] as ErlArray;
                if (array.Value[0] is ErlAtom)
                {
                    string key = (array.Value[0] as ErlAtom).Value;
                    if (key == "times")
                    {
                        eData.exChangeCount = Utils.StrToInt(array.Value[1].getValueString());
                    }
                    else
                    {
                        needList.Add(readAward(array));
                    }
                }
            }
            eData.need = needList.ToArray();
            eData.exChange = readAwardArr(exChangeArr.Value[2] as ErlArray);
            exChanged = 0;
            hadExChangeDic.TryGetValue(eData.id, out exChanged);
            eData.exChangedCount = exChanged;
            eData.surplusCount = eData.exChangeCount - eData.exChangedCount;
            bList.Add(eData);
        }
        bList.Sort((ActivityExChangeData l, ActivityExChangeData r) =>
        {
            return l.id.CompareTo(r.id);
        });
        return bList;
    }
    /// <summary>
    /// 读取限时兑换数据
    /// </summary>
    public void ReadTimeLimitExchange()
    {
        // Builds the list of distinct cost items for the limited exchange: for each exchange, its
        // first need award is kept unless an earlier exchange already used the same item base id.
        // Every exchange needs at least one need. Needs on items A, A and B give two entries, A
        // and B, in first-seen order.
        if (TimeLimitLotteryModel.inst.ExchangeGoodsList == null)
            return;
        Dictionary<string, int> heroDict = new Dictionary<string, int>();
        int sCount = TimeLimitLotteryModel.inst.ExchangeGoodsList.size;
        // Cleared first, so repeated calls rebuild the list rather than append to it.
        TimeLimitLotteryModel.inst.ExchangePropList.Clear();
        for (int i = 0; i < sCount; ++i)
        {
            ActivityExChangeData excData = TimeLimitLotteryModel.inst.ExchangeGoodsList[i];
            string key = excData.need[0].mItemData.baseData.id;
            if (!heroDict.ContainsKey(key))
            {
                heroDict.Add(key, 0);
                TimeLimitLotteryModel.inst.ExchangePropList.Add(excData.need[0]);
            }
        }
    }

    /// <summary>
    /// 读取抽卡活动新兑换配置
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<ActivityExChangeData> readLotteryActivityExChange(ErlArray erlArr)
    {
        // Reads like ParseTimelimitExChange but also reads the jump at row position 3; a "vip"
        // need is again treated as a cost award.
        ErlArray array;
        array = erlArr.Value[1] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray exChangedArr = array.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(exChangedArr.Value[0].getValueString()), Utils.StrToInt(exChangedArr.Value[1].getValueString()));
        }

        erlArr = erlArr.Value[0] as ErlArray;
        erlArr = erlArr.Value[8] as ErlArray;
        BetterList<ActivityExChangeData> bList = new BetterList<ActivityExChangeData>();
        ActivityExChangeData eData = new ActivityExChangeData();
        for (int p = 0; p < erlArr.Value.Length; p++)
        {
            ErlArray exChangeArr = erlArr.Value[p] as ErlArray;
            eData = new ActivityExChangeData();
            eData.id = Utils.StrToInt(exChangeArr.Value[0].getValueString());
            ErlArray needArr = exChangeArr.Value[1] as ErlArray;
            BetterList<AwardData> needList = new BetterList<AwardData>();
            int exChanged;
            for (int i = 0; i < needArr.Value.Length; i++)
            {
                array = needArr.Value[i] as ErlArray;
                if (array.Value[0] is ErlAtom)
                {
                    string key = (array.Value[0] as ErlAtom).Value;
                    if (key == "times")
                    {
                        eData.exChangeCount = Utils.StrToInt(array.Value[1].getValueString());
                    }
                    else
                    {
                        needList.Add(readAward(array));
                    }
                }
            }
            eData.need = needList.ToArray();
            eData.exChange = readAwardArr(exChangeArr.Value[2] as ErlArray);
            exChanged = 0;
            hadExChangeDic.TryGetValue(eData.id, out exChanged);
            eData.exChangedCount = exChanged;
            eData.surplusCount = eData.exChangeCount - eData.exChangedCount;
            eData.jump = exChangeArr.Value[3].getValueString();
            bList.Add(eData);
        }
        bList.Sort((ActivityExChangeData l, ActivityExChangeData r) =>
        {
            return l.id.CompareTo(r.id);
        });
        return bList;
    }

    /// <summary>
    /// 读取活动分享
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private List<ActivityShareData> readActivityShareGift(ErlArray erlArr)
    {
        // Config rows at header field 8 carry their awards at position 2. Player field 1 is
        // [claimedIds, shareCount], and the count is written to ActivityModel.ShareGiftCount as a
        // side effect.
        ErlArray shareGiftArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        Dictionary<string, bool> giftDic = new Dictionary<string, bool>();

        ErlArray array2 = (erlArr.Value[1] as ErlArray).Value[0] as ErlArray;
        int count = Utils.StrToInt((erlArr.Value[1] as ErlArray).Value[1].getValueString());
        ActivityModel.inst.ShareGiftCount = count;

        for (int i = 0; i < array2.Value.Length; i++)
        {
            string key = array2.Value[i].getValueString();
            if (!giftDic.ContainsKey(key))
                giftDic.Add(key, true);
        }

        List<ActivityShareData> dList = new List<ActivityShareData>();

        for (int i = 0; i < shareGiftArr.Value.Length; i++)
        {
            array2 = shareGiftArr.Value[i] as ErlArray;
            ActivityShareData actData = new ActivityShareData();
            actData.id = array2.Value[0].getValueString();
            actData.needShareCount = Utils.StrToInt(array2.Value[0].getValueString());
            ErlArray awardArr = array2.Value[2] as ErlArray;
            int itemLen = awardArr.Value.Length;
            actData.awards = new List<AwardData>();
            for (int j = 0; j < itemLen; j++)
            {
                AwardData tAward = new AwardData(awardArr.Value[j] as ErlArray);
                actData.awards.Add(tAward);
            }
            // hasGet compares the row id as a string against the claimed set.
            if (giftDic.ContainsKey(actData.id))
                actData.hasGet = true;
            else
                actData.hasGet = false;
            dList.Add(actData);
        }
        return dList;
    }


    /// <summary>
    /// 读取排行榜活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<FightRankData> readActivityRank(ErlArray erlArr)
    {
        // Rows are [id, [_, [rankStart, rankEnd]], awards]; [2, [k, [4, 10]], awards] covers ranks
        // 4 to 10.
        BetterList<FightRankData> fightList = new BetterList<FightRankData>();
        ErlArray rankArr;
        for (int i = 0; i < erlArr.Value.Length; i++)
        {
            rankArr = erlArr.Value[i] as ErlArray;
            FightRankData data = new FightRankData();
            data.id = Utils.StrToInt(rankArr.Value[0].getValueString());
            ErlArray conditionArr = rankArr.Value[1] as ErlArray;
            ErlArray rangeArr = conditionArr.Value[1] as ErlArray;
            data.rankStart = Utils.StrToInt(rangeArr.Value[0].getValueString());
            data.rankEnd = Utils.StrToInt(rangeArr.Value[1].getValueString());
            data.awards = readAwardArr(rankArr.Value[2] as ErlArray);
            fightList.Add(data);
        }
        return fightList;
    }


    /// <summary>
    /// 读取集字排行榜活动
    /// </summary>
    /// <param name="allArray"></param>
    /// <param name="marr"></param>
    /// <returns></returns>
    private ActRankDataInfo readActRankDataInfo(ErlArray allArray, ErlArray marr)
    {
        ActRankDataInfo info = new ActRankDataInfo();

        // Header field 8 names the collected item only when it is an array starting with
        // "consume_prop"; otherwise CollectPropId stays unset.
        ErlType collectType = marr.Value[8];
        if (collectType is ErlArray)
        {
            ErlArray earr = collectType as ErlArray;
            if ("consume_prop".Equals(earr.Value[0].getValueString()))
                info.CollectPropId = earr.Value[1].getValueString();
        }

        // Header field 9 holds rank reward rows [start, end, awards], and ids are assigned by
        // position starting at 1.
        marr = marr.Value[9] as ErlArray;
        for (int i = 0; i < marr.Value.Length; i++)
        {
            ErlArray array2 = marr.Value[i] as ErlArray;
            FightRankData data = new FightRankData();
            data.id = i + 1;
            data.rankStart = Utils.StrToInt(array2.Value[0].getValueString());
            data.rankEnd = Utils.StrToInt(array2.Value[1].getValueString());
            data.awards = readAwardArr(array2.Value[2] as ErlArray);
            info.RankAwardInfos.Add(data);
        }
        // The player's own row is built locally from the current user's name and uid, with points
        // from player field 1; rank gets the fixed value shown.
        string pointStr = allArray.Value[1].getValueString();
        info.MyRankData = new ActRankData()
        {
            name = UserInfoModel.inst.Nickname,
            rank = 10000000,
            userUid = UserInfoModel.inst.Uid,
            points = Utils.StrToLong(pointStr)
        };
        return info;
    }




    /// <summary>
    /// 读取集字活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<CollectActivityData> readCollectActivity(ErlArray erlArr, ref ActivityData now)
    {
        // Works in two passes: the player's collection records build collectDic (key → collected
        // values), and then each config row's conditions are matched against it. A desc that
        // starts with '#' switches both passes to the keyed form.
        BetterList<CollectActivityData> returnList = new BetterList<CollectActivityData>();

        ErlArray array = erlArr.Value[1] as ErlArray;
        Dictionary<string, List<string>> collectDic = new Dictionary<string, List<string>>();
        List<string> alreadyGet = new List<string>();

        // Claimed row ids, as strings, come from position 0 of player field 1.
        ErlArray alreadyGets = array.Value[0] as ErlArray;
        for (int i = 0; i < alreadyGets.Value.Length; i++)
        {
            alreadyGet.Add(alreadyGets.Value[i].getValueString());
        }

        now.restTime = 0;
        now.restDateTime = STime.getNowDateTime();
        ErlArray timeArr = (erlArr.Value[0] as ErlArray).Value[6] as ErlArray;
        #region actData
        if ((timeArr.Value[0] as ErlInt).Value == 3)
        {
            now.startTime = (timeArr.Value[1] as ErlInt).Value;
            now.operationTime = (timeArr.Value[2] as ErlInt).Value;
            now.getTime = (timeArr.Value[3] as ErlInt).Value;
            now.getResultTime = (timeArr.Value[4] as ErlInt).Value;
            now.restTime = (timeArr.Value[5] as ErlInt).Value;
            now.restDateTime = now.restDateTime.AddSeconds(now.restTime);
        }
        #endregion

        // Each record is [key, v1, v2, ...]; the values after the key are flattened, so a nested
        // array contributes each of its elements.
        array = array.Value[1] as ErlArray;
        for (int j = 0; j < array.Value.Length; j++)
        {
            ErlArray collectedArr = array.Value[j] as ErlArray;
            List<string> realList = new List<string>();
            for (int k = 0; k < collectedArr.Value.Length; k++)
            {
                if (k > 0)
                {
                    if (collectedArr.Value[k] is ErlArray)
                    {
                        ErlArray tArr = collectedArr.Value[k] as ErlArray;
                        for (int h = 0; h < tArr.Value.Length; h++)
                        {
                            realList.Add(tArr.Value[h].getValueString());
                        }
                    }
                    else
                    {
                        realList.Add(collectedArr.Value[k].getValueString());
                    }
                }
                else
                {
                    ErlArray keyArr = collectedArr.Value[0] as ErlArray;
                    // In '#' mode with an array key, the key's second element goes first in the
                    // value list, and the key's string form with its braces removed becomes the
                    // dictionary key.
                    if (now.desc[0] == '#' && keyArr != null)
                    {
                        realList.Add(keyArr.Value[1].getValueString());
                        string colStr = collectedArr.Value[0].getValueString();
                        colStr = colStr.Replace("{", "");
                        colStr = colStr.Replace("}", "");
                        collectDic.Add(colStr, realList);
                    }
                    else
                    {
                        collectDic.Add(collectedArr.Value[0].getValueString(), realList);
                    }
                }
            }
        }

        array = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        for (int i = 0; i < array.Value.Length; i++)
        {
            CollectActivityData cActData = new CollectActivityData();
            ErlArray rowArr = array.Value[i] as ErlArray;
            int id = Utils.StrToInt(rowArr.Value[0].getValueString());
            ErlArray conditionsArr = rowArr.Value[1] as ErlArray;
            List<CollectConditionData> conditionDatas = new List<CollectConditionData>();
            ErlArray array4;
            List<AwardData> giveAwards;

            for (int j = 0; j < conditionsArr.Value.Length; j++)
            {
                array4 = conditionsArr.Value[j] as ErlArray;
                CollectConditionData condition = new CollectConditionData();
                condition.type = array4.Value[0].getValueString();
                List<string> strList = new List<string>();
                // A condition's cons are all elements after its type, flattened in the same way as
                // the records.
                for (int k = 0; k < array4.Value.Length; k++)
                {
                    if (k > 0)
                    {
                        if (array4.Value[k] is ErlArray)
                        {
                            ErlArray tArr = array4.Value[k] as ErlArray;
                            for (int h = 0; h < tArr.Value.Length; h++)
                            {
                                strList.Add(tArr.Value[h].getValueString());
                            }
                        }
                        else
                        {
                            strList.Add(array4.Value[k].getValueString());
                        }
                    }
                }
                condition.cons = strList;
                bool canDo = false;
                // In '#' mode a type that is not itself a key is rewritten as "type,firstCon", so
                // "item" with cons ["7"] becomes "item,7", the same shape as a key stored without
                // braces above.
                if (now.desc[0] == '#')
                {
                    canDo = collectDic.ContainsKey(condition.type);
                    if (!canDo)
                    {
                        condition.type = condition.type + "," + condition.cons[0];
                    }
                }
                if (collectDic.ContainsKey(condition.type))
                {
                    if (now.desc[0] == '#')
                    {
                        // currentCons is assigned when a key matches and its first value equals
                        // the first con, or when the raw type already matched; either way it
                        // receives collectDic's list for that type. The row is then flagged as a
                        // collect row, with actType set to the type.
                        foreach (KeyValuePair<string, List<string>> kp in collectDic)
                        {
                            if (kp.Key == condition.type && kp.Value[0] == condition.cons[0] ||
                                (canDo && kp.Key == condition.type))
                            {
                                condition.currentCons = collectDic[condition.type];
                            }
                        }
                        cActData.isCollectAct = true;
                        cActData.actType = condition.type;
                    }
                    else
                    {
                        condition.currentCons = collectDic[condition.type];
                    }
                }
                conditionDatas.Add(condition);
            }
            array4 = rowArr.Value[2] as ErlArray;
            giveAwards = new List<AwardData>();
            for (int j = 0; j < array4.Value.Length; j++)
            {
                giveAwards.Add(readAward(array4.Value[j] as ErlArray));
            }

            cActData.id = id;
            cActData.condition = conditionDatas;
            cActData.awards = giveAwards;
            // isGet compares the row id as a string against the claimed ids.
            cActData.isGet = alreadyGet.Contains(id.ToString());
            cActData.jump = rowArr.Value[3].getValueString();
            returnList.Add(cActData);
        }

        return returnList;
    }

    /// <summary>
    /// 累计充值活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private List<TotalCashData> readTotalCashActivity(ErlArray erlArr)
    {
        List<TotalCashData> returnList = new List<TotalCashData>();

        // The player tuple is [claimedIds, currentCash]. Config rows at header field 8 are [id,
        // giveNum, awards, jump], and the id doubles as the cash threshold.
        ErlArray playerArr = erlArr.Value[1] as ErlArray;
        List<string> alreadyGet = new List<string>();

        ErlArray alreadyGets = playerArr.Value[0] as ErlArray;
        int currentCash = Utils.StrToInt(playerArr.Value[1].getValueString());

        if (alreadyGets.Value.Length > 0)
        {
            for (int i = 0; i < alreadyGets.Value.Length; i++)
            {
                alreadyGet.Add(alreadyGets.Value[i].getValueString());
            }
        }


        ErlArray rowsArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        for (int i = 0; i < rowsArr.Value.Length; i++)
        {
            TotalCashData cashData = null;
            ErlArray rowArr = rowsArr.Value[i] as ErlArray;
            // 读取需求
            bool isCashExist = false;
            int cashId = Utils.StrToInt(rowArr.Value[0].getValueString());

            // A repeated id reuses the earlier object: later rows overwrite its fields, and only
            // the first instance is added to the list.
            for (int j = 0; j < returnList.Count; j++)
            {
                if (returnList[j].id == cashId)
                {
                    isCashExist = true;
                    cashData = returnList[j];
                    break;
                }
            }
            if (cashData == null) cashData = new TotalCashData();
            // 读取选择奖励次数
            int cashResult = Utils.StrToInt(rowArr.Value[1].getValueString());
            // A positive giveNum stores that count and makes the row's awards selectable;
            // otherwise the awards are fixed and giveNum is left unchanged.
            if (cashResult > 0)
                cashData.giveNum = cashResult;

            // 读取奖励
            ErlArray giveArr = rowArr.Value[2] as ErlArray;
            List<AwardData> tList = new List<AwardData>();
            for (int j = 0; j < giveArr.Value.Length; j++)
            {
                tList.Add(readAward(giveArr.Value[j] as ErlArray));
            }

            cashData.id = cashId;
            cashData.cash = cashId;
            cashData.currentCash = currentCash;
            if (cashResult > 0)
                cashData.selectAwards = tList;
            else
                cashData.awards = tList;
            // isGet compares the id as a string against the claimed ids.
            cashData.isGet = alreadyGet.Contains(cashId.ToString());
            cashData.jump = rowArr.Value[3].getValueString();
            if (!isCashExist)
                returnList.Add(cashData);
        }

        return returnList;
    }

    /// <summary>
    /// Parses the repeatable cash-reward activity. Unlike the total-cash reader, the player tuple
    /// is [currentCash, [[id, count], ...]] and rows are [id, maxCount, giveNum, awards, jump]. The
    /// header times may be replaced by the same override used for time field 0 equal to 3.
    /// </summary>
    private TotalCashRate readTotalCashRateActivity(ErlArray erlArr, ref ActivityData now)
    {
        now.restTime = 0;
        now.restDateTime = STime.getNowDateTime();
        ErlArray timeArr = (erlArr.Value[0] as ErlArray).Value[6] as ErlArray;
        #region actData
        if ((timeArr.Value[0] as ErlInt).Value == 3)
        {
            now.startTime = (timeArr.Value[1] as ErlInt).Value;
            now.operationTime = (timeArr.Value[2] as ErlInt).Value;
            now.getTime = (timeArr.Value[3] as ErlInt).Value;
            now.getResultTime = (timeArr.Value[4] as ErlInt).Value;
            now.restTime = (timeArr.Value[5] as ErlInt).Value;
            now.restDateTime = now.restDateTime.AddSeconds(now.restTime);
        }
        #endregion

        TotalCashRate aData = new TotalCashRate();
        bool isATCExist = false;
        List<TotalCashRateData> returnList = new List<TotalCashRateData>();

        ErlArray playerArr = erlArr.Value[1] as ErlArray;
        Dictionary<string, int> gettedRateDic = new Dictionary<string, int>();

        ErlArray alreadyGets = playerArr.Value[1] as ErlArray;
        int currentCash = Utils.StrToInt(playerArr.Value[0].getValueString());

        if (alreadyGets.Value.Length > 0)
        {
            for (int i = 0; i < alreadyGets.Value.Length; i++)
            {
                ErlArray a = alreadyGets.Value[i] as ErlArray;
                gettedRateDic.Add(a.Value[0].getValueString(), StringKit.toInt(a.Value[1].getValueString()));
            }
        }


        ErlArray rowsArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        for (int t = 0; t < rowsArr.Value.Length; t++)
        {
            TotalCashRateData returnData = null;
            ErlArray rowArr = rowsArr.Value[t] as ErlArray;
            // 读取需求
            bool isATCExist2 = false;
            int cashId = Utils.StrToInt(rowArr.Value[0].getValueString());

            for (int j = 0; j < returnList.Count; j++)
            {
                if (returnList[j].id == cashId)
                {
                    isATCExist2 = true;
                    returnData = returnList[j];
                    break;
                }
            }
            if (returnData == null) returnData = new TotalCashRateData();
            // 读取选择奖励次数
            int cashResult = Utils.StrToInt(rowArr.Value[2].getValueString());
            if (cashResult > 0)
                returnData.giveNum = cashResult;

            // 读取奖励
            ErlArray giveArr = rowArr.Value[3] as ErlArray;
            List<AwardData> tList = new List<AwardData>();
            for (int j = 0; j < giveArr.Value.Length; j++)
            {
                tList.Add(readAward(giveArr.Value[j] as ErlArray));
            }

            returnData.id = cashId;
            returnData.cash = cashId;
            int maxCount = StringKit.toInt(rowArr.Value[1].getValueString());
            returnData.maxCount = maxCount;
            // isGet is gettedCount >= maxCount: maxCount 3 with 2 claims gives false and with 3
            // gives true. An id missing from the player data counts as 0 claims, so a row with
            // maxCount 0 reads as claimed.
            if (gettedRateDic.ContainsKey(cashId.ToString()))
            {
                returnData.gettedCount = gettedRateDic[cashId.ToString()];
                returnData.isGet = returnData.gettedCount >= returnData.maxCount;
            }
            else
            {
                returnData.gettedCount = 0;
                returnData.isGet = returnData.gettedCount >= returnData.maxCount;
            }

            returnData.currentCash = currentCash;
            if (cashResult > 0)
                returnData.selectAwards = tList;
            else
                returnData.awards = tList;
            returnData.jump = rowArr.Value[4].getValueString();
            if (!isATCExist2)
                returnList.Add(returnData);
        }
        // The list is returned wrapped in a TotalCashRate.
        aData.rateList = returnList;
        return aData;
    }

    /// <summary>
    /// 总消费活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private List<TotalConsumeData> readTotalConsumeActivity(ErlArray erlArr)
    {
        // Same shape as readTotalCashActivity with spending fields: the row id is the spending
        // threshold and the player's second value is the current spend.
        List<TotalConsumeData> returnList = new List<TotalConsumeData>();

        ErlArray playerArr = erlArr.Value[1] as ErlArray;
        List<string> alreadyGet = new List<string>();

        ErlArray alreadyGets = playerArr.Value[0] as ErlArray;
        int currentCash = Utils.StrToInt(playerArr.Value[1].getValueString());

        if (alreadyGets.Value.Length > 0)
        {
            for (int i = 0; i < alreadyGets.Value.Length; i++)
            {
                alreadyGet.Add(alreadyGets.Value[i].getValueString());
            }
        }


        ErlArray rowsArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        for (int i = 0; i < rowsArr.Value.Length; i++)
        {
            TotalConsumeData consumeData = null;
            ErlArray rowArr = rowsArr.Value[i] as ErlArray;
            // 读取需求
            bool isConsumeExist = false;
            int consumeId = Utils.StrToInt(rowArr.Value[0].getValueString());

            for (int j = 0; j < returnList.Count; j++)
            {
                if (returnList[j].id == consumeId)
                {
                    isConsumeExist = true;
                    consumeData = returnList[j];
                    break;
                }
            }
            if (consumeData == null) consumeData = new TotalConsumeData();
            // 读取选择奖励次数
            int consumeResult = Utils.StrToInt(rowArr.Value[1].getValueString());
            if (consumeResult > 0)
                consumeData.giveNum = consumeResult;

            // 读取奖励
            ErlArray giveArr = rowArr.Value[2] as ErlArray;
            List<AwardData> tList = new List<AwardData>();
            for (int j = 0; j < giveArr.Value.Length; j++)
            {
                tList.Add(readAward(giveArr.Value[j] as ErlArray));
            }

            consumeData.id = consumeId;
            consumeData.consume = consumeId;
            consumeData.currentConsume = currentCash;
            if (consumeResult > 0)
                consumeData.selectAwards = tList;
            else
                consumeData.awards = tList;
            consumeData.isGet = alreadyGet.Contains(consumeId.ToString());
            consumeData.jump = rowArr.Value[3].getValueString();
            if (!isConsumeExist)
                returnList.Add(consumeData);
        }

        return returnList;
    }

    /// <summary>
    /// 福利活动返回对象
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private List<WelfareData> readWelfareActivity(ErlArray erlArr)
    {
        // Player field 1 lists the claimed ids, and rows are [id, condition, awards]; the caller
        // stores the result in auxiliaryActHash keyed by type.
        List<WelfareData> returnList = new List<WelfareData>();

        ErlArray gotIdsArr = erlArr.Value[1] as ErlArray;
        List<string> alreadyGet = new List<string>();
        if (gotIdsArr.Value.Length > 0)
        {
            for (int i = 0; i < gotIdsArr.Value.Length; i++)
            {
                alreadyGet.Add(gotIdsArr.Value[i].getValueString());
            }
        }


        ErlArray rowsArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        for (int i = 0; i < rowsArr.Value.Length; i++)
        {
            WelfareData wData = new WelfareData();
            ErlArray rowArr = rowsArr.Value[i] as ErlArray;
            int wId = Utils.StrToInt(rowArr.Value[0].getValueString());
            int wCondition = Utils.StrToInt(rowArr.Value[1].getValueString());
            ErlArray awardsArr = rowArr.Value[2] as ErlArray;
            List<AwardData> aList = new List<AwardData>();
            for (int j = 0; j < awardsArr.Value.Length; j++)
            {
                aList.Add(readAward(awardsArr.Value[j] as ErlArray));
            }

            wData.id = wId;
            wData.condition = wCondition;
            wData.awars = aList;
            wData.isGet = alreadyGet.Contains(wId.ToString());
            returnList.Add(wData);
        }

        return returnList;
    }

    /// <summary>
    /// 读取抽卡返回对象
    /// </summary>
    /// <param name="actArr"></param>
    /// <param name="arr"></param>
    /// <returns></returns>
    private LotteryActivityData readLotteryActivity(ErlArray actArr, ErlArray arr)
    {
        LotteryActivityData lottery = new LotteryActivityData();
        lottery.baseData = GameConfig.get<LotteryActivityConfig>("1");
        ErlArray array;
        array = arr.Value[8] as ErlArray;
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray array2 = array.Value[i] as ErlArray;
            string key = array2.Value[0].getValueString();
            if (key.Equals("consume_ok"))
            {
                lottery.consume = Utils.StrToInt(array2.Value[1].getValueString());
            }
            else if (key.Equals("cash_ok"))
            {
                lottery.cash = Utils.StrToInt(array2.Value[1].getValueString());
            }
            else if (key.Equals("buy"))
            {
                array2 = array2.Value[1] as ErlArray;
                if (array2.Value.Length > 0)
                {
                    for (int j = 0; j < array2.Value.Length; j++)
                    {
                        ErlArray buyArr = array2.Value[j] as ErlArray;
                        string value = buyArr.Value[0].getValueString();
                        if (value.Equals("rmb"))
                        {
                            lottery.buyNumRmb = Utils.StrToInt(buyArr.Value[1].getValueString());
                        }
                        else if (value.Equals("role_money"))
                        {
                            lottery.buyNumMoney = Utils.StrToInt(buyArr.Value[1].getValueString());
                        }
                        else if (value.Equals("prop"))
                        {
                            // 用道具购买
                        }
                    }
                }
            }
        }

        array = actArr.Value[1] as ErlArray;
        lottery.myIntegral = Utils.StrToInt(array.Value[0].getValueString());
        lottery.lotteryNum = Utils.StrToInt(array.Value[1].getValueString());
        ActivityModel.inst.myTicket = Utils.StrToInt(array.Value[2].getValueString());
        lottery.totalTicket = Utils.StrToInt(actArr.Value[2].getValueString());
        return lottery;
    }

    /// <summary>
    /// 新版本抽卡活动
    /// </summary>
    /// <param name="actArr"></param>
    /// <param name="arr"></param>
    /// <returns></returns>
    private LotteryActivityData readLotteryActivityNew(ErlArray actArr, ErlArray arr)
    {
        // Config (header field 8) positions are 0 FreeLotteryNum, 1 costs, 2 point rules, 3 show
        // awards, 4 pool, 5 exchanges and 6 count rewards. Player tuple positions are 0
        // lotteryNum, 1 myIntegral, 2 tickets, 3 exchange counts, 4 total draws and 5 claimed
        // count targets.
        LotteryActivityData lottery = new LotteryActivityData();
        ErlArray configArr = arr.Value[8] as ErlArray;

        ErlArray selfArr = actArr.Value[1] as ErlArray;
        ErlArray changeArr = selfArr.Value[3] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < changeArr.Value.Length; i++)
        {
            ErlArray exChangedArr = changeArr.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(exChangedArr.Value[0].getValueString()), Utils.StrToInt(exChangedArr.Value[1].getValueString()));
        }

        lottery.FreeLotteryNum = StringKit.toInt(configArr.Value[0].getValueString());
        // Cost entries are [kind, value]: "rmb" and "role_money" set the single prices, and "prop"
        // holds a list of item costs that replaces CostItemDatas.
        ErlArray itemArr = configArr.Value[1] as ErlArray;
        for (int i = 0; i < itemArr.Value.Length; i++)
        {
            ErlArray oneDollarArr = itemArr.Value[i] as ErlArray;
            string key = oneDollarArr.Value[0].getValueString();
            if (key.Equals("rmb"))
            {
                lottery.buyNumRmb = StringKit.toInt(oneDollarArr.Value[1].getValueString());
            }
            else if (key.Equals("role_money"))
            {
                lottery.buyNumMoney = StringKit.toInt(oneDollarArr.Value[1].getValueString());
            }
            else if (key.Equals("prop"))
            {
                ErlList costItemList = oneDollarArr.Value[1] as ErlList;
                lottery.CostItemDatas = new List<AwardData>();
                for (int j = 0; j < costItemList.Value.Length; j++)
                {
                    ErlArray oneItemArr = costItemList.Value[j] as ErlArray;    //单一条目
                    AwardData propAwardData = readAward(oneItemArr);
                    lottery.CostItemDatas.Add(propAwardData);
                }
            }
        }
        /* 积分数据 */
        ErlArray pointsDataArr = configArr.Value[2] as ErlArray;
        // Point rules are [kind, a, b]: "cash_score" and "comsume_rmb_score" each set two values,
        // "score_times" sets Points, and any other kind is ignored.
        for (int i = 0; i < pointsDataArr.Value.Length; i++)
        {
            ErlArray pointKindArr = pointsDataArr.Value[i] as ErlArray;
            string key = pointKindArr.Value[0].getValueString();
            if (key.Equals("cash_score"))
            //充值积分
            {
                lottery.cash = StringKit.toInt(pointKindArr.Value[1].getValueString());
                lottery.CashGetPoints = StringKit.toInt(pointKindArr.Value[2].getValueString());
            }
            else if (key.Equals("comsume_rmb_score"))
            //消费积分
            {
                lottery.consume = StringKit.toInt(pointKindArr.Value[1].getValueString());
                lottery.ConsumeGetPoints = StringKit.toInt(pointKindArr.Value[2].getValueString());
            }
            else if (key.Equals("score_times"))
            {
                lottery.Points = StringKit.toInt(pointKindArr.Value[1].getValueString());
            }
        }
        ErlArray awardShow = configArr.Value[3] as ErlArray;

        // ShowMyTicket becomes true as soon as any shown award's kind is "active_securities" and
        // stays true; the table is cleared first, so each read replaces it.
        lottery.LotteryShowAwardDatas.Clear();
        for (int i = 0; i < awardShow.Value.Length; i++)
        {
            ErlArray awardItem = awardShow.Value[i] as ErlArray;
            string propSid = awardItem.Value[0].getValueString();
            ErlArray tempArr = awardItem.Value[1] as ErlArray;
            string key = tempArr.Value[0].getValueString();
            if (!lottery.ShowMyTicket)
            {
                if (key == "active_securities")
                    lottery.ShowMyTicket = true;
            }
            AwardData data = readAward(tempArr);
            lottery.LotteryShowAwardDatas.Add(propSid, data);


        }
        // When field 4 reads the string "null", there is no pool: totalTicket is 0 and ShowPool
        // false. Otherwise the number is the pool total and ShowPool is true.
        lottery.totalTicket = configArr.Value[4].getValueString() != "null" ? StringKit.toInt(configArr.Value[4].getValueString()) : 0;
        lottery.ShowPool = configArr.Value[4].getValueString() != "null";
        ErlArray exChangeArr = configArr.Value[5] as ErlArray;
        lottery.ExChangeDatas.Clear();
        for (int i = 0; i < exChangeArr.Value.Length; i++)
        {
            ErlArray exChangeRowArr = exChangeArr.Value[i] as ErlArray;
            ActivityExChangeData eData = new ActivityExChangeData();
            eData.id = Utils.StrToInt(exChangeRowArr.Value[0].getValueString());
            ErlArray needArr = exChangeRowArr.Value[1] as ErlArray;
            BetterList<AwardData> needList = new BetterList<AwardData>();
            int exChanged;
            for (int k = 0; k < needArr.Value.Length; k++)
            {
                ErlArray needAwardArr = needArr.Value[k] as ErlArray;
                if (needAwardArr.Value[0] is ErlAtom)
                {
                    string key = (needAwardArr.Value[0] as ErlAtom).Value;
                    if (key == "times")
                    {
                        eData.exChangeCount = Utils.StrToInt(needAwardArr.Value[1].getValueString());
                    }
                    else
                    {
                        needList.Add(readAward(needAwardArr));
                    }
                }
            }
            eData.need = needList.ToArray();
            eData.exChange = readAwardArr(exChangeRowArr.Value[2] as ErlArray);
            // The jump field is optional, so a row with only three elements leaves jump unset.
            if (exChangeRowArr.Value.Length > 3)
                eData.jump = exChangeRowArr.Value[3].getValueString();
            exChanged = 0;
            hadExChangeDic.TryGetValue(eData.id, out exChanged);
            eData.exChangedCount = exChanged;
            eData.surplusCount = eData.exChangeCount - eData.exChangedCount;
            lottery.ExChangeDatas.Add(eData);
        }

        lottery.alreadyLotteryCount = (selfArr.Value[4].getValueString()).ToInt();
        var alreadyDrawCount = selfArr.Value[5] as ErlArray;
        MyList<int> drawnList = new MyList<int>();
        for (int i = 0; i < alreadyDrawCount.Value.Length; i++)
            drawnList.Add(alreadyDrawCount.Value[i].getValueString().ToInt());

        lottery.countAwardList = new MyList<LotteryCountAwardData>();
        ErlArray countArr = configArr.Value[6] as ErlArray;
        for (int i = 0; i < countArr.Value.Length; i++)
        {
            ErlArray oneCountArr = countArr.Value[i] as ErlArray;
            LotteryCountAwardData lcd = new LotteryCountAwardData();
            lcd.targetCount = oneCountArr.Value[0].getValueString().ToInt();
            lcd.awardList = new MyList<AwardData>();
            ErlList awardItems = oneCountArr.Value[1] as ErlList;
            for (int j = 0; j < awardItems.Value.Length; j++)
                lcd.awardList.Add(new AwardData(awardItems.Value[j] as ErlArray));
            // A count reward is marked claimed when its targetCount appears among the player's
            // field-5 values.
            if (drawnList.Contains(lcd.targetCount))
                lcd.isAlreadyGet = true;
            lottery.countAwardList.Add(lcd);
        }

        lottery.lotteryNum = Utils.StrToInt(selfArr.Value[0].getValueString());
        lottery.myIntegral = Utils.StrToInt(selfArr.Value[1].getValueString());
        lottery.MyTicket = Utils.StrToInt(selfArr.Value[2].getValueString());
        // The ticket count is mirrored into ActivityModel.myTicket.
        ActivityModel.inst.myTicket = lottery.MyTicket;

        return lottery;
    }

    /// <summary>
    /// 读取vip兑换活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<VipChangeData> readVipChangeActivity(ErlArray erlArr)
    {
        // Player field 1 gives the buy count per row id. Rows are [id, conditions, awards]: "vip"
        // and "times" set the limits, "rmb" or "role_money" set the cost (the later one wins if
        // both appear) and other kinds are ignored. buyTimes keeps its default for an id with no
        // record.
        ErlArray buyRecordsArr;
        buyRecordsArr = erlArr.Value[1] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < buyRecordsArr.Value.Length; i++)
        {
            ErlArray buyRecordArr = buyRecordsArr.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(buyRecordArr.Value[0].getValueString()), Utils.StrToInt(buyRecordArr.Value[1].getValueString()));
        }



        erlArr = erlArr.Value[0] as ErlArray;
        erlArr = erlArr.Value[8] as ErlArray;
        BetterList<VipChangeData> bList = new BetterList<VipChangeData>();
        for (int p = 0; p < erlArr.Value.Length; p++)
        {
            VipChangeData buyData = new VipChangeData();
            ErlArray rowArr = erlArr.Value[p] as ErlArray;
            int id = Utils.StrToInt(rowArr.Value[0].getValueString());
            ErlArray condArr = rowArr.Value[1] as ErlArray;
            ErlArray condItemArr;
            ErlArray tArray;
            List<AwardData> tList;
            for (int i = 0; i < condArr.Value.Length; i++)
            {
                condItemArr = condArr.Value[i] as ErlArray;
                string value = condItemArr.Value[0].getValueString();
                if (value.Equals("vip"))
                {
                    buyData.vip = Utils.StrToInt(condItemArr.Value[1].getValueString());
                }
                else if (value.Equals("times"))
                {
                    buyData.times = Utils.StrToInt(condItemArr.Value[1].getValueString());
                }
                else if (value.Equals("rmb"))
                {
                    buyData.cost = readAward(condItemArr);
                }
                else if (value.Equals("role_money"))
                {
                    buyData.cost = readAward(condItemArr);
                }
            }

            tArray = rowArr.Value[2] as ErlArray;
            tList = new List<AwardData>();

            for (int i = 0; i < tArray.Value.Length; i++)
            {
                tList.Add(readAward(tArray.Value[i] as ErlArray));
            }
            buyData.id = id;
            buyData.awards = tList;
            if (hadExChangeDic.ContainsKey(id))
            {
                buyData.buyTimes = hadExChangeDic[id];
            }
            bList.Add(buyData);
        }
        return bList;
    }

    /// <summary>
    /// 读取次数消费购买
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private BetterList<ConsumeBuyData> readActivityConsumeBuy(ErlArray erlArr, out bool isGet)
    {
        ConsumeBuyData buyData;
        isGet = false;
        // The player tuple is [claimedIds, currentAmount]; rows are [id, rechargeNum, oldCost,
        // nowCost, awards, jump].
        ErlArray playerArr = erlArr.Value[1] as ErlArray;
        BetterList<ConsumeBuyData> bList = new BetterList<ConsumeBuyData>();
        ErlArray gotIdsArr = playerArr.Value[0] as ErlArray;
        int nowNum = Utils.StrToInt(playerArr.Value[1].getValueString());

        MyList<int> uList = new MyList<int>();
        for (int i = 0; i < gotIdsArr.Value.Length; i++)
        {
            uList.Add(Utils.StrToInt(gotIdsArr.Value[i].getValueString()));
        }
        erlArr = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;

        bList = new BetterList<ConsumeBuyData>();

        for (int i = 0; i < erlArr.Value.Length; i++)
        {
            buyData = new ConsumeBuyData();
            ErlArray itemArray = erlArr.Value[i] as ErlArray;
            buyData.id = Utils.StrToInt(itemArray.Value[0].getValueString());
            buyData.rechargeNum = Utils.StrToInt(itemArray.Value[1].getValueString());
            //原价
            buyData.oldCost = readAward(itemArray.Value[2] as ErlArray);
            //折扣价
            buyData.nowCost = readAward(itemArray.Value[3] as ErlArray);
            //奖励
            buyData.awardArr = readAwardArr(itemArray.Value[4] as ErlArray);
            buyData.jump = itemArray.Value[5].getValueString();
            buyData.nowPlan = nowNum;

            // State 3 when the Find result is nonzero (claimed). Otherwise state 2 when
            // rechargeNum ≤ the current amount, which also sets isGet, else state 1. rechargeNum
            // 100 gives 2 with an amount of 150 and 1 with 80.
            int state = uList.Find(p => p == buyData.id);
            if (state != 0)
                buyData.state = 3;
            else
            {
                if (buyData.rechargeNum <= nowNum)
                {
                    isGet = true;
                    buyData.state = 2;
                }
                else
                    buyData.state = 1;
            }
            bList.Add(buyData);
        }
        // Sorted by id in ascending order.
        bList.Sort((ConsumeBuyData l, ConsumeBuyData r) =>
        {
            return l.id.CompareTo(r.id);
        });
        return bList;
    }

    /// <summary>
    /// 解析限时抽卡活动数据
    /// </summary>
    private void ParseTimeLimitActivty(ErlArray allArr, ErlArray elseArr)
    {
        // Config fields are read in order with the running index i: hero ids, award strings,
        // points per draw, rank point value, [oneCost, tenCost] and point rewards, with an
        // optional rank reward list at position 6.
        ErlArray configArr = allArr.Value[8] as ErlArray;
        int i = 0;
        int count = 0;

        ErlArray heroIds = configArr.Value[i++] as ErlArray;
        count = heroIds.Value.Length;
        TimeLimitLotteryModel.inst.HerosIdList.Clear();
        for (int j = 0; j < count; ++j)
        {
            TimeLimitLotteryModel.inst.HerosIdList.Add(heroIds.Value[j].getValueString());
        }

        ErlArray awards = configArr.Value[i++] as ErlArray;
        count = awards.Value.Length;
        TimeLimitLotteryModel.inst.GetAwardList.Clear();
        for (int j = 0; j < count; ++j)
        {
            // The award entries here are strings, so AwardData's string constructor is used.
            AwardData data = new AwardData(awards.Value[j].getValueString());
            TimeLimitLotteryModel.inst.GetAwardList.Add(data);
        }

        TimeLimitLotteryModel.inst.LotteryOneGetPoint = Utils.StrToInt(configArr.Value[i++].getValueString());
        TimeLimitLotteryModel.inst.PointInRank = Utils.StrToInt(configArr.Value[i++].getValueString());

        ErlArray costs = configArr.Value[i++] as ErlArray;
        TimeLimitLotteryModel.inst.LotteryOneCost = Utils.StrToInt(costs.Value[0].getValueString());
        TimeLimitLotteryModel.inst.LotteryTenCost = Utils.StrToInt(costs.Value[1].getValueString());

        TimeLimitLotteryModel.inst.PointAwardList.Clear();
        ErlArray pointInfos = configArr.Value[i++] as ErlArray;
        count = pointInfos.Value.Length;
        for (int j = 0; j < count; ++j)
        {
            ErlArray curinfo = pointInfos.Value[j] as ErlArray;
            TimeLimitPointAwardInfo pinfo = new TimeLimitPointAwardInfo();
            pinfo.id = curinfo.Value[0].getValueString();
            pinfo.mPoint = Utils.StrToInt(curinfo.Value[1].getValueString());
            ErlArray prizes = curinfo.Value[2] as ErlArray;
            for (int k = 0; k < prizes.Value.Length; ++k)
            {
                AwardData pa = new AwardData(prizes.Value[k] as ErlArray);
                pinfo.mAwardList.Add(pa);
            }
            TimeLimitLotteryModel.inst.PointAwardList.Add(pinfo);
        }


        // Player tuple: 0 free draws left, 1 cooldown, 2 points, 3 claimed reward keys and 4 rank
        // rows.
        TimeLimitLotteryModel.inst.LeftFreeLotteryTimes = Utils.StrToInt(elseArr.Value[0].getValueString());
        TimeLimitLotteryModel.inst.FreeLotteryCdTime = elseArr.Value[1].getValueString().ToLong() + 2;
        TimeLimitLotteryModel.inst.MyPoint = Utils.StrToInt(elseArr.Value[2].getValueString());
        ErlArray gettedPrizess = elseArr.Value[3] as ErlArray;
        TimeLimitLotteryModel.inst.HasGetAwardsDic.Clear();
        for(int j=0;j<gettedPrizess.Value.Length;++j)
        {
            string key = gettedPrizess.Value[j].getValueString();
            if (!TimeLimitLotteryModel.inst.HasGetAwardsDic.ContainsKey(key))
                TimeLimitLotteryModel.inst.HasGetAwardsDic.Add(key, 0);
        }
        

        // The rank comes from list position: row j is rank j + 1, and MyRank becomes that rank for
        // the row whose uid equals the user's, staying 0 when the user is not listed. Row fields
        // are uid, name, icon, level and points at positions 0 to 4.
        UserInfoModel userinfo = UserInfoModel.inst;
        TimeLimitLotteryModel.inst.RankInfos.Clear();
        TimeLimitLotteryModel.inst.MyRank = 0;
        ErlArray rankinfoArr = elseArr.Value[4] as ErlArray;
        count = rankinfoArr.Value.Length;
        for (int j = 0; j < count; ++j)
        {
            ErlArray curinfo = rankinfoArr.Value[j] as ErlArray;
            TimeLimitRankInfo rinfo = new TimeLimitRankInfo();
            rinfo.mUID = curinfo.Value[0].getValueString();
            if (userinfo.Uid == rinfo.mUID)
                TimeLimitLotteryModel.inst.MyRank = j + 1;
            rinfo.mName = curinfo.Value[1].getValueString();
            rinfo.mRank = j + 1;
            rinfo.mPoint = Utils.StrToInt(curinfo.Value[4].getValueString());
            rinfo.mLv = Utils.StrToInt(curinfo.Value[3].getValueString());
            rinfo.mIcon = curinfo.Value[2].getValueString();
            TimeLimitLotteryModel.inst.RankInfos.Add(rinfo);
        }

        // RankAwardsList is cleared before the length check, so a config with fewer than seven
        // fields leaves the list empty rather than holding old rows.
        TimeLimitLotteryModel.inst.RankAwardsList.Clear();
        if (configArr.Value.Length < 7)
            return;
        ErlArray rankAwardInfos = configArr.Value[6] as ErlArray;
        count = rankAwardInfos.Value.Length;
        for (int j = 0; j < count; ++j )
        {
            ErlArray prizesInfo = rankAwardInfos.Value[j] as ErlArray;
            TimeLimitRankAwards tra = new TimeLimitRankAwards();
            tra.mMinRank = Utils.StrToInt(prizesInfo.Value[0].getValueString());
            tra.mMaxRank = Utils.StrToInt(prizesInfo.Value[1].getValueString());
            ErlArray prizes = prizesInfo.Value[2] as ErlArray;
            for (int k = 0; k < prizes.Value.Length; ++k)
            {
                AwardData pa = new AwardData(prizes.Value[k] as ErlArray);
                tra.mAwardsList.Add(pa);
            }
            TimeLimitLotteryModel.inst.RankAwardsList.Add(tra);
        }
    }

    /// <summary>
    /// 解析限时抽卡数据
    /// </summary>
    /// <param name="arr"></param>
    private void ReadActLotteryCardsData(ErlArray arr)
    {
        // Reads a flat layout: the header id at position 0 and the times at position 6, and player
        // fields 0 and 1 as free draws and cooldown.
        ActLotteryCardsModel model = ActLotteryCardsModel.inst;

        ErlArray allArray = arr.Value[0] as ErlArray;
        ErlArray selfArray = arr.Value[1] as ErlArray;

        model.ActivityUID = Utils.StrToInt(allArray.Value[0].getValueString());

        //最后一个数据域是图标资源
        string icon = allArray.Value[allArray.Value.Length-1].getValueString();
        // "m+b" gives strMainIcon "m" and strBackground "b"; the field must contain a '+' so that
        // a second piece exists.
        string[] iconArr = icon.Split('+');
        model.strMainIcon = iconArr[0];
        model.strBackground = iconArr[1];

        ErlArray operation = allArray.Value[6] as ErlArray;

        model.timeStart = Utils.StrToInt(operation.Value[0].getValueString());
        model.timeDuration = Utils.StrToInt(operation.Value[1].getValueString());
        // timeEnd = timeStart + timeDuration, e.g. 1000 + 600 = 1600.
        model.timeEnd = model.timeStart + model.timeDuration;

        model.freeTimeLeft = Utils.StrToInt(selfArray.Value[0].getValueString());
        model.freeTimesCD = Utils.StrToInt(selfArray.Value[1].getValueString());

        // Each cost is the second value of the first entry in player field 2 or 3.
        ErlArray oneTime = (selfArray.Value[2] as ErlArray).Value[0] as ErlArray;
        ErlArray tenTime = (selfArray.Value[3] as ErlArray).Value[0] as ErlArray;

        model.costOne = Utils.StrToInt(oneTime.Value[1].getValueString());
        model.costTen = Utils.StrToInt(tenTime.Value[1].getValueString());
    }

    /// <summary>
    /// 限时抽卡分离
    /// </summary>
    private void ReadTimeSpeciaLottery(ActivityData _activitydata, ErlArray allArr, ErlArray elseArr)
    {
        // Uses the same window rule as the active_lucky_draw case, so all is never before end.
        TimeLimitSpeciaModel model = TimeLimitSpeciaModel.inst;

        long start = _activitydata.startTime + _activitydata.getTime;
        long end = _activitydata.startTime + _activitydata.operationTime;
        long all = start + _activitydata.getResultTime;
        if (all < end) all = end;

        model.InitActivityData(_activitydata.startTime, start, end, all);
        model.ActivityUID = _activitydata.id;

        // Config fields are read in order with the running index i: awards, points per draw, the
        // cost pair, rank rewards and point rewards.
        ErlArray configArr = allArr.Value[8] as ErlArray;
        int i = 0;
        int count = 0;

        ErlArray awards = configArr.Value[i++] as ErlArray;
        model.GetAwardList.Clear();
        for (int j = 0; j < awards.Value.Length; ++j)
        {
            AwardData data = new AwardData(awards.Value[j] as ErlArray);
            model.GetAwardList.Add(data);
        }
        model.LotteryOneGetPoint = Utils.StrToInt(configArr.Value[i++].getValueString());

        ErlArray costs = configArr.Value[i++] as ErlArray;
        ErlArray oneLine = costs.Value[0] as ErlArray;
        ErlArray tenLine = costs.Value[1] as ErlArray;

        model.LotteryOneCost = Utils.StrToInt(tenLine.Value[1].getValueString());
        model.LotteryTenCost = Utils.StrToInt(oneLine.Value[1].getValueString());

        model.RankAwardsList.Clear();
        ErlArray rankAwardInfos = configArr.Value[i++] as ErlArray;
        count = rankAwardInfos.Value.Length;
        for (int j = 0; j < count; ++j)
        {
            ErlArray prizesInfo = rankAwardInfos.Value[j] as ErlArray;
            TimeSpeciaRankAwards tra = new TimeSpeciaRankAwards();
            tra.mMinRank = Utils.StrToInt(prizesInfo.Value[0].getValueString());
            tra.mMaxRank = Utils.StrToInt(prizesInfo.Value[1].getValueString());
            ErlArray prizes = prizesInfo.Value[2] as ErlArray;
            for (int k = 0; k < prizes.Value.Length; ++k)
            {
                AwardData pa = new AwardData(prizes.Value[k] as ErlArray);
                tra.mAwardsList.Add(pa);
            }
            model.RankAwardsList.Add(tra);
        }

        model.PointAwardList.Clear();
        ErlArray pointInfos = configArr.Value[i++] as ErlArray;
        count = pointInfos.Value.Length;
        for (int j = 0; j < count; ++j)
        {
            ErlArray curinfo = pointInfos.Value[j] as ErlArray;
            TimeSpeciaPointAwardInfo pinfo = new TimeSpeciaPointAwardInfo();
            pinfo.id = curinfo.Value[0].getValueString();
            pinfo.mPoint = Utils.StrToInt(curinfo.Value[1].getValueString());
            ErlArray prizes = curinfo.Value[2] as ErlArray;
            for (int k = 0; k < prizes.Value.Length; ++k)
            {
                AwardData pa = new AwardData(prizes.Value[k] as ErlArray);
                pinfo.mAwardList.Add(pa);
            }
            model.PointAwardList.Add(pinfo);
        }

        //剩余数据第一项是免费次数，第二项是个人积分，第三项是个人抽奖次数

        ErlArray elseArray = elseArr;
        // The index restarts for the player tuple; after the four reads below it reaches 4, the
        // position of the rank list read afterwards.
        i = 0;
        model.LeftFreeLotteryTimes = Utils.StrToInt(elseArray.Value[i++].getValueString());
        model.MyPoint = Utils.StrToInt(elseArray.Value[i++].getValueString());
        model.AllLotteryTimes = Utils.StrToInt(elseArray.Value[i++].getValueString());
        ErlArray gettedPrizess = elseArray.Value[i++] as ErlArray;
        model.HasGetAwardsDic.Clear();
        for (int j = 0; j < gettedPrizess.Value.Length; ++j)
        {
            string key = gettedPrizess.Value[j].getValueString();
            if (!model.HasGetAwardsDic.ContainsKey(key))
                model.HasGetAwardsDic.Add(key, 0);
        }
        

        // Rank rows are handled as in ParseTimeLimitActivty: position j gives rank j + 1, and
        // MyRank stays 0 when the user is absent.
        string selfUID = UserInfoModel.inst.Uid;
        model.RankInfos.Clear();
        model.MyRank = 0;
        ErlArray rankinfoArr = elseArr.Value[4] as ErlArray;
        count = rankinfoArr.Value.Length;
        for (int j = 0; j < count; ++j)
        {
            ErlArray curinfo = rankinfoArr.Value[j] as ErlArray;
            TimeSpeciaRankInfo rinfo = new TimeSpeciaRankInfo();
            rinfo.mUID = curinfo.Value[0].getValueString();
            if (selfUID == rinfo.mUID)
                model.MyRank = j + 1;
            rinfo.mName = curinfo.Value[1].getValueString();
            rinfo.mRank = j + 1;
            rinfo.mPoint = Utils.StrToInt(curinfo.Value[4].getValueString());
            rinfo.mLv = Utils.StrToInt(curinfo.Value[3].getValueString());
            rinfo.mIcon = curinfo.Value[2].getValueString();
            model.RankInfos.Add(rinfo);
        }
    }

    /// <summary>
    /// 读取活动兑换配置
    /// </summary>
    /// <param name="detailData"></param>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private FestivalExChangeData readFestivalExChange(ErlArray detailData, ErlArray erlArr)
    {
        // detailData is [exchangeRows, itemGroups], and element 1 of erlArr holds the exchanged
        // counts by id.
        ErlArray array;
        array = erlArr.Value[1] as ErlArray;
        Dictionary<int, int> hadExChangeDic = new Dictionary<int, int>();
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray exChangedArr = array.Value[i] as ErlArray;
            hadExChangeDic.Add(Utils.StrToInt(exChangedArr.Value[0].getValueString()), Utils.StrToInt(exChangedArr.Value[1].getValueString()));
        }

        ErlArray exChangeRowsArr = detailData.Value[0] as ErlArray;
        ErlArray array5 = detailData.Value[1] as ErlArray;

        BetterList<ActivityExChangeData> bList = new BetterList<ActivityExChangeData>();
        List<string> idList1 = new List<string>();
        List<string> idList2 = new List<string>();
        List<string> idList3 = new List<string>();
        FestivalExChangeData festivalDatas = new FestivalExChangeData();


        for (int j = 0; j < exChangeRowsArr.Value.Length; j++)
        {
            ErlArray exChangeArr = exChangeRowsArr.Value[j] as ErlArray;
            ActivityExChangeData eData = new ActivityExChangeData();
            eData.id = Utils.StrToInt(exChangeArr.Value[0].getValueString());
            ErlArray needArr = exChangeArr.Value[1] as ErlArray;
            BetterList<AwardData> needList = new BetterList<AwardData>();
            int exChanged;
            for (int i = 0; i < needArr.Value.Length; i++)
            {
                array = needArr.Value[i] as ErlArray;
                if (array.Value[0] is ErlAtom)
                {
                    string key = (array.Value[0] as ErlAtom).Value;
                    if (key == "times")
                    {
                        eData.exChangeCount = Utils.StrToInt(array.Value[1].getValueString());
                    }
                    else
                    {
                        needList.Add(readAward(array));
                    }
                }
            }
            eData.need = needList.ToArray();
            eData.exChange = readAwardArr(exChangeArr.Value[2] as ErlArray);
            // The jump is optional, so a row with only three elements leaves it unset.
            if (exChangeArr.Value.Length > 3)
                eData.jump = exChangeArr.Value[3].getValueString();
            exChanged = 0;
            hadExChangeDic.TryGetValue(eData.id, out exChanged);
            eData.exChangedCount = exChanged;
            eData.surplusCount = eData.exChangeCount - eData.exChangedCount;
            bList.Add(eData);
        }

        // Group rows are [groupId, ids]: group 1 fills PTItems, group 2 JYItems and group 3
        // EMItems. Other group ids, and rows whose ids are not an array, are skipped.
        for (int k = 0; k < array5.Value.Length; k++)
        {
            ErlArray arrayId = array5.Value[k] as ErlArray;
            int id = StringKit.toInt(arrayId.Value[0].getValueString());
            ErlArray idsArr = arrayId.Value[1] as ErlArray;
            if (idsArr != null)
            {
                switch (id)
                {
                    case 1:
                        for (int i = 0; i < idsArr.Value.Length; i++)
                        {
                            idList3.Add(idsArr.Value[i].getValueString());
                        }
                        break;
                    case 2:
                        for (int i = 0; i < idsArr.Value.Length; i++)
                        {
                            idList1.Add(idsArr.Value[i].getValueString());
                        }
                        break;
                    case 3:
                        for (int i = 0; i < idsArr.Value.Length; i++)
                        {
                            idList2.Add(idsArr.Value[i].getValueString());
                        }
                        break;
                }
            }
        }

        bList.Sort((ActivityExChangeData l, ActivityExChangeData r) =>
        {
            return l.id.CompareTo(r.id);
        });

        festivalDatas.dataList = bList;
        festivalDatas.PTItems = idList3;
        festivalDatas.JYItems = idList1;
        festivalDatas.EMItems = idList2;

        return festivalDatas;
    }

    /// <summary>
    /// 公告活动
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private ActivityNoticeData readActivityNoticeData(ErlArray erlArr)
    {
        ActivityNoticeData actionData = new ActivityNoticeData();
        // Header field 8 is [titlePath, title, content]; a missing or non-array field gives an
        // empty notice object.
        ErlArray noticeArr = erlArr.Value[8] as ErlArray;
        if (noticeArr != null)
        {
            actionData.noticeTitlePath = noticeArr.Value[0].getValueString();
            actionData.noticeTitle = noticeArr.Value[1].getValueString();
            actionData.noticeContent = noticeArr.Value[2].getValueString();
        }

        return actionData;
    }

    /// <summary>
    /// 读取答题信息
    /// </summary>
    /// <param name="actData"></param>
    /// <param name="awardData"></param>
    /// <param name="questionData"></param>
    private void ReadQuestionAct(ActivityData actData, ErlArray awardData, ErlArray questionData)
    {
        // The first config value chooses the parser, 1 for the single-mode one and any other value
        // for the all-server one; both receive the same three inputs.
        int model = StringKit.toInt(awardData.Value[0].getValueString());
        if (model == 1)
            GameNetBase.getNet<QuestionNet>().ParseSingleModeInfo(actData, awardData, questionData);
        else
            GameNetBase.getNet<QuestionNet>().ParseAllSerModeInfo(actData, awardData, questionData);
    }

    /// <summary>
    /// 日常多倍活动
    /// </summary>
    /// <param name="data"></param>
    private DoubleActivityData ReadDoubleActivity(ErlArray data)
    {
        DoubleActivityData actData = new DoubleActivityData();
        // Rows are [_, kind, prices, count]. "pve" and "alchemy" rows become 1-based price tables,
        // so prices [10, 20, 40] give {1: 10, 2: 20, 3: 40}. A later row of the same kind replaces
        // the earlier one, and other kinds are ignored.
        for (var i = 0; i < data.Value.Length; i++)
        {
            var pvp_info = data.Value[i] as ErlArray;
            if (pvp_info.Value[1].getValueString().Equals("pve"))
            {
                var pvp_tmp = pvp_info;
                var _price_arr = pvp_tmp.Value[2] as ErlArray;
                var _count = StringKit.toInt(pvp_tmp.Value[3].getValueString());
                var pvp_dic = new Dictionary<int, int>();

                for (var j = 0; j < _price_arr.Value.Length; j++)
                {
                    pvp_dic.Add((j + 1), StringKit.toInt(_price_arr.Value[j].getValueString()));
                }
                actData.buyPveDoubles = pvp_dic;
                actData.pveCount = _count;
            }
            else if (pvp_info.Value[1].getValueString().Equals("alchemy"))
            {
                var pvp_tmp = pvp_info;
                var _price_arr = pvp_tmp.Value[2] as ErlArray;
                var _count = StringKit.toInt(pvp_tmp.Value[3].getValueString());
                var pvp_dic = new Dictionary<int, int>();

                for (var j = 0; j < _price_arr.Value.Length; j++)
                {
                    pvp_dic.Add((j + 1), StringKit.toInt(_price_arr.Value[j].getValueString()));
                }
                actData.goldPointDoubles = pvp_dic;
                actData.goldPointCount = _count;
            }
        }

        return actData;
    }

    /// <summary>
    /// 读取神器抽奖数据
    /// </summary>
    /// <param name="arr"></param>
    /// <param name="actID"></param>
    /// <param name="playTimes"></param>
    /// <returns></returns>
    private SoulBoxLotteryData ReadSoulBoxLotteryAct(ErlArray arr, int actID, int playTimes)
    {
        // Config fields are read in order from position 0: VIP level, player level, hot and normal
        // counts, the hot award pair, the normal award pair and the cost rows.
        SoulBoxLotteryData data = new SoulBoxLotteryData();
        int index = 0;
        data.actSID = actID;

        data.vipVisibleLV = StringKit.toInt((arr.Value[index++].getValueString()));
        data.playerVisibleLV = StringKit.toInt((arr.Value[index++].getValueString()));

        data.hotTimes = StringKit.toInt((arr.Value[index++].getValueString()));
        data.normalTimes = StringKit.toInt((arr.Value[index++].getValueString()));

        ErlArray hot = arr.Value[index++] as ErlArray;
        // The first list of each pair goes through SoulBoxLotteryModel.CreatAward and the second
        // through AwardData's string constructor; both land in the same list, first list first.
        ErlArray arrItem = hot.Value[0] as ErlArray;
        data.hotAwards = new List<AwardData>();
        for (int i = 0; i < arrItem.Value.Length; ++i)
        {
            AwardData pa = SoulBoxLotteryModel.inst.CreatAward(arrItem.Value[i].getValueString());
            data.hotAwards.Add(pa);
        }
        arrItem = hot.Value[1] as ErlArray;
        for (int i = 0; i < arrItem.Value.Length; ++i)
        {
            AwardData pa = new AwardData(arrItem.Value[i].getValueString());
            data.hotAwards.Add(pa);
        }

        ErlArray normal = arr.Value[index++] as ErlArray;
        ErlArray normalList= normal.Value[0] as ErlArray;
        data.normalAwards = new List<AwardData>();
        for (int i = 0; i < normalList.Value.Length; ++i)
        {
            AwardData pa = SoulBoxLotteryModel.inst.CreatAward(normalList.Value[i].getValueString());
            data.normalAwards.Add(pa);
        }
        ErlArray hots = normal.Value[1] as ErlArray;
        for (int i = 0; i < hots.Value.Length; ++i)
        {
            AwardData pa = new AwardData(hots.Value[i].getValueString());
            data.normalAwards.Add(pa);
        }

        ErlList lists = arr.Value[index++] as ErlList;
        ErlArray rmbList = lists.Value[1] as ErlArray;
        ErlArray normalArr = lists.Value[0] as ErlArray;
        
        // The two cost rows may arrive in either order. When the row at position 1 does not start
        // with 1 they swap, so rmbList ends up as the row read at position 0. rmbList then
        // supplies freeTimes, consum, consumGold and consumRMB, and normalArr supplies the ten*
        // fields.
        if(StringKit.toInt(rmbList.Value[0].getValueString()) != 1)
        {
            ErlArray tempArr = normalArr;
            normalArr = rmbList;
            rmbList = tempArr;
        }

        data.todayTotalCount = playTimes;
        data.freeTimes = StringKit.toInt(rmbList.Value[1].getValueString());
        Log.l("活动ID:" + data.actSID + "免费次数：" + data.freeTimes);

        ErlArray consum = rmbList.Value[2] as ErlArray;
        // consum and tenconsum are created only for non-empty cost arrays; otherwise they keep
        // their defaults.
        if (consum.Value.Length != 0)
        {
            data.consum = new SoulBoxLotteryConsum();
            data.consum.sid = consum.Value[0].getValueString();
            data.consum.count = StringKit.toInt(consum.Value[1].getValueString());
        }
        ErlArray tenGold = normalArr.Value[2] as ErlArray;
        if (tenGold.Value.Length != 0)
        {
            data.tenconsum = new SoulBoxLotteryConsum();
            data.tenconsum.sid = tenGold.Value[0].getValueString();
            data.tenconsum.count = StringKit.toInt(tenGold.Value[1].getValueString());
        }


        data.consumGold = StringKit.toInt(rmbList.Value[3].getValueString());
        data.consumRMB = StringKit.toInt(rmbList.Value[4].getValueString());
        data.tenconsumGold = StringKit.toInt(normalArr.Value[3].getValueString());
        data.tenconsumRMB = StringKit.toInt(normalArr.Value[4].getValueString());

        return data;
    }

    /// <summary>
    /// 读取限时特惠活动
    /// </summary>
    /// <param name="aData"></param>
    /// <param name="detailData"></param>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private DiscountSevenDayData ReadDiscountSevenAct(ActivityData aData,ErlArray detailData, ErlArray erlArr)
    {
        //限时特惠需要多数据面板，增加或修改数据
        DiscountSevenDayData data = null;
        // Reuses the object already stored under this id so that purchasedCount values from
        // earlier reads survive; keyList is always rebuilt.
        if (ActivityModel.inst.activityHash.ContainsKey(aData.id)) data = ActivityModel.inst.activityHash[aData.id].obj as DiscountSevenDayData;
        else {
            data = new DiscountSevenDayData();
            data.list = new Dictionary<string, DiscountSevenGoodsData>();
        }
       

        data.keyList = new Dictionary<string, List<string>>();

        ErlArray array = detailData;
        List<string> tKeys = new List<string>();
        // Config rows are [day, sort, prices, awards, jump].
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray goodsArr = array.Value[i] as ErlArray;
            int day = Utils.StrToInt(goodsArr.Value[0].getValueString());
            int sort = Utils.StrToInt(goodsArr.Value[1].getValueString());
            ErlArray pricesArr = goodsArr.Value[2] as ErlArray;

            AwardData[] awardArr = readAwardArr(goodsArr.Value[3] as ErlArray);
            DiscountSevenGoodsData ssddData = new DiscountSevenGoodsData();
            ssddData.awardData = awardArr;
            ssddData.index = sort;
            ssddData.dayIndex = day;
            ssddData.jump = goodsArr.Value[4].getValueString();
            #region saleType
            for (int j = 0; j < pricesArr.Value.Length; j++)
            {
                ErlArray priceArr = pricesArr.Value[j] as ErlArray;
                string sType = priceArr.Value[0].getValueString();
                // Price entries are [kind, now, old] for the currency kinds, [vip_level, level]
                // and [times, count]. An unknown kind is ignored, and a second currency entry
                // replaces the first.
                if (sType.Equals("rmb") || sType.Equals("role_money") || sType.Equals("guard_money") || sType.Equals("arena_money")
                    || sType.Equals("nebula") || sType.Equals("army_money") || sType.Equals("arena_some_money"))
                {
                    ssddData.priceType = sType;
                    ssddData.nowPrice = Utils.StrToInt(priceArr.Value[1].getValueString());
                    ssddData.oldPrice = Utils.StrToInt(priceArr.Value[2].getValueString());
                }
                else if (sType.Equals("vip_level"))
                    ssddData.vipLvLimt = Utils.StrToInt(priceArr.Value[1].getValueString());
                else if (sType.Equals("times"))
                    ssddData.sumCount = Utils.StrToInt(priceArr.Value[1].getValueString());
            }
            #endregion
            /* 单品的数据域，全部改为 day+sort 字符组合而成 */
            if (data.list.ContainsKey(day.ToString() + sort.ToString())){
                // An existing goods entry is replaced by the new config but keeps its
                // purchasedCount; day 2 with sort 3 uses the key "23".
                ssddData.purchasedCount = data.list[day.ToString() + sort.ToString()].purchasedCount;
                data.list[day.ToString() + sort.ToString()] = ssddData;
            }
            else
                data.list.Add(day.ToString()+sort.ToString(),ssddData);
            
            #region 按天，来索引
            // keyList groups sort strings by day string: rows (1,1), (1,2) and (2,1) give {"1":
            // ["1","2"], "2": ["1"]}.
            if (!data.keyList.ContainsKey(day.ToString()))
            {
                tKeys = new List<string>();
                tKeys.Add(sort.ToString());
                data.keyList.Add(day.ToString(), tKeys);
            }
            else
            {
                data.keyList[day.ToString()].Add(sort.ToString());
            }
            #endregion
        }

        // Player field 1 holds [[day, sort], count], and the stored count only rises: stored 2
        // with server 1 stays 2, while server 3 makes it 3.
        array = erlArr.Value[1] as ErlArray;
        for (int i = 0; i < array.Value.Length; i++)
        {
            ErlArray purchasedArr = array.Value[i] as ErlArray;
            ErlArray daySortArr = purchasedArr.Value[0] as ErlArray;
            int day = Utils.StrToInt(daySortArr.Value[0].getValueString());
            int sort = Utils.StrToInt(daySortArr.Value[1].getValueString());
            int purchCount = Utils.StrToInt(purchasedArr.Value[1].getValueString());
            string ketys = day.ToString() + sort.ToString();
            if (data.list[ketys].purchasedCount <= purchCount)
                data.list[ketys].purchasedCount = purchCount;
        }

        return data;
    }

    /// <summary>
    /// 读取道具返回对象
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private AwardData[] readAwardArr(ErlArray erlArr)
    {
        // Converts each element to an AwardData in order; an empty array gives an empty result.
        BetterList<AwardData> bList = new BetterList<AwardData>();
        AwardData tAward;
        for (int i = 0; i < erlArr.Value.Length; i++)
        {
            ErlArray awardArr = erlArr.Value[i] as ErlArray;
            tAward = readAward(awardArr);
            bList.Add(tAward);
        }
        return bList.ToArray();
    }
    private AwardData readAward(ErlArray erlArr)
    {
        return new AwardData(erlArr);
    }
    #endregion

    #region 读取信息
    /// <summary>
    /// Dispatches each reply by mType after base.Read. Both callbacks are cleared at the end
    /// whatever branch ran, so a reply that fails a branch's condition drops the callback without
    /// calling it.
    /// </summary>
    public override void Read(ErlKVMessage _msg)
    {
        base.Read(_msg);
        // The "msg" value is read once, and each branch checks its type before using it.
        ErlType erlType = _msg.getValue("msg");
        switch (mType)
        {
            case mesType.Activity:
                InitActivityDataOK(_msg);
                break;
            case mesType.GetAwardInfo:
                if (mCallback != null)
                {
                    mCallback();
                }
                break;

            case mesType.GetShareGift:
                string res = erlType.getValueString();
                if (res.Equals("ok"))
                {
                    if (mCallback != null)
                        mCallback();
                }
                break;
            case mesType.SendShareToServer:
                if (erlType.getValueString() == "ok")
                {
                    if (mCallback != null)
                        mCallback();
                }
                break;

            case mesType.WishingWell:
                if (erlType is ErlArray)
                {
                    ErlArray array = erlType as ErlArray;
                    // Only the first element of the reply array is checked for a rmb reward pair;
                    // the callback runs for any array reply.
                    array = array.Value[0] as ErlArray;
                    if (array.Value[0] is ErlAtom)
                    {
                        ErlAtom atom = array.Value[0] as ErlAtom;
                        if (atom.Value == "rmb")
                        {
                            int rmb = (array.Value[1] as ErlInt).Value;
                            GlobalEvent.dispatch(eEventName.WishingWellTips, rmb);
                            UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, rmb);
                        }
                    }
                    if (mCallback != null)
                        mCallback();
                }
                break;
            case mesType.EveryDayRecharge:
                if (erlType is ErlString)
                {
                    if (erlType.getValueString().Equals("condition_err"))
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("everydayrecharge_error"), UnityEngine.Vector3.zero);
                }
                else if (erlType is ErlArray)
                {
                    if (mCallback != null)
                        mCallback();
                }
                break;
            case mesType.LoginActivity:
                if (erlType is ErlArray)
                {
                    if (getAwardCallBack != null)
                        getAwardCallBack(erlType as ErlArray);
                }
                break;
            case mesType.GetOneActivity:
                if (erlType is ErlArray)
                {
                    // Wraps the single activity so that ReadActivityData, with isReadHide false,
                    // sees a one-entry list.
                    ErlType[] ai = new ErlType[] { erlType };
                    ErlArray array = new ErlArray(ai);
                    ReadActivityData(array, false);
                    if (mCallback != null)
                        mCallback();
                }
                break;

            case mesType.SelectReward:
                 // This branch reads the command and the message's second value directly instead
                 // of the "msg" value.
                 if (_msg.Cmd.Equals("r_ok"))
                 {
                     if (_msg.Value[1] is ErlArray)
                     {
                         ErlArray erlArray = _msg.Value[1] as ErlArray;
                         if (getAwardCallBack != null)
                             getAwardCallBack(erlArray);
                     }
                 }
                 break;
        }
        mCallback = null;
        getAwardCallBack = null;
    }
    #endregion


    #region 许愿树

    #region 许愿

    /// <summary>
    /// 限时活动的每日打折
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private ActiveGiveCashData ActiveGiveCash(ErlArray erlArr)
    {
        // Rows are [id, allGiveCount, everyCount]; currentGiveCount is filled in by the caller
        // from the player counts.
        ActiveGiveCashData data = new ActiveGiveCashData();
        data.id = erlArr.Value[0].getValueString();
        data.allGiveCount = Utils.StrToInt((erlArr.Value[1].getValueString()));
        data.everyCount = Utils.StrToInt((erlArr.Value[2].getValueString()));
        return data;
    }

    /// <summary>
    /// 许愿返回封装
    /// </summary>
    /// <param name="erlArr"></param>
    /// <returns></returns>
    private WishingData ReadWishingData(ErlArray erlArr)
    {
        WishingData data = new WishingData();
        // Config field 8 is [settings, wishable awards]. Settings are [key, value] pairs in which
        // "wish_point", "times" and "jump" set the cost, the maximum wishes and the jump command,
        // and other keys are ignored.
        ErlArray array = (erlArr.Value[0] as ErlArray).Value[8] as ErlArray;
        ErlArray lastArr = array.Value[0] as ErlArray;

        if (lastArr.Value.Length != 0)
        {
            for (int i = 0; i < lastArr.Value.Length; i++)
            {
                ErlArray tArr = lastArr.Value[i] as ErlArray;
                if (tArr.Value[0].getValueString().Equals("wish_point"))
                    data.consume = Utils.StrToInt(tArr.Value[1].getValueString());
                else if (tArr.Value[0].getValueString().Equals("times"))
                    data.maxWishingCount = Utils.StrToInt(tArr.Value[1].getValueString());
                else if (tArr.Value[0].getValueString().Equals("jump"))
                    data.jumpCmd = tArr.Value[1].getValueString();
            }
        }

        lastArr = array.Value[1] as ErlArray;
        data.canWishing = new List<AwardData>();
        for (int i = 0; i < lastArr.Value.Length; i++)
        {
            data.canWishing.Add(new AwardData(lastArr.Value[i] as ErlArray));
        }

        // Player tuple: 0 [flag, awards], 1 today's points, 2 today's rewards, 3 increment.
        array = erlArr.Value[1] as ErlArray;
        lastArr = array.Value[0] as ErlArray;

        // isCanGet is true only for the exact string "true".
        data.isCanGet = lastArr.Value[0].getValueString() == "true";
        data.canGetAward = new List<AwardData>();
        ErlList canGetAwardList = lastArr.Value[1] as ErlList;
        // A non-list award field leaves the matching list empty rather than null.
        if (canGetAwardList != null)
        {
            for (int i = 0; i < canGetAwardList.Value.Length; i++)
            {
                data.canGetAward.Add(new AwardData(canGetAwardList.Value[i] as ErlArray));
            }
        }

        data.todayIntegral = Utils.StrToInt(array.Value[1].getValueString());
        ErlList rewardList = array.Value[2] as ErlList;
        data.todayWishing = new List<AwardData>();
        if (rewardList != null)
        {
            for (int i = 0; i < rewardList.Value.Length; i++)
            {
                data.todayWishing.Add(new AwardData(rewardList.Value[i] as ErlArray));
            }
        }

        data.increment = Utils.StrToInt(array.Value[3].getValueString());
        // LastGeTime records the moment of parsing, not a server time.
        data.LastGeTime = STime.getNowDateTime();
        return data;
    }
    #endregion

    #endregion
}
