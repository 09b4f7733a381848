/*
 * Builds a three-tab reward window from CrystalBattleModel and config tables: rank rewards
 * filtered to the player's honor level, hurt rewards by rank range, and season rewards, plus tip
 * lines and a computed payout date. Init loads every config row into three lists once, fills the
 * tip grids, wires the buttons and scroll events, then opens the rank tab. Each tab switch clears
 * all three scroll views and reloads only the visible one with its list's Count. The scroll Init
 * and UpdateItem handlers build or refresh rows by indexing the same list. OnDestroy removes those
 * handlers and clears the model's OpenChildView flag.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 财富争夺战-奖励界面
/// </summary>
public class CrystalRewardView : BaseViewWidgets
{
    /// <summary>
    /// Tab identities; None is only the starting value of m_CurrentTabs, so the first ChangeTabs
    /// call in Init is never skipped by its same-tab check.
    /// </summary>
    public enum RewardTabs
    {
        None,
        RankReward,
        HurtReward,
        SeasonReward
    }

    /// <summary>
    /// Parent under which a rank level explain view is created on each click of its button.
    /// </summary>
    [ViewComponentBind(AbsolutePath = "Widgets")]
    public Transform Widgets;
    #region Content
    [ViewComponentBind(AbsolutePath = "Content/Title/Label")]
    public FUILabel UI_TitleName;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent")]
    public Transform UI_RankReward;

    [ViewComponentBind(AbsolutePath = "Content/HurtRewardContent")]
    public Transform UI_HurtReward;

    [ViewComponentBind(AbsolutePath = "Content/SeasonRewardContent")]
    public Transform UI_SeasonReward;

    [ViewComponentBind(AbsolutePath = "Content/TempTips")]
    public Transform UI_TipsItem;

    [ViewComponentBind(AbsolutePath = "Content/CloseBtn")]
    public FUIButton UI_CloseBtn;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/RankReward")]
    public FUIButton UI_RankRewardBtn;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_RankRewardScroll;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/RankIcon")]
    public UISprite UI_RankIcon;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/RankLevelExplainBtn")]
    public FUIButton UI_RankLevelExplain;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/TempRankRewardItem")]
    public Transform UI_RankRewardItem;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/TipsContent")]
    public UIGrid UI_RankTipsContent;

    [ViewComponentBind(AbsolutePath = "Content/RankRewardContent/TitleDesc")]
    public FUILabel UI_TitleDesc;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/HurtReward")]
    public FUIButton UI_HurtRewardBtn;

    [ViewComponentBind(AbsolutePath = "Content/HurtRewardContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_HurtRewardScroll;

    [ViewComponentBind(AbsolutePath = "Content/HurtRewardContent/TempHurtRewardItem")]
    public Transform UI_HurtRewardItem;

    [ViewComponentBind(AbsolutePath = "Content/Tabs/SeasonReward")]
    public FUIButton UI_SeasonRewardBtn;

    [ViewComponentBind(AbsolutePath = "Content/SeasonRewardContent/ScrollRoot/ScrollView")]
    public FUIScrollView UI_SeasonRewardScroll;

    [ViewComponentBind(AbsolutePath = "Content/SeasonRewardContent/TempSeasonRewardItem")]
    public Transform UI_SeasonRewardItem;

    [ViewComponentBind(AbsolutePath = "Content/SeasonRewardContent/TipsContent")]
    public UIGrid UI_SeasonTipsContent;
    #endregion

    /// <summary>
    /// Tab currently shown; ChangeTabs compares against it to ignore clicks on the active tab.
    /// </summary>
    RewardTabs m_CurrentTabs = RewardTabs.None;
    /// <summary>
    /// Templates looked up by name from ViewInfo.TransfDic in Init; m_CommonItem is instantiated
    /// once per award in every row builder.
    /// </summary>
    Transform m_CommonItem;
    Transform m_LevelExplainView;

    /// <summary>
    /// Row lists built once by InitData. reLoad gets their Count and the scroll callbacks index
    /// them directly, so row order is the enumeration order of each config dictionary's Values and
    /// is not sorted.
    /// </summary>
    List<CrystalRankRewardInfo> m_RankRewardData;
    List<CrystalHurtRewardInfo> m_HurtRewardData;
    List<CrystalSeasonRewardInfo> m_SeasonRewardData;

    /// <summary>
    /// Order matters: InitData runs before ChangeTabs so the lists exist for reLoad, and the scroll
    /// events are added before ChangeTabs so the first reLoad already has its row handlers.
    /// </summary>
    public override void Init()
    {
        base.Init();
        m_CommonItem = ViewInfo.TransfDic["CommonItem"];
        m_LevelExplainView = ViewInfo.TransfDic["RankLevelExplainView"];
        InitData();
        RefreshView();
        // Buttons are wired after InitData and RefreshView, so a click can never reach a tab whose
        // list is not yet built.
        UI_CloseBtn.OnClickCallback = OnClickClose;
        UI_RankRewardBtn.OnClickCallback = OnClickRankReward;
        UI_HurtRewardBtn.OnClickCallback = OnClickHurtReward;
        UI_SeasonRewardBtn.OnClickCallback = OnClickSeasonReward;
        UI_RankLevelExplain.OnClickCallback = OnClickRankExplain;

        UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        UI_RankRewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);
        UI_HurtRewardScroll.AddEvent(eFUIScrollViewEvent.Init, HurtRewardScrollInit);
        UI_HurtRewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, HurtRewardScrollUpdate);
        UI_SeasonRewardScroll.AddEvent(eFUIScrollViewEvent.Init, SeasonRewardScrollInit);
        UI_SeasonRewardScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, SeasonRewardScrollUpdate);

        ChangeTabs(RewardTabs.RankReward);
    }

    /// <summary>
    /// Removes the same six handler pairs added in Init, so the scroll views stop calling into this
    /// view, and resets the model's OpenChildView flag.
    /// </summary>
    protected override void OnDestroy()
    {
        CrystalBattleModel.Inst.OpenChildView = false;

        UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, RankRewardScrollInit);
        UI_RankRewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, RankRewardScrollUpdate);
        UI_HurtRewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, HurtRewardScrollInit);
        UI_HurtRewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, HurtRewardScrollUpdate);
        UI_SeasonRewardScroll.RemoveEvent(eFUIScrollViewEvent.Init, SeasonRewardScrollInit);
        UI_SeasonRewardScroll.RemoveEvent(eFUIScrollViewEvent.UpdateItem, SeasonRewardScrollUpdate);
        base.OnDestroy();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        m_RankRewardData = new List<CrystalRankRewardInfo>();
        m_HurtRewardData = new List<CrystalHurtRewardInfo>();
        m_SeasonRewardData = new List<CrystalSeasonRewardInfo>();

        // The new dictionary is replaced at once by the getConfig result; only that result is
        // enumerated.
        Dictionary<string, ConfigData> configs = new Dictionary<string, ConfigData>();
        configs = Config.getConfig<CrystalRankRewardConfig>();
        foreach (ConfigData configData in configs.Values)
        {
            CrystalRankRewardConfig config = configData as CrystalRankRewardConfig;
            CrystalRankRewardInfo     data = null;
            // Keeps only rank rows whose rankLevel equals myArmyHonorLevel, and a level of 0 or
            // below falls back to the rows with rankLevel 1. Example: honor level 3 keeps
            // rankLevel 3 rows, level -1 keeps rankLevel 1 rows, and a level with no matching rows
            // leaves the list empty.
            int realLevel = CrystalBattleModel.Inst.myArmyHonorLevel;
            if (config.rankLevel == realLevel)
            {
                data = new CrystalRankRewardInfo(config.rankLevel, config.level, config.awards);
                m_RankRewardData.Add(data);
            }
            else if (realLevel <= 0 && config.rankLevel == 1)
            {
                data = new CrystalRankRewardInfo(config.rankLevel, config.level, config.awards);
                m_RankRewardData.Add(data);
            }
        }

        // Hurt and season rows are not filtered; every config row becomes one list entry.
        configs = Config.getConfig<CrystalHurtRankRewardConfig>();
        foreach (ConfigData configData in configs.Values)
        {
            CrystalHurtRankRewardConfig config = configData as CrystalHurtRankRewardConfig;
            CrystalHurtRewardInfo     data = new CrystalHurtRewardInfo(config.rankMin, config.rankMax, config.awards);
            m_HurtRewardData.Add(data);
        }

        configs = Config.getConfig<CrystalSeasonRewardConfig>();
        foreach (ConfigData configData in configs.Values)
        {
            CrystalSeasonRewardConfig config = configData as CrystalSeasonRewardConfig;
            CrystalSeasonRewardInfo     data = new CrystalSeasonRewardInfo(config.rankLevel, config.awards);
            m_SeasonRewardData.Add(data);
        }

        Dictionary<string, ConfigData> ruleConfigs = new Dictionary<string, ConfigData>();
        ruleConfigs = Config.getConfig<CrystalRewardRuleConfig>();
        // 荣誉战功的上榜规则的元素添加
        Utils.clearChild(UI_RankTipsContent.transform);
        // 发放时间的元素添加
        Utils.clearChild(UI_SeasonTipsContent.transform);
        // Both tip grids are cleared first so the tips added here do not stack on older children.
        // Index 1 rows go to the rank tips grid and index 3 rows to the season tips grid. Index 2
        // adds nothing here, its line is added after the date calculation below, and any other
        // index adds nothing.
        foreach (ConfigData configData in ruleConfigs.Values)
        {
            CrystalRewardRuleConfig config = configData as CrystalRewardRuleConfig;
            switch (config.index)
            {
                case 1:
                    {
                        // Each tip is a copy of the UI_TipsItem template, activated and given the
                        // row's desc on its Desc child label.
                        GameObject tipsItem = NGUITools.AddChild(UI_RankTipsContent.gameObject, UI_TipsItem.gameObject);
                        tipsItem.SetActive(true);
                        tipsItem.transform.Find("Desc").GetComponent<FUILabel>().setText(config.desc);
                    }
                    break;
                case 2:
                    // 隔天发放的描述是动态的
                    break;
                case 3:
                    {
                        GameObject tipsItem = NGUITools.AddChild(UI_SeasonTipsContent.gameObject, UI_TipsItem.gameObject);
                        tipsItem.SetActive(true);
                        tipsItem.transform.Find("Desc").GetComponent<FUILabel>().setText(config.desc);
                    }
                    break;
            }
        }

        // 计算发放时间
        long startingTime = CrystalBattleModel.Inst.StartingTime;
        // Accumulators for the payout time: each battle state's ContinueTime, their sum as one
        // full cycle, and where the model's Period falls within a block of period cycles.
        int period = 0;
        int nowPeriod = 0;
        long signUpTime = 0;
        long inMatchTime = 0;
        long overMatchTime = 0;
        long inWarTime = 0;
        long overWarTime = 0;
        long cycleTotalTime = 0;

        Dictionary<string, ConfigData> configList = Config.getConfig<CrystalEndTimeConfig>();
        foreach (ConfigData configData in configList.Values)
        {
            CrystalEndTimeConfig config = configData as CrystalEndTimeConfig;
            // period and nowPeriod are reassigned on every row, so the values computed on the last
            // row enumerated are the ones used; a Period of 0 would make the modulo throw.
            period = config.Period;
            // Maps Period into the range 1 to period: with period 4, Period 6 gives 2, and Period
            // 8 gives 0, which becomes 4.
            nowPeriod = CrystalBattleModel.Inst.Period % period;
            if (nowPeriod == 0)
            {
                nowPeriod = period;
            }

            // Each row supplies the duration for the single battle state it names; a state with no
            // row keeps a duration of 0.
            if (config.CurrentBattleState == (int)eCsBattleState.SignUp)
            {
                signUpTime = config.ContinueTime;
            }
            else if (config.CurrentBattleState == (int)eCsBattleState.InMatch)
            {
                inMatchTime = config.ContinueTime;
            }
            else if (config.CurrentBattleState == (int)eCsBattleState.OverMatch)
            {
                overMatchTime = config.ContinueTime;
            }
            else if (config.CurrentBattleState == (int)eCsBattleState.InWar)
            {
                inWarTime = config.ContinueTime;
            }
            else if (config.CurrentBattleState == (int)eCsBattleState.OverWar)
            {
                overWarTime = config.ContinueTime;
            }
        }
        // Length of one full pass through the five states, used to skip the cycles left in the
        // block.
        cycleTotalTime = signUpTime + inMatchTime + overMatchTime + inWarTime + overWarTime;

        // Adds the rest of the current cycle up to the end of InWar, then the whole cycles left in
        // the block, counting the current state's full duration from startingTime. Example with
        // durations 100, 200, 50, 300, 350 (cycle 1000), period 4 and nowPeriod 2: in InMatch it
        // adds 200 + 50 + 300 + 2 * 1000 = 2550. Any state not listed leaves startingTime
        // unchanged.
        if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.SignUp)
        {
            startingTime += signUpTime + inMatchTime + overMatchTime + inWarTime + (period - nowPeriod) * cycleTotalTime;
        }
        else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.InMatch)
        {
            startingTime += inMatchTime + overMatchTime + inWarTime + (period - nowPeriod) * cycleTotalTime;
        }
        else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.OverMatch)
        {
            startingTime += overMatchTime + inWarTime + (period - nowPeriod) * cycleTotalTime;
        }
        else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.InWar)
        {
            // With the same example numbers InWar adds 300 + 2 * 1000 = 2300.
            startingTime += inWarTime + (period - nowPeriod) * cycleTotalTime;
        }
        else if (CrystalBattleModel.Inst.CurrentBattleState == eCsBattleState.OverWar)
        {
            // In OverWar only whole cycles are added: when nowPeriod equals period a full block of
            // period cycles is added, otherwise period - nowPeriod cycles. Example with cycle 1000
            // and period 4: nowPeriod 4 adds 4000, nowPeriod 1 adds 3000.
            if (period == nowPeriod)
            {
                startingTime += period * cycleTotalTime;
            }
            else
            {
                startingTime += (period - nowPeriod) * cycleTotalTime;
            }
        }
        // 刚好是0点的时候，发放时间会出现跨天，因此往前退一秒
        if (startingTime % (24 * 3600) == 0)
        {
            // A time exactly divisible by 86400 seconds moves back one second, so 172800 becomes
            // 172799 and the converted date is one day earlier.
            startingTime--;
        }
        System.DateTime startingWeekDateTime = Utils.UnixTimeToDateTime(startingTime);
        // The payout line is appended to the season tips grid after the index 3 tips.
        GameObject eachItem = NGUITools.AddChild(UI_SeasonTipsContent.gameObject, UI_TipsItem.gameObject);
        eachItem.SetActive(true);
        // The Lang format receives four values in this order: period, year, month, day.
        eachItem.transform.Find("Desc").GetComponent<FUILabel>().setText(Lang.get("Crystal_Battle_Rank_Tips9", period, startingWeekDateTime.Year, startingWeekDateTime.Month, startingWeekDateTime.Day));
    }

    /// <summary>
    /// 荣誉战功排行榜的每项数据初始化
    /// </summary>
    /// <param name="args">0：index下标</param>
    private void RankRewardScrollInit(params object[] args)
    {
        // Creates a fresh row from the rank row template under the scroll's transform and, at the
        // end, registers it in the scroll's nodeList at the same index.
        int index = (int)args[0];
        GameObject item = GameUtils.AddChild(UI_RankRewardItem.gameObject, UI_RankRewardScroll.transform);
        item.SetActive(true);

        CrystalRankRewardInfo data = m_RankRewardData[index];

        item.transform.Find("rank").GetComponent<FUILabel>().setText(data.level.ToString());
        Transform medal = item.transform.Find("medal");
        // Levels 1 to 3 show a gold, silver or bronze medal, and levels above 3 hide it. A level
        // of 0 or below shows the medal with whatever sprite the template already has, since no
        // case matches.
        if (data.level > 3)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.level)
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

        // The award grid is emptied first, then one CommonItem is created per award. The grid is
        // then repositioned and its enclosing UIScrollView reset so the awards start from the
        // beginning.
        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        // Award items are made clickable and flagged for use inside a scroll.
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < data.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, data.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
        UI_RankRewardScroll.nodeList[index] = item;
    }

    /// <summary>
    /// 荣誉战功排行榜的每项数据更新
    /// </summary>
    /// <param name="args">0：index下标; 1：item数据</param>
    private void RankRewardScrollUpdate(params object[] args)
    {
        // Refreshes a row the scroll view already holds (args[1]) for a new index instead of
        // creating one. It repeats the Init builder's logic without touching nodeList, so a change
        // to one of the two must also be made in the other.
        int index = (int)args[0];
        var item = (GameObject)args[1];
        item.SetActive(true);

        CrystalRankRewardInfo data = m_RankRewardData[index];
        item.transform.Find("rank").GetComponent<FUILabel>().setText(data.level.ToString());
        Transform medal = item.transform.Find("medal");
        if (data.level > 3)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.level)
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

        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        // Clearing first removes the award items left from the data this row showed before.
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < data.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, data.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    /// <summary>
    /// 突击战功排行榜的每项数据初始化
    /// </summary>
    /// <param name="args">0：index下标</param>
    private void HurtRewardScrollInit(params object[] args)
    {
        // Builds a new hurt row. Ranges starting above 3 hide the medal, and the rank label shows
        // min and max through Lang text at x = -365. Ranges starting at 1 to 3 show minLevel with
        // its medal, with the label at x = -235.
        int index = (int)args[0];
        GameObject item = GameUtils.AddChild(UI_HurtRewardItem.gameObject, UI_HurtRewardScroll.transform);
        item.SetActive(true);

        CrystalHurtRewardInfo data = m_HurtRewardData[index];
        Transform medal = item.transform.Find("medal");
        FUILabel rank = item.transform.Find("rank").GetComponent<FUILabel>();
        if (data.minLevel > 3)
        {
            medal.gameObject.SetActive(false);
            rank.text = Lang.get("Crystal_Battle_HurtRank", data.minLevel, data.maxLevel);
            rank.transform.localPosition = new Vector3(-365, -3, 0);
        }
        else
        {
            rank.setText(data.minLevel.ToString());
            rank.transform.localPosition = new Vector3(-235, -3, 0);
            medal.gameObject.SetActive(true);
            switch (data.minLevel)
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

        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < data.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, data.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
        UI_HurtRewardScroll.nodeList[index] = item;
    }

    /// <summary>
    /// 突击战功排行榜的每项数据更新
    /// </summary>
    /// <param name="args">0：index下标; 1：item数据</param>
    private void HurtRewardScrollUpdate(params object[] args)
    {
        // Refreshes a reused hurt row. Here ranges starting above 3 clear the rank label and show
        // min and max in the separate LimitLevel child. Lower ranges hide LimitLevel and set the
        // label position again, because a reused row may still have the other layout.
        int index = (int)args[0];
        var item = (GameObject)args[1];
        item.SetActive(true);

        CrystalHurtRewardInfo hurtData = m_HurtRewardData[index];
        int minLevel = m_HurtRewardData[index].minLevel;
        int maxLevel = m_HurtRewardData[index].maxLevel;

        Transform medal = item.transform.Find("medal");
        Transform limitLevel = item.transform.Find("LimitLevel");
        FUILabel rank = item.transform.Find("rank").GetComponent<FUILabel>();
        // Example: minLevel 11 and maxLevel 20 show 11 and 20 in LimitLevel with no medal, while
        // minLevel 2 shows "2" with the silver medal.
        if (minLevel > 3)
        {
            medal.gameObject.SetActive(false);
            rank.setText("");
            limitLevel.gameObject.SetActive(true);
            FUILabel min = find<FUILabel>(limitLevel, "MinLevel");
            FUILabel max = find<FUILabel>(limitLevel, "MaxLevel");
            min.setText(minLevel.ToString());
            max.setText(maxLevel.ToString());
        }
        else
        {
            limitLevel.gameObject.SetActive(false);
            rank.setText(minLevel.ToString());
            rank.transform.localPosition = new Vector3(-235, -3, 0);
            medal.gameObject.SetActive(true);
            switch (minLevel)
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

        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < hurtData.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, hurtData.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();

    }

    /// <summary>
    /// 赛季奖励的每项数据初始化
    /// </summary>
    /// <param name="args">0：index下标</param>
    private void SeasonRewardScrollInit(params object[] args)
    {
        // Builds a new season row. The sprite sits on the child named rank: levels 1 to 5 each get
        // their own sprite, 0 or below fall to the default junior sprite, and above 5 it is
        // hidden.
        int index = (int)args[0];
        GameObject item = GameUtils.AddChild(UI_SeasonRewardItem.gameObject, UI_SeasonRewardScroll.transform);
        item.SetActive(true);

        CrystalSeasonRewardInfo data = m_SeasonRewardData[index];
        Transform medal = item.transform.Find("rank");
        if (data.rankLevel > 5)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.rankLevel)
            {
                case 1:
                    medal.GetComponent<UISprite>().spriteName = "junior";
                    break;
                case 2:
                    medal.GetComponent<UISprite>().spriteName = "middle";
                    break;
                case 3:
                    medal.GetComponent<UISprite>().spriteName = "advanced";
                    break;
                case 4:
                    medal.GetComponent<UISprite>().spriteName = "elite";
                    break;
                case 5:
                    medal.GetComponent<UISprite>().spriteName = "master";
                    break;
                default:
                    medal.GetComponent<UISprite>().spriteName = "junior";
                    break;
            }
        }

        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < data.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, data.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
        // Registers the new row in nodeList at its index, as the other Init builders do.
        UI_SeasonRewardScroll.nodeList[index] = item;
    }

    /// <summary>
    /// 赛季奖励的每项数据更新
    /// </summary>
    /// <param name="args">0：index下标; 1：item数据</param>
    private void SeasonRewardScrollUpdate(params object[] args)
    {
        // Refreshes a reused season row with the same sprite mapping as SeasonRewardScrollInit,
        // without registering it in nodeList.
        int index = (int)args[0];
        var item = (GameObject)args[1];
        item.SetActive(true);

        CrystalSeasonRewardInfo data = m_SeasonRewardData[index];
        Transform medal = item.transform.Find("rank");
        if (data.rankLevel > 5)
        {
            medal.gameObject.SetActive(false);
        }
        else
        {
            medal.gameObject.SetActive(true);
            switch (data.rankLevel)
            {
                case 1:
                    medal.GetComponent<UISprite>().spriteName = "junior";
                    break;
                case 2:
                    medal.GetComponent<UISprite>().spriteName = "middle";
                    break;
                case 3:
                    medal.GetComponent<UISprite>().spriteName = "advanced";
                    break;
                case 4:
                    medal.GetComponent<UISprite>().spriteName = "elite";
                    break;
                case 5:
                    medal.GetComponent<UISprite>().spriteName = "master";
                    break;
                default:
                    medal.GetComponent<UISprite>().spriteName = "junior";
                    break;
            }
        }

        UIGrid grid = item.transform.Find("ScrollRect/Offset").GetComponent<UIGrid>();
        // Emptied first so a reused row drops the award items of the data it showed before.
        Utils.clearChild(grid.transform);
        CommonItem commonItem;
        GeneralCommonInfo commonInfo = new GeneralCommonInfo();
        commonInfo.C_IsClick = true;
        commonInfo.C_Scroll = true;
        for (int j = 0; j < data.awardList.Count; j++)
        {
            commonItem = GetWidgets<CommonItem>(m_CommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, data.awardList[j], commonInfo);
        }
        grid.Reposition();
        grid.GetComponentInParent<UIScrollView>().ResetPosition();
    }

    void OnClickClose(GameObject gameObj)
    {
        Close();
    }

    void OnClickRankReward(GameObject gameObj)
    {
        ChangeTabs(RewardTabs.RankReward);
    }

    void OnClickHurtReward(GameObject gameObj)
    {
        ChangeTabs(RewardTabs.HurtReward);
    }

    void OnClickSeasonReward(GameObject gameObj)
    {
        ChangeTabs(RewardTabs.SeasonReward);
    }

    /// <summary>
    /// Creates a CrystalRankLevelExplainView from its template under Widgets on each click.
    /// </summary>
    void OnClickRankExplain(GameObject gameObj)
    {
        GetWidgets<CrystalRankLevelExplainView>(m_LevelExplainView, Widgets);
    }

    /// <summary>
    /// 切换Tabs，并处理更新按钮状态
    /// </summary>
    /// <param name="tabs">tabs类型</param>
    void ChangeTabs(RewardTabs tabs)
    {
        // Reselecting the shown tab returns early, so the current scroll content is kept.
        if (m_CurrentTabs == tabs)
            return;
        m_CurrentTabs = tabs;
        // Scroll每次切换时会有残留，因此每次切换都调用Clear清除加载元素
        UI_RankRewardScroll.cleanAll();
        UI_HurtRewardScroll.cleanAll();
        UI_SeasonRewardScroll.cleanAll();
        // Only the chosen content root is activated, and only its scroll is reloaded with its
        // list's Count, using the handlers registered in Init to fill the rows. The None case
        // changes nothing beyond the three clears above.
        switch (tabs)
        {
            case RewardTabs.RankReward:
                UI_RankReward.gameObject.SetActive(true);
                UI_HurtReward.gameObject.SetActive(false);
                UI_SeasonReward.gameObject.SetActive(false);
                UI_RankRewardScroll.reLoad(m_RankRewardData.Count);
                // Each tab also sets the shared title label to its own Lang key.
                UI_TitleName.setText(Lang.get("GuildFight_awardRankTittle"));
                break;
            case RewardTabs.HurtReward:
                UI_RankReward.gameObject.SetActive(false);
                UI_HurtReward.gameObject.SetActive(true);
                UI_SeasonReward.gameObject.SetActive(false);
                UI_HurtRewardScroll.reLoad(m_HurtRewardData.Count);
                UI_TitleName.setText(Lang.get("GuildFight_awardHurtTittle"));
                break;
            case RewardTabs.SeasonReward:
                UI_RankReward.gameObject.SetActive(false);
                UI_HurtReward.gameObject.SetActive(false);
                UI_SeasonReward.gameObject.SetActive(true);
                UI_SeasonRewardScroll.reLoad(m_SeasonRewardData.Count);
                UI_TitleName.setText(Lang.get("PTPVP_Hint_01"));
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the player's honor level as an icon: levels 1 to 5 each have a sprite, and any other
    /// value uses the junior one. It then fills the title description with the honor name the model
    /// returns for that level.
    /// </summary>
    private void RefreshView()
    {
        switch (CrystalBattleModel.Inst.myArmyHonorLevel)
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

        CrystalBattleModel crystalBattleModel = CrystalBattleModel.Inst;
        UI_TitleDesc.setText(Lang.get("Crystal_Battle_InnerTitleDesc",
            crystalBattleModel.GetCurrentHonorName(crystalBattleModel.myArmyHonorLevel)));
    }

}
