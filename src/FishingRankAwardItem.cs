/*
 *   钓鱼排行榜奖励
*/
using UnityEngine;
using Lorbebex;

/// <summary>
/// One row of the ranking reward table, showing a rank range, a medal for the top places and that
/// range's reward items.
/// </summary>
public class FishingRankAwardItem : BaseViewWidgets
{
    private UISprite medal;
    private FUILabel RankLabel;
    private UIGrid mGrid;

    private Transform mTrans;

    private Transform mCommonItem;
    private Transform mGetAwardItem;

    protected SFAwardData mData;

    protected FWAwardRankData mDataRank;

    private CallBack mRefreshCall;

    protected override void Awake()
    {
        base.Awake();
        mTrans = transform;
        medal = find<UISprite>(mTrans, "medal");
        RankLabel = find<FUILabel>(mTrans, "rank");
        mGrid = find<UIGrid>(mTrans, "ScrollRect/Offset");

    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Must be called after Awake, because it uses the widgets Awake finds. The item prefab is
    /// cloned once for each entry in giveItems.
    /// </summary>
    public void InitRankWidgets(FWAwardRankData data,Transform item, Transform getShow,CallBack refreshAwards  )
    {
        mDataRank = data;
        mCommonItem = item;
        mGetAwardItem = getShow;
        mRefreshCall = refreshAwards;

        // The medal is chosen from rankmax, the bottom of the range. Single ranks 1, 2 and 3 get
        // gold, silver and bronze, a range of 1-3 gets bronze, and a rankmax above 3 hides the
        // medal.
        if (mDataRank.rankmax == 1)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_gold";
        }
        else if (mDataRank.rankmax == 2)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_silver";
        }
        else if (mDataRank.rankmax == 3)
        {
            medal.gameObject.SetActive(true);
            medal.spriteName = "medal_bronze";
        }
        else
            medal.gameObject.SetActive(false);
        // Equal ends show a single number, for example 5 gives "5". Otherwise both ends are joined
        // with a dash, for example "4-10".
        if (mDataRank.rankmin == mDataRank.rankmax)
        {
            RankLabel.text = mDataRank.rankmin.ToString();
        }
        else
        {
            RankLabel.text = mDataRank.rankmin.ToString() + "-" + mDataRank.rankmax.ToString();
        }
        AwardRankItemShow();
    }

    private void AwardRankItemShow()
    {
        // Existing children are removed before refilling, so calling this again does not duplicate
        // items. The grid is then told to re-lay out.
        Utils.clearChild(mGrid.transform);
        for (int i = 0; i < mDataRank.giveItems.Count; i++)
        {
            GetAwardItem(mDataRank.giveItems[i]);
        }
        mGrid.repositionNow = true;
    }

    private void GetAwardItem(AwardData award)
    {
        CommonItem ui = GetWidgets<CommonItem>(mCommonItem, mGrid.transform);
        ItemUtils.LoadAwardItem(ui, award, new GeneralCommonInfo
        {
            C_IsClick = true,
            C_Scroll = true,
            C_ShowTips = true
        });
    }

   
}
