/*
 * Window listing score rewards from ArcheryModel under a total-score heading. Init wires the close
 * button and scroll handlers, builds the list with RefreshView, and registers RefreshView with
 * SetTimeout so it runs again later. OnDestroy removes the handlers and that SetTimeout entry.
 * RefreshView copies the model's list, sorts the copy by claim status and reloads the scroll. Rows
 * are ArcheryScoreRewardItem widgets built from UI_RewardItem.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比武积分奖励界面
/// </summary>
public class ArcheryScoreRewardView : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 页面挂件绑定
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;
    
    /// <summary>
    /// 本周最高积分
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/HighestScore/Count")]
    public FUILabel UI_HighestScore;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_CloseBtn;

    /// <summary>
    /// 积分奖励的列表
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RewardContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_RewardScroll;

    /// <summary>
    /// 排行榜奖励滑动列表的原始节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RewardContent/TempRewardItem")]
    public Transform UI_RewardItem;

    #endregion

    #region 私有变量

    /// <summary>
    /// 比武Model
    /// </summary>
    private ArcheryModel model;

    /// <summary>
    /// 积分奖励信息
    /// </summary>
    private List<ArcheryScoreRewardData> m_RewardList;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        model = ArcheryModel.Inst;
        // The list is created before the handlers and RefreshView, which both index it.
        m_RewardList = new List<ArcheryScoreRewardData>();
        UI_CloseBtn.OnClickCallback = OnClickClose;
        UI_RewardScroll.AddEvent(eFUIScrollViewEvent.Init, RewardScrollInit);
        UI_RewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, RewardScrollUpdate);

        RefreshView();
        // RefreshView is passed to SetTimeout with the delay 600f and two flags; OnDestroy removes
        // this same delegate.
        SetTimeout.add(600f, RefreshView, true, true);
    }

    protected override void OnDestroy()
    {
        UI_RewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, RewardScrollInit);
        UI_RewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, RewardScrollUpdate);
        // Removes the SetTimeout entry so RefreshView no longer runs after the view is destroyed.
        SetTimeout.remove(RefreshView, false);
        base.OnDestroy();
    }

    #endregion

    #region 滚动条方法

    /// <summary>
    /// 积分奖励列表滚动条初始化
    /// </summary>
    /// <param name="args">参数</param>
    private void RewardScrollInit(params object[] args)
    {
        // args[0] indexes the sorted local list, not the model's order.
        int n = (int)args[0];
        ArcheryScoreRewardData data = m_RewardList[n];

        ArcheryScoreRewardItem item = GetWidgets<ArcheryScoreRewardItem>(
            UI_RewardItem,
            UI_RewardScroll.transform);
        GameObject go = item.gameObject;
        go.SetActive(true);
        item.InitRewardItem(this, data);

        // Registers the row at slot n so the scroll can hand it back to RewardScrollUpdate.
        UI_RewardScroll.nodeList[n] = go;
    }

    /// <summary>
    /// 积分奖励列表滚动条更新
    /// </summary>
    /// <param name="args">参数</param>
    private void RewardScrollUpdate(params object[] args)
    {
        int n = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);

        ArcheryScoreRewardData data = m_RewardList[n];
        // A reused node without an ArcheryScoreRewardItem is shown but keeps its old content.
        ArcheryScoreRewardItem item = go.GetComponent<ArcheryScoreRewardItem>();
        if (item)
        {
            item.InitRewardItem(this, data);
        }
    }

    #endregion

    #region 按钮方法

    /// <summary>
    /// 点击关闭按钮
    /// </summary>
    /// <param name="gameObj"></param>
    private void OnClickClose(GameObject gameObj)
    {
        Close();
    }

    #endregion

    #region 刷新界面

    /// <summary>
    /// 刷新界面
    /// </summary>
    public void RefreshView()
    {
        // The heading shows the model's m_TotalScore.
        UI_HighestScore.setText(model.m_TotalScore.ToString());
        if (UI_RewardScroll.nodeList != null)
        {
            UI_RewardScroll.cleanAll();
        }
        m_RewardList.Clear();
        m_RewardList.AddRange(model.m_ScoreRewardList);
        // 对数据进行排序
        System.Comparison<ArcheryScoreRewardData> sortFunc = delegate(ArcheryScoreRewardData x, ArcheryScoreRewardData y)
        {
            // Gives x a key from its status: Get is 1, None is 2, AlreadyGet is 3, and any other
            // status is 0. The second argument y is never read.
            int n;
            switch (x.getStatus)
            {
                case ArcheryScoreRewardData.GetStatus.None:
                    n = 2;
                    break;
                case ArcheryScoreRewardData.GetStatus.Get:
                    n = 1;
                    break;
                case ArcheryScoreRewardData.GetStatus.AlreadyGet:
                    n = 3;
                    break;
                default:
                    n = 0;
                    break;
            }
            return n;
        };
        // Sorts only the local copy; the model's m_ScoreRewardList keeps its own order.
        GameUtils.SortListWithElement(m_RewardList, sortFunc, 3);
        // Reloading after the sort makes each slot index match the sorted order read by the scroll
        // handlers.
        UI_RewardScroll.reLoad(m_RewardList.Count);
    }

    #endregion
}
