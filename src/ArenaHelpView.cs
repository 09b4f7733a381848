/*
 * A tabbed popup that shows arena rules, weekly-rank awards and daily-rank awards in three panels.
 * Awake finds every child node by a fixed path. Start wires the buttons, takes the CommonItem
 * template from RootView.ViewInfo and opens the rule tab. Each tab handler passes through
 * SetBtnState, which stops repeat clicks on the active tab, then swaps the visible panel through
 * mLastContent, sets the title texts and fills the panel. Each fill method builds its rows from a
 * config table only when its container has no children yet, so switching back to a tab reuses the
 * rows it built before. The award and rank panels both clone mRankItem and pass each row's reward
 * array to InitCommonItem.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 竞技场规则View
/// </summary>
public class ArenaHelpView : BaseViewWidgets {
    /// <summary>
    /// 窗体transform
    /// </summary>
    private Transform mTransform;

    /// <summary>
    /// 关闭按钮
    /// </summary>
    private FUIButton mCloseBtn;

    /// <summary>
    /// 标题的描述
    /// </summary>
    private FUILabel mTittleDesc;

    /// <summary>
    /// 规则标签
    /// </summary>
    private FUIButton mBtnRule;

    /// <summary>
    /// 奖励标签
    /// </summary>
    private FUIButton mBtnAward;

    /// <summary>
    /// 排行榜标签
    /// </summary>
    private FUIButton mBtnRank;

    /// <summary>
    /// 标题配置
    /// </summary>
    private FUILabel mTittle;

    /// <summary>
    /// 规则的根节点
    /// </summary>
    private GameObject mRuleContent;

    /// <summary>
    /// 奖励的根节点
    /// </summary>
    private GameObject mAwardContent;

    /// <summary>
    /// 排行榜的根节点
    /// </summary>
    private GameObject mRankContent;

    /// <summary>
    /// 规则table表
    /// </summary>
    private UITable mRuleTable;

    /// <summary>
    /// 排行榜grid表
    /// </summary>
    private UIGrid mRankGrid;

    /// <summary>
    /// 奖励grid表
    /// </summary>
    private UIGrid mAwardGrid;

    /// <summary>
    /// 规则模板
    /// </summary>
    private GameObject mRuleItem;

    /// <summary>
    /// 排行榜模块
    /// </summary>
    private GameObject mRankItem;

    /// <summary>
    /// 背景
    /// </summary>
    private GameObject mBg;

    /// <summary>
    /// 选中的按钮
    /// </summary>
    private GameObject mSelectBtn;

    /// <summary>
    /// 上次显示的界面
    /// </summary>
    private GameObject mLastContent;

    /// <summary>
    /// 常规物品模板
    /// </summary>
    private Transform mCommonItem;

    /// <summary>
    /// Every path here must match the prefab hierarchy: Transform.Find returns null for a missing
    /// path, and the chained GetComponent or gameObject then throws.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mTransform = transform;
        mCloseBtn = mTransform.Find("Content/closeBtn").GetComponent<FUIButton>();
        mTittleDesc = mTransform.Find("Content/desc").GetComponent<FUILabel>();
        mBtnRule = mTransform.Find("Content/tabs/btn_rule").GetComponent<FUIButton>();
        mBtnAward = mTransform.Find("Content/tabs/btn_award").GetComponent<FUIButton>();
        mBtnRank = mTransform.Find("Content/tabs/btn_rank").GetComponent<FUIButton>();
        mTittle = mTransform.Find("Content/tittle/tittle").GetComponent<FUILabel>();
        mRuleContent = mTransform.Find("Content/panelContent/ruleContent").gameObject;
        mRankContent = mTransform.Find("Content/panelContent/rankContent").gameObject;
        mAwardContent = mTransform.Find("Content/panelContent/awardContent").gameObject;
        mRuleTable = mTransform.Find("Content/panelContent/ruleContent/table").GetComponent<UITable>();
        mRankGrid = mTransform.Find("Content/panelContent/rankContent/grid").GetComponent<UIGrid>();
        mAwardGrid = mTransform.Find("Content/panelContent/awardContent/grid").GetComponent<UIGrid>();
        mRuleItem = mTransform.Find("Content/prefabContent/ruleItem").gameObject;
        mRankItem = mTransform.Find("Content/prefabContent/rankItem").gameObject;
        mBg = mTransform.Find("Content/bg/back").gameObject;
        // Only the rule and rank panels are deactivated here. The award panel is not touched in
        // Awake.
        mRuleContent.SetActive(false);
        mRankContent.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        // 添加事件
        mBtnRule.OnClickCallback = OnBtnRuleClick;
        mBtnAward.OnClickCallback = OnBtnAwardClick;
        mBtnRank.OnClickCallback = OnBtnRankClick;
        mCloseBtn.OnClickCallback = (go) =>
        {
            Close();
        };
        // This must be set before any award or rank tab opens, because InitCommonItem clones it
        // for every reward icon.
        mCommonItem = RootView.ViewInfo.DicGet("CommonItem");
        // The rule tab opens first. mSelectBtn is still null here, so SetBtnState returns true and
        // has no previous tab to reset.
        OnBtnRuleClick(mBtnRule.gameObject);
    }

    /// <summary>
    /// 打开规则界面
    /// </summary>
    /// <param name="go"></param>
    private void OnBtnRuleClick(GameObject go)
    {
        // 设置当前按钮状态
        if (!SetBtnState(go))
            return;
        // The rule tab clears the subtitle and hides mBg. The award and rank tabs set a subtitle
        // and show mBg.
        mTittle.text = Lang.get("Army_boss_ruleTitle");
        mTittleDesc.text = "";
        // Only the previously shown panel is hidden. On the first call mLastContent is null, so
        // nothing is hidden.
        if (mLastContent != null)
            mLastContent.SetActive(false);
        mRuleContent.SetActive(true);
        mBg.SetActive(false);
        // The next tab switch uses this to know which panel to hide.
        mLastContent = mRuleContent;
        ShowRuleContent();
    }

    /// <summary>
    /// 打开奖励界面
    /// </summary>
    /// <param name="go"></param>
    private void OnBtnAwardClick(GameObject go)
    {
        // 设置当前按钮状态
        if (!SetBtnState(go))
            return;

        if (mLastContent != null)
            mLastContent.SetActive(false);
        mAwardContent.SetActive(true);
        // The background is shown for the award and rank lists but hidden for the rule list.
        mBg.SetActive(true);
        mLastContent = mAwardContent;
        // The award tab uses the weekly-rank config (ShowAwardContent), even though the title and
        // subtitle come from language keys.
        mTittle.text = Lang.get("ScriptLang_128");
        mTittleDesc.text = Lang.get("ScriptLang_129");
        ShowAwardContent();
    }

    /// <summary>
    /// 打开排行界面
    /// </summary>
    /// <param name="go"></param>
    private void OnBtnRankClick(GameObject go)
    {
        // 设置当前按钮状态
        if (!SetBtnState(go))
            return;
        mTittle.text = Lang.get("ScriptLang_130");
        mTittleDesc.text = Lang.get("ScriptLang_131");
        if (mLastContent != null)
            mLastContent.SetActive(false);
        mBg.SetActive(true);
        // The rank tab lists the daily-rank config, while the award tab lists the weekly one.
        mRankContent.SetActive(true);
        mLastContent = mRankContent;
        //当前奖励
        ShowDailyRankContent();
    }

    /// <summary>
    /// 设置按键的状态 返回true表示需要状态切换 反之不需要切换
    /// </summary>
    /// <returns></returns>
    private bool SetBtnState(GameObject go)
    {
        // Returns false when the clicked tab is already selected, so the caller skips the title
        // update, panel swap and fill.
        if (mSelectBtn != null && mSelectBtn == go)
            return false;
        // The new tab turns red and gets depth 5, so it draws over unselected tabs at depth 1.
        // FUIButton.normalSprite is changed as well as the sprite itself, and the "select" child
        // replaces the "normal" child.
        UISprite sprite_one = go.GetComponent<UISprite>();
        sprite_one.spriteName = "tab_red";
        sprite_one.depth = 5;
        go.GetComponent<FUIButton>().normalSprite = "tab_red";
        go.transform.Find("normal").gameObject.SetActive(false);
        go.transform.Find("select").gameObject.SetActive(true);
        // The previously selected tab is reverted to blue at depth 1, with its "normal" child
        // shown again.
        if (mSelectBtn != null)
        {
            UISprite sprite_two = mSelectBtn.GetComponent<UISprite>();
            sprite_two.spriteName = "tab_blue";
            sprite_two.depth = 1;
            mSelectBtn.GetComponent<FUIButton>().normalSprite = "tab_blue";
            mSelectBtn.transform.Find("normal").gameObject.SetActive(true);
            mSelectBtn.transform.Find("select").gameObject.SetActive(false);
        }
        // The new tab is recorded only after the old one has been reset. This order is needed
        // because the reset reads mSelectBtn.
        mSelectBtn = go;
        return true;
    }

    /// <summary>
    /// 显示规则
    /// </summary>
    private void ShowRuleContent()
    {
        // Rows are built once per view instance. Any child under the table means they already
        // exist, so later visits return here and config changes made after the first build are not
        // shown.
        Transform tans = mRuleTable.transform;
        if (tans.childCount > 0)
            return;
        // One row is created for each ArenaHelpConfig entry, in the dictionary's enumeration
        // order.
        Dictionary<string, ConfigData> config = GameConfig.getConfig<ArenaHelpConfig>();
        GameObject go;
        foreach (ArenaHelpConfig ahc in config.Values)
        {
            // AddChild clones the template under the table. The clone is then activated
            // explicitly, so the template's own active state does not decide visibility.
            go = NGUITools.AddChild(mRuleTable.gameObject, mRuleItem);
            go.transform.Find("desc").GetComponent<FUILabel>().text = ahc.desc;
            go.gameObject.SetActive(true);
        }
        // The layout is done once, after all rows exist, so the table stacks them in a single
        // pass.
        mRuleTable.Reposition();
    }

    /// <summary>
    /// 显示排行
    /// </summary>
    private void ShowDailyRankContent()
    {
        // This uses the same build-once guard as ShowRuleContent, keyed on the grid's child count.
        Transform tans = mRankGrid.transform;
        if (tans.childCount > 0)
            return;
        Dictionary<string, ConfigData> config = GameConfig.getConfig<ArenaDailyRankConfig>();
        GameObject go;
        // The panel's scroll view is handed to each row's UIDragScrollView, so dragging on a row
        // scrolls the whole list.
        UIScrollView scrollView = mRankContent.GetComponent<UIScrollView>();
        foreach (ArenaDailyRankConfig adrc in config.Values)
        {
            go = NGUITools.AddChild(mRankGrid.gameObject, mRankItem);
            go.GetComponent<UIDragScrollView>().scrollView = scrollView;
            go.gameObject.SetActive(true);
            // ranks holds a first and last position. A first position of 1, 2 or 3 gets a gold,
            // silver or bronze medal and only that number, and ranks[1] is not read. A row such as
            // {5,5} shows "5" with no medal. A row such as {4,10} shows "4~10" in a 27-point font.
            // Every row ranked below third needs a second element.
            if (adrc.ranks[0] == 1)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_gold";
                go.transform.Find("rank").GetComponent<FUILabel>().text = adrc.ranks[0].ToString();
            }
            else if (adrc.ranks[0] == 2)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_silver";
                go.transform.Find("rank").GetComponent<FUILabel>().text = adrc.ranks[0].ToString();
            }
            else if (adrc.ranks[0] == 3)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_bronze";
                go.transform.Find("rank").GetComponent<FUILabel>().text = adrc.ranks[0].ToString();
            }
            else if (adrc.ranks[0] == adrc.ranks[1])
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(false);
                go.transform.Find("rank").GetComponent<FUILabel>().text = adrc.ranks[0].ToString();
            }
            else if (adrc.ranks[0] != adrc.ranks[1])
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(false);
                FUILabel rank = go.transform.Find("rank").GetComponent<FUILabel>();
                // Only range labels are shrunk. Each row is a fresh clone, so single-number rows
                // keep the template's font size.
                rank.fontSize = 27;
                rank.text = adrc.ranks[0].ToString() + "~" + adrc.ranks[1].ToString();
            }
            // Each row has its own inner grid, which holds that rank's reward icons.
            UIGrid grid = go.transform.Find("grid").GetComponent<UIGrid>();
            InitCommonItem(grid, adrc.rwardArr);
        }
        mRankGrid.Reposition();
    }

    /// <summary>
    /// 显示奖励
    /// </summary>
    private void ShowAwardContent()
    {
        Transform tans = mAwardGrid.transform;
        if (tans.childCount > 0)
            return;
        // The layout logic matches ShowDailyRankContent, but it reads ArenaWeekRankConfig into
        // mAwardGrid, still using mRankItem as the row template.
        Dictionary<string, ConfigData> config = GameConfig.getConfig<ArenaWeekRankConfig>();
        GameObject go;
        // The scroll view comes from the award panel, not the rank panel, so rows scroll their own
        // list.
        UIScrollView scrollView = mAwardContent.GetComponent<UIScrollView>();
        foreach (ArenaWeekRankConfig awrc in config.Values)
        {
            go = NGUITools.AddChild(mAwardGrid.gameObject, mRankItem);
            go.GetComponent<UIDragScrollView>().scrollView = scrollView;
            go.gameObject.SetActive(true);
            // Medals, labels and the range font follow the same rules as the daily rank rows.
            if (awrc.ranks[0] == 1)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_gold";
                go.transform.Find("rank").GetComponent<FUILabel>().text = awrc.ranks[0].ToString();
            }
            else if (awrc.ranks[0] == 2)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_silver";
                go.transform.Find("rank").GetComponent<FUILabel>().text = awrc.ranks[0].ToString();
            }
            else if (awrc.ranks[0] == 3)
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(true);
                icon.spriteName = "medal_bronze";
                go.transform.Find("rank").GetComponent<FUILabel>().text = awrc.ranks[0].ToString();
            }
            else if (awrc.ranks[0] == awrc.ranks[1])
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(false);
                go.transform.Find("rank").GetComponent<FUILabel>().text = awrc.ranks[0].ToString();
            }
            else if (awrc.ranks[0] != awrc.ranks[1])
            {
                UISprite icon = go.transform.Find("medal").GetComponent<UISprite>();
                icon.gameObject.SetActive(false);
                FUILabel rank = go.transform.Find("rank").GetComponent<FUILabel>();
                rank.fontSize = 27;
                rank.text = awrc.ranks[0].ToString() + "~" + awrc.ranks[1].ToString();
            }
            UIGrid grid = go.transform.Find("grid").GetComponent<UIGrid>();
            InitCommonItem(grid, awrc.rwardArr);
        }
        mAwardGrid.Reposition();
    }

    /// <summary>
    /// 根据给定的类型 加载对应的物品或者资源
    /// </summary>
    /// <param name="grid">要生成CommonItem的grid</param>
    /// <param name="_award">string规定为 type id 奖励数量 显示类型 格式 如 2 1004 300 0</param>
    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Each inner array is one reward. [0] is a Def.GoodsResType value and [2] is the amount.
        // Item and role rewards also use [1] as a config id, and a role may add a star count at
        // [3]. An empty outer array adds nothing and only repositions the grid.
        int length = _award.Length;
        for (int i = 0; i < length; i++)
        {
            Def.GoodsResType type = (Def.GoodsResType)_award[i][0];
            // The icon is created before the type is checked. An entry whose type matches no case
            // still leaves an uninitialised CommonItem in the grid.
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            switch (type)
            {
                // All resource types build the same CommonResourceInfo from the type and the
                // amount at [2], with click, scroll and tips enabled. The callback sets
                // grid.repositionNow, so the grid lays itself out again on its next update.
                case Def.GoodsResType.exp:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.money:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.CoinArenaMore:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.rmb:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.coinAthena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.coinArena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.coinSociaty:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.starSoul:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.Ticket:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.item:
                    // The item id at [1] is turned into a string key for the config lookup, and
                    // [2] is the stack count. For example, an item entry with id 1004 and amount 3
                    // shows ItemConfig "1004" with a count of 3.
                    ItemConfig it = GameConfig.get<ItemConfig>(_award[i][1].ToString());
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(it, _award[i][2])
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;

                case Def.GoodsResType.role:
                    // The star count comes from [3] only when the entry has exactly four elements.
                    // Otherwise RoleConfig.originalStar is used and an error is logged. The amount
                    // at [2] is not passed to CommonRoleInfo.
                    RoleConfig rc = GameConfig.get<RoleConfig>(_award[i][1].ToString());
                    int num = rc.originalStar;
                    if (_award[i].Length == 4)
                        num = _award[i][3];
                    else
                        Log.error("英雄星级未配置取得是RoleConfig中的默认星级");
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(rc)
                    {
                        C_IsClick = true,
                        C_Scroll = true,
                        R_showStar = true,
                        R_StarNum = num,
                        C_ShowTips = true
                    }, (go) => { grid.repositionNow = true; });
                    break;
            }
        }
        // A final layout runs after all icons are added. The per-item callbacks can set
        // repositionNow again later.
        grid.Reposition();
    }
}
