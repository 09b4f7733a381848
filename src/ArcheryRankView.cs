/*
 * Two-tab window for the leaderboard and the rank reward tiers, both read from ArcheryModel. Init
 * caches the model, creates the local lists, wires the buttons and the four scroll handlers, then
 * switches to the Rank tab. ChangeTabs toggles the content roots and the title, then calls
 * RefreshView for that tab. RefreshView copies the matching model list into a local list and
 * reloads its scroll. The scroll handlers index those local lists by slot, so a list must be
 * filled before its scroll reloads. Reward rows are ArcheryRankRewardItem widgets that receive
 * this view as their parent.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 比武排行榜和排名奖励界面
/// </summary>
public class ArcheryRankView : BaseViewWidgets
{
    #region UI绑定

    /// <summary>
    /// 页面挂件绑定
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;

    /// <summary>
    /// 标题
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Title/Label")]
    public FUILabel UI_TitleName;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_CloseBtn;

    /// <summary>
    /// 排行榜界面根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent")]
    public Transform UI_RankContent;

    /// <summary>
    /// 排名奖励界面根节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent")]
    public Transform UI_RankRewardContent;

    /// <summary>
    /// 排行榜Tab按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Tabs/Rank")]
    public FUIButton UI_RankBtn;

    /// <summary>
    /// 排行榜滑动列表
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_RankScroll;

    /// <summary>
    /// 排行榜滑动列表的原始节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent/TempRankItem")]
    public Transform UI_RankItem;

    /// <summary>
    /// 我的比武排名
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent/RankLevel")]
    public FUILabel UI_RankLevel;

    /// <summary>
    /// 我的比武排名的描述
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent/RankDesc")]
    public FUILabel UI_RankDesc;

    /// <summary>
    /// 我的比武积分
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankContent/Score")]
    public FUILabel UI_Score;

    /// <summary>
    /// 排行榜奖励Tab按钮
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/Tabs/RankReward")]
    public FUIButton UI_RankRewardBtn;

    /// <summary>
    /// 排行榜奖励滑动列表
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_RankRewardScroll;

    /// <summary>
    /// 排行榜奖励滑动列表的原始节点
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/TempRankRewardItem")]
    public Transform UI_RankRewardItem;

    /// <summary>
    /// 奖励物品的原始节点
    /// </summary>
    private Transform m_CommonItem;

    #endregion

    #region 枚举类型

    /// <summary>
    /// Tabs shown by this window; m_CurrentTabs starts at None.
    /// </summary>
    public enum RewardTabs
    {
        /// <summary>
        /// None means no tab is shown yet, so the first ChangeTabs call passes its same-tab guard,
        /// and RefreshView(None) does nothing.
        /// </summary>
        None,
        Rank,
        RankReward
    }

    #endregion

    #region 私有变量

    /// <summary>
    /// 当前的Tabs
    /// </summary>
    private RewardTabs m_CurrentTabs = RewardTabs.None;

    /// <summary>
    /// 比武Model
    /// </summary>
    private ArcheryModel model;

    /// <summary>
    /// 排行榜的数据
    /// </summary>
    private List<RankData> m_RankList;

    /// <summary>
    /// 排名奖励的数据
    /// </summary>
    private List<ArcheryRankRewardData> m_RankRewardList;

    #endregion

    #region 实例方法

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Init()
    {
        base.Init();
        model = ArcheryModel.Inst;
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];

        // InitData creates the lists and calls RefreshView with its default None, which loads
        // nothing. The data is loaded by ChangeTabs below.
        InitData();

        UI_CloseBtn.OnClickCallback = OnClickClose;
        UI_RankBtn.OnClickCallback = OnClickRank;
        UI_RankRewardBtn.OnClickCallback = OnClickRankReward;

        // Handlers are registered before ChangeTabs, because the reLoad calls it makes build rows
        // through them.
        UI_RankScroll.AddEvent(eFUIScrollViewEvent.Init, RankScrollInit);
        UI_RankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, RankScrollUpdate);

        UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);

        // Because m_CurrentTabs starts at None, this passes the guard and opens the leaderboard.
        ChangeTabs(RewardTabs.Rank);
    }

    protected override void OnDestroy()
    {
        // Removes exactly the four handlers that Init added.
        UI_RankScroll.RemoveEvent(eFUIScrollViewEvent.Init, RankScrollInit);
        UI_RankScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, RankScrollUpdate);

        UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化基本数据
    /// </summary>
    private void InitData()
    {
        m_RankList = new List<RankData>();
        m_RankRewardList = new List<ArcheryRankRewardData>();
        RefreshView();
    }

    #endregion

    #region 滚动条方法

    /// <summary>
    /// 排行榜的列表滚动条初始化
    /// </summary>
    /// <param name="args">参数</param>
    private void RankScrollInit(params object[] args)
    {
        int n = (int)args[0];
        // Builds a new leaderboard row from the UI_RankItem template under the scroll; args[0] is
        // its index in m_RankList.
        GameObject go = GameUtils.AddChild(UI_RankItem.gameObject, UI_RankScroll.transform);
        go.SetActive(true);

        RankData data = m_RankList[n];
        go.transform.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());

        Transform medal = go.transform.Find("medal");
        // Ranks above 3 hide the medal, and ranks 1 to 3 show gold, silver or bronze. A rank of 0
        // or less shows the medal with its sprite unchanged.
        if (data.rank > 3)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.rank)
            {
                case 1:
                    medal.GetComponent<UISprite>().spriteName = "medal_gold";
                    break;
                case 2:
                    medal.GetComponent<UISprite>().spriteName = "medal_silver";
                    break;
                case 3:
                    medal.GetComponent<UISprite>().spriteName = "medal_bronze";
                    break;
            }
        }

        // The template must contain CommonUserHead (with icon, lv and name) and Score; otherwise
        // Find returns null and the component lookup throws.
        Transform userHead = go.transform.Find("CommonUserHead").transform;
        FUITexture icon = userHead.Find("icon").GetComponent<FUITexture>();
        FUILabel lv = userHead.Find("lv").GetComponent<FUILabel>();
        FUILabel name = userHead.Find("name").GetComponent<FUILabel>();
        FUILabel score = go.transform.Find("Score").GetComponent<FUILabel>();

        GameUtils.SetIcon(data.userIcon, icon);
        lv.setText(data.userLv.ToString());
        name.setText(data.userName);
        // The score column shows the entry's hurt value.
        score.setText(data.hurt.ToString());

        // Registers the row at slot n so the scroll can hand it back to RankScrollUpdate for
        // reuse.
        UI_RankScroll.nodeList[n] = go;
    }

    /// <summary>
    /// 排行榜的列表滚动条更新
    /// </summary>
    /// <param name="args">参数</param>
    private void RankScrollUpdate(params object[] args)
    {
        // Refills a reused row for slot n with the same steps as RankScrollInit but creates and
        // registers nothing; any change to the row layout must be made in both.
        int n = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);

        RankData data = m_RankList[n];
        go.transform.Find("rank").GetComponent<FUILabel>().setText(data.rank.ToString());

        Transform medal = go.transform.Find("medal");
        if (data.rank > 3)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.rank)
            {
                case 1:
                    medal.GetComponent<UISprite>().spriteName = "medal_gold";
                    break;
                case 2:
                    medal.GetComponent<UISprite>().spriteName = "medal_silver";
                    break;
                case 3:
                    medal.GetComponent<UISprite>().spriteName = "medal_bronze";
                    break;
            }
        }

        Transform userHead = go.transform.Find("CommonUserHead").transform;
        FUITexture icon = userHead.Find("icon").GetComponent<FUITexture>();
        FUILabel lv = userHead.Find("lv").GetComponent<FUILabel>();
        FUILabel name = userHead.Find("name").GetComponent<FUILabel>();
        FUILabel score = go.transform.Find("Score").GetComponent<FUILabel>();

        GameUtils.SetIcon(data.userIcon, icon);
        lv.setText(data.userLv.ToString());
        name.setText(data.userName);
        score.setText(data.hurt.ToString());
    }

    /// <summary>
    /// 排行榜奖励的列表滚动条初始化
    /// </summary>
    /// <param name="args">参数</param>
    private void RankRewardScrollInit(params object[] args)
    {
        int n = (int)args[0];
        ArcheryRankRewardData data = m_RankRewardList[n];

        // Reward rows are ArcheryRankRewardItem widgets built from the UI_RankRewardItem template;
        // InitRewardItem receives this view as their parent.
        ArcheryRankRewardItem item = GetWidgets<ArcheryRankRewardItem>(
            UI_RankRewardItem, 
            UI_RankRewardScroll.transform);
        GameObject go = item.gameObject;
        go.SetActive(true);
        item.InitRewardItem(this, data);

        UI_RankRewardScroll.nodeList[n] = go;
    }

    /// <summary>
    /// 排行榜奖励的列表滚动条更新
    /// </summary>
    /// <param name="args">参数</param>
    private void RankRewardScrollUpdate(params object[] args)
    {
        int n = (int)args[0];
        GameObject go = (GameObject)args[1];
        go.SetActive(true);

        ArcheryRankRewardData data = m_RankRewardList[n];
        // A reused node without an ArcheryRankRewardItem is shown but keeps its old content.
        ArcheryRankRewardItem item = go.GetComponent<ArcheryRankRewardItem>();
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

    /// <summary>
    /// 点击排行榜Tab按钮
    /// </summary>
    /// <param name="gameObj">ui</param>
    private void OnClickRank(GameObject gameObj)
    {
        ChangeTabs(RewardTabs.Rank);
    }

    /// <summary>
    /// 点击奖励按钮
    /// </summary>
    /// <param name="gameObj">ui</param>
    private void OnClickRankReward(GameObject gameObj)
    {
        ChangeTabs(RewardTabs.RankReward);
    }

    /// <summary>
    /// 切换Tabs
    /// </summary>
    /// <param name="tabs"></param>
    private void ChangeTabs(RewardTabs tabs)
    {
        // Clicking the tab already shown returns at once, so nothing is reloaded.
        if (m_CurrentTabs == tabs)
        {
            return;
        }
        m_CurrentTabs = tabs;

        switch (tabs)
        {
            case RewardTabs.Rank:
                UI_RankContent.gameObject.SetActive(true);
                UI_RankRewardContent.gameObject.SetActive(false);
                // On the first switch the list is still empty, so this reloads with 0 items.
                // RefreshView below then clears the scroll and reloads it from the model.
                UI_RankScroll.reLoad(m_RankList.Count);

                UI_TitleName.setText(Lang.get("Limitorce_Rank_Tips2"));
                break;
            case RewardTabs.RankReward:
                UI_RankContent.gameObject.SetActive(false);
                UI_RankRewardContent.gameObject.SetActive(true);
                UI_RankRewardScroll.reLoad(m_RankRewardList.Count);

                UI_TitleName.setText(Lang.get("GuildFight_awardRankTittle"));
                break;
        }
        // RefreshView runs after m_CurrentTabs and the visible root are set, so the tab is
        // refreshed while it is shown.
        RefreshView(tabs);
    }

    #endregion

    #region 刷新界面

    /// <summary>
    /// 刷新界面
    /// </summary>
    /// <param name="tabs">Tab类型</param>
    public void RefreshView(RewardTabs tabs = RewardTabs.None)
    {
        // Public refresh entry. A given tab is reloaded whichever tab is visible; None does
        // nothing.
        switch (tabs)
        {
            case RewardTabs.None:
                break;
            case RewardTabs.Rank:
                RefreshRankTabs();
                break;
            case RewardTabs.RankReward:
                RefreshRankRewardTabs();
                break;
        }
    }

    /// <summary>
    /// 刷新排行榜Tab界面
    /// </summary>
    private void RefreshRankTabs()
    {
        // A rank of 0 or less counts as unranked: the number is hidden and the "noRank" text is
        // shown. A rank of 12, for example, shows "12" with the "rank_MyRank" text.
        if (model.m_RankLevel <= 0)
        {
            UI_RankLevel.gameObject.SetActive(false);
            UI_RankDesc.setText(Lang.get("noRank"));
        }
        else
        {
            UI_RankDesc.setText(Lang.get("rank_MyRank"));
            UI_RankLevel.gameObject.SetActive(true);
            UI_RankLevel.setText(model.m_RankLevel.ToString());
        }
        // The score label shows m_HighestScore whether or not the player is ranked.
        UI_Score.setText(model.m_HighestScore.ToString());

        // Clears the old rows, replaces the local copy with the model's list, then reloads with
        // the new count, in that order so the handlers index fresh data.
        if (UI_RankScroll.nodeList != null)
        {
            UI_RankScroll.cleanAll();
        }
        m_RankList.Clear();
        m_RankList.AddRange(model.m_RankList);
        UI_RankScroll.reLoad(m_RankList.Count);
    }

    /// <summary>
    /// 刷新排行榜奖励Tab界面
    /// </summary>
    private void RefreshRankRewardTabs()
    {
        // Same clear, copy and reload order as the leaderboard, using the model's reward tiers.
        if (UI_RankRewardScroll.nodeList != null)
        {
            UI_RankRewardScroll.cleanAll();
        }
        m_RankRewardList.Clear();
        m_RankRewardList.AddRange(model.m_RankRewardlist);
        UI_RankRewardScroll.reLoad(m_RankRewardList.Count);
    }

    #endregion
}
