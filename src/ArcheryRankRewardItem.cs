/*
 * One row of the rank reward list: a rank or rank range, a medal for the top three, and a scroll
 * list of award items. ArcheryRankView passes a tier to InitRewardItem. InitRewardItem sets the
 * rank display, registers the scroll handlers and rebuilds the scroll from the tier's rewards. The
 * scroll calls InitFuiScrollView to build a CommonItem for a new slot and UpdateFuiScrollView to
 * refill a reused one. Both index rewardList, so it must be filled before reLoad. Init must run
 * first, because it creates rewardList.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比武排名奖励的奖励显示物件
/// </summary>
public class ArcheryRankRewardItem : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 排名
    /// </summary>
    [ViewComponentBind(AbsolutePath = "rank")]
    public FUILabel UI_Rank;

    /// <summary>
    /// 奖牌
    /// </summary>
    [ViewComponentBind(AbsolutePath = "medal")]
    public UISprite UI_Medal;

    /// <summary>
    /// 滑动层
    /// </summary>
    [ViewComponentBind(AbsolutePath = "ScrollRect")]
    public FUIScrollView UI_FScrollView;

    /// <summary>
    /// 滑动层
    /// </summary>
    [ViewComponentBind(AbsolutePath = "ScrollRect")]
    public UIScrollView UI_ScrollView;

    #endregion

    #region 私有变量

    /// <summary>
    /// 父界面
    /// </summary>
    private ArcheryRankView rootView;

    /// <summary>
    /// 排行榜奖励信息
    /// </summary>
    private ArcheryRankRewardData currentInfo;

    /// <summary>
    /// 奖励的列表
    /// </summary>
    private List<AwardData> rewardList;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        // Created once here; RefreshScroll clears and refills this same list for each tier.
        rewardList = new List<AwardData>();
    }

    protected override void OnDestroy()
    {
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化Item
    /// </summary>
    /// <param name="rootView">父界面</param>
    /// <param name="rewardInfo">奖励信息</param>
    public void InitRewardItem(ArcheryRankView rootView, ArcheryRankRewardData rewardInfo)
    {
        // A null tier is ignored and the row keeps whatever it showed before.
        if (rewardInfo == null)
            return;
        //初始化基本变量
        this.rootView = rootView;
        currentInfo = rewardInfo;

        // Tiers starting after third place show "min~max" without a medal, e.g. 4 and 10 give
        // "4~10". Tiers starting at 1 to 3 show only minRank plus the matching medal.
        if (currentInfo.minRank > 3)
        {
            UI_Medal.gameObject.SetActive(false);
            UI_Rank.setText(string.Format("{0}~{1}", currentInfo.minRank, currentInfo.maxRank));
        }
        else
        {
            UI_Rank.setText(currentInfo.minRank.ToString());
            UI_Medal.gameObject.SetActive(true);
            // A minRank below 1 also lands here: the medal is shown but its sprite is not changed.
            switch (currentInfo.minRank)
            {
                case 1:
                    UI_Medal.spriteName = "medal_gold";
                    break;
                case 2:
                    UI_Medal.spriteName = "medal_silver";
                    break;
                case 3:
                    UI_Medal.spriteName = "medal_bronze";
                    break;
            }
        }

        // Handlers are added before RefreshView because the reLoad it triggers builds items
        // through them; OnDestroy removes them.
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        RefreshView();
    }

    #endregion

    #region 界面刷新

    /// <summary>
    /// 刷新界面
    /// </summary>
    private void RefreshView()
    {
        RefreshScroll();
    }

    /// <summary>
    /// 界面滑动条初始化
    /// </summary>
    /// <param name="args"></param>
    private void InitFuiScrollView(params object[] args)
    {
        // args[0] is the slot index into rewardList. The item is built from the root view's
        // "CommonItem" template under this scroll.
        int n = (int)args[0];
        CommonItem item = RootView.GetWidgets<CommonItem>(
            RootView.ViewInfo.TransfDic["CommonItem"],
            UI_FScrollView.transform);
        AwardData data = rewardList[n];
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        ItemUtils.LoadAwardItem(item, data, commonInfo);
        GameObject go = item.gameObject;
        go.SetActive(true);
        // Stores the new object at slot n so the scroll can pass it back later to
        // UpdateFuiScrollView for reuse.
        UI_FScrollView.nodeList[n] = go;
        // Resets the scroll position after each item is created.
        UI_FScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 界面滑动条更新
    /// </summary>
    /// <param name="args"></param>
    private void UpdateFuiScrollView(params object[] args)
    {
        int n = (int)args[0];
        // args[1] is an existing node being reused for slot n. A node without a CommonItem is
        // shown but not refilled.
        GameObject go = (GameObject)args[1];
        go.SetActive(true);
        CommonItem item = go.GetComponent<CommonItem>();
        if (item)
        {
            AwardData data = rewardList[n];
            GeneralCommonInfo commonInfo = new GeneralCommonInfo();
            commonInfo.C_IsClick = true;
            commonInfo.C_Scroll = true;
            ItemUtils.LoadAwardItem(item, data, commonInfo);
        }
    }
    /// <summary>
    /// 更新Scroll界面
    /// </summary>
    private void RefreshScroll()
    {
        // Old nodes are cleared only when the scroll has a node list.
        if (UI_FScrollView.nodeList != null)
        {
            UI_FScrollView.cleanAll();
        }
        // Copies the tier's rewards into the local list, which the handlers index, so reLoad gets
        // that list's count (0 for a tier without rewards).
        rewardList.Clear();
        rewardList.AddRange(currentInfo.rewardList);
        UI_FScrollView.reLoad(rewardList.Count);
    }
    #endregion
}
