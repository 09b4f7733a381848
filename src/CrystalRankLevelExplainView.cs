/*
 * A rank-reward explanation panel that shows one rank level at a time, starting at the player's
 * own honor level and stepping left or right through the levels found in the reward config.
 * ChangeLevel is the central step: it rebuilds the shared reward list for the chosen level, adds
 * the matching tip rows, reloads the scroll view and then calls RefreshView to update the icon and
 * the labels. The scroll view builds each row through the Init event and rebinds reused rows
 * through the UpdateItem event, and both handlers read the same list by row index.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Lorbebex;

public class CrystalRankLevelExplainView : BaseViewWidgets
{
    [ViewComponentBind(AbsolutePath="Content/CloseBtn")]
    public FUIButton UI_CloseBtn;
    [ViewComponentBind(AbsolutePath = "Content/ScrollRoot/ScrollView")]
    public FUIScrollView UI_RankRewardScroll;
	[ViewComponentBind(AbsolutePath="Content/RankIcon")]
    public UISprite UI_RankIcon;
    [ViewComponentBind(AbsolutePath="Content/LeftBtn")]
    public FUIButton UI_LeftBtn;
    [ViewComponentBind(AbsolutePath="Content/RightBtn")]
    public FUIButton UI_RightBtn;

    /// <summary>
    /// Hidden template row that is cloned for each reward row in the scroll view.
    /// </summary>
    [ViewComponentBind(AbsolutePath="Content/TempRankRewardItem")]
    public Transform UI_RankRewardItem;

    [ViewComponentBind(AbsolutePath = "Content/TipsContent")]
    public UIGrid UI_RankTipsContent;

    [ViewComponentBind(AbsolutePath = "Content/TitleDesc")]
    public FUILabel UI_TitleDesc;
    
    [ViewComponentBind(AbsolutePath = "Content/NeedRankValue")]
    public FUILabel UI_NeedRankValue;

    [ViewComponentBind(AbsolutePath = "Content/MyRankValue")]
    public FUILabel UI_MyRankValue;

    /// <summary>
    /// Hidden template that is cloned once for each matching tip line under UI_RankTipsContent.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Content/TempTips")]
    public UnityEngine.Transform UI_TipsItem;

    //私有变量
    private Transform m_CommonItem;
    /// <summary>
    /// Rows for the level being shown, rebuilt by ChangeLevel. The scroll handlers index it with
    /// the row number they receive.
    /// </summary>
    private List<CrystalRankRewardInfo> m_CurrentRewardInfoList;
    /// <summary>
    /// Rank level being shown. It starts at the player's honor level, and the arrow buttons keep it
    /// within 1..m_MaxIndex.
    /// </summary>
    private int m_CurrentIndex = 0; 
    /// <summary>
    /// Highest rankLevel seen in the reward config. It is only raised, and only inside ChangeLevel,
    /// so it becomes valid after the first ChangeLevel call in Init.
    /// </summary>
    private int m_MaxIndex = 0;
    #region 初始化
    public override void Init()
    {
        base.Init();      
        m_CurrentRewardInfoList = new List<CrystalRankRewardInfo>();
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        // The panel opens on the player's own honor level. That value is not clamped here, so a
        // level with no config rows gives an empty list.
        m_CurrentIndex = CrystalBattleModel.Inst.myArmyHonorLevel;
        // This runs before the buttons are bound, so m_MaxIndex is already filled in when the
        // arrows can first be used.
        ChangeLevel(m_CurrentIndex);
        UI_CloseBtn.OnClickCallback = OnClickClose;
        UI_LeftBtn.OnClickCallback = OnClickLeftBtn;
        UI_RightBtn.OnClickCallback = OnClickRightBtn;

        // These handlers are removed in OnDestroy, so each AddEvent here needs a matching
        // RemoveEvent there.
        this.UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        this.UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);
    }


    protected override void OnDestroy()
    {
        this.UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        this.UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);
        base.OnDestroy();
    }

    //每行物品的事件绑定
    private void RankRewardScrollInit(params object[] args)
    {
        // args[0] is the row index into m_CurrentRewardInfoList.
        int nodeNum = (int)args[0];
        GameObject curGO = GameUtils.AddChild(this.UI_RankRewardItem.gameObject, this.UI_RankRewardScroll.transform);
        curGO.SetActive(true);
        CrystalRankRewardInfo info = m_CurrentRewardInfoList[nodeNum];
        curGO.transform.Find("rank").GetComponent<FUILabel>().setText(info.level.ToString());
        Transform medalSprite = curGO.transform.Find("medal");
        // Only levels 1 to 3 get a medal (gold, silver, bronze). Any higher level hides the medal
        // sprite.
        if (info.level > 3)
        {
            medalSprite.gameObject.SetActive(false);
        }
        else
        {
            medalSprite.gameObject.SetActive(true);
            switch (info.level)
            {
                case 1:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_gold";
                    break;
                case 2:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_silver";
                    break;
                case 3:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_bronze";
                    break;
            }
        }
        UIGrid itemGrid = curGO.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        // The grid is cleared before the award cells are added, so a reused row never keeps cells
        // from its old data.
        Utils.clearChild(itemGrid.transform);
        CommonItem commonItem;
        GeneralCommonInfo c_info = new GeneralCommonInfo();
        c_info.C_IsClick = true;
        c_info.C_Scroll = true;
        // One CommonItem per award. Each one is clickable and set to work inside a scroll area
        // through c_info.
        for (int i = 0; i < info.awardList.Count; i++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, itemGrid.transform);
            ItemUtils.LoadAwardItem(commonItem, info.awardList[i],c_info);
        }
        itemGrid.Reposition();
        // Resets the row's own inner scroll view so that new contents start at the origin.
        itemGrid.GetComponentInParent<UIScrollView>().ResetPosition();
        // Registers the new row with the scroll view so it can be handed back later through the
        // UpdateItem event.
        UI_RankRewardScroll.nodeList[nodeNum] = curGO;
    }

    private void RankRewardScrollUpdate(params object[] args)
    {
        int nodeNum = (int)args[0];
        // args[1] is an existing row object that the scroll view passes back to be filled with the
        // data for row nodeNum. The steps below repeat the build in RankRewardScrollInit but do
        // not register the row again.
        GameObject go = (GameObject)args[1];        
        go.SetActive(true);
        CrystalRankRewardInfo info = m_CurrentRewardInfoList[nodeNum];
        go.transform.Find("rank").GetComponent<FUILabel>().setText(info.level.ToString());
        Transform medalSprite = go.transform.Find("medal");
        if (info.level > 3)
        {
            medalSprite.gameObject.SetActive(false);
        }
        else
        {
            medalSprite.gameObject.SetActive(true);
            switch (info.level)
            {
                case 1:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_gold";
                    break;
                case 2:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_silver";
                    break;
                case 3:
                    medalSprite.GetComponent<UISprite>().spriteName = "medal_bronze";
                    break;
            }
        }
        UIGrid itemGrid = go.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        Utils.clearChild(itemGrid.transform);
        CommonItem commonItem;
        GeneralCommonInfo c_info = new GeneralCommonInfo();
        c_info.C_IsClick = true;
        c_info.C_Scroll = true;
        for (int i = 0; i < info.awardList.Count; i++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, itemGrid.transform);
            ItemUtils.LoadAwardItem(commonItem, info.awardList[i],c_info);
        }
        itemGrid.Reposition();
        itemGrid.GetComponentInParent<UIScrollView>().ResetPosition();
    }
    #endregion


    #region 页面事件响应
    private void OnClickClose(GameObject gameObj)
    {
        Close();
    }

    private void OnClickLeftBtn(GameObject gameObj)
    {
        // Level 1 is the lowest. Clicking at level 1 does nothing.
        if (m_CurrentIndex <= 1)
        {
            return;
        }
        m_CurrentIndex--;
        ChangeLevel(m_CurrentIndex);
    }

    private void OnClickRightBtn(GameObject gameObj)
    {
        // Clicking at m_MaxIndex does nothing. For example, if the highest rankLevel in the config
        // is 5 and level 5 is showing, the click is ignored.
        if (m_CurrentIndex >= m_MaxIndex)
        {
            return;
        }
        m_CurrentIndex++;
        ChangeLevel(m_CurrentIndex);
    }
    #endregion

    #region 公共方法
    private void RefreshView()
    {
        // Levels 1 to 5 each have their own icon. Any other value falls back to the level-1 icon.
        switch (m_CurrentIndex)
        {
            case 1:
                UI_RankIcon.spriteName = "junior";
                break;
            case 2:
                UI_RankIcon.spriteName = "middle";
                break;
            case 3:
                UI_RankIcon.spriteName = "advanced";
                break;
            case 4:
                UI_RankIcon.spriteName = "elite";
                break;
            case 5:
                UI_RankIcon.spriteName = "master";
                break;
            default:
                UI_RankIcon.spriteName = "junior";
                break;
        }
        CrystalBattleModel model = CrystalBattleModel.Inst;
        string currentHonorName = model.GetCurrentHonorName(m_CurrentIndex);
        UI_TitleDesc.setText(Lang.get("Crystal_Battle_InnerTitleDesc", currentHonorName));
        UI_NeedRankValue.setText(Lang.get("Crystal_Battle_RankLevelExplain_RankValueDesc", currentHonorName, model.GetCurrentHonorScore(m_CurrentIndex)));
        // Always shows the player's own score, whichever level is being viewed.
        UI_MyRankValue.setText(Lang.get("Crystal_Battle_RankLevelExplain_RankLevelDesc", model.myArmyHonorScore));
    }

    private void ChangeLevel(int index)
    {
        Dictionary<string, ConfigData> rankRewardConfig = new Dictionary<string, ConfigData>();
        // The reward config is read again on every level change rather than cached.
        rankRewardConfig = Config.getConfig<CrystalRankRewardConfig>();
        m_CurrentRewardInfoList.Clear();
        // Keeps only the entries whose rankLevel equals the requested level, in the config's
        // enumeration order. The same pass raises m_MaxIndex across all entries, whether or not
        // they match.
        foreach (ConfigData data in rankRewardConfig.Values)
        {
            CrystalRankRewardConfig rankReward = data as CrystalRankRewardConfig;
            CrystalRankRewardInfo rewardInfo = null; 
            if (rankReward.rankLevel == index)
            {
                rewardInfo = new CrystalRankRewardInfo(rankReward.rankLevel,rankReward.level, rankReward.awards);
                m_CurrentRewardInfoList.Add(rewardInfo);
            }
            if (m_MaxIndex < rankReward.rankLevel)
            {
                m_MaxIndex = rankReward.rankLevel;
            }
        }
        Dictionary<string, ConfigData> rewardRuleConfig = new Dictionary<string, ConfigData>();
        rewardRuleConfig = Config.getConfig<CrystalRewardRuleConfig>();
        // Old tip rows are cleared first so that tips from the previous level do not pile up.
        Utils.clearChild(UI_RankTipsContent.transform);
        foreach (ConfigData data in rewardRuleConfig.Values)
        {
            CrystalRewardRuleConfig rewardRule = data as CrystalRewardRuleConfig;
            int index2 = rewardRule.index;
            switch (index2)
            {
                case 4:
                    // Only rule entries of type 4 are shown as tips, and only the one whose id is
                    // the current level plus 5. For example, level 2 shows the rule with id 7.
                    // This reads m_CurrentIndex rather than the index parameter; every caller
                    // passes m_CurrentIndex, so the two are equal.
                    if (m_CurrentIndex+5 == rewardRule.id.ToInt())
                    {
                        GameObject tipsObj =NGUITools.AddChild(UI_RankTipsContent.gameObject, UI_TipsItem.gameObject);
                        tipsObj.gameObject.SetActive(true);
                        tipsObj.transform.Find("Desc").GetComponent<FUILabel>().setText(rewardRule.desc);
                    }
                    break;
                default:
                    break;
            }
        }

        // Existing rows are cleared before the reload, and the clear is skipped when no rows have
        // been built yet.
        if (UI_RankRewardScroll.nodeList != null && UI_RankRewardScroll.nodeList.Count > 0)
        {
            UI_RankRewardScroll.cleanAll();
        }
        // Reloads one row per reward entry for the new level. The rows are filled through the
        // registered Init and UpdateItem handlers.
        UI_RankRewardScroll.reLoad(m_CurrentRewardInfoList.Count);
        RefreshView();
    }
    #endregion
}
