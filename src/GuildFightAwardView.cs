/*
 * Shows a two-tab popup listing guild fight reward tiers: one tab by rank for the player's current
 * army level, the other by damage rank. Awake looks up every child widget by a fixed hierarchy
 * path, Start wires the scroll-view callbacks and buttons, and InitData fills the static labels
 * and then selects the rank tab. Each tab loads its config rows once, tracked in mHasGetData, and
 * reloads its scroll view, whose Init and UpdateItem handlers build or refill one row per index
 * with a medal, a rank range and reward icons from InitCommonItem. ChangeBtnState keeps exactly
 * one tab highlighted and one panel visible through mLastSelectTab and mLaseShowPanel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildFightAwardView : BaseViewWidgets
{
    #region MemberVariables

    Transform mContent;
    FUILabel mTittle;
    FUIButton mRankAwardBtn;
    FUIButton mHurtAwardBtn;
    FUIButton mCloseBtn;
    FUIButton mHelpBtn;

    GameObject mRankAwardItem;
    GameObject mHurtAwardItem;
    GameObject mRankRoot;
    GameObject mHurtRoot;
    FUIScrollView mRankScroll;
    FUIScrollView mHurtScroll;
    GameObject mRankTipRoot;
    GameObject mHurtTipRoot;

    //排行奖励提示框部分
    FUILabel mMyLevelTip;
    UISprite mMyLevel;

    FUILabel mRankTips1;
    FUILabel mRankTips2;
    FUILabel mRankTittle;

    FUILabel mHurtMyRankTip;
    FUILabel mHurtMyRank;
    FUILabel mHurtMyHurtTip;
    FUILabel mHurtMyHurt;

    FUILabel mHelpBtnLabel;

    FUILabel mRankAwardNormalLabel;
    FUILabel mRankAwardSelectLabel;

    FUILabel mHurtRankNormalLabel;
    FUILabel mHurtRankSelectLabel;

    /// <summary>
    /// Rows for the rank tab in id order from the level's award id range; list index equals the
    /// scroll view item index.
    /// </summary>
    List<GFRankAwardConfig> mArmyData = new List<GFRankAwardConfig>();
    /// <summary>
    /// Rows for the damage tab, replaced by a new list the first time that tab is opened.
    /// </summary>
    List<GFHurtAwardConfig> mHurtData = new List<GFHurtAwardConfig>();

    /// <summary>
    /// Per-tab "already loaded" flags indexed by (int)eAwardType, so those enum values must cast to
    /// 0 or 1 or the lookup throws.
    /// </summary>
    bool[] mHasGetData = new bool[2];

    GuildFightModel mModel;
    /// <summary>
    /// Tab currently highlighted; null until the first tab click, and compared by reference in
    /// ChangeBtnState.
    /// </summary>
    Transform mLastSelectTab;
    /// <summary>
    /// Panel belonging to mLastSelectTab, hidden again when another tab is chosen.
    /// </summary>
    GameObject mLaseShowPanel;
    #endregion
    /// <summary>
    /// Template that InitCommonItem instantiates for each reward icon; assigned in Start from
    /// ViewInfo.
    /// </summary>
    Transform mCommonItem;

    #region Mono
    /// <summary>
    /// Every lookup uses a fixed path, so a renamed child makes Find return null and the chained
    /// GetComponent call throws a NullReferenceException.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mRankAwardBtn = mContent.Find("tab/rankAward").GetComponent<FUIButton>();
        mHurtAwardBtn = mContent.Find("tab/hurtAward").GetComponent<FUIButton>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();

        mHelpBtn = mContent.Find("scrollRoot/rankRoot/awardBtn").GetComponent<FUIButton>();
        // The help button's label is read from the button's own object, not from a child.
        mHelpBtnLabel = mHelpBtn.GetComponent<FUILabel>();

        mRankAwardItem = mContent.Find("itemRoot/rankAwardItem").gameObject;
        mHurtAwardItem = mContent.Find("itemRoot/hurtAwardItem").gameObject;
        mRankRoot = mContent.Find("scrollRoot/rankRoot").gameObject;
        mHurtRoot = mContent.Find("scrollRoot/hurtRoot").gameObject;
        mRankScroll = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        mHurtScroll = mContent.Find("scrollRoot/hurtRoot/scroll").GetComponent<FUIScrollView>();
        mRankTipRoot = mContent.Find("tips/rankTip").gameObject;
        mHurtTipRoot = mContent.Find("tips/hurtTip").gameObject;

        mMyLevelTip = mContent.Find("tips/rankTip/myLevel").GetComponent<FUILabel>();
        mMyLevel = mContent.Find("tips/rankTip/myLevel/level").GetComponent<UISprite>();
        mRankTips1 = mContent.Find("tips/rankTip/tips1/tip").GetComponent<FUILabel>();
        mRankTips2 = mContent.Find("tips/rankTip/tips2/tip").GetComponent<FUILabel>();
        mRankTittle = mContent.Find("tips/rankTip/tittle").GetComponent<FUILabel>();

        mHurtMyRankTip = mContent.Find("tips/hurtTip/myRank").GetComponent<FUILabel>();
        mHurtMyRank = mContent.Find("tips/hurtTip/myRank/rank").GetComponent<FUILabel>();
        mHurtMyHurtTip = mContent.Find("tips/hurtTip/myHurt").GetComponent<FUILabel>();
        mHurtMyHurt = mContent.Find("tips/hurtTip/myHurt/hurt").GetComponent<FUILabel>();

        mRankAwardNormalLabel = mContent.Find("tab/rankAward/normalBg/label").GetComponent<FUILabel>();
        mRankAwardSelectLabel = mContent.Find("tab/rankAward/selectBg/label").GetComponent<FUILabel>();

        mHurtRankNormalLabel = mContent.Find("tab/hurtAward/normalBg/label").GetComponent<FUILabel>();
        mHurtRankSelectLabel = mContent.Find("tab/hurtAward/selectBg/label").GetComponent<FUILabel>();
        mModel = GuildFightModel.inst;
    }
    protected override void Start()
    {
        base.Start();
        // Handlers are registered before InitData, whose first tab selection reloads the rank
        // scroll view, so the callbacks are in place by that reload.
        mRankScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitArmyRank, false);
        mRankScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateArmyRank, false);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitHurtRank, false);
        mHurtScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateHurtRank, false);
        // The damage panel starts hidden; ChangeBtnState activates it when its tab is chosen.
        mHurtRoot.gameObject.SetActive(false);
        mRankAwardBtn.OnClickCallback = OnArmyRankBtnClick;
        mHurtAwardBtn.OnClickCallback = OnHurtRankBtnClick;
        mHelpBtn.OnClickCallback = OnHelpBtnClick;
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        // Must be set before InitData, because rows built during the first reload call
        // InitCommonItem, which instantiates this template.
        mCommonItem = ViewInfo.DicGet("CommonItem");
        InitData();
    }


    void InitData()
    {
        mMyLevelTip.setText(Lang.get("GuildFight_myArmyLevel"));
        // Sprite name is built from the level, e.g. ArmyLevel 3 gives "level_3".
        mMyLevel.spriteName = "level_" + mModel.ArmyLevel;
        mRankTips1.setText(Lang.get("GuildFight_awardRankTips1"));
        mRankTips2.setText(Lang.get("GuildFight_awardRankTips2"));
        // The title embeds the localized level name, e.g. ArmyLevel 3 looks up key
        // "GuildFight_level3" and passes it as the argument of the tips text.
        mRankTittle.setText(Lang.get("GuildFight_awardRankTips3",Lang.get("GuildFight_level"+mModel.ArmyLevel)));
        mHelpBtnLabel.setText(Lang.get("GuildFight_levelTip1"));
        mHurtMyRankTip.setText((Lang.get("GuildFight_rankMyRank")));
        // A rank of zero or below is treated as unranked and shows localized text instead of the
        // number.
        if (mModel.MyHurtRank <= 0)
            mHurtMyRank.setText(Lang.get("GuildFight_notInRank"));
        else
            mHurtMyRank.setText(mModel.MyHurtRank.ToString());
        mHurtMyHurt.setText(mModel.MyHurt.ToString());
        mHurtMyHurtTip.setText((Lang.get("GuildFight_rankMyHurt")));
        mRankAwardNormalLabel.setText(Lang.get("GuildFight_awardRankTittle"));
        mRankAwardSelectLabel.setText(Lang.get("GuildFight_awardRankTittle"));
        mHurtRankNormalLabel.setText(Lang.get("GuildFight_awardHurtTittle"));
        mHurtRankSelectLabel.setText(Lang.get("GuildFight_awardHurtTittle"));
        // Selecting the rank tab directly; mLastSelectTab is still null here, so ChangeBtnState
        // lets it through and the rank data loads.
        OnArmyRankBtnClick(mRankAwardBtn.gameObject);
    }

    /// <summary>
    /// Init callback: args[0] is the item index; the freshly built row is stored in the scroll
    /// view's nodeList slot for that index. An out-of-range index only logs and leaves the slot
    /// unset.
    /// </summary>
    void OnInitArmyRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = InitOneArmyItem(mArmyData[index], null);
        mRankScroll.nodeList[index] = go;
    }

    void OnUpdateArmyRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mArmyData.Count)
        {
            Log.error("item错误");
            return;
        }
        // If args[1] is not a GameObject, the as cast gives null and InitOneArmyItem creates a new
        // child instead of refilling one.
        GameObject go = args[1] as GameObject;
        GFRankAwardConfig data = mArmyData[index];
        InitOneArmyItem(data, go);
    }

    /// <summary>
    /// With obj null a new row is cloned from the template under the scroll view; otherwise the
    /// given row is refilled in place. The medal follows rankMin, so a tier covering ranks 1~3
    /// still shows gold.
    /// </summary>
    GameObject InitOneArmyItem(GFRankAwardConfig data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mRankScroll.gameObject, mRankAwardItem);
        obj.gameObject.SetActive(true);
        Transform t = obj.transform;
        UISprite medal = t.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rankMin);

        FUILabel rank = t.Find("rank").GetComponent<FUILabel>();
        // Equal bounds show one number, e.g. 5; otherwise a range such as "4~10".
        if (data.rankMin == data.rankMax)
            rank.setText(data.rankMax.ToString());
        else
            rank.setText(data.rankMin + "~" + data.rankMax);

        UIGrid grid = t.Find("grid").GetComponent<UIGrid>();
        // The reward grid is cleared and rebuilt on every fill, so reused rows do not accumulate
        // icons.
        InitCommonItem(grid, data.rwardArr);
        return obj;
    }

    void OnInitHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = InitOneHurtItem(mHurtData[index], null);
        mHurtScroll.nodeList[index] = go;
    }

    void OnUpdateHurtRank(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mHurtData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject go = args[1] as GameObject;
        GFHurtAwardConfig data = mHurtData[index];
        InitOneHurtItem(data, go);
    }

    /// <summary>
    /// Same row filling as InitOneArmyItem, plus an optional title: an empty or null titleIcon
    /// hides both the name label and the title texture.
    /// </summary>
    GameObject InitOneHurtItem(GFHurtAwardConfig data, GameObject obj)
    {
        if (obj == null)
            obj = NGUITools.AddChild(mHurtScroll.gameObject, mHurtAwardItem);
        obj.SetActive(true);
        Transform t = obj.transform;
        UISprite medal = t.Find("medal").GetComponent<UISprite>();
        SetMedal(medal, data.rankMin);

        FUILabel rank = t.Find("rank").GetComponent<FUILabel>();
        if (data.rankMin == data.rankMax)
            rank.setText(data.rankMax.ToString());
        else
            rank.setText(data.rankMin + "~" + data.rankMax);

        FUILabel name = t.Find("name").GetComponent<FUILabel>();
        FUITexture title = t.Find("title").GetComponent<FUITexture>();
        if (!string.IsNullOrEmpty(data.titleIcon))
        {
            name.gameObject.SetActive(true);
            title.gameObject.SetActive(true);
            name.setText(Lang.get("GuildFight_hurtName"));
            title.load(data.titleIcon, null, true);
        }
        else
        {
            name.gameObject.SetActive(false);
            title.gameObject.SetActive(false);
        }

        UIGrid grid = t.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(grid, data.rwardArr);
        return obj;
    }

    /// <summary>
    /// Only ranks 1, 2 and 3 get a medal; any other rank, including 0 or negatives, hides the
    /// sprite.
    /// </summary>
    void SetMedal(UISprite medal, int rank)
    {
        medal.gameObject.SetActive(true);
        if (rank == 1)
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        }
        else if (rank == 2)
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        }
        else if (rank == 3)
        {
            medal.spriteName = "medal_bronze";
            SetMedalSprite(medal);
        }
        else
            medal.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scales the sprite to a fixed height of 75 while keeping its aspect ratio: MakePixelPerfect
    /// first restores the native size, e.g. native 100x150 gives width 100/150*75 = 50. The 1f
    /// factor forces float division, and the int cast truncates the width.
    /// </summary>
    void SetMedalSprite(UISprite medal)
    {
        medal.MakePixelPerfect();
        int height = 75;
        float width = 1f * medal.width / 1 /medal.height * height;
        medal.height = height;
        medal.width = (int)width;
    }

    void OnArmyRankBtnClick(GameObject go)
    {
        // Returns early when this tab is already selected, so repeated clicks do nothing.
        if (!ChangeBtnState(go.transform, mRankRoot.gameObject))
            return;
        if (!mHasGetData[(int)eAwardType.ArmyRank])
        {
            GFLevelConfig levelData = GameConfig.get<GFLevelConfig>(mModel.ArmyLevel);
            // A missing level config returns with the tab already switched but the title and tips
            // unchanged; the flag stays false, so the load is tried again on a later switch back.
            if (levelData == null)
                return;
            // Both ids are strings converted to ints and the range is inclusive, e.g. min 101 and
            // max 105 gives five rows looked up by keys "101" to "105".
            int min = Utils.StrToInt(levelData.awardMinID);
            int max = Utils.StrToInt(levelData.awardMaxID);
            // Cleared before refilling so a reload never duplicates rows.
            mArmyData.Clear();
            for (int i = min; i <= max; i++)
            {
                GFRankAwardConfig data = GameConfig.get<GFRankAwardConfig>(i.ToString());
                mArmyData.Add(data);
            }
            // The scroll view is sized to the new row count.
            mRankScroll.reLoad(mArmyData.Count);
            mHasGetData[(int)eAwardType.ArmyRank] = true;
        }
        mTittle.setText(Lang.get("GuildFight_awardRankTittle"));
        mRankTipRoot.SetActive(true);
        mHurtTipRoot.SetActive(false);
    }

    void OnHurtRankBtnClick(GameObject go)
    {
        if (!ChangeBtnState(go.transform, mHurtRoot.gameObject))
            return;
        if (!mHasGetData[(int)eAwardType.HurtRank])
        {
            // Takes every damage award entry; row order follows the dictionary's enumeration
            // order.
            Dictionary<string, ConfigData> levelDatadic = GameConfig.getConfig<GFHurtAwardConfig>();
            GFHurtAwardConfig[] levelData = new GFHurtAwardConfig[levelDatadic.Count];
            // The copy into a GFHurtAwardConfig array relies on array covariance; any value of
            // another type throws ArrayTypeMismatchException.
            levelDatadic.Values.CopyTo(levelData, 0);
            mHurtData = new List<GFHurtAwardConfig>(levelData);
            mHurtScroll.reLoad(mHurtData.Count);
            mHasGetData[(int)eAwardType.HurtRank] = true;
        }
        mTittle.setText(Lang.get("GuildFight_awardHurtTittle"));
        mRankTipRoot.SetActive(false);
        // Personal damage tips show only while the apply state is makeWar.
        mHurtTipRoot.SetActive(GuildFightModel.inst.applyData.state==GFStateType.makeWar);
    }

    /// <summary>
    /// Returns false when the clicked tab is already selected. Otherwise it shows the new panel,
    /// swaps this tab to its selected background, restores the previous tab's normal background,
    /// hides the previous panel and records both as current.
    /// </summary>
    bool ChangeBtnState(Transform go, GameObject panel)
    {
        if (mLastSelectTab != null && 
            mLastSelectTab == go)
            return false;
        panel.SetActive(true);

        go.Find("normalBg").gameObject.SetActive(false);
        go.Find("selectBg").gameObject.SetActive(true);
        if (mLastSelectTab != null)
        {
            mLastSelectTab.Find("normalBg").gameObject.SetActive(true);
            mLastSelectTab.Find("selectBg").gameObject.SetActive(false);
        }
        if (mLaseShowPanel != null)
            mLaseShowPanel.SetActive(false);

        mLastSelectTab = go;
        mLaseShowPanel = panel;
        return true;
    }

    void OnCloseBtnClick(GameObject go)
    {
        Close();
    }

    void OnHelpBtnClick(GameObject go)
    {
        // Opens the rank award help view under this view's parent transform.
        GetWidgets<GuildFightRankAwardView>("GuildFightView/GuildFightRankAwardView", null, transform.parent, false);
    }
    /// <summary>
    /// Each award entry is an int array: [0] resource type, [1] config id for items and roles, [2]
    /// amount, and for roles an optional [3] star count. The grid is emptied first so each call
    /// shows only this entry's rewards.
    /// </summary>
    void InitCommonItem(UIGrid grid, int[][] _award)
    {
        Utils.clearChild(grid.transform);
        int _AllNum = _award.Length;
        for (int i = 0; i < _AllNum; i++)
        {
            Def.GoodsResType mGoodsResType = (Def.GoodsResType)_award[i][0];
            CommonItem mCommonItem = this.GetWidgets<CommonItem>(this.mCommonItem, grid.transform, null);
            switch (mGoodsResType)
            {
                case Def.GoodsResType.exp:
                    // Resource types share one setup; the callback flags the grid so it
                    // repositions again after the item reports back.
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true){ C_IsClick = true,C_Scroll=true,C_ShowTips=true},(go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.money:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.CoinArenaMore:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.GalaxyCoin:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.rmb:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinAthena:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2],true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinArena:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinSociaty:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true){ C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.starSoul:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true){ C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.Ticket:
                    mCommonItem.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(mGoodsResType, _award[i][2], true){ C_IsClick = true,C_Scroll=true,C_ShowTips=true},(go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.item:
                    // The item config is looked up by the id in slot [1] as a string key.
                    ItemConfig mItem = GameConfig.get<ItemConfig>(_award[i][1].ToString());
                    mCommonItem.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(mItem, _award[i][2]){ C_IsClick = true, C_Scroll = true, C_ShowTips = true }, (go) => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.role:
                    RoleConfig mRole = GameConfig.get<RoleConfig>(_award[i][1].ToString());
                    // Stars default to the role config's originalStar and are replaced by slot [3]
                    // only when the entry has exactly four values, e.g. {role, id, 1, 5} shows 5
                    // stars; otherwise an error is logged and the default is kept.
                    int starNum = mRole.originalStar;
                    if (_award[i].Length == 4)
                        starNum = _award[i][3];
                    else
                        Log.error("英雄星级未配置取得是RoleConfig中的默认星级");
                    mCommonItem.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(mRole){ C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = starNum ,C_ShowTips=true}, (go) => { grid.repositionNow = true; });
                    break;
            }
        }
        // Lays out the grid immediately, in addition to the repositions requested by the item
        // callbacks.
        grid.Reposition();
    }

    #endregion

}
