/*
 * Shows one score-threshold reward row: the score label, a claim button or claimed marker chosen
 * from the row's status, and a scroll list of reward items. InitRewardItem must follow Init,
 * because RefreshScroll relies on the list and model that Init sets up. InitRewardItem registers
 * the two scroll callbacks, and OnDestroy removes them. A successful claim request marks the
 * matching model entries as claimed. It then refreshes the parent list, this row and the activity
 * view, and opens the award popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArcheryScoreRewardItem : BaseViewWidgets
{

    [ViewComponentBind(AbsolutePath = "Score")]
    public FUILabel UI_Score;

    [ViewComponentBind(AbsolutePath = "ScrollRect")]
    public FUIScrollView UI_FScrollView;

    [ViewComponentBind(AbsolutePath = "ScrollRect")]
    public UIScrollView UI_ScrollView;

    [ViewComponentBind(AbsolutePath = "GetRewardBtn")]
    public FUIButton UI_GetRewardBtn;

    [ViewComponentBind(AbsolutePath = "AlreadyGetBtn")]
    public Transform UI_AlreadyGetBtn;

    /// <summary>
    /// Parent reward view, set in InitRewardItem and refreshed after a successful claim.
    /// </summary>
    private ArcheryScoreRewardView rootView;

    /// <summary>
    /// Reward row being displayed; its score identifies both the claim request and the matching
    /// model entries.
    /// </summary>
    private ArcheryScoreRewardData currentInfo;

    /// <summary>
    /// Copy of currentInfo.rewardList that the scroll callbacks index into; it is rebuilt on every
    /// RefreshScroll.
    /// </summary>
    private List<AwardData> rewardList;

    ArcheryModel model;

    public override void Init()
    {
        base.Init();

        rewardList = new List<AwardData>();

        model = ArcheryModel.Inst;
        // Claims go through OnclickGetBtn; the button is visible only while the status is Get.
        UI_GetRewardBtn.OnClickCallback = OnclickGetBtn;
    }


    protected override void OnDestroy()
    {
        // Removes the two scroll callbacks registered in InitRewardItem, so the scroll view stops
        // calling into this widget.
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.Init, InitFuiScrollView);
        UI_FScrollView.RemoveEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化奖励内容
    /// </summary>
    /// <param name="rootView"></param>
    /// <param name="rewardInfo"></param>
    public void InitRewardItem(ArcheryScoreRewardView rootView, ArcheryScoreRewardData rewardInfo)
    {
        // A null reward leaves the row untouched and registers no scroll callbacks.
        if (rewardInfo == null) return;

        this.rootView = rootView;

        currentInfo = rewardInfo;

        //数量
        UI_Score.setText(Lang.get("GuildFight_Apply_Hint12", currentInfo.score));

        //初始化奖励
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.Init, InitFuiScrollView, false);
        // Both callbacks read rewardList by index, so they are registered before RefreshView fills
        // the list and reloads the scroll view.
        UI_FScrollView.AddEvent(eFUIScrollViewEvent.UpdateItem, UpdateFuiScrollView, false);

        RefreshView();
    }

    /// <summary>
    /// 刷新界面，数据已经刷新了可直接使用
    /// </summary>
    private void RefreshView()
    {
        // Get shows only the claim button and AlreadyGet shows only the claimed marker; None and
        // any other status hide both.
        switch (currentInfo.getStatus)
        {
            case ArcheryScoreRewardData.GetStatus.None:
                UI_GetRewardBtn.gameObject.SetActive(false);
                UI_AlreadyGetBtn.gameObject.SetActive(false);
                break;
            case ArcheryScoreRewardData.GetStatus.Get:
                UI_GetRewardBtn.gameObject.SetActive(true);
                UI_AlreadyGetBtn.gameObject.SetActive(false);
                break;
            case ArcheryScoreRewardData.GetStatus.AlreadyGet:
                UI_GetRewardBtn.gameObject.SetActive(false);
                UI_AlreadyGetBtn.gameObject.SetActive(true);
                break;
            default:
                UI_GetRewardBtn.gameObject.SetActive(false);
                UI_AlreadyGetBtn.gameObject.SetActive(false);
                break;
        }
        // The reward list is rebuilt on every refresh, including the refresh after a claim.
        RefreshScroll();
    }

    #region 点击事件

    private void OnclickGetBtn(GameObject gameObj)
    {
        // Everything below runs only inside the request's completion callback; the popup is filled
        // from currentInfo.rewardList.
        GameNetBase.getNet<ArcheryNet>().GetScoreReward(currentInfo.score, (rewards) =>
        {
            // Every model entry whose score equals this row's score is marked claimed, and that
            // score is appended to m_AlreadyGetList once per match.
            for (int i = 0; i < model.m_ScoreRewardList.Count; i++)
            {
                if(model.m_ScoreRewardList[i].score == currentInfo.score)
                {
                    model.m_ScoreRewardList[i].getStatus = ArcheryScoreRewardData.GetStatus.AlreadyGet;
                    model.m_AlreadyGetList.Add(currentInfo.score);
                }
            }

            // Refreshes the parent list, then this row, which now shows the claimed marker.
            rootView.RefreshView();
            RefreshView();

            //刷新活动界面奖励副本红点，模式上方界面需要做下额外处理
            ArcheryView view = RootView as ArcheryView;
            view.RefreshView();

            //展示领取奖励
            ArcheryView baseView = RootView as ArcheryView;
            // The award popup widget is created from the AwardsShow transform in the root view's
            // TransfDic and placed under its Widgets.
            CommonGetAwardView awardView = baseView.GetWidgets<CommonGetAwardView>(baseView.ViewInfo.TransfDic["AwardsShow"], baseView.Widgets);
            awardView.ShowAwards(currentInfo.rewardList);
        });
       
    }

    #endregion

    #region UI事件

    /// <summary>
    /// Builds the item for a new slot. args[0] is the slot's index into rewardList. A CommonItem is
    /// created from the CommonItem template under the scroll view and filled with that award as
    /// clickable and scroll-aware. It is stored in nodeList at the same index, and then the scroll
    /// position is reset.
    /// </summary>
    private void InitFuiScrollView(params object[] args)
    {
        int index = (int)args[0];
        CommonItem comItem = RootView.GetWidgets<CommonItem>(RootView.ViewInfo.TransfDic["CommonItem"], UI_FScrollView.transform);
        var info = rewardList[index];
        GeneralCommonInfo commonInfo = new GeneralCommonInfo()
        {
            C_IsClick = true,
            C_Scroll = true
        };

        ItemUtils.LoadAwardItem(comItem, info, commonInfo, null);
        comItem.gameObject.SetActive(true);

        UI_FScrollView.nodeList[index] = comItem.gameObject;

        UI_FScrollView.GetComponent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 刷新条目
    /// </summary>
    /// <param name="args"></param>
    private void UpdateFuiScrollView(params object[] args)
    {
        // Reuses an existing slot: args[0] is the index and args[1] is the slot's GameObject. The
        // slot is activated, and it is reloaded with the award only if it carries a CommonItem.
        int index = (int)args[0];
        GameObject item = (GameObject)args[1];
        item.SetActive(true);
        //刷新节点
        CommonItem comItem = item.GetComponent<CommonItem>();
        if (comItem)
        {
            var showInfo = rewardList[index];

            //更新数据
            GeneralCommonInfo commonInfo = new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true
            };
            ItemUtils.LoadAwardItem(comItem, showInfo, commonInfo);
        }
    }

    /// <summary>
    /// 刷新奖励滚动列表
    /// </summary>
    private void RefreshScroll()
    {
        // Existing nodes are cleared only when nodeList is present. The list is then refilled from
        // currentInfo, and reLoad receives its count; for example, three rewards give a reload of
        // 3 slots.
        if (UI_FScrollView.nodeList != null)
        {
            UI_FScrollView.cleanAll();
        }

        rewardList.Clear();
        rewardList.AddRange(currentInfo.rewardList);
        UI_FScrollView.reLoad(rewardList.Count);
    }

    #endregion

}
