/*
 * Keeps the client-side state of the monthly and cumulative sign-in feature and applies the
 * server's replies to it. SetSignInInfoData loads a server snapshot and resets the cached lists.
 * The monthly and cumulative reward lists are then built lazily from game config grouped once per
 * run, and CalculationCanRepirDays derives how many missed days may still be repaired. On success,
 * the reply handlers parse reward entries into mSignInRewardList, grant them through BagModel and
 * UserInfoModel, update the counters and dispatch CallSignInBack. GetSignInStateByConfigData turns
 * the counters into a per-entry display state. A per-user PlayerPrefs date key stops auto sign-in
 * from being offered again for a saved date.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SignInModel : BaseModel, IIconTips
{
    /// <summary>
    /// Built lazily by monthRewardList with one entry per day of the current month, in times order;
    /// SetSignInInfoData sets it to null so the next read rebuilds it.
    /// </summary>
    List<SignRewardItemConfigData> mMonthRewardList;                            // 月奖励配置列表

    /// <summary>
    /// Holds only the entries of the current cumulative tier, refilled in place by
    /// RefreshTotalRewardList.
    /// </summary>
    List<SignRewardItemConfigData> mTotalRewardList;                            // 累计奖励配置列表

    /// <summary>
    /// Besides being the signed count, it is the number of leading monthly entries shown as signed
    /// and the index of the next reward in monthRewardList.
    /// </summary>
    int mCurrentSignInDays = 0;                                                 // 当前已签到的天数

    /// <summary>
    /// Compared with mTotalRewardDays to decide whether the cumulative reward can be claimed; each
    /// successful sign-in or repair reply adds 1.
    /// </summary>
    public int mSignInTotalDays;                                                // 已经签到的总次数

    /// <summary>
    /// Recomputed by CalculationCanRepirDays after every change to the sign-in counters; only
    /// values above zero count as a chance.
    /// </summary>
    int mCanRepairDays = 0;                                                     // 可补签天数

    /// <summary>
    /// Picks the price step in GetRepairNeedCost.
    /// </summary>
    int mRepairDays = 0;                                                        // 已补签天数             

    /// <summary>
    /// Taken from the group value of the last row of the current cumulative tier.
    /// </summary>
    int mTotalRewardDays = 0;                                                    // 领取累计签到奖励所需签到天数

    /// <summary>
    /// Key into mAccumulativeConfigListDict: the server's claimed count plus 1, held no higher than
    /// mMaxAccumulativeNumber. Example: server sends 2 and the max is 5, so tier 3 is shown.
    /// </summary>
    int mTotalRewardNumber;                                                                        // 积累签到的次数 从 1 开始

    /// <summary>
    /// Written by the monthRewardList getter when it builds the list, naming the month that the
    /// cached list belongs to.
    /// </summary>
    public int currentMonth;

    public bool isFromNotice = false;

    public SignInRecordData todaySignRecordData { get { return mTodaySignRecordData; } }

    public int totalRewardDays { get { return mTotalRewardDays; } }

    public int signInDays
    {
        get { return mCurrentSignInDays; }
        set { mCurrentSignInDays = value; }
    }

    public bool todayIsSignIned
    {
        get
        {
            // Needs both a record for today and a positive count; Clear drops the record, which
            // makes this false until the next sign-in reply or snapshot.
            if (mTodaySignRecordData != null && mCurrentSignInDays > 0)
                return true;
            else
                return false;
        }                                           // 今天是否已经签到
    }

    public bool hasRepairChance { get { return mCanRepairDays > 0; } }                      // 是否有补签机会

    public bool canGetTotalReward { get { return mSignInTotalDays >= mTotalRewardDays; } }                  // 是否可以领取累积奖励

    #region 月度签到获取数据
    private SignInRecordData mTodaySignRecordData;          // 今天已经签到的记录

    private int mTotalSignDays;                             // 本月总共签到天数

    public bool firstOpen = false;

    public int RepairSignInIndex = -1;                      // 预补签 

    //预补签需要用到的数据
    List<SignInData> mSignInRewardList = new List<SignInData>();

    /// <summary>
    /// Loads the server snapshot. arr[0] holds the record list, the total sign count, the claimed
    /// cumulative count and a repair-info array whose element 1 is the repair count; arr[1] becomes
    /// mTotalSignDays. Today's record, the count and both cached lists are reset first, so every
    /// derived value comes from this snapshot.
    /// </summary>
    public void SetSignInInfoData(ErlArray arr)
    {
        ErlArray monthRecordListArray = (ErlArray)((ErlArray)arr.Value[0]).Value[0];

        int i = 0;
        mTodaySignRecordData = null;
        mMonthRewardList = null;
        mTotalRewardList = null;
        mCurrentSignInDays = 0;

        for (i = 0; i < monthRecordListArray.Value.Length; i++)
        {
            var recordData = new SignInRecordData();
            recordData.SetData(monthRecordListArray.Value[i] as ErlArray);
            var curDayOfYear = DayOfYearInServer(now);
            if (recordData.dayOfYear == curDayOfYear)
            {
                mTodaySignRecordData = recordData;
            }
            // The count is the largest totalDays among the records, not the number of records:
            // records with totals 1, 2 and 3 give 3.
            mCurrentSignInDays = Math.Max(mCurrentSignInDays, recordData.totalDays);
        }

        mSignInTotalDays = Utils.StrToInt(((ErlArray)arr.Value[0]).Value[1].getValueString());
        mTotalRewardNumber = Utils.StrToInt(((ErlArray)arr.Value[0]).Value[2].getValueString());
        mTotalRewardNumber += 1;
        // Grouping must happen before the clamp below, because mMaxAccumulativeNumber is only
        // known after AnalyzeAccumulativeConfig.
        AnalyzeAccumulativeConfig();
        if (mTotalRewardNumber > mMaxAccumulativeNumber)
            mTotalRewardNumber = mMaxAccumulativeNumber;
        var repairInfoData = (ErlArray)((ErlArray)arr.Value[0]).Value[3];
        mRepairDays = Utils.StrToInt(repairInfoData.Value[1].getValueString());

        mTotalSignDays = Utils.StrToInt(arr.Value[1].getValueString());

        // Runs after today's record, mCurrentSignInDays and mTotalSignDays are set, because the
        // repair count reads all three.
        CalculationCanRepirDays();

        // Needs the clamped mTotalRewardNumber as its dictionary key.
        RefreshTotalRewardList();

    }

    /// <summary>
    /// The result is mTotalSignDays minus the days already signed minus the days of the month still
    /// ahead, counting today while it is unsigned. Example: in a 30-day month on day 10, unsigned,
    /// with mTotalSignDays 30 and 5 signed, the result is 30 − 5 − 21 = 4. After signing today the
    /// count is 6 and the remaining days are 20, so the result stays 4.
    /// </summary>
    void CalculationCanRepirDays()
    {
        var daysOfMonth = DateTime.DaysInMonth(now.Year, now.Month);           // 这个月有多少天

        int subtract;

        if (todayIsSignIned)
            subtract = daysOfMonth - now.Day;
        else
            subtract = daysOfMonth - now.Day + 1;

        mCanRepairDays = mTotalSignDays - mCurrentSignInDays - subtract;
    }

    /// <summary>
    /// Every date check in the sign-in logic reads this one clock, taken from STime with an offset
    /// of -5 * 3600; TryReadFile uses offset 0 instead.
    /// </summary>
    DateTime now { get { return STime.getNowDateTime(-5 * 3600); } }
    #region 领取月度签到奖励

    /// <summary>
    /// Finds the entry of the last server reward list that matches a config row, or returns null.
    /// Roles match by transfer SID for a hero change and by resource ID otherwise. Rmb and money
    /// match by type alone, so the first entry of that type wins. Any other type matches by
    /// resource ID.
    /// </summary>
    public SignInData GetRewardDataByConfigData(SignRewardItemConfigData baseConfig)
    {
        for (int i = 0;  i < mSignInRewardList.Count; i++)               // 检查物品类型 用 物品ID 检查
        {
            if (baseConfig.goodsResType == Def.GoodsResType.role)
            {
                if (mSignInRewardList[i].IsHeroChange)                  // 英雄转职判断转职ID
                {
                    if (mSignInRewardList[i].ChangeHeroSID == baseConfig.propID.ToString())              // 项目配置的为 ID
                    {
                        return mSignInRewardList[i];
                    }
                }
                else
                {
                    if (mSignInRewardList[i].GoodResID == baseConfig.propID.ToString())              // 项目配置的为 ID
                    {
                        return mSignInRewardList[i];
                    }
                }
            }
            else if (baseConfig.goodsResType == Def.GoodsResType.rmb || baseConfig.goodsResType == Def.GoodsResType.money)
            {
                if (mSignInRewardList[i].goodsResType == baseConfig.goodsResType)           // 金币跟 砖石 有特例
                    return mSignInRewardList[i];
            }
            else
            {
                if (mSignInRewardList[i].GoodResID == baseConfig.propID.ToString())
                    return mSignInRewardList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Replaces mSignInRewardList with the reply's entries and grants each one at once. Element 0
    /// of each entry names its kind. Prop reads id and count at 1 and 2, stone reads them at 2 and
    /// 3, rmb and money read the amount at 1, and hero reads SID and star. Other kinds stay in the
    /// list but grant nothing.
    /// </summary>
    private void ParseSignRewardData(ErlKVMessage msg)
    {
        ErlArray msgArr = msg.getValue("msg") as ErlArray;

        mSignInRewardList.Clear();

        for (int i = 0; i < msgArr.Value.Length; i++)
        {
            SignInData data = new SignInData();
            data.Analyze(msgArr.Value[i]);
            mSignInRewardList.Add(data);
            Debug.Log(msgArr.Value[i].getValueString());

            ErlArray arr = (ErlArray)msgArr.Value[i];
            switch (arr.Value[0].getValueString())
            {
                case "prop":
                    {
                        BagModel.inst.AddItem(arr.Value[1].getValueString(), Utils.StrToInt(arr.Value[2].getValueString()));
                        break;
                    }
                case "stone":
                    {
                        BagModel.inst.AddItem(arr.Value[2].getValueString(), Utils.StrToInt(arr.Value[3].getValueString()));
                        break;
                    }
                case "rmb":
                    {
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, Utils.StrToLong(arr.Value[1].getValueString()));
                        break;
                    }
                case "money":
                    {
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, Utils.StrToLong(arr.Value[1].getValueString()));
                        break;
                    }
                case "hero":
                    {
                        string roleSid = arr.Value[1].getValueString();
                        int star = Utils.StrToInt(arr.Value[2].getValueString());
                        // The last argument is true when the bag holds no role with this SID yet.
                        var roleData = new RoleData(GameConfig.get<RoleConfig>(roleSid), true, !BagModel.inst.RoleDataSidDic.ContainsKey(roleSid));
                        // A star of 0 or less falls back to the config's originalStar.
                        roleData.Star = star <= 0 ? roleData.baseData.originalStar : star;
                        BagModel.inst.AddRoleByRoleData(roleData, false);
                        roleData.OnUpdateProp(Def.ePropType.All);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// Grants rewards exactly as ParseSignRewardData does. In the display list, though, entries
    /// sharing a GoodResID are merged by adding their amounts. The switch still grants every raw
    /// entry, so the merge changes only what the list holds.
    /// </summary>
    private void ParseGetTotalRewardData(ErlKVMessage msg)
    {
        ErlArray msgArr = msg.getValue("msg") as ErlArray;

        mSignInRewardList.Clear();

        for (int i = 0; i < msgArr.Value.Length; i++)
        {
            bool isFound = false;
            SignInData data = new SignInData();
            data.Analyze(msgArr.Value[i]);

            //合并道具类似的 奖励
            for(int j = 0; j < mSignInRewardList.Count; j++)
            {
                if(mSignInRewardList[j].GoodResID == data.GoodResID)
                {
                    isFound = true;
                    mSignInRewardList[j].AddSameRewardAmount(data.RewardAmount);
                    break;
                }
            }

            if(!isFound)
                mSignInRewardList.Add(data);

            ErlArray arr = (ErlArray)msgArr.Value[i];
            switch (arr.Value[0].getValueString())
            {
                case "prop":
                    {
                        BagModel.inst.AddItem(arr.Value[1].getValueString(), Utils.StrToInt(arr.Value[2].getValueString()));
                        break;
                    }
                case "stone":
                    {
                        BagModel.inst.AddItem(arr.Value[2].getValueString(), Utils.StrToInt(arr.Value[3].getValueString()));
                        break;
                    }
                case "rmb":
                    {
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.rmb, Utils.StrToLong(arr.Value[1].getValueString()));
                        break;
                    }
                case "money":
                    {
                        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, Utils.StrToLong(arr.Value[1].getValueString()));
                        break;
                    }
                case "hero":
                    {
                        string roleSid = arr.Value[1].getValueString();
                        int star = Utils.StrToInt(arr.Value[2].getValueString());
                        var roleData = new RoleData(GameConfig.get<RoleConfig>(roleSid), true, !BagModel.inst.RoleDataSidDic.ContainsKey(roleSid));
                        roleData.Star = star <= 0 ? roleData.baseData.originalStar : star;
                        BagModel.inst.AddRoleByRoleData(roleData, false);
                        roleData.OnUpdateProp(Def.ePropType.All);
                        break;
                    }
            }
        }
    }

    /// <summary>
    /// 回掉方法： 领取月签到奖励
    /// </summary>
    /// <param name="msg">协议消息</param>
    public void CallSignInBack(ErlKVMessage msg)
    {
        ErlType ret = msg.getValue("msg");
        string state = ret.getValueString();
        // Only an ErlString other than ok counts as failure and changes nothing; any other reply
        // value takes the success path.
        if (ret is ErlString && state != "ok")
        {
        }
        else
        {
            ParseSignRewardData(msg);
            // Read before the count rises: with 3 days signed this is monthRewardList[3], the
            // fourth entry's reward.
            var config = monthRewardList[mCurrentSignInDays];

            mCurrentSignInDays += 1;                            // 当前已签到天数
            mSignInTotalDays += 1;
            // The flag is 0 when the row sets a doubleFlagVipLevel above the player's VIP and 1
            // otherwise; a 0 flag shows today's entry as signedNoDoubleReward.
            int flag = 1;
            if (config.doubleFlagVipLevel > 0 && UserInfoModel.inst.vip < config.doubleFlagVipLevel)
                flag = 0;

            if (mTodaySignRecordData == null)
                mTodaySignRecordData = new SignInRecordData();

            // Stores today's month and day of year from the offset clock, so todayIsSignIned is
            // already true when the repair count is recomputed below.
            mTodaySignRecordData.SetData(now.Month, now.DayOfYear, mCurrentSignInDays, flag);
            // 可补签天数
            CalculationCanRepirDays();
            GlobalEvent.dispatch(eEventName.CallSignInBack, SignInRewardType.normal);
        }

    }

    /// <summary>
    /// Drops only today's record; the counters and cached lists stay.
    /// </summary>
    public void Clear()
    {
        mTodaySignRecordData = null;
    }

    public void CallGetVipRewardBack(ErlKVMessage msg)
    {
        ErlType ret = msg.getValue("msg");
        string state = ret.getValueString();
        if (ret is ErlString && state != "ok")
        {
        }
        else
        {
            // Sets today's VIP flag to 1 so the entry leaves signedNoDoubleReward; today's record
            // must already exist from a sign-in reply or a snapshot that matched today.
            mTodaySignRecordData.SetData(1);
            ParseSignRewardData(msg);
            GlobalEvent.dispatch(eEventName.CallSignInBack,SignInRewardType.doubleVipReward);
        }

    }


    public void CallRepairSignInBack(ErlKVMessage msg)
    {
        ErlType ret = msg.getValue("msg");
        string state = ret.getValueString();
        if (ret is ErlString && state != "ok")
        {
        }
        else
        {
            // Both shortage states open the same dialog. Button 1 closes the sign-in view and
            // opens recharge when the Recharge function is open, and shows the openCharge tip
            // otherwise; any other button shows a shortage tip.
            if (state == "not_enough_consume")
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("storeNotEnoughRMB3"),
                    callback = delegate (int t, object[] arg)
                    {
                        if (t == 1)
                        {
                            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.SignInClose);
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }

                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
                        }
                    }
                });
            }
            else if(state == "rmb_not_enough")
            {
                // Same dialog and callback as the branch above.
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrRecharge"),
                    content = Lang.get("storeNotEnoughRMB3"),
                    callback = delegate (int t, object[] arg)
                    {
                        if (t == 1)
                        {
                            if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge, null, null))
                            {
                                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
                            }
                            else
                            {
                                GlobalEvent.dispatch(eEventName.SignInClose);
                                ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                            }

                        }
                        else
                        {
                            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("storeNotEnoughRMB"), Vector3.zero);
                        }
                    }
                });
            }
            else
            {
                // 补签
                int rmb = GetRepairNeedCost();
                // The price is read before mRepairDays rises, so it is the price of this repair.
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, rmb);
                mCanRepairDays -= 1;
                mRepairDays += 1;
                mCurrentSignInDays += 1;
                mSignInTotalDays += 1;
                ParseSignRewardData(msg);
                // Recomputing gives the same value as the decrement above, since
                // mCurrentSignInDays also rose by one.
                CalculationCanRepirDays();
                GlobalEvent.dispatch(eEventName.CallSignInBack, SignInRewardType.normal);
            }
        }

    }

    /// <summary>
    /// The price follows the number of repairs already made and stops at the last entry: with three
    /// prices, the first repair costs cost[0] and the third and later ones cost cost[2].
    /// </summary>
    public int GetRepairNeedCost()
    {
        var cfg = GameConfig.get<SignInConfig>("1");
        int repairTimes = mRepairDays + 1;
        repairTimes = repairTimes > cfg.cost.Length ? cfg.cost.Length : repairTimes;
        return cfg.cost[repairTimes - 1];
    }

    #endregion

    #region 领取累积签到奖励

    /// <summary>
    /// Returns without changes on operation_error or times_not_enough. It does not advance the
    /// cumulative tier; RefreshTotalRewardConfig does that.
    /// </summary>
    public void CallGetTotalRewardBack(ErlKVMessage msg)
    {
        var result = msg.getValue("msg");
        string state = result.getValueString();
        if (state == "operation_error" || state == "times_not_enough")   // 领取次数不足
        {
            return;
        }

        ParseGetTotalRewardData(msg);

        GlobalEvent.dispatch(eEventName.CallSignInBack, SignInRewardType.totalReward);
    }

    /// <summary>
    /// Moves to the next cumulative tier and rebuilds the list. Past the last tier the number is
    /// clamped and the list stays as it was: with a max of 5, tier 5 becomes 6 and is set back to
    /// 5.
    /// </summary>
    public void RefreshTotalRewardConfig()
    {
        mTotalRewardNumber += 1;

        if (mTotalRewardNumber <= mMaxAccumulativeNumber)
            RefreshTotalRewardList();
        else
            mTotalRewardNumber = mMaxAccumulativeNumber;
    }

    #endregion

    #region 数据解析
    /// <summary>
    /// 解析月度签到奖励数据
    /// </summary>
    private void AnalyzeSignRewardConfig()
    {
        if (mIsAnalyzeSignRewardConfig)                                                     // 只有第一次需要解析
            return;

        // Groups every SignInRewardConfig row by its month number, used as a string key.
        mSignRewardConfigListDict = new Dictionary<string, List<SignInRewardConfig>>();

        var tempDict = GameConfig.getConfig<SignInRewardConfig>();

        List<SignInRewardConfig> list;
        foreach (SignInRewardConfig config in tempDict.Values)
        {
            if (mSignRewardConfigListDict.ContainsKey(config.month.ToString()))
            {
                list = mSignRewardConfigListDict[config.month.ToString()];
            }
            else
            {
                list = new List<SignInRewardConfig>();
                mSignRewardConfigListDict.Add(config.month.ToString(), list);
            }

            list.Add(config);
        }

        mIsAnalyzeSignRewardConfig = true;
    }

    int OnSortSignInRewardConfig(SignInRewardConfig a, SignInRewardConfig b)
    {
        // The list holds one month's rows; they go in day order, the order monthRewardList is indexed by.
        return a.times.CompareTo(b.times);
    }

    /// <summary>
    /// 月奖励（全部奖励物品）配置列表
    /// </summary>
    public List<SignRewardItemConfigData> monthRewardList
    {
        get
        {
            // The list is cached until SetSignInInfoData sets it to null, so a new month is picked
            // up only after the next snapshot.
            AnalyzeSignRewardConfig();

            if (mMonthRewardList == null)
            {
                mMonthRewardList = new List<SignRewardItemConfigData>();
                SignRewardItemConfigData item;
                var daysOfCurrentMonth = DateTime.DaysInMonth(now.Year, now.Month);             // 当月天数

                currentMonth = now.Month;

                // Throws KeyNotFoundException if the config has no rows for this month.
                List<SignInRewardConfig> tempList = mSignRewardConfigListDict[currentMonth.ToString()];

                // Sorts the grouped list in place, so it stays ordered for later builds.
                tempList.Sort(OnSortSignInRewardConfig);                                        // 排序

                // Takes the first N sorted rows for an N-day month, so the month needs at least N
                // rows. Position i holds the reward for the (i+1)th sign-in, since CallSignInBack
                // indexes by the signed count.
                for (int i = 0; i < daysOfCurrentMonth; i++)                                    // 循环奖励数据配置表
                {
                    item = new SignRewardItemConfigData();
                    item.SetMonthRewardConfigData(tempList[i]);
                    mMonthRewardList.Add(item);
                }
            }
            return mMonthRewardList;
        }
    }

    /// <summary>
    /// 解析累积签到奖励配置表
    /// </summary>
    private void AnalyzeAccumulativeConfig()
    {
        if (mIsAnalyzeAccumulativeConfig)
            return;

        // Groups SignInAccumulativeConfig rows by number, the tier, and tracks the highest tier
        // seen.
        mMaxAccumulativeNumber = 0;

        mAccumulativeConfigListDict = new Dictionary<int, List<SignInAccumulativeConfig>>();

        var tempDict = GameConfig.getConfig<SignInAccumulativeConfig>();

        List<SignInAccumulativeConfig> list;
        foreach (SignInAccumulativeConfig config in tempDict.Values)
        {
            if (mAccumulativeConfigListDict.ContainsKey(config.number))
            {
                list = mAccumulativeConfigListDict[config.number];
            }
            else
            {
                list = new List<SignInAccumulativeConfig>();
                mAccumulativeConfigListDict.Add(config.number, list);

                // Checked only when a new key appears, which is enough because the first row of
                // each key carries that key.
                mMaxAccumulativeNumber = Math.Max(config.number, mMaxAccumulativeNumber);
            }

            list.Add(config);
        }

        mIsAnalyzeAccumulativeConfig = true;
    }

    /// <summary>
    /// 全部累积签到奖励配置表
    /// </summary>
    public List<SignRewardItemConfigData> totalRewardList
    {
        get
        {
            if (mTotalRewardList == null)
            {
                RefreshTotalRewardList();
            }
            return mTotalRewardList;
        }
    }

    /// <summary>
    /// Refills the same list object, so references taken from totalRewardList see the new rows.
    /// </summary>
    void RefreshTotalRewardList()
    {
        AnalyzeAccumulativeConfig();

        if (mTotalRewardList == null)
            mTotalRewardList = new List<SignRewardItemConfigData>();
        mTotalRewardList.Clear();

        // Throws KeyNotFoundException if no row has this number, for example when tier numbers
        // skip a value.
        var tempList = mAccumulativeConfigListDict[mTotalRewardNumber];       // 拿到包含奖励数据配置项的列表
        SignRewardItemConfigData item;
        for (int i = 0; i < tempList.Count; i++)                            // 循环累计奖励数据配置表
        {
            item = new SignRewardItemConfigData();
            item.SetTotalRewardConfigData(tempList[i]);
            // Each row overwrites the threshold, so the last row's group wins; an empty tier
            // leaves the old threshold in place.
            mTotalRewardDays = tempList[i].group;
            mTotalRewardList.Add(item);
        }
    }

    #endregion
    #region 数据获取
    /// <summary>
    /// Maps an entry's index to a display state using the signed count C and repair count R. Index
    /// C+1 is the next sign-in and lower indexes are signed. Example with C 5, R 2 and VIP 3,
    /// unsigned today: 6 is canSign, 7–8 are preRepair and 9 on are noSignAndNoRepair. Once signed
    /// today (C 6), 7–8 are repair and 9 on are noSignAndNoRepair.
    /// </summary>
    public SignInState GetSignInStateByConfigData(SignRewardItemConfigData config)
    {
        SignInState state = SignInState.none;
        if (config.index <= mCurrentSignInDays)                          // 已签到
        {
            // 今天的签到，检查双倍奖励
            if (mTodaySignRecordData != null && mTodaySignRecordData.totalDays == config.index
                && mTodaySignRecordData.getVipRewardFlag == 0)
            {
                // Only the entry whose index equals today's totalDays can show the unclaimed
                // double reward, and only while its VIP flag is 0.
                state = SignInState.signedNoDoubleReward;
            }
            else
            {
                state = SignInState.signed;
            }
        }
        else
        {
            if (config.index == mCurrentSignInDays + 1)        // 当天
            {
                // 可签到
                if (!todayIsSignIned)
                {
                    state = SignInState.canSign;
                }
                else
                {
                    if (config.index > mCurrentSignInDays + mCanRepairDays)
                    {
                        state = SignInState.noSignAndNoRepair;
                    }
                    else
                    {
                        // Below VIP 3 the next entry cannot be repaired once today is signed.
                        if (UserInfoModel.inst.vip < 3)
                            state = SignInState.noSignAndNoRepair;
                        else
                            // vip 达到3级 可补签
                            state = SignInState.repair;
                    }
                }
            }
            else
            {
                // Before today's sign-in, VIP 3 or higher sees the R entries after the canSign
                // entry as preRepair; the early return skips the checks below.
                if (!todayIsSignIned && UserInfoModel.inst.vip >= 3)
                {
                    if (config.index > mCurrentSignInDays + 1 && config.index <= mCurrentSignInDays + 1 + mCanRepairDays)
                    {
                        state = SignInState.preRepair;
                        return state;
                    }
                }

                if (config.index > mCurrentSignInDays + mCanRepairDays)         // 无法签到
                {
                    state = SignInState.noSignAndNoRepair;                      
                }
                else
                {
                    // Below VIP 3 inside the repair range the state stays none; the same holds
                    // when today is unsigned and the preRepair case did not apply.
                    if (todayIsSignIned)
                        if (UserInfoModel.inst.vip >= 3)
                            state = SignInState.repair;                             // 可补签
                }
            }
        }
        return state;
    }

    //IIconTips 接口
    public int GetIconShowTips(params object[] args)
    {
        // Shows the red dot (1) when the cumulative threshold is reached or today is unsigned;
        // otherwise 0.
        if (mSignInTotalDays >= totalRewardDays)
            return 1;
        // 未签到 显示红点
        return todayIsSignIned ? 0 : 1;
    }

    #endregion
    #endregion

    #region 静态

    public static SignInModel Inst
    {
        get
        {
            // Looks up the model registered for SignInController on every access.
            return Facade.getModuleModel<SignInController,SignInModel>();
        }
    }

    // 是否已经将协议中的奖励实体数据转换成对象
    bool mIsAnalyzeSignRewardConfig = false;

    // 是否已经将协议中的奖励实体数据转换成对象
    bool mIsAnalyzeAccumulativeConfig = false;

    // key = 月份，value = 该月份月度签到数据配置表列表
    Dictionary<string, List<SignInRewardConfig>> mSignRewardConfigListDict;

    /// <summary>
    /// Highest cumulative tier number in the config; caps mTotalRewardNumber.
    /// </summary>
    int mMaxAccumulativeNumber;

    /// <summary>
    /// 奖累积数据配置表
    /// key = 累积次数, value = 该次数的累积签到配置列表
    /// </summary>
    Dictionary<int, List<SignInAccumulativeConfig>> mAccumulativeConfigListDict;
    #endregion

    public bool IsVisible()
    {
        return true;
    }
    public SignInModel()
    {

    }

    /// <summary>
    /// 0 means not yet read from PlayerPrefs, 1 means auto sign-in is closed, and any other value
    /// is the saved key year*10000 + month*100 + day.
    /// </summary>
    int mTimeSumData = 0;

    /// <summary>
    /// Returns the day of year of the given time unchanged; any offset comes from the time passed
    /// in, such as the now property.
    /// </summary>
    public int DayOfYearInServer(DateTime time)
    {
        return time.DayOfYear;
    }

    public string AutoSignInPath
    {
        get
        {
            // One PlayerPrefs key per user ID, so each account on a device keeps its own saved
            // date.
            return string.Format("Auto_SignIn_{0}",UserInfoModel.inst.Uid);
        }
    }

    /// <summary>
    /// Returns true only when auto sign-in is open, the given date's key differs from the saved
    /// key, and some entry is canSign. It does not save anything; calling SaveAutoSignInTime with
    /// that date makes later checks for it return false.
    /// </summary>
    public bool CanAutoSignIn(DateTime time)
    {
        if (OpenAutoSignIn() == true)
        {
            TryReadFile();
            // Year, month and day are combined into a day key that is unique per date.
            int infoTime = time.Year * 10000 + time.Month * 100 + time.Day;
            if (infoTime != mTimeSumData)
            {
                if (HaveCanSignIn() == true)
                {
                    return true;
                }
            }
        }
        else
        {
            // With auto sign-in closed, the key is set to 1 so TryReadFile does not run later. A
            // real date key is never 1.
            mTimeSumData = 1;
        }

        return false;
    }

    /// <summary>
    /// Walks the entries in order. It returns true at the first canSign and stops at the first
    /// state at or beyond SignInState.signed in the enum's order.
    /// </summary>
    public bool HaveCanSignIn()
    {
        SignInState state;

        for (int i = 0; i < monthRewardList.Count; i++)
        {
            state = GetSignInStateByConfigData(monthRewardList[i]);
            if (state.Equals(SignInState.canSign))
            {
                return true;
            }
            else if(state >= SignInState.signed)
            {
                break;
            }
        }

        return false;
    }

    public bool OpenAutoSignIn()
    {
        if (FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.AutoSignIn, null, null)) return true;
        return false;
    }

    void TryReadFile()
    {
        // PlayerPrefs is read only while the key is 0; after a save or the closed marker the
        // in-memory value is kept.
        if (mTimeSumData == 0)
        {
            string path = AutoSignInPath;
            if (PlayerPrefs.HasKey(path))
            {
                string strData = PlayerPrefs.GetString(path);
                // The stored text is "year+month+day". The parts are combined to rebuild the same
                // key that SaveAutoSignInTime keeps.
                string[] arr = strData.Split(new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);

                // Folding each part in at a factor of 100 from 0 gives year*10000 + month*100 +
                // day; parts y, 3 and 7 give y*10000 + 307.
                for (int i = 0; i < arr.Length; i++)
                    mTimeSumData = mTimeSumData * 100 + arr[i].ToInt();
            }
            else
            {
                // With nothing saved yet, stores a date two days back on the offset-0 clock, so
                // the key differs from today's and the first check can offer auto sign-in.
                SaveAutoSignInTime(STime.getNowDateTime(0).AddDays(-2));
            }
        }
    }

    public void SaveAutoSignInTime(DateTime time)
    {
        // Stored as text joined by + so that TryReadFile can split it back into parts.
        string log = string.Format("{0}+{1}+{2}", time.Year, time.Month, time.Day);
        PlayerPrefs.SetString(AutoSignInPath, log);

        // Also sets the in-memory key, which is nonzero and so stops TryReadFile from reading
        // PlayerPrefs again.
        mTimeSumData = (time.Year * 10000 + time.Month * 100 + time.Day);
    }
}
