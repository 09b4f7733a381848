/*
 * Shows rank-range rewards for one level at a time, with left and right buttons cycling through
 * levels 1 to the GDLevelConfig count. Start wires the buttons and scroll events, reads that count
 * and calls InitData, which starts at level 1. SetCurAward looks up the config for mIndex, updates
 * the header labels and points mData at that level's reward list. It builds each list once from a
 * contiguous id range and caches it in mDic. Every level change then clears and reloads the
 * scroll, whose init and update events fill rows through InitOneItem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GDRankAwardView : BaseViewWidgets
{
    private Transform mContent;
    private FUILabel mTittle;
    private GameObject mAwardItem;
    private FUIScrollView mScroll;
    private FUILabel mMyLevelTip;
    private UISprite mMyLevel;
    private FUILabel mNeedPoint;
    private FUILabel mMyPoint;
    private FUILabel mLevelTip;
    private FUILabel mAwardTip;
    private FUIButton mCloseBtn;
    private FUIButton mLeftBtn;
    private FUIButton mRightBtn;

    /// <summary>
    /// Rows of the current level; this is the same list object cached in mDic, so editing it would
    /// also change the cached entry.
    /// </summary>
    private List<GDRankAwardConfig> mData = new List<GDRankAwardConfig>();
    /// <summary>
    /// Reward lists keyed by level string, built on a level's first visit and reused afterwards.
    /// </summary>
    private Dictionary<string, List<GDRankAwardConfig>> mDic = new Dictionary<string, List<GDRankAwardConfig>>();
    /// <summary>
    /// Selected level, kept in the range 1 to mConfigCount by the wrap-around in the arrow
    /// handlers.
    /// </summary>
    private int mIndex;
    private Transform mCommonItem;
    /// <summary>
    /// Upper bound for level cycling; read in Start before InitData so the arrow handlers can rely
    /// on it.
    /// </summary>
    private int mConfigCount;

    protected override void Awake()
    {
        base.Awake();

        mContent        = transform.Find("Content");
        mTittle         = mContent.Find("tittleBg/tittle").GetComponent<FUILabel>();
        mAwardItem      = mContent.Find("itemRoot/awardItem").gameObject;
        mScroll         = mContent.Find("scrollRoot/rankRoot/scroll").GetComponent<FUIScrollView>();
        mMyLevelTip     = mContent.Find("tips/rankTip/myLevel").GetComponent<FUILabel>();
        mMyLevel        = mContent.Find("tips/rankTip/myLevel/level").GetComponent<UISprite>();
        mNeedPoint      = mContent.Find("tips/rankTip/needPoint").GetComponent<FUILabel>();
        mMyPoint        = mContent.Find("tips/rankTip/myPoint").GetComponent<FUILabel>();
        mLevelTip       = mContent.Find("tips/rankTip/tips1/tips").GetComponent<FUILabel>();
        mAwardTip       = mContent.Find("tips/rankTip/tittle").GetComponent<FUILabel>();
        mCloseBtn       = mContent.Find("closeBtn").GetComponent<FUIButton>();
        mLeftBtn       = mContent.Find("leftBtn").GetComponent<FUIButton>();
        mRightBtn       = mContent.Find("rightBtn").GetComponent<FUIButton>();
    }

    protected override void Start()
    {
        base.Start();

        mScroll.AddEvent(eFUIScrollViewEvent.Init, OnInitItem);
        mScroll.AddEvent(eFUIScrollViewEvent.UpdateItem, OnUpdateItem);

        mCloseBtn.OnClickCallback = OnCloseBtnClick;
        mLeftBtn.OnClickCallback = OnLeftBtnClick;
        mRightBtn.OnClickCallback = OnRightBtnClick;

        mCommonItem = ViewInfo.DicGet("CommonItem");

        mConfigCount = GameConfig.getCount<GDLevelConfig>();

        InitData();
    }

    private void InitData()
    {
        // Starting level; the sprite name built from it is overwritten with the config icon if
        // SetCurAward finds level 1.
        var curLevel = "1";

        mTittle.setText(Lang.get("GuildFight_awardRankTittle"));
        mMyLevelTip.setText(Lang.get("GuildFight_myArmyLevel"));
        mMyLevel.spriteName = "level_" + curLevel;
        // Shows the model's ArmyLevelPoint, which stays the same while the arrows switch the
        // viewed level.
        mMyPoint.setText(Lang.get("GuildFight_myLevelPointTip", GuildDefinitelyModel.inst.ArmyLevelPoint.ToString()));
        mLevelTip.setText(Lang.get("GuildFight_levelTip"));

        mIndex = Utils.StrToInt(curLevel);
        SetCurAward();

        // No cleanAll here because no rows exist yet; the arrow handlers clear before reloading.
        mScroll.reLoad(mData.Count);
    }

    private void OnInitItem(params object[] args)
    {
        int index = (int)args[0];

        // Stops the scroll from indexing past mData; the row is then left unset.
        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        var itemNode = InitOneItem(mData[index]);

        mScroll.nodeList[index] = itemNode;
    }

    private void OnUpdateItem(params object[] args)
    {
        int index = (int)args[0];

        if (index >= mData.Count)
        {
            Log.error("item错误");
            return;
        }

        // args[1] is the recycled row, refilled in place.
        var item = args[1] as GameObject;
        var data = mData[index];

        InitOneItem(data, item);
    }

    private GameObject InitOneItem(GDRankAwardConfig data, GameObject obj = null)
    {
        // Only new rows are cloned from the template under the scroll; recycled ones arrive
        // through obj.
        if (obj == null) obj = NGUITools.AddChild(mScroll.gameObject, mAwardItem);

        obj.gameObject.SetActive(true);

        var trans = obj.transform;

        var mMedal = trans.Find("medal").GetComponent<UISprite>();
        // The medal follows the lower bound of the range, so a range starting at rank 1 shows
        // gold.
        SetMedal(mMedal, data.rankMin);

        var mRank = trans.Find("rank").GetComponent<FUILabel>();

        // A single-rank range prints one number; otherwise both bounds are shown, e.g. rankMin 4
        // and rankMax 10 show 4~10.
        if (data.rankMin == data.rankMax) mRank.setText(data.rankMax.ToString());
        else mRank.setText(data.rankMin + "~" + data.rankMax);

        var mGrid = trans.Find("grid").GetComponent<UIGrid>();
        InitCommonItem(mGrid, data.rwardArr);
            
        return obj;
    }

    private void SetMedal(UISprite medal, int rank)
    {
        // Activated first so that a recycled row hidden earlier for a lower rank shows again;
        // ranks other than 1 to 3 hide it.
        medal.gameObject.SetActive(true);

        if (rank == 1)//金牌
        {
            medal.spriteName = "medal_gold";
            SetMedalSprite(medal);
        } 
        else if (rank == 2)//银牌
        {
            medal.spriteName = "medal_silver";
            SetMedalSprite(medal);
        } 
        else if (rank == 3)//铜牌
        {
            medal.spriteName = "medal_bronze";
            SetMedalSprite(medal);
        } 
        else medal.gameObject.SetActive(false);
    }

    private void SetMedalSprite(UISprite medal)
    {
        // Resets the sprite to its native size, then scales it to a fixed height of 75 while
        // keeping its aspect ratio; dividing by 1f forces float math. Example: a native size of
        // 60x80 gives a width of 60/80*75 = 56.25, truncated to 56.
        medal.MakePixelPerfect();
        int maxHeight = 75;
        float num = medal.width / 1f / medal.height * maxHeight;
        medal.height = maxHeight;
        medal.width = (int)num;
    }

    private void OnCloseBtnClick(GameObject go)
    {
        Close();
    }

    private void OnLeftBtnClick(GameObject go)
    {
        // Steps down and wraps from level 1 to the last level; with 5 levels, pressing left at 1
        // goes to 5.
        mIndex--;
        if (mIndex == 0) mIndex = mConfigCount;

        SetCurAward();

        // Old rows are cleared before reloading because the row count may differ between levels.
        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    private void OnRightBtnClick(GameObject go)
    {
        // Steps up and wraps past the last level back to 1; with 5 levels, pressing right at 5
        // goes to 1.
        mIndex++;
        if (mIndex == mConfigCount + 1) mIndex = 1;

        SetCurAward();

        mScroll.cleanAll();
        mScroll.reLoad(mData.Count);
    }

    private void SetCurAward()
    {
        var level = mIndex.ToString();

        // Levels are keyed by their number written as a string.
        var config = GameConfig.get<GDLevelConfig>(level);
        // With no config, the labels and mData stay as they were, so the caller reloads the
        // previous list.
        if (config == null) return;

        mMyLevel.spriteName = config.icon;
        mNeedPoint.setText(Lang.get("GuildFight_needLevelPointTip", config.name, config.needPoint.ToString()));
        mAwardTip.setText(Lang.get("GuildFight_levelAwardTip", config.name));

        if (mDic.ContainsKey(level))
        {
            mData = mDic[level];
        }
        else
        {
            var awardMin = Utils.StrToInt(config.awardMinID);
            var awardMax = Utils.StrToInt(config.awardMaxID);

            var data = new List<GDRankAwardConfig>();

            // Inclusive id range: awardMinID 5 and awardMaxID 8 give the rows 5, 6, 7 and 8 in
            // that order.
            for (int i = awardMin; i <= awardMax; i++)
            {
                var conf = GameConfig.get<GDRankAwardConfig>(i.ToString());
                data.Add(conf);
            }

            // Cached so that returning to this level skips the config lookups.
            mDic.Add(level, data);
            mData = data;
        }
    }

    private void InitCommonItem(UIGrid grid, int[][] _award)
    {
        // Clears the previous entry's icons, which stay on a recycled row's grid.
        Utils.clearChild(grid.transform);

        int count = _award.Length;
        for (int i = 0; i < count; i++)
        {
            CommonItem commonItem = GetWidgets<CommonItem>(mCommonItem, grid.transform);
            ItemUtils.LoadAwardItem(commonItem, _award[i], new GeneralCommonInfo()
            {
                C_IsClick = true,
                C_Scroll = true,
                C_ShowTips = true
            }, (GameObject go, CommonInfo info) =>
            {
                // Each icon's load completion asks the grid to lay out again, in case it finishes
                // after the Reposition below.
                grid.repositionNow = true;
            });
        }

        grid.Reposition();
    }
}
