/*
 * Shows a seven-day discount shop for a regression activity: one tab button per day, a grid of
 * discounted goods for the selected day, a VIP display, a progress bar and a countdown to the
 * activity end. Load must supply the activity data before OnShow, which calls ShowContent to pick
 * the starting day, mark tab buttons and build the goods grid through ChangePanelInfo and
 * DoSetItemInfo. Goods live in disCountData.list under a string key made of the day index followed
 * by the goods index, and each grid row is named by its goods index so clicks and VIP changes can
 * rebuild that key. For the "active_seven_day_discount" type, hours before 5 still count as the
 * previous day for display and purchase.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RegressionSevenDayActView : BaseViewWidgets
{
    private Transform mTran;
    private GameObject item;
    private FUITexture redBg;
    private FUILabel countdown;
    private UIGrid grid;
    private FUITexture rolePic;
    private FUITexture roleDesBg;
    private RegressionData regressionData;
    private RegressionDisSevenDayData disCountData;
    private DateTime endTime;
    private Transform btns;
    private List<FUIButton> butns;
    private FUILabel vipLabel;
    private FUILabel m_time;
    private FUIProgress m_progress;
    private FUIButton m_vipBtn;
    private GameObject effectObj;
    private FUILabel desLabel;
    private Transform itemGrid;
    /// <summary>
    /// 1-based day currently shown; ShowContent clamps it to 1..7 and may step it back one day
    /// before hour 5.
    /// </summary>
    private int currDayIndex = 0;//当前是第几天
    /// <summary>
    /// Price label positions: the "Old" pair is used when the VIP requirement is met, the "New"
    /// pair when the VIP-insufficient text is shown.
    /// </summary>
    Vector3 oldPriceOldPos = new Vector3(-73.5f, -14.1f, 0);
    Vector3 nowPriceOldPos = new Vector3(-73.5f, -58.7f, 0);
    Vector3 oldPriceNewPos = new Vector3(-74f, -1f, 0f);
    Vector3 nowPriceNewPos = new Vector3(-74f, -46f, 0f);
    /// <summary>
    /// Caches widgets, wires one tab button per child of "btns" and loads the selection effect
    /// asynchronously; data-dependent content waits for OnShow.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTran = this.transform;
        // Same path as grid, so UpdateVip walks the rows that ChangePanelInfo creates.
        itemGrid = mTran.Find("Content/center/sv/grid");
        mTran.Find("Content/bg").GetComponent<FUITexture>().load("BgTexture/tex_1");
        mTran.Find("Content/roleRoot/refreshTips/guang").GetComponent<FUITexture>().load("Activity/guang");

        rolePic = Utils.FindObj<FUITexture>(mTran, "Content/roleRoot/role");
        Utils.FindObj<FUITexture>(mTran, "Content/roleRoot/refreshTips").load("Activity/title/sevendaydiscount");
        countdown = Utils.FindObj<FUILabel>(mTran, "Content/title/time/lab");
        
        grid = Utils.FindObj<UIGrid>(mTran, "Content/center/sv/grid");
        item = Utils.FindObj<Transform>(mTran, "Content/center/Item").gameObject;
        butns = new List<FUIButton>();
        btns = Utils.FindObj<Transform>(mTran, "Content/center/btns");
        // Each child is expected to be named "day1", "day2", ... in order; ChangeDay and
        // ShowContent read the day number back with Substring(3).
        for (int i = 0; i < btns.childCount; i++)
        {
            var go = btns.Find("day" + (i + 1)).GetComponent<FUIButton>();
            go.OnClickCallback = ChangeDay;
            butns.Add(go);
        }
        vipLabel = mTran.Find("Content/title/vip/value").GetComponent<FUILabel>();
        m_time = mTran.Find("Content/title/time/label").GetComponent<FUILabel>();
        m_progress = mTran.Find("Content/center/process").GetComponent<FUIProgress>();
        m_vipBtn = mTran.Find("Content/title/vipBtn").GetComponent<FUIButton>();
        m_vipBtn.OnClickCallback = ClickVipBtn;
        desLabel = mTran.Find("Content/roleRoot/desc/Label").GetComponent<FUILabel>();
        // The loaded effect is only a template: it is shrunk to zero and moved far off-screen,
        // then cloned under each button's "select" child so it shows when that child is active.
        Loader.getUIEffect("SurroundEffect1/SurroundEffect_yuan", base.transform, (DynamicGameObject go) =>
        {
            // The view may be destroyed before the effect finishes loading.
            if (this == null)
                return;

                UIPanelRendererClip clip = go.transform.GetComponentInChildren<UIPanelRendererClip>();
                if (clip != null)
                    GameObject.Destroy(clip);

                ShaderQueue queue = go.gameObject.AddComponent<ShaderQueue>();
                queue.Target = go.transform.parent.GetComponent<UIWidget>();
                queue.Offset = -1;
                queue.IsAll = true;
                go.transform.localScale = Vector3.zero;
                go.transform.localPosition = Vector3.one * 1000000;

                effectObj = go.gameObject;
                for (int i = 0; i < btns.childCount; i++)
                {
                    var eff = Utils.addChild(effectObj, butns[i].transform.Find("select"));
                    eff.transform.localScale = Vector3.one * 0.8f;
                    // Each clone draws against its own button widget instead of the template's
                    // parent.
                    eff.transform.GetComponent<ShaderQueue>().Target = butns[i].GetComponent<UIWidget>();
                }
            });
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, UpdateVip);
        
        AddEventListenerTarget(GlobalEvent.inst,eEventName.RegressionActRefresh, FiveClockRefresh);
    }

    /// <summary>
    /// Accumulates frame time so the countdown is refreshed about once per second rather than every
    /// frame.
    /// </summary>
    float timer = 0;
    protected override void Update()
    {
        base.Update();
        timer += Time.deltaTime;
        if (timer >= 1f)
        {
            timer = 0;
            SetTime();
        }

    }
    
    /// <summary>
    /// Writes the remaining time as days plus zero-padded hours, minutes and seconds; e.g. 1 day 2
    /// h 3 min 4 s becomes "1", "02", "03", "04". After endTime it shows the ended text and
    /// dispatches RegressionTimeOverRefresh on every tick.
    /// </summary>
    private void SetTime()
    {
        var nowTime = STime.getNowDateTime(0);
        if (regressionData != null)
            if (nowTime > endTime)
            {


                m_time.setText(Lang.get("Regression_ActDowntimeOver"));
                GlobalEvent.dispatch(eEventName.RegressionTimeOverRefresh);


            }
            else
            {
                var result = endTime - nowTime;
                m_time.setText(Lang.get("tips_FestivalResidueTime", result.Days.ToString(), result.Hours.ToString("00"), result.Minutes.ToString("00"), result.Seconds.ToString("00")));
            }
    }

    /// <summary>
    /// Refreshes the VIP number and rebuilds every visible row, since buy-button state depends on
    /// the VIP level; the key is currDayIndex plus the row name, so disCountData must already be
    /// set by ShowContent.
    /// </summary>
    private void UpdateVip(params object[] args)
    {
        vipLabel.text = UserInfoModel.inst.vip.ToString();
        for (int i = 0; i < itemGrid.childCount; i++)
        {
            DoSetItemInfo(disCountData.list[currDayIndex + itemGrid.GetChild(i).name], itemGrid.GetChild(i));
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        GlobalEvent.remove(eEventName.UserInfoVipLevelChange, UpdateVip);
    }

    //进度条
    private void SetProcess()
    {
        var time = STime.getNowDateTime(0);
        var dayIndex = STime.GetNowOffestDay(regressionData.StartTime);

        if (dayIndex > 1 && regressionData.TypeKey == "active_seven_day_discount" && dayIndex == currDayIndex && time.Hour < 5)
            m_progress.SetValue(dayIndex - 2);
        else
            m_progress.SetValue(dayIndex - 1);
    }

    /// <summary>
    /// Blocks with a tip when recharge is not open; otherwise logs a BI step, requests the recharge
    /// count and opens the recharge view.
    /// </summary>
    void ClickVipBtn(GameObject obj)
    {
        if (!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }
        SDKHandler.inst.SendBIStep((eBIStep)(-2093), "0");
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount();
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// Switches the shown day when a tab is clicked; clicking the already shown day does nothing.
    /// </summary>
    void ChangeDay(GameObject go)
    {
        // Today's day index, used to skip red-point checks on days not yet reached.
        var index = STime.GetNowOffestDay(regressionData.StartTime);
        var id = StringKit.toInt(go.name.Substring(3));
        if (id == currDayIndex)
            return;
        currDayIndex = id;


        go.transform.Find("point").gameObject.SetActive(false);
        // Clears every selection, then recomputes the red point for each reached day other than
        // the new one: it is shown if any goods on that day has sumCount above purchasedCount.
        for (int i = 0; i < butns.Count; i++)
        {
            butns[i].transform.Find("select").gameObject.SetActive(false);
            if (StringKit.toInt(butns[i].gameObject.name.Substring(3)) > index)
                continue;
            else if (StringKit.toInt(butns[i].gameObject.name.Substring(3)) == currDayIndex)
                continue;
            else
            {
                butns[i].transform.Find("point").gameObject.SetActive(false);
                var keylist = disCountData.keyList;
                // keyList maps a day string to the goods index strings of that day; concatenating
                // day and goods index gives the key into disCountData.list.
                var list = keylist[butns[i].gameObject.name.Substring(3)];
                for (int j = 0; j < list.Count; j++)
                {
                    if (disCountData.list[butns[i].gameObject.name.Substring(3) + list[j]].sumCount > disCountData.list[butns[i].gameObject.name.Substring(3) + list[j]].purchasedCount)
                    {
                        butns[i].transform.Find("point").gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        // Set after the loop, because the loop has just hidden every selection including this one.
        go.transform.Find("select").gameObject.SetActive(true);

        ChangePanelInfo(id);
    }
    /// <summary>
    /// Rebuilds the grid for one day: clears old rows, gathers that day's goods, sorts them by VIP
    /// requirement and creates a row per goods from the hidden template item.
    /// </summary>
    public void ChangePanelInfo(int index)
    {
        var handle = new AsyncCombiner();
        List<RegressionDisSevenGoodsData> allData = new List<RegressionDisSevenGoodsData>();
        Utils.clearChild(grid.transform);
        foreach (var pair in disCountData.list)
        {
            if (pair.Value.dayIndex == index)
            {
                allData.Add(pair.Value);
            }
        }
        allData.Sort(SortData);
        for (int i = 0; i < allData.Count; i++)
        {
            var go = NGUITools.AddChild(grid.gameObject, item).transform;
            go.gameObject.SetActive(true);
            // One item container per row, scaled to 0.65, holding one CommonItem per award.
            var itemGo = NGUITools.AddChild(go.Find("sv/grid").gameObject, ViewInfo.TransfDic["itemPre"].gameObject);
            itemGo.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
            for (int a = 0; a < allData[i].awardDatas.Count; a++)
            {
                // Each award takes its own handle from the combiner; RefreshAsyncHandles runs only
                // after every handle has been created.
                InitstanceObj(itemGo, allData[i].awardDatas[a], handle.CreateAsyncHandle(),0.9f);
            }

            DoSetItemInfo(allData[i], go);
            // The row name is the goods index, which OnClickBuy and UpdateVip append to the day to
            // form the lookup key.
            go.name = allData[i].index.ToString();
        }
        grid.repositionNow = true;
        handle.RefreshAsyncHandles();
    }

    /// <summary>
    /// Ascending VIP requirement, so goods with no requirement (0) come before e.g. VIP 3;
    /// List.Sort is not stable, so goods with equal requirements may change order.
    /// </summary>
    private int SortData(RegressionDisSevenGoodsData data1, RegressionDisSevenGoodsData data2)
    {
        return data1.vipLvLimt.CompareTo(data2.vipLvLimt);
    }
    /// <summary>
    /// Takes fresh data for the same TypeKey from the model and redraws; needs regressionData
    /// already set by Load.
    /// </summary>
    private void FiveClockRefresh(object[] args)
    {
        regressionData = RegressionModel.inst.RegressionDatas[regressionData.TypeKey];
        if (this != null)
            ShowContent();
    }
    public void Load(RegressionData act)
    {
        this.regressionData = act;
    }
    protected override void OnShow()
    {
        base.OnShow();
        // Resizes the role picture only after it loads and only if the widget still exists.
        rolePic.load(regressionData.RolePath, () => { if (rolePic) rolePic.MakePixelPerfect(); });
        ShowContent();
    }

    /// <summary>
    /// Draws all data-driven content; called on show and on the activity refresh event.
    /// </summary>
    void ShowContent()
    {
        DateTime today = STime.getNowDateTime(0);
        desLabel.text = regressionData.Desc;
        vipLabel.text = UserInfoModel.inst.vip.ToString();
        disCountData = regressionData.Obj as RegressionDisSevenDayData;
        int dayIndex = STime.GetNowOffestDay(regressionData.StartTime);
        endTime = STime.ConvertLongDateTime(regressionData.StartTime + regressionData.DurationTime);
        // Clamps the day to 1..7, e.g. 0 before the start becomes 1 and 9 after the end becomes 7.
        currDayIndex = dayIndex <= 0 ? 1 : dayIndex;
        currDayIndex = currDayIndex >= 7 ? 7 : currDayIndex;

        SetProcess();
        SetTime();
        //默认显示当前日
        for (int i = 0; i < butns.Count; i++)
        {
            var index = StringKit.toInt(butns[i].gameObject.name.Substring(3));
            if (currDayIndex == index)
            {
                // Before hour 5 on the discount type the previous tab is highlighted, e.g. day 3
                // at 04:00 selects day 2.
                if (i > 0 && regressionData.TypeKey == "active_seven_day_discount" && today.Hour < 5)
                {
                    butns[i - 1].transform.Find("select").gameObject.SetActive(true);
                    butns[i - 1].transform.Find("point").gameObject.SetActive(false);
                }
                else
                {
                    butns[i].transform.Find("select").gameObject.SetActive(true);
                    butns[i].transform.Find("point").gameObject.SetActive(false);
                }

            }
            else
                butns[i].transform.Find("select").gameObject.SetActive(false);
            // Future days keep their red point untouched; past days are recomputed from unsold
            // goods; today is only cleared when selected.
            if (index > dayIndex)
                continue;
            else if (index < dayIndex)
            {
                butns[i].transform.Find("point").gameObject.SetActive(false);
                var keylist = disCountData.keyList;
                var list = keylist[index.ToString()];
                for (int j = 0; j < list.Count; j++)
                {
                    if (disCountData.list[index + list[j]].sumCount > disCountData.list[index + list[j]].purchasedCount)
                    {
                        butns[i].transform.Find("point").gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }
        // Mirrors the highlighted tab: before hour 5 on day 2 or later, the previous day's goods
        // are shown and currDayIndex moves back so later buys and VIP refreshes use that day.
        if (dayIndex > 1 && currDayIndex == dayIndex && regressionData.TypeKey == "active_seven_day_discount" && today.Hour < 5)
        {
            ChangePanelInfo(currDayIndex - 1);//默认显示当前天
            --currDayIndex;
        }

        else
            ChangePanelInfo(currDayIndex);//默认显示当前天
    }
    /// <summary>
    /// Adds a CommonItem to the container and loads one award into it with click, scroll and the
    /// given size.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award, AsyncCombiner.AsyncHandle handle, float size = 0.9f)
    {
        var info = temp.AddComponent<CommonItem>();
        ItemUtils.LoadAwardItem(info, award, new GeneralCommonInfo()
        {
            C_IsClick = true, 
            C_Size = size,
			C_Scroll = true
        }, (go, c) =>
        {
            // The loaded icon stays hidden until the next frame, then reappears if it still
            // exists; the handle is finished right away.
            go.SetActive(false);
            StartCoroutine(GameUtils.delayFrameRun(() =>
            {
               
                  if (go) go.SetActive(true);
            }));

            handle.Finish();

        }
        );
    }

    /// <summary>
    /// Fills one row from goods data: prices with a currency sprite, a VIP or bargain title and
    /// background, and a buy button whose action depends on stock and VIP level.
    /// </summary>
    void DoSetItemInfo(RegressionDisSevenGoodsData data, Transform tran)
    {
        var label = Utils.FindObj<FUILabel>(tran, "des");
        label.gameObject.SetActive(false);
        Utils.FindObj<FUILabel>(tran, "oldPrice/value").setText(data.oldPrice.ToString());
        Utils.FindObj<FUILabel>(tran, "nowPrice/value").setText(data.nowPrice.ToString());
        // Unrecognised price types keep the "rmb" sprite.
        string moneyType = "rmb";
        if (data.priceType.Equals("role_money"))
            moneyType = "gold";
        else if (data.priceType.Equals("rmb"))
            moneyType = "rmb";
        else if (data.priceType.Equals("guard_money"))
            moneyType = "GuardAthenaCoin";
        else if (data.priceType.Equals("arena_money"))
            moneyType = "ArenaCoin";
        else if (data.priceType.Equals("nebula"))
            moneyType = "nebula";
        else if (data.priceType.Equals("army_money"))
            moneyType = "SociatyCoin";
        else if (data.priceType.Equals("arena_some_money"))
            moneyType = "ArenaMoreCoin";
        Utils.FindObj<UISprite>(tran, "oldPrice/gold").spriteName = moneyType;
        Utils.FindObj<UISprite>(tran, "nowPrice/gold").spriteName = moneyType;
        // Remaining purchases, e.g. sumCount 5 and purchasedCount 2 give 3; the label stays hidden
        // unless the VIP branch below replaces and shows it.
        Utils.FindObj<FUILabel>(tran, "des").setText(Lang.get("discountAct_buyCout", (data.sumCount - data.purchasedCount).ToString()));
        if (data.vipLvLimt > 0)
        {
            Utils.FindObj<FUITexture>(tran, "tittle").load("Activity/sevendayDiscount/vip" + data.vipLvLimt, () =>
            {
                // Guards the asynchronous title load against a destroyed view.
                if (this == null)
                    return;
                Utils.FindObj<FUITexture>(tran, "tittle").MakePixelPerfect();
            });
            Utils.FindObj<FUITexture>(tran, "bg").load("Activity/bg_yellow");

        }
        else
        {
            Utils.FindObj<FUITexture>(tran, "tittle").load("Activity/sevendayDiscount/tehui", () =>
            {
                if (this == null)
                    return;
                Utils.FindObj<FUITexture>(tran, "tittle").MakePixelPerfect();
            });

            Utils.FindObj<FUITexture>(tran, "bg").load("Activity/bg_blue");
        }
        // Still in stock: a full-size button with label; otherwise a smaller disabled button with
        // no label.
        if (data.sumCount > data.purchasedCount)
        {
            Utils.FindObj<UISprite>(tran, "btn").width = 188;
            Utils.FindObj<UISprite>(tran, "btn").height = 72;
            Utils.FindObj<Transform>(tran, "btn/lab").gameObject.SetActive(true);
            if (data.vipLvLimt > 0)
            {
                if (UserInfoModel.inst.vip >= data.vipLvLimt)
                {
                    Utils.FindObj<FUIButton>(tran, "btn").OnClickCallback = OnClickBuy;
                    Utils.FindObj<FUILabel>(tran, "btn/lab").text = Lang.get("discountsevenday_buy");
                    Utils.FindObj<Transform>(tran, "oldPrice").localPosition = oldPriceOldPos;
                    Utils.FindObj<Transform>(tran, "nowPrice").localPosition = nowPriceOldPos;

                }
                else
                {
                    // VIP too low: the button opens recharge instead of buying, and prices move to
                    // make room for the shown text.
                    label.text = Lang.get("discountsevenday_vipNotEnough", data.vipLvLimt.ToString());
                    label.gameObject.SetActive(true);
                    Utils.FindObj<FUIButton>(tran, "btn").OnClickCallback = ClickVipBtn;
                    Utils.FindObj<FUILabel>(tran, "btn/lab").text = Lang.get("discountsevenday_upVIP");
                    Utils.FindObj<Transform>(tran, "oldPrice").localPosition = oldPriceNewPos;
                    Utils.FindObj<Transform>(tran, "nowPrice").localPosition = nowPriceNewPos;
                }
            }
            else
            {
                Utils.FindObj<FUIButton>(tran, "btn").OnClickCallback = OnClickBuy;
                Utils.FindObj<FUILabel>(tran, "btn/lab").text = Lang.get("discountsevenday_buy");
            }
        }
        else
        {
            Utils.FindObj<UISprite>(tran, "btn").width = 140;
            Utils.FindObj<UISprite>(tran, "btn").height = 78;
            Utils.FindObj<FUIButton>(tran, "btn").SetBttonDisableState(UIButtonColor.State.Disabled, true);
            Utils.FindObj<Transform>(tran, "btn/lab").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Validates a buy click, then confirms or sends the purchase; the goods key is currDayIndex
    /// plus the row name, the button's parent.
    /// </summary>
    private void OnClickBuy(GameObject obj)
    {
        var nowTime = STime.getNowDateTime(0);
        var nowDayIndex = STime.GetNowOffestDay(regressionData.StartTime);
        // Days not yet reached cannot be bought.
        if (nowDayIndex < currDayIndex)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_time", currDayIndex.ToString()));
            return;
        }
        if (regressionData.TypeKey == "active_seven_day_discount")
        {
            // Before hour 5, today's goods of the discount type cannot be bought yet.
            if (nowDayIndex == currDayIndex && nowTime.Hour < 5)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_time"), Vector3.zero);
                return;
            }
        }
        var goods = disCountData.list[currDayIndex + obj.transform.parent.name];
        if (UserInfoModel.inst.vip < goods.vipLvLimt)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("vipLvNotEnough"), Vector3.zero);
        }
        else if (goods.priceType.Equals("rmb"))
        {
            if (goods.nowPrice > UserInfoModel.inst.RMB)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSure"),
                    content = Lang.get("RMBNotEnough"),
                    callback = (type, arg) =>
                    {
                        // Type 1 is the confirming button; it opens recharge when money is too
                        // low.
                        if (type == 1)
                        {
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                        }
                    }
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo()
                {
                    btns = Lang.get("cancelOrSure"),
                    title = Lang.get("discountsevenday_cost"),
                    conditionIconType = Def.GoodsResType.rmb,
                    conditionNum = "x" + goods.nowPrice,
                    tip = Lang.get("discountsevenday_buyornot"),
                    callback = (type, arg) =>
                    {
                        if (type == 1)
                        {
                            SendBuyMsg(goods, obj);
                        }
                    }
                });
            }

        }
        else
        {
            // Other currencies only check the balance and buy without a confirmation box; a price
            // type with no check here goes straight to SendBuyMsg.
            if (goods.priceType.Equals("role_money"))
            {
                if (goods.nowPrice > UserInfoModel.inst.Gold)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("notEnoughGold"), Vector3.zero);
                    return;
                }
            }
            else if (goods.priceType.Equals("guard_money"))
            {
                if (goods.nowPrice > UserInfoModel.inst.CoinAthena)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_coinAtheanNotEnough"), Vector3.zero);
                    return;
                }
            }
            else if (goods.priceType.Equals("arena_money"))
            {
                if (goods.nowPrice > UserInfoModel.inst.CoinArena)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_coinArenaNotEnough"), Vector3.zero);
                    return;
                }
            }
            else if (goods.priceType.Equals("nebula"))
            {
                if (goods.nowPrice > UserInfoModel.inst.StarSoul)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_starSoulNotEnough"), Vector3.zero);
                    return;
                }
            }
            else if (goods.priceType.Equals("arena_some_money"))
            {
                if (goods.nowPrice > UserInfoModel.inst.CoinArenaMore)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_areanMoreNotEnough"), Vector3.zero);
                    return;
                }
            }
            else if (goods.priceType.Equals("army_money"))
            {
                if (goods.nowPrice > UserInfoModel.inst.CoinArenaMore)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_armyNotEnough"), Vector3.zero);
                    return;
                }
            }
            SendBuyMsg(goods, obj);
        }
    }
    float myTimer = 1;

    /// <summary>
    /// Sends the purchase request only for the discount type; the callback applies the result
    /// locally.
    /// </summary>
    void SendBuyMsg(RegressionDisSevenGoodsData goods, GameObject obj)
    {
        CallBack<ErlArray> cb = msgErl =>
        {
            if (this == null)
                return;
            RegressionDisSevenGoodsData data;
            // Reads the stored entry by day plus goods index and counts one more purchase before
            // redrawing the row.
            disCountData.list.TryGetValue(goods.dayIndex + "" + goods.index, out data);
            data.purchasedCount += 1;
            DoSetItemInfo(goods, obj.transform.parent);
            // Deducts the price locally from the currency matching the price type.
            if (goods.priceType.Equals("rmb"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.rmb, goods.nowPrice);
            else if (goods.priceType.Equals("role_money"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.money, goods.nowPrice);
            else if (goods.priceType.Equals("guard_money"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinAthena, goods.nowPrice);
            else if (goods.priceType.Equals("arena_money"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinArena, goods.nowPrice);
            else if (goods.priceType.Equals("nebula"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.starSoul, goods.nowPrice);
            else if (goods.priceType.Equals("arena_some_money"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.CoinArenaMore, goods.nowPrice);
            else if (goods.priceType.Equals("army_money"))
                UserInfoModel.inst.UseMoneyByType(Def.GoodsResType.coinSociaty, goods.nowPrice);
            var view = this.GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
            view.ShowAwards(goods.awardDatas);
            // Stores the new purchased count in the model so later refreshes keep it.
            RegressionModel.inst.RefreshRegressionData(regressionData.TypeKey, goods.dayIndex + "" + goods.index, data.purchasedCount);

        };
        if (regressionData.TypeKey == "active_seven_day_discount")
        {
            GameNetBase.getNet<RegressionNet>().SevenDayGet(regressionData.TypeKey, goods.index.ToString(), goods.dayIndex.ToString(), cb);
        }
    }
}
