/*
 * Runs an automatic sweep that farms the items listed in SweepData until each needed count is met,
 * then reports the totals. A caller passes the targets through ShowView, and this must happen
 * before Start, because Start builds the item grid from SweepData straight away. The sweep button
 * starts the SweepUpdate coroutine. For each item it finds the level, sends batched Sweep requests
 * and waits for each reply. The reply handler uses AddRewards to put rewards into the bag and
 * currencies, then lowers the remaining counts and updates the grid and progress bar. SweepStop
 * ends any run, restores the buttons, opens SweepStopView with the totals and closes this view.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SweepAutoView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath = "Content/ItemScroll")]
    public UIGrid ItemScroll;
    [ViewComponentBind(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath = "Content/SweepBtn")]
    public FUIButton UI_SweepBtn;
    [ViewComponentBind(AbsolutePath = "Content/StopBtn")]
    public FUIButton StopBtn;
    [ViewComponentBind(AbsolutePath = "Content/Slider/For/For")]
    public UISprite For;
    [ViewComponentBind(AbsolutePath = "Content/Slider/For/progress")]
    public FUILabel For_num;
    [ViewComponentBind(AbsolutePath = "Content/Energy")]
    public Transform Energy;


    /// <summary>
    /// Target items and their remaining counts; needNum is lowered as rewards arrive and can go
    /// negative when a batch gives more than was needed.
    /// </summary>
    List<CompseData> SweepData;
    CommonUserTittle UserTittle;
    /// <summary>
    /// Progress total, shown as min out of listCount.
    /// </summary>
    int listCount;
    float time = 0f;

    /// <summary>
    /// Polling interval in seconds while waiting for a sweep reply, read from the "sweepTime"
    /// SweepConfig in Start.
    /// </summary>
    float sTime;
    /// <summary>
    /// Vit is the power add button and box is the power label's collider in the title bar; both are
    /// switched off during a sweep and SweepStop switches them back on.
    /// </summary>
    Transform Vit;
    BoxCollider box;

    /// <summary>
    /// StartView runs first and reads SweepData, so ShowView must already have been called, or the
    /// loop over a null list throws.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        StartView();
        sTime = GameConfig.get<SweepConfig>("sweepTime").time;

        UserTittle = this.GetWidgets<CommonUserTittle>(ViewInfo.TransfDic["UserTitle"], Energy);
        UserTittle.SetOneHide(CommonUserTittle.CoinShowType.coin);
        UserTittle.SetOneHide(CommonUserTittle.CoinShowType.rmb);
        Vit = UserTittle.find("Content/Power/LabelCount(Clone)/AddBtn").transform;
        box = UserTittle.find("Content/Power/LabelCount(Clone)/Label").GetComponent<BoxCollider>();
        UI_SweepBtn.OnClickCallback = SweepOnClick;
        // Before a sweep starts, closing only asks for a refresh and closes; SweepUpdate replaces
        // this handler while a run is active.
        UI_CloseBtn.OnClickCallback = (GameObject obj) =>
            {
                GlobalEvent.dispatch(eEventName.JinJieRefreshView);
                Close ();
            };
        StopBtn.OnClickCallback = StopBtnOnClick;
    }

    /// <summary>
    /// Only passed on to SweepStopView, where it decides what the confirm button does.
    /// </summary>
    bool isSingle = false;

    /// <summary>
    /// 扫荡物品数量信息
    /// </summary>
    public void ShowView(List<CompseData> Sweepdata, int count,bool type)
    {
        SweepData = Sweepdata;
        listCount = count;
        isSingle = type;
    }

    /// <summary>
    /// Each entry gets one CommonItem, and an entry with a null itemSid still gets an empty widget.
    /// A loaded widget is named by its itemSid so that the reply handler can find it by name and
    /// lower its count label.
    /// </summary>
    void StartView()
    {
        GameUtils.TransfClearChilds(ItemScroll.transform);
        for (int i = 0; i < SweepData.Count; i++)
        {
            CommonItem commonItem = this.GetWidgets<CommonItem>(ViewInfo.DicGet("CommonItem"), ItemScroll.transform);
            if (SweepData[i].itemSid != null)
            {
                AwardData awardData = new AwardData(SweepData[i].itemSid);
                awardData.mCount = SweepData[i].needNum;
                commonItem.transform.name = SweepData[i].itemSid;
                ItemUtils.LoadAwardItem(commonItem, awardData, new GeneralCommonInfo()
                {
                    C_IsClick = true,
                    C_Scroll = true,
                    C_Size = 0.8f,
                    C_ShowNum = true
                });
            }
        }
        ItemScroll.repositionNow = true;

        // Progress starts at 0 of listCount; later updates use the Advance_SweepLabel text.
        For_num.text = 0 + "/" + listCount;
    }

    /// <summary>
    /// A sweep needs at least 8 PvePoint to start; below that only a tip is shown. Starting swaps
    /// the sweep button for the stop button.
    /// </summary>
    void SweepOnClick(GameObject obj)
    {
        if (UserInfoModel.inst.PvePoint < 8)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughPower"), Vector3.zero);
        }
        else
        {
            StartCoroutine(SweepUpdate());
            UI_SweepBtn.gameObject.SetActive(false);
            StopBtn.gameObject.SetActive(true);
        }
    }

    IEnumerator SweepUpdate()
    {
        // min counts the items obtained toward the targets and is capped at listCount for display.
        int min = 0;
        Vit.gameObject.SetActive(false);
        box.enabled = false;
        // While a run is active, closing goes through SweepStop with code 3, so the partial totals
        // are still reported.
        UI_CloseBtn.OnClickCallback = (GameObject obj) =>
            {
                SweepStop(3, isSingle);
                Close();
            };

        for (int i = 0; i < SweepData.Count; i++)
        {
            // Entries without an itemSid get no config, so the inner loop skips them.
            ItemConfig config = SweepData[i].itemSid != null ? Config.get<ItemConfig>(SweepData[i].itemSid) : null;

            // Only origin types equal to 1 are swept. Once an entry's needNum has reached zero,
            // any further matching origin type skips the while loop.
            for (int typeIndex = 0; config != null && typeIndex < config.originType.Length; typeIndex++)
            {
                if(config.originType[typeIndex] != 1)
                    continue;

                // The level comes from AdvanceModel's sweep id for the item; if its LevelConfig is
                // missing, this origin is skipped.
                LevelData level = LevelModel.inst.GetLevelDataByLevelId(AdvanceModel.Inst.GetSweepId(SweepData[i].itemSid));
                LevelConfig lcfg = GameConfig.get<LevelConfig>(level.Id);
                if(lcfg == null)
                    continue;
        
                while (SweepData[i].needNum > 0)
                {
                    // The batch size comes from sweepTime. If the power can't cover even one run,
                    // the sweep stops with code 2. If it covers one run but not the whole batch, a
                    // single run is sent: strength 6, batch 10 and 40 power give 60 > 40, so one
                    // run is sent.
                    int sweepCount = sweepTime(config, SweepData[i].needNum);
                    if(lcfg.strength > UserInfoModel.inst.PvePoint)
                    {
                        GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("tips_notEnoughPower"), Vector3.zero);
                        SweepStop(2, isSingle);
                        yield break;
                    }
                    if(lcfg.strength * sweepCount > UserInfoModel.inst.PvePoint)
                        sweepCount = 1;
                   
                    bool wait = true;
                    // The reply callback reads i, which still names the current entry, because the
                    // coroutine doesn't move on until wait is cleared.
                    GameNetBase.getNet<SceneNet>().Sweep(level.Id, sweepCount.ToString(), (data) =>
                    {
                        if (data == null)
                        {
                            // A null reply ends the run with code 2. StopAllCoroutines in
                            // SweepStop also ends this coroutine, so its wait loop never resumes.
                            SweepStop(2, isSingle);
                        }
                        else
                        {
                            List<CompseData> itemAllList = AddRewards(data, SweepData[i].itemSid);

                            // Each reward is matched against every target with the same sid that
                            // still needs items, and countedNum is how much of it counts. A need
                            // of 3 and a reward of 5 give 3, leave needNum at -2 and add 3 to min.
                            for (int k = 0; k < itemAllList.Count; k++)
                            {
                                //扫荡物品
                                int countedNum = 0;
                                for (int h = 0; h < SweepData.Count; h++)
                                {
                                    if (SweepData[h].needNum > 0 && SweepData[h].itemSid == itemAllList[k].itemSid)
                                    {
                                        if(SweepData[h].needNum - itemAllList[k].needNum < 0) 
                                        {
                                            countedNum = SweepData[h].needNum;
                                        }
                                        else countedNum = itemAllList[k].needNum;
                                        SweepData[h].needNum -= itemAllList[k].needNum;
                                        min += countedNum;
                                    }
                                }
                                // The grid widget named by the sid shows the remaining need. Its
                                // label is lowered by countedNum, and the widget is disposed when
                                // the label would reach zero or below, as with 3 minus 3.
                                if (countedNum > 0)
                                {
                                    for (int j = 0; j < ItemScroll.transform.childCount; j++)
                                    {
                                        if (ItemScroll.GetChild(j).name == itemAllList[k].itemSid)
                                        {
                                            int sizeNum = ItemScroll.GetChild(j).Find("Item/icon/num").GetComponent<FUILabel>().text.ToInt();
                                            if (sizeNum - countedNum > 0)
                                            {
                                                sizeNum = sizeNum - countedNum;
                                                ItemScroll.GetChild(j).Find("Item/icon/num").GetComponent<FUILabel>().text = sizeNum.ToString();
                                                break;
                                            }
                                            else
                                            {
                                                ItemScroll.GetChild(j).GetComponent<CommonItem>().Dispose();
                                                ItemScroll.repositionNow = true;
                                                break;
                                            }
                                        }
                                    }

                                }
                               
                            }
                            // Surplus across targets can push min past listCount, so it is clamped
                            // before the bar is filled.
                            if (min > listCount)
                            {
                                min = listCount;
                            }
                            // Clearing wait lets the polling loop below exit at its next check, at
                            // most sTime seconds later.
                            wait = false;
                            Log.l(level.Id + "。。。关卡");
                            For.fillAmount = ((float)min / listCount);
                            For_num.text = Lang.get("Advance_SweepLabel", min, listCount);
                            
                        }
                        
                    });
                    // The coroutine polls every sTime seconds rather than blocking; if no reply
                    // comes, it keeps waiting until something calls SweepStop.
                    while(wait)
                    {
                        yield return new WaitForSeconds(sTime);
                    }
                }
                 
            }
        }
        // Completion is reported once every entry has been handled.
        SweepStop(1, isSingle);
    }

    /// <summary>
    /// Ends a run with a result code (1 done, 2 short of power or null reply, 3 stopped by the
    /// user) and restores the title bar controls and buttons. The totals go to a new SweepStopView
    /// under this view's parent. allItem is replaced rather than cleared, so the list handed to
    /// that view keeps its contents.
    /// </summary>
    void SweepStop(int type, bool single)
    {
        StopAllCoroutines();
        Vit.gameObject.SetActive(true);
        box.enabled = true;
        UI_CloseBtn.OnClickCallback = (GameObject obj) => Close();
        UI_SweepBtn.gameObject.SetActive(true);
        StopBtn.gameObject.SetActive(false);
        //弹出扫荡完成界面
        SweepStopView sweepStopView = this.GetWidgets<SweepStopView>(ViewInfo.TransfDic["SweepStop"], transform.parent);
        sweepStopView.ShowView(allExp, allMoney, allNenula, allItem, type, single);
        allExp = 0;
        allMoney = 0;
        allNenula = 0;
        allItem = new List<ItemData>();
        Close();
    }

    void StopBtnOnClick(GameObject obj)
    {
        SweepStop(3, isSingle);
    }

    /// <summary>
    /// Picks the runs per request: 10 once the remaining need reaches a threshold set by the item's
    /// quality, otherwise 1. Thresholds are higher during a double drop on common instances:
    /// quality 3 with 12 needed gives 10 normally, but 1 under double drop, since 12 &lt; 20.
    /// Quality 1, and any quality outside 1 to 6, gives 1.
    /// </summary>
    int sweepTime(ItemConfig data, int needNum)
    {

        if (ActivityModel.inst.DoubleDropCheckItem(data, SDrop.PathType.CommonFuben))
        {
            switch (data.quality)
            {
                case 1:
                    return 1;
                case 2:
                    return (needNum < 40) ? 1 : 10;
                case 3:
                    return (needNum < 20) ? 1 : 10;
                case 4:
                    return (needNum < 15) ? 1 : 10;
                case 5:
                    return (needNum < 10) ? 1 : 10;
                case 6:
                    return (needNum < 8) ? 1 : 10;

            }
        }
        else
        {
            switch (data.quality)
            {
                case 1:
                    return 1;
                case 2:
                    return (needNum < 20) ? 1 : 10;
                case 3:
                    return (needNum < 10) ? 1 : 10;
                case 4:
                    return (needNum < 8) ? 1 : 10;
                case 5:
                    return (needNum < 5) ? 1 : 10;
                case 6:
                    return (needNum < 5) ? 1 : 10;

            }
        }
        return 1;

    }

    /// <summary>
    /// Run totals handed to SweepStopView; allMoney, allNenula and allItem add up across every
    /// reply until SweepStop resets them.
    /// </summary>
    long allExp;
    long allMoney;
    int allNenula;
    List<ItemData> allItem = new List<ItemData>();

    /// <summary>
    /// Sums exp, money and nebula over both Awards and OtherAwards, adds each prop to the bag and
    /// to the allItem totals, and returns one CompseData per prop so the caller can match it
    /// against targets. Money and nebula are given to the user here; exp is only passed on and is
    /// added by SweepStopView. A null reply returns null.
    /// </summary>
    List<CompseData> AddRewards(SweepData sweepData, string Itemsid)
    {
        List<CompseData> rewardList = new List<CompseData>();

        if (sweepData == null) return null;
        
        long role = 0;
        allExp = 0;
        long roleMoney = 0;
        int nebula = 0;

        for (int i = 0; i < sweepData.Awards.Count; i++)
        {
            SweepData.SweepAward award = sweepData.Awards[i];

            if (award.roleExp > 0)
            {
                role += award.roleExp;
            }

            if (award.roleMoney > 0)
            {
                roleMoney += award.roleMoney;
            }

            if (award.nebula > 0)
            {
                nebula += award.nebula;
            }

            if (award.prop != null && award.prop.Count > 0)
            {
                foreach (KeyValuePair<string, ItemData> prop in award.prop)
                {
                    addAllData(prop.Value);
                    BagModel.inst.AddItem(prop.Value.sid, prop.Value.count);
                    // CompseData serves as a sid and count pair here: itemSid holds the sid and
                    // needNum the amount gained.
                    CompseData cccdata = new CompseData("");
                    cccdata.itemSid = prop.Value.sid;
                    cccdata.needNum = prop.Value.count;
                    rewardList.Add(cccdata);
                }
            }
        }




        for (int i = 0; i < sweepData.OtherAwards.Count; i++)
        {
            SweepData.SweepAward award = sweepData.OtherAwards[i];

            if (award.roleExp > 0)
            {
                role += award.roleExp;
            }

            if (award.roleMoney > 0)
            {
                roleMoney += award.roleMoney;
            }

            if (award.nebula > 0)
            {
                nebula += award.nebula;
            }

            if (award.prop.Count > 0)
            {
                foreach (KeyValuePair<string, ItemData> prop in award.prop)
                {
                    addAllData(prop.Value);
                    BagModel.inst.AddItem(prop.Value.sid, prop.Value.count);
                    CompseData cccdata = new CompseData("");
                    cccdata.itemSid = prop.Value.sid;
                    cccdata.needNum = prop.Value.count;
                    rewardList.Add(cccdata);
                }
            }
        }

        allExp = role;
        allMoney += roleMoney;
        allNenula += nebula;

        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.money, roleMoney);
        UserInfoModel.inst.AddMoneyByType(Def.GoodsResType.starSoul, nebula);

        return rewardList;
    }

    /// <summary>
    /// Merges an item into allItem by sid and adds its count to an existing entry. A new sid whose
    /// numeric value is at least 3500 goes to the front; any other goes to the end.
    /// </summary>
    void addAllData(ItemData da)
    {
        bool roleSweep = true;
        for (int i = 0;i < allItem.Count;i ++)
        {
            if(allItem[i].sid == da.sid)
            {
                roleSweep = false;
                allItem[i].count = allItem[i].count + da.count;
                break;
            }
            else roleSweep = true;
        }
        if(roleSweep)
        {
            ItemData newDa = new ItemData(da.sid);
            newDa.count = da.count;
            if(da.sid.ToInt() >= 3500)
                allItem.Insert(0, newDa);
            else
                allItem.Add(newDa);
        }
    }
}
