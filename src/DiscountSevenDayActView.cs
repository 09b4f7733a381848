/*
 * Drives a seven-day discount shop panel. Load stores the activity record, and each OnShow works
 * out the open day from the activity start time, marks the day buttons and builds the goods list
 * for the chosen day. Goods come from a dictionary keyed by the day number followed by the goods
 * index. Each built row is renamed to its goods index, so later handlers can rebuild that key. Day
 * clicks rebuild the list through ChangePanelInfo, VIP-level changes redraw every row, and buy
 * clicks check day, VIP level and balance before SendBuyMsg sends the purchase and updates local
 * counts and balance on reply.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Load must run before the view is shown, because OnShow and every handler read actData and the
/// discount data taken from it.
/// </summary>
public class DiscountSevenDayActView : BaseViewWidgets
{
    private Transform mTran;
    /// <summary>
    /// Day number whose goods are listed, kept within 1 to 7 by OnShow. Buttons are matched to it
    /// by the digits after the "day" prefix of their names.
    /// </summary>
    private int currDayIndex = 0;

    /// <summary>
    /// Hidden row template under the centre node; ChangePanelInfo clones it once per goods entry of
    /// the chosen day.
    /// </summary>
    private GameObject item;

    private FUITexture redBg;
    private FUILabel countdown;
    private UIGrid grid;
    private FUITexture rolePic;
    private FUITexture roleDesBg;
    private ActivityData actData;
    private DiscountSevenDayData disCountData;
    private DateTime endTime;
    private Transform btns;
    /// <summary>
    /// Day buttons in child order, filled in Awake. The effect callback indexes this list in step
    /// with the children of btns, which works because both have the same count.
    /// </summary>
    private List<FUIButton> butns;
    private FUILabel vipLabel;
    private FUILabel m_time;
    private FUIProgress m_progress;
    private FUIButton m_vipBtn;

    private GameObject effectObj;

    private FUILabel desLabel;
    private Transform itemGrid;

    /// <summary>
    /// Price label positions. The Old pair is used when the row can be bought; the New pair, placed
    /// a little higher, is used when the row shows the VIP-not-enough hint.
    /// </summary>
    Vector3 oldPriceOldPos = new Vector3(-45.5f, -14.1f, 0);
    Vector3 nowPriceOldPos = new Vector3(-45.5f, -58.7f, 0);
    Vector3 oldPriceNewPos = new Vector3(-45f, -1f, 0);
    Vector3 nowPriceNewPos = new Vector3(-45f, -46f, 0);

    protected override void Awake()
    {
        base.Awake();
        mTran = this.transform;
        itemGrid = mTran.Find("Content/center/sv/grid");
        // Fixed textures are loaded once here; the role picture depends on the activity and is
        // loaded in OnShow.
        mTran.Find("Content/bg").GetComponent<FUITexture>().load("BgTexture/tex_1");
        mTran.Find("Content/roleRoot/refreshTips/guang").GetComponent<FUITexture>().load("Activity/guang");
        rolePic = Utils.FindObj<FUITexture>(mTran, "Content/roleRoot/role");
        Utils.FindObj<FUITexture>(mTran, "Content/roleRoot/refreshTips").load("Activity/title/sevendaydiscount");
        countdown = Utils.FindObj<FUILabel>(mTran, "Content/title/time/lab");
        grid = Utils.FindObj<UIGrid>(mTran, "Content/center/sv/grid");
        item = Utils.FindObj<Transform>(mTran, "Content/center/Item").gameObject;
        butns = new List<FUIButton>();
        btns = Utils.FindObj<Transform>(mTran, "Content/center/btns");
        // Expects the children of btns to be named day1, day2 and so on, one name for each child.
        for (int i = 0; i < btns.childCount; i++)
        {
            FUIButton btn = btns.Find("day" + (i + 1)).GetComponent<FUIButton>();
            btn.OnClickCallback = ChangeDay;
            butns.Add(btn);
        }
        vipLabel = mTran.Find("Content/title/vip/value").GetComponent<FUILabel>();
        m_time = mTran.Find("Content/title/time/label").GetComponent<FUILabel>();
        m_progress = mTran.Find("Content/center/process").GetComponent<FUIProgress>();
        m_vipBtn = mTran.Find("Content/title/vipBtn").GetComponent<FUIButton>();
        m_vipBtn.OnClickCallback = ClickVipBtn;
        desLabel = mTran.Find("Content/roleRoot/desc/Label").GetComponent<FUILabel>();

        // The effect loads asynchronously, so the callback first does the Unity null test and does
        // nothing once the view has been destroyed.
        Loader.getUIEffect("SurroundEffect_fang/SurroundEffect_yuan", transform, (DynamicGameObject go) =>
        {
            if (this == null)
                return;
            // Removes the panel clip component from the effect. The ShaderQueue with offset -1
            // ties its render order to the parent widget.
            UIPanelRendererClip clip = go.transform.GetComponentInChildren<UIPanelRendererClip>();
            if (clip != null)
                Destroy(clip);

            ShaderQueue sq = go.gameObject.AddComponent<ShaderQueue>();
            sq.Target = go.transform.parent.GetComponent<UIWidget>();
            sq.Offset = -1;
            sq.IsAll = true;
            // The loaded effect is used only as a template: it is shrunk to zero and moved far
            // away, and copies of it are attached to the buttons instead.
            go.transform.localScale = Vector3.zero;
            go.transform.localPosition = Vector3.one * 1000000;
            effectObj = go.gameObject;

            // Each copy goes under a button's select node at 0.8 scale, with its ShaderQueue
            // retargeted to that button's widget. As a child of select, it appears only while that
            // node is active.
            for (int i = 0; i < btns.childCount; i++)
            {
                GameObject effect = Utils.addChild(effectObj, butns[i].transform.Find("select"));
                effect.transform.localScale = Vector3.one * 0.8f;
                effect.transform.GetComponent<ShaderQueue>().Target = butns[i].GetComponent<UIWidget>();
            }

        });

        // The same handler is removed in OnDestroy, so it does not outlive the view.
        GlobalEvent.add(eEventName.UserInfoVipLevelChange, UpdateVip);
    }

    /// <summary>
    /// Redraws the VIP number and every built row. Row names are goods indexes and currDayIndex is
    /// an int, so + joins them as text: day 2 and row "5" give the key "25". This needs
    /// disCountData, which OnShow sets.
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

    /// <summary>
    /// Sets the progress bar to the open day minus one. For the active_seven_day_discount type,
    /// before 05:00 on the listed open day, it uses minus two. Example: opened day 3 at 04:00 with
    /// currDayIndex 3 gives 1; at 06:00 it gives 2. OnShow calls this before it lowers
    /// currDayIndex.
    /// </summary>
    private void SetProcess()
    {
        DateTime time = STime.getNowDateTime();
        int index = STime.GetNowOffestDay(actData.startTime);
        if (index > 1 && actData.type == "active_seven_day_discount" && index == currDayIndex && time.Hour < 5)
            m_progress.SetValue(index - 2);//打折会比开启时间少一天，注意
        else
            m_progress.SetValue(index - 1);//打折会比开启时间少一天，注意
    }

    /// <summary>
    /// Opens the recharge view, or shows a tip while recharge is not open. DoSetItemInfo also uses
    /// it as the row button handler when the VIP level is too low.
    /// </summary>
    private void ClickVipBtn( GameObject obj)
    {
        if(!FunOpenManager.GetInstance().CheckFunOpen(eFunOpenType.Recharge))
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("openCharge"), Vector3.zero);
            return;
        }

        SDKHandler.inst.SendBIStep(unchecked((eBIStep)(-2093)), "0");

        // Requests the recharge counts before dispatching the event that shows the recharge view.
        GameNetBase.getNet<ReChargeNet>().GetReChargeCount();
        ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
    }

    /// <summary>
    /// Handles a day button click. Substring(3) drops the "day" prefix, so "day4" gives 4. Clicking
    /// the day already listed does nothing.
    /// </summary>
    void ChangeDay(GameObject go)
    {
        int index = STime.GetNowOffestDay(actData.startTime);
        int indexselect = StringKit.toInt(go.name.Substring(3));
        if (indexselect == currDayIndex)
            return;

        currDayIndex = indexselect;
        // The clicked button's red dot is hidden here, and the loop below skips that button.
        go.transform.Find("point").gameObject.SetActive(false);
        // Clears every select mark. Then, for each opened day that is not selected, the red dot is
        // shown if any of its goods still has sumCount above purchasedCount. keyList gives each
        // day's goods index keys, which are joined with the day number to reach list.
        for (int i = 0; i < butns.Count; i++)
        {
            butns[i].transform.Find("select").gameObject.SetActive(false);
            if (StringKit.toInt(butns[i].gameObject.name.Substring(3)) > index)
                continue;//未开放的天数只更新选中状态
            if (StringKit.toInt(butns[i].gameObject.name.Substring(3)) == currDayIndex)
                continue;//已选中的不更新小红点
            butns[i].transform.Find("point").gameObject.SetActive(false);
            List<string> keys = disCountData.keyList[butns[i].gameObject.name.Substring(3)];
            for (int j = 0; j < keys.Count; j++)
            {
                if (disCountData.list[butns[i].gameObject.name.Substring(3) + keys[j]].sumCount > disCountData.list[butns[i].gameObject.name.Substring(3) + keys[j]].purchasedCount)
                {
                    butns[i].transform.Find("point").gameObject.SetActive(true);
                    break;
                }
            }
        }

        // Later, unopened days can also be selected and listed; OnClickBuy stops purchases on
        // them.
        go.transform.Find("select").gameObject.SetActive(true);
        ChangePanelInfo(indexselect);
    }

    /// <summary>
    /// Rebuilds the goods grid for one day number: clears old rows, picks the goods with that
    /// dayIndex, sorts them, clones the row template, adds one icon per award, then fills prices
    /// and the button.
    /// </summary>
    public void ChangePanelInfo(int index)
    {
        // Each award icon takes a handle from this combiner, and its load callback finishes it.
        // RefreshAsyncHandles runs only after all handles exist, and the completion call runs
        // Finish on the ActivityView.
        AsyncCombiner combiner = new AsyncCombiner();
        combiner.AddCompletionCall(() => {
            BaseView.getView<ActivityView>().Finish();
        });

        List<DiscountSevenGoodsData> datalist = new List<DiscountSevenGoodsData>();
        Utils.clearChild(grid.transform);
        foreach(var data in disCountData.list)
        {
            if (data.Value.dayIndex == index)
            {
                datalist.Add(data.Value);
            }
        }

        // Rows appear in ascending vipLvLimt order, so goods without a VIP limit come first.
        datalist.Sort(SortData);
        for (int i = 0; i < datalist.Count; i++)
        {
            Transform tran = NGUITools.AddChild(grid.gameObject, item).transform;
            tran.gameObject.SetActive(true);
            for (int j = 0; j < datalist[i].awardData.Length; j++)
            {
                GameObject itemObj = NGUITools.AddChild(tran.Find("sv/grid").gameObject,ViewInfo.TransfDic["itemPre"].gameObject);
                itemObj.transform.localScale = new Vector3( 0.65f, 0.65f, 0.65f);
                InitstanceObj(itemObj, datalist[i].awardData[j], combiner.CreateAsyncHandle(), 0.9f);
            }
            DoSetItemInfo(datalist[i], tran);
            // Naming the row after the goods index lets UpdateVip and OnClickBuy rebuild the
            // dictionary key from it.
            tran.name = datalist[i].index.ToString();
        }

        // Flags the grid to lay out the newly added rows.
        grid.repositionNow = true;

        combiner.RefreshAsyncHandles();
    }

    /// <summary>
    /// Comparison for List.Sort, ascending by VIP level limit. Equal limits return 0, and List.Sort
    /// is unstable, so their relative order is not fixed.
    /// </summary>
    int SortData(DiscountSevenGoodsData data1, DiscountSevenGoodsData data2)
    {
        return data1.vipLvLimt.CompareTo(data2.vipLvLimt);
    }

    /// <summary>
    /// Stores the activity record that OnShow and all handlers read; it must be called before the
    /// view is shown.
    /// </summary>
    public void Load(ActivityData act)
    {
        actData = act;
    }

    float myTimer = 1;

    /// <summary>
    /// Fills the texts, works out the day to list and the button marks, then builds the grid for
    /// that day.
    /// </summary>
    protected override void OnShow()
    {
        base.OnShow();

        DateTime time = STime.getNowDateTime();

        desLabel.text = actData.desc;
        vipLabel.text = UserInfoModel.inst.vip.ToString();

        m_time.setText(ActivityModel.inst.getActivityEndTimeStr(actData));
        //构件资源
        rolePic.load(actData.GetRoleIcon());
        // The goods data is the activity's obj cast with as; it becomes null if obj holds another
        // type.
        disCountData = actData.obj as DiscountSevenDayData;
        int day = STime.GetNowOffestDay(actData.startTime);//能开放的最大一天
        endTime = STime.ConvertLongDateTime(actData.startTime + actData.operationTime);
        // Clamps the listed day to 1 through 7: an offset of 0 or less gives 1, and an offset past
        // 7, such as 9, stays on 7.
        currDayIndex = day <= 0 ? 1 : day;//结束那天停留在最后一天
        currDayIndex = currDayIndex >= 7 ? 7 : currDayIndex;
        SetProcess();

        // For each button: mark the listed day (or the day before it under the 05:00 rule), leave
        // later days' dots untouched, and recompute the red dot only for days before the open day.
        for (int i = 0; i < butns.Count; i++)
        {
            int index = StringKit.toInt(butns[i].gameObject.name.Substring(3));
            if (currDayIndex == index)
            {
                // For active_seven_day_discount before 05:00 on the open day, the previous button
                // is selected instead. This matches the shift applied to the list further down.
                if (i > 0 && currDayIndex == day && actData.type == "active_seven_day_discount" && time.Hour < 5)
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
            {
                butns[i].transform.Find("select").gameObject.SetActive(false);
            }
            //超过开启时间的
            if (index > day)
                continue;//未开放的天数只更新选中状态
            //小于开启时间的，刷新小红点
            if (index < day)
            {
                butns[i].transform.Find("point").gameObject.SetActive(false);
                List<string> keys = disCountData.keyList[index.ToString()];
                for (int j = 0; j < keys.Count; j++)
                {
                    if (disCountData.list[index +keys[j]].sumCount > disCountData.list[index + keys[j]].purchasedCount)
                    {
                        butns[i].transform.Find("point").gameObject.SetActive(true);
                        break;
                    }
                }
            }
        }

        // Same 05:00 rule. Opened day 3 at 04:00 lists day 2 and leaves currDayIndex at 2, so buys
        // and day clicks then use day 2. Once the offset passes 7 the clamped value no longer
        // equals day, and no shift happens.
        if(day > 1 && currDayIndex == day && actData.type == "active_seven_day_discount" && time.Hour < 5)
        {
            ChangePanelInfo(currDayIndex - 1);
            currDayIndex -= 1;
        }
        else
            ChangePanelInfo(currDayIndex);
    }

    /// <summary>
    /// Adds a CommonItem to the icon object and initialises it according to the award type, using
    /// the matching amount field. Each init callback hides the object, turns it on again one frame
    /// later, and finishes the handle.
    /// </summary>
    private void InitstanceObj(GameObject temp, AwardData award, AsyncCombiner.AsyncHandle handle, float size = 0.9f)
    {
        Def.GoodsResType resType = Def.GoodsResType.None;
        CommonItem commonItem = temp.AddComponent<CommonItem>();
        // Resource awards map to a GoodsResType. A prop uses its item data and count, and a hero
        // uses the hero base data.
        switch (award.mAwardType)
        {
            case AwardType.role_money:
                resType = Def.GoodsResType.money;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_gold, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));

                    handle.Finish();
                });
                break;
            case AwardType.rmb:
                resType = Def.GoodsResType.rmb;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_money, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));

                    handle.Finish();
                });
                break;
            case AwardType.guard_money:
                resType = Def.GoodsResType.coinAthena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_guard_money, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.arena_some_money:
                resType = Def.GoodsResType.CoinArenaMore;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arenaMore_money, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.arena_money:
                resType = Def.GoodsResType.coinArena;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_arena_money, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.nebula:
                resType = Def.GoodsResType.starSoul;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.mRoleInfo.starSoul, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.securities:
                resType = Def.GoodsResType.Ticket;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_ticket, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            // Experience is held as a string and converted with Utils.StrToInt before display.
            case AwardType.role_exp:
                resType = Def.GoodsResType.exp;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, Utils.StrToInt(award.mRoleInfo.exp), true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.prop:
                commonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(award.mItemData.baseData, award.mItemData.count,"") { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.hero:
                commonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(award.m_heroModelInfo.baseData) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            case AwardType.army_money:
                resType = Def.GoodsResType.coinSociaty;
                commonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(resType, award.m_armyMoney, true) { C_IsClick = true, C_Size = size, C_Scroll = true }, (go) =>
                {
                    go.SetActive(false);
                    this.StartCoroutine(GameUtils.delayFrameRun(() =>
                    {
                        go.SetActive(true);
                    }));
                    handle.Finish();
                });
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills one row from a goods entry: both price labels, the currency sprite, the remaining
    /// count, the title and background by VIP limit, and the buy button state.
    /// </summary>
    private void DoSetItemInfo(DiscountSevenGoodsData data, Transform tran)
    {
        FUILabel desc = Utils.FindObj<FUILabel>(tran, "des");
        // The des label starts hidden here. The VIP-too-low branch further down is the only place
        // that turns it on again, with its own hint text.
        desc.gameObject.SetActive(false);
        Utils.FindObj<FUILabel>(tran, "oldPrice/value").setText(data.oldPrice.ToString());
        Utils.FindObj<FUILabel>(tran, "nowPrice/value").setText(data.nowPrice.ToString());
        // Maps the price type to a sprite name; any type not listed keeps "rmb".
        string res = "rmb";
        if (data.priceType.Equals("role_money"))
            res = "gold";   //role_money
        else if (data.priceType.Equals("rmb"))
            res = "rmb";
        else if (data.priceType.Equals("guard_money"))
            res = "GuardAthenaCoin";
        else if (data.priceType.Equals("arena_money"))
            res = "ArenaCoin";
        else if (data.priceType.Equals("nebula"))
            res = "nebula";
        else if (data.priceType.Equals("army_money"))
            res = "SociatyCoin";
        else if (data.priceType.Equals("arena_some_money"))//乱斗币
            res = "ArenaMoreCoin";
        Utils.FindObj<UISprite>(tran, "oldPrice/gold").spriteName = res;
        Utils.FindObj<UISprite>(tran, "nowPrice/gold").spriteName = res;
        // The remaining count is sumCount minus purchasedCount; for example, 3 and 1 give 2.
        Utils.FindObj<FUILabel>(tran, "des").setText(Lang.get("discountAct_buyCout", (data.sumCount - data.purchasedCount).ToString()));
        if (data.vipLvLimt > 0)
        {
            // The title texture is resized to its native pixels once it loads, unless the view is
            // gone by then.
            Utils.FindObj<FUITexture>(tran, "tittle").load("Activity/sevendayDiscount/vip" + data.vipLvLimt, () =>
            {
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
        // Rows with buys left get the larger button with a label. Sold-out rows get a smaller,
        // disabled button with its label hidden.
        if (data.sumCount > data.purchasedCount)
        {
            ( Utils.FindObj<UISprite>(tran, "btn")).width = 188;
            ( Utils.FindObj<UISprite>(tran, "btn")).height = 72; 
            Utils.FindObj<Transform>(tran, "btn/lab").gameObject.SetActive(true);
            if (data.vipLvLimt > 0)
            {
                // When the player's VIP is below the limit, the button opens recharge through
                // ClickVipBtn, the hint is shown, and the prices move to the higher positions.
                if (UserInfoModel.inst.vip >= data.vipLvLimt)
                {
                    Utils.FindObj<FUIButton>(tran, "btn").OnClickCallback = OnClickBuy;
                    Utils.FindObj<FUILabel>(tran, "btn/lab").text = Lang.get("discountsevenday_buy");
                    Utils.FindObj<Transform>(tran, "oldPrice").localPosition = oldPriceOldPos;
                    Utils.FindObj<Transform>(tran, "nowPrice").localPosition = nowPriceOldPos;
                }
                else
                {
                    desc.text = Lang.get("discountsevenday_vipNotEnough", data.vipLvLimt.ToString());
                    desc.gameObject.SetActive(true);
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
            ( Utils.FindObj<UISprite>(tran, "btn")).width = 140;
            (Utils.FindObj<UISprite>(tran, "btn")).height = 78; 

            Utils.FindObj<FUIButton>(tran, "btn").SetBttonDisableState(UIButtonColor.State.Disabled,true);
            Utils.FindObj<Transform>(tran, "btn/lab").gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Checks run in order: listed day not yet open, then the 05:00 rule, then VIP level, then
    /// balance. The first failure shows a tip and stops.
    /// </summary>
    private void OnClickBuy(GameObject obj)
    {
        DateTime time = STime.getNowDateTime();
        int day = STime.GetNowOffestDay(actData.startTime);
        // Example: opened day 2 while day 4 is listed gives a tip naming day 4.
        if (day < currDayIndex)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_time", currDayIndex.ToString()));
            return;
        }
        if (actData.type == "active_seven_day_discount")
        {
            //超时
            if (day == currDayIndex && time.Hour < 5)
            {
                GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_time"), Vector3.zero);
                return;
            }
        }

        // The clicked button's parent is the row named by goods index, so day 3 and row 2 give the
        // key "32".
        DiscountSevenGoodsData goods = disCountData.list[currDayIndex.ToString() + Utils.StrToInt(obj.transform.parent.name)];
        if (UserInfoModel.inst.vip < goods.vipLvLimt)
        {
            GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("vipLvNotEnough"), Vector3.zero);
        }
        else if (goods.priceType.Equals("rmb"))
        {
            // Paid in rmb: a short balance opens a box that leads to recharge when it returns 1.
            // Otherwise a confirm box shows the cost and buys when it returns 1.
            if (goods.nowPrice > UserInfoModel.inst.RMB)
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("cancelOrSure"),
                    content = Lang.get("RMBNotEnough"),
                    callback = (type, arg) =>
                    {
                        if (type == 1)
                            ReChargeController.DispatchRecharge(eEventName.ReChargeShow);
                    }
                });
            }
            else
            {
                GlobalEvent.dispatch(eEventName.MessageBoxShow, new MessageBoxInfo
                {
                    btns = Lang.get("cancelOrSure"),
                    title = Lang.get("discountsevenday_cost"),
                    conditionIconType = Def.GoodsResType.rmb,
                    conditionNum = "x" + goods.nowPrice,
                    tip = Lang.get("discountsevenday_buyornot"),
                    callback = (type, arg) =>
                    {
                        if (type == 1)
                            SendBuyMsg(goods, obj);
                    }
                });
            }
        }
        else
        {
            // Other currencies are checked against the matching balance, with no confirm box. A
            // price type not listed here is sent without any balance check.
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
                if (goods.nowPrice > UserInfoModel.inst.CoinSociaty)
                {
                    GlobalEvent.dispatch(eEventName.SmallTipsShow, Lang.get("discountsevenday_armyNotEnough"), Vector3.zero);
                    return;
                }
            }

            SendBuyMsg(goods,obj);
        }
    }

    /// <summary>
    /// Sends the buy request; on reply, the callback updates local state.
    /// </summary>
    private void SendBuyMsg(DiscountSevenGoodsData goods,GameObject obj)
    {
        CallBack<List<AwardData>> callBack = (List<AwardData> list) =>
        {
            if (this == null)
                return;
            DiscountSevenGoodsData value;
            // The stored entry is found by day and index, and its purchasedCount is raised by one
            // before the row is redrawn from goods.
            disCountData.list.TryGetValue(goods.dayIndex.ToString() + goods.index, out value);
            value.purchasedCount++;
            DoSetItemInfo(goods, obj.transform.parent);

            // Deducts the price from the local balance by type, matching the currency checks in
            // OnClickBuy.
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

            // Shows the received awards in a widget built from the parent view's GetAwardView
            // template, then asks ActivityModel to refresh activity data.
            CommonGetAwardView getAwardView = GetWidgets<CommonGetAwardView>(ParentView.ViewInfo.TransfDic["GetAwardView"], transform);
            getAwardView.ShowAwards(list);

            ActivityModel.inst.RefreshActivityDataGet(true);
        };

        // discount_bag_port purchases go through DiscountSevenDayNet; every other type goes
        // through ActivityController with the activity id.
        if (actData.type == "discount_bag_port")
        {
            GameNetBase.getNet<DiscountSevenDayNet>().DiscountSevendayFunBuy(goods.index, goods.dayIndex, callBack);
        }
        else
        {
            Facade.getModule<ActivityController>().DiscountSevenDayActBuy(actData.id, goods.index, goods.dayIndex, callBack);
        }
    }
}
