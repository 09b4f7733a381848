/*
 * Shows guild-fight rank rewards for one army level at a time, with left and right buttons that
 * step through the levels. mIndex holds the level shown, starting at 1 and wrapping within
 * 1..mConfigCount. SetCurAward looks up the GFLevelConfig for mIndex, updates the level sprite and
 * tip texts, and builds mData from the GFRankAwardConfig ids between the level's awardMinID and
 * awardMaxID, caching each list in mDic. After each change the scroll is cleared and reloaded, and
 * its Init and UpdateItem events fill each row with a medal, a rank range and the reward icons.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 公会战排名奖励界面
/// </summary>
public class GuildFightRankAwardView : BaseViewWidgets
{
    Transform mContent;
    FUILabel mTittle;
    GameObject mAwardItem;
    FUIScrollView mScroll;
    FUILabel mMyLevelTip;
    UISprite mMyLevel;
    FUILabel mNeedPoint;
    FUILabel mMyPoint;
    FUILabel mLevelTip;
    FUILabel mAwardTip;
    FUIButton mCloseBtn;
    FUIButton mLeftBtn;
    FUIButton mRightBtn;

    /// <summary>
    /// The current level's rows; the same list instance that is stored in mDic for that level.
    /// </summary>
    List<GFRankAwardConfig> mData = new List<GFRankAwardConfig>();
    /// <summary>
    /// Cache of row lists keyed by the level number as a string, so a level's configs are looked up
    /// only on its first visit.
    /// </summary>
    Dictionary<string, List<GFRankAwardConfig>> mDic = new Dictionary<string, List<GFRankAwardConfig>>();
    /// <summary>
    /// The 1-based level being shown; level strings and config keys are derived from it.
    /// </summary>
    int mIndex;
    Transform mCommonItem;
    /// <summary>
    /// The number of GFLevelConfig entries, used as the upper bound when the level index wraps.
    /// </summary>
    int mConfigCount;

    protected override void Awake()
    {
        base.Awake();
        mContent = transform.Find("Content");
        mTittle = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mAwardItem = mContent.Find("itemRoot/awardItem").gameObject;
        mScroll = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        mMyLevelTip = mContent.Find("tips/rankTip/myLevel").GetComponent<FUILabel>();
        mMyLevel = mContent.Find("tips/rankTip/myLevel/level").GetComponent<UISprite>();
        mNeedPoint = mContent.Find("tips/rankTip/needPoint").GetComponent<FUILabel>();
        mMyPoint = mContent.Find("tips/rankTip/myPoint").GetComponent<FUILabel>();
        mLevelTip = mContent.Find("tips/rankTip/tips1/tips").GetComponent<FUILabel>();
        mAwardTip = mContent.Find("tips/rankTip/tittle").GetComponent<FUILabel>();
        mCloseBtn = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mLeftBtn = mContent.Find("leftBtn").GetComponent<FUIButton>();
        mRightBtn = mContent.Find("rightBtn").GetComponent<FUIButton>();
    }

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);
        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mLeftBtn.OnClickCallback = OnLeftBtnClick;
        mRightBtn.OnClickCallback = OnRightBtnClick;

        // The icon template and the level count are read before InitData, since InitData builds
        // rows and the navigation buttons depend on the count.
        mCommonItem = ViewInfo.DicGet("CommonItem");
        mConfigCount = GameConfig.getCount<GFLevelConfig>();
        InitData();
    }

    void InitData()
    {
        // The view always opens on level 1, whatever level the player is at; SetCurAward then
        // overwrites the sprite and texts for mIndex.
        string levelStr = "1";
        mTittle.setText(Lang.get("GuildFight_awardRankTittle"));
        mMyLevelTip.setText(Lang.get("GuildFight_myArmyLevel"));
        mMyLevel.spriteName = "level_" + levelStr;
        // The player's own level points come from the model and are passed as the format argument
        // of the localized tip.
        mMyPoint.setText(Lang.get("GuildFight_myLevelPointTip", GuildFightModel.inst.ArmyLevelPoint.ToString()));
        mLevelTip.setText(Lang.get("GuildFight_levelTip"));
        mIndex = Utils.StrToInt(levelStr);
        SetCurAward();
        mScroll.reLoad(mData.Count);
    }

    void OnInitItem(params object[] args)
    {
        // An index past the current level's data is logged and skipped, without setting nodeList.
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        GameObject obj = InitOneItem(mData[index], null);
        mScroll.nodeList[index] = obj;
    }

    void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }
        // The reused row arrives in args[1]; if the as-cast gives null, InitOneItem creates a new
        // row instead.
        GameObject obj = args[1] as GameObject;
        GFRankAwardConfig data = mData[index];
        InitOneItem(data, obj);
    }

    GameObject InitOneItem(GFRankAwardConfig data, GameObject obj)
    {
        // A null obj makes a new row, cloned from the awardItem template under the scroll.
        if (obj == null)
            obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);
        obj.gameObject.SetActive(true);
        Transform oTra = obj.transform;

        UISprite medal = oTra.Find("medal").GetComponent<UISprite>();
        // The medal is chosen by rankMin, so a band starting at rank 1 gets the gold medal.
        SetMedal(medal, data.rankMin);

        FUILabel rank = oTra.Find("rank").GetComponent<FUILabel>();
        // A single-rank band shows one number, while a range shows min~max, for example 4 and 10
        // give "4~10".
        if (data.rankMin == data.rankMax)
            rank.setText(data.rankMax.ToString());
        else
            rank.setText(data.rankMin + "~" + data.rankMax);

        UIGrid grid = oTra.Find("grid").GetComponent<UIGrid>();
        // The field name rwardArr is used as it stands in GFRankAwardConfig.
        InitCommonItem(grid, data.rwardArr);
        return obj;
    }

    void SetMedal(UISprite medal, int rank)
    {
        // Ranks 1 to 3 get a gold, silver or bronze sprite; for any other rank the medal object is
        // hidden.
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

    void SetMedalSprite(UISprite medal)
    {
        // MakePixelPerfect gives the sprite its native size first, then the sprite is scaled to a
        // height of 75 while keeping its aspect ratio. Example: a native size of 60x80 gives width
        // 60/80*75 = 56.25, truncated to 56.
        medal.MakePixelPerfect();
        int height = 75;
        float width = (medal.width * 1.0f) / (medal.height * 1.0f) * height;
        medal.height = height;
        medal.width = (int)width;
    }

    void OnCloseBtnClick(GameObject go)
    {
        Close();
    }

    void OnLeftBtnClick(GameObject go)
    {
        mIndex--;
        // Wraps below the first level: with 5 levels, pressing left on level 1 goes to 0 and then
        // to 5.
        if (mIndex == 0) mIndex = mConfigCount;
        SetCurAward();
        // The old level's rows are cleared before the scroll is reloaded with the new level's row
        // count.
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    void OnRightBtnClick(GameObject go)
    {
        mIndex++;
        // Wraps past the last level: with 5 levels, pressing right on level 5 goes to 6 and then
        // back to 1.
        if (mIndex == mConfigCount + 1) mIndex = 1;
        SetCurAward();
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    void SetCurAward()
    {
        string levelStr = mIndex.ToString();
        // The sprite is updated before the config check, so it changes even when the level has no
        // config.
        mMyLevel.spriteName = "level_" + levelStr;
        GFLevelConfig levelCfg = GameConfig.get<GFLevelConfig>(levelStr);
        // With no GFLevelConfig for this level, the texts and mData keep the previous level's
        // values, and the caller still reloads with that mData.
        if (levelCfg == null)
            return;
        mNeedPoint.setText(Lang.get("GuildFight_needLevelPointTip", levelCfg.name, levelCfg.needPoint.ToString()));
        mAwardTip.setText(Lang.get("GuildFight_levelAwardTip", levelCfg.name));
        if (mDic.ContainsKey(levelStr))
        {
            mData = mDic[levelStr];
        }
        else
        {
            // Award ids come as strings and are turned into an inclusive integer range.
            int min = Utils.StrToInt(levelCfg.awardMinID);
            int max = Utils.StrToInt(levelCfg.awardMaxID);
            List<GFRankAwardConfig> list = new List<GFRankAwardConfig>();
            // Example: awardMinID "3" and awardMaxID "6" give ids 3, 4, 5 and 6, so four rows; if
            // min is greater than max the list is empty and no rows are shown.
            for (int i = min; i <= max; i++)
            {
                GFRankAwardConfig cfg = GameConfig.get<GFRankAwardConfig>(i.ToString());
                list.Add(cfg);
            }
            // The built list is cached under its level string, so returning to this level reuses
            // the list without new config lookups.
            mDic.Add(levelStr, list);
            mData = list;
        }
    }

    /// <summary>
    /// Rebuilds the reward icons for one row: the grid is cleared, then one CommonItem is created
    /// per entry, where [0] is the type, [1] the config id and [2] the amount.
    /// </summary>
    void InitCommonItem(UIGrid grid, int[][] _award)
    {
        Utils.clearChild(grid.transform);
        int len = _award.Length;
        for (int i = 0; i < len; i++)
        {
            Def.GoodsResType type = (Def.GoodsResType)_award[i][0];
            CommonItem item = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            switch (type)
            {
                case Def.GoodsResType.exp:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.money:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.CoinArenaMore:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.GalaxyCoin:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.rmb:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinAthena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinArena:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.coinSociaty:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.starSoul:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.Ticket:
                    item.InitCommonItem(CommonItemType.RESOURCE, new CommonResourceInfo(type, _award[i][2]) { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.item:
                    // For items, [1] is used as the ItemConfig key and [2] as the count.
                    ItemConfig ic = GameConfig.get<ItemConfig>(_award[i][1].ToString());
                    item.InitCommonItem(CommonItemType.ITEM, new CommonItemInfo(ic, _award[i][2], "") { C_IsClick = true, C_Scroll = true, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
                case Def.GoodsResType.role:
                    RoleConfig cfg = GameConfig.get<RoleConfig>(_award[i][1].ToString());
                    int star = cfg.originalStar;
                    // A fourth value in a role entry sets the star count; without it the
                    // RoleConfig default star is used and an error is logged.
                    if (_award[i].Length == 4)
                    {
                        star = _award[i][3];
                    }
                    else
                    {
                        Log.error("英雄星级未配置取得是RoleConfig中的默认星级");
                    }
                    item.InitCommonItem(CommonItemType.ROLE, new CommonRoleInfo(cfg) { C_IsClick = true, C_Scroll = true, R_showStar = true, R_StarNum = star, C_ShowTips = true }, go => { grid.repositionNow = true; });
                    break;
            }
        }
        // The grid is laid out once after all the icons exist; each icon's callback can request a
        // later reposition.
        grid.Reposition();
    }
}
